/*
 * Drives the main menu. On start it slides the backdrop and the main container onscreen, and it
 * loops random idle animations on the rock character. It switches between the main panel and the
 * inventory while refocusing the camera, and it fades out the screen and the music before loading
 * the first level. animationRandomizer doubles as a busy flag: Start holds it true so LateUpdate
 * cannot launch Randomizer until the intro delay ends, and Randomizer holds it true while running
 * so only one instance runs at a time.
 */
using System.Collections;
using UnityEngine;
using Prop_Animation;

public class MainMenu : MonoBehaviour 
{	
	public Prop_ScreenFader fader;
	public Animator theRock;
	public AudioSource BGM;
	public Transform backdrop;
	public Transform container;
	public Transform inventory;
	public Prop_TapGestureRecognizer playBtn;
	public Prop_TapGestureRecognizer invBtn;
	
	public MenuMode mode = MenuMode.Main;
	
	private Vector3 backdropOffscreen;
	private Vector3 offScreenPosition;
	private bool animationRandomizer = false;
	private MenuDirectorController menuDirectorController;
		
	// Use this for initialization
	void Awake () 
	{
		fader = FindObjectOfType(typeof (Prop_ScreenFader)) as Prop_ScreenFader;
		
		// Sets timeScale to 1 so that the scaled-time WaitForSeconds delays in this class actually
		// advance.
		Time.timeScale = 1.0f;
		
		// Places panels two screen widths to the left; on a 1280-pixel-wide screen that is x =
		// -2560. The backdrop is parked two screen heights above.
		offScreenPosition = new Vector3(-Screen.width * 2, 0.0f, 0.0f);
		
		backdropOffscreen = new Vector3(0.0f, Screen.height + Screen.height, 0.0f);
		
		playBtn.gestureRecognizerEventHandler = PlayButton;
		invBtn.gestureRecognizerEventHandler = InventoryButton;
		 
		if (menuDirectorController == null)
		{
			menuDirectorController = FindObjectOfType(typeof(MenuDirectorController)) as MenuDirectorController;
		}
	}
	
	IEnumerator Start() 
	{
		inventory.localPosition = offScreenPosition;
		container.localPosition = offScreenPosition;
		backdrop.localPosition = backdropOffscreen;
		
		animationRandomizer = true;
		
		yield return new WaitForSeconds(1.0f);
		
		backdrop.MoveToLocal(Vector3.zero, 1.0f, Prop_EasingEquations.EaseType.easeInOutQuad);
		container.MoveToLocal(Vector3.zero, 2.0f, Prop_EasingEquations.EaseType.easeInOutQuad);
		
		animationRandomizer = false;
	}
	
	void LateUpdate()
	{
		if (!animationRandomizer)
			StartCoroutine(Randomizer());
	}
	
	IEnumerator Randomizer()
	{
		animationRandomizer = true;
		
		yield return new WaitForEndOfFrame();
		
		// The integer Random.Range excludes its upper bound, so r is 1 to 4: 2 triggers Stretch, 4
		// triggers Box, and 1 or 3 play nothing.
		int r = Random.Range(1, 5);
		
		if (r == 2)	theRock.SetBool("Stretch", true);
		if (r == 4)	theRock.SetBool("Box", true);
		
		yield return new WaitForSeconds(0.5f);
		theRock.SetBool("Box", false);
		theRock.SetBool("Stretch", false);
		
		// The integer overload makes this pause either 2 or 3 seconds.
		yield return new WaitForSeconds(Random.Range(2, 4));
		
		animationRandomizer = false;
	}
	
	void InventoryButton(Prop_GestureRecognizer gesture)
	{
		if (gesture.state != Prop_GestureRecognizerState.Ended)
			return;

		StartCoroutine(Inventory());		
	}
	
	/// <summary>
	/// Refocuses the camera on the arms, slides the container off over 2 seconds, then after 1
	/// second swaps which panel is active and moves the inventory to the origin.
	/// </summary>
	IEnumerator Inventory()
	{
		yield return new WaitForSeconds(0.5f);
		
		menuDirectorController.FocusOn(CharacterFocus.Arms);
		
		container.MoveToLocal(offScreenPosition, 2.0f, Prop_EasingEquations.EaseType.easeInOutQuad);
		
		mode = MenuMode.Inventory;
		
		yield return new WaitForSeconds(1.0f);
		
		container.gameObject.SetActive(false);
		
		inventory.gameObject.SetActive(true);
		
		inventory.MoveToLocal(Vector3.zero);
	}
	
	private void BackButton()
	{
		StartCoroutine(BackSequence());
	}
	
	/// <summary>
	/// Mirrors Inventory in reverse, returning the camera to Default and the container to the
	/// screen.
	/// </summary>
	IEnumerator BackSequence()
	{
		yield return new WaitForSeconds(0.5f);
		
		menuDirectorController.FocusOn(CharacterFocus.Default);
		
		inventory.MoveToLocal(offScreenPosition, 2.0f, Prop_EasingEquations.EaseType.easeInOutQuad);
		
		mode = MenuMode.Main;
		
		yield return new WaitForSeconds(1.0f);
		
		inventory.gameObject.SetActive(false);
		
		container.gameObject.SetActive(true);
		
		container.MoveToLocal(Vector3.zero);		
	}
	
	void PlayButton(Prop_GestureRecognizer gesture)
	{
		if (gesture.state != Prop_GestureRecognizerState.Ended)
			return;

		StartCoroutine(LevelChange());		
	}
		
	/// <summary>
	/// fadeValue starts from the fader's alpha, and music volume drops by 1 per second until that
	/// alpha reaches zero. Without a fader, fadeValue stays 0 and the loop is skipped, so the level
	/// loads almost at once.
	/// </summary>
	IEnumerator LevelChange()
	{
		float fadeValue = 0.0f;
		
		if (fader != null)
			fadeValue = fader.alpha;		
		
		if (fader != null)
			fader.FadeIn();
	
		while (fadeValue > 0.0f)
		{
			if (fader != null)
				fadeValue = fader.alpha;
			
			BGM.volume -= Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		yield return new WaitForEndOfFrame();

		Application.LoadLevel("01_A-F_Power_Station");
	}
}
