using UnityEngine;
using System;

/// <summary>
/// Runs one animation on its object: each frame it moves its AnimationControl on and applies the
/// control's eased value; when the end is reached it calls animatorDidComplete once. The tween
/// extension methods (MoveToLocal, MaterialColorTo, DelayMethod, ...) put one on their target;
/// the counter animators (SpriteProgressAnimator, ...) derive from it and are added by hand.
/// </summary>
public class Prop_Animator : MonoBehaviour
{
	#region Declarations
	/// <summary>
	/// The animation's clock: duration, ease, time scale, Play and Stop.
	/// </summary>
	public Prop_AnimationControl AnimationControl = new Prop_AnimationControl();

	/// <summary>
	/// Called once when the animation reaches its end (not when it is stopped or replaced).
	/// </summary>
	public Action animatorDidComplete;

	/// <summary>
	/// What a tween changes on its object ("MoveToLocal", ...); null for other animators.
	/// </summary>
	string tweenKind;

	/// <summary>
	/// Applies a tween's eased value (0..1).
	/// </summary>
	Action<float> tween;
	#endregion

	#region Update(); OnDisable(); AnimationUpdate();
	void Update()
	{
		if (!AnimationControl.IsPlaying() || !AnimationControl.Advance())
			return;
		AnimationUpdate(AnimationControl);
		if (AnimationControl.IsPlaying())
			return;
		// Cleared before the call, so a callback that starts the next animation here keeps its own.
		Action complete = animatorDidComplete;
		animatorDidComplete = null;
		if (complete != null)
			complete();
	}

	void OnDisable()
	{
		if (AnimationControl.stopOnDisable)
			AnimationControl.Stop();
	}

	/// <summary>
	/// Each frame of the animation, once the delay is over: applies animControl.currentValue.
	/// </summary>
	protected virtual void AnimationUpdate(Prop_AnimationControl animControl)
	{
		if (tween != null)
			tween(animControl.currentValue);
	}
	#endregion

	#region Tween(); Delay();
	/// <summary>
	/// Starts a tween of one kind on target. The animator already doing that kind there is reused,
	/// so the new tween replaces the running one (and drops its animatorDidComplete). step applies
	/// the eased value; with no duration and no delay the end is applied at once.
	/// </summary>
	internal static Prop_Animator Tween(GameObject target, string kind, float duration, Prop_EasingEquations.EaseType ease, bool ignoreTimeScale, float delay, Action<float> step)
	{
		Prop_Animator animator = Find(target, kind, true);
		animator.tween = step;
		animator.animatorDidComplete = null;
		animator.AnimationControl.duration = duration;
		animator.AnimationControl.EaseType = ease;
		animator.AnimationControl.ignoreTimeScale = ignoreTimeScale;
		animator.AnimationControl.delay = delay;
		if (duration <= 0f && delay <= 0f)
		{
			animator.AnimationControl.Stop();
			step(1f);
		}
		else
		{
			animator.AnimationControl.Play();
		}
		return animator;
	}

	/// <summary>
	/// Calls method after seconds of real time. Delays on one object do not replace each other,
	/// and one whose object is switched off runs once the object is back.
	/// </summary>
	internal static Prop_Animator Delay(GameObject target, float seconds, Action method)
	{
		Prop_Animator animator = Find(target, "DelayMethod", false);
		animator.AnimationControl.duration = seconds;
		animator.AnimationControl.ignoreTimeScale = true;
		animator.AnimationControl.stopOnDisable = false;
		animator.AnimationControl.Play();
		animator.animatorDidComplete = method;
		return animator;
	}

	/// <summary>
	/// The animator of this kind on target (with running, also one that is playing), or a new one.
	/// </summary>
	static Prop_Animator Find(GameObject target, string kind, bool running)
	{
		foreach (Prop_Animator animator in target.GetComponents<Prop_Animator>())
		{
			if (animator.tweenKind == kind && (running || !animator.AnimationControl.IsPlaying()))
				return animator;
		}
		Prop_Animator added = target.AddComponent<Prop_Animator>();
		added.tweenKind = kind;
		return added;
	}
	#endregion
}
