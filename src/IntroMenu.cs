/*
 * Runs the main menu scene. Awake reads the level list from a JSON resource, fills in missing
 * levels-beaten save entries and styles the map buttons; Start then picks the opening view from
 * PlayerPrefs. MenuSwap turns a view name into a MainMenuStates value and runs SwapMenu, which
 * fades to black, deactivates the other containers, activates the chosen one and fades back while
 * the static Loading flag is set. Choosing a map level writes level keys to PlayerPrefs and opens
 * a details window; accepting it fades the screen and music out and loads "Blank_Loader". Android
 * back-button and alert handlers are attached in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prop_Animation;


public class IntroMenu : MonoBehaviour {

	/// <summary>
	/// Invoked from MenuSwap when "Gear" is chosen, before the same-state check, so it fires even
	/// if Gear is already showing.
	/// </summary>
	public static System.Action SelectedGearMenu; // OnMenuSelected
	public static System.Action SelectedMapMenu; // OnMenuSelected
	public  Prop_ScreenFader fader;

	/// <summary>
	/// True from the start of SwapMenu until 0.4 s after the fade back has been started.
	/// </summary>
	public static bool Loading;
	/// <summary>
	/// PlayerPrefs key that Start reads to choose the opening view; its value is one of "Main",
	/// "Map", "Gear" or "Stats".
	/// </summary>
	public static string NextMainMenuState = "NextMainMenuState";
    public static string GameDataInitialized = "GameDataInitialized";

	/// <summary>
	/// The first SwapMenu skips the fade to black, so the opening view is shown without fading out
	/// first.
	/// </summary>
	bool faderFirstRun = true;

	private Dictionary<string, Vector3> onScreenPositions = new Dictionary<string, Vector3>();
    private Dictionary<string, Vector3> offScreenPositions	= new Dictionary<string, Vector3>();
	private Dictionary<string, Color> onScreenColor = new Dictionary<string, Color>();
    private Dictionary<string, Color> offScreenColor = new Dictionary<string, Color>();

    public GameObject menuContainer;
   
    public GameObject gearContainer;
	public GameObject statsContainer;
    public GameObject mapContainer;
	public GameObject optionsContainer;
	public GameObject skillsContainer;

    public AudioSource bgm;

    public GameObject mainMenuContainer;

	MainMenuStates currentMainMenuState;
	/// <summary>
	/// Filled by ParseLevelData; the array index is the level number that GotoLevel receives as a
	/// string.
	/// </summary>
	LevelItem[] levelItems;

	public MainMenuStates CurrentMainMenuState {
		get {
			return currentMainMenuState;
		}
	}

	/// <summary>
	/// Keys both positions by the object's name, so Dictionary.Add throws if two set-up objects
	/// share a name. The object starts at the off-screen position.
	/// </summary>
	void Setup(GameObject go, Vector3 offScreenAdjustment){
		onScreenPositions.Add(go.name, go.transform.localPosition);
		offScreenPositions.Add(go.name, (go.transform.localPosition + offScreenAdjustment));
		go.transform.localPosition = offScreenPositions[go.name];
	}

	/// <summary>
	/// Color is a struct, so zeroing color.a here changes only the copy stored as the off-screen
	/// colour.
	/// </summary>
	void SetupFader(GameObject go, Color color){
		onScreenColor.Add(go.name, color);
		color.a = 0;
		offScreenColor.Add(go.name, color);
	}
	
	void OnEnable() {
		EtceteraAndroidManager.alertButtonClickedEvent += AlertButtonClicked;
		Prop_AndroidHardwareButtons.s_Instance.AddHardwareBackButtonInputDelegate(OnAndroidHardwareBackButton);
	}

	void OnDisable() {
		EtceteraAndroidManager.alertButtonClickedEvent -= AlertButtonClicked;
		Prop_AndroidHardwareButtons.s_Instance.RemoveHardwareBackButtonInputDelegate(OnAndroidHardwareBackButton);
	}

	/// <summary>
	/// Only a button named "Exit" quits; any other button, such as "Cancel", only closes the alert.
	/// </summary>
	void AlertButtonClicked(string buttonName) {
		if (buttonName == "Exit") {
			Application.Quit();
		}
	}

	/// <summary>
	/// Offers the exit prompt on the Main view, and on the Map view only when no object named "Map
	/// Details Window" exists. Every other state ignores the back button.
	/// </summary>
	void OnAndroidHardwareBackButton(KeyCode keyCode) {
		GameObject mapDetailsWindow = GameObject.Find("Map Details Window"); 
		if (CurrentMainMenuState == MainMenuStates.Main) {
			EtceteraAndroid.showAlert("Exit Game", "Are you sure you want to exit the game?", "Exit", "Cancel");
		} else if (CurrentMainMenuState == MainMenuStates.Map && mapDetailsWindow == null) {
			EtceteraAndroid.showAlert("Exit Game", "Are you sure you want to exit the game?", "Exit", "Cancel");
		}
	}

    private void InitDefaultSaveData() {
        InitLevelBeatenData();
    }

    /// <summary>
    /// Each level loader that has no entry yet gets 0, which InitMapLevelButtons treats as locked,
    /// and existing progress is kept. The first fight's entry is then forced to 1 before saving, so
    /// that level is always unlocked.
    /// </summary>
    private void InitLevelBeatenData() {
        LevelsBeatenSystem.Init();
        foreach(LevelItem l in levelItems) {
            if(!LevelsBeatenSystem.LevelsBeaten.ContainsKey(l.loader)) {
                LevelsBeatenSystem.LevelsBeaten[l.loader] = 0;
            }
        }
        LevelsBeatenSystem.LevelsBeaten["GameLoader_Level0_Fight1"] = 1;
        LevelsBeatenSystem.Save();
    }
    
	void Awake() {
		// Resetting the time scale keeps the WaitForSeconds delays in the menu coroutines from
		// stalling when time was stopped on entry.
		Time.timeScale = 1;

		EtceteraAndroid.askForReview (4, 1, 2, "Rate Rockpocalypse!", "The Rock says, \"Rate the People's Game!\"", false);

		fader = FindObjectOfType(typeof(Prop_ScreenFader)) as Prop_ScreenFader;
		if(fader != null) {
			fader.alpha = 0;
		}

		Prop_GestureManager gM = GameObject.Find("Manager").GetComponent<Prop_GestureManager>();
		gM.TouchTrackCount = 1;   

        // ParseLevelData must run first: the save setup loops over levelItems, and the button
        // setup reads the entries that the save setup creates.
        ParseLevelData();
        InitDefaultSaveData();    
        InitMapLevelButtons();

	}

	/// <summary>
	/// Waits two frames before placing the character, starting the music and deactivating every
	/// view but Main. Then it picks the opening view. With no tutorial keys it opens Main. With a
	/// saved next state it opens that view and rewrites the saved value to "Map", so "Gear" opens
	/// Gear this time and Map the next. With no saved key it opens Main and stores "Map".
	/// </summary>
	IEnumerator Start() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

			character.transform.localPosition = new Vector3(0.11f, -1.37f, 5.25f);
			bgm.Play();
			DisableViews(MainMenuStates.Main);
			yield return new WaitForEndOfFrame();

            // This branch leaves NextMainMenuState untouched.
            if(!PlayerPrefs.HasKey("TutorialFight") && !PlayerPrefs.HasKey("TutorialComplete")){
                MenuSwap("Main");
            }
            else if(PlayerPrefs.HasKey(IntroMenu.NextMainMenuState)) {
                if(PlayerPrefs.GetString(IntroMenu.NextMainMenuState) == "Main") {
                    MenuSwap("Main");
                    PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Map");
                } else if(PlayerPrefs.GetString(IntroMenu.NextMainMenuState) == "Map") {
                    MenuSwap("Map");
                }
                else if(PlayerPrefs.GetString(IntroMenu.NextMainMenuState) == "Gear") {
                    MenuSwap("Gear");
                    PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Map");
                }
                else if(PlayerPrefs.GetString(IntroMenu.NextMainMenuState) == "Stats") {
                    MenuSwap("Stats");
                    PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Map");
                }
                else {
                    MenuSwap("Map");
                    PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Map");
                }
            }
            else {
                MenuSwap("Main");
                PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Map");
            }
	}

    public GameObject character;
    public Prop_InterfaceButton[] mapLevelButtons;
    public Prop_InterfaceScrollArea mapScrollArea;
    
    /// <summary>
    /// Buttons are matched to save entries by GameObject name, and buttons without an entry are
    /// left as they are. A value of 0 disables the button; any other value enables it and gives it
    /// the play icon at atlas indices 0 to 2.
    /// </summary>
    void InitMapLevelButtons() {

        Prop_InterfaceButton tutorialButton = null;
        Prop_InterfaceButton lastButton = null;
        foreach(Prop_InterfaceButton prop in mapLevelButtons) {
            
            if(prop.gameObject.name == "GameLoader_Tutorial_Fight1") {
                tutorialButton = prop;
            }

            if(LevelsBeatenSystem.LevelsBeaten.ContainsKey(prop.gameObject.name)) {
                int levelComplete = LevelsBeatenSystem.LevelsBeaten[prop.gameObject.name];
                // Level Not Unlocked
                if(levelComplete == 0) {
                    prop.State = Prop_GuiControlState.Disabled;
                }
                else {
                    // Ends up as the last unlocked button in array order, which then gets the
                    // "map_icon_play_complete" icon.
                    lastButton = prop;
                    prop.State = Prop_GuiControlState.Normal;
                    prop.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 0);
                    prop.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 1);
                    prop.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 2);
                    prop.UpdateMesh();
                }
            }                    
        }

        if(lastButton != null) {
            lastButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play_complete", 0);
            lastButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play_complete", 1);
            lastButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play_complete", 2);
            lastButton.UpdateMesh();
        }

        // When TutorialComplete is 1, the tutorial button gets the plain play icon again, even if
        // it was the last unlocked button and got the other icon.
        if(PlayerPrefs.HasKey("TutorialComplete") && PlayerPrefs.GetInt("TutorialComplete") == 1) {
            if(tutorialButton != null) {
                tutorialButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 0);
                tutorialButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 1);
                tutorialButton.SetAtlasNameAtIndex("InventoryMenu/map_icon_play", 2);
                tutorialButton.UpdateMesh();
            }
        }

    }

	IEnumerator AnimationLoop() {

		yield return new WaitForEndOfFrame();
	}

    /// <summary>
    /// Starts the same fade-and-load path as OnAcceptedOfGotoLevel.
    /// </summary>
    private void PlayButton() {
		if(fader != null) {
			fader.FadeIn();
		}
		StartCoroutine(LoadLevel());        
    }

	/// <summary>
	/// MenuSwap sets this to false before starting the tutorial automatically, so LoadTutorialLevel
	/// logs the initial-start event instead of the map one.
	/// </summary>
	bool lauchedTutorialFromMap = true;

	/// <summary>
	/// levelName is a decimal index into levelItems, and int.Parse throws on anything else.
	/// NextGameLevel holds the following level's loader, or the string "null" for the last level.
	/// With 5 items, index 4 gives 6 &gt; 5, so "null"; index 3 gives 5 &gt; 5, false, so
	/// levelItems[4].loader. Map scrolling stays off while the details window is open, and index 0
	/// sends acceptance to LoadTutorialLevel.
	/// </summary>
	void GotoLevel(string levelName) {
		int index = int.Parse(levelName);
		LevelItem item = levelItems[index];
		if((index + 2) > levelItems.Length) {
			PlayerPrefs.SetString("NextGameLevel", "null");	
		}
		else {
			PlayerPrefs.SetString("NextGameLevel", levelItems[index + 1].loader);
		}
		PlayerPrefs.SetString("CurrentGameLevel", levelItems[index].loader);
		PlayerPrefs.SetString("Next_Level", item.scene);
		PlayerPrefs.SetString("GameLevelInfo", item.loader);

		mapScrollArea.ScrollsHorizontally = false;
		mapScrollArea.ScrollsVertically = false;

		if(levelName.Equals("0")) {
			AlertWindowManager.ShowDetails(item, LoadTutorialLevel, OnCancelGotoLevel, OnNotePressed);
		}
		else {
			AlertWindowManager.ShowDetails(item, OnAcceptedOfGotoLevel, OnCancelGotoLevel, OnNotePressed);
		}
	}

	void OnAcceptedOfGotoLevel() {

		if(fader != null) {
			fader.FadeIn();
		}
		StartCoroutine(LoadLevel());
	}

	/// <summary>
	/// Turns map scrolling back on after the details window is dismissed.
	/// </summary>
	void OnCancelGotoLevel() {
		mapScrollArea.ScrollsHorizontally = true;
		mapScrollArea.ScrollsVertically = true;
	}

	void OnNotePressed(int note) {
	}

	/// <summary>
	/// Replaces the Next_Level and GameLevelInfo values written by GotoLevel, then takes the normal
	/// load path.
	/// </summary>
	void LoadTutorialLevel() {
		if(lauchedTutorialFromMap) {
			PropAnalyticsManager.LogEvent("t_StartTutorial_Map");
		}
		else {
			PropAnalyticsManager.LogEvent("t_StartTutorial_Initial");
		}

		PlayerPrefs.SetString("Next_Level", "Tutorial");
		PlayerPrefs.SetString("GameLevelInfo", "GameLoader_Tutorial");
		OnAcceptedOfGotoLevel();
	}

	/// <summary>
	/// While the fader's alpha is above zero, copies it into the music volume every frame so the
	/// music fades with the screen. It then waits one more frame and loads "Blank_Loader". Without
	/// a fader the load happens after a single frame.
	/// </summary>
	IEnumerator LoadLevel() {

		if(fader != null) {
			while(fader.alpha > 0) {
				bgm.volume = fader.alpha;
				yield return new WaitForEndOfFrame();
			}
		}			

		yield return new WaitForEndOfFrame();
	
		Application.LoadLevel("Blank_Loader");
	}

    private void StatsButton() {
        // Slides the main menu container to x = 2048 over 0.5 s.
        mainMenuContainer.transform.MoveToLocal(new Vector3(2048, 0, 0), 0.5f, Prop_EasingEquations.EaseType.easeOutQuad);
    }

    /// <summary>
    /// StopCoroutine with a string stops only coroutines started by name, which is how each *Show
    /// method starts its view.
    /// </summary>
    void StopAllMenuCouroutines() {
        StopCoroutine("MainView");
        StopCoroutine("GearView");
		StopCoroutine("MapView");
		StopCoroutine("OptionsView");
		StopCoroutine("StatsView");
		StopCoroutine("SkillsView");
    }

    void HideViews(MainMenuStates exclude) {
        if(exclude != MainMenuStates.Main)
            MainHide();
        if(exclude != MainMenuStates.Gear)
            GearHide();
		if(exclude != MainMenuStates.Map)
			MapHide();
		if(exclude != MainMenuStates.Options)
			OptionsHide();
		if(exclude != MainMenuStates.Stats)
			StatsHide();
		if(exclude != MainMenuStates.Skills)
			SkillsHide();
    }

    /// <summary>
    /// Deactivates every view container except the excluded state's; passing None deactivates all
    /// six.
    /// </summary>
    void DisableViews(MainMenuStates exclude) {
        if(exclude != MainMenuStates.Main)
            MainDisable();
        if(exclude != MainMenuStates.Gear)
            GearDisable();
		if(exclude != MainMenuStates.Map)
			MapDisable();
		if(exclude != MainMenuStates.Options)
			OptionsDisable();
		if(exclude != MainMenuStates.Stats)
			StatsDisable();
		if(exclude != MainMenuStates.Skills)
			SkillsDisable();
    }

    /// <summary>
    /// An unrecognised name leaves nextState as None. Choosing Map before TutorialComplete exists
    /// starts the tutorial and returns without changing the view. Otherwise each visit to Map
    /// refreshes the level buttons. Events and actions fire before the same-state check, so
    /// choosing the current view still logs the event but starts no transition.
    /// </summary>
    public void MenuSwap(string menu) {
        MainMenuStates nextState = MainMenuStates.None;
        switch(menu) {
            case "Main":
                nextState = MainMenuStates.Main;
                break;
		case "Gear":
			if(SelectedGearMenu != null)
				SelectedGearMenu();
			nextState = MainMenuStates.Gear;
			PropAnalyticsManager.LogEvent("m_Gear");
			break;
		case "Stats":
			nextState = MainMenuStates.Stats;
			PropAnalyticsManager.LogEvent("m_Stats");
			break;
		case "Options":
			nextState = MainMenuStates.Options;
			PropAnalyticsManager.LogEvent("m_More");
			break;
		case "Map":
			if(SelectedMapMenu != null)
				SelectedMapMenu();
			nextState = MainMenuStates.Map;

            if(!PlayerPrefs.HasKey("TutorialComplete")) {
				lauchedTutorialFromMap = false;
                LoadTutorialLevel();
                return;
            }
            InitMapLevelButtons();
			PropAnalyticsManager.LogEvent("m_Map");
			break;
		case "Skills":
			nextState = MainMenuStates.Skills;
			PropAnalyticsManager.LogEvent("m_Skills");
			break;
        }
        if(nextState == currentMainMenuState)
            return;
        // The target state is passed as the coroutine's argument.
        StartCoroutine("SwapMenu", nextState);
    }

	/// <summary>
	/// Stops any fade still running so two fades don't overlap. It waits for the fade to black on
	/// every call after the first, swaps the containers, and only then records the new state.
	/// Because of that, a MenuSwap made during the fade compares against the old state. For None no
	/// case matches, so every container stays off.
	/// </summary>
	IEnumerator SwapMenu(MainMenuStates current) {
		Loading = true;
        if(fader != null) {
            fader.StopAllCoroutines();
		    if(!faderFirstRun) {
                yield return StartCoroutine(fader.Fade(true));
            }
        }
		faderFirstRun = false;

		DisableViews(current);

		// Each view also sets whether the character is shown: Main, Gear and Stats show it; Map,
		// Options and Skills hide it.
		switch(current) {
			case MainMenuStates.Main:
				currentMainMenuState = MainMenuStates.Main;
				menuContainer.SetActive(true);
		        character.SetActive(true);
				break;
			case MainMenuStates.Map:
				currentMainMenuState = MainMenuStates.Map;
				mapContainer.SetActive(true);
		        character.SetActive(false);
				break;
			case MainMenuStates.Gear:
				currentMainMenuState = MainMenuStates.Gear;
				gearContainer.SetActive(true);
		        character.SetActive(true);
				break;
			case MainMenuStates.Stats:
				currentMainMenuState = MainMenuStates.Stats;
				statsContainer.SetActive(true);
		        character.SetActive(true);
				break;
			case MainMenuStates.Options:
				currentMainMenuState = MainMenuStates.Options;
				optionsContainer.SetActive(true);
		        character.SetActive(false);
				break;
			case MainMenuStates.Skills:
				currentMainMenuState = MainMenuStates.Skills;
				skillsContainer.SetActive(true);
		        character.SetActive(false);
				break;
		}

        if(fader != null) {
            fader.FadeOut();
        }
		yield return new WaitForSeconds(0.4f);
		Loading = false;
	}

    void MainShow() {
        StopAllMenuCouroutines();
        StartCoroutine("MainView");        
    }

    void MainHide() {

    }

    void MainDisable() {        
        menuContainer.SetActive(false);
    }

    /// <summary>
    /// Waits one frame, then starts the transition fade. Without a fader it waits one end-of-frame
    /// instead.
    /// </summary>
    IEnumerator MainView() {
        yield return null;

		if(fader != null) {
			fader.TransitionFade();
			while(fader.alpha > 0) {
				yield return new WaitForEndOfFrame();
			}
		}
		else {
			yield return new WaitForEndOfFrame();
		}
		// The switch happens once the transition fade has dipped to black.
		DisableViews(MainMenuStates.Main);
		menuContainer.SetActive(true);
    }

    void GearShow() {
        StopAllMenuCouroutines();
        StartCoroutine("GearView");        
    }

    void GearHide() {

    }

    void GearDisable() {
        gearContainer.SetActive(false);
    }

    /// <summary>
    /// Waits a frame, calls the hide methods of the other views, waits 0.5 s, then deactivates
    /// them. StatsView, SkillsView, OptionsView and MapView follow the same steps for their own
    /// state.
    /// </summary>
    IEnumerator GearView() {
        yield return null;
        HideViews(MainMenuStates.Gear);
        yield return new WaitForSeconds(0.5f);
        DisableViews(MainMenuStates.Gear);
    }

    // Stats

    void StatsShow() {
        StopAllMenuCouroutines();
        StartCoroutine("StatsView");        
    }

    void StatsHide() {

    }

    void StatsDisable() {
        statsContainer.SetActive(false);
    }

    IEnumerator StatsView() {
        yield return null;
        HideViews(MainMenuStates.Stats);
        yield return new WaitForSeconds(0.5f);
        DisableViews(MainMenuStates.Stats);
    }

    // Skills

    void SkillsShow() {
        StopAllMenuCouroutines();
        StartCoroutine("SkillsView");        
    }

    void SkillsHide() {

    }

    void SkillsDisable() {
        skillsContainer.SetActive(false);
    }

    IEnumerator SkillsView() {
        yield return null;
        HideViews(MainMenuStates.Skills);
        yield return new WaitForSeconds(0.5f);
        DisableViews(MainMenuStates.Skills);
    }	

    // Options

    void OptionsShow() {
        StopAllMenuCouroutines();
        StartCoroutine("OptionsView");        
    }

    void OptionsHide() {

    }

    void OptionsDisable() {
        optionsContainer.SetActive(false);
    }

    IEnumerator OptionsView() {
        yield return null;
        HideViews(MainMenuStates.Options);
        yield return new WaitForSeconds(0.5f);
        DisableViews(MainMenuStates.Options);
    }

	public OptionsMenu optionMenu;

    // Map

    void MapShow() {
        StopAllMenuCouroutines();
        StartCoroutine("MapView");        
    }

    void MapHide() {

    }

    void MapDisable() {
        mapContainer.SetActive(false);
    }

    IEnumerator MapView() {
        yield return null;
        HideViews(MainMenuStates.Map);
        yield return new WaitForSeconds(0.5f);
        DisableViews(MainMenuStates.Map);
    }

    /// <summary>
    /// Expects Resources/Inventory/Levels to hold a JSON array of objects with scene, loader,
    /// title, description and pages fields. If the asset is missing, levelItems stays null. A
    /// missing field fails at its ToString call, and a page entry that is not a number makes
    /// int.Parse throw.
    /// </summary>
    void ParseLevelData() {
        TextAsset asset = Resources.Load("Inventory/Levels", typeof(TextAsset)) as TextAsset;
        if(asset == null) {
            return;
        }
        ArrayList itemJSONRows = MiniJSON.jsonDecode(asset.text) as ArrayList;
        levelItems = new LevelItem[itemJSONRows.Count];
        for(int i = 0; i < itemJSONRows.Count; i++) {
			Hashtable levelRow = itemJSONRows[i] as Hashtable;
           
            // A struct local with no initializer, so every field must be assigned before it is
            // copied into the array.
            LevelItem tempLevel;
            tempLevel.scene = levelRow["scene"].ToString();
            tempLevel.loader = levelRow["loader"].ToString();      
            tempLevel.title = levelRow["title"].ToString();      
            // Each '#' in the description becomes a line break.
            tempLevel.description = levelRow["description"].ToString().Replace("#", System.Environment.NewLine);
            
            // Pages are '|'-separated integers: "3|7" gives {3, 7}.
            string[] pages = levelRow["pages"].ToString().Split('|');
            int[] num = new int[pages.Length];
            for(int j = 0; j < pages.Length; j++) {
                num[j] = int.Parse(pages[j]);
            }
            tempLevel.pages = num;
            levelItems[i] = tempLevel;
        }
    }

}
