using UnityEngine;
using System.Collections;

/// <summary>
/// The AI opponent, the counterpart of Player. It sits on the parent of the enemy model, whose
/// FighterState, Stats and ModelLoader it binds in SetUpFight. While activated it waits its stats'
/// AttackTimer, picks a punch, kick or headbutt by the ai_ percentages (or the tutorial's attack)
/// and runs it through its FighterState; the blow lands on the player at the Apex. Timers are
/// started by name so they can be stopped by name.
/// </summary>
public class Enemy : MonoBehaviour
{
	#region Declarations
	/// <summary>
	/// Raised as a kick, a punch or a daze starts; the tutorial listens to them.
	/// </summary>
	public static System.Action EnemyKick;
	public static System.Action EnemyPunch;
	public static System.Action EnemyDaze;
	
	// Access to the game (and through it the player).
	public Game game;
	
	// Where each fight's enemy stands, indexed by the loader item's Fight.
	public Transform[] spawnPoints;
	
	// The model's state, stats and loader.
	public FighterState myState;
	public Stats myStats;
	public ModelLoader myLoader;
	
	// Tutorial mode: tutorialAttack replaces the random pick.
	public bool Tutorial;
	public TutorialAttacks tutorialAttack = TutorialAttacks.None;
	
	/// <summary>
	/// True from the start of an attack's wind-up until its recovery ends or it is cut off.
	/// </summary>
	public bool attacking;
	
	/// <summary>
	/// -1 none, 0 punch, 1 kick, 2 headbutt.
	/// </summary>
	public int currentAttackType = -1;
	
	// The AI on/off flag.
	public bool activated;
	
	private GameObject model;
	private GameObject modelPrefab;
	private GameObject dazedParticle;
	private ImpactController impactController;
	private bool outgoingAttackIsRight;
	private bool dazed;
	private bool inRoundChange;
	private bool takingDamage;
	private float attackDelay;
	private float waited;
	#endregion
	
	#region Set up
	private void Awake()
	{
		impactController = GetComponent<ImpactController>();
	}
	
	/// <summary>
	/// Places the fight's enemy at the spawn point of the rig. A new prefab replaces the model; the
	/// same one (a retry) is kept, so cached references to it stay good.
	/// </summary>
	public void SetUpFight(int fight, GameObject enemyPrefab)
	{
		StopAllCoroutines();
		activated = false;
		transform.position = spawnPoints[fight].position;
		transform.rotation = spawnPoints[fight].rotation;
		
		if (model == null || modelPrefab != enemyPrefab)
		{
			if (model != null)
			{
				DestroyImmediate(model);
			}
			model = Instantiate(enemyPrefab, transform.position, transform.rotation) as GameObject;
			model.transform.parent = transform;
			modelPrefab = enemyPrefab;
			
			myState = model.GetComponent<FighterState>();
			myStats = model.GetComponent<Stats>();
			myLoader = model.GetComponent<ModelLoader>();
			dazedParticle = myState.thePunchTarget.FindChild("Dazed_Particle").gameObject;
		}
		
		dazed = false;
		inRoundChange = false;
		dazedParticle.SetActive(false);
		myState.ResetExecutionCounter();
		myState.ResetAnimations();
		ResetVariables();
	}
	
	/// <summary>
	/// Starts or stops the AI. Called every frame in pre-fight, so only a change does anything:
	/// the taunt's animator layer must survive.
	/// </summary>
	public void ActivateEnemy(bool active)
	{
		if (active == activated)
		{
			return;
		}
		activated = active;
		if (active)
		{
			waited = 0f;
			attackDelay = myStats.AttackTimer;
		}
		else
		{
			CancelAttack();
			myState.ResetAnimations();
		}
	}
	
	// Reset variables.
	public void ResetVariables()
	{
		attacking = false;
		currentAttackType = -1;
		takingDamage = false;
	}
	
	// Suspend the AI during a round change or knock-out.
	public void RoundChange(bool active)
	{
		inRoundChange = active;
		Debug.Log(myStats.name + (active ? ": round change, health " + myStats.Health + "/" + myStats.MaxHealth : ": round " + game.GetRound() + " (player round " + game.GetPlayerRound() + ")"));
		if (active)
		{
			CancelAttack();
		}
	}
	#endregion
	
	#region Attacking
	/// <summary>
	/// The AI, each frame while activated and not attacking: wait AttackTimer, then attack unless
	/// dazed, hit, in a round change or told not to. In Update rather than a coroutine, so cutting
	/// an attack off with StopAllCoroutines (the tutorial does) leaves the AI running.
	/// </summary>
	private void Update()
	{
		if (!activated || attacking)
		{
			return;
		}
		waited += Time.deltaTime;
		if (waited < attackDelay)
		{
			return;
		}
		waited = 0f;
		attackDelay = myStats.AttackTimer;
		if (!dazed && !inRoundChange && !takingDamage && !myStats.dazed && myState.GetCombatState() == CombatState.None)
		{
			int type = PickAttack();
			if (type >= 0)
			{
				StartCoroutine("Attack", type);
			}
		}
	}
	
	/// <summary>
	/// 0 punch, 1 kick, 2 headbutt, -1 no attack, by the ai_ percentages or the tutorial's choice.
	/// </summary>
	private int PickAttack()
	{
		if (Tutorial)
		{
			return tutorialAttack == TutorialAttacks.Punch ? 0 : tutorialAttack == TutorialAttacks.Kick ? 1 : -1;
		}
		float punch = myStats.ai_PunchPercentage;
		float kick = myStats.ai_KickPercentage;
		float headbutt = myStats.ai_HeadbuttPercentage;
		float roll = Random.Range(0f, punch + kick + headbutt + myStats.ai_NoAttackPercentage);
		if (roll < punch)
			return 0;
		if (roll < punch + kick)
			return 1;
		if (roll < punch + kick + headbutt)
			return 2;
		return -1;
	}
	
	/// <summary>
	/// One attack: the event is raised at the start of the wind-up, FighterState's CombatTimer
	/// delivers it at the Apex (AttackSuccess), and the attack ends when its recovery does.
	/// </summary>
	private IEnumerator Attack(int type)
	{
		CombatState state = type == 0 ? CombatState.Punching : type == 1 ? CombatState.Kicking : CombatState.Headbutting;
		if (!myState.CheckCombatState(state))
		{
			yield break;
		}
		
		attacking = true;
		currentAttackType = type;
		// The tutorial's blows come from the left, the side its one parry arrow shows.
		outgoingAttackIsRight = !Tutorial && Random.value < 0.5f;
		if (type == 0 && EnemyPunch != null)
		{
			EnemyPunch();
		}
		else if (type == 1 && EnemyKick != null)
		{
			EnemyKick();
		}
		
		if (type == 0)
		{
			myState.SetCombatState(state, outgoingAttackIsRight ? "Punch_Right" : "Punch_Left", outgoingAttackIsRight, StatsAnimationEvent.Punch, false);
		}
		else if (type == 1)
		{
			myState.SetCombatState(state, "Kick", outgoingAttackIsRight, StatsAnimationEvent.Kick, false);
		}
		else
		{
			myState.SetCombatState(state, "Headbutt", outgoingAttackIsRight, StatsAnimationEvent.Headbutt, false);
		}
		Debug.Log(myStats.name + ": " + (type == 0 ? "punch" : type == 1 ? "kick" : "headbutt") + " from the " + (outgoingAttackIsRight ? "right" : "left"));
		myState.IncreaseExecutionCounter(type == 1, 0f);
		myState.TurnOnAttacks();
		
		// Wind-up, swing and apex, then recovery.
		while (myState.GetAttackState() == AttackState.None)
		{
			yield return null;
		}
		while (myState.GetAttackState() != AttackState.None)
		{
			yield return null;
		}
		
		if (myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		ResetVariables();
	}
	
	// Stop a running attack and forget it.
	private void CancelAttack()
	{
		StopCoroutine("Attack");
		StopCoroutine("DefenseTimer");
		myState.ResetExecutionCounter();
		ResetVariables();
	}
	
	// Our blow reached its apex.
	public void AttackSuccess()
	{
		Player player = game.player;
		player.TakeDamage(outgoingAttackIsRight);
		Debug.Log(myStats.name + ": blow lands, player " + player.myState.GetCombatState() + " health " + player.myStats.Health + "/" + player.myStats.MaxHealth + " stamina " + Mathf.Round(player.myStats.Stamina));
	}
	
	// Is the outgoing attack from the right?
	public bool GetOutgoingAttack()
	{
		return outgoingAttackIsRight;
	}
	
	// The player is dazed: attack again soon.
	public void PlayerGotDazed()
	{
		attackDelay = myStats.MinAttackTimer;
	}
	#endregion
	
	#region Defending
	/// <summary>
	/// The player's blow at its apex. Unless attacking or dazed, the AI rolls a defence by the ai_
	/// percentages: a block takes the hit at the player's piercing, a dodge avoids it, a parry
	/// sends the player into its parried reaction; otherwise the hit is taken in full.
	/// </summary>
	public void TakeDamage(bool direction, bool kickIsAttack)
	{
		if (inRoundChange || takingDamage)
		{
			return;
		}
		
		Player player = game.player;
		if (!attacking && !dazed && myState.GetCombatState() == CombatState.None)
		{
			float block = myStats.ai_BlockPercentage;
			float dodge = myStats.ai_DodgePercentage;
			float parry = myStats.ai_ParryPercentage;
			float roll = Random.Range(0f, block + dodge + parry + myStats.ai_NoDefensePercentage);
			if (roll < block)
			{
				StatsAction blocked = new StatsAction(player.myStats);
				blocked.blocking = true;
				player.myStats.AddToDazePool(.5f);
				StartCoroutine("DefenseTimer", "Block");
				myStats.TakeDamage(blocked);
				return;
			}
			if (roll < block + dodge)
			{
				player.myStats.AddToDazePool(1f);
				myStats.UseStamina(26f);
				StartCoroutine("DefenseTimer", "Dodge");
				return;
			}
			if (roll < block + dodge + parry)
			{
				player.myStats.AddToDazePool(2f);
				StartCoroutine("DefenseTimer", "Parry");
				player.GetParried();
				return;
			}
		}
		
		// The hit lands.
		CancelAttack();
		takingDamage = true;
		bool crit = myStats.TakeDamage(new StatsAction(player.myStats));
		if (inRoundChange)
		{
			return;
		}
		Debug.Log(myStats.name + ": hit, health " + myStats.Health + "/" + myStats.MaxHealth + " stamina " + Mathf.Round(myStats.Stamina));
		if (dazed)
		{
			myState.SetCombatState(CombatState.Dazed_Hit, "Dazed_Hit", direction, StatsAnimationEvent.Default, true);
		}
		else
		{
			myState.ResetAnimations();
			myState.SetCombatState(CombatState.Hit, "Hit", direction, StatsAnimationEvent.Default, true);
		}
		DoImpact(!kickIsAttack || player.myLoader.hasWeapon, crit ? 1 : 0);
		game.SndSys.AudioPlayImpacts(player.myLoader.hasWeapon && !kickIsAttack ? player.myLoader.equippedWeapon : EquippedWeapon.None);
		StartCoroutine("DamageTimer");
	}
	
	// Block, dodge or parry, then back to idle.
	private IEnumerator DefenseTimer(string defense)
	{
		CombatState state = defense == "Block" ? CombatState.Blocking : defense == "Dodge" ? CombatState.Dodging : CombatState.Parrying;
		Debug.Log(myStats.name + ": " + defense.ToLower() + "s, health " + myStats.Health + "/" + myStats.MaxHealth + " stamina " + Mathf.Round(myStats.Stamina));
		takingDamage = true;
		myState.SetCombatState(state, defense, !outgoingAttackIsRight, StatsAnimationEvent.Default, true);
		if (defense == "Parry")
		{
			game.SndSys.AudioPlayParry();
		}
		yield return new WaitForSeconds(.35f);
		if (!dazed)
		{
			myState.ResetAnimations();
		}
		takingDamage = false;
	}
	
	// The hit reaction.
	private IEnumerator DamageTimer()
	{
		yield return new WaitForSeconds(.35f);
		if (!dazed && myState.CheckCombatState(CombatState.None))
		{
			myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		}
		takingDamage = false;
	}
	
	/// <summary>
	/// Our attack was parried: it is cut off, the parried reaction plays and costs 50 stamina.
	/// </summary>
	public void GetParried()
	{
		CancelAttack();
		Debug.Log(myStats.name + ": parried");
		StartCoroutine("ParriedTimer");
	}
	private IEnumerator ParriedTimer()
	{
		takingDamage = true;
		yield return new WaitForEndOfFrame();
		myState.SetCombatState(CombatState.Parried, "Parried", outgoingAttackIsRight, StatsAnimationEvent.Default, true);
		Transform fist = outgoingAttackIsRight ? myState.rightFist : myState.leftFist;
		impactController.SoftImpact(fist.position, fist.rotation);
		myStats.UseStamina(50f);
		yield return new WaitForSeconds(.3f);
		if (!dazed)
		{
			if (myState.CheckCombatState(CombatState.None))
			{
				myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
			}
			myState.ResetAnimations();
		}
		takingDamage = false;
	}
	
	/// <summary>
	/// A hit's effect at the head (or the crotch when not the head): 0 soft, 1 hard.
	/// </summary>
	public void DoImpact(bool head, int strength)
	{
		Transform spot = head ? myState.thePunchTarget : myState.crotch;
		Vector3 pos = spot.position + spot.TransformDirection(Vector3.forward) * .2f;
		if (strength == 0)
		{
			impactController.SoftImpact(pos, spot.rotation);
		}
		else
		{
			impactController.HardImpact(pos, spot.rotation);
		}
	}
	#endregion
	
	#region Daze
	// Get dazed, or recover.
	public void Daze(bool active)
	{
		CancelAttack();
		StopCoroutine("DamageTimer");
		StopCoroutine("ParriedTimer");
		dazed = active;
		Debug.Log(myStats.name + (active ? ": dazed" : ": recovers"));
		StartCoroutine("Dazer");
	}
	private IEnumerator Dazer()
	{
		yield return new WaitForEndOfFrame();
		myState.SetCombatState(CombatState.None, string.Empty, false, StatsAnimationEvent.Default, false);
		if (dazed)
		{
			ActivateDazedParticles(true);
			if (!inRoundChange)
			{
				myState.SetCombatState(CombatState.Dazed, "Dazed", false, StatsAnimationEvent.Default, true);
				if (EnemyDaze != null)
				{
					EnemyDaze();
				}
			}
		}
		else
		{
			ActivateDazedParticles(false);
			myState.SetAnim("Daze", false);
		}
	}
	
	// Activate / Deactivate dazed particles.
	public void ActivateDazedParticles(bool active)
	{
		dazedParticle.SetActive(active);
	}
	#endregion
}
