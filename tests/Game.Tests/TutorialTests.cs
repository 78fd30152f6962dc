using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// The tutorial fight (Tutorial scene, TutorialMessages): pan, find the item, start the fight, then
/// the scripted punch, kick to dodge, punch to parry, daze, combo and slam, each step waiting for its
/// move, played through the host as a user would.
public class TutorialTests : IDisposable
{
	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	Game game;
	TutorialMessages tutorial;

	public TutorialTests()
	{
		host = new GameHost(log, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
	}

	/// The tutorial's callbacks are static: none may reach the next test.
	public void Dispose()
	{
		UserCamera.PannedCamera = null;
		CollectableManager.CollectedItem = null;
		Stats.RoundChange1 = Stats.RoundChange2 = Stats.PreventPlayerFromDying = null;
		Enemy.EnemyKick = Enemy.EnemyPunch = Enemy.EnemyDaze = null;
		Player.PlayerDodge = Player.PlayerParry = null;
		SmashSequence.PlayerSmash = null;
		Game.GamePreFight = Game.GameFightStarted = null;
		PauseMenu.FinishedTutorial = null;
	}

	#region Helpers
	string Prompt { get { return tutorial.tutorialText.Text; } }
	bool Frozen { get { return Time.timeScale == 0f; } }

	/// Runs frames until the condition holds (at most the given seconds); whether it did.
	bool Until(Func<bool> condition, float seconds = 5f)
	{
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			if (condition()) return true;
			host.Frames(1);
		}
		return condition();
	}

	void Swipe(bool left)
	{
		host.Swipe(new Vector2(left ? 650 : 350, 384), new Vector2(left ? 350 : 650, 384), 0.1f);
	}

	/// The scene loaded and its fly-through over: the first prompt.
	void Begin()
	{
		host.Load("Tutorial");
		game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		tutorial = GameHost.Find("TutorialMesseges").GetComponent<TutorialMessages>();
		Assert.True(Until(() => Prompt != null && Prompt.Contains("move the camera"), 12f));
	}

	/// Panned, the item found and the enemy tapped: the fight under way with its first prompt.
	void StartFight()
	{
		Begin();
		host.Swipe(new Vector2(700, 400), new Vector2(400, 400), 0.5f);
		Assert.True(Until(() => Prompt.Contains("tap on the item")));
		Assert.True(host.Press("Tutorial Collectable"));
		Assert.True(Until(() => Prompt.Contains("enemy to start")));
		Assert.True(host.Press("Fight Activator"));
		Assert.True(Until(() => Prompt.Contains("attack an opponent")));
		host.Wait(4f);
	}

	/// From the fight's start, swipes until the first round change: the enemy's kick, frozen before it lands.
	void ToKick()
	{
		for (int i = 0; i < 8 && tutorial.PunchArrows.activeSelf; i++)
		{
			Swipe(true);
			host.Wait(1f);
		}
		Assert.False(tutorial.PunchArrows.activeSelf);
		Assert.True(Until(() => Frozen && Prompt.Contains("dodge"), 10f));
	}

	/// Dodged: the enemy's punch, frozen before it lands.
	void ToPunch()
	{
		ToKick();
		host.Tap(512, 384);
		Assert.True(Until(() => Frozen && Prompt.Contains("parry"), 5f));
	}

	/// Parried: the enemy dazed and the combo prompt.
	void ToCombo()
	{
		StartFight();
		ToPunch();
		Swipe(true);
		Assert.True(Until(() => Prompt.Contains("combos")));
	}

	/// Combos until the second round change.
	void ToRoundChange2()
	{
		ToCombo();
		for (int i = 0; i < 12 && !log.ToString().Contains("t_Combo"); i++)
		{
			Swipe(i % 2 == 0);
			host.Wait(1f);
		}
		Assert.Contains("Analytics: t_Combo", log.ToString());
	}

	/// Combos until the second round change: the slam prompt, frozen.
	void ToSlam()
	{
		ToRoundChange2();
		Assert.True(Until(() => Frozen && Prompt.Contains("slam"), 10f));
	}

	/// The slam done and NEXT pressed on the results: the second fight's pre-fight and its prompt.
	void ToNextFight()
	{
		ToSlam();
		for (int i = 0; i < 3; i++) host.Press("Tap Circle");
		Assert.True(Until(() => game.hud.pauseMenu.showingResults, 15f));
		host.Wait(3f);
		Assert.True(host.Press("Next"));
		Assert.True(Until(() => Prompt.Contains("next fight"), 10f));
		host.Wait(3f);
	}

	/// FIGHT, swipes until the results, then MENU.
	void WinAndLeave()
	{
		Assert.True(host.Press("Fight"));
		Assert.Contains("Analytics: t_2ndFight_Start", log.ToString());
		for (int i = 0; i < 80 && !game.hud.pauseMenu.showingResults; i++)
		{
			Swipe(i % 2 == 0);
			host.Wait(1f);
		}
		Assert.True(game.hud.pauseMenu.showingResults);
		host.Wait(3f);
		Assert.True(host.Press("Menu"));
	}
	#endregion

	[Fact]
	public void BeforeTheFightEachStepWaitsForItsMove()
	{
		Begin();
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialFightStarted"));
		Assert.True(game.DisablePausing);
		host.Wait(3f);
		Assert.Contains("move the camera", Prompt);
		Assert.False(host.Press("Tutorial Collectable"));

		host.Swipe(new Vector2(700, 400), new Vector2(400, 400), 0.5f);
		Assert.True(Until(() => Prompt.Contains("tap on the item")));
		Assert.True(tutorial.collectableActivator.activeSelf);
		Assert.False(host.Press("Fight Activator"));
		host.Wait(3f);
		Assert.Contains("tap on the item", Prompt);

		Assert.True(host.Press("Tutorial Collectable"));
		Assert.True(Until(() => Prompt.Contains("enemy to start")));
		Assert.True(game.enemy.Tutorial);
		Assert.Equal(0f, game.enemy.myStats.ai_DodgePercentage);
		Assert.False(game.enemy.activated);

		Assert.True(host.Press("Fight Activator"));
		Assert.True(Until(() => Prompt.Contains("attack an opponent")));
		Assert.True(tutorial.PunchArrows.activeSelf);
		Assert.False(tutorial.fightActivator.activeSelf);
		Assert.Contains("Analytics: t_StartFight", log.ToString());
	}

	[Fact]
	public void HintArrowsLoopFromTheirFirstPointToTheSecondAlsoWhileTheFightIsFrozen()
	{
		StartFight();
		ArrowAnimations arrow = tutorial.PunchArrows.GetComponentInChildren<ArrowAnimations>();
		Renderer shown = arrow.GetComponent<Renderer>();
		Assert.True(Until(() => shown.enabled, 3f));
		Assert.Equal(arrow.positions[0], arrow.transform.localPosition);
		Assert.True(Until(() => arrow.transform.localPosition == arrow.positions[1], 3f));
		Assert.True(Until(() => !shown.enabled, 5f));
		Assert.True(Until(() => shown.enabled, 5f));
		Assert.Equal(arrow.positions[0], arrow.transform.localPosition);

		ToPunch();
		arrow = tutorial.ParryArrow.GetComponent<ArrowAnimations>();
		Assert.True(Until(() => arrow.transform.localPosition == arrow.positions[1] && arrow.GetComponent<Renderer>().enabled, 5f));
		Assert.True(Frozen);
	}

	[Fact]
	public void TheKickFreezesTheFightUntilATapDodgesIt()
	{
		StartFight();
		ToKick();
		float health = game.player.myStats.Health, enemyHealth = game.enemy.myStats.Health;
		host.Wait(3f);
		Swipe(true);
		host.Wait(1f);
		Assert.True(Frozen);
		Assert.Equal(enemyHealth, game.enemy.myStats.Health);

		host.Tap(512, 384);
		Assert.False(Frozen);
		Assert.Contains("Analytics: t_Dodge", log.ToString());
		host.Wait(1f);
		Assert.Equal(health, game.player.myStats.Health);
	}

	[Fact]
	public void ThePunchFreezesUntilASwipeAgainstItParriesAndDazesTheEnemy()
	{
		StartFight();
		ToPunch();
		Assert.True(tutorial.ParryArrow.activeSelf);
		Swipe(false);
		host.Wait(2f);
		Assert.True(Frozen);

		Swipe(true);
		Assert.False(Frozen);
		Assert.True(Until(() => Prompt.Contains("combos")));
		Assert.True(game.enemy.myStats.dazed);
		Assert.False(tutorial.ParryArrow.activeSelf);
		Assert.Contains("Analytics: t_Parry", log.ToString());
	}

	[Fact]
	public void TheComboLeadsToTheSlamWhichEndsTheScriptedFight()
	{
		ToSlam();
		Assert.True(game.enemy.myStats.Health <= 0f);
		host.Wait(2f);
		Assert.True(Frozen);

		for (int i = 0; i < 3; i++) Assert.True(host.Press("Tap Circle"));
		Assert.False(Frozen);
		Assert.True(Until(() => !game.isTutorial && !game.player.Tutorial && !game.enemy.Tutorial, 2f));
		Assert.Contains("Analytics: t_Slam", log.ToString());
	}

	[Fact]
	public void ASlamDoneBeforeItsPromptLeavesTimeRunning()
	{
		ToRoundChange2();
		Assert.True(Until(() => game.enemy.myStats.Health <= 0f, 10f));
		Assert.True(Until(() => (UnityEngine.Object.FindObjectsOfType(typeof(TapCircle)) as TapCircle[]).Count(c => c.GetComponent<Collider>().enabled) == 3, 0.5f));
		for (int i = 0; i < 3; i++) Assert.True(host.Press("Tap Circle"));
		host.Wait(1f);
		Assert.Contains("Analytics: t_Slam", log.ToString());
		Assert.False(Frozen);
	}

	[Fact]
	public void WinningTheNextFightAndLeavingForTheMenuWritesTheMenuTutorialKeys()
	{
		ToNextFight();
		Assert.False(PlayerPrefs.HasKey("TutorialFight"));
		WinAndLeave();
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialFight"));
		Assert.Equal("Stats", PlayerPrefs.GetString("NextMainMenuState"));
		// Back on the menu, which opens on the stats screen,
		Assert.True(Until(() => Application.loadedLevelName == "Intro" && log.ToString().Contains("Analytics: m_Stats"), 10f));
		// and the menu tutorial starts there.
		MenuTutorialMessages menuTutorial = UnityEngine.Object.FindObjectOfType(typeof(MenuTutorialMessages)) as MenuTutorialMessages;
		Assert.True(Until(() => menuTutorial.tutorialText.Text != null && menuTutorial.tutorialText.Text.Contains("stat points"), 3f));
	}

	[Fact]
	public void WithTheMenuTutorialDoneLeavingWritesNoTutorialKey()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		ToNextFight();
		WinAndLeave();
		Assert.False(PlayerPrefs.HasKey("TutorialFight"));
	}
}
