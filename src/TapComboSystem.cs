/*
 * Runs a tap mini-game over three TapCircle instances on the HUD. ActivateSystem shows all three,
 * or two for a mini slam, and each tap marks its circle; when every shown circle is tapped before
 * the shared timer ends, the game starts the smash sequence. A timeout reports a failure to the
 * game instead, and both outcomes hide the circles and clear the flags one frame later.
 */
using UnityEngine;
using System.Collections;

public class TapComboSystem : MonoBehaviour
{

	// Tap Circles.
	public GameObject pTapCircle;
	public TapCircle[] tapCircles;
	private int currentCircle;
	public Transform HUD;
	private bool[] tappedSuccess;
	
	// Game reference.
	private Game game;
	
	private bool firstTap;
	private bool timerGood;
	private bool miniSlam;
	
	
	// Awake.
	private void Awake ()
	{
		game = GetComponent<Game>();
		
		// Instantiate 3 circles and add them to the array.
		tapCircles = new TapCircle[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject temp = Instantiate(pTapCircle) as GameObject;
			temp.name = "Tap Circle";
			temp.transform.parent = HUD;
			tapCircles[i] = temp.GetComponent<TapCircle>();
		}
	}
	
	
	// Start.
	private void Start ()
	{
		tappedSuccess = new bool[3];
		
		firstTap = false;
		timerGood = false;
		
		// Initialize circles.
		for (int i = 0; i < tapCircles.Length; i++)
		{
			tapCircles[i].SetOwner(this);
			tapCircles[i].Activate(false, 0f);
		}
		
		// Init flags.
		for (int i = 0; i < tappedSuccess.Length; i++)
		{
			tappedSuccess[i] = false;
		}
	}
	
	
	// Activate
	public void ActivateSystem (float theTimer, bool mini)
	{
		miniSlam = mini;
		for (int i = 0; i < tapCircles.Length; i++)
		{
			tapCircles[i].Activate(true, theTimer);
		}
		if (mini)
		{
			tapCircles[tapCircles.Length - 1].Activate(false, 0f);
		}
	}
	public void TapRecieved (TapCircle theTapper)
	{
		// The first tap opens the combo. Once ReportTimerEnded clears timerGood, further taps are
		// ignored until Timer resets firstTap.
		if (!firstTap)
		{
			firstTap = true;
			timerGood = true;
		}
		else if (firstTap && !timerGood)
		{
			return;
		}
		
		// Get the index of the TapCircle.
		for (int i = 0; i < tapCircles.Length; i++)
		{
			if (theTapper == tapCircles[i])
			{
				currentCircle = i;
				break;
			}
		}
		
		// Register the tap.
		tappedSuccess[currentCircle] = true;
		
		//  Check for combo.
		bool goodTaps = true;
		if (miniSlam)
		{
			// A mini slam skips the last flag, which matches the circle that ActivateSystem hides.
			for (int i = 0; i < tappedSuccess.Length - 1; i++)
			{
				if (!tappedSuccess[i])
				{
					goodTaps = false;
					break;
				}
			}
		}
		else if (!miniSlam)
		{
			for (int i = 0; i < tappedSuccess.Length; i++)
			{
				if (!tappedSuccess[i])
				{
					goodTaps = false;
					break;
				}
			}
		}
		
		if (goodTaps && timerGood)
		{
			DoCombo();
		}
	}
	public void ReportTimerEnded ()
	{
		timerGood = false;
		game.TapSystemFail();
		StartCoroutine(Timer());
	}
	private IEnumerator Timer ()
	{
		yield return new WaitForEndOfFrame();
		firstTap = false;
		for (int i = 0; i < tapCircles.Length; i++)
		{
			tapCircles[i].Activate(false, 0f);
		}
		for (int i = 0; i < tappedSuccess.Length; i++)
		{
			tappedSuccess[i] = false;
		}
	}
	
	
	// Combo.
	private void DoCombo ()
	{
		game.InitiateSmashSequence(miniSlam);
		StartCoroutine(Timer());
	}
}
