using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// The fight scene, part 2: knock-outs and the slam, the results screen and what it saves, the next
/// fight, retry, game over, pause and quit, the backpack's health packs, collectables, the mini slam.
public class FightResultsTests
{
	readonly StringWriter log = new StringWriter();
	readonly GameHost host;
	readonly ITestOutputHelper output;
	Game game;

	public FightResultsTests(ITestOutputHelper output)
	{
		this.output = output;
		host = new GameHost(log, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
	}

	#region Helpers
	Player Player { get { return game.player; } }
	Enemy Foe { get { return game.enemy; } }
	PauseMenu Menu { get { return game.hud.pauseMenu; } }

	/// The level loaded, the fly-through skipped: pre-fight.
	void PreFight(string scene = "Level_0")
	{
		host.Load(scene);
		host.Wait(2f);
		game = UnityEngine.Object.FindObjectOfType(typeof(Game)) as Game;
		Assert.True(host.Press("Skip"));
		Assert.True(Until(() => Menu.State == MenuState.PreFight));
		host.Wait(0.5f);
	}

	/// FIGHT pressed, the enemy only standing; the player's slam chance as given.
	void Fight(float slamChance = 0f)
	{
		Stats ai = Foe.myStats;
		ai.ai_PunchPercentage = ai.ai_KickPercentage = ai.ai_HeadbuttPercentage = 0f;
		ai.ai_NoAttackPercentage = 100f;
		ai.ai_BlockPercentage = ai.ai_DodgePercentage = ai.ai_ParryPercentage = 0f;
		ai.ai_NoDefensePercentage = 100f;
		Player.myStats.SlamChance = slamChance;
		Assert.True(host.Press("Fight"));
		output.WriteLine("after press " + Menu.State + " " + game.preFightButton.gameObject.activeInHierarchy + " ts " + Time.timeScale + " cams " + string.Join(",", game.GetComponent<Prop_GestureManager>().raycastCameras.Select(c => c.name + c.gameObject.activeInHierarchy)));
		Assert.True(Until(() => Foe.activated));
	}

	/// The enemy at its last point of health takes a punch.
	void KnockOut()
	{
		Foe.myStats.Health = 1f;
		host.Swipe(new Vector2(662, 384), new Vector2(362, 384), 0.1f);
		Assert.True(Until(() => Foe.myStats.Health <= 0f));
	}

	bool Until(Func<bool> condition, float seconds = 5f)
	{
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			if (condition()) return true;
			host.Frames(1);
		}
		return condition();
	}
	#endregion

	[Fact]
	public void Explore()
	{
		try {
		PreFight();
		Fight(100f);
		int smashes = 0; SmashSequence.PlayerSmash = () => smashes++;
		output.WriteLine("slam time " + Player.myStats.SlamTime + " chance " + Player.myStats.SlamChance);
		KnockOut();
		for (int f = 0; f < 4; f++) { host.Frames(1); output.WriteLine(f + " " + string.Join(",", (UnityEngine.Object.FindObjectsOfType(typeof(TapCircle)) as TapCircle[]).Select(c => c.GetComponent<Collider>().enabled))); }
		output.WriteLine(string.Join(",", (UnityEngine.Object.FindObjectsOfType(typeof(TapCircle)) as TapCircle[]).Select(c => c.name + c.transform.position + c.GetComponent<Collider>().enabled)));
		for (int i = 0; i < 3; i++) host.Press("Tap Circle");
		output.WriteLine("smashes " + smashes);
		host.Wait(8f);
		output.WriteLine("state " + Menu.State + " results " + Menu.showingResults + " " + Menu.resultsSuccess.activeInHierarchy + " ts " + Time.timeScale);
		host.Press("Next");
		host.Wait(6f);
		output.WriteLine("state " + Menu.State + " foe " + Foe.myStats.name + " rig " + game.GetCurrentRig());
		} finally {
		output.WriteLine(log.ToString()); }
	}
}
