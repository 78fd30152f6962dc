using UnityEngine;
using System.Collections;

/// <summary>
/// The Blank_Loader scene's script. IntroMenu and PauseMenu write the scene to load into
/// PlayerPrefs "Next_Level" and then load Blank_Loader; one frame later this loads that scene.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	#region Unity Start Function
	IEnumerator Start()
	{
		// One frame of the blank scene (the loading indicator) is shown before the load.
		yield return null;

		Application.LoadLevel(PlayerPrefs.GetString("Next_Level"));
	}
	#endregion
}
