/*
 * Drives the Intro menu scene through a test host and checks what the player would see and what
 * gets saved. Each test builds its own GameHost, which logs to a StringWriter and keeps prefs in a
 * unique temporary file. A test usually seeds saved progress with Progress, opens the scene with
 * OpenIntro, then presses buttons, sends commands and waits simulated seconds. It then asserts on
 * IntroMenu state, PlayerPrefs keys and log lines. Progress has to run before OpenIntro, because
 * the menu reads the saved screen and level table as it loads. Dispose runs after each test and
 * fails it if the log mentions an exception.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// The menu scene (Intro): first screen, screen switching, level map and details, alerts, options.
public class MenuTests : IDisposable
{
	/// <summary>
	/// The Guid gives every test its own prefs path, so no test starts from values another test
	/// saved.
	/// </summary>
	static string FreshPrefs() { return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"); }

	/// <summary>
	/// Everything the game reports through the host lands here. Tests search it for analytics
	/// events, opened pages and scene loads, and Dispose searches it for exceptions.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly GameHost host;

	public MenuTests()
	{
		// One host per test instance, so each test begins with an empty log and a fresh prefs
		// path.
		host = new GameHost(log, FreshPrefs());
	}

	/// Saved progress as a later launch finds it: the tutorial done and these loaders unlocked.
	static void Progress(string nextScreen, params string[] unlocked)
	{
		// Without this flag the Map button starts the tutorial instead of opening the map, as
		// AskingForTheMapBeforeTheTutorialStartsTheTutorial shows.
		PlayerPrefs.SetInt("TutorialComplete", 1);
		PlayerPrefs.SetString(IntroMenu.NextMainMenuState, nextScreen);
		// Init runs before the table is edited, so the default entries exist and the listed
		// loaders are added on top of them.
		LevelsBeatenSystem.Init();
		// A value of 1 marks the loader as playable; on a first launch only
		// GameLoader_Level0_Fight1 holds it.
		foreach (string loader in unlocked) LevelsBeatenSystem.LevelsBeaten[loader] = 1;
		// Saved now so that the Intro scene, loaded later, reads this progress.
		LevelsBeatenSystem.Save();
	}

	/// <summary>
	/// Loads Intro directly instead of going through the first scene, then lets two simulated
	/// seconds pass so the menu settles. The cast yields null if no IntroMenu exists.
	/// </summary>
	IntroMenu OpenIntro()
	{
		host.Load("Intro");
		host.Wait(2f);
		return UnityEngine.Object.FindObjectOfType(typeof(IntroMenu)) as IntroMenu;
	}

	/// <summary>
	/// Map level buttons are named after their loader key, so the key finds the button.
	/// </summary>
	static Prop_InterfaceButton LevelButton(string loader) { return GameHost.Find(loader).GetComponent<Prop_InterfaceButton>(); }
	static string Text(string path) { return GameObject.Find(path).GetComponent<Prop_InterfaceText>().Text; }

	[Fact]
	public void FirstLaunchShowsMainAndUnlocksOnlyTheFirstLevel()
	{
		// Starts from the first scene, as a real launch does, and needs three seconds to reach the
		// menu.
		host.Start();
		host.Wait(3f);
		IntroMenu menu = UnityEngine.Object.FindObjectOfType(typeof(IntroMenu)) as IntroMenu;
		Assert.Equal(MainMenuStates.Main, menu.CurrentMainMenuState);
		Assert.True(menu.menuContainer.activeSelf);
		Assert.False(menu.mapContainer.activeSelf);
		Assert.Equal("Main", PlayerPrefs.GetString(IntroMenu.NextMainMenuState));

		LevelsBeatenSystem.Init();
		// A fresh table has seven loaders. Only the first fight is open; the tutorial row and the
		// last fight start locked.
		Assert.Equal(7, LevelsBeatenSystem.LevelsBeaten.Count);
		Assert.Equal(1, LevelsBeatenSystem.LevelsBeaten["GameLoader_Level0_Fight1"]);
		Assert.Equal(0, LevelsBeatenSystem.LevelsBeaten["GameLoader_Tutorial_Fight1"]);
		Assert.Equal(0, LevelsBeatenSystem.LevelsBeaten["GameLoader_Level5_Fight3"]);
	}

	[Fact]
	public void LaterLaunchOpensTheScreenAskedForThenTheMap()
	{
		// The saved screen is honoured once: opening on Stats replaces it with Map, so the next
		// OpenIntro lands on the map.
		Progress("Stats");
		IntroMenu menu = OpenIntro();
		Assert.Equal(MainMenuStates.Stats, menu.CurrentMainMenuState);
		Assert.True(menu.statsContainer.activeSelf);
		Assert.Equal("Map", PlayerPrefs.GetString(IntroMenu.NextMainMenuState));

		menu = OpenIntro();
		Assert.Equal(MainMenuStates.Map, menu.CurrentMainMenuState);

		// A launch through the splash screen starts on Main again.
		host.Start();
		host.Wait(3f);
		menu = UnityEngine.Object.FindObjectOfType(typeof(IntroMenu)) as IntroMenu;
		Assert.Equal(MainMenuStates.Main, menu.CurrentMainMenuState);
	}

	[Fact]
	public void MenuButtonsSwitchScreensWithAFade()
	{
		Progress("Main");
		IntroMenu menu = OpenIntro();
		Prop_ScreenFader fader = UnityEngine.Object.FindObjectOfType(typeof(Prop_ScreenFader)) as Prop_ScreenFader;
		// The fader reads 1 while no switch is running and drops below 1 during one.
		Assert.Equal(1f, fader.alpha);

		host.Press("Main Map Button");
		// Ten frames in, the switch is still running: Loading is set and the fade has begun.
		host.Frames(10);
		Assert.True(IntroMenu.Loading);
		Assert.True(fader.alpha < 1f);
		host.Wait(3f);
		Assert.Equal(MainMenuStates.Map, menu.CurrentMainMenuState);
		Assert.True(menu.mapContainer.activeSelf);
		Assert.False(menu.menuContainer.activeSelf);
		Assert.False(menu.character.activeSelf);
		Assert.False(IntroMenu.Loading);
		Assert.Equal(1f, fader.alpha);
		// Each screen change logs an analytics event; the map's is m_Map.
		Assert.Contains("Analytics: m_Map", log.ToString());
	}

	[Fact]
	public void ShowMethodsLeaveOnlyTheLastScreenShown()
	{
		Progress("Main");
		IntroMenu menu = OpenIntro();
		host.Press("Main Gear Button");
		host.Wait(2f);
		// Skills, then gear within half a second: gear is the one left.
		host.Command("send IntroMenu SkillsShow");
		host.Wait(0.2f);
		host.Command("send IntroMenu GearShow");
		host.Wait(1f);
		Assert.True(menu.gearContainer.activeSelf);

		// Main through its fade: the switch comes at the dip to black.
		host.Command("send IntroMenu MainShow");
		// One and a half seconds carries MainShow through its fade.
		host.Wait(1.5f);
		Assert.True(menu.menuContainer.activeSelf);
		Assert.False(menu.gearContainer.activeSelf);
	}

	[Fact]
	public void AskingForTheMapBeforeTheTutorialStartsTheTutorial()
	{
		// No Progress call here, so the tutorial is not marked complete.
		IntroMenu menu = OpenIntro();
		host.Press("Main Map Button");
		host.Frames(2);
		// The menu stays on Main and the tutorial prefs are written within two frames, before any
		// scene change.
		Assert.Equal(MainMenuStates.Main, menu.CurrentMainMenuState);
		Assert.Equal("Tutorial", PlayerPrefs.GetString("Next_Level"));
		Assert.Equal("GameLoader_Tutorial", PlayerPrefs.GetString("GameLevelInfo"));
		Assert.Contains("Analytics: t_StartTutorial_Initial", log.ToString());
		host.Wait(3f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	[Fact]
	public void MapButtonsFollowSavedProgress()
	{
		Progress("Map", "GameLoader_Level1_Fight1");
		IntroMenu menu = OpenIntro();
		Assert.Equal(new Vector2(0, 763), menu.mapScrollArea.Offset);
		// Level 0 and Level 1 are pressable; Level 2 and the tutorial row are disabled because
		// their table entries are 0.
		Assert.Equal(Prop_GuiControlState.Normal, LevelButton("GameLoader_Level0_Fight1").State);
		Assert.Equal("InventoryMenu/map_icon_play", LevelButton("GameLoader_Level0_Fight1").GetAtlasNameAtInex(0));
		Assert.Equal(Prop_GuiControlState.Normal, LevelButton("GameLoader_Level1_Fight1").State);
		Assert.Equal("InventoryMenu/map_icon_play_complete", LevelButton("GameLoader_Level1_Fight1").GetAtlasNameAtInex(2));
		Assert.Equal(Prop_GuiControlState.Disabled, LevelButton("GameLoader_Level2_Fight1").State);
		Assert.Equal(Prop_GuiControlState.Disabled, LevelButton("GameLoader_Tutorial_Fight1").State);

		// A locked level's button does nothing.
		host.Press("GameLoader_Level2_Fight1");
		host.Wait(1f);
		// Pressing a disabled level opens no details window.
		Assert.Null(GameObject.Find("Map Details Window"));
	}

	[Fact]
	public void FightFromTheDetailsWindowLoadsTheLevel()
	{
		Progress("Map", "GameLoader_Level1_Fight1");
		IntroMenu menu = OpenIntro();
		host.Press("GameLoader_Level1_Fight1");
		host.Wait(1.5f);
		Assert.NotNull(GameObject.Find("Map Details Window"));
		Assert.Equal("LEVEL 2", Text("Map Details Window/Details/Title"));
		Assert.Equal("The second fights.", Text("Map Details Window/Details/Content"));
		Assert.Equal("FIGHT!", Text("Map Details Window/Details/Accept Button/Label"));
		Assert.Equal("imagePowerPlant", GameHost.Find("Map Details Window").GetComponent<MapDetailsWindow>().mapDetailsLevelMat.mainTexture.name);
		// While the details window is open, the map stops scrolling vertically.
		Assert.False(menu.mapScrollArea.ScrollsVertically);

		host.Press("Map Details Window/Details/Accept Button");
		// Accept writes all four level keys at once, before any wait. NextGameLevel is the
		// following fight.
		Assert.Equal("GameLoader_Level1_Fight1", PlayerPrefs.GetString("CurrentGameLevel"));
		Assert.Equal("GameLoader_Level2_Fight1", PlayerPrefs.GetString("NextGameLevel"));
		Assert.Equal("Level_1", PlayerPrefs.GetString("Next_Level"));
		Assert.Equal("GameLoader_Level1_Fight1", PlayerPrefs.GetString("GameLevelInfo"));
		host.Wait(1.5f);
		Assert.Equal("Level_1", Application.loadedLevelName);
		// The level is reached by way of the Blank_Loader scene.
		Assert.Contains("Loaded scene Blank_Loader", log.ToString());
	}

	[Fact]
	public void TheLastLevelHasNoNextAndTheFirstRowIsTheTutorial()
	{
		Progress("Map", "GameLoader_Tutorial_Fight1", "GameLoader_Level5_Fight3");
		OpenIntro();
		// GotoLevel takes the level number as a string. For level 6, the last one, NextGameLevel
		// is saved as the text "null".
		host.Send("IntroMenu", "GotoLevel", "6");
		Assert.Equal("null", PlayerPrefs.GetString("NextGameLevel"));
		host.Wait(1.5f);
		// Escape closes the details window that GotoLevel opened.
		host.Command("key Escape");
		host.Wait(1.5f);

		host.Press("GameLoader_Tutorial_Fight1");
		host.Wait(1.5f);
		Assert.Equal("TUTORIAL", Text("Map Details Window/Details/Title"));
		host.Press("Map Details Window/Details/Accept Button");
		Assert.Equal("Tutorial", PlayerPrefs.GetString("Next_Level"));
		Assert.Equal("GameLoader_Tutorial", PlayerPrefs.GetString("GameLevelInfo"));
		// After the tutorial the game continues with the first regular fight.
		Assert.Equal("GameLoader_Level0_Fight1", PlayerPrefs.GetString("NextGameLevel"));
		Assert.Contains("Analytics: t_StartTutorial_Map", log.ToString());
		host.Wait(1.5f);
		Assert.Equal("Tutorial", Application.loadedLevelName);
	}

	[Fact]
	public void CancelClosesTheDetailsAndTheMapScrollsAgain()
	{
		Progress("Map");
		IntroMenu menu = OpenIntro();
		host.Press("GameLoader_Level0_Fight1");
		host.Wait(1.5f);
		host.Press("Map Details Window/Details/Cancel Button");
		host.Wait(1.5f);
		Assert.Null(GameObject.Find("Map Details Window"));
		// Cancel gives the map back both scroll directions and stays in Intro.
		Assert.True(menu.mapScrollArea.ScrollsVertically);
		Assert.True(menu.mapScrollArea.ScrollsHorizontally);
		Assert.Equal("Intro", Application.loadedLevelName);

		Vector2 before = menu.mapScrollArea.Offset;
		// A 300 px upward swipe over 0.3 seconds moves the vertical offset.
		host.Swipe(new Vector2(500, 600), new Vector2(500, 300), 0.3f);
		host.Wait(1f);
		Assert.NotEqual(before.y, menu.mapScrollArea.Offset.y);
	}

	[Fact]
	public void BackOnMainAsksToExitAndExitQuits()
	{
		OpenIntro();
		host.Command("key Escape");
		Assert.True(EtceteraAndroid.AlertShowing);
		Assert.Equal("Exit Game", EtceteraAndroid.AlertTitle);
		// The host reports true after choosing Cancel and false after choosing Exit. Only Exit
		// sets quitRequested.
		Assert.True(host.Command("alert Cancel"));
		Assert.False(Engine.quitRequested);

		host.Command("key Escape");
		Assert.False(host.Command("alert Exit"));
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void BackOnTheMapClosesTheDetailsBeforeAskingToExit()
	{
		Progress("Map");
		OpenIntro();
		host.Press("GameLoader_Level0_Fight1");
		host.Wait(1.5f);
		// With the details window open, the back key closes it and shows no alert. Only a second
		// press asks to exit.
		host.Command("key Escape");
		Assert.False(EtceteraAndroid.AlertShowing);
		host.Wait(1.5f);
		Assert.Null(GameObject.Find("Map Details Window"));
		host.Command("key Escape");
		Assert.True(EtceteraAndroid.AlertShowing);
	}

	[Fact]
	public void OptionsShowsItsPanelsAndLinksOpenTheirPages()
	{
		Progress("Main");
		IntroMenu menu = OpenIntro();
		host.Press("Main Options Button");
		host.Wait(3f);
		Assert.Equal(MainMenuStates.Options, menu.CurrentMainMenuState);
		// Options opens on the first panel, with the second hidden.
		Assert.True(menu.optionMenu.DORTEDEXContainer.activeSelf);
		Assert.False(menu.optionMenu.ThrusterContainer.activeSelf);

		host.Press("First Panel Link 1");
		// Each link logs a launch event and an OpenURL line for its page.
		Assert.Contains("_Website_Launched", log.ToString());
		Assert.Contains("OpenURL http://www.partner.example", log.ToString());

		host.Press("Second Panel Button");
		host.Wait(1.5f);
		Assert.True(menu.optionMenu.ThrusterContainer.activeSelf);
		Assert.False(menu.optionMenu.DORTEDEXContainer.activeSelf);
		host.Press("Second Panel Link 1");
		Assert.Contains("OpenURL http://www.youtube.com/user/ExampleStudio", log.ToString());
	}

	[Fact]
	public void AlertWindowCallsTheActionOfItsButton()
	{
		OpenIntro();
		string answer = null;
		// The arguments are title, message, accept label, cancel label, then the accept and cancel
		// actions.
		AlertWindowManager.ShowAlert("END FIGHT", "Sure?", "YES", "NO", () => answer = "yes", () => answer = "no");
		host.Wait(1f);
		Assert.Equal("END FIGHT", Text("Alert Window/Title"));
		host.Press("Alert Window/Accept Button");
		Assert.Equal("yes", answer);
		host.Wait(1f);
		// After a button runs its action, the window is removed within a second.
		Assert.Null(GameObject.Find("Alert Window"));

		AlertWindowManager.ShowAlert("END FIGHT", "Sure?", "YES", "NO", () => answer = "yes", () => answer = "no");
		host.Wait(1f);
		host.Press("Alert Window/Cancel Button");
		Assert.Equal("no", answer);
		host.Wait(1f);

		// The back key cancels a window whose cancel button says CANCEL.
		answer = null;
		AlertWindowManager.ShowAlert("QUIT", "Sure?", "OK", "CANCEL", () => answer = "yes", () => answer = "cancel");
		host.Wait(1f);
		host.Command("key Escape");
		Assert.Equal("cancel", answer);
	}

	[Fact]
	public void NoteNotificationShowsItsCardAndCallsBackOnClose()
	{
		OpenIntro();
		bool closed = false;
		AlertWindowManager.ShowNotification(AlertWindowManager.NotificationType.Note, 3, () => closed = true);
		host.Wait(1f);
		Assert.NotNull(GameObject.Find("Notification Window/Note Card"));
		// The card's material is named after the number passed in: 3 gives NoteBase_3.
		Assert.Equal("NoteBase_3", GameObject.Find("Notification Window/Note Card").renderer.sharedMaterial.name);
		// A note shows no coins.
		Assert.Null(GameObject.Find("Notification Window/Coins"));
		host.Press("Notification Window/Cancel Button");
		Assert.True(closed);
	}

	[Fact]
	public void InputDialogHandsBackTheEnteredText()
	{
		OpenIntro();
		string entered = null;
		bool canceled = false;
		AlertWindowManager.ShowInput("NAME", "Enter your name", "OK", "CANCEL", text => entered = text, () => canceled = true);
		host.Wait(1f);
		// The text is set by a command instead of typed input; the window's label shows it at
		// once.
		host.Command("send InputWindow SetText Player1");
		Assert.Equal("Player1", Text("InputWindow/Input Text"));
		host.Press("InputWindow/Accept Button");
		// Accept passes the label's text to the first callback and does not run the cancel
		// callback.
		Assert.Equal("Player1", entered);
		Assert.False(canceled);
		host.Wait(1f);

		// Each showing starts empty.
		AlertWindowManager.ShowInput("NAME", "Enter your name", "OK", "CANCEL", text => entered = text, () => canceled = true);
		host.Wait(1f);
		Assert.Equal("", Text("InputWindow/Input Text"));
		host.Press("InputWindow/Cancel Button");
		// Cancel runs the second callback.
		Assert.True(canceled);
	}

	/// The game logged no exception.
	public void Dispose() { Assert.DoesNotContain("Exception", log.ToString()); }
}
