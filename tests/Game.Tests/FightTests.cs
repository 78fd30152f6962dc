/*
 * Drives a level's fight through a GameHost, taking it from level setup and the fly-through to
 * pre-fight, the FIGHT button and combat, with input given as taps and screen swipes. The
 * constructor routes the enemy's static punch, kick and daze hooks into counters, and Dispose
 * clears them. NextEnemyAttack waits on those counters so that dodges and parries can be timed
 * against a blow that has just started. The helpers build on each other: PreFight calls Level for
 * Level_0 and presses Skip, and Fight calls PreFight, rigs the enemy's AI percentages and presses
 * FIGHT. Some tests set stats directly and call TakeDamage, so that band crossings and critical
 * hits can be checked exactly without swipe timing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The fight scene, part 1: a level's fight list, the fly-through, pre-fight, the fight button, the
/// player's attacks, dodges and parries, the enemy's AI, stamina and daze, and round changes, played
/// through the host as a user would.
public class FightTests : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	Game game;
	int punches, kicks, dazes;

	public FightTests()
	{
		// A prefs file path unique to each test instance, so saves from one test are not read by
		// another.
		host = new GameHost(log, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		// These are static hooks; xUnit calls Dispose after each test, which detaches them from
		// this instance's counters.
		Enemy.EnemyPunch = () => punches++;
		Enemy.EnemyKick = () => kicks++;
		Enemy.EnemyDaze = () => dazes++;
	}

	public void Dispose()
	{
		Enemy.EnemyPunch = Enemy.EnemyKick = Enemy.EnemyDaze = null;
	}

	#region Helpers
	Player Player { get { return game.player; } }
	Enemy Foe { get { return game.enemy; } }
	PauseMenu Menu { get { return game.hud.pauseMenu; } }

	/// The level loaded and its fly-through playing.
	void Level(string scene = "Level_0")
	{
		host.Load(scene);
		// The scene gets 2 s of frames before Game is looked up.
		host.Wait(2f);
		game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
	}

	/// Skip pressed: the pre-fight with its FIGHT button.
	void PreFight()
	{
		Level();
		Assert.True(host.Press("Skip"));
		// Two seconds for the pre-fight to come up after the skip.
		host.Wait(2f);
	}

	/// FIGHT pressed and the camera at the rig; the enemy's AI as given (percentages; none: it only
	/// stands), attacking every 3 s.
	void Fight(float punch = 0f, float kick = 0f, float defence = 0f)
	{
		PreFight();
		Stats ai = Foe.myStats;
		ai.ai_PunchPercentage = punch; ai.ai_KickPercentage = kick; ai.ai_HeadbuttPercentage = 0f;
		// With no attack chances, no-attack takes 100 so the enemy only stands. For example, punch
		// 100 gives no-attack 0.
		ai.ai_NoAttackPercentage = punch + kick > 0f ? 0f : 100f;
		// The single defence value goes to block, dodge and parry alike, while no-defence stays at
		// 100.
		ai.ai_BlockPercentage = ai.ai_DodgePercentage = ai.ai_ParryPercentage = defence;
		ai.ai_NoDefensePercentage = 100f;
		// Equal timers make the enemy attack every 3 s.
		ai.MaxAttackTimer = 3f;
		ai.MinAttackTimer = 3f;
		Assert.True(host.Press("Fight"));
		// Two and a half seconds for the camera to reach the rig.
		host.Wait(2.5f);
	}

	void Swipe(string direction)
	{
		Vector2 c = new Vector2(512, 384);
		// Any direction other than left, right or up is taken as down.
		Vector2 d = direction == "left" ? -Vector2.right : direction == "right" ? Vector2.right : direction == "up" ? Vector2.up : -Vector2.up;
		// A 300-pixel swipe through the screen's centre; for example, "left" runs from (662, 384)
		// to (362, 384).
		host.Swipe(c - d * 150f, c + d * 150f, 0.1f);
	}

	/// Runs frames until the condition holds (at most the given seconds); whether it did.
	bool Until(Func<bool> condition, float seconds = 5f)
	{
		// Checks before each frame and once more after the last, so for example 5 s at a 1/40 s
		// frame time runs at most 200 frames.
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			if (condition()) return true;
			host.Frames(1);
		}
		return condition();
	}

	/// Frames until the enemy's attack starts (its event), plus the one the handler ran in.
	void NextEnemyAttack()
	{
		// Punches and kicks are counted together, so either kind of attack ends the wait.
		int before = punches + kicks;
		Assert.True(Until(() => punches + kicks > before));
	}
	#endregion

	#region Level start, fly-through, pre-fight, fight button
	[Fact]
	public void ALevelPlacesTheFirstFightOfTheLoaderNamedByGameLevelInfo()
	{
		Level();
		GameLoader loader = (GameLoader)Resources.Load("LevelLoaders/GameLoader_Level0_Fight1", typeof(GameLoader));
		// The enemy comes from the loader's first entry ("(Clone)" is added by Instantiate), and
		// it stands at the spawn point whose index is that entry's Fight.
		Assert.Equal(loader.gameLoaderItems[0].Enemy.name + "(Clone)", Foe.myStats.name);
		Assert.Equal(Foe.spawnPoints[loader.gameLoaderItems[0].Fight].position, Foe.transform.position);
		Assert.Same(Foe.myStats, Foe.myState.myStats);
		Assert.False(Foe.activated);

		// GameLevelInfo picks which loader a level reads, and the enemy's level is copied from
		// that entry's prefab.
		PlayerPrefs.SetString("GameLevelInfo", "GameLoader_Level3_Fight1");
		Level("Level_3");
		loader = (GameLoader)Resources.Load("LevelLoaders/GameLoader_Level3_Fight1", typeof(GameLoader));
		Assert.Equal(loader.gameLoaderItems[0].Enemy.name + "(Clone)", Foe.myStats.name);
		Assert.Equal(loader.gameLoaderItems[0].Enemy.GetComponent<Stats>().level, Foe.myStats.level);
	}

	[Fact]
	public void TheFirstFightsRigIsTheOneSwitchedOn()
	{
		host.Load("Level_0");
		// A level whose first fight is at its second rig.
		GameLoader loader = (GameLoader)Resources.Load("LevelLoaders/GameLoader_Level0_Fight1", typeof(GameLoader));
		loader.gameLoaderItems[0].Fight = 1;
		loader.gameLoaderItems[1].Fight = 0;
		host.Wait(2f);
		game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		Assert.True(game.rigs[1].gameObject.activeSelf);
		Assert.False(game.rigs[0].gameObject.activeSelf);
	}

	[Fact]
	public void ThePlayerWearsAndHoldsTheSavedGear()
	{
		// The equipped gear is saved before the level loads, so the player is dressed from it.
		Prop_SaveSystem.saveData(new EquippedInventoryData { weapon = "Weapon_Bat_Wood", chest = "Chest_Hoodie_Grey", pants = "Pants_Cargo_Green", shoes = "Shoes_Sneakers_White" }, "EquippedInventoryItems_" + Profile.ID);
		Level();
		Assert.True(Player.myLoader.hasWeapon);
		// Enumerating the weapon slot's transform gives its children; exactly one weapon object
		// must be there.
		Assert.Equal("Bat_Wood(Clone)", Assert.Single(Player.myLoader.weaponSlot.Cast<Transform>()).name);
		// Exactly one chest renderer is active, and it shows the hoodie's mesh.
		Assert.Equal("Chest_Hoodie_Grey", Assert.Single(Player.myLoader.chestSlots, r => r.gameObject.activeSelf).sharedMesh.name);

		// Dressed a second time (as an enemy model with a ModelLoaderIdentifier is): the belt stays on the hips, one weapon in hand.
		Player.myLoader.LoadAllParts();
		host.Frames(1);
		Assert.Equal("Hips", Player.myLoader.transform.Find("Scale/Root/Hips/Belt1").parent.name);
		Assert.Equal("Bat_Wood(Clone)", Assert.Single(Player.myLoader.weaponSlot.Cast<Transform>()).name);
	}

	[Fact]
	public void SkippingTheFlyThroughStartsThePreFightOnce()
	{
		int preFights = 0;
		// Counts pre-fight starts; finally clears the hook.
		Game.GamePreFight = () => preFights++;
		try
		{
			Level();
			Assert.True(game.cineCam.GetComponent<Camera>().enabled);
			Assert.Equal(MenuState.FlyThrough, Menu.State);
			Assert.True(host.Press("Skip"));
			Assert.True(Until(() => Menu.State == MenuState.PreFight));
			Assert.Equal(1, preFights);
			Assert.False(game.cineCam.GetComponent<Camera>().enabled);
			Assert.True(game.userCam.GetComponent<Camera>().enabled);
			Assert.True(game.preFightButton.gameObject.activeInHierarchy);

			// A second skip, or the fly-through's own end, starts nothing more.
			game.cineCam.EndEarly();
			host.Wait(8f);
			Assert.Equal(1, preFights);
		}
		finally { Game.GamePreFight = null; }
	}

	[Fact]
	public void AFlyThroughLeftToItsEndStartsThePreFight()
	{
		Level();
		// Five seconds in, the fly-through still plays; it must then reach the pre-fight within 5
		// more seconds.
		host.Wait(5f);
		Assert.Equal(MenuState.FlyThrough, Menu.State);
		Assert.True(Until(() => Menu.State == MenuState.PreFight, 5f));
		Assert.Contains("Fly-through ends", log.ToString());
	}

	[Fact]
	public void PreFightPansTheCameraWhileTheEnemyTaunts()
	{
		PreFight();
		int pans = 0;
		// Counts camera pans; finally clears the hook.
		UserCamera.PannedCamera = () => pans++;
		try
		{
			Quaternion before = game.userCam.transform.rotation;
			float health = Foe.myStats.Health;
			Swipe("left");
			Assert.True(pans > 0);
			Assert.NotEqual(before, game.userCam.transform.rotation);
			// A swipe during the pre-fight pans the camera but is not an attack.
			Assert.Equal(health, Foe.myStats.Health);
		}
		finally { UserCamera.PannedCamera = null; }

		Animator animator = Foe.myState.GetComponent<Animator>();
		// The animator's second layer is fully weighted while the enemy taunts and is not yet
		// active.
		Assert.Equal(1f, animator.GetLayerWeight(1));
		Assert.True(Until(() => animator.GetBool("Taunt"), 5f));
		Assert.False(Foe.activated);
	}

	[Fact]
	public void TheFightButtonStartsTheFight()
	{
		Fight();
		Assert.True(Foe.activated);
		Assert.Equal(MenuState.Game, Menu.State);
		// The user camera moves to rig 0's first camera.
		Assert.Equal(game.rigs[0].cameras[0].transform.position, game.userCam.transform.position);
		Assert.False(game.preFightButton.gameObject.activeInHierarchy);
	}
	#endregion

	#region Attacks, dodges, parries
	[Fact]
	public void EachBlowOfAComboLandsOnTheEnemyAtItsApex()
	{
		Fight();
		Stats foe = Foe.myStats;
		float full = foe.Health;
		int apexHits = 0;
		// Left then right opens the first combo.
		Swipe("left");
		Swipe("right");
		Assert.Equal(CombatState.Combo_1_Phase_1, Player.myState.GetCombatState());
		// Over 120 frames, counts the frames where the enemy's health dropped while the player's
		// attack was at its apex.
		for (int i = 0; i < 120; i++)
		{
			float before = foe.Health;
			host.Frames(1);
			if (foe.Health < before && Player.myState.GetAttackState() == AttackState.Apex) apexHits++;
		}
		Assert.Equal(2, apexHits);
		// Two blows, each taking the player's Attack value.
		Assert.Equal(full - 2 * Player.myStats.Attack, foe.Health);
		// Health bar 1 shows the enemy's health.
		Assert.Equal(foe.HealthPercentage, game.hud.healthBars[1].SliderValue, 3);
	}

	[Fact]
	public void ABrokenComboLandsOnlyItsFirstBlow()
	{
		Fight();
		float full = Foe.myStats.Health;
		// Up followed by up breaks the combo, so only one blow lands.
		Swipe("up");
		Swipe("up");
		host.Wait(3f);
		Assert.Equal(full - Player.myStats.Attack, Foe.myStats.Health);

		// Down then up is the kick-uppercut chain: both land.
		Swipe("down");
		Swipe("up");
		host.Wait(3f);
		// The one earlier blow plus the two of the chain makes three times Attack.
		Assert.Equal(full - 3 * Player.myStats.Attack, Foe.myStats.Health);
	}

	[Fact]
	public void TheEnemyAttacksOnItsOwnAndItsBlowsLowerThePlayersBar()
	{
		Fight(punch: 100f);
		float full = Player.myStats.Health;
		NextEnemyAttack();
		// The attack counter rose, so the enemy is now mid-blow.
		Assert.True(Foe.attacking);
		host.Wait(1f);
		Assert.Equal(full - Foe.myStats.Attack, Player.myStats.Health);
		Assert.Equal(Player.myStats.HealthPercentage, game.hud.healthBars[0].SliderValue, 3);
		Assert.Contains("blow lands", log.ToString());
	}

	[Fact]
	public void ATapInTheBlowsWindUpDodgesIt()
	{
		Fight(punch: 100f);
		float health = Player.myStats.Health, stamina = Foe.myStats.Stamina;
		NextEnemyAttack();
		// A tap at the screen's centre during the wind-up dodges the blow.
		host.Tap(512, 384);
		host.Wait(1f);
		Assert.Equal(health, Player.myStats.Health);
		// A dodge costs the enemy 20 stamina and adds 1 to its daze pool.
		Assert.Equal(stamina - 20f, Foe.myStats.Stamina);
		Assert.Equal(1f, Foe.myStats.dazedPool);
	}

	[Fact]
	public void ATapAfterTheBlowsApexIsTooLate()
	{
		Fight(punch: 100f);
		float health = Player.myStats.Health;
		NextEnemyAttack();
		// Half a second passes the blow's apex, so the tap comes too late.
		host.Wait(0.5f);
		host.Tap(512, 384);
		host.Wait(1f);
		Assert.Equal(health - Foe.myStats.Attack, Player.myStats.Health);
	}

	[Fact]
	public void ASwipeTowardThePunchParriesIt()
	{
		Fight(punch: 100f);
		float health = Player.myStats.Health, stamina = Foe.myStats.Stamina;
		NextEnemyAttack();
		// GetOutgoingAttack true means the punch comes from the right, so the swipe goes right to
		// meet it.
		Swipe(Foe.GetOutgoingAttack() ? "right" : "left");
		Assert.True(Until(() => Foe.myState.GetCombatState() == CombatState.Parried, 0.5f));
		Assert.Equal(CombatState.Parrying, Player.myState.GetCombatState());
		host.Wait(1f);
		Assert.Equal(health, Player.myStats.Health);
		// A parry costs the enemy 50 stamina and adds 2 to its daze pool, more than a dodge.
		Assert.Equal(stamina - 50f, Foe.myStats.Stamina);
		Assert.Equal(2f, Foe.myStats.dazedPool);
	}

	[Fact]
	public void ABlowAfterAParryFromTheRightLandsAsLateAsTheFirst()
	{
		Fight(punch: 100f);
		// Counts the frames until the player's health changes, up to 100.
		Func<int> landing = () =>
		{
			float health = Player.myStats.Health;
			int frames = 0;
			while (Player.myStats.Health == health && frames++ < 100) host.Frames(1);
			return frames;
		};
		NextEnemyAttack();
		int first = landing();
		// The first punch from the right is parried. The side flag stays on after it: it must neither
		// hold back nor time the next blow.
		NextEnemyAttack();
		// Lets punches land until one comes from the right.
		while (!Foe.GetOutgoingAttack()) { landing(); NextEnemyAttack(); }
		Swipe("right");
		Assert.True(Foe.myState.GetComponent<Animator>().GetBool("Parried_Side_Right"));
		int before = punches;
		Assert.True(Until(() => punches > before, 15f));
		// The first blow after that parry must land after the same number of frames as the fight's
		// first blow.
		Assert.Equal(first, landing());
	}

	[Fact]
	public void AKickCannotBeParried()
	{
		Fight(kick: 100f);
		float health = Player.myStats.Health;
		NextEnemyAttack();
		Swipe(Foe.GetOutgoingAttack() ? "right" : "left");
		// A swipe toward a kick only gives a fake parry, so the kick still lands.
		Assert.Equal(CombatState.FakeParry, Player.myState.GetCombatState());
		host.Wait(1f);
		Assert.Equal(health - Foe.myStats.Attack, Player.myStats.Health);
	}

	[Fact]
	public void ASwipeAwayFromThePunchFailsTheParry()
	{
		Fight(punch: 100f);
		float health = Player.myStats.Health;
		NextEnemyAttack();
		// The swipe goes to the side opposite the punch.
		Swipe(Foe.GetOutgoingAttack() ? "left" : "right");
		host.Wait(1f);
		Assert.NotEqual(CombatState.Parried, Foe.myState.GetCombatState());
		Assert.Equal(health - Foe.myStats.Attack, Player.myStats.Health);
	}
	#endregion

	#region Stamina, daze, rounds
	[Fact]
	public void APlayerOutOfStaminaIsDazedForItsPoolAndTakesNoInput()
	{
		Fight();
		// Taps with no blow coming still spend stamina; up to ten taps, one second apart.
		for (int i = 0; i < 10 && !Player.GetDazed(); i++)
		{
			host.Tap(512, 384);
			host.Wait(1f);
		}
		Assert.True(Player.GetDazed());
		Assert.True(Player.myStats.dazed);
		float health = Foe.myStats.Health;
		Swipe("left");
		host.Wait(1f);
		// While dazed, a swipe deals no damage.
		Assert.Equal(health, Foe.myStats.Health);

		// The pool is empty: the daze lasts dazeMin, and the bar fills again over it.
		host.Wait(Player.myStats.dazeMin);
		Assert.False(Player.GetDazed());
		Assert.Equal(Player.myStats.MaxStamina, Player.myStats.Stamina);
		Swipe("left");
		host.Wait(1f);
		Assert.True(Foe.myStats.Health < health);
	}

	[Fact]
	public void AnEnemyOutOfStaminaIsDazedAndStopsAttacking()
	{
		Fight(punch: 100f);
		// Up to four parried punches, each taking 50 stamina, until the daze event fires.
		for (int i = 0; i < 4 && dazes == 0; i++)
		{
			NextEnemyAttack();
			Swipe(Foe.GetOutgoingAttack() ? "right" : "left");
			host.Wait(0.5f);
		}
		Assert.Equal(1, dazes);
		Assert.True(Foe.myStats.dazed);
		Assert.Equal(CombatState.Dazed, Foe.myState.GetCombatState());
		int attacks = punches;
		// Mathf.Clamp keeps 4 s within dazeMin and dazeMax, and the check comes half a second
		// before that ends. For example, with a dazeMax of 3 the wait is 2.5 s.
		host.Wait(Mathf.Clamp(4f, Foe.myStats.dazeMin, Foe.myStats.dazeMax) - 0.5f);
		Assert.Equal(attacks, punches);
		host.Wait(2f);
		Assert.False(Foe.myStats.dazed);
		Assert.True(punches > attacks);
	}

	[Fact]
	public void CrossingTwoThirdsOfHealthChangesRound()
	{
		Fight();
		Stats foe = Foe.myStats;
		// Stamina is spent first so the check after the round change shows it was refilled.
		foe.UseStamina(30f);
		while (foe.HealthPercentage > 0.7f)
		{
			Swipe("left");
			host.Wait(1f);
		}
		Assert.Equal(1, game.GetRound());
		// The combo takes the enemy across the two-thirds band.
		Swipe("left");
		Swipe("right");
		Assert.True(Until(() => game.GetRound() == 2, 3f));
		Assert.True(Until(() => Menu.State == MenuState.Cinematic, 1f));
		host.Wait(5f);
		Vector3 at = game.userCam.transform.position;
		// After the round change, the user camera stands at one of rig 0's later cameras, not the
		// first.
		int camera = Array.FindIndex(game.rigs[0].cameras, c => c.transform.position == at);
		Assert.True(camera > 0);
		Assert.Equal(foe.MaxStamina, foe.Stamina);
		Assert.True(Foe.activated);
	}

	[Fact]
	public void AHitIsReportedAsACritExactlyWhenItDealsTheCritsDamage()
	{
		Fight();
		Stats foe = Foe.myStats, player = Player.myStats;
		// A 50% crit chance gives both outcomes over eight hits.
		player.CriticalHitChance = 50f;
		player.CriticalHitDamage = 7f;
		for (int i = 0; i < 8; i++)
		{
			float before = foe.Health;
			bool crit = foe.TakeDamage(new StatsAction(player));
			// TakeDamage's result must match the damage dealt: Attack plus the 7 crit damage, or
			// Attack alone.
			Assert.Equal(crit ? player.Attack + 7f : player.Attack, before - foe.Health, 3);
		}
	}

	[Fact]
	public void SlowMotionSettlesAndALaterCallHasTheLastWord()
	{
		Fight();
		Animator mine = Player.myState.GetComponent<Animator>(), theirs = Foe.myState.GetComponent<Animator>();
		game.EnterSlowMo(true);
		host.Wait(1.5f);
		// After 1.5 s in slow motion, both animators run at 0.05 speed.
		Assert.Equal(0.05f, mine.speed);
		Assert.Equal(0.05f, theirs.speed);
		game.EnterSlowMo(false);
		host.Wait(1.5f);
		Assert.Equal(1f, mine.speed);

		// Back to full speed while the slow-down still runs.
		game.EnterSlowMo(true);
		host.Wait(0.5f);
		game.EnterSlowMo(false);
		host.Wait(1.5f);
		Assert.Equal(1f, mine.speed);
		Assert.Equal(1f, theirs.speed);
	}

	[Fact]
	public void RoundsChangeOnlyAsHealthCrossesTheBands()
	{
		Fight();
		Stats foe = Foe.myStats;
		StatsAction blow = new StatsAction(Player.myStats);
		// With no attack increment, every blow is the same size. Each loop stops when one more 5%
		// step would reach the band, and the next blow is asserted to cross it.
		Player.myStats.attackIncrementValue = 0f;
		Player.myStats.attackPoints = foe.MaxHealth * 0.05f - 5f;

		while (foe.HealthPercentage - 0.05f > 0.666f) foe.TakeDamage(blow);
		Assert.Equal(1, game.GetRound());
		foe.TakeDamage(blow);
		Assert.Equal(2, game.GetRound());
		host.Wait(5f);
		while (foe.HealthPercentage - 0.05f > 0.333f) foe.TakeDamage(blow);
		Assert.Equal(2, game.GetRound());
		foe.TakeDamage(blow);
		Assert.Equal(3, game.GetRound());
		host.Wait(5f);

		// The player's own bands count its rounds.
		Stats player = Player.myStats;
		StatsAction enemyBlow = new StatsAction(foe);
		while (player.HealthPercentage > 0.666f) player.TakeDamage(enemyBlow);
		Assert.Equal(2, game.GetPlayerRound());
	}
	#endregion
}
