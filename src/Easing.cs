using UnityEngine;

namespace Prop_EasingEquations
{
	/// <summary>
	/// Robert Penner's easing equations, on a time and a value that both run from 0 to 1.
	/// </summary>
	public static class Easing
	{
		#region Ease();
		/// <summary>
		/// The eased value at t (0..1): 0 at the start, 1 at the end.
		/// </summary>
		public static float Ease(EaseType type, float t)
		{
			switch (type)
			{
				case EaseType.easeInOutQuad:
					// Speeds up over the first half, slows down over the second.
					return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case EaseType.easeOutQuad:
					return -t * (t - 2f);
				case EaseType.easeOutCirc:
					// A quarter circle: fast at once, then gliding in.
					t -= 1f;
					return Mathf.Sqrt(1f - t * t);
				default:
					return t;
			}
		}
		#endregion
	}
}
