using UnityEngine;
using System.Collections;

public class HUD : MonoBehaviour 
{
	#region Declarations
	// Reference out to level select.
	public PauseMenu pauseMenu;
	/// <summary>
	/// Order is left health, right health, left stamina, right stamina.
	/// </summary>
	public Prop_InterfaceProgressBarWithRotation[] healthBars;
	public Prop_InterfaceNineSliceRotationButton skipButton;
	public Camera[] theCams;
	public LayerMask[] theLayers;

	private Game game;
	
	#endregion
	#region Initialize Functions
	void Awake()
	{
		game = FindObjectOfType( typeof( Game ) ) as Game;
		// All bars start full, on a 0 to 1 scale.
		for(int i = 0; i < healthBars.Length; i++)
			healthBars[i].SliderValue = 1.0f;
	}
	
	IEnumerator Start()
	{
		// Waiting one frame lets Game finish Awake before isTutorial is read.
		yield return new WaitForEndOfFrame();
		
		//I am not sure this is stable. Didn't return in the proper state on a fresh install. ~!
		if(!game.isTutorial)
			pauseMenu.GotoFlyThrough();
	}
	#endregion
	#region UI Functions
	// Skip the cinematic and move it along.
	private void SkipButton()
	{
		game.cineCam.EndEarly();
		game.FadeIntro();
	} // void SkipButton()
	
	// Activate the HUD for the cinematic.
	public void ActivateBars(bool active)
	{
		if(active)
			pauseMenu.GotoCinematic(true);
		else
			pauseMenu.GotoGame();
	} // void ActivateBars()
	
	// Call this to update the health bar.
	public void UpdateHealthBar(float amount, bool left)
	{
		// The bar can't return empty because of the rotating.
		if(amount > 0 && amount < 0.01f)
		{
			amount = 0.01f;
		} // if
		
		if(left)
		{
			healthBars[0].SliderValue = amount;
		}
		else if(!left)
		{
			healthBars[1].SliderValue = amount;
		}
	} // void UpdateHealthBar()
	
	// Call this to update the stamina bar.
	public void UpdateStaminaBar(float amount, bool left)
	{
		// The bar can't return empty because of the rotating.
		if(amount > 0 && amount < 0.01f)
		{
			amount = 0.01f;
		} // if
		
		if(left)
		{
			healthBars[2].SliderValue = amount;
		}
		else if(!left)
		{
			healthBars[3].SliderValue = amount;
		}
	} // void UpdateStaminaBar()
	
	/// <summary>
	/// true returns the left stamina bar, false returns the right.
	/// </summary>
	public Prop_InterfaceProgressBarWithRotation GetStaminaBar(bool left)
	{
		if(left)
			return healthBars[2];
		else if(!left)
			return healthBars[3];
		
		return null;
	} // Prop_InterfaceProgressBarWithRotation GetStaminaBar()
	
    
	public void DisplayHUD(bool active)
	{
		// Falls back to a PauseMenu on this object when none is assigned.
		if( pauseMenu == null )
		{
			pauseMenu = GetComponent<PauseMenu>();
		}
		
		if(active)
			pauseMenu.GotoGame();
		else
			pauseMenu.HideGame();
	} // void DisplayHUD()
	
	// Move to the character inventory screen.
	public void ExitToMainMenu()
	{
		Application.LoadLevel( "Character_Inventory" );
	} // void ExitToMainMenu()
	#endregion
	
} // class HUD
