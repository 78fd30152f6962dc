using UnityEngine;
using System.Collections;

/// <summary>
/// The Blank_Loader scene's script. IntroMenu and PauseMenu write the scene to load into
/// PlayerPrefs "Next_Level" and then load Blank_Loader; one frame later this loads that scene.
/// With no Next_Level saved it goes back to "Intro".
/// </summary>
public class LevelLoader : MonoBehaviour
{
	#region Unity Start Function
	IEnumerator Start()
	{
		// One frame of the blank scene (the loading indicator) is shown before the load.
		yield return null;

		string nextLevel = PlayerPrefs.HasKey("Next_Level") ? PlayerPrefs.GetString("Next_Level") : string.Empty;
		if(string.IsNullOrEmpty(nextLevel))
		{
			nextLevel = "Intro";
		}
		Application.LoadLevel(nextLevel);
	}
	#endregion
}
