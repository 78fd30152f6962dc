using UnityEngine;

/// <summary>
/// Counts a text from start to end in whole steps (the results screen's coins): the text is
/// format filled with the count (e.g. "{0}").
/// </summary>
public class TextCounterAnimator : Prop_Animator
{
	#region Declarations
	public Prop_InterfaceTextRotation interfaceText;
	public float start;
	public float end;
	public string format;
	#endregion

	#region AnimationUpdate();
	protected override void AnimationUpdate(Prop_AnimationControl animControl)
	{
		interfaceText.Text = string.Format(format, Mathf.RoundToInt(Mathf.Lerp(start, end, animControl.currentValue)));
	}
	#endregion
}
