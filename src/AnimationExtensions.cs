using UnityEngine;

namespace Prop_Animation
{
	/// <summary>
	/// The tweens called only from files that import Prop_Animation; they work as those of
	/// Prop_AnimationExtensions.
	/// </summary>
	public static class AnimationExtensions
	{
		#region ScaleToLocal(); RotateToLocal(); SharedMaterialColorTo();
		/// <summary>
		/// Scales the transform to localScale.
		/// </summary>
		public static Prop_Animator ScaleToLocal(this Transform transform, Vector3 localScale, float duration, Prop_EasingEquations.EaseType easeType, bool ignoreTimeScale = false)
		{
			Vector3 from = transform.localScale;
			return Prop_Animator.Tween(transform.gameObject, "ScaleToLocal", duration, easeType, ignoreTimeScale, 0f,
				value => transform.localScale = Vector3.Lerp(from, localScale, value));
		}

		/// <summary>
		/// Turns the transform to the local euler angles, the short way round.
		/// </summary>
		public static Prop_Animator RotateToLocal(this Transform transform, Vector3 localEulerAngles, float duration, Prop_EasingEquations.EaseType easeType)
		{
			Quaternion from = transform.localRotation;
			Quaternion to = Quaternion.Euler(localEulerAngles);
			return Prop_Animator.Tween(transform.gameObject, "RotateToLocal", duration, easeType, false, 0f,
				value => transform.localRotation = Quaternion.Slerp(from, to, value));
		}

		/// <summary>
		/// Fades the renderer's shared material, and so every renderer sharing it, to color.
		/// </summary>
		public static Prop_Animator SharedMaterialColorTo(this Renderer renderer, Color color, float duration, Prop_EasingEquations.EaseType easeType)
		{
			Color from = renderer.sharedMaterial.color;
			return Prop_Animator.Tween(renderer.gameObject, "SharedMaterialColorTo", duration, easeType, false, 0f,
				value => renderer.sharedMaterial.color = Color.Lerp(from, color, value));
		}
		#endregion
	}
}
