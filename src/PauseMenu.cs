/*
 * Drives the in-level UI as a set of screens (pre-fight, fly-through, fight HUD, cinematic bars,
 * pause and results), switching between them by sliding panels between stored on- and off-screen
 * positions and fading them between stored colors. Most Goto methods stop the running view
 * coroutines and start one view routine. That routine first animates every other screen away
 * (HideOthers), then deactivates them outright (DisableOthers), then brings in its own panels and
 * sets State last. The position and color tables are filled in Start after one frame, keyed by
 * object name, so lookups made before that point throw for a missing key. The results screen runs
 * with Time.timeScale at zero, so its waits and counters use real time; leaving the scene goes
 * through a PlayerPrefs entry and the blank loader scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PauseMenu : MonoBehaviour {
	
	/// <summary>
	/// Raised with no arguments by LoadBlankScene each time the scene is left through it, if any
	/// handler is attached.
	/// </summary>
	public static System.Action FinishedTutorial;
	
	public Prop_InterfaceButton		pauseButton;
	public GameObject				pauseButtonGameObject;
	
	public Prop_InterfaceCard mainbackground;
	public Prop_InterfaceCard blackBackground;
	public Prop_InterfaceNineSliceRotationButton InventoryButton;
	public Prop_InterfaceTextRotation InventoryText;
	public Prop_InterfaceCard flashBackground;
	
	public GameObject				resultsSuccess;
	public GameObject				resultsFailed;
	public LevelProgressGroup		characterGroup;
    public LevelProgressGroup       weaponGroup;
    public LevelProgressGroup       chestGroup;
    public LevelProgressGroup       pantsGroup;
    public LevelProgressGroup       shoesGroup;
	
	public Prop_InterfaceNineSliceRotationButton		flyThourghButton;
	public Prop_InterfaceTextRotation				flyThroughText;
	
	public Prop_InterfaceNineSliceProgressBar[]		healthBars;
	public Prop_InterfaceNineSliceProgressBar[] 	staminaBars;
	
	public GameObject				HUDtop;
	
	public GameObject				inventoryCameraObj;
	
	public GameObject PauseBackground;
	public GameObject BlackBackground;
	public GameObject cinematicTop;
	public GameObject cinematicBottom;
	public GameObject pauseDropDownContent;
	public GameObject BackdropContainer;
	public GameObject pieWindow;
	public Transform holder;
	
	public Prop_InterfaceTextRotation resultsText;
	public GameObject nextButton;
	public GameObject menuButton;
	public GameObject restartButton;
	
	/// <summary>
	/// Empty scene objects created in Awake; PauseView uses entries 0 to 2 as hosts for its delayed
	/// callbacks.
	/// </summary>
	private GameObject[] animators = new GameObject[5];
	
	public Prop_InterfaceTextRotation ActionText;
	
	/// <summary>
	/// Snapshots read by ResultsView: PreResults supplies the values the panels start from and
	/// PostResults the values they count up to.
	/// </summary>
	public static ResultsItems PreResults;
	public static ResultsItems FightSummary;
	public static ResultsItems PostResults;
	
	/// <summary>
	/// True from GotoResults until StartNextFight or ResetFight; while it is set, ForcePause
	/// returns at once.
	/// </summary>
	public bool showingResults = false;
	public static int ResultsLevel = 0;
	public static bool IsAfterResults = false;
	public GameObject level0Rock;
	
	private static bool _isLoading = false;
	
	/// <summary>
	/// Once a level-up sets this, it stays true for this object's life, so later results also send
	/// the main menu to its stats page.
	/// </summary>
	private bool leveledUp = false;
	private bool lastFight = false;
	
	private bool _inFight = false;
	public bool InFight
	{
		get { return _inFight; }
		set { _inFight = value; }
	}
	
	/// <summary>
	/// State is written at the end of a view routine, or in PauseView's last delayed step. During a
	/// transition it still names the screen being left.
	/// </summary>
	private MenuState _state;
	private MenuState previousState;
	public MenuState State
	{
		get { return _state; }
		// previousState changes only with the state, so setting Pause twice keeps the state
		// before the pause for Pause() to resume into.
		set { 
			if (_state != value) previousState = _state;
			_state = value; 
		}
	}
	
	public static bool IsLoading
	{
		get { return _isLoading; }
		set { _isLoading = value; }
	}
	
	public Game game;
	
    Prop_InterfaceNineSliceRotationButton preFightButton;
    int _layer;
    GameObject level;
    /// <summary>
    /// Flipped by Pause and forced to true by ForcePause; nothing else in this class clears it.
    /// </summary>
    bool isPaused;
    GameObject inGameHUD;
	public Prop_InterfaceTextRotation Currency;
	public Prop_InterfaceTextRotation XP;
	private float allowedTouchLimiter;
	public bool displayDebug;
	public Prop_InterfaceTextRotation progressText;
	public AudioSource progressCounter;

	public bool Tutorial = false;

 
    /// <summary>
    /// Created before Start, so PauseView has its timer hosts as soon as a state change can arrive.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < animators.Length; i++)
            {
                animators[i] = new GameObject("_pausemenu_animator_n");
            }
    }
 
    /// <summary>
    /// Must run before any pre-fight or pause change. ForcePause, GotoPause, ShowPreFightButton and
    /// ForcePreFight hiding use level and preFightButton without a null check.
    /// </summary>
    public void StartGame()
    {
        preFightButton = game.preFightButton;
		level = game.level;
    }
 
	/// <summary>
	/// All four tables are keyed by GameObject name, so every tracked object needs a unique name;
	/// Setup and SetupFader throw on a repeated key.
	/// </summary>
	private Dictionary<string, Vector3> onScreenPositions = new Dictionary<string, Vector3>();
	private Dictionary<string, Vector3> offScreenPositions = new Dictionary<string, Vector3>();
	private Dictionary<string, Color> onScreenColor = new Dictionary<string, Color>();
	private Dictionary<string, Color> offScreenColor = new Dictionary<string, Color>();

    /// <summary>
    /// Start runs as a coroutine so the layout can settle for one frame before the on-screen
    /// positions are read.
    /// </summary>
    IEnumerator Start () {
        
		// The action text, flash overlay and progress text start fully transparent and inactive;
		// the routines that show them fade them in from these colors.
		progressText.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
		progressText.gameObject.SetActive(false);
		
		flashBackground.renderer.material.color = new Color(1, 1, 1, 0);
		flashBackground.gameObject.SetActive(false);
		
		mainbackground.AutoScale(); // Change the Size of main background to the screen size
		mainbackground.AutoPosition();
		
		blackBackground.AutoScale(); // Change the Size of main background to the screen size
		blackBackground.AutoPosition();
		
		ActionText.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
		ActionText.gameObject.SetActive(false);
		
		// Wait for the one frame to get the reference then pull the positions
		yield return new WaitForEndOfFrame();
		
        // Each Setup call stores the current local position as on-screen and moves the object to
        // that position plus the offset. For example, HUDtop at (0, 20, 0) is recorded there and
        // sent to (0, 170, 0). PauseBackground is raised by the full screen height.
        Setup(HUDtop, new Vector3(0f,150f,0f));
        Setup(PauseBackground, new Vector3(0f,Screen.height,0f));
        // BlackBackground's current material color becomes its shown color; its hidden color is
        // the same with alpha 0.
        SetupFader(BlackBackground, BlackBackground.renderer.material.color);
		
		SetupFader(resultsFailed, new Color(0.5f, 0.5f, 0.5f, 1));
 		Setup(resultsSuccess, new Vector3(-1280f,0f,0f));
		
        Setup(cinematicTop, new Vector3(0f, 150f, 0f));
        Setup(cinematicBottom, new Vector3(0f, -150f, 0f));
        
        Setup(pauseButtonGameObject, new Vector3(0f,150f,0f));
        SetupFader(pauseDropDownContent, new Color(0.5f, 0.5f, 0.5f, 1));
		
		// Start leaves nothing on screen. These three objects go inactive, and the two calls below
		// deactivate every screen's panels, including the fly-through ones that DisableOthers
		// skips.
		BackdropContainer.SetActive(false);
		BlackBackground.SetActive(false);
		PauseBackground.SetActive(false);
		
		DisableOthers(MenuState.FlyThrough);
		DisableFlyThrough();
    }
	
	private static Dictionary<string, string> debugLines = new Dictionary<string, string>();
	private Vector2 debugScrollPostion = Vector2.zero;
	
	/// <summary>
	/// A later value for a key replaces the earlier one, so each key keeps a single line. val must
	/// not be null, because ToString is called on it.
	/// </summary>
	public static void Log(string key, object val)
	{
		if (debugLines.ContainsKey(key)) {
			debugLines[key] = val.ToString();
		}
		else {
			debugLines.Add(key, val.ToString());
		}
	}
	
	void DisplayDebugConsole()
	{
		// GUILayout calls only work during an OnGUI pass, so this must be called from one. The
		// scroll position is kept in a field so it survives between frames.
		debugScrollPostion = GUILayout.BeginScrollView(debugScrollPostion, "window");
		
		foreach (KeyValuePair<string, string> entry in debugLines)
		{
			GUILayout.Label(entry.Key + ": " + entry.Value);
		}
		
		GUILayout.EndScrollView();
	}
 
	/// <summary>
	/// Dictionary.Add throws if go.name is already present, so each object can be set up only once.
	/// </summary>
	private void Setup(GameObject go, Vector3 offScreenAdjustment)
	{
		onScreenPositions.Add(go.name, go.transform.localPosition);
		offScreenPositions.Add(go.name, go.transform.localPosition + offScreenAdjustment);
		
		go.transform.localPosition = offScreenPositions[go.name];
	}
	
	/// <summary>
	/// Color is a struct, so zeroing the local copy's alpha leaves the stored on-screen color
	/// intact.
	/// </summary>
	private void SetupFader(GameObject go, Color color)
	{
		onScreenColor.Add(go.name, color);
		color.a = 0;
		offScreenColor.Add(go.name, color);
	}
 
    /// <summary>
    /// Example: pausing during pre-fight runs PauseView, whose last step sets State to Pause and so
    /// stores PreFight in previousState. A second call finds InFight false and previousState not
    /// FlyThrough, so it unpauses the game and runs GotoPreFight. In a fight it calls GotoGame
    /// instead, and GameView unpauses the game only once the HUD is back.
    /// </summary>
    public void Pause()
    {	
		isPaused = !isPaused;
		
        if(isPaused)
        {
            GotoPause();
        }
        else
        {
			if(InFight)
			{
				GotoGame();
			}
			else
			{
				if(previousState == MenuState.FlyThrough)
				{
					game.UnPause();
					GotoFlyThrough();
					
				}
				else
				{
					game.UnPause();
					GotoPreFight();
					
				}
			}
        }
    }
    
	/// <summary>
	/// Reaches the same end state as PauseView in a single call, with no delay and, apart from
	/// instant color sets, no animation.
	/// </summary>
	public void ForcePause()
	{
		if (showingResults) { 
			return;
		}
		
		StopAllStateCoroutines();
		
		isPaused = true;
		
        // level is used without a null check here, so StartGame must already have run.
        level.SetActive(true);
		
		game.Pause();
		game.userCam.AllowPanning(false);
		
		ForceHideGame();
		ForceHideCinematic();
		ForceHideFlyThrough();
		ForceHidePreFight();
		
		DisableGame();
		DisableCinematic();
		DisableFlyThrough();
		DisablePreFight();

		PauseBackground.SetActive(true);
		// Same rule as PauseView: outside the fight screen, the pause background is placed at its
		// stored off-screen position.
		if (State != MenuState.Game) {
			PauseBackground.transform.localPosition = offScreenPositions[PauseBackground.name];
		}
		
		BackdropContainer.SetActive(true);
		BlackBackground.SetActive(true);
		BlackBackground.renderer.material.color = onScreenColor[BlackBackground.name];
        pauseButtonGameObject.SetActive(true);
        pauseDropDownContent.SetActive(true);
		pieWindow.SetActive(false);
		PieWindow("off");
        State = MenuState.Pause;
        inventoryCameraObj.SetActive(false);
		
		pauseButtonGameObject.transform.localPosition = onScreenPositions[pauseButtonGameObject.name];
		// A zero-length color change shows the drop-down at full color immediately.
		pauseDropDownContent.RecursiveMaterialColorTo(
			onScreenColor[pauseDropDownContent.name],
			0.0f, 
			Prop_EasingEquations.EaseType.easeOutQuad, 
			true);
		
	}

    /// <summary>
    /// The current scene name is stored under Next_Level before switching, so a restart also goes
    /// through the loader scene.
    /// </summary>
    public void GotoReload()
    {
        if (Tutorial)
        {
            PropAnalyticsManager.LogEvent("t_PostRestart");
        }
        PlayerPrefs.SetString("Next_Level", Application.loadedLevelName);
        LoadBlankScene();
    }

    public void Quit()
    {
		progressCounter.Stop();
		// Only the YES button gets a handler; NO just closes the alert. The count-up sound is
		// stopped before the alert is shown.
		AlertWindowManager.ShowAlert( "END FIGHT", "Are you sure you want to end the fight?", "YES", "NO", OnQuit, null);
    }
	
	public void OnQuit()
	{
		// An empty message hides the results headline. Passing end as true leaves only the menu
		// and restart buttons.
		GotoResults(string.Empty, true);
	}

    public void GotoMainMenu()
    {
		progressCounter.Stop();
		
        if (Tutorial)
        {
            PropAnalyticsManager.LogEvent("t_PostMenu");
        }
        // Same exit path as GotoReload, but it names the Intro scene as the next level.
        PlayerPrefs.SetString("Next_Level", "Intro");
        LoadBlankScene();
    }

    public void LoadBlankScene()
    {
		if (FinishedTutorial != null) {
			FinishedTutorial();
		}
		
		// GotoResults sets the time scale to zero, and Invoke counts scaled time. Without this
		// reset, the delayed load would never fire.
		Time.timeScale = 1;
		
		if(game.fader != null)
		{
			game.fader.FadeIn();
			// Waits one second longer than the fader's speed value; with no fader, the loader
			// scene is loaded at once.
			Invoke("WaitForFader", game.fader.speed + 1);
		}
		else
		{
			WaitForFader();
		}
		
    }

    void WaitForFader()
    {
        Application.LoadLevel("Blank_Loader");
    }

    /// <summary>
    /// Starts the exit animation of every screen except the given one. Most Hide methods skip
    /// objects that are already inactive, while HidePreFight removes its button at once.
    /// </summary>
    void HideOthers(MenuState menuState)
    {
        if (menuState != MenuState.Cinematic)
        {
            HideCinematic();
        }
        if (menuState != MenuState.FlyThrough)
        {
            HideFlyThrough();
        }
        if (menuState != MenuState.Game)
        {
            HideGame();
        }
        if (menuState != MenuState.Pause)
        {
            HidePause();
        }
        if (menuState != MenuState.PreFight)
        {
            HidePreFight();
        }
		if (menuState != MenuState.Results)
		{
			HideResults();
		}
    }

    /// <summary>
    /// Immediate counterpart of HideOthers, called once the hide animations have had time to run.
    /// For Results it calls Results(), which deactivates both results panels.
    /// </summary>
    void DisableOthers(MenuState menuState)
    {
        if (menuState != MenuState.Cinematic)
        {
            DisableCinematic();
        }
        if (menuState != MenuState.FlyThrough)
        {
            DisableFlyThrough();
        }
        if (menuState != MenuState.Game)
        {
            DisableGame();
        }
        if (menuState != MenuState.Pause)
        {
            DisablePause();
        }
        if (menuState != MenuState.PreFight)
        {
            DisablePreFight();
        }
		if (menuState != MenuState.Results)
		{
			Results();
		}
    }

    /// <summary>
    /// StopCoroutine with a name only stops coroutines that were started by name, so every view is
    /// started with the string overload. PauseView's delayed callbacks are not coroutines, so this
    /// call does not cancel them.
    /// </summary>
    void StopAllStateCoroutines()
    {
        StopCoroutine("PauseView");
        StopCoroutine("PreFightView");
        StopCoroutine("FlyThroughView");
        StopCoroutine("ResultsView");	
		StopCoroutine("InventoryView");
        StopCoroutine("GameView");
        StopCoroutine("CinematicView");		
    }

    /// <summary>
    /// The game and camera panning are frozen immediately; the screen change follows 0.1 seconds
    /// later through PauseView.
    /// </summary>
    public void GotoPause()
    {
        StopAllStateCoroutines();

        level.SetActive(true);
        
		game.Pause();
        game.userCam.AllowPanning(false);

        PauseView(0.1f);
    }

    void ForceHidePause()
    {
		pauseDropDownContent.RecursiveMaterialColorTo(offScreenColor[pauseDropDownContent.name]);
    }
	
	public void HidePause()
	{
		// Fades only when the drop-down is active, so an inactive one is left untouched.
		if(pauseDropDownContent.activeSelf)
		{
			pauseDropDownContent.RecursiveMaterialColorTo(
			offScreenColor[pauseDropDownContent.name], 
			0.5f, 
			Prop_EasingEquations.EaseType.linear, 
			true);
		}
	}

    void DisablePause()
    {
		// The color is set to transparent with zero duration before deactivation, so the next show
		// starts from invisible.
		pauseDropDownContent.RecursiveMaterialColorTo(
			offScreenColor[pauseDropDownContent.name], 
			0f);
		pauseDropDownContent.SetActive(false);
    }
	
	public void SetPauseToActive(bool active)
	{
		// The button stays disabled whenever the game's DisablePausing flag is set, whatever value
		// active asks for.
		if (active && !game.DisablePausing) {
			pauseButton.State = Prop_GuiControlState.Normal;
		}
		else {
			pauseButton.State = Prop_GuiControlState.Disabled;
		}
	}

    void PauseHideOthers()
    {
		HideGame();
        HideCinematic();
        HideFlyThrough();
        HidePreFight();
    }

    /// <summary>
    /// Unlike DisableOthers, this leaves PauseBackground active, because the pause screen is drawn
    /// on top of it.
    /// </summary>
    void PauseDisableOthers()
    {
        DisableGame();
        DisableCinematic();
        DisableFlyThrough();
        DisablePreFight();
        PauseActivateBackground();
    }

    void PauseActivateBackground()
    {
        PauseBackground.SetActive(true);
    }

    /// <summary>
    /// Every step is scheduled with the same delay on the animator objects. State becomes Pause
    /// only in the final step, so previousState records whatever screen was current when that step
    /// ran.
    /// </summary>
    public void PauseView(float delay)
    {
        animators[0].transform.DelayMethod(
            delay,
            PauseHideOthers);

        animators[1].transform.DelayMethod(
            delay,
            () => {
                    PauseDisableOthers();
                    PauseBackground.SetActive(true);
                }
        );
		
		// Outside the fight screen, the pause background is tweened to its off-screen position
		// after the same delay.
		if (State != MenuState.Game) {
			PauseBackground.transform.MoveToLocal(
					offScreenPositions[PauseBackground.name],
					0.25f,
					Prop_EasingEquations.EaseType.easeOutQuad,
					true,
					delay);
		}
        
        animators[2].transform.DelayMethod(
            delay,
            () => {
                    BackdropContainer.SetActive(true);
                    BlackBackground.SetActive(true);
                    // The backdrop restarts from transparent black on each call, so it always
                    // visibly fades in over 0.25 seconds.
                    BlackBackground.renderer.material.color = new Color(0, 0, 0, 0);
                    BlackBackground.renderer.MaterialColorTo(
                        onScreenColor[BlackBackground.name],
                        0.25f, 
                        Prop_EasingEquations.EaseType.linear, 
                        true);
                }
            );
		
        animators[2].transform.DelayMethod(
            delay,
            () => {
					// The drop-down is made transparent instantly, then activated, then faded to
					// its shown color below, so it never appears opaque in a single frame.
					pauseDropDownContent.RecursiveMaterialColorTo(
						offScreenColor[pauseDropDownContent.name], 
						0.0f, 
						Prop_EasingEquations.EaseType.easeOutQuad, 
						true);
                    pauseButtonGameObject.SetActive(true);
                    pauseDropDownContent.SetActive(true);
                    State = MenuState.Pause;
					pieWindow.SetActive(false);
					PieWindow("off");
                    inventoryCameraObj.SetActive(false);
					
					pauseButtonGameObject.transform.MoveToLocal(
						onScreenPositions[pauseButtonGameObject.name],
						0.25f, 
						Prop_EasingEquations.EaseType.easeOutQuad, 
						true);
					
					pauseDropDownContent.RecursiveMaterialColorTo(
						onScreenColor[pauseDropDownContent.name], 
						0.25f, 
						Prop_EasingEquations.EaseType.easeOutQuad, 
						true);
                    
            }
        );
		
		
		
    }

    public void GotoPreFight()
    {
        StopAllStateCoroutines();
        // Clearing InFight makes the next Pause toggle return to pre-fight or fly-through rather
        // than to the fight.
        InFight = false;
        game.userCam.AllowPanning(true);
        StartCoroutine("PreFightView", 0.1f);
    }

    void ForceHidePreFight()
    {
        // Unlike DisablePreFight, this has no null check, so preFightButton must already be set by
        // StartGame.
        preFightButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
    }
	
	public void HidePreFight()
	{
		// No fade here: the pre-fight button is hidden and deactivated at once.
		DisablePreFight();
	}

    void DisablePreFight()
    {
        // The null check lets Start's DisableOthers call run before StartGame has supplied the
        // button.
        if(preFightButton != null)
        {
            preFightButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
            preFightButton.gameObject.SetActive(false);
        }
    }
	
	IEnumerator PreFightView(float delay)
    {
        // WaitForSeconds follows Time.timeScale, unlike the real-time loops in GameView and
        // ResultsView.
        yield return new WaitForSeconds(delay);

        ShowPreFightButton(false);
        HideOthers(MenuState.PreFight);

        // When coming from pause, the pause button slides back in right away. Otherwise it waits
        // until both backgrounds are gone.
        if (State == MenuState.Pause)
        {
			pauseButtonGameObject.SetActive(true);
			pauseButtonGameObject.transform.MoveToLocal(
					onScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
        }

        yield return new WaitForSeconds(0.5f);

        DisableOthers(MenuState.PreFight);

        // AnimateCharacterContainer only waits one frame. The black background then fades out
        // alongside, while this routine waits for the pause background to slide away.
        yield return StartCoroutine("AnimateCharacterContainer", false);
        StartCoroutine("AnimateBlackBackground", false);
        yield return StartCoroutine("AnimatePauseBackground", false);

        if (State != MenuState.Pause)
        {
			pauseButtonGameObject.transform.MoveToLocal(
					onScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
        }

        ShowPreFightButton(true);
        // The combatants and the game resume only after the screen is clear, and State is written
        // last.
        game.PauseCombatants(false);
        game.UnPause();
        State = MenuState.PreFight;
    }
    
	public void ShowPreFightButton(bool show)
	{
        preFightButton.gameObject.SetActive(show);
	}

    public void GotoFlyThrough()
    {
        StopAllStateCoroutines();
        StartCoroutine("FlyThroughView", 0.1f);
    }

    void ForceHideFlyThrough()
    {
        flyThourghButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
        flyThroughText.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
    }
	
    void HideFlyThrough()
    {
		// Fades only if the button is active; the caption fades alongside it.
		if (flyThourghButton.gameObject.activeSelf) {
        flyThourghButton.renderer.MaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f, Prop_EasingEquations.EaseType.linear, true);
        flyThroughText.renderer.MaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f, Prop_EasingEquations.EaseType.linear, true);
		}
    }

    void DisableFlyThrough()
    {
        // Colors are zeroed before deactivation, so the fade in FlyThroughView starts from
        // transparent.
        flyThourghButton.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
      	flyThroughText.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
		
        flyThourghButton.gameObject.SetActive(false);
        flyThroughText.gameObject.SetActive(false);
    }

    IEnumerator FlyThroughView(float delay)
    {
        yield return new WaitForSeconds(delay);

        HideOthers(MenuState.FlyThrough);
        
		// The fly-through screen has no pause button, so it is sent off-screen here and again
		// after the background steps.
		pauseButtonGameObject.transform.MoveToLocal(
					offScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
		
        yield return new WaitForSeconds(0.5f);

        DisableOthers(MenuState.FlyThrough);

        StartCoroutine("AnimateBlackBackground", false);
		
		// The slide and its half-second wait are skipped when the pause background is already at
		// its off-screen position.
		if (PauseBackground.transform.localPosition != offScreenPositions[PauseBackground.name])
		{
			PauseBackground.transform.MoveToLocal(
					offScreenPositions[PauseBackground.name],
					0.5f,
					Prop_EasingEquations.EaseType.easeOutQuad,
					true);
			yield return new WaitForSeconds(0.5f);

			PauseBackground.SetActive(false);
		}
        
		pauseButtonGameObject.transform.MoveToLocal(
					offScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
		
        yield return new WaitForSeconds(0.5f);

        flyThourghButton.gameObject.SetActive(true);
        flyThroughText.gameObject.SetActive(true);
        
        // Button and caption fade from transparent to opaque grey over half a second; State is set
        // without waiting for the fade.
        flyThourghButton.renderer.MaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1), 0.5f, Prop_EasingEquations.EaseType.linear, true);
        flyThroughText.renderer.MaterialColorTo(new Color(0.5f, 0.5f, 0.5f, 1), 0.5f, Prop_EasingEquations.EaseType.linear, true);
        State = MenuState.FlyThrough;
    }
	
	public void MiddleFightResults()
	{
	}
	
	public void GotoResults(bool success, bool end)
	{
		// true shows "VICTORY!" and false shows "DEFEAT!".
		GotoResults(success ? "VICTORY!" : "DEFEAT!", end);
	}
	
	public void GotoResults(string messege, bool end)
	{
		// Freezing time stops scaled-time play, so everything on the results path waits on
		// realtimeSinceStartup and the counters ignore the time scale.
		Time.timeScale = 0;

		if (string.IsNullOrEmpty(messege)) {
			resultsText.gameObject.SetActive(false);
		}
		else {
			resultsText.gameObject.SetActive(true);
			resultsText.Text = messege;
		}
		
        InFight = false;

		showingResults = true;
		IsAfterResults = true; // go check out the fight stat and gear screens
		// A final result offers only menu and restart; otherwise only the next button is offered.
		if (end) {
			nextButton.SetActive(false);
			menuButton.SetActive(true);
			restartButton.SetActive(true);
			lastFight = true;
		}
		else {
			nextButton.SetActive(true);
			menuButton.SetActive(false);
			restartButton.SetActive(false);
		}
		
        StopAllStateCoroutines();
        StartCoroutine("ResultsView", 0.1f);

	}
	
	/// <summary>
	/// Instant form of HideResults: the failure panel goes transparent and the success panel jumps
	/// to its off-screen position.
	/// </summary>
	void ForceHideResults()
	{
		resultsFailed.RecursiveMaterialColorTo(offScreenColor[resultsFailed.name], 0f);
		resultsSuccess.transform.localPosition = offScreenPositions[resultsSuccess.name];
	}
	
	void HideResults()
	{		
		if (resultsFailed.activeSelf) {
			resultsFailed.RecursiveMaterialColorTo(
					offScreenColor[resultsFailed.name],
					0.5f, 
					Prop_EasingEquations.EaseType.linear, 
					true);
		}
		if (resultsSuccess.activeSelf) {
			resultsSuccess.transform.MoveToLocal(
				offScreenPositions[resultsSuccess.name],
				0.5f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
		}
	}
	
	/// <summary>
	/// Only deactivates both results panels; DisableOthers uses it as the hide step for the results
	/// screen.
	/// </summary>
	void Results()
	{	
		resultsFailed.SetActive(false);
		resultsSuccess.SetActive(false);
	}
	
    IEnumerator ResultsView(float delay)
    {
		
		// Each wait in this routine is a loop on realtimeSinceStartup, because WaitForSeconds
		// would stall while the time scale is zero.
		float time = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < time)
		{
			yield return new WaitForEndOfFrame();
		}
		
        HideOthers(MenuState.Results);
		
		pauseButtonGameObject.transform.MoveToLocal(
					offScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
		
		// Then we'll wait for pauseButtonGameObject to exit stage right
		time = Time.realtimeSinceStartup + 0.5f;
		while(Time.realtimeSinceStartup < time)
		{
			yield return new WaitForEndOfFrame();
		}
		// after pauseButtonGameObject exits, continue
        
		DisableOthers(MenuState.Results);
		
		// hacked this bit; so that it forces the "1/1" point to become invisible; before the results UI starts animating
		characterGroup.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);

		// The panels first show the pre-fight values, so each count-up starts from what the player
		// already had.
		characterGroup.label.Text = "Level " + PreResults.level.ToString();
		
		characterGroup.progressBar.SliderValue = XPManager.PlayerExperiencePercent(PreResults.level, PreResults.xp);

		characterGroup.progressText.Text = "XP " + XPManager.LevelXpForLevel(PreResults.level, PreResults.xp) + "/" + XPManager.LevelMaxXPForLevel(PreResults.level);

		Currency.Text = "" + Mathf.RoundToInt(PreResults.coins).ToString(); 
		XP.Text = "XP "+ Mathf.RoundToInt(PreResults.xp); 

        // A gear group is hidden when no item prefab was recorded. Otherwise its icon, name and XP
        // come from the inventory reference entry for that prefab. The text reads "XP MAXED" once
        // the XP reaches the item maximum; otherwise 30 XP of 120 reads "XP 30/120".
        if (PreResults.weaponPrefab == null) {
            weaponGroup.gameObject.SetActive(false);
        }
        else {
		
			// same hack as above, but for weaponGroup
			weaponGroup.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
			
	        weaponGroup.image.SetAtlasNameAtIndex("InventoryItems/" + InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].image, 0);
	        weaponGroup.image.UpdateMesh();
	
	        weaponGroup.label.Text = InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].description.ToUpper();
	        
	        if (PreResults.weaponXP >= InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience) {
	            weaponGroup.progressText.Text = "XP MAXED";
	        }
	        else {
	            weaponGroup.progressText.Text = "XP " + Mathf.RoundToInt(PreResults.weaponXP) + "/" + InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience;
	        }
	        weaponGroup.progressBar.SliderValue = PreResults.weaponXP / InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience;
        }
		
        if (PreResults.pantsPrefab == null) {
            pantsGroup.gameObject.SetActive(false);
        }
        else {
		
			// same hack as above, but for pantsGroup
			pantsGroup.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
			
	        pantsGroup.image.SetAtlasNameAtIndex("InventoryItems/" + InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].image, 0);
	        pantsGroup.image.UpdateMesh();
	
	        pantsGroup.label.Text = InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].description.ToUpper();
	        
	        if (PreResults.pantsXP >= InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience) {
	            pantsGroup.progressText.Text = "XP MAXED";
	        }
	        else {
	            pantsGroup.progressText.Text = "XP " + Mathf.RoundToInt(PreResults.pantsXP) + "/" + InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience;
	        }
	        pantsGroup.progressBar.SliderValue = PreResults.pantsXP / InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience;
        }
		
        if (PreResults.shoesPrefab == null) {
            shoesGroup.gameObject.SetActive(false);
        }
        else {
		
			// same hack as above, but for shoesGroup
			shoesGroup.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
			
	        shoesGroup.image.SetAtlasNameAtIndex("InventoryItems/" + InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].image, 0);
	        shoesGroup.image.UpdateMesh();
	
	        shoesGroup.label.Text = InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].description.ToUpper();
	        
	        if (PreResults.shoesXP >= InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience) {
	            shoesGroup.progressText.Text = "XP MAXED";
	        }
	        else {
	            shoesGroup.progressText.Text = "XP " + Mathf.RoundToInt(PreResults.shoesXP) + "/" + InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience;
	        }
	        shoesGroup.progressBar.SliderValue = PreResults.shoesXP / InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience;
        }

        if (PreResults.chestPrefab == null)
		{
            chestGroup.gameObject.SetActive(false);
        }
        else
		{
			// same hack as above, but for chestGroup
			chestGroup.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
			
	        chestGroup.image.SetAtlasNameAtIndex("InventoryItems/" + InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].image, 0);
	        chestGroup.image.UpdateMesh();
	
	        chestGroup.label.Text = InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].description.ToUpper();
	        
	        if (PreResults.chestXP >= InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience)
			{
	            chestGroup.progressText.Text = "XP MAXED";
	        }
	        else 
			{
	            chestGroup.progressText.Text = "XP " + Mathf.RoundToInt(PreResults.chestXP) + "/" + InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience;
	        }
	        chestGroup.progressBar.SliderValue = PreResults.chestXP / InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience;
        }

        PauseBackground.SetActive(true);
		
		// The results panel slides in only after the pause background is fully on screen.
		yield return StartCoroutine("AnimatePauseBackground", true);
		
		resultsSuccess.SetActive(true);
		resultsSuccess.transform.MoveToLocal(
				onScreenPositions[resultsSuccess.name],
				0.5f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
        
		
		// endValue is capped by the XP the player reached within the starting level, so without a
		// level-up the bar stops at the post-fight amount. Example: going from level 3 to level 5,
		// the loop fills the bar for levels 3 and 4, then the final count runs in level 5 from 0
		// up to the XP held there.
		int tempLevel = PreResults.level;
		float startValue = XPManager.LevelXpForLevel(PreResults.level, PreResults.xp);
		float endValue = XPManager.LevelMaxXPForLevel(PreResults.level);
		if (endValue > XPManager.LevelXpForLevel(PreResults.level, PostResults.xp)) {
			endValue = XPManager.LevelXpForLevel(PreResults.level, PostResults.xp);
		}

		
		
		
		// CHECK - if xp has increased (player has won, otherwise false)
        if (PreResults.xp < PostResults.xp) {



			while (tempLevel < PostResults.level) {
				ResultsCounter(characterGroup, "XP {0:0}/" + XPManager.LevelMaxXPForLevel(tempLevel), startValue, endValue, 0, XPManager.LevelMaxXPForLevel(tempLevel), 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

					AudioCounter(1.0f);
				
				//Recursive delay to stop the rest of the animations from playing until after the count up animations call
				time = Time.realtimeSinceStartup + 1.0f;
				while(Time.realtimeSinceStartup < time)
				{
					yield return new WaitForEndOfFrame();
				}

				// The count-up sound is stopped once each one-second count has finished.
				progressCounter.Stop();
				
				// Level up as many times as needed.
				tempLevel++;
				
				startValue = 0;
				endValue = XPManager.LevelMaxXPForLevel(tempLevel);
				if (endValue > XPManager.LevelXpForLevel(tempLevel, PostResults.xp)) {
					endValue = XPManager.LevelXpForLevel(tempLevel, PostResults.xp);
				}
				
				//wait a short bit before resetting the gui
				time = Time.realtimeSinceStartup + 0.25f;
				while(Time.realtimeSinceStartup < time)
				{
					yield return new WaitForEndOfFrame();
				}
				
				//Hard reset of the character gui
				characterGroup.progressBar.SliderValue = 0;
				characterGroup.label.Text = "Level " + tempLevel;
				characterGroup.progressText.Text = "XP 0/" + XPManager.LevelMaxXP(tempLevel);

				time = Time.realtimeSinceStartup + 0.5f;
				while(Time.realtimeSinceStartup < time)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			
			// Sends the main menu to "Stats" if a level was gained now or in an earlier result
			// shown by this object, and to "Gear" otherwise.
			if(tempLevel != PreResults.level || leveledUp)
			{
				leveledUp = true;
				PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Stats");
			}
			else
			{
				PlayerPrefs.SetString(IntroMenu.NextMainMenuState, "Gear");
			}
			
			// Final count within the level the player ends on, using the startValue and endValue
			// left by the loop.
			ResultsCounter(characterGroup, "XP {0:0}/" + XPManager.LevelMaxXPForLevel(tempLevel), startValue, endValue, 0, XPManager.LevelMaxXPForLevel(tempLevel), 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

				AudioCounter(1.0f);

			//Recursive delay to stop the rest of the animations from playing until after the count up animations call
			time = Time.realtimeSinceStartup + 1.0f;
			while(Time.realtimeSinceStartup < time)
			{
				yield return new WaitForEndOfFrame();
			}
			
			progressCounter.Stop();
			// Coins count from the pre-fight amount to the post-fight amount, with the same
			// one-second rising sound.
			TextResultsCounter(Currency, "{0}", PreResults.coins, PostResults.coins, 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);
				AudioCounter(1.0f);
			
			//Recursive delay to stop the rest of the animations from playing until after the count up animations call
			time = Time.realtimeSinceStartup + 1.0f;
			while(Time.realtimeSinceStartup < time)
			{
				yield return new WaitForEndOfFrame();
			}
			
			progressCounter.Stop();
			#region gear showhide toTempLevel
			// Gear counts run in the order weapon, chest, pants, shoes, skipping hidden groups and
			// items already at maximum XP. Each counter lasts one second, but the routine waits
			// only half a second, so the next bar starts while the previous one is still moving.
			if (weaponGroup.gameObject.activeSelf) {
				if (PreResults.weaponXP < InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience) {
					ResultsCounter(weaponGroup, "XP {0:0}/" + InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience, PreResults.weaponXP, PostResults.weaponXP, 0, InventoryExtension.inventoryPrefabReference[PreResults.weaponPrefab].maxExperience, 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

					AudioCounter(0.5f);

					time = Time.realtimeSinceStartup + 0.5f;
					while(Time.realtimeSinceStartup < time)
					{
						yield return new WaitForEndOfFrame();
					}
					
					progressCounter.Stop();
				}
			}
			
			if (chestGroup.gameObject.activeSelf) {
				if (PreResults.chestXP < InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience) {
					ResultsCounter(chestGroup, "XP {0:0}/" + InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience, PreResults.chestXP, PostResults.chestXP, 0, InventoryExtension.inventoryPrefabReference[PreResults.chestPrefab].maxExperience, 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

					AudioCounter(0.5f);

					time = Time.realtimeSinceStartup + 0.5f;
					while(Time.realtimeSinceStartup < time)
					{
						yield return new WaitForEndOfFrame();
					}
					
					progressCounter.Stop();
				}
			}
			
			if (pantsGroup.gameObject.activeSelf) {
				if (PreResults.pantsXP < InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience) {
					ResultsCounter(pantsGroup, "XP {0:0}/" + InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience, PreResults.pantsXP, PostResults.pantsXP, 0, InventoryExtension.inventoryPrefabReference[PreResults.pantsPrefab].maxExperience, 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

					AudioCounter(0.5f);

					time = Time.realtimeSinceStartup + 0.5f;
					while(Time.realtimeSinceStartup < time)
					{
						yield return new WaitForEndOfFrame();
					}
					
					progressCounter.Stop();
				}
			}
			
			if (shoesGroup.gameObject.activeSelf) {
				if (PreResults.shoesXP < InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience) {
					ResultsCounter(shoesGroup, "XP {0:0}/" + InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience, PreResults.shoesXP, PostResults.shoesXP, 0, InventoryExtension.inventoryPrefabReference[PreResults.shoesPrefab].maxExperience, 1.0f, Prop_EasingEquations.EaseType.easeOutQuad);

					AudioCounter(0.5f);

					time = Time.realtimeSinceStartup + 0.5f;
					while(Time.realtimeSinceStartup < time)
					{
						yield return new WaitForEndOfFrame();
					}
					
					progressCounter.Stop();
				}
			}
			#endregion gear showhide toTempLevel
			
		}

		
    }
	
	/// <summary>
	/// Restarts the clip at normal pitch and eases it up to double pitch over the given time;
	/// callers stop it after their wait.
	/// </summary>
	private void AudioCounter(float duration) {
		progressCounter.Stop();
		progressCounter.pitch = 1.0f;
		progressCounter.Play();
		progressCounter.PitchTo(
				2.0f, 
				duration, 
				Prop_EasingEquations.EaseType.easeOutQuad);
	}

    public void GotoGame()
    {
        StopAllStateCoroutines();

        // level is null-checked here, unlike in GotoPause and ForcePause.
        if (level != null)
        {
            level.SetActive(true);
        }
        InFight = true;
        StartCoroutine("GameView", 0.1f);
    }

    public void ForceHideGame()
    {
		HUDtop.transform.localPosition = offScreenPositions[HUDtop.name];
    }
	
    public void HideGame()
    {
		if (HUDtop.activeSelf) {
	        // The HUD takes a full second to slide out, longer than the half-second the view
	        // routines wait before disabling it.
	        HUDtop.transform.MoveToLocal(
				offScreenPositions[HUDtop.name],
				1.0f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
		}
    }

    void DisableGame()
    {
		HUDtop.transform.localPosition = offScreenPositions[HUDtop.name];
        HUDtop.SetActive(false);
    }

    IEnumerator GameView(float delay)
    {
		// Waits on real time, so unlike PreFightView it does not depend on Time.timeScale.
		float time = Time.realtimeSinceStartup + delay;
		while(Time.realtimeSinceStartup < time)
		{
			yield return new WaitForEndOfFrame();
		}
		
        HideOthers(MenuState.Game);

        // When returning from pause, the pause button slides in at once. Otherwise it arrives
        // later, together with the HUD.
        if(State == MenuState.Pause)
        {
			pauseButtonGameObject.SetActive(true);
			pauseButtonGameObject.transform.MoveToLocal(
					onScreenPositions[pauseButtonGameObject.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
        }

		
		time = Time.realtimeSinceStartup + 0.5f;
		while(Time.realtimeSinceStartup < time)
		{
			yield return new WaitForEndOfFrame();
		}

        DisableOthers(MenuState.Game);
		
        yield return StartCoroutine("AnimateCharacterContainer", false);
        yield return StartCoroutine("AnimatePauseBackground", false);

        if(State != MenuState.Pause)
        {
			pauseButtonGameObject.SetActive(true);
			pauseButtonGameObject.transform.MoveToLocal(
					onScreenPositions[pauseButtonGameObject.name],
					1.0f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
        }
        
		HUDtop.SetActive(true);
		HUDtop.transform.MoveToLocal(
				onScreenPositions[HUDtop.name],
				1.0f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
		
        inventoryCameraObj.SetActive(false);
	
		time = Time.realtimeSinceStartup + 1.0f;
		while(Time.realtimeSinceStartup < time)
		{
			yield return new WaitForEndOfFrame();
		}
		
        // The game is unpaused only when returning from the pause screen, and only after the HUD
        // has had a second to arrive.
        if (State == MenuState.Pause)
        {
			game.UnPause();
        }
        State = MenuState.Game;
    }

    public void GotoCinematic(bool withBars)
    {
        StopAllStateCoroutines();

        // Without bars, every screen's panels are shut off at once, the bars included, and State
        // is left unchanged.
        if (withBars)
        {
            StartCoroutine("CinematicView", 0.1f);
        }
        else if (!withBars)
        {
            inventoryCameraObj.SetActive(false);
            DisableOthers(MenuState.Cinematic);
            DisableCinematic();
        }
    }

    void ForceHideCinematic()
    {
        cinematicTop.transform.localPosition = offScreenPositions[cinematicTop.name];
        cinematicBottom.transform.localPosition = offScreenPositions[cinematicBottom.name];
    }
	
    void HideCinematic()
    {
		if (cinematicTop.activeSelf) {
	        cinematicTop.transform.MoveToLocal(
					offScreenPositions[cinematicTop.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
			cinematicBottom.transform.MoveToLocal(
					offScreenPositions[cinematicBottom.name],
					0.5f, 
					Prop_EasingEquations.EaseType.easeOutQuad, 
					true);
		}
    }

    void DisableCinematic()
    {
        cinematicTop.transform.localPosition = offScreenPositions[cinematicTop.name];
        cinematicBottom.transform.localPosition = offScreenPositions[cinematicBottom.name];

        cinematicTop.SetActive(false);
        cinematicBottom.SetActive(false);
    }

    IEnumerator CinematicView(float delay)
    {
        // Uses scaled-time waits; the bars slide in last, after the pause button has been sent
        // off-screen.
        yield return new WaitForSeconds(delay);

        HideOthers(MenuState.Cinematic);

        yield return new WaitForSeconds(0.5f);

        DisableOthers(MenuState.Cinematic);

        yield return StartCoroutine("AnimateCharacterContainer", false);
        yield return StartCoroutine("AnimatePauseBackground", false);

		pauseButtonGameObject.transform.MoveToLocal(
				offScreenPositions[pauseButtonGameObject.name],
				0.5f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
		
        cinematicTop.SetActive(true);
        cinematicBottom.SetActive(true);

		
		cinematicTop.transform.MoveToLocal(
				onScreenPositions[cinematicTop.name],
				0.5f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
		cinematicBottom.transform.MoveToLocal(
				onScreenPositions[cinematicBottom.name],
				0.5f, 
				Prop_EasingEquations.EaseType.easeOutQuad, 
				true);
        State = MenuState.Cinematic;
    }

    public void ShowActionText(string text)
    {
        // The default color is opaque mid-grey.
        ShowActionText(text, new Color(0.5f, 0.5f, 0.5f, 1));
    }

    public void ShowActionText(string text, Color color)
    {
		// Any running fade is stopped first, so a new message restarts from transparent with the
		// requested color's alpha set to 0.
		StopCoroutine("AnimateActionText");
        ActionText.Text = text.ToUpper();

        // setting up coroutine to appear and disappear
        Color blankColor = color;
        blankColor.a = 0;
        ActionText.renderer.material.color = blankColor;

        ActionText.gameObject.SetActive(true);
        StartCoroutine("AnimateActionText", color);
    }

    IEnumerator AnimateActionText(Color color)
    {
        // Fades in over 0.3 seconds and out over 1 second, both in scaled time, then hides the
        // text.
        ActionText.renderer.MaterialColorTo(color, 0.3f);
        yield return new WaitForSeconds(0.3f);
        color.a = 0.0f;
        ActionText.renderer.MaterialColorTo(color, 1.0f);
        yield return new WaitForSeconds(1.0f);
        ActionText.gameObject.SetActive(false);
    }
	
	public void ScreenFlash()
	{
		// Restarting the flash means rapid calls produce one flash rather than overlapping fades.
		StopCoroutine("FlashScreen");
		StartCoroutine("FlashScreen");
	}
	
	IEnumerator FlashScreen()
	{
		// White rises to 60 percent opacity over 0.1 seconds and returns to clear over the next
		// 0.1 seconds.
		yield return new WaitForEndOfFrame();
		
		flashBackground.gameObject.SetActive(true);
		flashBackground.renderer.MaterialColorTo(new Color(1,1,1,0.6f), 0.1f, Prop_EasingEquations.EaseType.linear, true);
		
		yield return new WaitForSeconds(0.1f);
		
		flashBackground.renderer.MaterialColorTo(new Color(1,1,1,0), 0.1f, Prop_EasingEquations.EaseType.linear, true);
		
		yield return new WaitForSeconds(0.1f);
		flashBackground.gameObject.SetActive(false);
	}

    IEnumerator AnimatePauseBackground(bool show)
    {
        if (show)
        {
            BackdropContainer.SetActive(true);
            PauseBackground.SetActive(true);

            // The slide and its half-second wait are skipped when the background is already in
            // place. The final assignment sets the exact stored position, so later comparisons
            // against the tables match.
            if (PauseBackground.transform.localPosition != onScreenPositions[PauseBackground.name])
            {
				PauseBackground.transform.MoveToLocal(
                            onScreenPositions[PauseBackground.name],
                            0.5f,
                            Prop_EasingEquations.EaseType.easeOutQuad,
                            true);

                float time = Time.realtimeSinceStartup + 0.5f;
                while (Time.realtimeSinceStartup < time)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            PauseBackground.transform.localPosition = onScreenPositions[PauseBackground.name];
        }
        else
        {
            // Hiding also deactivates the pause background and the backdrop container once the
            // background is off-screen.
            if (PauseBackground.transform.localPosition != offScreenPositions[PauseBackground.name])
            {
				PauseBackground.transform.MoveToLocal(
                            offScreenPositions[PauseBackground.name],
                            0.5f,
                            Prop_EasingEquations.EaseType.easeOutQuad,
                            true);

                float time = Time.realtimeSinceStartup + 0.5f;
                while (Time.realtimeSinceStartup < time)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            PauseBackground.transform.localPosition = offScreenPositions[PauseBackground.name];
            PauseBackground.SetActive(false);
            BackdropContainer.SetActive(false);
        }

        yield return null;
    }

    /// <summary>
    /// Only yields one frame, so callers that wait on it lose a single frame.
    /// </summary>
    IEnumerator AnimateCharacterContainer(bool show)
    {
        yield return null;
    }

    IEnumerator AnimateBlackBackground(bool show)
    {
        // Uses scaled-time waits. When hiding, the container is always deactivated, but
        // BlackBackground is deactivated only if a fade actually ran.
        if (show)
        {
            BackdropContainer.SetActive(true);
            if (BlackBackground.renderer.material.color != onScreenColor[BlackBackground.name])
            {
                BlackBackground.SetActive(true);
                BlackBackground.renderer.MaterialColorTo(
                        onScreenColor[BlackBackground.name],
                        0.5f, 
                        Prop_EasingEquations.EaseType.linear, 
                        true);
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            if (BlackBackground.renderer.material.color != offScreenColor[BlackBackground.name])
            {
                BlackBackground.renderer.MaterialColorTo(
                        offScreenColor[BlackBackground.name],
                        0.5f, 
                        Prop_EasingEquations.EaseType.linear, 
                        true);
                yield return new WaitForSeconds(0.5f);
                BlackBackground.SetActive(false);
            }
            BackdropContainer.SetActive(false);
        }

        yield return null;
    }
    public void StartNextFight()
    {
		progressCounter.Stop();
        // Clearing showingResults lets ForcePause work again; the XP starting values are reloaded
        // after the game has started the next fight.
        showingResults = false;
        game.StartNextFight();
		game.XPManager.LoadStartingValues();
    }
	
	public void ResetFight()
	{
		progressCounter.Stop();
		showingResults = false;
		game.ResetFight();
	}
	
	/// <summary>
	/// Adds a new animator component on every call. The end value is capped at MaxValue: for
	/// example, StartValue 40, EndValue 250 and MaxValue 200 animate from 40 to 200.
	/// ignoreTimeScale is set because results run with the time scale at zero.
	/// </summary>
	private Prop_Animator ResultsCounter(LevelProgressGroup t, string textFormat, float StartValue, float EndValue, float MinValue, float MaxValue, float duration, Prop_EasingEquations.EaseType easeType) {
		
		// hacked this bit; so that it forces the "1/1" point to become invisible; as the XP UI animates from 1 to 2 etc..
		t.statPoint.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, 0);
		
		ProgressGroupAnimator animator = t.gameObject.AddComponent<ProgressGroupAnimator>();
		animator.progressGroup = t;
		animator.start = StartValue;
		animator.endValue = MaxValue;
		animator.end = EndValue > MaxValue ? MaxValue : EndValue;
		animator.min = MinValue;
		animator.max = MaxValue;
		animator.format = textFormat;
		animator.AnimationControl.duration = duration;
		animator.AnimationControl.EaseType = easeType;
		animator.AnimationControl.ignoreTimeScale = true;
		animator.AnimationControl.Play();
		return animator;
	}
	
	/// <summary>
	/// Same pattern as ResultsCounter for plain text, but with no cap on the end value.
	/// </summary>
	private Prop_Animator TextResultsCounter(Prop_InterfaceTextRotation t, string textFormat, float StartValue, float EndValue, float duration, Prop_EasingEquations.EaseType easeType) {
		TextCounterAnimator animator = t.gameObject.AddComponent<TextCounterAnimator>();
		animator.interfaceText = t;
		animator.start = StartValue;
		animator.end = EndValue;
		animator.format = textFormat;
		animator.AnimationControl.duration = duration;
		animator.AnimationControl.EaseType = easeType;
		animator.AnimationControl.ignoreTimeScale = true;
		animator.AnimationControl.Play();
		return animator;
	}
	public void PieWindow(string active)
	{
		// Matches only the exact strings "on" and "off"; any other value does nothing. "on" slides
		// the holder to x = 500 and shows the pie window at the drop-down's color instantly, while
		// "off" hides it and slides the holder back to zero.
		if(active == "on"){
			holder.MoveToLocal(
					new Vector3(500f,0f, 0f),
			0.2f,
			Prop_EasingEquations.EaseType.easeInOutQuad,
			true);
			pieWindow.SetActive(true);
			pieWindow.RecursiveMaterialColorTo(onScreenColor[pauseDropDownContent.name], 0f, Prop_EasingEquations.EaseType.easeOutQuad, true);
		}else if(active == "off"){
				pieWindow.SetActive(false);
				holder.MoveToLocal(
					Vector3.zero,
			0.2f,
			Prop_EasingEquations.EaseType.easeInOutQuad,
			true);
			
		}
	}
}
