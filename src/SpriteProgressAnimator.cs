using UnityEngine;

/// <summary>
/// Runs a progress bar from start to end: the bar shows the value's place between min and max.
/// Stats adds one to the stamina bar to refill it over the daze time.
/// </summary>
public class SpriteProgressAnimator : Prop_Animator
{
	#region Declarations
	public Prop_InterfaceProgressBarWithRotation progressBar;
	public float start;
	public float end;
	public float min;
	public float max;
	#endregion

	#region AnimationUpdate();
	protected override void AnimationUpdate(Prop_AnimationControl animControl)
	{
		float value = Mathf.Lerp(start, end, animControl.currentValue);
		progressBar.SliderValue = (value - min) / (max - min);
	}
	#endregion
}
