/*
 * Drives one fighter's Animator and tracks its combat, attack and special states, for either the
 * player (isPlayer) or an enemy. Callers queue attacks with IncreaseExecutionCounter and enable
 * them with TurnOnAttacks. Update then starts the CombatTimer coroutine, which moves each attack
 * through tell, swing and recovery phases by watching the animator's Timing_Curve value, resolves
 * the hit at the apex and removes that attack from the queue. SetCombatState and SetSpecialState
 * record a new state and raise animator flags, directly or as short pulses through DefenseTimer
 * and SpecialTimer; an empty animation name instead clears the flags and returns the state to
 * None. CheckCombatState and CheckSpecialState use fixed transition tables to say whether a
 * requested state may follow the current one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fighter state.
/// </summary>
public class FighterState : MonoBehaviour
{
	/// <summary>
	/// A reference to the fighter's stats.
	/// </summary>
	public Stats myStats;

	/// <summary>
	/// True if this is the player
	/// </summary>
	public bool isPlayer;

	/// <summary>
	/// The where the punch will land.
	/// </summary>
	public Transform thePunchTarget;

	/// <summary>
	/// The left fist transform.
	/// </summary>
	public Transform leftFist;

	/// <summary>
	/// The right fist transform.
	/// </summary>
	public Transform rightFist;

	/// <summary>
	/// The knee transform.
	/// </summary>
	public Transform knee;

	/// <summary>
	/// The crotch transform.
	/// </summary>
	public Transform crotch;

	/// <summary>
	/// The current state of the combat.
	/// </summary>
	protected CombatState currentCombatState;

	/// <summary>
	/// The current state of the attack.
	/// </summary>
	protected AttackState currentAttackState;

	/// <summary>
	/// The current state of the special.
	/// </summary>
	protected SpecialState currentSpecialState;

	/// <summary>
	/// The string representation of the current animation.
	/// </summary>
	protected string currentAnim;

	/// <summary>
	/// A reference to the game.
	/// </summary>
	private Game game;

	/// <summary>
	/// A reference to the player.
	/// </summary>
	private Player player;

	/// <summary>
	/// A reference to the enemy.
	/// </summary>
	private Enemy enemy;

	/// <summary>
	/// The animator.
	/// </summary>
	private Animator myAnim;

	/// <summary>
	/// The animator's curve timing.
	/// </summary>
	private float currentTiming;

	/// <summary>
	/// The combat state chart.
	/// </summary>
	private bool[] combatOperators;

	/// <summary>
	/// The defense state chart.
	/// </summary>
	private bool[] defenseOperators;

	/// <summary>
	/// List of attacks to be done.
	/// </summary>
	private List<bool> executionCounter;

	/// <summary>
	/// True if attacks are executing.
	/// </summary>
	private bool executingAttacks;

	/// <summary>
	/// The current event.
	/// </summary>
	private StatsAnimationEvent currentEvent;

	/// <summary>
	/// The event speed modifier.
	/// </summary>
	private float eventSpeedModifier;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// The array is indexed by casting each CombatState to int, so every state's value must lie
		// in 0..21. CheckCombatState rewrites it on every call, so between calls it holds only the
		// row for the last current state that was checked.
		combatOperators = new bool[22];
		// This is the attack queue. Each entry is the flag later passed to Assault (true for a
		// kick). IncreaseExecutionCounter caps it at three entries, and CombatTimer removes the
		// front entry once that attack's recovery ends.
		executionCounter = new List<bool>();
		// Every flag, speed, layer weight and curve read in this class goes through this Animator,
		// so the component must sit on the same object.
		myAnim = GetComponent<Animator>();
		// The game reference is used only by DefenseTimer, to play the body-fall sound after a
		// death.
		game = FindObjectOfType(typeof(Game)) as Game;

		// This event stays in place until SetCombatState supplies another one. CombatTimer passes
		// it to the stats to pick the tell, swing and recovery speeds.
		currentEvent = StatsAnimationEvent.Default;

		// The bones are looked up by fixed paths under the animator's hierarchy. Transform.Find
		// returns null when a path does not exist, so a rig with other bone names leaves these
		// fields null.
		thePunchTarget = myAnim.transform.Find("Scale/Root/Hips/Spine/Spine1/Spine2/Neck/Head");
		leftFist = myAnim.transform.Find("Scale/Root/Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand");
		rightFist = myAnim.transform.Find("Scale/Root/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand");
		crotch = myAnim.transform.Find("Scale/Root/Hips");
		// A modifier of zero means the tell-phase speed comes from the stats unchanged.
		// IncreaseExecutionCounter overwrites it, and CombatTimer zeroes it again after each
		// attack.
		eventSpeedModifier = 0f;

		if (isPlayer) {
			// Only the player's knee is looked up here; on an enemy the field keeps whatever value
			// it already had.
			knee = myAnim.transform.Find("Scale/Root/Hips/Right_Thigh/Right_Shin");
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// For the player, both Player and Stats come from the parent object. For an enemy, Enemy
		// comes from the parent but Stats from this object. Assault, Swing, SpecialTimer and
		// CombatTimer use whichever reference matches isPlayer.
		if (isPlayer) {
			player = transform.parent.gameObject.GetComponent<Player>();
			myStats = transform.parent.gameObject.GetComponent<Stats>();
		} else if (!isPlayer) {
			enemy = transform.parent.gameObject.GetComponent<Enemy>();
			myStats = GetComponent<Stats>();
		}

		// Every fighter begins with no attack, no special and no combat state. With currentAnim
		// empty, CombatTimer does nothing until SetCombatState supplies an animation name.
		currentAttackState = AttackState.None;
		currentSpecialState = SpecialState.None;
		currentCombatState = CombatState.None;
		currentAnim = string.Empty;
		// Start runs after Awake, so the list already exists here. Clearing it, together with
		// executingAttacks, means no attack is pending when play begins.
		executionCounter.Clear();
		executingAttacks = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// currentTiming is refreshed once per frame here. CombatTimer waits with
		// WaitForEndOfFrame, which comes after Update, so each of its loop checks sees the value
		// read in that same frame.
		currentTiming = myAnim.GetFloat("Timing_Curve");

		// Both conditions are needed: TurnOnAttacks alone starts nothing while the queue is empty.
		if (executingAttacks && executionCounter.Count > 0) {
			// The coroutine is started by name so that StopCoroutine("CombatTimer") in
			// ResetExecutionCounter and DefenseTimer can end it. CombatTimer clears
			// executingAttacks before its first yield, so each enable starts only one copy.
			StartCoroutine("CombatTimer");
		}
	}

	/// <summary>
	/// Gets the state of the attack.
	/// </summary>
	public AttackState GetAttackState()
	{
		// This is Swing from the start of an attack's tell phase, Apex from recovery onward, and
		// None once the attack finishes.
		return currentAttackState;
	}

	/// <summary>
	/// Increases counter for queued attacks.
	/// </summary>
	public void IncreaseExecutionCounter(bool isKick, float speedMod = 0f)
	{
		// The cap counts the attack currently playing, because CombatTimer removes it only after
		// recovery. A request made while three entries are held is dropped.
		if (executionCounter.Count < 3) {
			executionCounter.Add(isKick);
		}
		// The modifier is overwritten even when the attack itself was dropped. It applies to the
		// tell phase of whichever attack CombatTimer starts next.
		eventSpeedModifier = speedMod;
	}

	/// <summary>
	/// Resets the queue of attacks.
	/// </summary>
	public void ResetExecutionCounter()
	{
		// This stops a running attack mid-phase. currentAttackState and the animator speed stay as
		// the coroutine last set them.
		StopCoroutine("CombatTimer");
		executionCounter.Clear();
		executingAttacks = false;
	}

	/// <summary>
	/// Turns on attacks in the queue.
	/// </summary>
	public void TurnOnAttacks()
	{
		// Update starts CombatTimer on its next frame only if the queue also holds at least one
		// entry.
		executingAttacks = true;
	}

	/// <summary>
	/// Gets the state of the combat.
	/// </summary>
	public CombatState GetCombatState()
	{
		// The value is whatever SetCombatState stored last, unless ResetCombatAnimations has since
		// forced it back to None.
		return currentCombatState;
	}

	/// <summary>
	/// Checks the combat state.
	/// </summary>
	public bool CheckCombatState(CombatState theState)
	{
		// The method works in two steps. The first switch fills combatOperators with the row for
		// currentCombatState, marking which states may follow it; the second reads that row at
		// theState. For example, from Punching a request for Combo_1_Phase_1 returns true, while a
		// request for Kicking returns false.
		bool isState = false;

		switch (currentCombatState) {
		// From None, every state is allowed except None itself, Parried and the four combo phases,
		// so a combo cannot start from rest.
		case CombatState.None:
			combatOperators[(int)CombatState.None] = false;
			combatOperators[(int)CombatState.Punching] = true;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = true;
			combatOperators[(int)CombatState.Kicking] = true;
			combatOperators[(int)CombatState.Headbutting] = true;
			combatOperators[(int)CombatState.Blocking] = true;
			combatOperators[(int)CombatState.BlockHit] = true;
			combatOperators[(int)CombatState.Dodging] = true;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = true;
			combatOperators[(int)CombatState.Uppercutting] = true;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// From Punching, the only attack that may follow is Combo_1_Phase_1; other attacks,
		// Blocking and Dodging are refused. Parrying, Parried, Hit, Stunned, Dazed, Death,
		// RoundChange, FakeParry and None remain open.
		case CombatState.Punching:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = true;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// This row matches Punching except that the chain moves on to Combo_1_Phase_2.
		case CombatState.Combo_1_Phase_1:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = true;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// The first chain ends here: no attack state may follow, only None and the interruption
		// states.
		case CombatState.Combo_1_Phase_2:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// An uppercut opens the second chain through Combo_2_Phase_1; otherwise the row matches
		// Punching.
		case CombatState.Uppercutting:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = true;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// This row moves the second chain on to Combo_2_Phase_2.
		case CombatState.Combo_2_Phase_1:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = true;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// The second chain ends here, with the same row as Combo_1_Phase_2.
		case CombatState.Combo_2_Phase_2:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// A swing cannot chain into anything; its row matches the end of a combo.
		case CombatState.Swinging:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = true;
			combatOperators[(int)CombatState.Parried] = true;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = true;
			break;
		// A kick can also open the second chain through Combo_2_Phase_1. Unlike punches, though,
		// Parrying, Parried and FakeParry are refused during a kick.
		case CombatState.Kicking:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = true;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// This row matches Kicking but allows no combo follow-up.
		case CombatState.Headbutting:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// While blocking, an incoming strike leads to BlockHit rather than Hit, which is refused.
		// Stunned, Dazed, Death, RoundChange and None stay open.
		case CombatState.Blocking:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = true;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// This is the counterpart of Blocking: after BlockHit the fighter may return to Blocking,
		// but a second BlockHit is refused.
		case CombatState.BlockHit:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = true;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// During a dodge only None, Hit, Stunned, Dazed, Death and RoundChange may follow.
		case CombatState.Dodging:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// This row is the same as Dodging, so a parry cannot be chained into an attack.
		case CombatState.Parrying:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// Every entry is false, including None, so no request passes this check while the fighter
		// is Parried. Leaving this state depends on SetCombatState, which does not consult this
		// table.
		case CombatState.Parried:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = false;
			combatOperators[(int)CombatState.Dazed] = false;
			combatOperators[(int)CombatState.Death] = false;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = false;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// Repeated Hit is allowed, and so is Dazed_Hit, together with Stunned, Dazed, Death,
		// RoundChange and None; every attack and defence is refused.
		case CombatState.Hit:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = true;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// While stunned, only None, Death and RoundChange may follow.
		case CombatState.Stunned:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = false;
			combatOperators[(int)CombatState.Dazed] = false;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// A dazed fighter can be hit (Hit or Dazed_Hit), stunned, killed or reset, but a second
		// Dazed is refused.
		case CombatState.Dazed:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = false;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = true;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// Death refuses everything, including None, just as the Parried row does.
		case CombatState.Death:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = false;
			combatOperators[(int)CombatState.Dazed] = false;
			combatOperators[(int)CombatState.Death] = false;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = false;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// This row allows going back to Dazed, repeated Dazed_Hit, Death, RoundChange and None;
		// Hit and Stunned are refused.
		case CombatState.Dazed_Hit:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = false;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = true;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// During a round change only None and Death may follow; a second RoundChange is refused.
		case CombatState.RoundChange:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = false;
			combatOperators[(int)CombatState.Stunned] = false;
			combatOperators[(int)CombatState.Dazed] = false;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = false;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		// This row is the same as Dodging and Parrying.
		case CombatState.FakeParry:
			combatOperators[(int)CombatState.None] = true;
			combatOperators[(int)CombatState.Punching] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_1_Phase_2] = false;
			combatOperators[(int)CombatState.Swinging] = false;
			combatOperators[(int)CombatState.Kicking] = false;
			combatOperators[(int)CombatState.Headbutting] = false;
			combatOperators[(int)CombatState.Blocking] = false;
			combatOperators[(int)CombatState.BlockHit] = false;
			combatOperators[(int)CombatState.Dodging] = false;
			combatOperators[(int)CombatState.Parrying] = false;
			combatOperators[(int)CombatState.Parried] = false;
			combatOperators[(int)CombatState.Hit] = true;
			combatOperators[(int)CombatState.Stunned] = true;
			combatOperators[(int)CombatState.Dazed] = true;
			combatOperators[(int)CombatState.Death] = true;
			combatOperators[(int)CombatState.Dazed_Hit] = false;
			combatOperators[(int)CombatState.Uppercutting] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_1] = false;
			combatOperators[(int)CombatState.Combo_2_Phase_2] = false;
			combatOperators[(int)CombatState.RoundChange] = true;
			combatOperators[(int)CombatState.FakeParry] = false;
			break;
		}

		// Each case reads the entry for its own state, so the result equals
		// combatOperators[(int)theState]. A value that matches no case leaves isState false.
		switch (theState) {
		case CombatState.None:
			if (combatOperators[(int)CombatState.None])
				isState = true;
			break;
		case CombatState.Punching:
			if (combatOperators[(int)CombatState.Punching])
				isState = true;
			break;
		case CombatState.Combo_1_Phase_1:
			if (combatOperators[(int)CombatState.Combo_1_Phase_1])
				isState = true;
			break;
		case CombatState.Combo_1_Phase_2:
			if (combatOperators[(int)CombatState.Combo_1_Phase_2])
				isState = true;
			break;
		case CombatState.Swinging:
			if (combatOperators[(int)CombatState.Swinging])
				isState = true;
			break;
		case CombatState.Kicking:
			if (combatOperators[(int)CombatState.Kicking])
				isState = true;
			break;
		case CombatState.Headbutting:
			if (combatOperators[(int)CombatState.Headbutting])
				isState = true;
			break;
		case CombatState.Blocking:
			if (combatOperators[(int)CombatState.Blocking])
				isState = true;
			break;
		case CombatState.BlockHit:
			if (combatOperators[(int)CombatState.BlockHit])
				isState = true;
			break;
		case CombatState.Dodging:
			if (combatOperators[(int)CombatState.Dodging])
				isState = true;
			break;
		case CombatState.Parrying:
			if (combatOperators[(int)CombatState.Parrying])
				isState = true;
			break;
		case CombatState.Parried:
			if (combatOperators[(int)CombatState.Parried])
				isState = true;
			break;
		case CombatState.Hit:
			if (combatOperators[(int)CombatState.Hit])
				isState = true;
			break;
		case CombatState.Stunned:
			if (combatOperators[(int)CombatState.Stunned])
				isState = true;
			break;
		case CombatState.Dazed:
			if (combatOperators[(int)CombatState.Dazed])
				isState = true;
			break;
		case CombatState.Death:
			if (combatOperators[(int)CombatState.Death])
				isState = true;
			break;
		case CombatState.Dazed_Hit:
			if (combatOperators[(int)CombatState.Dazed_Hit])
				isState = true;
			break;
		case CombatState.Uppercutting:
			if (combatOperators[(int)CombatState.Uppercutting])
				isState = true;
			break;
		case CombatState.Combo_2_Phase_1:
			if (combatOperators[(int)CombatState.Combo_2_Phase_1])
				isState = true;
			break;
		case CombatState.Combo_2_Phase_2:
			if (combatOperators[(int)CombatState.Combo_2_Phase_2])
				isState = true;
			break;
		case CombatState.RoundChange:
			if (combatOperators[(int)CombatState.RoundChange])
				isState = true;
			break;
		case CombatState.FakeParry:
			if (combatOperators[(int)CombatState.FakeParry])
				isState = true;
			break;
		}

		return isState;
	}

	/// <summary>
	/// Sets the combat state.
	/// </summary>
	public void SetCombatState(CombatState theState, string anim, bool direction, StatsAnimationEvent theEvent, bool defensive)
	{
		// The state is stored unconditionally; CheckCombatState is not consulted here.
		currentCombatState = theState;
		currentAnim = anim;
		currentEvent = theEvent;

		// A non-empty name either plays a defensive reaction through DefenseTimer or raises an
		// attack flag. The empty string instead clears every combat flag through
		// ResetCombatAnimations, which also sets the state back to None whatever theState was.
		if (currentAnim != string.Empty) {
			if (defensive) {
				// The coroutine starts at once and runs up to its first yield before this call
				// returns.
				StartCoroutine(DefenseTimer(anim, direction));
			} else if (!defensive) {
				// This flag stays true until ResetCombatAnimations clears it. CombatTimer runs its
				// phases only while currentAnim is non-empty.
				myAnim.SetBool(currentAnim, true);
			}
		} else if (currentAnim == string.Empty) {
			ResetCombatAnimations();
		}
	}
	
	/// <summary>
	/// Defense timer to reset animations.
	/// </summary>
	private IEnumerator DefenseTimer(string anim, bool direction)
	{
		// For Hit, only the side flag is set here; the Hit flag itself is pulsed by the shared
		// block below.
		if (anim == "Hit") {
			myAnim.SetBool("Hit_Side_Right", direction);
		} else if (anim == "Dodge") {
			myAnim.SetBool("Dodge_Side_Right", direction);
			myAnim.SetBool(anim, true);
		} else if (anim == "Parry") {
			// Parry and Parried both stop any running attack and switch to a dedicated animator
			// layer, 2 for Parry and 3 for Parried, before raising their flags.
			StopCoroutine("CombatTimer");
			ResetLayers(2);
			myAnim.SetBool(anim, true);
			myAnim.SetBool("Parry_Side_Right", direction);
		} else if (anim == "Parried") {
			StopCoroutine("CombatTimer");
			ResetLayers(3);
			myAnim.SetBool(anim, true);
			myAnim.SetBool("Parried_Side_Right", direction);
		} else if (anim == "Dazed") {
			// Dazed stops the running attack and raises Daze, which stays on, while the Dazed flag
			// itself is pulsed below.
			StopCoroutine("CombatTimer");
			myAnim.SetBool("Daze", true);
		} else if (anim == "Block") {
			myAnim.SetBool(anim, true);
		}

		// For every name except Dodge, Block and Parry, the flag is held true for one frame and
		// then cleared, giving the animator a one-frame pulse. Any name not listed above, such as
		// Death, is only pulsed.
		if (anim != "Dodge" && anim != "Block" && anim != "Parry") {
			myAnim.SetBool(anim, true);
			yield return new WaitForEndOfFrame();
			myAnim.SetBool(anim, false);
		}

		// After the death pulse, the coroutine waits half a second before playing the body-fall
		// sound through the game's sound system.
		if (anim == "Death") {
			yield return new WaitForSeconds(0.5f);
			game.SndSys.PlaySFX("BodyFall_2");
		}
	}
	
	/// <summary>
	/// Combat timer to reset animations.
	/// </summary>
	private IEnumerator CombatTimer()
	{
		// This is cleared before the first yield so that Update does not start a second copy. It
		// is turned back on at the end only if the queue still held an entry.
		executingAttacks = false;
		yield return new WaitForEndOfFrame();
		// With no current animation the coroutine ends here, leaving the queue unchanged and
		// executingAttacks false until TurnOnAttacks is called again.
		if (currentAnim != string.Empty) {
			// The tell phase runs at the stats' tell speed minus the modifier from
			// IncreaseExecutionCounter. The floor keeps the speed at 0.1 or more: for example, 1.0
			// minus 0.95 gives 0.05, which becomes 0.1.
			myAnim.speed = myStats.GetAnimationSpeed(currentEvent, StatsAnimationEventState.Tell) - eventSpeedModifier;
			if (myAnim.speed < 0.1f) {
				myAnim.speed = 0.1f;
			}
			// The attack is marked Swing from the start of the tell phase, before the swing speed
			// applies.
			currentAttackState = AttackState.Swing;
			// Phase boundaries come from the Timing_Curve value read in Update. The tell lasts
			// until it reaches 0.5, the swing until 1.3, and recovery until it falls to 0.1 or
			// below. If the curve never reaches a threshold, the coroutine keeps waiting until it
			// is stopped by name.
			while (currentTiming < 0.5f) {
				yield return new WaitForEndOfFrame();
			}

			// The swing phase changes speed without the modifier, which affects only the tell
			// phase.
			myAnim.speed = myStats.GetAnimationSpeed(currentEvent, StatsAnimationEventState.Swing);
			// This plays the swing sound, and only for the player.
			Swing();
			while (currentTiming < 1.3f) {
				yield return new WaitForEndOfFrame();			
			}

			myAnim.speed = myStats.GetAnimationSpeed(currentEvent, StatsAnimationEventState.Recovery);
			// At the apex the hit is resolved using the front queue entry. That entry is still the
			// attack being played, because it is removed only after recovery.
			currentAttackState = AttackState.Apex;
			if (executionCounter.Count > 0) {
				Assault(executionCounter[0]);
			}
			while (currentTiming > 0.1f) {
				yield return new WaitForEndOfFrame();
			}

			// This restores the stats' default speed and clears the attack state.
			myAnim.speed = myStats.GetAnimationSpeed(StatsAnimationEvent.Default, StatsAnimationEventState.None);
			currentAttackState = AttackState.None;
			// Removing the front entry and re-enabling lets Update start the next queued attack on
			// a later frame. If the queue is now empty, nothing starts, because Update also checks
			// the count.
			if (executionCounter.Count > 0) {
				executionCounter.RemoveAt(0);
				executingAttacks = true;
			}
			// Zeroing the modifier limits it to the tell phase of a single attack.
			eventSpeedModifier = 0f;
		}
	}

	/// <summary>
	/// Executes a player or enemy attack.
	/// </summary>
	private void Assault(bool isKick)
	{
		// The player's success call receives the kick flag; the enemy's call takes no argument.
		if (isPlayer) {
			player.AttackSuccess(isKick);
		} else if (!isPlayer) {
			enemy.AttackSuccess();
		}
	}

	/// <summary>
	/// Exectutes a player SFX.
	/// </summary>
	private void Swing()
	{
		// Enemies play no swing sound here.
		if (isPlayer) {
			player.SwingSound();
		}
	}
	
	/// <summary>
	/// Gets the state of the current special.
	/// </summary>
	public SpecialState GetSpecialState()
	{
		return currentSpecialState;
	}

	/// <summary>
	/// Checks the state of the special.
	/// </summary>
	public bool CheckSpecialState(SpecialState theState)
	{
		// Unlike combatOperators, this table is a new local array on every call, so nothing
		// carries over between calls.
		bool isState = false;
		bool[] specialOperators = new bool[2];

		// The two states form a toggle, so the result is true exactly when theState differs from
		// currentSpecialState. From None, asking for Active gives true and asking for None gives
		// false. The array indexing requires SpecialState values 0 and 1.
		switch (currentSpecialState) {
		case SpecialState.None:
			specialOperators[(int)SpecialState.None] = false;
			specialOperators[(int)SpecialState.Active] = true;
			break;
		case SpecialState.Active:
			specialOperators[(int)SpecialState.None] = true;
			specialOperators[(int)SpecialState.Active] = false;
			break; 
		}

		switch (theState) {
		case SpecialState.None:
			if (specialOperators[(int)SpecialState.None])
				isState = true;
			break;
		case SpecialState.Active:
			if (specialOperators[(int)SpecialState.Active])
				isState = true;
			break;
		}

		return isState;
	}

	/// <summary>
	/// Sets the special state.
	/// </summary>
	public void SetSpecialState(SpecialState theState, string anim, int num)
	{
		// The state is stored before the animation name is checked, but an empty name overwrites
		// it with None through ResetSpecialAnimations.
		currentSpecialState = theState;
		currentAnim = anim;

		// A non-empty name plays the special through SpecialTimer, with num written to the
		// animator's Special integer. The empty string clears the special flags and sets the state
		// to None.
		if (currentAnim != string.Empty) {
			StartCoroutine(SpecialTimer(num));
		} else if (currentAnim == string.Empty) {
			ResetSpecialAnimations();
		}
	}
	
	/// <summary>
	/// Special timer.
	/// </summary>
	private IEnumerator SpecialTimer(int num)
	{
		// The speed is forced to 1 so that a speed left over from an attack phase or a pause does
		// not affect the special.
		myAnim.speed = 1f;
		myAnim.SetInteger("Special", num);
		myAnim.SetBool(currentAnim, true);
		// In tutorial mode the flag stays raised for one extra frame, so it is true across two
		// end-of-frame waits instead of one.
		if (isPlayer) {
			if (player.Tutorial) {
				yield return new WaitForEndOfFrame();
			}
		} else if (!isPlayer) {
			if (enemy.Tutorial) {
				yield return new WaitForEndOfFrame();
			}
		}
		yield return new WaitForEndOfFrame();
		// Only the flag is cleared here. The Special integer keeps num until
		// ResetSpecialAnimations sets it to 0.
		myAnim.SetBool(currentAnim, false);
	}

	/// <summary>
	/// Pause this instance.
	/// </summary>
	public void Pause(bool paused)
	{
		// Resuming sets the speed to 1, not to the speed in effect before the pause. A running
		// CombatTimer sets its own speed again only at its next phase change.
		if (paused) {
			myAnim.speed = 0f;
		} else if (!paused) {
			myAnim.speed = 1f;
		}
	}

	/// <summary>
	/// Gets the current speed timing.
	/// </summary>
	public float GetTiming()
	{
		// This returns the value cached by Update, not a fresh read from the animator.
		return currentTiming;
	}

	/// <summary>
	/// Gets the animator integer value.
	/// </summary>
	public int GetAnimInt(string theName)
	{
		// The value is read directly from the animator, so it reflects SetAnimInt and SpecialTimer
		// writes alike.
		return myAnim.GetInteger(theName);
	}

	/// <summary>
	/// Sets the animator value.
	/// </summary>
	public void SetAnimInt(string theName, int theValue)
	{
		myAnim.SetInteger(theName, theValue);
	}

	/// <summary>
	/// Sets the animator value.
	/// </summary>
	public void SetAnimFloat(string theFloat, float theValue)
	{
		myAnim.SetFloat(theFloat, theValue);
	}

	/// <summary>
	/// Sets the animation.
	/// </summary>
	/// <param name="anim">Animation name.</param>
	/// <param name="active">Is it active?</param>
	public void SetAnim(string anim, bool active)
	{
		// Raw flag access leaves currentCombatState and currentAnim unchanged, so the tracked
		// state and the animator can differ afterwards.
		myAnim.SetBool(anim, active);
	}

	/// <summary>
	/// Resets player animations.
	/// </summary>
	public void ResetAnimations()
	{
		// This is the public entry to the combat reset, which also returns the state to None and
		// the speed to 1.
		ResetCombatAnimations();
	}

	/// <summary>
	/// Resets the combat animations.
	/// </summary>
	private void ResetCombatAnimations()
	{
		// This restores full weight on layer 0 and turns off layers 1 to 3.
		ResetLayers(0);
		myAnim.SetBool("Punch_Left", false);
		myAnim.SetBool("Punch_Right", false);
		myAnim.SetBool("Kick", false);
		myAnim.SetBool("Block", false);
		myAnim.SetBool("Dodge", false);
		myAnim.SetBool("Parry", false);
		myAnim.SetBool("Parried", false);
		myAnim.SetBool("Hit", false);
		// The combo and uppercut flags are cleared only for the player; an enemy clears Headbutt
		// instead.
		if (isPlayer) {
			myAnim.SetBool("Uppercut", false);
			myAnim.SetBool("Uppercut_Combo", false);
			myAnim.SetBool("Uppercut_Combo_Final", false);
			myAnim.SetBool("Kick_Combo", false);
			myAnim.SetBool("Kick_Combo_Final", false);
			myAnim.SetBool("Punch_Combo_Right", false);
			myAnim.SetBool("Punch_Combo_Left", false);
			myAnim.SetBool("Punch_Combo_Final_Right", false);
			myAnim.SetBool("Punch_Combo_Final_Left", false);
		} else {
			myAnim.SetBool("Headbutt", false);
		}

		// The state becomes None whatever value SetCombatState stored just before.
		currentCombatState = CombatState.None;
		// The speed returns to 1, which cancels any speed a stopped CombatTimer left behind.
		myAnim.speed = 1f;
	}

	/// <summary>
	/// Resets the layers in case there's overlap.
	/// </summary>
	private void ResetLayers(int layer)
	{
		// Each SetLayer(n, false) zeroes layer n and puts layer 0 back to 1; SetLayer(layer, true)
		// then zeroes layer 0 and raises the chosen layer. For layer 2 the weights end as 0, 0, 1,
		// 0. For layer 0, the last call writes 0 and then 1 to the same layer, giving 1, 0, 0, 0.
		// Only layers 0 to 3 are cleared.
		SetLayer(0, false);
		SetLayer(1, false);
		SetLayer(2, false);
		SetLayer(3, false);
		SetLayer(layer, true);
	}

	/// <summary>
	/// Resets the special animations.
	/// </summary>
	private void ResetSpecialAnimations()
	{
		// The player and the enemy use different special flags, and both clear Mini_Slam.
		if (isPlayer) {
			myAnim.SetBool("Special_Attack", false);
		} else if (!isPlayer) {
			myAnim.SetBool("Special_Hit", false);
		}

		myAnim.SetBool("Mini_Slam", false);
		// Zero clears the value that SpecialTimer wrote from num.
		myAnim.SetInteger("Special", 0);

		// The state becomes None and the speed 1, whatever SetSpecialState was given.
		currentSpecialState = SpecialState.None;
		myAnim.speed = 1f;
	}

	/// <summary>
	/// Gets current animation's time.
	/// </summary>
	public float GetCurrentAnimTime()
	{
		// This reads the clips on layer 0 and returns the full length of the first clip, not the
		// time elapsed in it. With no clip playing on layer 0 the array is empty, and indexing it
		// throws.
		AnimationInfo[] animInfo = myAnim.GetCurrentAnimationClipState(0);
		return animInfo[0].clip.length;
	}

	/// <summary>
	/// Sets the animation layer.
	/// </summary>
	public void SetLayer(int theLayer, bool active)
	{
		// Layer 0 acts as the base layer: raising another layer zeroes it, and lowering one sets
		// it back to 1. Other layers are left alone, so ResetLayers is what keeps only one layer
		// raised. With theLayer 0, both writes hit the same layer and the second wins, so either
		// branch leaves layer 0 at 1.
		if (active) {
			myAnim.SetLayerWeight(0, 0f);
			myAnim.SetLayerWeight(theLayer, 1f);
		} else if (!active) {
			myAnim.SetLayerWeight(theLayer, 0f);
			myAnim.SetLayerWeight(0, 1f);
		}
	}
	
	/// <summary>
	/// Sets the speed manually.
	/// </summary>
	public void SetSpeedManually(float speed)
	{
		// The speed lasts only until the next write to it: CombatTimer phase changes,
		// SpecialTimer, Pause and both resets all set the speed.
		myAnim.speed = speed;
	}
}
