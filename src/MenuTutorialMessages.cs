/*
 * Runs the main-menu tutorial as a chain of steps whose progress is stored in PlayerPrefs keys.
 * Each step shows a message, makes the matching control blink and assigns a handler to a static
 * callback on another class. When that handler fires it clears the callback and starts the next
 * step, so each step reacts to its trigger once. Start reads which keys exist and resumes at the
 * first unfinished step.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class MenuTutorialMessages : MonoBehaviour
{
	InventoryController inventoryController;
	StatsController statsController;

	public Prop_InterfaceNineSliceRotationButton tutorialBackground;
	public Prop_InterfaceText tutorialText;
	
	public Blinker[] statPluses;

	public Blinker statsAccept;	
	public Blinker gearButton;	
	public Blinker buyButton;	
	public Blinker mapButton;	
	public Blinker nextButton;	
	
	public GameObject GearArrow;
	
	string TutorialStatsText = "Spend stat points you earn by winning to increase the Rocks fighting abilities";
	string TutorialGotoToGear = "Tap the gear button to access the gear menu";
	string TutorialPurchaseShirt = "Spend coins to buy new gear or skills. Tap the right arrow to change categories to Chest.";
	string TutorialPurchaseShirt2 = "Swipe up to select the Tight Shirt";
	string TutorialPurchaseShirt3 = "Tap Buy to purchase the shirt";
	string TutorialGotoMap = "Select the Map screen to choose a new area.";
	string TutorialStory = "Defeat foes and unlock harder areas to progress the story.";
	
	/// <summary>
	/// Full-opacity colours read in Awake; ShowText fades back to these, and HideText fades to
	/// copies with alpha zero.
	/// </summary>
	Color backgroundColor;
	Color textColor;
	/// <summary>
	/// Saves the overlay's original colours and then sets both alphas to zero, so the overlay
	/// starts hidden but can be faded back in.
	/// </summary>
	void Awake()
	{
		inventoryController = FindObjectOfType(typeof(InventoryController)) as InventoryController;
		statsController = FindObjectOfType(typeof(StatsController)) as StatsController;
		GearArrow.SetActive(false);
		backgroundColor = tutorialBackground.renderer.material.color;
		textColor = tutorialText.renderer.material.color;
		
		Color col = backgroundColor;
		col.a = 0f;
		tutorialBackground.renderer.material.color = col;
		col = textColor; 
		col.a = 0f;
		tutorialText.renderer.material.color = col;
				
	}
	void Start()
	{
		// If the fight tutorial began but never finished, every step is marked done so the menu
		// tutorial is skipped.
		if( PlayerPrefs.HasKey("TutorialFightStarted") && !PlayerPrefs.HasKey("TutorialFight"))
		{
			PlayerPrefs.SetInt("TutorialStats", 1);
			PlayerPrefs.SetInt("TutorialGear", 1);
			PlayerPrefs.SetInt("TutorialComplete", 1);
			PlayerPrefs.SetInt("TutorialFight", 1);
		}
			
		// Nothing runs until the TutorialFight key exists.
		if(!PlayerPrefs.HasKey("TutorialFight"))
		{
			return;
		}
		// Checks the step keys in order and resumes at the first one missing, storing the matching
		// screen name under NextMainMenuState.
		if(!PlayerPrefs.HasKey("TutorialStats"))
		{
			PlayerPrefs.SetString("NextMainMenuState","Stats");
			StartCoroutine("ShowStats");
		}
		else if(!PlayerPrefs.HasKey("TutorialGear"))
		{
			PlayerPrefs.SetString("NextMainMenuState","Gear");
			// Calls the gear handler directly, skipping the step that waits for the gear button
			// tap.
			OnSelectedGearMenu();
		}
		else if(!PlayerPrefs.HasKey("TutorialComplete"))
		{
			PlayerPrefs.SetString("NextMainMenuState","Map");
			OnSelectedMapMenu();
		}
	}
	IEnumerator ShowStats()
	{
		yield return new WaitForSeconds(0.3f);
		statsController.EnableMenu(false);
		ShowText(TutorialStatsText, 0.3f);
		// Plain assignment replaces any handler already on the callback.
		StatsController.IncreaseStat = 	OnIncreaseStat;	
		for(int i = 0; i <statPluses.Length; i++)
		{
			statPluses[i].Fader();
		}
	}
	void OnIncreaseStat()
	{
		// Cleared first so that further stat increases do not run this step again.
		StatsController.IncreaseStat = null;
		HideText(0.3f);
		for(int i = 0; i < statPluses.Length; i++)
		{
			statPluses[i].Stop();
		}
		statsAccept.Fader();
		StatsController.AcceptedStats = OnAcceptedStats;
	}
	void OnAcceptedStats()
	{
		statsAccept.Stop();
		StatsController.AcceptedStats = null;
		ShowText(TutorialGotoToGear, 0.3f);
		gearButton.Fader();
		// Sets the gear button's state to Normal so the player can tap it.
		statsController.GearButton.State = Prop_GuiControlState.Normal;
		IntroMenu.SelectedGearMenu = OnSelectedGearMenu;
		PropAnalyticsManager.LogEvent("t_AddStats");
		PlayerPrefs.SetInt("TutorialStats",1);
		
	}
	void OnSelectedGearMenu()
	{
		IntroMenu.SelectedGearMenu = null;
		inventoryController.EnableMenu(false);
		StartCoroutine("Gear");
	}
	IEnumerator Gear()
	{

		// Waits one frame before the step begins.
		yield return null;
		PropAnalyticsManager.LogEvent("t_GearMenu");
		gearButton.Stop();
		HideText(0.3f);
		// The Blinker is added to the scroll manager's next button at run time and replaces
		// whatever nextButton held before.
		nextButton = inventoryController.scrollManager.nextButton.gameObject.AddComponent<Blinker>();
		yield return new WaitForSeconds(0.5f);
		nextButton.Fader();
		ShowText(TutorialPurchaseShirt, 0.3f);
		ScrollManager.TutorialNext = OnTutorialNext;
	}
	void OnTutorialNext()
	{
		ScrollManager.TutorialNext = null;
		StartCoroutine("Gear2");
	}
	IEnumerator Gear2()
	{
		yield return null;
		PropAnalyticsManager.LogEvent("t_GearMenu2");
		nextButton.Stop();
		HideText(0.3f);
		yield return new WaitForSeconds(0.5f);
		// The arrow object, hidden in Awake, points the player towards the swipe.
		GearArrow.SetActive(true);
		ShowText(TutorialPurchaseShirt2, 0.3f);
		ScrollManager.TutorialDown = OnTutorialDown;
	}
	void OnTutorialDown()
	{
		ScrollManager.TutorialDown = null;
		StartCoroutine("Gear3");
	}
	IEnumerator Gear3()
	{
		yield return null;
		PropAnalyticsManager.LogEvent("t_GearMenu3");
		GearArrow.SetActive(false);
		HideText(0.3f);
		// The buy button gets a Blinker at run time in the same way as the next button.
		buyButton = inventoryController.scrollManager.inventoryActiveElements.buyButton.gameObject.AddComponent<Blinker>();
		yield return new WaitForSeconds(0.5f);
		buyButton.Fader();
		ShowText(TutorialPurchaseShirt3, 0.3f);
		InventoryActiveElements.PurchasedItem = OnPurchasedItem;
	}
	void OnPurchasedItem()
	{
		InventoryActiveElements.PurchasedItem = null;
		buyButton.Stop();
		PlayerPrefs.SetInt("TutorialGear",1);
		// With TutorialFight deleted, a later Start returns at the TutorialFight check and shows
		// no tutorial.
		PlayerPrefs.DeleteKey("TutorialFight");
		PropAnalyticsManager.LogEvent("t_BuyGear");
		StartCoroutine("GotoMap");
	}
	IEnumerator GotoMap()
	{
		yield return null;
		HideText(0.3f);
		yield return new WaitForSeconds(0.5f);
		mapButton.Fader();
		ShowText(TutorialGotoMap, 0.3f);
		inventoryController.MapButton.State = Prop_GuiControlState.Normal;
		IntroMenu.SelectedMapMenu = OnSelectedMapMenu;
	}	
	/// <summary>
	/// Reached from the map button callback, or directly from Start when only TutorialComplete is
	/// missing.
	/// </summary>
	void OnSelectedMapMenu()
	{
		IntroMenu.SelectedMapMenu = null;
		PropAnalyticsManager.LogEvent("t_MapMenu");
		StartCoroutine("MapDetails");
		PlayerPrefs.SetString("NextMainMenuState","Map");
		PlayerPrefs.SetInt("TutorialComplete",1);
		mapButton.Stop();
	}

	IEnumerator MapDetails()
	{
		yield return null;
		HideText(0.3f);
		yield return new WaitForSeconds(0.5f);
		inventoryController.EnableMenu(true);
		statsController.EnableMenu(true);
		ShowText(TutorialStory, 0.3f);		
		// The story message stays on screen for three seconds before fading out.
		yield return new WaitForSeconds(3f);
		HideText(0.3f);		
	}
	/// <summary>
	/// Sets the text at once, then fades the background and text linearly to their saved colours
	/// over time seconds.
	/// </summary>
	void ShowText(string text, float time)
	{
		tutorialText.Text = text;
		tutorialBackground.renderer.MaterialColorTo(backgroundColor, time, Prop_EasingEquations.EaseType.linear, true);
		tutorialText.renderer.MaterialColorTo(textColor,time, Prop_EasingEquations.EaseType.linear, true);
	}
	/// <summary>
	/// Fades both renderers to their saved colours with alpha zero, leaving the text unchanged.
	/// </summary>
	void HideText(float time)
	{
		Color col = backgroundColor;
		col.a = 0f;
		tutorialBackground.renderer.MaterialColorTo(col,time, Prop_EasingEquations.EaseType.linear, true);
		col = textColor;
		col.a = 0f;
		tutorialText.renderer.MaterialColorTo(col,time, Prop_EasingEquations.EaseType.linear, true);		
	}
}
