using UnityEngine;
using System;

/// <summary>
/// The tweens the game calls on transforms, renderers, objects and audio sources. Each returns
/// the Prop_Animator doing the work (on the target's object); a new tween of the same kind on the
/// same target replaces the running one. A duration of 0 sets the end at once. ignoreTimeScale
/// runs it on real time (pause and results screens run with Time.timeScale at 0); delay waits
/// that long before it starts. The tweens used only where Prop_Animation is imported are in
/// Prop_Animation.AnimationExtensions.
/// </summary>
public static class Prop_AnimationExtensions
{
	#region MoveToLocal(); MaterialColorTo(); RecursiveMaterialColorTo(); PitchTo(); DelayMethod();
	/// <summary>
	/// Moves the transform to localPosition.
	/// </summary>
	public static Prop_Animator MoveToLocal(this Transform transform, Vector3 localPosition, float duration = 0f, Prop_EasingEquations.EaseType easeType = Prop_EasingEquations.EaseType.linear, bool ignoreTimeScale = false, float delay = 0f)
	{
		Vector3 from = transform.localPosition;
		return Prop_Animator.Tween(transform.gameObject, "MoveToLocal", duration, easeType, ignoreTimeScale, delay,
			value => transform.localPosition = Vector3.Lerp(from, localPosition, value));
	}

	/// <summary>
	/// Fades the renderer's own material to color.
	/// </summary>
	public static Prop_Animator MaterialColorTo(this Renderer renderer, Color color, float duration, Prop_EasingEquations.EaseType easeType = Prop_EasingEquations.EaseType.linear, bool ignoreTimeScale = false)
	{
		Color from = renderer.material.color;
		return Prop_Animator.Tween(renderer.gameObject, "MaterialColorTo", duration, easeType, ignoreTimeScale, 0f,
			value => renderer.material.color = Color.Lerp(from, color, value));
	}

	/// <summary>
	/// Fades the material of every renderer of the object and below it (switched off ones too) to
	/// color, each from its own colour.
	/// </summary>
	public static Prop_Animator RecursiveMaterialColorTo(this GameObject gameObject, Color color, float duration = 0f, Prop_EasingEquations.EaseType easeType = Prop_EasingEquations.EaseType.linear, bool ignoreTimeScale = false)
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
		Color[] from = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
			from[i] = renderers[i].material.color;
		return Prop_Animator.Tween(gameObject, "RecursiveMaterialColorTo", duration, easeType, ignoreTimeScale, 0f, value =>
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] != null)
					renderers[i].material.color = Color.Lerp(from[i], color, value);
			}
		});
	}

	/// <summary>
	/// Bends the source's pitch to pitch.
	/// </summary>
	public static Prop_Animator PitchTo(this AudioSource source, float pitch, float duration, Prop_EasingEquations.EaseType easeType)
	{
		float from = source.pitch;
		return Prop_Animator.Tween(source.gameObject, "PitchTo", duration, easeType, false, 0f,
			value => source.pitch = Mathf.Lerp(from, pitch, value));
	}

	/// <summary>
	/// Calls method after delay seconds of real time, so also while Time.timeScale is 0.
	/// </summary>
	public static Prop_Animator DelayMethod(this Component component, float delay, Action method)
	{
		return Prop_Animator.Delay(component.gameObject, delay, method);
	}
	#endregion
}
