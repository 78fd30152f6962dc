using UnityEngine;

/// <summary>
/// The clock of one animation. Play starts it: after delay it runs for duration seconds of game
/// time, or of real time with ignoreTimeScale (so it also runs while Time.timeScale is 0), and
/// currentValue gives its eased progress from 0 to 1. Its Prop_Animator moves it on each frame
/// and hands it to the animation's update and complete callbacks.
/// </summary>
[System.Serializable]
public class Prop_AnimationControl
{
	#region Declarations
	/// <summary>
	/// Seconds from start to end.
	/// </summary>
	public float duration;

	/// <summary>
	/// The curve currentValue follows.
	/// </summary>
	public Prop_EasingEquations.EaseType EaseType;

	/// <summary>
	/// Runs on real time rather than game time.
	/// </summary>
	public bool ignoreTimeScale;

	/// <summary>
	/// When the animator is disabled (or its object switched off) the animation stops where it is.
	/// Otherwise it keeps its clock and catches up once the animator runs again.
	/// </summary>
	public bool stopOnDisable = true;

	/// <summary>
	/// The eased progress, 0 at the start and 1 at the end.
	/// </summary>
	public float currentValue { get; private set; }

	/// <summary>
	/// Seconds to wait after Play before the animation starts.
	/// </summary>
	internal float delay;

	/// <summary>
	/// The clock reading (game or real time) at which the animation starts.
	/// </summary>
	float startTime;
	bool playing;
	#endregion

	#region Play(); Stop(); IsPlaying(); Advance();
	/// <summary>
	/// Starts the animation from its beginning.
	/// </summary>
	public void Play()
	{
		startTime = Clock() + delay;
		currentValue = 0f;
		playing = true;
	}

	/// <summary>
	/// Ends the animation where it is; its complete callbacks are not called.
	/// </summary>
	public void Stop()
	{
		playing = false;
	}

	public bool IsPlaying()
	{
		return playing;
	}

	/// <summary>
	/// Moves currentValue on to the clock's present reading. False while the delay still runs.
	/// Once the end is reached the animation is no longer playing.
	/// </summary>
	internal bool Advance()
	{
		float elapsed = Clock() - startTime;
		if (elapsed < 0f)
			return false;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		currentValue = Prop_EasingEquations.Easing.Ease(EaseType, t);
		if (t >= 1f)
			playing = false;
		return true;
	}

	float Clock()
	{
		return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}
	#endregion
}
