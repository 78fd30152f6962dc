/*
 * Runs one fight level as a chain of coroutines driven by the GameLoader items. Start sets up the
 * first rig and both fighters, and PreFight waits frame by frame until ActivateFight opens the
 * gameActivatorClicked gate. During the fight the public entry points Daze, IncrimentFightRound,
 * Progress and GameOver start the matching coroutines. ProgressFight kills the enemy, with an
 * optional slam, and shows results; StartNextFight then moves rigCounter to the next item, while
 * ResetFight replays the current item with saved health and stamina. The slam steps wait on
 * tapSysSuccess and tapSysFail, which are raised through TapSystemSuccess and TapSystemFail.
 */
using UnityEngine;
using System.Collections;

public class Game : MonoBehaviour
{
	#region Declarations
	
	// Call this if you'd like to disable the pause breaks. Should come in use for Fight Club events.
	public static System.Action					GamePreFight;
	/// <summary>
	/// Invoked at the end of ActivateFight, after gameActivatorClicked is set, so PreFight's
	/// waiting loop ends on its next frame.
	/// </summary>
	public static System.Action					GameFightStarted;
	/// <summary>
	/// When true, OnApplicationPause leaves the pause menu alone.
	/// </summary>
	public bool DisablePausing					= false;
	
	public SoundSystem							SndSys;
	public Player 								player;
	public Enemy 								enemy;
	public HUD 									hud;
	/// <summary>
	/// Indexed by GameLoaderItem.Fight, not by rigCounter; only the rig of the current item is kept
	/// active, see Start and UpdateCameraRig.
	/// </summary>
	public CameraRig[] 							rigs;
	public CinematicCamera						cineCam;
	public Prop_ScreenFader						fader;
	public UserCamera							userCam;
	public GameObject							level;
	public Prop_InterfaceNineSliceRotationButton preFightButton;
	public Prop_InterfaceTextRotation			preFightText;
	/// <summary>
	/// layers[0] is added next to the user camera and layers[1] next to the cinematic camera in the
	/// gesture manager lists built in Start.
	/// </summary>
	public LayerMask[]							layers;
	/// <summary>
	/// Read by DetermineWeapon, which expects 21 entries in EquippedWeapon case order.
	/// </summary>
	public GameObject[]							weapons;
	public bool									isTutorial					= false;
	/// <summary>
	/// In the tutorial this replaces the random roll in the non-final branch of ProgressFight: true
	/// forces a slam, false forces none.
	/// </summary>
	public bool									tutorialSlam				= false;
    /// <summary>
    /// Assigned in Awake with FindObjectOfType, so an Inspector value would be overwritten anyway.
    /// </summary>
    [HideInInspector]
	public FightTracker							fightTracker;
	public string								preMusicTrack				= "Clip_01";
	public string								musicTrack					= "Clip_02";
	
	private SmashSequence						smashSeq;	
	private TapComboSystem						tapSystem;
	/// <summary>
	/// Index of the fight in progress; ProgressFight raises it until it reaches spawnTotal - 1,
	/// then takes the final branch.
	/// </summary>
	private int									currentFight				= 0;
	/// <summary>
	/// Number of GameLoader items, set in Start.
	/// </summary>
	private int									spawnTotal;
	/// <summary>
	/// Index into gameLoaderItems for the current fight; only UpdateCameraRig advances it.
	/// </summary>
	private int									rigCounter					= 0;
	/// <summary>
	/// Counts up each time RoundChange runs for the enemy; ProgressFight and FightReset put it back
	/// to 1.
	/// </summary>
	private int									currentRound				= 1;
	/// <summary>
	/// Counts up each time RoundChange runs for the player; this is the value SaveFightData stores
	/// as the fight number.
	/// </summary>
	private int									currentPlayerRound			= 1;
	/// <summary>
	/// Gate for PreFight and TauntTimer: false until ActivateFight, cleared again by NextFight and
	/// FightReset.
	/// </summary>
	private bool								gameActivatorClicked		= false;
	private XPManager							xpManager;
	private	Prop_GestureManager					GManager;
	private CollectableManager					collectableManager;
	/// <summary>
	/// Raised by TapSystemFail and cleared by FailTimer after one end-of-frame wait.
	/// </summary>
	private bool								tapSysFail					= false;
	/// <summary>
	/// Raised by TapSystemSuccess; cleared at the end of ProgressFight and RoundChange so the next
	/// slam starts unset.
	/// </summary>
	private bool								tapSysSuccess				= false;
	/// <summary>
	/// True while ProgressFight runs and still after it ends; Daze and Progress do nothing while it
	/// is set, and PreFight clears it.
	/// </summary>
	private bool 								progressingFight			= false;
	private ModelLoader							playerML;
	private ModelLoader							enemyML;
	private GameObject							tutorialMsg;
	/// <summary>
	/// Camera index RoundChange last flew to in the current rig; NextFight sets it to 0, so any
	/// camera from 1 up may be picked first.
	/// </summary>
	private int									currentDebugCameraInfo = 0;
	private GameLoader							gameLoader;
	#endregion
	public XPManager XPManager
	{
		get{ return xpManager; }
	}
	
	/*
		Awake
		-	Instantiate the components.
	*/
	#region Unity Awake/Start Functions						
	void Awake()
	{
		Application.targetFrameRate	= 40;
		// Start and the fight coroutines index gameLoaderItems, so a loader resource must be found
		// here.
		gameLoader	= GameLoaderModel.GetGameLoader();

		// Initialize the game systems.
		GameSaveSystem.Init();
		LevelsBeatenSystem.Init();
		
		// Scene-wide objects are looked up by type; the gesture manager, smash sequence and tap
		// system must sit on this same GameObject.
		xpManager		= FindObjectOfType( typeof( XPManager ) ) as XPManager;
		fightTracker	= FindObjectOfType( typeof( FightTracker ) ) as FightTracker;
		hud				= FindObjectOfType( typeof( HUD ) ) as HUD;
		fader			= FindObjectOfType( typeof( Prop_ScreenFader ) ) as Prop_ScreenFader;
		GManager		= GetComponent<Prop_GestureManager>();
		smashSeq		= GetComponent<SmashSequence>();
		tapSystem		= GetComponent<TapComboSystem>();
		
		currentFight					= 0;
		currentRound					= 1;
		currentPlayerRound				= 1;
		gameActivatorClicked			= false;
		collectableManager				= FindObjectOfType( typeof( CollectableManager ) ) as CollectableManager;
	}
	
	// Set up the rigs, make the fight ready.
	IEnumerator Start()
	{
		// Linking the pause menu back to this Game is also what lets OnApplicationPause act.
		hud.pauseMenu.game = this;
		hud.pauseMenu.StartGame();
		
		// Both lists are cleared and refilled in matching order, so each camera shares its index
		// with its layer mask.
		GManager.raycastCameras.Clear();
		GManager.layerMasks.Clear();
		
		GManager.raycastCameras.Add(hud.theCams[0]);
		GManager.raycastCameras.Add(hud.theCams[1]);
		GManager.raycastCameras.Add(userCam.gameObject.camera);
		GManager.raycastCameras.Add(cineCam.gameObject.camera);
		
		GManager.layerMasks.Add(hud.theLayers[0]);
		GManager.layerMasks.Add(hud.theLayers[1]);
		GManager.layerMasks.Add(layers[0]);
		GManager.layerMasks.Add(layers[1]);
		
		// One fight per item; ProgressFight compares currentFight against this.
		spawnTotal		= gameLoader.gameLoaderItems.Length;
		
		rigCounter		= 0;
        // Every rig starts inactive, then only the rig named by the first item's Fight is turned
        // on; items with Fight 2 then 0 turn on rigs[2] first.
        for (int i=0;i<rigs.Length; i++)
        {
            rigs[i].gameObject.SetActive(false);
        }
		rigs[gameLoader.gameLoaderItems[rigCounter].Fight].gameObject.SetActive(true);
		
		// Two end-of-frame waits pass before the ModelLoader children are looked up and the
		// fighters are set up.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		playerML	= player.gameObject.GetComponentInChildren<ModelLoader>();
		enemyML		= enemy.gameObject.GetComponentInChildren<ModelLoader>();
		if(!isTutorial)
		{
			hud.DisplayHUD(false);
		}
		
		// Both fighters are set up from item 0, which matches rigCounter being 0 here.
		player.SetUpFight(gameLoader.gameLoaderItems[0].Fight);
		
		enemy.SetUpFight(gameLoader.gameLoaderItems[0].Fight, gameLoader.gameLoaderItems[0].Enemy);
		
		// Fighters stay inactive and the user camera off while the cinematic camera runs from time
		// 0.
		ActivateCombatants(false);
		userCam.Deactivate();
		
		cineCam.DoCamera(0.0f); // Does the icees at start up.
		
		// In the tutorial both fighters stay hidden until PreFight finds the tutorial messages
		// object.
		if(isTutorial)
		{
			tutorialMsg = GameObject.Find("TutorialMesseges");
			tutorialMsg.SetActive(false);
			
			SndSys.PlayVOClip("Walkie_Talkie_01");
			enemy.gameObject.SetActive(false);
			player.gameObject.SetActive(false);
		}
		else
		{
            // This one level plays a second walkie-talkie clip instead of the delayed intro audio;
            // FadeIntro fades the matching clip.
            if( PlayerPrefs.GetString( "GameLevelInfo" ) == "GameLoader_Level5_Fight3" )
            {
                SndSys.PlayVOClip( "Walkie_Talkie_02" );
            }
            else
            {
			    StartCoroutine( "PlayIntroAudio" );
            }
		}
		
		// Loading ends and progressingFight is cleared before the screen fades in.
		PauseMenu.IsLoading		= false;
		progressingFight		= false;
		if(fader != null)
			fader.FadeOut();
	} // Start
	
	IEnumerator PlayIntroAudio()
	{
		// Waits a quarter second of scaled time before the intro audio starts.
		yield return new WaitForSeconds(0.25f);
		SndSys.AudioPlayIntro();
	} // IEnumerator PlayIntroAudio
	
	public void FadeIntro()
	{
        // Only the two levels that play a walkie-talkie clip in Start get a fade; other levels do
        // nothing here.
        if( PlayerPrefs.GetString( "GameLevelInfo" ) == "GameLoader_Level0_Fight1" )
        {
            SndSys.FadeVOVolume( "Walkie_Talkie_01", false );
        }
        else if( PlayerPrefs.GetString( "GameLevelInfo" ) == "GameLoader_Level5_Fight3" )
        {
            SndSys.FadeVOVolume( "Walkie_Talkie_02", false );
        }
	} // void FadeIntro
	#endregion
	
	void OnApplicationPause(bool theState)
	{
		// Runs for either value of theState, so the pause menu is forced when the app pauses and
		// when it resumes, unless pausing is disabled or Start has not linked the menu yet.
		if(!DisablePausing && hud.pauseMenu.game != null)
		{
            hud.pauseMenu.ForcePause();
		}
	} // void OnApplicationPause
	
	
	// Called by the system
	public void SetPreFightMode()
	{
		// NextFight and FightReset both end by calling this.
		StartCoroutine(PreFight());
	} // SetPreFightMode()
	
	/// <summary>
	/// Resets the fighters to their pre-fight pose, points the user camera at the current rig and
	/// waits until ActivateFight sets gameActivatorClicked. After the click the HUD is shown, the
	/// fight tracker starts and the camera flies to camera 0 of the current rig before the fighters
	/// are activated; the tutorial waits an extra 1.25 s and activates only the player.
	/// </summary>
	IEnumerator PreFight()
	{
		StopCoroutine("DazeTimer");
		
		yield return new WaitForEndOfFrame();
		// tutorialMsg is set only in the tutorial branch of Start, so this block runs only there.
		if(tutorialMsg)
		{
			Destroy(GameObject.Find("The_Rock_Cinematic"));
			tutorialMsg.SetActive(true);
			tutorialMsg.GetComponent<TutorialMessages>().StartTutorial();
			enemy.gameObject.SetActive(true);
			player.gameObject.SetActive(true);
		}
		SndSys.CrossFade(false);
		// Clearing progressingFight here lets Daze and Progress work again in the new fight.
		progressingFight				= false;
		tapSysFail						= false;
		
		player.SetPrefight(true);
		player.myState.SetAnim("Fight_Reset", true);
		
		// Weapons are shown again for fighters whose model loader reports one.
		if(playerML && playerML.hasWeapon)
			playerML.weaponSlot.gameObject.SetActive(true);
		if(enemyML && enemyML.hasWeapon)
			enemyML.weaponSlot.gameObject.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		
		fightTracker.StopTracking();
		
		// ActivateCombatants(false) pauses both fighters and the PauseCombatants(false) right
		// after lifts the pause, leaving them inactive but animating.
		ActivateCombatants(false);
		PauseCombatants(false);
		
		userCam.SetNextCamera(gameLoader.gameLoaderItems[rigCounter].Fight);
		userCam.Activate();
		
		if(!isTutorial)
			hud.pauseMenu.GotoPreFight();

		// TauntTimer runs alongside this coroutine and ends itself once the fight is activated.
		StartCoroutine(TauntTimer());
		collectableManager.TurnOn(); // Update Collectables
		
		// Raised after the collectables are turned on and before the wait for the click.
		if (GamePreFight != null)
			GamePreFight();
		
		// Re-applied every frame until the click, keeping the fighters inactive but unpaused.
		while(!gameActivatorClicked)
		{
			ActivateCombatants(false);
			PauseCombatants(false);
			
			yield return new WaitForEndOfFrame();
		}
		
		// Both branches hide the pre-fight menu, show the HUD, wait 0.65 s and fly to camera 0;
		// they differ in the taunt, the extra tutorial delay and which fighters are activated.
		if(!isTutorial)
		{
			SndSys.PlayPlayerTaunt();
			yield return new WaitForEndOfFrame();
			player.myState.SetAnim("Fight_Reset", false);
			
			hud.pauseMenu.SetPauseToActive(false);
			hud.pauseMenu.HidePreFight();
			hud.DisplayHUD(true);
            collectableManager.TurnOff(); // Update Collectables
			
			yield return new WaitForSeconds(0.65f);
			ActivateCombatants(false);
			PauseCombatants(false);
			
			fightTracker.StartTracking();
			// The pause button stays off until the camera flight coroutine has finished.
			yield return StartCoroutine(userCam.FlyTo(GetCurrentRig(), 0));
			hud.pauseMenu.SetPauseToActive(true);
			ActivateCombatants(true);
		}
		else
		{
			yield return new WaitForEndOfFrame();
			player.myState.SetAnim("Fight_Reset", false);
			
			hud.pauseMenu.SetPauseToActive(false);
			hud.pauseMenu.HidePreFight();
			hud.DisplayHUD(true);
            collectableManager.TurnOff(); // Update Collectables
			
			yield return new WaitForSeconds(0.65f);
			ActivateCombatants(false);
			PauseCombatants(false);
			
			fightTracker.StartTracking();
			yield return StartCoroutine(userCam.FlyTo(GetCurrentRig(), 0));
			yield return new WaitForSeconds(1.25f);
			
			hud.pauseMenu.SetPauseToActive(true);
			player.ActivatePlayer(true);
		}
	} // IEnumerator PreFight
	
	/// <summary>
	/// Loops enemy taunts until the click: Taunt_Type is 0, 1 or 2, since int Range excludes 3, the
	/// taunt runs 1 s, then a random 2.5 to 4 s gap is waited in 0.5 s steps, checking the click
	/// before each step. A 3.2 s gap takes seven steps and lasts 3.5 s.
	/// </summary>
	IEnumerator TauntTimer()
	{
		// Animator layer 1 is on during the taunts and switched off once the loop ends.
		if(enemy.myState != null)
			enemy.myState.SetLayer(1, true);
		
		while(!gameActivatorClicked && enemy.myState != null)
		{
			enemy.myState.SetAnimInt("Taunt_Type", Random.Range(0, 3));
			enemy.myState.SetAnim("Taunt", true);
			yield return new WaitForSeconds(1.0f);
			enemy.myState.SetAnim("Taunt", false);
			float i = 0.0f;
			float timer = Random.Range(2.5f, 4.0f);
			while(i < timer)
			{
				if(gameActivatorClicked)
					break;
				else
				{
					yield return new WaitForSeconds(0.5f);
					i = i + 0.5f;
				}
			}
		}
		
		if(enemy.myState != null)
			enemy.myState.SetLayer(1, false);
		yield return new WaitForEndOfFrame();
	} // IEnumerator TauntTimer
	
	public void ActivateFight()
	{
		SndSys.CrossFade(true);
		gameActivatorClicked = true;
		
		if (GameFightStarted != null)
			GameFightStarted();
	} // public void ActivateFight
	
	// Call the death state to start.
	public void GameOver()
	{
		// The tracker is pointed at the player's head before EndGame plays the death.
		fightTracker.LookAt = true;
		fightTracker.Focus(FightTrackerTarget.PlayerHead);
		StartCoroutine(EndGame());
	} // void GameOver
	
	// End the game with the proper state calls.
	IEnumerator EndGame()
	{
		// ActivateCinematic(true) deactivates and pauses both fighters; the pause is lifted right
		// after, leaving them inactive but unpaused.
		ActivateCinematic(true);
		PauseCombatants(false);
		player.ActivatePlayer(false);
		
		yield return new WaitForEndOfFrame();
		
		// One frame later the player's animations and coroutines are stopped before the Death
		// state is set.
		player.myState.ResetAnimations();
		player.StopAllCoroutines();
		
		player.myState.SetCombatState(CombatState.Death, "Death", false, StatsAnimationEvent.Default, true);
		
		// The death sequence plays out.
		yield return new WaitForSeconds(3.0f);
		
		// After the 3 s death wait the fight is saved before the results open, and the tracker is
		// shut down a second later.
		SaveFightData();
		hud.pauseMenu.GotoResults(false, true);
		yield return new WaitForSeconds(1.0f);
		
		// Fight Tracker needs to shut off now.
		fightTracker.Focus(FightTrackerTarget.None);
		fightTracker.LookAt = false;
		fightTracker.StopTracking();
	} // void EndGame
	
	// Call the progress command to start progressing.
	public void Progress()
	{
		if(!progressingFight)
			StartCoroutine(ProgressFight());
	} // void Progress
	
	// Progress the fight and check for spawn states with the tapping.
	IEnumerator ProgressFight()
	{
		// Ends the current enemy, with an optional slam, then saves and shows results. While items
		// remain it advances currentFight and resets both round counters; on the last item it also
		// saves the level as beaten. With 3 items the first two calls take the first branch and
		// the third takes the final one.
		enemy.RoundChange(true);
		
		progressingFight				= true;
		fightTracker.LookAt				= true;
		fightTracker.Focus(FightTrackerTarget.EnemyHead);
		
		ActivateCinematic(true);
		PauseCombatants(false);
		
		bool didSlam					= false;
		
		if(currentFight < spawnTotal - 1)
		{
			currentFight++;
			currentPlayerRound				= 1;
			currentRound					= 1;
			
			// Random.Range on ints returns 1 to 99, so a SlamChance of 30 slams on 29 of 99 rolls;
			// the tutorial forces 0, a slam whenever SlamChance is above 0, or 101, never.
			int rand						= Random.Range(1, 100);
			if(isTutorial)
			{
				if(tutorialSlam == true)
				{
					rand = 0; // Force a Slam.
				}
				else
				{
					rand = 101; // Force a miss.
				}
			}
			
			if(rand < player.myStats.SlamChance)
			{
				didSlam = true;
				ActivateTapSystem(player.myStats.SlamTime, false);
				// Waits one frame at a time until the tap system reports success or failure;
				// success also clears enemy.activated.
				while(!tapSysFail)
				{
					if(tapSysSuccess == true)
					{
						enemy.activated			= false;
						break;
					}
					
					yield return new WaitForEndOfFrame();
				}
			}
			
			enemy.activated                 = false;
			enemy.ActivateDazedParticles(false);
			
			if(tapSysSuccess == true)
			{
				// On success the slam bonus is 10% of the enemy's experience, so 200 gives 20, and
				// 4 s pass before saving.
				xpManager.slamBonus					= enemy.myStats.experiencePoints * 0.1f;
				
				yield return new WaitForSeconds(4.0f);
			}
			else if(tapSysSuccess == false)
			{
				// Without a successful slam the enemy dies anyway; if a slam was tried and failed,
				// the player uppercuts first, the impact sound comes 0.25 s later and the player's
				// state is cleared one frame after the enemy's death starts.
				if(didSlam == true)
				{
					player.myState.SetCombatState(CombatState.Uppercutting, "Uppercut", false, StatsAnimationEvent.Default, false);	
				}
				
				yield return new WaitForSeconds(0.25f);
				if(didSlam == true)
				{
					SndSys.PlaySFX("Impact_02");
				}
	
				enemy.myState.SetCombatState(CombatState.Death, "Death", false, StatsAnimationEvent.Default, true);
				yield return new WaitForEndOfFrame();
				if(didSlam == true)
				{
					player.myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
				}
				
				// The death sequence plays out.
				yield return new WaitForSeconds(2.0f);
			}
			
			// Get the "Fight" Number.
			SaveFightData();
			
			// Kill the system for a moment.
			hud.pauseMenu.GotoResults(true, false);
			
			// Fight Tracker needs to shut off now.
			fightTracker.Focus(FightTrackerTarget.None);
			fightTracker.LookAt		= false;
			fightTracker.StopTracking();
			// Cleared so the next slam check starts unset; tapSysFail is cleared by FailTimer
			// instead.
			tapSysSuccess			= false;
		}
		else // All the characters are dead. Trigger tapping system to kill off the last character.
		{	
			// This roll has no tutorial override, so tutorialSlam has no effect on the last fight.
			int rand						= Random.Range(1, 100);
			if(rand < player.myStats.SlamChance)
			{
				didSlam = true;
				ActivateTapSystem(player.myStats.SlamTime, false);
				while(!tapSysFail)
				{
					if(tapSysSuccess == true)
					{
						enemy.activated			= false;
						break;
					}
					
					yield return new WaitForEndOfFrame();
				}
			}
			
			enemy.ActivateDazedParticles(false);
			enemy.activated         = false;
			
			if(tapSysSuccess == true)
			{
				yield return new WaitForSeconds(4.0f);
			}
			else if(tapSysSuccess == false)
			{
				if(didSlam == true)
				{
					player.myState.SetCombatState(CombatState.Uppercutting, "Uppercut", false, StatsAnimationEvent.Default, false);	
				}
				
				yield return new WaitForSeconds(0.25f);
				if(didSlam == true)
				{
					SndSys.PlaySFX("Impact_02");
				}
				
				enemy.myState.SetCombatState(CombatState.Death, "Death", false, StatsAnimationEvent.Default, true);
				yield return new WaitForEndOfFrame();
				if(didSlam == true)
				{
					player.myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
				}
				
				// The death sequence plays out.
				yield return new WaitForSeconds(2.0f);
			}
			
			// IsLoading is raised before saving and the results; unlike the first branch, level
			// completion is also saved.
			PauseMenu.IsLoading = true;
			// Get the "Fight" Number.
			SaveFightData();
			hud.pauseMenu.GotoResults(true,true);
			SaveLevelBeatenData();
			
			yield return new WaitForSeconds(2.0f); // A little more delay out of habit.
			
			// Fight Tracker needs to shut off now.
			fightTracker.Focus(FightTrackerTarget.None);
			fightTracker.LookAt		= false;
			fightTracker.StopTracking();
			tapSysSuccess			= false;
		}
		
		progressingFight		= true;
		// Pairs with the enemy.RoundChange(true) at the start of the coroutine.
		enemy.RoundChange(false);
	} // IEnumerator ProgressFight
	
	// Start the next fight up and load in the next characters. Re-activate the systems.
	public void StartNextFight()
	{
		StartCoroutine(NextFight());
	} // void StartNextFight()
	
	/// <summary>
	/// Advances to the next item: after 1.75 s of waits it sets the right-hand health and stamina
	/// bars to 100, updates enemy stats, moves rigCounter through UpdateCameraRig and sets up both
	/// fighters on the new item before reopening pre-fight.
	/// </summary>
	IEnumerator NextFight()
	{
		// timeScale is restored first, since WaitForSeconds counts scaled time and would never
		// finish at 0.
		Time.timeScale = 1.0f;
		StopCoroutine("DazeTimer");
		
		yield return new WaitForSeconds(0.5f);
		
		currentDebugCameraInfo = 0;
		
		yield return new WaitForSeconds(1.25f);
		hud.UpdateHealthBar(100.0f, false);
		hud.UpdateStaminaBar(100.0f, false);
		
		// Attribute updates.
		enemy.myStats.RoundChange();
		
		// Must run before SetUpFight, because it is what advances rigCounter to the next item.
		UpdateCameraRig();
		player.SetUpFight(gameLoader.gameLoaderItems[rigCounter].Fight);
		enemy.SetUpFight(gameLoader.gameLoaderItems[rigCounter].Fight, gameLoader.gameLoaderItems[rigCounter].Enemy);
		
		// Closing the gate makes PreFight wait for a new click.
		gameActivatorClicked		= false;
		
		SetPreFightMode();
	} // IEnumerator NextFight
	
	// Call the reset when the player fails to continue.
	public void ResetFight()
	{
		StartCoroutine(FightReset());
	} // void ResetFight()
	
	/// <summary>
	/// Replays the current item: rigCounter is not advanced, so the same rig and enemy are set up
	/// again.
	/// </summary>
	IEnumerator FightReset()
	{
		Time.timeScale = 1.0f;
		if(fader != null)
			fader.TransitionFade();
		// Stats are reset only after the fade starts and 2 s of scaled time pass.
		yield return new WaitForSeconds(2);
		
		// We pull health from the last saved health so that when the player does not pay the game all their powers are restored for them to try again
		if( float.IsNaN(GameSaveSystem.Health) || GameSaveSystem.Health <= 0 )
		{
			// A NaN or non-positive saved health falls back to the default reset; any positive
			// value is restored as is, so 0 or NaN gives the default and 45 gives 45.
			player.myStats.ResetHealth();	
		}
		else
		{
			player.myStats.ResetHealth( GameSaveSystem.Health );		
		}
		
		// Stamina follows the same rule as health.
		if( float.IsNaN(GameSaveSystem.Stamina) || GameSaveSystem.Stamina <= 0 )
		{
			player.myStats.ResetStamina();
		}
		else
		{
			player.myStats.ResetStamina( GameSaveSystem.Stamina );
		}
		// The enemy always gets a full reset to its defaults.
		enemy.myStats.ResetHealth();
		enemy.myStats.ResetStamina();

		player.SetUpFight(gameLoader.gameLoaderItems[rigCounter].Fight);
		enemy.SetUpFight(gameLoader.gameLoaderItems[rigCounter].Fight, gameLoader.gameLoaderItems[rigCounter].Enemy);
		hud.ActivateBars(false);
		// The gate closes again and both round counters restart at 1, as at the start of a fight.
		gameActivatorClicked		= false;
		userCam.MoveCamBack();
		currentRound				= 1;
		currentPlayerRound			= 1;
		
		// Continue the game for each of the rig.
		SetPreFightMode();
	} // IEnumerator FightReset
	
	/// <summary>
	/// Copies the player's current health and stamina, the scene name and the player round into
	/// GameSaveSystem, saves it, then hands both fighters to the XP manager; FightReset reads
	/// health and stamina back.
	/// </summary>
	void SaveFightData()
	{
		GameSaveSystem.Health = player.myStats.Health;
		GameSaveSystem.Stamina = player.myStats.Stamina;
		GameSaveSystem.Level = Application.loadedLevelName;
		// currentPlayerRound starts at 1 and grows by one each time RoundChange runs for the
		// player.
		GameSaveSystem.Fight = GetPlayerRound();
		
		GameSaveSystem.Save();
		xpManager.SaveFightExperience( player, enemy );
	} // void SaveData
	
	/// <summary>
	/// Marks the current level as beaten and, unless NextGameLevel holds the text "null", sets the
	/// next level's entry too, then saves the table.
	/// </summary>
	void SaveLevelBeatenData()
	{
		// Update the list for the level just completed. Save the PlayerPrefs.
		LevelsBeatenSystem.LevelsBeaten[PlayerPrefs.GetString("CurrentGameLevel")] = 1;
		if(PlayerPrefs.GetString("NextGameLevel") != "null")
		{
			LevelsBeatenSystem.LevelsBeaten[PlayerPrefs.GetString("NextGameLevel")] = 1;	
		}
		LevelsBeatenSystem.Save();
	} // void SaveLevelBeatenData()
	
	// Turn on/off the Characters based on bool.
	public void ActivateCombatants(bool active)
	{
		// Activation and pause are inverse here: activating unpauses both fighters and
		// deactivating pauses them, so callers wanting inactive but animating fighters follow with
		// PauseCombatants(false).
		enemy.ActivateEnemy(active);
		player.ActivatePlayer(active);
		PauseCombatants(!active);
	} // void ActivateCombatants(bool active)
	
	// Turn on and off the pause for both characters.
	public void PauseCombatants(bool active)
	{
		enemy.myState.Pause(active);
		player.myState.Pause(active);
	} // void PauseCombatants(bool active)
	
	/// <summary>
	/// Ignored while progressingFight is set, so no daze starts once the fight is ending.
	/// </summary>
	public void Daze(FighterState theFighter, float dazeTimer)
	{
		if(!progressingFight)
			StartCoroutine(DazeTimer(theFighter, dazeTimer));
	} // void Daze()
	
	/// <summary>
	/// Keeps the chosen side dazed for dazeTimer seconds of scaled time, picking player or enemy by
	/// theFighter.isPlayer.
	/// </summary>
	IEnumerator DazeTimer(FighterState theFighter, float dazeTimer)
	{
		if(theFighter.isPlayer == true)
		{	
			player.Daze(true);
			yield return new WaitForSeconds(dazeTimer);
			player.Daze(false);
		}
		else if(theFighter.isPlayer == false)
		{
			enemy.Daze(true);
			yield return new WaitForSeconds(dazeTimer);
			enemy.Daze(false);
		}
	} // void DazeTimer
	
	// Get the camera rig active index based off the level loader.
	public void UpdateCameraRig()
	{
		// Turns off the current rig, advances rigCounter and turns on the next item's rig with
		// camera 0 deactivated; an item must exist at rigCounter + 1. Items with Fight 2 then 0
		// switch from rigs[2] to rigs[0].
		rigs[gameLoader.gameLoaderItems[rigCounter].Fight].gameObject.SetActive(false);
		rigCounter++;
		rigs[gameLoader.gameLoaderItems[rigCounter].Fight].gameObject.SetActive(true);
		rigs[gameLoader.gameLoaderItems[rigCounter].Fight].DeactivateCamera(0);
	} // void UpdateCameraRig()
	
	// Get the update camera rig for movement of the smash.
	public int GetCurrentRig()
	{
		// Converts rigCounter to a rig index through the item's Fight value.
		return gameLoader.gameLoaderItems[rigCounter].Fight;
	} // int GetCurrentRig()
	
	public int GetRound()
	{
		return currentRound;
	} // int GetRound()
	
	public int GetPlayerRound()
	{
		return currentPlayerRound;
	} // int GetPlayerRound()
	
	
	/// <summary>
	/// Freezes both fighters for the cinematic, inactive but unpaused, and runs RoundChange for
	/// theFighter.
	/// </summary>
	public void IncrimentFightRound(FighterState theFighter)
	{
		ActivateCinematic(true);
		PauseCombatants(false);
		StartCoroutine(RoundChange(theFighter));
	} // void RoundChange
	
	/// <summary>
	/// If theFighter is the enemy, currentRound rises and the player may get a mini slam; if it is
	/// the player, currentPlayerRound rises. It then picks a different camera, flies there,
	/// restores theFighter's stamina and, 1 s later, hands control back with
	/// ActivateCinematic(false).
	/// </summary>
	IEnumerator RoundChange(FighterState theFighter)
	{	
		StopCoroutine("DazeTimer");
	
		theFighter.ResetAnimations();
		theFighter.SetAnim("Daze", false);
		enemy.RoundChange(true);
		
		if(!theFighter.isPlayer)
		{
			player.myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
			player.ResetVariables();
            SndSys.PlayPlayerTaunt();
			fightTracker.LookAt = true;
			fightTracker.Focus(FightTrackerTarget.EnemyHead, true);		

			currentRound++;
			
			// Same 1 to 99 roll as ProgressFight, but the tutorial never slams here and the tap
			// system runs in mini mode.
			int rand = Random.Range(1, 100);
			if(rand < player.myStats.SlamChance && !isTutorial)
			{
				ActivateTapSystem(player.myStats.SlamTime, true);
				enemy.ActivateDazedParticles(false);
                hud.pauseMenu.HidePause();
				// Waits until the tap system reports success or failure; on success the fighters
				// are unpaused but stay inactive.
				while(!tapSysFail)
				{
					if(tapSysSuccess == true)
					{
						PauseCombatants(false);
						break;
					}
					
					yield return new WaitForEndOfFrame();
				}
				enemy.ActivateDazedParticles(false);
			}
			else
			{
				yield return new WaitForEndOfFrame();
				enemy.ActivateDazedParticles(false);
				// Without a slam the enemy plays its RoundChange state one frame later.
				theFighter.SetCombatState(CombatState.RoundChange, "RoundChange", false, StatsAnimationEvent.Default, true);
			}
		}
		else if(theFighter.isPlayer)
		{
			enemy.myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
			enemy.ResetVariables();
			
			fightTracker.LookAt = true;
			fightTracker.Focus(FightTrackerTarget.PlayerHead, true);		
			currentPlayerRound++;
			
			yield return new WaitForEndOfFrame();
		 	player.ActivateDazedParticles(false);
			theFighter.SetCombatState(CombatState.RoundChange, "RoundChange", false, StatsAnimationEvent.Default, true);
		}
		
		// Fly to the next camera.
		// We need to set up the next camera index to fly to.
		int selectedCamera						= currentDebugCameraInfo;
		
		// Picks a camera from 1 to cameras.Length - 1 that differs from the last one; with 4
		// cameras and last 2, the result is 1 or 3.
		while(selectedCamera == currentDebugCameraInfo)
		{	
			selectedCamera						= Random.Range(1, rigs[GetCurrentRig()].cameras.Length);
		}
		
		currentDebugCameraInfo					= selectedCamera;
		yield return new WaitForSeconds(2.0f);
		
		yield return StartCoroutine(userCam.FlyTo(GetCurrentRig(), selectedCamera));
		
		// Only theFighter's stamina is reset, after the camera flight ends.
		theFighter.myStats.ResetStamina();
		
		enemy.RoundChange(false);
		
		yield return new WaitForSeconds(1.0f);
		
		theFighter.ResetAnimations();
		ActivateCinematic(false);
		tapSysSuccess			= false;
	} // void RoundChange
	
	// Call this if you need to pause the fight.
	public void Pause()
	{
		// timeScale 0 stops scaled time, so every WaitForSeconds in these coroutines holds until
		// UnPause.
		Time.timeScale = 0;
		ActivateCombatants(false);
		SndSys.Pause(true);
	} // void Pause
	
	// Call this if you need to add to the speed adjustment.
	public void UnPause()
	{
		Time.timeScale = 1;
		// Fighters are reactivated only if the fight was already started, so unpausing during
		// pre-fight leaves them inactive.
		if(gameActivatorClicked)
			ActivateCombatants(true);
		SndSys.Pause(false);
	} // void UnPause
	
	// Activate the Cinematic for the game engine for the Bars.
	public void ActivateCinematic(bool active)
	{
		// true freezes the fighters, inactive and paused, and shows the cinematic bars; false
		// reactivates them and returns the HUD to the game view.
		if(active)
		{
			ActivateCombatants(false);
			hud.ActivateBars(true);
		}
		else if(!active)
		{
			ActivateCombatants(true);
			hud.ActivateBars(false);
		}
	} // void ActivateCinematic(bool active)
	
	/// <summary>
	/// Maps each EquippedWeapon to a fixed slot of weapons, 0 to 20 in case order, so Hammer gives
	/// weapons[10]; any other value returns null.
	/// </summary>
	public GameObject DetermineWeapon(EquippedWeapon wep)
	{
		GameObject theWeapon			= null;
		
		switch(wep)
		{
			case EquippedWeapon.Axe_Handle:
				theWeapon				= weapons[0];
				break;
			case EquippedWeapon.Bat_Metal:
				theWeapon				= weapons[1];
				break;			
			case EquippedWeapon.Bat_Nail:
				theWeapon				= weapons[2];
				break;			
			case EquippedWeapon.Bat_Wiffle:
				theWeapon				= weapons[3];
				break;			
			case EquippedWeapon.Bat_Wood:
				theWeapon				= weapons[4];
				break;			
			case EquippedWeapon.Four_by_Four:
				theWeapon				= weapons[5];
				break;			
			case EquippedWeapon.Club_Driver:
				theWeapon				= weapons[6];
				break;			
			case EquippedWeapon.Club_Iron:
				theWeapon				= weapons[7];
				break;			
			case EquippedWeapon.Club_Putter:
				theWeapon				= weapons[8];
				break;			
			case EquippedWeapon.Club_Wood:
				theWeapon				= weapons[9];
				break;			
			case EquippedWeapon.Hammer:
				theWeapon				= weapons[10];
				break;			
			case EquippedWeapon.Muffler:
				theWeapon				= weapons[11];
				break;			
			case EquippedWeapon.Pipe_Bent:
				theWeapon				= weapons[12];
				break;			
			case EquippedWeapon.Pipe_Elbow:
				theWeapon				= weapons[13];
				break;			
			case EquippedWeapon.Pipe_Valve:
				theWeapon				= weapons[14];
				break;			
			case EquippedWeapon.Shovel:
				theWeapon				= weapons[15];
				break;			
			case EquippedWeapon.Stick_Hockey:
				theWeapon				= weapons[16];
				break;			
			case EquippedWeapon.Stick_Kendo:
				theWeapon				= weapons[17];
				break;			
			case EquippedWeapon.Stick_Night:
				theWeapon				= weapons[18];
				break;			
			case EquippedWeapon.Two_by_Four:
				theWeapon				= weapons[19];
				break;			
			case EquippedWeapon.Wrench:
				theWeapon				= weapons[20];
				break;
		}
		
		return theWeapon;
	} // GameObject DetermineWeapon
	
	// Activate the system.
	public void InitiateSmashSequence(bool mini)
	{
		// Initiate the smash sequence.
		if(!mini)
		{
			smashSeq.StartSequence(this, player, enemy);
		}
		else if(mini)
		{
			smashSeq.StartMiniSequence(this, player, enemy);
		}
	} // void InitiateSmashSequence(bool mini)
	
	/// <summary>
	/// Sets the flag the slam loops in ProgressFight and RoundChange check each frame.
	/// </summary>
	public void TapSystemSuccess()
	{
		tapSysSuccess				= true;
	} // void TapSystemSuccess()
	
	public void TapSystemFail()
	{
		tapSysFail					= true;
		// FailTimer clears the flag after one end-of-frame wait, so it stays raised only briefly
		// after each failure.
		StartCoroutine(FailTimer());
	} // void TapSystemFail()
	
	IEnumerator FailTimer()
	{
		yield return new WaitForEndOfFrame();
		tapSysFail	= false;
	} // IEnumerator FailTimer()
	
	// Activate players for them to start tapping.
	private void ActivateTapSystem(float theTimer, bool mini)
	{
		// Puts the player back in pre-fight, starts the tap system with theTimer in full or mini
		// mode, and leaves both fighters inactive but unpaused.
		player.SetPrefight(true);
		tapSystem.ActivateSystem(theTimer, mini);
		ActivateCombatants(false);
		PauseCombatants(false);
	} // void ActivateTapSystem
	
	public void EnterSlowMo(bool active)
	{
		StartCoroutine(SlowMo(active));
	} // void EnterSlowMo
	
	/// <summary>
	/// Ramps both fighters' animation speed by Time.deltaTime per frame, down to 0.05 when active
	/// or up to 1 otherwise.
	/// </summary>
	IEnumerator SlowMo(bool active)
	{
		float i = 0;
		if(active)
		{
			i = 1.0f;
			// Each frame moves deltaTime toward the target and stops on it, so the change takes
			// about a second. At 40 fps, the first step goes from 1.0 to 0.975.
			while(i > 0.05f)
			{
				i = Mathf.Max(i - Time.deltaTime, 0.05f);
				enemy.myState.SetSpeedManually(i);
				player.myState.SetSpeedManually(i);
				yield return new WaitForEndOfFrame();
			}
		}
		else if(!active)
		{
			// Speeding up always starts from 0, not from the current speed; at 40 fps each frame
			// adds 0.025, so reaching 1 takes 40 frames.
			while(i < 1)
			{
				i = Mathf.Min(i + Time.deltaTime, 1.0f);
				enemy.myState.SetSpeedManually(i);
				player.myState.SetSpeedManually(i);
				yield return new WaitForEndOfFrame();
			}
		}
	} // IEnumerator SlowMo
} // class Game
