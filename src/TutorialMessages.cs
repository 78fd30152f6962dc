/*
 * Runs a scripted tutorial fight as a chain of steps. Each step is a coroutine, started by name,
 * that fades the hint panel and assigns one handler to a static callback on another class (camera
 * pan, collected item, round change, enemy kick, punch or daze, player dodge or parry, smash,
 * pre-fight). Most handlers first set their callback back to null so they fire only once, then
 * start the next coroutine. The steps share the Game found in Awake, the hint's original colors,
 * and the tutorial flags and AI chances on game.player and game.enemy. The dodge, parry and slam
 * hints freeze Time.timeScale until the player's move sets it back to 1.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class TutorialMessages : MonoBehaviour 
{	
	public Prop_InterfaceNineSliceRotationButton tutorialBackground;
	public Prop_InterfaceText tutorialText;
	
	public GameObject collectableActivator;
	public GameObject fightActivator;
	
	private Game game;
	
	private Renderer[] renderers;
	
	/// <summary>
	/// These hold the full colors of the hint background and text, captured in Awake before their
	/// alpha is cleared; ShowText fades back to these colors and HideText fades to the same colors
	/// with alpha 0.
	/// </summary>
	private Color backgroundColor;
	private Color textColor;
	
	public GameObject PunchArrows;
	public GameObject ParryArrow;
		
	string MovementText = "Before a fight you can use your finger to move the camera and find hidden objects.";
	string CollectableText = "The item is now highlighted. Find and tap on the item.";
	
	string PreFightText = "Tap the hightlighted enemy to start the fight.";
	string FightPunchText = "Swipe in any direction to attack an opponent";
	string FightDodgeText = "When enemies attack, tap anywhere on the screen to dodge out of the way. Dodges can avoid any attack.";
	string FightParryText = "Swipe against an enemies swings to parry. Parry only works against punches.";
	string FightComboText = "When enemies are stunned, you can unleash combos on them. Swipe left, then right, then left.";
	string FightSlamText = "When slam chances occur, quickly tap the buttons to perform a slam";
	string FightNextFight = "Use what you've learned to win the next fight";
	
	void Awake()
	{
		game = FindObjectOfType(typeof(Game)) as Game;
	
		// The colors must be read before alpha is cleared, because ShowText fades back to the
		// stored values; as a result the hint starts out invisible.
		backgroundColor = tutorialBackground.renderer.material.color;
		textColor = tutorialText.renderer.material.color;
		Color temp = backgroundColor;
		temp.a = 0;
		tutorialBackground.renderer.material.color = temp;
		temp = textColor;
		temp.a = 0;
		tutorialText.renderer.material.color = temp;
		
		fightActivator.SetActive(false);
		collectableActivator.SetActive(false);
		
		game.DisablePausing = true;
		
		PunchArrows.SetActive(false);
		ParryArrow.SetActive(false);
	}
	
	/// <summary>
	/// Guards StartTutorial so that a second call neither restarts the chain nor starts a second
	/// Movement coroutine.
	/// </summary>
	bool hasStarted = false;
	
	public void StartTutorial()
	{
		if(!hasStarted)
		{
			hasStarted = true;
		
			StartCoroutine("Movement");
			
			PlayerPrefs.SetInt("TutorialFightStarted",1);
		}
	}
	
	IEnumerator Movement()
	{
		yield return null;
		
		ShowText(MovementText, 0.5f);
		// The next step waits for the camera to be panned; OnPannedCamera clears this callback
		// first, so later pans do not restart the collectable step.
		UserCamera.PannedCamera = OnPannedCamera;
	}
	
	void OnPannedCamera()
	{
		UserCamera.PannedCamera = null;
		
		collectableActivator.SetActive(true);
				
		StartCoroutine("FindCollectable");
	}
	
	IEnumerator FindCollectable()
	{
		yield return null;
		
		HideText(0.3f);
		// The 0.5 s wait outlasts the 0.3 s fade-out, so the old hint is fully hidden before
		// ShowText swaps in the new text at once.
		yield return new WaitForSeconds(0.5f);
		ShowText(CollectableText, 0.3f);
		
		CollectableManager.CollectedItem = OnCollectedItem;
	}
	
	void OnCollectedItem()
	{
		CollectableManager.CollectedItem = null;
		
		collectableActivator.SetActive(false);
		fightActivator.SetActive(true);
		
		StartCoroutine("ReadyToFight");
		game.hud.pauseMenu.SetPauseToActive(false);
	}
	
	IEnumerator ReadyToFight()
	{
		yield return null;
		
		PropAnalyticsManager.LogEvent("t_FindItem");
		
		HideText(0.3f);
		yield return new WaitForSeconds(0.5f);
		
		// Puts both fighters into tutorial mode and zeroes the enemy's attack timers and its
		// dodge, block, headbutt and parry chances, while the player may use every move.
		game.enemy.Tutorial = true;
		game.enemy.tutorialAttack = TutorialAttacks.None;
		game.enemy.myStats.MaxAttackTimer = 0.0f;
		game.enemy.myStats.MinAttackTimer = 0.0f;
		game.enemy.myStats.ai_DodgePercentage = 0.0f;
		game.enemy.myStats.ai_BlockPercentage = 0.0f;
		game.enemy.myStats.ai_HeadbuttPercentage = 0.0f;
		game.enemy.myStats.ai_ParryPercentage = 0.0f;
		
		game.player.Tutorial = true;
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.All;
		
		game.player.myStats.SetBaseValues();
		
		ShowText(PreFightText, 0.3f);
	}
	
	void OnStartFight()
	{
		fightActivator.SetActive(false);
		PropAnalyticsManager.LogEvent("t_StartFight");
		
		StartCoroutine("PunchFight");
	}
	
	IEnumerator PunchFight()
	{
		yield return null;
		
		HideText(0.3f);
		game.ActivateFight();
		
		ShowText(FightPunchText, 0.3f);
		
		PunchArrows.SetActive(true);
		
		// The first round change ends the punch step.
		Stats.RoundChange1 = OnRoundChange1;
	}
	
	void OnRoundChange1()
	{
		Stats.RoundChange1 = null;
		
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.None;
		
		PropAnalyticsManager.LogEvent("t_Attack");
		
		StartCoroutine("DodgeFight");
	}
	
	IEnumerator DodgeFight()
	{
		yield return null;
		
		HideText(0.3f);
		
		PunchArrows.SetActive(false);
		
		// Locks out the player's moves and scripts a kick with ai_NoAttackPercentage set to 0;
		// Dodge is allowed again only in DodgeFight2, after OnEnemyKick fires.
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.None;
		game.enemy.tutorialAttack = TutorialAttacks.Kick;
		game.enemy.myStats.ai_NoAttackPercentage = 0;
		
		Enemy.EnemyKick = OnEnemyKick;
	}
	
	void OnEnemyKick()
	{
		Enemy.EnemyKick = null;
		
		StartCoroutine("DodgeFight2");
	}
	
	IEnumerator DodgeFight2()
	{
		// Half a scaled second after the kick callback fires, the game is frozen.
		yield return new WaitForSeconds(0.5f);
		
		Time.timeScale = 0;
		
		// With timeScale at 0, WaitForSeconds would never elapse, so the 0.3 s pause is timed
		// against realtimeSinceStartup and polled once per frame.
		float time = Time.realtimeSinceStartup + 0.3f;
		while(Time.realtimeSinceStartup < time)
			yield return new WaitForEndOfFrame();
		
		ShowText(FightDodgeText, 0.3f);
		
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.Dodge;
		Player.PlayerDodge = OnPlayerDodge;
	}
	
	void OnPlayerDodge()
	{
		Player.PlayerDodge = null;
		
		// Undoes the freeze set in DodgeFight2; without this line the game would stay paused after
		// the dodge.
		Time.timeScale = 1;
		
		PropAnalyticsManager.LogEvent("t_Dodge");
		
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.None;
		
		// Stops the enemy's running coroutines and resets its animations and variables before
		// HideDodge scripts the next punch.
		game.enemy.StopAllCoroutines();
		game.enemy.myState.ResetAnimations();
		game.enemy.ResetVariables();
		
		StartCoroutine("HideDodge");
	}
		
	IEnumerator HideDodge()
	{
		yield return null;
		
		HideText(0.3f);

		game.enemy.tutorialAttack = TutorialAttacks.Punch;
		Enemy.EnemyPunch = OnEnemyPunch;
	}
	
	void OnEnemyPunch()
	{
		Enemy.EnemyPunch = null;
		
		StartCoroutine("ParryFight");
	}
	
	IEnumerator ParryFight()
	{
		yield return new WaitForSeconds(0.5f);
		
		Time.timeScale = 0;
		
		// Same real-time wait as DodgeFight2, here polled with yield return null, because scaled
		// waits stall while timeScale is 0.
		float time = Time.realtimeSinceStartup + 0.3f;
		while(Time.realtimeSinceStartup < time)
			yield return null;
		
		ShowText(FightParryText, 0.3f);
		ParryArrow.SetActive(true);
		
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.Parry;
		Player.PlayerParry = OnPlayerParry;
		
		game.tutorialSlam = true;
		
		// OnEnemyDaze is registered now, before the parry happens, so it is already in place when
		// GotoDazed later calls UseStamina(1000).
		Enemy.EnemyDaze = OnEnemyDaze;
	}
	
	void OnPlayerParry()
	{
		Player.PlayerParry = null;
			
		Time.timeScale = 1;
		
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.None;
		game.enemy.tutorialAttack = TutorialAttacks.None;
		
		// Sets the no-attack and no-defense chances to 100 and every listed move chance to 0
		// before GotoDazed spends the enemy's stamina.
		game.enemy.myStats.ai_NoDefensePercentage = 100;
		game.enemy.myStats.ai_NoAttackPercentage = 100;
		
		game.enemy.myStats.ai_DodgePercentage = 0.0f;
		game.enemy.myStats.ai_BlockPercentage = 0.0f;
		game.enemy.myStats.ai_HeadbuttPercentage = 0.0f;
		game.enemy.myStats.ai_KickPercentage = 0.0f;
		game.enemy.myStats.ai_ParryPercentage = 0.0f;
		game.enemy.myStats.ai_PunchPercentage = 0.0f;
		
		StartCoroutine("GotoDazed");
	}
	
	IEnumerator GotoDazed()
	{
		yield return new WaitForSeconds(0.35f);
		
		// Spends 1000 stamina at once, 0.35 scaled seconds after the parry.
		game.enemy.myStats.UseStamina(1000);
	}
	
	void OnEnemyDaze()
	{
		Enemy.EnemyDaze = null;
	
		game.player.tutorialAllowedMoves = TutorialAllowedMoves.All;
		
		PropAnalyticsManager.LogEvent("t_Parry");
		
		StartCoroutine("Dazed");
	}
	
	IEnumerator Dazed()
	{
		yield return null;
		
		HideText(0.3f);
		
		ParryArrow.SetActive(false);
		
		ShowText(FightComboText, 0.3f);
		
		// The second round change ends the combo step.
		Stats.RoundChange2 = OnRoundChange2;
	}
	
	void OnRoundChange2()
	{
		Stats.RoundChange2 = null;
		
		PropAnalyticsManager.LogEvent("t_Combo");
		
		StartCoroutine("FightSlam");
	}
	
	IEnumerator FightSlam()
	{
		yield return null;
		
		HideText(0.3f);
		
		// Waits 6 scaled seconds after the combo hint is hidden before forcing the slam.
		yield return new WaitForSeconds(6);
				
		// The smash callback is set before the hit below, so OnPlayerSmash catches a smash set off
		// by that hit or during the next 0.5 s.
		SmashSequence.PlayerSmash = OnPlayerSmash;
		
		float temp = game.player.myStats.attackPoints;
		// Attack is raised to 1e12 only while this single StatsAction is built and passed to
		// TakeDamage, then restored, so later hits use the player's own value.
		game.player.myStats.attackPoints = 1000000000000f;
		game.enemy.myStats.TakeDamage(new StatsAction(game.player.myStats));
		game.player.myStats.attackPoints = temp;
		
		yield return new WaitForSeconds(0.5f);
		// A smash already done within the wait has cleared the callback: time keeps running.
		if(SmashSequence.PlayerSmash == null)
		{
			yield break;
		}
		// The game stays frozen until OnPlayerSmash sets timeScale back to 1.
		Time.timeScale = 0;
		
		ShowText(FightSlamText, 0.3f);
	}
	
	void OnPlayerSmash()
	{
		SmashSequence.PlayerSmash = null;
		
		// The next pre-fight phase shows the closing hint and arms the handlers for the second
		// fight.
		Game.GamePreFight = OnGamePreFight;
		
		Time.timeScale = 1;
		
		StartCoroutine("FinishEnemy");
	}
	
	IEnumerator FinishEnemy()
	{
		yield return null;
		
		PropAnalyticsManager.LogEvent("t_Slam");
		
		HideText(0.3f);
		
		// The tutorial flags on game, player and enemy are cleared 0.5 scaled s after the smash,
		// once the hint has faded.
		yield return new WaitForSeconds(0.5f);
		game.isTutorial = false;
		game.player.Tutorial = false;
		game.enemy.Tutorial = false;
	}
	
	void OnGamePreFight()
	{
		Game.GamePreFight = null;
		
		ShowText(FightNextFight, 0.3f);
		
		Game.GameFightStarted = OnGameFightStarted;
		
		// OnPreventPlayerFromDying and OnFinishedTutorial leave their callbacks assigned, so they
		// can fire more than once; only GameFightStarted clears itself.
		Stats.PreventPlayerFromDying = OnPreventPlayerFromDying;
		
		PauseMenu.FinishedTutorial = OnFinishedTutorial;
	}
	
	void OnGameFightStarted()
	{
		Game.GameFightStarted = null;
		
		HideText(0.3f);
		
		PropAnalyticsManager.LogEvent("t_2ndFight_Start");
	}
	
	void OnFinishedTutorial()
	{
		// Writes the keys only while TutorialComplete is absent, marking the tutorial fight as
		// done and setting the main menu to open in the Stats state next.
		if(!PlayerPrefs.HasKey("TutorialComplete"))
		{
			PlayerPrefs.SetInt("TutorialFight",1);
			PlayerPrefs.SetString("NextMainMenuState", "Stats");
		}
	}
	
	void OnPreventPlayerFromDying()
	{
		// Each time Stats calls this, the enemy is put back into tutorial mode with no scripted
		// attack.
		game.enemy.Tutorial = true;
		
		game.enemy.tutorialAttack = TutorialAttacks.None;
	}
	
	void ShowText(string text, float time)
	{
		// The text is replaced at once, then both renderers tween to the stored full colors over
		// the given time in seconds.
		tutorialText.Text = text;
		
		tutorialBackground.renderer.MaterialColorTo(backgroundColor, time, Prop_EasingEquations.EaseType.linear, true);
		tutorialText.renderer.MaterialColorTo(textColor, time, Prop_EasingEquations.EaseType.linear, true);
	}
	
	void HideText(float time)
	{
		// Only the alpha goes to 0; the text stays in place until the next ShowText replaces it.
		Color temp = backgroundColor;
		temp.a = 0;
		tutorialBackground.renderer.MaterialColorTo(temp, time, Prop_EasingEquations.EaseType.linear, true);
		temp = textColor;
		temp.a = 0;
		tutorialText.renderer.MaterialColorTo(temp, time, Prop_EasingEquations.EaseType.linear, true);
	}
}
