/*
 * Handles pause-menu button presses by name, passing each one to PauseMenu. After any press it
 * disables every button's collider for half a second to block repeat taps. Names other than "Pie",
 * "Quit" and "Resume" only trigger the lockout.
 */
using UnityEngine;
using System.Collections;

public class ButtonHolder : MonoBehaviour {
	
	private PauseMenu pauseMenu;
	
	public Prop_InterfaceNineSliceRotationButton[] btns;
	void Awake () {
		pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
	}
	void Button(string btn) {
		foreach (Prop_InterfaceNineSliceRotationButton b in btns) {
			b.collider.enabled = false;
		}
		switch(btn) {
			case "Pie":
				pauseMenu.PieWindow("on");
				break;
			case "Quit":
				pauseMenu.Quit();
				break;
			case "Resume":
				pauseMenu.Pause();
				break;
		}
		StartCoroutine(Timer());
	}
	
	IEnumerator Timer() {
		// Uses realtimeSinceStartup, so the half-second lockout does not depend on Time.timeScale.
		float time = Time.realtimeSinceStartup + 0.5f;
		while(Time.realtimeSinceStartup < time) {
			yield return new WaitForEndOfFrame();
		}
		foreach (Prop_InterfaceNineSliceRotationButton b in btns) {
			b.collider.enabled = true;
		}
	}
}
