/*
 * Drives the fight scene's end states through a GameHost, pressing buttons and swiping as a player
 * would, and checks both what the HUD shows and what ends up in the save store. Helpers chain:
 * Level loads a scene, presses Skip and calls PreFight; Fight rigs the enemy's AI and the player's
 * slam chance, then presses FIGHT; Win runs Fight, KnockOut and Results; Lose lets a punching
 * enemy finish a player left at 1 health. Saved reads the profile's stat points back through
 * Prop_SaveSystem, so assertions test the stored values rather than only the labels. Tests that
 * hook the static SmashSequence.PlayerSmash clear it again in finally.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The fight scene, part 2: knock-outs and the slam, the results screen and what it saves, the next
/// fight, retry, game over, pause and quit, the backpack's health packs, collectables and the mini
/// slam, played through the host as a user would.
public class FightResultsTests
{
	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	Game game;

	public FightResultsTests()
	{
		// Each test instance gets its own randomly named prefs file, so keys saved by one test are
		// not read by another.
		host = new GameHost(log, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
	}

	#region Helpers
	Player Player { get { return game.player; } }
	Enemy Foe { get { return game.enemy; } }
	PauseMenu Menu { get { return game.hud.pauseMenu; } }
	static DataToBeSaved Saved
	{
		// The load is asserted, so a test fails here if nothing was saved under "StatPoints_" plus
		// the profile ID, instead of going on with default values.
		get { DataToBeSaved d; Assert.True(Prop_SaveSystem.loadData(out d, "StatPoints_" + Profile.ID)); return d; }
	}

	/// The level loaded, the fly-through skipped: pre-fight.
	void Level(string scene = "Level_0")
	{
		host.Load(scene);
		host.Wait(2f);
		game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		// Skip ends the fly-through; PreFight then waits for the FIGHT button.
		Assert.True(host.Press("Skip"));
		PreFight();
	}

	void PreFight()
	{
		// Both the menu state and the button's active-in-hierarchy flag must hold, for up to 8 s.
		// The extra half second lets the button's recognizer start taking touches before the next
		// press.
		Assert.True(Until(() => Menu.State == MenuState.PreFight && game.preFightButton.gameObject.activeInHierarchy, 8f));
		host.Wait(0.5f);
	}

	/// FIGHT pressed; the enemy stands (or punches every half second), the player's slam chance as given.
	void Fight(float slamChance = 0f, bool punching = false)
	{
		Stats ai = Foe.myStats;
		// Either always punching or never attacking, with every defence at 0 and no-defence at
		// 100, so the outcome depends only on the player's input.
		ai.ai_PunchPercentage = punching ? 100f : 0f;
		ai.ai_KickPercentage = ai.ai_HeadbuttPercentage = 0f;
		ai.ai_NoAttackPercentage = punching ? 0f : 100f;
		ai.ai_BlockPercentage = ai.ai_DodgePercentage = ai.ai_ParryPercentage = 0f;
		ai.ai_NoDefensePercentage = 100f;
		// Equal minimum and maximum timers fix the gap between enemy attacks at 0.5 s.
		ai.MinAttackTimer = ai.MaxAttackTimer = 0.5f;
		// A slam chance of 0 sends a knock-out straight to the results; 100 forces the tap-circle
		// slam.
		Player.myStats.SlamChance = slamChance;
		Assert.True(host.Press("Fight"));
		Assert.True(Until(() => Foe.activated));
	}

	void Punch()
	{
		// A 300-pixel leftward swipe across the screen's middle, from x 662 to x 362, over 0.1 s.
		host.Swipe(new Vector2(662, 384), new Vector2(362, 384), 0.1f);
	}

	/// The enemy at its last point of health takes a punch.
	void KnockOut()
	{
		// With 1 health left, a single punch is enough whatever the player's attack.
		Foe.myStats.Health = 1f;
		Punch();
		Assert.True(Until(() => Foe.myStats.Health <= 0f));
	}

	/// Knocked out without a slam, to the results screen.
	void Win(float slamChance = 0f)
	{
		Fight(slamChance);
		KnockOut();
		Results();
	}

	/// A button pressed once it has been shown (a recognizer switched on takes touches from the next frame on).
	void Press(string name)
	{
		host.Wait(0.5f);
		Assert.True(host.Press(name));
	}

	/// The results screen slid in.
	void Results()
	{
		Assert.True(Until(() => Menu.resultsSuccess.activeInHierarchy, 8f));
		host.Wait(1f);
	}

	/// The enemy's punch finishes the player; the defeat's results screen.
	void Lose()
	{
		Fight(0f, true);
		// This is set after FIGHT, with the enemy punching every half second, so the next punch
		// that lands ends the fight.
		Player.myStats.Health = 1f;
		Assert.True(Until(() => Player.myState.GetCombatState() == CombatState.Death));
		Results();
	}

	bool Until(Func<bool> condition, float seconds = 5f)
	{
		// Checks the condition before each frame and once more after the last one, so a condition
		// met on the final frame still counts. For example, 5 s at a 1/40 s frame time gives 200
		// frames.
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			if (condition()) return true;
			host.Frames(1);
		}
		return condition();
	}
	#endregion

	#region Knock-out and slam
	[Fact]
	public void AKnockOutWithAllThreeCirclesTappedSmashesAndShowsTheVictory()
	{
		int smashes = 0;
		// Counts the smash event; finally sets it back to null so later tests do not count into
		// this counter.
		SmashSequence.PlayerSmash = () => smashes++;
		try
		{
			Level();
			Fight(100f);
			float xp = Foe.myStats.experiencePoints;
			KnockOut();
			// Three circles with enabled colliders mean the slam is ready to be tapped.
			Assert.True(Until(() => (UnityEngine.Object.FindObjectsOfType(typeof(TapCircle)) as TapCircle[]).Count(c => c.GetComponent<Collider>().enabled) == 3));
			// Three presses, one for each circle.
			for (int i = 0; i < 3; i++) Assert.True(host.Press("Tap Circle"));
			Assert.Equal(1, smashes);
			Assert.Equal(CombatState.None, Foe.myState.GetCombatState());
			Assert.True(Until(() => Menu.resultsSuccess.activeInHierarchy, 8f));
			Assert.Equal("VICTORY!", Menu.resultsText.Text);
			Assert.True(Menu.nextButton.activeSelf);
			Assert.False(Menu.menuButton.activeSelf);
			Assert.False(Menu.restartButton.activeSelf);
			// The results screen leaves time stopped.
			Assert.Equal(0f, Time.timeScale);
			// The slam's bonus: a tenth of the enemy's XP on top of the health bonus.
			Assert.Equal(xp + Mathf.RoundToInt(10f * Player.myStats.HealthPercentage + xp * 0.1f), Saved.xp);
		}
		finally { SmashSequence.PlayerSmash = null; }
	}

	[Fact]
	public void AMissedSlamEndsInTheUppercutAndTheEnemysDeath()
	{
		int smashes = 0;
		SmashSequence.PlayerSmash = () => smashes++;
		try
		{
			Level();
			Fight(100f);
			KnockOut();
			// Until retries the press until one circle is hit. Only one is tapped, so the slam
			// runs out, and the uppercut follows within SlamTime plus a second.
			Assert.True(Until(() => host.Press("Tap Circle")));
			Assert.True(Until(() => Player.myState.GetCombatState() == CombatState.Uppercutting, Player.myStats.SlamTime + 1f));
			Assert.True(Until(() => Foe.myState.GetCombatState() == CombatState.Death));
			Assert.Equal(0, smashes);
			Assert.True(Until(() => Menu.resultsSuccess.activeInHierarchy, 8f));
		}
		finally { SmashSequence.PlayerSmash = null; }
	}
	#endregion

	#region Results and saves
	[Fact]
	public void TheResultsCountTheXPLevelByLevelThenTheCoinsThenEachWornItemsXP()
	{
		// A profile at level 0 with 100 XP and 50 coins; its tee already at its item's threshold.
		Prop_SaveSystem.saveData(new DataToBeSaved { xp = 100f, coins = 50f }, "StatPoints_" + Profile.ID);
		// The item experience is written as a string and saved before the level loads, so the
		// results start from the tee's threshold.
		InventoryExtension.Load();
		InventoryExtension.experience["Chest_Tee_White"] = "1500";
		InventoryExtension.SaveItemExperience();
		Level();
		Fight();
		// Enemy XP of 500 is enough to carry the profile through three levels.
		Foe.myStats.experiencePoints = 500;
		KnockOut();
		Assert.True(Until(() => Menu.resultsSuccess.activeInHierarchy, 8f));
		System.Collections.Generic.List<string> levels = new System.Collections.Generic.List<string>();
		string xpWhenCoinsCount = null;
		// Records each new level label over 10 s of frames. It also keeps the XP text from the
		// first frame that shows "Level 3" while the coins have moved off 50, which is when the
		// coin count has begun.
		for (int i = 0; i < 10 / Engine.FrameTime; i++)
		{
			if (levels.LastOrDefault() != Menu.characterGroup.label.Text) levels.Add(Menu.characterGroup.label.Text);
			if (xpWhenCoinsCount == null && Menu.characterGroup.label.Text == "Level 3" && Menu.Currency.Text != "50") xpWhenCoinsCount = Menu.characterGroup.progressText.Text;
			host.Frames(1);
		}
		// 100 + 500 + the full-health bonus of 10 passes 106, 274 and 554: three levels, two points each.
		Assert.Equal(new[] { "Level 0", "Level 1", "Level 2", "Level 3" }, levels);
		// 610 XP minus the 554 reached for level 3 leaves 56 toward the next level's 392.
		Assert.Equal("XP 56/392", xpWhenCoinsCount);
		// 50 saved coins plus the enemy's 500.
		Assert.Equal("550", Menu.Currency.Text);
		DataToBeSaved saved = Saved;
		Assert.Equal(3, saved.level);
		// 100 saved, plus 500 from the enemy, plus the 10 health bonus.
		Assert.Equal(610f, saved.xp);
		Assert.Equal(550f, saved.coins);
		// The tee passes its threshold: one more point, and it shows MAXED; the fists count up.
		Assert.Equal(7, saved.StatsPoints);
		Assert.Equal("XP MAXED", Menu.chestGroup.progressText.Text);
		Assert.Equal("XP 500/1500", Menu.weaponGroup.progressText.Text);
		InventoryExperienceSaveData items;
		Assert.True(Prop_SaveSystem.loadData(out items, "InventoryExperience_" + Profile.ID));
		// The tee's 1500 plus the fight's 500, saved as the string "2000".
		Assert.Contains("\"Chest_Tee_White\":\"2000\"", items.experience);
		Assert.Contains("Chest_Tee_White", items.maxed);
		// The short-sleeve hands did not reach their threshold, so they are not listed as maxed.
		Assert.DoesNotContain("Hands_ShortSleeve_Caucasian_Bare", items.maxed);
	}

	[Fact]
	public void LosingPlaysTheDeathShowsTheDefeatAndSavesHalfTheXP()
	{
		Level();
		// Read before the fight, because the results use the enemy's XP.
		float xp = Foe.myStats.experiencePoints;
		Lose();
		Assert.Equal("DEFEAT!", Menu.resultsText.Text);
		Assert.False(Menu.nextButton.activeSelf);
		Assert.True(Menu.menuButton.activeSelf);
		Assert.True(Menu.restartButton.activeSelf);
		// Half the enemy's XP as coins; the health bonus (none, or less, at zero health) on the XP.
		Assert.Equal(xp / 2f, Saved.coins);
		Assert.Equal(xp / 2f + Mathf.RoundToInt(10f * Player.myStats.HealthPercentage), Saved.xp);
	}

	[Fact]
	public void RetryRestartsTheSameFightWithFullHealthAfterADefeat()
	{
		Level();
		GameObject enemy = Foe.myStats.gameObject;
		Lose();
		// Retry reuses the same enemy object on rig 0 at its spawn point, refills both health bars
		// and restarts time. The final Fight checks that the fight can start again.
		Assert.True(host.Press("Retry"));
		PreFight();
		Assert.Equal(1f, Time.timeScale);
		Assert.Same(enemy, Foe.myStats.gameObject);
		Assert.Equal(Foe.spawnPoints[game.GetCurrentRig()].position, Foe.transform.position);
		Assert.Equal(0, game.GetCurrentRig());
		Assert.Equal(Player.myStats.MaxHealth, Player.myStats.Health);
		Assert.Equal(Foe.myStats.MaxHealth, Foe.myStats.Health);
		Fight();
	}

	[Fact]
	public void RetryAfterQuittingTakesTheLastSavedHealth()
	{
		// Health is saved as a string. After a quit, retry restores this 60 rather than the 30
		// held at the quit or the maximum.
		PlayerPrefs.SetString("GameSave_Health_" + Profile.ID, "60");
		Level();
		Fight();
		Player.myStats.Health = 30f;
		// Quitting runs pause, then Quit, then accepting the alert.
		Press("Pause_Button");
		Press("Quit");
		Press("Accept Button");
		Results();
		Assert.True(host.Press("Retry"));
		PreFight();
		Assert.Equal(60f, Player.myStats.Health);
		Assert.Equal(Foe.myStats.MaxHealth, Foe.myStats.Health);
	}

	[Fact]
	public void NextStartsTheLevelsNextFightAtTheNextRigWithTheHealthKept()
	{
		Level();
		Fight();
		// Set before the knock-out so the check after Next can tell kept health from refilled
		// health.
		Player.myStats.Health = 100f;
		KnockOut();
		Results();
		Assert.True(host.Press("Next"));
		PreFight();
		GameLoader loader = (GameLoader)Resources.Load("LevelLoaders/GameLoader_Level0_Fight1", typeof(GameLoader));
		// The enemy comes from the loader's second entry; Instantiate adds "(Clone)" to the name.
		Assert.Equal(loader.gameLoaderItems[1].Enemy.name + "(Clone)", Foe.myStats.name);
		Assert.Equal(loader.gameLoaderItems[1].Fight, game.GetCurrentRig());
		Assert.True(game.rigs[1].gameObject.activeSelf);
		Assert.False(game.rigs[0].gameObject.activeSelf);
		Assert.Equal(Foe.spawnPoints[1].position, Foe.transform.position);
		Assert.Equal(100f, Player.myStats.Health);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheLastFightUnlocksTheNextLevelAndMenuGoesBackToTheMap()
	{
		// Level_0 reads these keys to know its fight list and the level that the last win unlocks.
		PlayerPrefs.SetString("CurrentGameLevel", "GameLoader_Level0_Fight1");
		PlayerPrefs.SetString("NextGameLevel", "GameLoader_Level1_Fight1");
		Level();
		for (int fight = 0; fight < 3; fight++)
		{
			Win();
			// Next is pressed after the first two wins only; after the third, only Menu and Retry
			// are offered.
			if (fight < 2) { Assert.True(host.Press("Next")); PreFight(); }
		}
		Assert.True(Menu.menuButton.activeSelf);
		Assert.True(Menu.restartButton.activeSelf);
		Assert.False(Menu.nextButton.activeSelf);
		// The unlocked level is recorded with the value 1.
		Assert.Equal(1, LevelsBeatenSystem.LevelsBeaten["GameLoader_Level1_Fight1"]);
		Assert.True(host.Press("Menu"));
		// Menu goes to the map by naming "Intro" as the next level and passing through
		// Blank_Loader.
		Assert.Equal("Intro", PlayerPrefs.GetString("Next_Level"));
		Assert.True(Until(() => Application.loadedLevelName == "Blank_Loader", 5f));
		Assert.True(Until(() => Application.loadedLevelName == "Intro", 5f));
		// Re-reading the store shows the unlock was saved, not only held in memory.
		LevelsBeatenSystem.Init();
		Assert.Equal(1, LevelsBeatenSystem.LevelsBeaten["GameLoader_Level1_Fight1"]);
	}

	[Fact]
	public void TheLastLevelsLastFightIsSavedAsBeaten()
	{
		// As the map's last level sets them: no next level.
		PlayerPrefs.SetString("GameLevelInfo", "GameLoader_Level5_Fight3");
		PlayerPrefs.SetString("CurrentGameLevel", "GameLoader_Level5_Fight3");
		// The string "null" stands for no next level here.
		PlayerPrefs.SetString("NextGameLevel", "null");
		Level("Level_5");
		for (int fight = 0; fight < 3; fight++)
		{
			Win();
			if (fight < 2) { Assert.True(host.Press("Next")); PreFight(); }
		}
		// Re-reading the store after the third win shows that the current level itself was
		// recorded as beaten.
		LevelsBeatenSystem.Init();
		Assert.True(LevelsBeatenSystem.LevelsBeaten.ContainsKey("GameLoader_Level5_Fight3"));
	}
	[Fact]
	public void RestartInThePauseMenuLoadsTheLevelAgainThroughTheBlankLoader()
	{
		Level("Level_2");
		Fight();
		Press("Pause_Button");
		Press("Restart");
		// Restart names the current scene as the next level, restarts time, and reloads through
		// Blank_Loader.
		Assert.Equal("Level_2", PlayerPrefs.GetString("Next_Level"));
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Until(() => Application.loadedLevelName == "Blank_Loader", 5f));
		Assert.True(Until(() => Application.loadedLevelName == "Level_2", 5f));
	}
	#endregion

	#region Pause, quit, backpack
	[Fact]
	public void ThePauseButtonStopsTimeAndResumeStartsItAgain()
	{
		Level();
		Fight();
		Assert.True(Until(() => Menu.State == MenuState.Game));
		Press("Pause_Button");
		// Pausing stops time at once and deactivates the enemy; resuming must restore both.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Foe.activated);
		Assert.True(Until(() => Menu.State == MenuState.Pause));
		Press("Resume");
		Assert.True(Until(() => Time.timeScale == 1f && Menu.State == MenuState.Game));
		Assert.True(Foe.activated);
	}

	[Fact]
	public void GoingToTheBackgroundPausesTheFightAtOnce()
	{
		Level();
		Fight();
		// The pause happens in the same step as the background command, with no frames run in
		// between.
		host.Command("background");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(MenuState.Pause, Menu.State);
		Assert.True(Menu.pauseDropDownContent.activeInHierarchy);
		host.Command("foreground");
		// Coming back to the foreground does not restart time; only Resume does.
		Assert.Equal(0f, Time.timeScale);
		Press("Resume");
		Assert.True(Until(() => Time.timeScale == 1f && Foe.activated));
	}

	[Fact]
	public void QuitAsksAndShowsTheResults()
	{
		Level();
		Fight();
		Press("Pause_Button");
		Assert.True(Until(() => Menu.State == MenuState.Pause));
		Press("Quit");
		host.Wait(0.5f);
		Assert.Equal("END FIGHT", (UnityEngine.Object.FindObjectOfType(typeof(AlertWindowManager)) as AlertWindowManager).alertWindow.title.Text);
		// The results stay hidden until the alert is accepted.
		Assert.False(Menu.showingResults);
		Assert.True(host.Press("Accept Button"));
		Results();
		Assert.True(Menu.showingResults);
		// A quit shows no VICTORY or DEFEAT text, and offers Menu and Retry.
		Assert.False(Menu.resultsText.gameObject.activeSelf);
		Assert.True(Menu.menuButton.activeSelf);
		Assert.True(Menu.restartButton.activeSelf);
	}

	[Fact]
	public void TheBackpacksHealthPackHealsBelowFullAndUsesOneUpFromTheSave()
	{
		InventoryExtension.Load();
		// Two large health packs are put in the saved supplies before the level reads them.
		InventoryExtension.SetSuppliesItem("Consumable_LHP", 2);
		Level();
		Fight();
		Stats stats = Player.myStats;
		stats.Health = stats.MaxHealth / 2f;
		Press("Pause_Button");
		Assert.True(Until(() => Menu.State == MenuState.Pause));
		Press("Pie");
		Assert.True(Menu.pieWindow.activeInHierarchy);
		// The first backpack slot holds the health pack.
		Press("Slot_0");
		// 300 more would pass full: full, and one pack fewer.
		Assert.Equal(stats.MaxHealth, stats.Health);
		Assert.Equal("1", Menu.pieWindow.GetComponent<BackPack>().theItems[0].text.Text);
		// At full health the pack stays in the backpack.
		Press("Slot_0");
		Assert.Equal(stats.MaxHealth, stats.Health);
		// Clearing the in-memory groups and loading again checks that the pack count was saved,
		// not just changed in memory.
		InventoryExtension.inventoryGroups.Clear();
		InventoryExtension.inventoryPrefabReference.Clear();
		InventoryExtension.Load();
		Assert.Equal(1, InventoryExtension.GetSuppliesItem("Consumable_LHP"));
	}
	#endregion

	#region Collectables, mini slam
	[Fact]
	public void ACoinCollectableAddsItsCoinsAndDoesNotComeBack()
	{
		Level();
		Assert.True(host.Press("Coins Collectable"));
		// The prefs start empty here, so the saved coins are exactly the collectable's 500.
		Assert.Equal(500f, Saved.coins);
		host.Wait(1f);
		Assert.Null(GameObject.Find("Coins Collectable"));
		Level();
		// Loading the level again does not respawn the collected coins, while the uncollected note
		// is still placed.
		Assert.Null(GameHost.Find("Coins Collectable"));
		Assert.NotNull(GameHost.Find("Note Collectable"));
	}

	[Fact]
	public void ANoteCollectableShowsItsNote()
	{
		// Coins saved first show that picking up a note leaves them unchanged.
		Prop_SaveSystem.saveData(new DataToBeSaved { coins = 700f }, "StatPoints_" + Profile.ID);
		Level();
		Assert.True(host.Press("Note Collectable"));
		Assert.Equal(700f, Saved.coins);
		host.Wait(0.5f);
		Assert.True(GameHost.Find("Note Card").activeInHierarchy);
		Assert.Equal("NoteBase_1", GameHost.Find("Note Card").GetComponent<Renderer>().sharedMaterial.name);
		Assert.True(host.Press("Cancel Button"));
		host.Wait(0.5f);
		Assert.Null(GameObject.Find("Note Card"));
	}

	[Fact]
	public void TheMiniSlamAtARoundChangeTakesTheSlamsDamage()
	{
		Level();
		Fight(100f);
		Stats foe = Foe.myStats;
		// At 67% health one punch crosses the two-thirds round band, which starts the mini slam
		// with two circles.
		foe.Health = foe.MaxHealth * 0.67f;
		Punch();
		Assert.True(Until(() => (UnityEngine.Object.FindObjectsOfType(typeof(TapCircle)) as TapCircle[]).Count(c => c.GetComponent<Collider>().enabled) == 2));
		float health = foe.Health;
		Assert.True(host.Press("Tap Circle"));
		Assert.True(host.Press("Tap Circle"));
		// The two taps take off exactly the player's Slam value.
		Assert.Equal(health - Player.myStats.Slam, foe.Health);
		Assert.Equal(Player.myState.GetComponent<Animator>().GetInteger("Mini_Slam_Type"), Foe.myState.GetComponent<Animator>().GetInteger("Mini_Slam_Type"));
		// The enemy is activated again once the mini slam ends, within 12 s.
		Assert.True(Until(() => Foe.activated, 12f));
	}
	#endregion
}
