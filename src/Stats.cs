/*
 * Holds one fighter's combat numbers and turns them into health, stamina, attack and slam values,
 * damage, fight-round changes and daze. Awake loads the inventory and caches Game, HUD and
 * FighterState; Start loads saved stat points and skills for the player, then GetItemStats adds
 * equipped-item bonuses, or derives points from level for an enemy, and fills health and stamina.
 * On a hit, TakeDamage asks the attacker's GetDamage, refreshes the HUD and lets CheckHealthLevel
 * advance rounds or call Die. The Stamina setter dazes the fighter at zero and runs StamRestore,
 * which animates the bar and refills stamina after a clamped delay.
 */
using UnityEngine;
using System.Collections;

public class Stats : MonoBehaviour
{
    /// <summary>
    /// Static events raised by CheckHealthLevel: RoundChange1 and RoundChange2 fire on every enemy
    /// hit that lands in their health band, PreventPlayerFromDying on every player hit in the low
    /// band.
    /// </summary>
    public static System.Action RoundChange1;
    public static System.Action RoundChange2;
    public static System.Action PreventPlayerFromDying;

    /// <summary>
    /// Inspector values are written to these backing fields directly and skip the clamps in the
    /// properties below.
    /// </summary>
    [SerializeField]
    protected float _minAttackTimer = .5f;
    [SerializeField]
    protected float _maxAttackTimer = 3;

    /// <summary>
    /// MinAttackTimer is clamped from 0.5 up to MaxAttackTimer, and MaxAttackTimer from
    /// MinAttackTimer up to 3, so setting either keeps the minimum no greater than the maximum.
    /// </summary>
    public float MinAttackTimer
    {
        get
        {
            return _minAttackTimer;
        }
        set
        {
            _minAttackTimer = Mathf.Clamp(value, .5f, MaxAttackTimer);
        }
    }

    public float MaxAttackTimer
    {
        get
        {
            return _maxAttackTimer;
        }
        set
        {
            _maxAttackTimer = Mathf.Clamp(value, MinAttackTimer, 3);
        }
    }

    public float AttackTimer
    {
        get
        {
            // Uniform random delay between the two bounds: with 0.5 and 3, Random.value 0.4 gives
            // 0.4 * 2.5 + 0.5 = 1.5 seconds.
            return ((Random.value * (MaxAttackTimer - MinAttackTimer)) + MinAttackTimer);
        }
    }

    public int level;
    public int experiencePoints;
    public float staminaRestoreRate = 1;

    public float ai_BlockPercentage;
    public float ai_DodgePercentage;
    public float ai_ParryPercentage;
    public float ai_StunPercentage;
    public float ai_PunchPercentage;
    public float ai_KickPercentage;
    public float ai_HeadbuttPercentage;
    public float ai_NoAttackPercentage;
    public float ai_NoDefensePercentage;

    public float blockSpeedTell = 1;
    public float blockSpeedSwing = 1;
    public float blockSpeedRecovery = 1;

    public float dodgeSpeedTell = 2;
    public float dodgeSpeedSwing = 2;
    public float dodgeSpeedRecovery = 2;

    public float punchSpeedTell = 1;
    public float punchSpeedSwing = 1;
    public float punchSpeedRecovery = 1;

    public float smashSpeedTell = 1;
    public float smashSpeedSwing = 1;
    public float smashSpeedRecovery = 1;

    public float uppercutSpeedTell = 1;
    public float uppercutSpeedSwing = 1;
    public float uppercutSpeedRecovery = 1;

    public float kickSpeedTell = 1;
    public float kickSpeedSwing = 1;
    public float kickSpeedRecovery = 1;

    public float headbuttSpeedTell = 1;
    public float headbuttSpeedSwing = 1;
    public float headbuttSpeedRecovery = 1;

    /// <summary>
    /// dazeMin and dazeMax bound the daze pool when it becomes the stamina-restore time.
    /// </summary>
    public float dazeMin = 2f;
    public float dazeMax = 10f;
    public float dazedPool = 0;

    public bool blockCollapse;
    public bool dodgeCollapse;
    public bool punchCollapse;
    public bool kickCollapse;
    public bool headbuttCollapse;

    public Item_Stats[] itemStats;

    public float itemHealth;
    public float itemStamina;
    public float itemAttack;
    public float itemSlam;

    public float _health = 100;
    public float healthPoints = 1;
    public float healthIncrementValue = 10;

    public float _stamina;
    public float staminaPoints = 1;
    public float staminaIncrementValue = 10;

    public float attackPoints = 1;
    public float attackIncrementValue = 1;

    public float slamPoints = 1;
    public float slamIncrementValue = 1;

    public float skillPiercing;
    public float skillCriticalHitChance;
    public float skillCriticalHitDamage;
    public float skillSlamTime;
    public float skillSlamChance;

    public FighterState myState;

    private Game game;
    private HUD hud;

    public float MaxHealth
    {
        get
        {
            // Health points count ten each: defaults 10 + 1 * 10 + 80 give 100, and after
            // SetBaseValues 100 + 0 + 80 give 180, plus item health.
            float h = healthIncrementValue + (healthPoints * 10) + 80;
            return h + itemHealth;
        }
    }

    public float Health
    {
        get { return _health; }
        set { _health = value; }
    }

    public float HealthPercentage
    {
        get
        {
            // Not clamped, so it can be negative after lethal damage.
            return (Health / MaxHealth);
        }
    }

    private void Awake()
    {
        // Inventory data is needed before StatMath looks up item entries.
        InventoryExtension.Load();

        game = FindObjectOfType(typeof(Game)) as Game;
        hud = FindObjectOfType(typeof(HUD)) as HUD;

        myState = GetComponent<FighterState>();
    }

    // Use this for initialization
    private void Start()
    {
        // Falls back to a FighterState on a child when this object has none.
        if (myState == null)
        {
            myState = transform.GetComponentInChildren<FighterState>();
        }

        if (myState.isPlayer)
        {
            DataToBeSaved dtbs = new DataToBeSaved();
			
			// If the save can't be loaded, the inspector values for level and points stay.
			if(Prop_SaveSystem.loadData<DataToBeSaved>(out dtbs, "StatPoints_" + Profile.ID))
			{
				level = dtbs.level;
				healthPoints = dtbs.StatsHealth;
				staminaPoints = dtbs.StatsStamina;
				attackPoints = dtbs.StatsAttack;
				slamPoints = dtbs.StatsSlam;
			}

            SkillExtension.Load();

            // Skill values go through the setters, which raise negatives to 0.
            Piercing = SkillExtension.GetSkillPercent("Piercing");
            CriticalHitChance = SkillExtension.GetSkillPercent("Critical Hit Chance");
            CriticalHitDamage = SkillExtension.GetSkillPercent("Critical Hit Damage");
            SlamTime = SkillExtension.GetSkillPercent("Slam Time");
            SlamChance = SkillExtension.GetSkillPercent("Slam Chance");
        }

        // Filled here and again at the end of GetItemStats, once item bonuses count toward the
        // maximum.
        Health = MaxHealth;

        GetItemStats();
    }

    private void Update()
    {
        // Only the player regenerates, 5 stamina per second, and not while dazed; it stops once
        // the percentage reaches 1.
        if (!dazed && myState.isPlayer)
        {
            if (StaminaPercentage < 1)
            {
                Stamina += 5 * Time.deltaTime;
                hud.UpdateStaminaBar(StaminaPercentage, myState.isPlayer);
            }
        }
    }

    public void SetBaseValues()
    {
        // Health is set to a fixed 150, not to MaxHealth; Stamina 175 goes through the setter and
        // is positive, so no daze starts.
        Health = 150;
        healthPoints = 0;
        healthIncrementValue = 100;

        Stamina = 175;
        staminaPoints = 0;
        staminaIncrementValue = 100;

        attackPoints = 0;
        attackIncrementValue = 10;

        slamPoints = 0;
        slamIncrementValue = 10;

        skillPiercing = 0;
        skillCriticalHitChance = 1;
        skillCriticalHitDamage = 10;
        skillSlamTime = 5;
        skillSlamChance = 25;

        itemHealth = itemStamina = itemAttack = itemSlam = 0;
    }

    public void ResetHealth()
    {
        ResetHealth(MaxHealth);
    }

    public void ResetHealth(float h)
    {
        Health = h;
        hud.UpdateHealthBar(HealthPercentage, myState.isPlayer);
    }

    public void ResetStamina()
    {
        ResetStamina(MaxStamina);
    }

    public void ResetStamina(float s)
    {
        // A string-named StopCoroutine only stops coroutines started by name, which is how the
        // Stamina setter starts StamRestore.
        StopCoroutine("StamRestore");

        if (animator != null)
        {
            animator.AnimationControl.Stop();
        }

        // The flags are cleared before assigning, so the setter's daze check applies to s; passing
        // 0 starts a new daze.
        dazed = false;
        restoringStamina = false;

        Stamina = s;
        hud.UpdateStaminaBar(StaminaPercentage, myState.isPlayer);
    }

    public void GetItemStats()
    {
        // Bonuses are zeroed first so repeated calls don't add the same items twice.
        itemHealth = itemStamina = itemAttack = itemSlam = 0;

        if (myState.isPlayer)
        {
            EquippedInventoryData iid = new EquippedInventoryData();
			
			if(Prop_SaveSystem.loadData<EquippedInventoryData>(out iid, "EquippedInventoryItems_" + Profile.ID))
			{
                if (!string.IsNullOrEmpty(iid.chest))
                {
                    StatMath(iid.chest);
                }

                if (!string.IsNullOrEmpty(iid.shoes))
                {
                    StatMath(iid.shoes);
                }

                if (!string.IsNullOrEmpty(iid.weapon))
                {
                    StatMath(iid.weapon);
                }

                if (!string.IsNullOrEmpty(iid.pants))
                {
                    StatMath(iid.pants);
                }
            }
        }
        else
        {
            // Enemies scale points from level: level 4 gives 17 health, 7 stamina, 9 attack and 4
            // slam points, so MaxHealth with default increments is 10 + 170 + 80 = 260.
            healthPoints = level * 4.25f;
            staminaPoints = level * 1.75f;
            attackPoints = level * 2.25f;
            slamPoints = level;
        }

        Health = MaxHealth;
        Stamina = MaxStamina;
    }

    private void StatMath(string item)
    {
        // Item names absent from the prefab reference add nothing.
        if (!InventoryExtension.inventoryPrefabReference.ContainsKey(item))
        {
            return;
        }

        InventoryItemInfo ii = InventoryExtension.inventoryPrefabReference[item];

        itemHealth += ii.health;
        itemStamina += ii.stamina;
        itemAttack += ii.attack;
        itemSlam += ii.slam;
    }

    public DamageTotals GetDamage(bool blocking)
    {
        DamageTotals dt = new DamageTotals();

        dt.damage = Attack;
        dt.crit = false;

        if (blocking)
        {
            // A blocked hit keeps only the player's piercing share, read from game.player rather
            // than from this object: Attack 7 with piercing 25 deals 1.75, and piercing 0 deals
            // nothing.
            dt.damage *= game.player.myStats.PiercingPercent;
        }
        else
        {
            // Integer Random.Range gives 1 to 99, so a chance of 25 crits on 24 of 99 rolls; crit
            // damage is added as a flat amount, 7 + 10 = 17.
            int r = Random.Range(1, 100);

            if (r < CriticalHitChance)
            {
                dt.damage += CriticalHitDamage;
                dt.crit = true;
            }
        }

        return dt;
    }

    public bool TakeDamage(StatsAction action)
    {
        // The damage roll uses the attacker's stats; the return value only reports whether it was
        // a critical.
        DamageTotals dt = action.attackerStats.GetDamage(action.blocking);
        Health -= dt.damage;

        hud.UpdateHealthBar(HealthPercentage, myState.isPlayer);
        CheckHealthLevel();

        return dt.crit;
    }

    private void CheckHealthLevel()
    {
        // Bands by health percentage: above 33.3 up to 66.6 calls IncrimentFightRound only when
        // the round is 1, above 0 up to 33.3 only when it is 2, and 0 or less calls Die. Example:
        // MaxHealth 100 and Health 50 falls in the first band. The player checks GetPlayerRound,
        // the enemy GetRound.
        if ((Health / MaxHealth) * 100 <= 66.6f && ((Health / MaxHealth) * 100 > 33.3f))
        {
            if (myState.isPlayer)
            {
                if (game.GetPlayerRound() == 1)
                {
                    game.IncrimentFightRound(myState);
                }
            }

            else if (!myState.isPlayer)
            {
                if (RoundChange1 != null)
                {
                    RoundChange1();
                }

                if (game.GetRound() == 1)
                {
                    game.IncrimentFightRound(myState);
                }
            }
        }

        if ((Health / MaxHealth) * 100 <= 33.3f && ((Health / MaxHealth) * 100 > 0))
        {
            if (myState.isPlayer)
            {
                if (game.GetPlayerRound() == 2)
                {
                    game.IncrimentFightRound(myState);
                }

                if (PreventPlayerFromDying != null)
                {
                    PreventPlayerFromDying();
                }
            }

            else if (!myState.isPlayer)
            {
                if (RoundChange2 != null)
                {
                    RoundChange2();
                }

                if (game.GetRound() == 2)
                {
                    game.IncrimentFightRound(myState);
                }
            }
        }
        else if ((Health / MaxHealth) * 100 <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        System.Collections.Generic.Dictionary<string, string> events = new System.Collections.Generic.Dictionary<string, string>();

        if (myState.isPlayer)
        {
            events.Add("result", "Lost");

            // The event name uses the enemy's object name with its last seven characters removed,
            // for both win and loss; the name must be at least seven characters long or Remove
            // throws.
            PropAnalyticsManager.LogEventWithParameters("gp_" + game.enemy.myStats.name.Remove(game.enemy.myStats.name.Length - 7, 7), events);
            PropAnalyticsManager.LogEvent("gp_Lose");

            game.GameOver();
        }
        else if (!myState.isPlayer)
        {
            events.Add("result", "Won");

            PropAnalyticsManager.LogEventWithParameters("gp_" + game.enemy.myStats.name.Remove(game.enemy.myStats.name.Length - 7, 7), events);
            PropAnalyticsManager.LogEvent("gp_Win");

            game.Progress();
        }
    }

    public void UseStamina(float amount)
    {
        // Spending is ignored while stamina restores, but the HUD is still refreshed.
        if (!restoringStamina)
        {
            Stamina -= amount;
        }

        hud.UpdateStaminaBar(StaminaPercentage, myState.isPlayer);
    }

    public void RecieveStamina(float amount)
    {
        // Only the player gains stamina this way.
        if (myState.isPlayer)
        {
            Stamina += amount;
            hud.UpdateStaminaBar(StaminaPercentage, myState.isPlayer);
        }
    }

    IEnumerator StamRestore(float timer)
    {
        // Set first so the Stamina setter and UseStamina leave stamina alone during the restore.
        restoringStamina = true;

        Prop_InterfaceProgressBarWithRotation pb = hud.GetStaminaBar(myState.isPlayer);

        // A new SpriteProgressAnimator is added to the stamina bar and fills it from 0 to
        // MaxStamina over timer seconds, scaled by Time.timeScale.
        animator = pb.gameObject.AddComponent<SpriteProgressAnimator>();
        animator.progressBar = pb;

        animator.start = 0;
        animator.end = MaxStamina;
        animator.min = 0;
        animator.max = MaxStamina;
        animator.AnimationControl.duration = timer;
        animator.AnimationControl.EaseType = Prop_EasingEquations.EaseType.linear;
        animator.AnimationControl.ignoreTimeScale = false;
        animator.AnimationControl.stopOnDisable = false;
        animator.AnimationControl.Play();

        yield return new WaitForSeconds(timer);

        Stamina = MaxStamina;
        dazed = false;
        restoringStamina = false;
    }

    public void RoundChange()
    {
        // Cancels any restore in progress and refills stamina for the new round.
        StopCoroutine("StamRestore");

        Stamina = MaxStamina;
        dazed = false;
        restoringStamina = false;
    }

    public float GetAnimationSpeed(StatsAnimationEvent statsAnimationEvent, StatsAnimationEventState statsAnimationEventState)
    {
        string p = string.Empty;

        switch (statsAnimationEvent)
        {
            case StatsAnimationEvent.Block:
                p = "blockSpeed";
                break;
            case StatsAnimationEvent.Dodge:
                p = "dodgeSpeed";
                break;
            case StatsAnimationEvent.Punch:
                p = "punchSpeed";
                break;
            case StatsAnimationEvent.Smash:
                p = "smashSpeed";
                break;
            case StatsAnimationEvent.Uppercut:
                p = "uppercutSpeed";
                break;
            case StatsAnimationEvent.Kick:
                p = "kickSpeed";
                break;
            case StatsAnimationEvent.Headbutt:
                p = "headbuttSpeed";
                break;
            default:
                return 1;
        }

        switch (statsAnimationEventState)
        {
            case StatsAnimationEventState.Tell:
                p += "Tell";
                break;
            case StatsAnimationEventState.Swing:
                p += "Swing";
                break;
            case StatsAnimationEventState.Recovery:
                p += "Recovery";
                break;
            default:
                return 1;
        }

        // Reads the field by reflection, so Punch with Swing reads punchSpeedSwing; renaming one
        // of these public float fields makes GetField return null at runtime.
        return (float)GetType().GetField(p).GetValue(this);
    }

    public void AddToDazePool(float amount)
    {
        dazedPool += amount;
    }

    public void ClearDazePool()
    {
        dazedPool = 0;
    }

    public float DetermineDazeTimer(float pool)
    {
        // Example: level 3 and pool 4 give 12.
        return (level * pool);
    }

    public float MaxStamina
    {
        get
        {
            // Stamina points add one each, unlike health: defaults 1 + 10 + 75 give 86, plus item
            // stamina.
            float s = (staminaPoints + staminaIncrementValue) + 75;
            return s + itemStamina;
        }
    }

    public float Stamina
    {
        get
        {
            return _stamina;
        }
        set
        {
            _stamina = value;

            if (!restoringStamina)
            {
                // At zero or below, outside a restore, stamina is pinned to 0, the fighter is
                // dazed and the pool is clamped between dazeMin and dazeMax as the restore time,
                // so a pool of 0 gives 2 seconds and 15 gives 10.
                if (_stamina <= 0)
                {
                    dazed = true;
                    _stamina = 0;

                    float pool = Mathf.Clamp(dazedPool, dazeMin, dazeMax);
                    StartCoroutine("StamRestore", pool);

                    // Game is told of the daze with the same duration the restore uses.
                    game.Daze(myState, pool);
                }
            }
        }
    }

    public float StaminaPercentage
    {
        get
        {
            return (Stamina / MaxStamina);
        }
    }

    public float Attack
    {
        get
        {
            // Defaults 1 + 1 + 5 give 7, plus item attack.
            float p = (attackIncrementValue + attackPoints) + 5;
            return p + itemAttack;
        }
    }

    public float Slam
    {
        get
        {
            // Slam points count ten each: defaults 1 + 1 * 10 give 11, plus item slam.
            float s = slamIncrementValue + (slamPoints * 10);
            return s + itemSlam;
        }
    }

    public float Piercing
    {
        get
        {
            return skillPiercing;
        }
        set
        {
            // Negative skill values become 0, with no upper bound; the Percent getters divide by
            // 100.
            if (value < 0)
            {
                value = 0;
            }

            skillPiercing = value;
        }
    }

    public float PiercingPercent
    {
        get
        {
            return (Piercing / 100);
        }
    }

    public float CriticalHitChance
    {
        get
        {
            return skillCriticalHitChance;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            skillCriticalHitChance = value;
        }
    }

    public float CriticalHitChancePercent
    {
        get
        {
            return (CriticalHitChance / 100);
        }
    }

    public float CriticalHitDamage
    {
        get
        {
            return skillCriticalHitDamage;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            skillCriticalHitDamage = value;
        }
    }

    public float CriticalHitDamagePercent
    {
        get
        {
            return (CriticalHitDamage / 100);
        }
    }

    public float SlamTime
    {
        get
        {
            return skillSlamTime;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            skillSlamTime = value;
        }
    }

    public float SlamTimePercent
    {
        get
        {
            return (SlamTime / 100);
        }
    }

    public float SlamChance
    {
        get
        {
            return skillSlamChance;
        }
        set
        {
            if (value < 0)
            {
                value = 0;
            }

            skillSlamChance = value;
        }
    }

    public float SlamChancePercent
    {
        get
        {
            return (SlamChance / 100);
        }
    }

    public bool dazed;
    public bool restoringStamina;

    private SpriteProgressAnimator animator;
}

/// <summary>
/// Passed to TakeDamage; the constructor leaves blocking false, so callers set it for blocked hits.
/// </summary>
public struct StatsAction
{
    public Stats attackerStats;
    public bool blocking;

    public StatsAction(Stats stats)
    {
        attackerStats = stats;
        blocking = false;
    }
}
