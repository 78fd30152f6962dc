/*
 * Drives the player fighter from touch gestures: swipes become punches, uppercuts, kicks and their
 * combos on the player's turn, or parries while the enemy attacks, and taps become dodges. The
 * input handlers check shared flags (inputAvailable, prefightSequence, attacking, dodging, dazed,
 * takingDamage, canDodge) and the FighterState combat state, then start coroutines that play each
 * action over time and reset the flags at the end. The Enemy calls back into TakeDamage,
 * GetParried and Daze, and the player calls the enemy's TakeDamage and GetParried, so each side's
 * actions change the other's state. Awake must build the model and its FighterState before Start
 * wires the gestures and places the fighter.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{

	// The swipe direction.
	private enum theDirection
	{
		/// <summary>
		/// OnSwipe picks one of these from the swipe angle, and the last one is kept in
		/// currentDirection to chain combos.
		/// </summary>
		Left = 0,
		Right,
		Up,
		Down,
	}

	// Can our hero move.
	public TutorialAllowedMoves tutorialAllowedMoves = TutorialAllowedMoves.All;
	
	/// <summary>
	/// Raised from Dodge when a dodge starts; it is null-checked, so having no subscriber is
	/// allowed.
	/// </summary>
	public static System.Action PlayerDodge;
	
	/// <summary>
	/// Raised only on the tutorial parry path in Parry.
	/// </summary>
	public static System.Action PlayerParry;
	
	// Access to game & fighter specific states and stats.
	public Game game;
	/// <summary>
	/// Overwritten in Awake with the FighterState of the spawned model; every combat-state change
	/// goes through it.
	/// </summary>
	public FighterState myState;
	public Stats myStats;
	
	// Particle effects.
	public ParticleEmitter[] pieParticles;
	
	// Some prefabs.
	public GameObject[] playerModels;
	public Transform[] spawnPoints;
	
	// Access to our opponent.
	public Enemy enemy;
	
	// More to shake out.
	public bool attacking;
	/// <summary>
	/// Set when either parry path starts and cleared by the next ResetVariables, such as the
	/// ResetToIdle at the end of each parry timer.
	/// </summary>
	public bool parrying;
	
	// Local component references.
	private Transform _transform;
	/// <summary>
	/// Copied from the model in SetUpFight; DamageTimer places punch and weapon impacts here.
	/// </summary>
	private Transform punchTarget;
	
	// Our Default inventory item prefabs.
	public GameObject DefaultPlayerInventoryPants;
	public GameObject DefaultPlayerInventoryChest;
	public GameObject DefaultPlayerInventoryShoes;
	public GameObject DefaultPlayerInventoryWeapon;
	
	// Our player's model loader.
	public ModelLoader myLoader;
	
	// Tutorial mode.
	public bool Tutorial;
	
	// Gestures.
	private bool burningTime;
	/// <summary>
	/// Side of the last attack or parry swipe: true for Right and Up, false for Left and Down.
	/// AttackSuccess sends it to the enemy and GetOutgoingAttack returns it.
	/// </summary>
	private bool outgoingAttackIsRight;
	private Prop_SwipeGestureRecognizerWithAngle swiper;
	private Prop_TapGestureRecognizer tapper;
	/// <summary>
	/// Length in seconds of the current combo window: ProcessAttack sets .35, .75 or 1.05 by combo
	/// stage, and InterruptAttacks sets 0. Timer re-reads it on every pass, so raising it
	/// mid-window extends the window that is already running.
	/// </summary>
	private float gestureTimer;
	private theDirection currentDirection;
	
	// Access to our camera and impact controller.
	private ImpactController impactController;
	
	// Input.
	private bool inputAvailable;
	
	// Dodging.
	private bool canDodge;
	/// <summary>
	/// canDodge is cleared when a dodge starts and set again when DodgeTimer finishes or the flags
	/// are reset. dodging is true only during the part of a dodge where TakeDamage drains enemy
	/// stamina instead of hurting the player.
	/// </summary>
	private bool dodging;
	
	// Stunned.
	private bool stunned;
	
	// Dazed.
	private bool dazed;
	/// <summary>
	/// Child named Dazed_Particle under the model's punch target; Awake finds and hides it, and
	/// ActivateDazedParticles shows it.
	/// </summary>
	private GameObject dazedParticle;
	
	// Taking damage.
	private bool takingDamage;
	
	// Prefight sequence.
	private bool prefightSequence;
	
	// Our crotch spot.
	private Transform crotch;
	
	// Is there anything to round changes?
	private bool inRoundChange;
	
	// Invincibility.
	private bool invincible;
	
	
	// Awake.
	private void Awake ()
	{
		// Local component references.
		_transform = this.transform;
		swiper = this.GetComponent<Prop_SwipeGestureRecognizerWithAngle>();
		tapper = GetComponent<Prop_TapGestureRecognizer>();
		
		// Grab the inventory item selection to initialize our model.
		InitInventorySelection();
		
		// Get our states and stats.
		myStats = this.GetComponent<Stats>();
		
		// Instantiate a model.
		GameObject thePlayerObject = Instantiate(playerModels[0], this.transform.position, this.transform.rotation) as GameObject;
		// Parenting the model under this object makes it follow the spawn-point moves in
		// SetUpFight.
		thePlayerObject.transform.parent = this.transform;
		
		//  Get our state information and our inventory loader.
		myState = thePlayerObject.GetComponent<FighterState>();
		// The dazed effect lives on the spawned model, so it can only be looked up after myState
		// exists.
		dazedParticle = myState.thePunchTarget.FindChild("Dazed_Particle").gameObject;
		dazedParticle.SetActive(false);
		
		myLoader = thePlayerObject.GetComponent<ModelLoader>();
	}
	
	
	// Start.
	private void Start ()
	{
		// Start runs after Awake, so myState and the model already exist when SetUpFight(0) reads
		// them.
		inRoundChange = false;
		
		// Local component references.
		impactController = GetComponent<ImpactController>();
		
		// Set a prefight indicator.
		prefightSequence = true;
		
		// Input delegates.
		swiper.gestureRecognizerEventHandler = OnSwipe;
		// Both recognizers report through these handlers, but swipes and dodges stay blocked until
		// ActivatePlayer(true) clears prefightSequence.
		tapper.gestureRecognizerEventHandler = OnTap;
		
		// Load in locations for our fight.
		SetUpFight(0);
	}
	
	
	// Reset variables.
	public void ResetVariables ()
	{
		// Returns each input and action flag to its idle value. Flags not listed here, such as
		// dazed, invincible, prefightSequence and inRoundChange, are left alone, so a daze
		// survives a reset.
		attacking = false;
		burningTime = false;
		canDodge = true;
		parrying = false;
		inputAvailable = true;
		takingDamage = false;
		stunned = false;
		dodging = false;
	}
	
	
	// Reset to idle.
	private void ResetToIdle ()
	{
		// StopCoroutine with a name only stops coroutines started with that same name. Timer,
		// DodgeTimer and DamageTimer are started that way; the parry, daze and interrupt
		// coroutines keep running.
		StopCoroutine("DodgeTimer");
		StopCoroutine("Timer");
		StopCoroutine("DamageTimer");
		ResetVariables();
	}
	
	
	// Prefight sequence active / inactive.
	public void SetPrefight (bool active)
	{
		prefightSequence = active;
	}
	
	
	// Set it up.
	public void SetUpFight (int ID)
	{
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		
		// Move us up there.
		_transform.position = spawnPoints[ID].position;
		_transform.rotation = spawnPoints[ID].rotation;
		
		// Get the impact location of our opponent.
		punchTarget = myState.thePunchTarget;
		
		// Get our crotch spot.
		this.crotch = myState.crotch;
		
		// Trigger the end of round animation.
		myState.SetAnim("Fight_Reset", true);
		
		// Reset animations.
		StopAllCoroutines();
		// StopAllCoroutines cancels every running action first, then ResetToIdle restores the
		// flags, so each round starts idle while prefightSequence stays as it was.
		myState.ResetAnimations();
		ResetToIdle();
	}
	
	
	// Activate player.
	public void ActivatePlayer (bool active)
	{
		// Deactivating stops all actions and closes input until the next ActivatePlayer(true).
		if (!active)
		{
			ResetToIdle();
			myState.ResetAnimations();
			myStats.UseStamina(0f);
			prefightSequence = true;
			inputAvailable = false;
		}
		else if (active)
		{
			// ActivateTimer clears prefightSequence only at the end of this frame, so swipes and
			// dodges stay blocked for the rest of the frame even though inputAvailable is set
			// below.
			StartCoroutine(ActivateTimer());
		}
		
		// Both paths leave the combat state at None, and inputAvailable then mirrors the argument.
		myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		inputAvailable = active;
	}
	private IEnumerator ActivateTimer ()
	{
		yield return new WaitForEndOfFrame();
		
		prefightSequence = false;
		inputAvailable = true;
	}
	
	
	// We have some input.
	private void OnTap (Prop_GestureRecognizer gestureRecognizer)
	{
		// Not ready.
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended || !inputAvailable || myState.GetCombatState() != CombatState.None)
		{
			// Taps count only when the gesture has ended, input is open and the combat state is
			// None; Dodge adds its own prefight, daze and damage checks.
			return;
		}
		
		// Dodge there was a tap.
		Dodge();
	}
	private void OnSwipe (Prop_GestureRecognizer gestureRecognizer)
	{
		// Not ready.
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Ended || !inputAvailable || prefightSequence || myState.GetCombatState() == CombatState.Parried)
		{
			// Swipes are ignored before the fight starts and while the player is in the Parried
			// state that ParriedTimer sets.
			return;
		}
		
		// Our turn.
		if (!Tutorial && 
			((!prefightSequence && myState.GetCombatState() != CombatState.Dodging && !stunned && !dazed && !enemy.attacking) ||
			(enemy.attacking && enemy.currentAttackType == -1)) || 
			(Tutorial && tutorialAllowedMoves == TutorialAllowedMoves.All))
		{
			// Calculate.
			float theAngle = swiper.actualAngle;
			// The attack branch runs outside the tutorial when the player is free (not dodging,
			// stunned or dazed) and the enemy is not attacking, or when the enemy's attack type is
			// -1. In the tutorial it runs only when All moves are allowed. A negative angle is
			// wrapped, so -30 becomes 330, which falls in the Right range.
			if (theAngle < 0)
			{
				theAngle += 360;
			}
			
			// Check for attack types.
			if (theAngle >= 115 && theAngle < 225)
			{
				// The four ranges split 0-360 with no overlap, so each swipe triggers one attack:
				// Left is 115-225, Up 225-315, Right 315-45 across zero, and Down 45-115.
				ProcessAttack(theDirection.Left);
			}
			if (theAngle >= 315 || theAngle < 45)
			{
				ProcessAttack(theDirection.Right);
			}
			if (theAngle >= 225 && theAngle < 315)
			{
				ProcessAttack(theDirection.Up);
			}
			if (theAngle >= 45 && theAngle < 115)
			{
				ProcessAttack(theDirection.Down);
			}
			
			// Set a timer for tap input, if not doing so already.
			if (!burningTime)
			{
				// Only one combo window runs at a time; a swipe inside it changes gestureTimer
				// instead of starting another Timer.
				StartCoroutine("Timer");
			}
		}
		// Their turn.
		else if (!Tutorial && 
				 (!prefightSequence && myState.GetCombatState() != CombatState.Dodging && !stunned && !dazed && enemy.attacking && enemy.currentAttackType != -1) || 
				 (Tutorial && tutorialAllowedMoves == TutorialAllowedMoves.Parry))
		{
			// Set some State vars.
			attacking = false;
			// This branch runs outside the tutorial when the enemy has a live attack (type not -1)
			// and the player is free, or in the tutorial when only parrying is allowed.
			bool successfulParry = false;
			
			// Calculate.
			float theAngle = swiper.actualAngle;
			
			// Check for direction.
			if (theAngle < 0)
			{
				theAngle += 360;
			}
			if (theAngle >= 115 && theAngle < 225)
			{
				// A parry succeeds only when the swipe side matches the enemy's side flag: a Left
				// swipe needs GetOutgoingAttack() to be false, and a Right swipe needs it to be
				// true. Up and Down swipes leave successfulParry false and the side unchanged.
				if (!enemy.GetOutgoingAttack())
				{
					successfulParry = true;
				}
				outgoingAttackIsRight = false;
			}
			if (theAngle >= 315 || theAngle < 45)
			{
				if (enemy.GetOutgoingAttack())
				{
					successfulParry = true;
				}
				outgoingAttackIsRight = true;
			}
			
			// Check outgoing attack.
			if (!Tutorial)
			{
				// Only attack type 0 can be parried. Types 1 and 2, or a wrong-side swipe against
				// type 0, play the failed parry; any other type does nothing.
				switch (enemy.currentAttackType)
				{
				case 0:
					if (successfulParry)
					{
						Parry();
					}
					else
					{
						FakeParry();
					}
					break;
					
				case 1:
					FakeParry();
					break;
					
				case 2:
					FakeParry();
					break;
				}
			}
			else
			{
				// The tutorial never plays a failed parry, so a miss is simply ignored.
				if (Tutorial && enemy.currentAttackType == 0 && successfulParry)
				{
					Parry();
				}
			}
		}
	}
	
	
	// No Burn Time.
	private IEnumerator Timer ()
	{
		// attacking stays true for the whole window, which blocks Dodge until Timer ends.
		attacking = true;
		burningTime = true;
		
		float now = 0f;
		// Wait to allow further input.
		while (now < gestureTimer)
		{
			// Each pass waits about one frame and adds that frame's delta, so the loop lasts
			// roughly gestureTimer seconds. Because the bound is re-read, a combo swipe that
			// raises .35 to .75 lengthens the current window, and the 0 set by InterruptAttacks
			// ends it.
			yield return new WaitForSeconds(Time.deltaTime);
			now += Time.deltaTime;
		}
		// When the window runs out without another swipe, the combo chain is dropped: animations
		// reset and the execution counter clears.
		myState.ResetAnimations();
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.ResetExecutionCounter();
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		burningTime = false;
		attacking = false;
	}
	
	/// <summary>
	/// Each direction tries three stages in order: the basic move, then phase 1 and phase 2 of its
	/// combo. Combo 1 alternates Left and Right, and combo 2 alternates Up and Down, so a phase is
	/// entered only when currentDirection holds the opposite swipe; for example, Right then Left
	/// gives Punch_Combo_Left. If CheckCombatState allows no stage, nothing plays, but the side and
	/// the direction are still recorded.
	/// </summary>
	private void ProcessAttack (theDirection dir)
	{
		// Starts on Left.
		if (dir == theDirection.Left)
		{
			if (myState.CheckCombatState(CombatState.Punching))
			{
				myState.SetCombatState(CombatState.Punching, "Punch_Left", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				// Only the basic first stage calls TurnOnAttacks; the combo phases do not.
				myState.TurnOnAttacks();
				// Windows grow with the stage: .35 s for the basic move, .75 s for phase 1 and
				// 1.05 s for the final phase.
				gestureTimer = .35f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_1_Phase_1) && currentDirection == theDirection.Right)
			{
				myState.SetCombatState(CombatState.Combo_1_Phase_1, "Punch_Combo_Left", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = .75f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_1_Phase_2) && currentDirection == theDirection.Right)
			{
				myState.SetCombatState(CombatState.Combo_1_Phase_2, "Punch_Combo_Final_Left", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = 1.05f;
			}
			outgoingAttackIsRight = false;
		}
		// Starts on right.
		else if (dir == theDirection.Right)
		{
			if (myState.CheckCombatState(CombatState.Punching))
			{
				myState.SetCombatState(CombatState.Punching, "Punch_Right", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				myState.TurnOnAttacks();
				gestureTimer = .35f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_1_Phase_1) && currentDirection == theDirection.Left)
			{
				myState.SetCombatState(CombatState.Combo_1_Phase_1, "Punch_Combo_Right", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = .75f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_1_Phase_2) && currentDirection == theDirection.Left)
			{
				myState.SetCombatState(CombatState.Combo_1_Phase_2, "Punch_Combo_Final_Right", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = 1.05f;
			}
			outgoingAttackIsRight = true;
		}
		// Starts on up.
		else if (dir == theDirection.Up)
		{
			if (myState.CheckCombatState(CombatState.Uppercutting))
			{
				myState.SetCombatState(CombatState.Uppercutting, "Uppercut", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				myState.TurnOnAttacks();
				gestureTimer = .35f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_2_Phase_1) && currentDirection == theDirection.Down)
			{
				myState.SetCombatState(CombatState.Combo_2_Phase_1, "Uppercut_Combo", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = .75f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_2_Phase_2) && currentDirection == theDirection.Down)
			{
				myState.SetCombatState(CombatState.Combo_2_Phase_2, "Uppercut_Combo_Final", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(false);
				gestureTimer = 1.05f;
			}
			// Up counts as a right-side attack and Down as left-side for the hit that
			// AttackSuccess reports.
			outgoingAttackIsRight = true;
		}
		// Starts on down.
		else if (dir == theDirection.Down)
		{
			if (myState.CheckCombatState(CombatState.Kicking))
			{
				myState.SetCombatState(CombatState.Kicking, "Kick", false, StatsAnimationEvent.Punch, false);
				// Kicks pass true to IncreaseExecutionCounter; every punch and uppercut stage
				// passes false.
				myState.IncreaseExecutionCounter(true);
				myState.TurnOnAttacks();
				gestureTimer = .35f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_2_Phase_1) && currentDirection == theDirection.Up)
			{
				myState.SetCombatState(CombatState.Combo_2_Phase_1, "Kick_Combo", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(true);
				gestureTimer = .75f;
			}
			else if (myState.CheckCombatState(CombatState.Combo_2_Phase_2) && currentDirection == theDirection.Up)
			{
				myState.SetCombatState(CombatState.Combo_2_Phase_2, "Kick_Combo_Final", false, StatsAnimationEvent.Punch, false);
				myState.IncreaseExecutionCounter(true);
				gestureTimer = 1.05f;
			}
			outgoingAttackIsRight = false;
		}
		
		// Remember what we did.
		currentDirection = dir;
	}
	
	
	// Take damage.
	public void TakeDamage (bool direction)
	{
		// We can't be hit while dodging or moving around yo.
		if (!invincible)
		{
			// Invincibility ignores every hit. Otherwise a hit lands unless the player is dodging
			// or in the Parrying state; in the Parrying state without dodging, nothing happens at
			// all.
			if (!dodging && myState.GetCombatState() != CombatState.Parrying)
			{
				StopCoroutine("DodgeTimer");
				// A landed hit cancels a pending dodge and clears every action flag, and
				// takingDamage then blocks dodging until DamageTimer ends.
				ResetVariables();
				takingDamage = true;
				
				// Create a stat action and apply it.
				StatsAction theAction = new StatsAction(enemy.myStats);
				// Damage is computed from the enemy's stats with blocking off. myStats.TakeDamage
				// returns true on a crit, which selects the Crit text and, later, the hard impact.
				theAction.blocking = false;
				bool wasACrit = false;
				
				game.SndSys.AudioPlayPlayerGrunts();
				if (myStats.TakeDamage(theAction))
				{
					game.hud.pauseMenu.ShowActionText("Crit", Color.white);
					wasACrit = true;
				}
				
				// Set our KickOn anim.
				if (enemy.currentAttackType == 1)
				{
					// KickOn is 1 only for enemy attack type 1, and DamageTimer clears it after
					// its .35 s wait.
					myState.SetAnimInt("KickOn", 1);
				}
				else if (enemy.currentAttackType != 1)
				{
					myState.SetAnimInt("KickOn", 0);
				}
				
				// Dazed react.
				if (dazed)
				{
					// A dazed player gets the dazed hit reaction and stays dazed.
					if (myState.CheckCombatState(CombatState.Dazed_Hit))
					{
						myState.SetCombatState(CombatState.Dazed_Hit, "Dazed_Hit", direction, StatsAnimationEvent.Default, true);
					}
				}
				// Regular react.
				else if (!dazed)
				{
					// The ResetToIdle here also stops an earlier DamageTimer, so only the newest
					// hit finishes its timer.
					myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
					ResetToIdle();
					if (myState.CheckCombatState(CombatState.Hit))
					{
						myState.SetCombatState(CombatState.Hit, "Hit", direction, StatsAnimationEvent.Default, true);
					}
				}
				
				// Shake.
				Shake(.01f, .001f, .175f);
				
				// Get the right weapon.
				EquippedWeapon thePunchingWeapon = enemy.myLoader.equippedWeapon;
				// The enemy's weapon sound plays only for attack type 0 with a weapon equipped;
				// every other case uses the bare impact sound.
				if (!enemy.myLoader.hasWeapon)
				{
					thePunchingWeapon = EquippedWeapon.None;
				}
				if (enemy.currentAttackType != 0)
				{
					thePunchingWeapon = EquippedWeapon.None;
				}
				
				game.SndSys.AudioPlayImpacts(thePunchingWeapon);
				// Started by name so that the StopCoroutine call in ResetToIdle can cancel it.
				StartCoroutine("DamageTimer", wasACrit);
			}
			// Damage routine for while we're dodging
			else if (dodging)
			{
				// A hit that arrives during the dodge window costs the enemy 20 stamina instead of
				// hurting the player.
				enemy.myStats.UseStamina(20f);
			}
		}
	}
	
	
	// Commit to the punches.
	private IEnumerator DamageTimer (bool crit)
	{
		Vector3 direction = Vector3.zero;
		Vector3 thePos = Vector3.zero;
		Quaternion theRot = Quaternion.identity;
		
		// Punch contact.
		if (enemy.currentAttackType == 0 || enemy.currentAttackType == 2 || enemy.myLoader.hasWeapon)
		{
			// Punches, type 2 attacks and any weapon attack hit at the punch target, while an
			// unarmed type 1 kick hits at the crotch. The effect is placed .2 units along that
			// point's forward axis.
			direction = punchTarget.TransformDirection(Vector3.forward);
			thePos = punchTarget.position;
			theRot = punchTarget.rotation;
		}
		
		// Kick contact.
		else if (enemy.currentAttackType == 1 && !enemy.myLoader.hasWeapon)
		{
			direction = crotch.TransformDirection(Vector3.forward);
			thePos = crotch.position;
			theRot = crotch.rotation;
		}
		
		// Impact.
		if (crit)
		{
			// Crits use the hard impact effect; other hits use the soft one.
			impactController.HardImpact(thePos + direction * .2f, theRot);
		}
		else if (!crit)
		{
			impactController.SoftImpact(thePos + direction * .2f, theRot);
		}
		
		// Reset animation state.
		yield return new WaitForEndOfFrame();
		// After one frame the state returns to None unless the player is dazed. takingDamage stays
		// set for another .35 s, which keeps dodges blocked.
		if (!dazed && myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		
		yield return new WaitForSeconds(.35f);
		takingDamage = false;
		myState.SetAnimInt("KickOn", 0);
	}
	
	
	// Attack success.
	public void AttackSuccess (bool kickIsAttack)
	{
		enemy.TakeDamage(outgoingAttackIsRight, kickIsAttack);
	}
	
	
	// Play swing sound.
	public void SwingSound ()
	{
		game.SndSys.AudioPlayWhip();
	}
	
	
	// Parrying.
	public void GetParried ()
	{
		// Runs when the player's attack is parried: it cancels the combo, closes input for .85 s
		// through InterruptAttacks, and sets Parry_Style to 1 only for an unarmed kick.
		bool isKickingType = false;
		
		ResetToIdle();
		InterruptAttacks();
		myState.SetAnimInt("Parry_Style", 0);
		if (myState.GetCombatState() == CombatState.Kicking)
		{
			isKickingType = true;
			myState.SetAnim("Kick", false);
			if (!myLoader.hasWeapon)
			{
				myState.SetAnimInt("Parry_Style", 1);
			}
		}
		
		// ResetToIdle does not stop ParriedTimer, so a later reset cannot cut the parried sequence
		// short.
		StartCoroutine("ParriedTimer", isKickingType);
	}
	private IEnumerator ParriedTimer (bool isKickingType)
	{
		// Set animation state and NOP.
		yield return new WaitForEndOfFrame();
		// The parried pose uses the side of the parried attack.
		myState.SetCombatState(CombatState.Parried, "Parried", outgoingAttackIsRight, StatsAnimationEvent.Default, true);
		yield return new WaitForEndOfFrame();
		
		// Hit effect.
		if (!isKickingType || myLoader.hasWeapon)
		{
			// A punch or armed kick flashes at the fist on the attack's side after .05 s; an
			// unarmed kick flashes at the knee midway through .75 s. Before the reset this totals
			// .35 s for punches and 1.05 s for unarmed kicks, plus two frames.
			yield return new WaitForSeconds(.05f);
			if (outgoingAttackIsRight)
			{
				impactController.SoftImpact(myState.rightFist.position, myState.rightFist.rotation);
			}
			else if (!outgoingAttackIsRight)
			{
				impactController.SoftImpact(myState.leftFist.position, myState.leftFist.rotation);
			}
		}
		else if (isKickingType && !myLoader.hasWeapon)
		{
			yield return new WaitForSeconds(.375f);
			impactController.SoftImpact(myState.knee.position, myState.knee.rotation);
			yield return new WaitForSeconds(.375f);
		}
		
		// Stamina
		myStats.UseStamina(50f);
		
		// Follow up.
		yield return new WaitForSeconds(.3f);
		
		// Reset states and animations.
		if (!dazed)
		{
			// If the player was dazed meanwhile, the daze state and animations are left in place.
			if (myState.CheckCombatState(CombatState.None))
			{
				myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
			}
			myState.ResetExecutionCounter();
			myState.ResetAnimations();
		}
	}
	
	
	// Dodge.
	private void Dodge ()
	{
		// A tap dodges only outside the prefight and when the player is not stunned, not dazed by
		// either flag and not being hit; in the tutorial it also needs All or Dodge moves to be
		// allowed.
		if (!prefightSequence &&
			!stunned && !dazed && !takingDamage && !myStats.dazed)
		{
			if (!Tutorial || (Tutorial && 
							  (tutorialAllowedMoves == TutorialAllowedMoves.All || tutorialAllowedMoves == TutorialAllowedMoves.Dodge)))
			{
				// canDodge is cleared at once, so repeated taps cannot start a second DodgeTimer;
				// attacking blocks dodging during a combo window.
				if (canDodge && !attacking && myState.CheckCombatState(CombatState.Dodging))
				{
					canDodge = false;
					if (PlayerDodge != null)
					{
						PlayerDodge();
					}
					StartCoroutine("DodgeTimer");
				}
			}
		}
	}
	private IEnumerator DodgeTimer ()
	{
		// The dodge goes to the side opposite the enemy's attack side flag.
		myState.SetCombatState(CombatState.Dodging, "Dodge", !enemy.GetOutgoingAttack(), StatsAnimationEvent.Default, true);
		
		if (Tutorial)
		{
			// In the tutorial the player is protected from the first frame; otherwise protection
			// starts only once the dodge timing reaches .25.
			dodging = true;
		}
		while (myState.GetTiming() < .25f)
		{
			yield return new WaitForEndOfFrame();
		}
		
		dodging = true;
		// From here on, hits are absorbed: the enemy's daze pool gains 1 and the player pays 26
		// stamina.
		Defend(true, "Dodge");
		myStats.UseStamina(26);
		while (myState.GetTiming() < .75f)
		{
			yield return new WaitForEndOfFrame();
		}
		// After timing passes .75 the animation pauses for one frame, and the loop below then
		// waits until GetTiming() is .25 or below before the dodge ends.
		myState.Pause(true);
		yield return new WaitForEndOfFrame();
		myState.Pause(false);
		while (myState.GetTiming() > .25f)
		{
			yield return new WaitForEndOfFrame();
		}
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		// canDodge comes back only here or on a flag reset, so only one dodge runs at a time.
		dodging = false;
		canDodge = true;
	}
	
	
	// Fail a parry.
	private void FakeParry ()
	{
		// A failed parry closes input, and the ResetToIdle in FakeParryTimer reopens it after .35
		// s plus two frames.
		if (myState.CheckCombatState(CombatState.FakeParry))
		{
			ResetVariables();
			inputAvailable = false;
			StartCoroutine("FakeParryTimer");
		}
	}
	
	
	// Parry.
	private void Parry ()
	{
		// The tutorial path skips the state check, the daze-pool reward and the parry sound, but
		// still tells the enemy it was parried.
		if (Tutorial)
		{
			ResetVariables();
			inputAvailable = false;
			parrying = true;
			if (PlayerParry != null)
			{
				PlayerParry();
			}
			StartCoroutine("TutorialParryTimer");
		}
		else if (myState.CheckCombatState(CombatState.Parrying))
		{
			ResetVariables();
			inputAvailable = false;
			// A real parry adds 2 to the enemy's daze pool and starts the enemy's parried reaction
			// before this side's parry animation begins on the next frame.
			Defend(true, "Parry");
			parrying = true;
			enemy.GetParried();
			StartCoroutine("ParryTimer");
		}
	}
	private IEnumerator TutorialParryTimer ()
	{
		yield return new WaitForEndOfFrame();
		// Set animation state
		myState.SetCombatState(CombatState.Parrying, "Parry", enemy.GetOutgoingAttack(), StatsAnimationEvent.Default, true);
		enemy.GetParried();
		yield return new WaitForEndOfFrame();
		myState.SetAnim("Parry", false);
		
		// Follow up.
		yield return new WaitForSeconds(.35f);
		
		// Reset states and animations.
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		myState.ResetAnimations();
		ResetToIdle();
	}
	private IEnumerator ParryTimer ()
	{
		yield return new WaitForEndOfFrame();
		// Set animation state.
		myState.SetCombatState(CombatState.Parrying, "Parry", enemy.GetOutgoingAttack(), StatsAnimationEvent.Default, true);
		yield return new WaitForEndOfFrame();
		//  Do the parry animation.
		myState.SetAnim("Parry", false);
		
		game.SndSys.AudioPlayParry();
		
		// Follow up.
		yield return new WaitForSeconds(.35f);
		
		// Reset states and animations.
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		myState.ResetAnimations();
		ResetToIdle();
	}
	private IEnumerator FakeParryTimer ()
	{
		yield return new WaitForEndOfFrame();
		// Set animation state.
		myState.SetCombatState(CombatState.FakeParry, "Parry", outgoingAttackIsRight, StatsAnimationEvent.Default, true);
		yield return new WaitForEndOfFrame();
		//  Do the fail parry animation.
		myState.SetAnim("Parry", false);
		
		// Follow up.
		yield return new WaitForSeconds(.35f);
		
		// Reset states and animations.
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		myState.ResetAnimations();
		ResetToIdle();
	}
	
	
	// Pool some daze.
	private void Defend (bool defending, string theType)
	{
		// Turns the defence type into the amount added to the enemy's daze pool: Block gives .5,
		// Dodge 1, Parry 2, and any other string 0.
		float dazeAmount = 0f;
		switch (theType)
		{
			case "Block":
				dazeAmount = .5f;
				break;
			
			case "Dodge":
				dazeAmount = 1f;
				break;
			
			case "Parry":
				dazeAmount = 2f;
				break;
		}
		
		enemy.myStats.AddToDazePool(dazeAmount);
	}
	public void DefendFail ()
	{
		// Empties the player's own daze pool.
		myStats.ClearDazePool();
	}
	
	
	// Is there an incoming Attack?
	public bool GetOutgoingAttack ()
	{
		// Returns the side flag of the player's last attack or parry swipe, where true means
		// right.
		return outgoingAttackIsRight;
	}
	
	
	// Get dazed.
	public void Daze (bool active)
	{
		// Stops every coroutine, including the dodge, combo and parry timers, and blocks input and
		// dodging; Dazer then applies or lifts the daze.
		StopAllCoroutines();
		ResetVariables();
		canDodge = false;
		inputAvailable = false;
		dazed = active;
		StartCoroutine("Dazer");
	}
	private IEnumerator Dazer ()
	{
		// Clear states and animations.
		yield return new WaitForEndOfFrame();
		// One frame later the state and animations are cleared, and one more frame passes before
		// the daze pose is set.
		myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		myState.ResetAnimations();
		
		yield return new WaitForEndOfFrame();
		
		if (dazed)
		{
			ActivateDazedParticles(true);
			dodging = false;
			// During a round change the particles still toggle, but no state is set and the enemy
			// is not told; lifting a daze then also leaves input and dodging closed.
			if (!inRoundChange)
			{
				myState.SetCombatState(CombatState.Dazed, "Dazed", false, StatsAnimationEvent.Default, true);
				enemy.PlayerGotDazed();
			}
		}
		else if (!dazed)
		{
			ActivateDazedParticles(false);
			myState.SetAnim("Daze", false);
			takingDamage = false;
			if (!inRoundChange)
			{
				if (myState.CheckCombatState(CombatState.None))
				{
					myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
				}
				// Lifting a daze outside a round change reopens input and dodging through
				// ResetVariables.
				ResetVariables();
				inputAvailable = true;
			}
		}
	}
	
	
	
	
	///////////
	//Helpers//
	///////////
	
	// Inventory initialization.
	private void InitInventorySelection ()
	{
		EquippedInventoryData theEquipped = new EquippedInventoryData();
		// Loads the equipped items saved under the current profile's key; when none exist, the
		// default prefab names are saved as the selection.
		if (Prop_SaveSystem.loadData<EquippedInventoryData>(out theEquipped, "EquippedInventoryItems_" + Profile.ID))
		{
			return;
		}
		theEquipped.chest = DefaultPlayerInventoryChest.name;
		theEquipped.pants = DefaultPlayerInventoryPants.name;
		theEquipped.weapon = DefaultPlayerInventoryWeapon.name;
		theEquipped.shoes = DefaultPlayerInventoryShoes.name;
		Prop_SaveSystem.saveData<EquippedInventoryData>(theEquipped, "EquippedInventoryItems_" + Profile.ID);
	}
	
	
	// Shake the camera.
	private void Shake (float itensity, float decay, float delay)
	{
		game.userCam.ShakeCamera(itensity, decay, delay);
	}
	
	
	// Check if we have been punched in the crotch.
	public bool GetStunned ()
	{
		return stunned;
	}
	
	
	// Check if we've been dazed.
	public bool GetDazed ()
	{
		return dazed;
	}
	
	
	// Interrupt attacks.
	public void InterruptAttacks ()
	{
		// Zeroing gestureTimer ends a running combo window at its next check, and input stays
		// closed for .85 s.
		myState.ResetExecutionCounter();
		gestureTimer = 0f;
		inputAvailable = false;
		StartCoroutine(InterruptTimer());
	}
	private IEnumerator InterruptTimer ()
	{
		// InterruptTimer is not started by name, so only StopAllCoroutines in SetUpFight or Daze
		// can cancel it.
		yield return new WaitForSeconds(.85f);
		inputAvailable = true;
	}
	
	
	// Activate / Deactivate dazed particles.
	public void ActivateDazedParticles (bool active)
	{
		dazedParticle.SetActive(active);
	}
	
	
	// Set that there is a Round change.
	public void RoundChange (bool active)
	{
		inRoundChange = active;
	}
	
	
	// Set invincibility.
	public void SetInvincible (bool active)
	{
		// While set, TakeDamage ignores every hit, including the stamina drain during a dodge.
		invincible = active;
	}
	
	
	// Effect.
	public void PieShower ()
	{
		// Fires one Emit burst on every emitter in pieParticles.
		foreach (ParticleEmitter emitter in pieParticles)
		{
			emitter.Emit();
		}
	}
}
