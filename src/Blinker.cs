using UnityEngine;
using System;

namespace Prop_Animation
{
	/// <summary>
	/// Draws the eye to its object (the menu tutorial's next button): Fader fades the material's
	/// alpha down and back up, over and over, until Stop puts the colour back.
	/// </summary>
	public class Blinker : MonoBehaviour
	{
		#region Declarations
		/// <summary>
		/// The share of its own alpha the object fades down to.
		/// </summary>
		const float FadedAlpha = 0.3f;

		/// <summary>
		/// Seconds of one fade, down or up.
		/// </summary>
		const float FadeTime = 0.5f;

		/// <summary>
		/// The colour before the blinking, put back by Stop.
		/// </summary>
		Color color;
		bool blinking;
		Prop_Animator animator;
		#endregion

		#region Fader(); Stop();
		/// <summary>
		/// Starts blinking (again, from where it is, if it was already).
		/// </summary>
		public void Fader()
		{
			if (!blinking)
				color = renderer.material.color;
			blinking = true;
			FadeDown();
		}

		/// <summary>
		/// Ends the blinking and puts the colour back.
		/// </summary>
		public void Stop()
		{
			if (!blinking)
				return;
			blinking = false;
			animator.animatorDidComplete = null;
			animator.AnimationControl.Stop();
			renderer.material.color = color;
		}

		void FadeDown()
		{
			Fade(new Color(color.r, color.g, color.b, color.a * FadedAlpha), FadeUp);
		}

		void FadeUp()
		{
			Fade(color, FadeDown);
		}

		void Fade(Color to, Action next)
		{
			animator = renderer.MaterialColorTo(to, FadeTime, Prop_EasingEquations.EaseType.easeInOutQuad, false);
			animator.animatorDidComplete = next;
		}
		#endregion
	}
}
