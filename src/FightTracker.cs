using UnityEngine;
using System.Collections;

/// <summary>
/// Turns the fight camera to follow the fighters: while tracking it looks between their heads;
/// with LookAt on it looks at the focused target instead (a cut when asked to be immediate).
/// </summary>
public class FightTracker : MonoBehaviour
{
	#region Declarations
	// The camera it turns.
	public Transform follower;
	
	// How fast it turns to its point.
	public float turnSpeed = 4.0f;
	
	// Look at the focus target.
	public bool LookAt;
	
	private Game game;
	private Transform focus;
	private bool tracking;
	#endregion
	
	private void Awake()
	{
		game = FindObjectOfType(typeof(Game)) as Game;
	}
	
	public void StartTracking()
	{
		tracking = true;
	}
	
	public void StopTracking()
	{
		tracking = false;
	}
	
	/// <summary>
	/// Sets the target to look at; immediate turns the camera to it at once.
	/// </summary>
	public void Focus(FightTrackerTarget target, bool immediate = false)
	{
		switch (target)
		{
		case FightTrackerTarget.Enemy:		focus = game.enemy.transform; break;
		case FightTrackerTarget.Player:		focus = game.player.transform; break;
		case FightTrackerTarget.EnemyHips:	focus = game.enemy.myState.crotch; break;
		case FightTrackerTarget.EnemyHead:	focus = game.enemy.myState.thePunchTarget; break;
		case FightTrackerTarget.PlayerHips:	focus = game.player.myState.crotch; break;
		case FightTrackerTarget.PlayerHead:	focus = game.player.myState.thePunchTarget; break;
		default:							focus = null; break;
		}
		if (immediate && focus != null)
		{
			follower.rotation = Quaternion.LookRotation(focus.position - follower.position);
		}
	}
	
	private void LateUpdate()
	{
		Vector3 point;
		if (LookAt && focus != null)
		{
			point = focus.position;
		}
		else if (tracking)
		{
			point = (game.player.myState.thePunchTarget.position + game.enemy.myState.thePunchTarget.position) * 0.5f;
		}
		else
		{
			return;
		}
		Quaternion look = Quaternion.LookRotation(point - follower.position);
		follower.rotation = Quaternion.Slerp(follower.rotation, look, Mathf.Clamp01(turnSpeed * Time.deltaTime));
	}
}
