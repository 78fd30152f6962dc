using UnityEngine;

/// <summary>
/// Counts a results-screen group (bar and text) from start to end: the bar shows the value's place
/// between min and max, the text is format filled with the value (e.g. "XP {0:0}/168").
/// </summary>
public class ProgressGroupAnimator : Prop_Animator
{
	#region Declarations
	public LevelProgressGroup progressGroup;
	public float start;
	public float end;

	/// <summary>
	/// The group's top value (PauseMenu gives it max).
	/// </summary>
	public float endValue;
	public float min;
	public float max;
	public string format;
	#endregion

	#region AnimationUpdate();
	protected override void AnimationUpdate(Prop_AnimationControl animControl)
	{
		float value = Mathf.Lerp(start, end, animControl.currentValue);
		progressGroup.progressBar.SliderValue = (value - min) / (max - min);
		progressGroup.progressText.Text = string.Format(format, value);
	}
	#endregion
}
