namespace Prop_EasingEquations
{
	/// <summary>
	/// The curves an animation can follow from its start (0) to its end (1). See Easing.Ease.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeOutQuad,
		easeOutCirc
	}
}
