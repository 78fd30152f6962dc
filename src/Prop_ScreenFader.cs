using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen fade to and from black. alpha is 1 when the scene is fully visible and 0 when it
/// is black. A one-way fade takes speed seconds of real time, so fades also run while
/// Time.timeScale is 0 (results screen). A new fade takes over from any fade still running.
/// If the object has a renderer, its material's alpha is kept at 1 - alpha.
/// </summary>
public class Prop_ScreenFader : MonoBehaviour
{
	#region Declarations
	/// <summary>
	/// 1 = scene visible, 0 = black.
	/// </summary>
	public float alpha = 1f;

	/// <summary>
	/// Seconds a fade from one end to the other takes. TransitionFade takes this long in all.
	/// </summary>
	public float speed = 1f;

	/// <summary>
	/// Raised by every fade started; a running fade stops once it no longer holds the latest id.
	/// </summary>
	int fadeID;

	/// <summary>
	/// The alpha last written to the renderer's material.
	/// </summary>
	float shownAlpha = float.NaN;
	#endregion

	#region FadeIn(); FadeOut(); TransitionFade(); Fade();
	/// <summary>
	/// Fades the scene to black (alpha to 0).
	/// </summary>
	public void FadeIn()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(true));
	}

	/// <summary>
	/// Fades back from black to the scene (alpha to 1).
	/// </summary>
	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine(Fade(false));
	}

	/// <summary>
	/// Dips to black in speed / 2 seconds and comes back in speed / 2 seconds.
	/// </summary>
	public void TransitionFade()
	{
		StopAllCoroutines();
		StartCoroutine(Transition(++fadeID));
	}

	/// <summary>
	/// The fade itself, to black (toBlack) or back to the scene; it ends when alpha gets there.
	/// It may be run by another script (yield return StartCoroutine(fader.Fade(true))).
	/// </summary>
	public IEnumerator Fade(bool toBlack)
	{
		return Run(++fadeID, toBlack ? 0f : 1f, speed);
	}
	#endregion

	IEnumerator Transition(int id)
	{
		IEnumerator down = Run(id, 0f, speed * 0.5f);
		while(down.MoveNext())
			yield return down.Current;
		IEnumerator up = Run(id, 1f, speed * 0.5f);
		while(up.MoveNext())
			yield return up.Current;
	}

	/// <summary>
	/// Moves alpha towards target by the real time passed each frame over duration.
	/// </summary>
	IEnumerator Run(int id, float target, float duration)
	{
		float last = Time.realtimeSinceStartup;
		while(id == fadeID && alpha != target)
		{
			yield return null;
			if(id != fadeID)
				yield break;
			float now = Time.realtimeSinceStartup;
			float step = duration > 0f ? (now - last) / duration : 1f;
			last = now;
			// The small margin absorbs float rounding of the clock, so a fade of speed seconds
			// ends on its last frame.
			if(Mathf.Abs(target - alpha) <= step + 0.001f)
				alpha = target;
			else
				alpha += alpha < target ? step : -step;
			ShowAlpha();
		}
	}

	void LateUpdate()
	{
		// Catches alpha set directly by other scripts.
		ShowAlpha();
	}

	void ShowAlpha()
	{
		if(alpha == shownAlpha || renderer == null)
			return;
		shownAlpha = alpha;
		Color color = renderer.material.color;
		color.a = 1f - alpha;
		renderer.material.color = color;
	}
}
