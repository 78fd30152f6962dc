using UnityEngine;

public class ResetMainMenu : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
		 // Stores "Main" under the intro menu's next-state key each time this object wakes.
		 PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Main");
	}
}
