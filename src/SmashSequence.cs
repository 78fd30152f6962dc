/*
 * Runs the scripted smash and mini-slam exchanges between one player and one enemy. Each entry
 * point stores the fighters and game, picks a random variant, sets both fighters' special-state
 * animation, then starts a coroutine that waits per variant and plays fist impacts on the enemy at
 * fixed times. StartSequence also raises the static PlayerSmash event and hides both weapon slots;
 * StartMiniSequence deals the slam damage at once. The fields are overwritten by each call, so
 * overlapping sequences share them.
 */
using UnityEngine;
using System.Collections;

public class SmashSequence : MonoBehaviour
{
    public static System.Action PlayerSmash;

    private Player player;
    private Enemy enemy;
    private Game game;

    public void StartSequence(Game theGame, Player thePlayer, Enemy theEnemy)
    {
        // Listeners are notified before any fighter state changes.
        if (PlayerSmash != null)
        {
            PlayerSmash();
        }

        player = thePlayer;
        enemy = theEnemy;
        game = theGame;

        ModelLoader mlp = player.gameObject.GetComponentInChildren<ModelLoader>();
        ModelLoader mle = enemy.gameObject.GetComponentInChildren<ModelLoader>();

        if (mlp.hasWeapon)
        {
            mlp.weaponSlot.gameObject.SetActive(false);
        }

        if (mle.hasWeapon)
        {
            mle.weaponSlot.gameObject.SetActive(false);
        }

        // Integer Random.Range excludes the upper bound, so num is 0, 1 or 2, matching the three
        // cases in FullTimer.
        int num = Random.Range(0, 3);

        if (player.myState.CheckSpecialState(SpecialState.Active))
        {
            player.myState.SetSpecialState(SpecialState.Active, "Special_Attack", num);
        }

        if (enemy.myState.CheckSpecialState(SpecialState.Active))
        {
            enemy.myState.SetSpecialState(SpecialState.Active, "Special_Hit", num);
        }

        StartCoroutine(FullTimer(num));
    }

    public void StartMiniSequence(Game theGame, Player thePlayer, Enemy theEnemy)
    {
        player = thePlayer;
        enemy = theEnemy;
        game = theGame;

        // num is 0 to 4, one per case in MiniTimer, and is passed to both animators as
        // Mini_Slam_Type.
        int num = Random.Range(0, 5);

        if (player.myState.CheckSpecialState(SpecialState.Active))
        {
            player.myState.SetSpecialState(SpecialState.Active, "Mini_Slam", 0);
        }

        if (enemy.myState.CheckSpecialState(SpecialState.Active))
        {
            enemy.myState.SetSpecialState(SpecialState.Active, "Mini_Slam", 0);
        }

        player.myState.SetAnimInt("Mini_Slam_Type", num);
        enemy.myState.SetAnimInt("Mini_Slam_Type", num);

        // Damage is subtracted here directly rather than through TakeDamage, so no critical roll
        // or round check happens on this path.
        enemy.myStats.Health -= player.myStats.Slam;

        game.hud.UpdateHealthBar(enemy.myStats.HealthPercentage, false);

        StartCoroutine(MiniTimer(num));
    }

    IEnumerator MiniTimer(int num)
    {
        yield return new WaitForEndOfFrame();

        // After one frame, each fighter passing CheckSpecialState(SpecialState.None) is set to
        // None with no animation name.
        if (player.myState.CheckSpecialState(SpecialState.None))
        {
            player.myState.SetSpecialState(SpecialState.None, string.Empty, 0);
        }

        if (enemy.myState.CheckSpecialState(SpecialState.None))
        {
            enemy.myState.SetSpecialState(SpecialState.None, string.Empty, 0);
        }

        game.TapSystemSuccess();

        float theTime = 0;
        bool gut = false;

        // Delay to the first hit per variant; variant 2 adds three more hits 0.2 seconds apart,
        // landing at 0.35, 0.55, 0.75 and 0.95 seconds.
        switch (num)
        {
            case 0:
                theTime = .4f;
                break;
            case 1:
                theTime = .45f;
                break;
            case 2:
                theTime = .35f;
                gut = true;
                break;
            case 3:
                theTime = .45f;
                break;
            case 4:
                theTime = .25f;
                break;
        }

        yield return new WaitForSeconds(theTime);

        game.SndSys.PlaySFX("FistImpact_1");
        enemy.DoImpact(true, 0);

        if (gut)
        {
            yield return new WaitForSeconds(.2f);
            game.SndSys.PlaySFX("FistImpact_1");
            enemy.DoImpact(true, 0);
            yield return new WaitForSeconds(.2f);
            game.SndSys.PlaySFX("FistImpact_1");
            enemy.DoImpact(true, 0);
            yield return new WaitForSeconds(.2f);
            game.SndSys.PlaySFX("FistImpact_1");
            enemy.DoImpact(true, 0);
        }
    }

    IEnumerator FullTimer(int num)
    {
        yield return new WaitForEndOfFrame();

        // Tutorial enemies get an extra 0.3 seconds before the exchange resolves.
        if (enemy.Tutorial)
        {
            yield return new WaitForSeconds(.3f);
        }

        if (player.myState.CheckSpecialState(SpecialState.None))
        {
            player.myState.SetSpecialState(SpecialState.None, string.Empty, 0);
        }

        if (enemy.myState.CheckSpecialState(SpecialState.None))
        {
            enemy.myState.SetSpecialState(SpecialState.None, string.Empty, 0);
        }

        game.TapSystemSuccess();

        float theTimer = 0;

        // Variant 0 lands one hit with DoImpact second argument 1 at 2.75 seconds; variant 1 hits
        // at 0.5, plays a body fall at 0.8 and a final argument-1 hit at 2.5; variant 2 hits once
        // at 0.5.
        switch (num)
        {
            case 0:
                theTimer = 2.75f;
                yield return new WaitForSeconds(theTimer);
                game.SndSys.PlaySFX("FistImpact_1");
                enemy.DoImpact(true, 1);
                break;
            case 1:
                theTimer = .5f;
                yield return new WaitForSeconds(.5f);
                game.SndSys.PlaySFX("FistImpact_1");
                enemy.DoImpact(true, 0);
                yield return new WaitForSeconds(.3f);
                game.SndSys.PlaySFX("BodyFall_2");
                yield return new WaitForSeconds(1.7f);
                game.SndSys.PlaySFX("FistImpact_1");
                enemy.DoImpact(true, 1);
                break;
            case 2:
                theTimer = .5f;
                yield return new WaitForSeconds(theTimer);
                game.SndSys.PlaySFX("FistImpact_1");
                enemy.DoImpact(true, 0);
                break;
        }
    }
}
