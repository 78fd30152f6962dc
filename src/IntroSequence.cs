/*
 * Plays a scripted intro cutscene as a single coroutine. Start places the hero and hides or
 * freezes the enemies, then MainSequence steps through shots, each picking a camera pose by index
 * from camLocations/camRotations and a hero pose from rockLocations/rockRoations. Animator bools
 * drive punches and hits between timed waits. Enemies 0 to 4 are revealed, hit and destroyed in
 * turn, and the last runs its own IntroBoss sequence. At the end the level is destroyed and the
 * menu is re-enabled and sent Activate.
 */
using UnityEngine;
using System.Collections;

public class IntroSequence : MonoBehaviour {
	
	/// <summary>
	/// Overwritten in Start by FindObjectOfType, so any Inspector value is replaced; it can be
	/// null, which is why every fade call is guarded.
	/// </summary>
	public Prop_ScreenFader fader;
	public GameObject level;
	public GameObject menu;
	
	public Camera mainCam;
	public Animator theRock;
	/// <summary>
	/// Needs at least five entries, since indices 0 to 4 are used, and entry 4 must carry an
	/// IntroBoss component.
	/// </summary>
	public Animator[] baddies;
	
	/// <summary>
	/// Camera shots 0 to 10, paired by index with camRotations, so both arrays must keep the same
	/// order and length of 11.
	/// </summary>
	Vector3[] camLocations = new Vector3[]
	{
		new Vector3(-2.314646f, 1.675107f, -1.972544f), // beginning
		new Vector3(-2.989372f, 2f, 0.1063604f),		// punch
		new Vector3(-2.673607f, 1.178017f, 0.1174955f), // fall
		new Vector3(1.403833f, 1.178017f, -4.651002f),	// lake
		new Vector3(1.403833f, 1.178017f, -4.651002f),	// splash
		new Vector3(2.679556f, -0.007223606f, -7.160476f), // punch2
		new Vector3(2.500598f, 1f, -6.743267f),			// fall2
		new Vector3( 3.402889f,	1.718548f, -0.6729579f),	// spot behind rock 
		new Vector3(-1.044647f, 1.42283f, -0.6729579f), // spot behind boss
		new Vector3(-0.3152978f, 1.42283f, 1.389778f), // getting ready to punch lava mask
		new Vector3(0.9108655f,	1.42283f, 0.1945982f) // in Boss Face
	};
	
	Vector3[] camRotations = new Vector3[]
	{
		new Vector3(0, 0, 0),		// beginning
		new Vector3(5, 20f, 0),		// punch
		new Vector3(5, 25, 0),		// fall
		new Vector3(5, 270, 0),		// lake
		new Vector3(5, 260, 0),		// splash
		new Vector3(0, 190, 0),		// punch2
		new Vector3(0, 180, 0),		// fall2
		new Vector3(0, 315, 0),		// spot behind rock
		Vector3.zero,				// spot behind boss
		new Vector3(0, 210, 0),		// getting ready to punch lava mask
		new Vector3(0, 300, 0)		// in Boss Face
	};
	
	/// <summary>
	/// Hero poses 0 to 6, paired by index with rockRoations; both need seven entries.
	/// </summary>
	Vector3[] rockLocations = new Vector3[]
	{
		new Vector3(-4.13593f, 0f, 2.962162f), // standing
		new Vector3(-3.413034f, 0f, 1.580757f), // punch
		new Vector3(-0.363256f, 0f, -6.346364f), // fall
		new Vector3(2.469129f, 0f, -7.5f),	// punch2
		new Vector3(0.7093832f, 0f, 0.9435792f), // lavamask 
		new Vector3(0.269397f, 0f, 0.6632138f), // reach out
		new Vector3(0.3f, 0f, 0.85f) // finish him
	};
	
	Vector3[] rockRoations = new Vector3[]
	{
		new Vector3(0, 150, 0), // standing
		new Vector3(0, 90, 0), // punch
		Vector3.zero, // fall
		Vector3.zero,	// punch2
		new Vector3(0, 250, 0),	// lavamask 
		new Vector3(0, 250, 0), // reach out
		new Vector3(0, 240, 0)
	};
	
	/// <summary>
	/// Freezing baddie 0 with speed 0 holds its animation until the first punch shot sets it to 1.
	/// Baddies 2 to 4 stay hidden until their own shots.
	/// </summary>
	void Start () {	
		fader = FindObjectOfType(typeof(Prop_ScreenFader)) as Prop_ScreenFader;
		theRock.transform.position = rockLocations[0];
		theRock.transform.localEulerAngles = rockRoations[0];
		theRock.gameObject.SetActive(false);
		baddies[0].speed = 0;
		baddies[2].gameObject.SetActive(false);
		baddies[3].gameObject.SetActive(false);
		baddies[4].gameObject.SetActive(false);
		StartCoroutine (MainSequence());
	}
	
	IEnumerator MainSequence() {
		yield return new WaitForEndOfFrame();
		menu.SetActive(false);
		mainCam.transform.position = camLocations [0];
		mainCam.transform.localEulerAngles = camRotations[0];
		// The opening shot holds for 4 s, and the fader speed set here then applies to every later
		// fade.
		yield return new WaitForSeconds (4f);
		if (fader != null)
			fader.speed = 2.5f;
		if (fader != null)
			fader.TransitionFade ();
		// Each cut below follows the same pattern: TransitionFade, a 0.75 s wait, then the camera
		// and hero move. A fade's timing and its paired wait change together.
		yield return new WaitForSeconds (.75f);
		theRock.gameObject.SetActive(true);
		// The hero is shown but frozen until speed is set to 1 at the next shot.
		theRock.speed = 0;
		mainCam.transform.position = camLocations [1];
		mainCam.transform.localEulerAngles = camRotations[1];
		yield return new WaitForSeconds (3f);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		mainCam.transform.position = camLocations [2];
		mainCam.transform.localEulerAngles = camRotations[2];
		theRock.transform.position = rockLocations[1];
		theRock.transform.localEulerAngles = rockRoations[1];
		theRock.speed = 1;
		baddies [0].speed = 1;
		// Setting the bool and clearing it after one end-of-frame makes it act as a one-shot
		// trigger. Leaving it true would keep the transition condition set.
		theRock.SetBool ("Punch", true);
		yield return new WaitForEndOfFrame ();
		theRock.SetBool ("Punch", false);
		// The enemy's Hit and the impact sound start 0.5 s after the punch bool.
		yield return new WaitForSeconds (.5f);
		baddies [0].SetBool ("Hit", true);
		// Uses the legacy audio property, so this GameObject needs an AudioSource; the same clip
		// is replayed for every impact.
		audio.Play ();
		yield return new WaitForSeconds (2.5f);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		theRock.transform.position = rockLocations[2];
		theRock.transform.localEulerAngles = rockRoations[2];
		mainCam.transform.position = camLocations [3];
		mainCam.transform.localEulerAngles = camRotations[3];
		theRock.SetBool ("Punch", true);
		yield return new WaitForEndOfFrame ();
		theRock.SetBool ("Punch", false);
		yield return new WaitForSeconds (.5f);
		baddies [1].SetBool ("Hit", true);
		audio.Play ();
		yield return new WaitForSeconds (1.5f);
		// The hero is hidden for the splash shots. Baddies 0 and 1 are destroyed below, so later
		// steps must not touch them.
		theRock.gameObject.SetActive(false);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		mainCam.transform.position = camLocations [4];
		mainCam.transform.localEulerAngles = camRotations[4];
		Object.Destroy(baddies[0].gameObject);
		Object.Destroy(baddies[1].gameObject);
		audio.Play ();
		baddies [2].gameObject.SetActive(true);
		baddies [2].SetBool ("Hit", true);
		yield return new WaitForSeconds (2);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		Object.Destroy(baddies[2].gameObject);
		audio.Play ();
		baddies [3].gameObject.SetActive (true);
		baddies [3].SetBool ("Hit", true);
		yield return new WaitForSeconds (2);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		Object.Destroy(baddies[3].gameObject);
		// The hero reappears for the second punch shot.
		theRock.gameObject.SetActive(true);
		mainCam.transform.position = camLocations [5];
		mainCam.transform.localEulerAngles = camRotations[5];
		theRock.transform.position = rockLocations[3];
		theRock.transform.localEulerAngles = rockRoations[3];
		yield return new WaitForSeconds (1);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		mainCam.transform.position = camLocations [6];
		mainCam.transform.localEulerAngles = camRotations[6];
		yield return new WaitForSeconds (1);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		mainCam.transform.position = camLocations [7];
		mainCam.transform.localEulerAngles = camRotations[7];
		baddies [4].gameObject.SetActive (true);
		// The boss plays its own sequence during the 5 s hold before the next fade.
		baddies [4].gameObject.GetComponent<IntroBoss> ().StartSequence ();
		yield return new WaitForSeconds (5);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		mainCam.transform.position = camLocations [8];
		mainCam.transform.localEulerAngles = camRotations[8];
		theRock.transform.position = rockLocations[4];
		theRock.transform.localEulerAngles = rockRoations[4];
		theRock.gameObject.SetActive(true);
		// Punch2 on the hero and Hit2 on the boss use the same set-then-clear pattern.
		theRock.SetBool ("Punch2", true);
		yield return new WaitForEndOfFrame ();
		theRock.SetBool ("Punch2", false);
		yield return new WaitForSeconds (.5f);
		baddies [4].SetBool ("Hit2", true);
		audio.Play ();
		yield return new WaitForEndOfFrame();
		baddies [4].SetBool ("Hit2", false);
		yield return new WaitForSeconds (1.5f);
		// The last three shots cut directly with no TransitionFade, and each yields one frame
		// after repositioning before the punch bool is set.
		mainCam.transform.position = camLocations [9];
		mainCam.transform.localEulerAngles = camRotations[9];
		theRock.transform.position = rockLocations[5];
		theRock.transform.localEulerAngles = rockRoations[5];
		yield return new WaitForEndOfFrame();
		theRock.SetBool ("Punch", true);
		yield return new WaitForEndOfFrame ();
		theRock.SetBool ("Punch", false);
		yield return new WaitForSeconds (.5f);
		baddies [4].SetBool ("Hit", true);
		audio.Play ();
		yield return new WaitForEndOfFrame();
		baddies [4].SetBool ("Hit", false);
		yield return new WaitForSeconds (1.5f);
		mainCam.transform.position = camLocations [10];
		mainCam.transform.localEulerAngles = camRotations[10];
		theRock.transform.position = rockLocations[6];
		theRock.transform.localEulerAngles = rockRoations[6];
		yield return new WaitForEndOfFrame();
		theRock.SetBool ("Uppercut", true);
		yield return new WaitForEndOfFrame ();
		theRock.SetBool ("Uppercut", false);
		yield return new WaitForSeconds (.5f);
		audio.Play ();
		// Dead is never cleared, so the boss stays in its death state until the level is
		// destroyed.
		baddies [4].SetBool ("Dead", true);
		yield return new WaitForSeconds (3);
		if (fader != null)
			fader.TransitionFade ();
		yield return new WaitForSeconds (.75f);
		// SendMessage expects an Activate receiver on the menu; by default Unity logs an error if
		// there is none.
		Object.Destroy(level);
		menu.SetActive(true);
		menu.SendMessage("Activate");
	}
}
