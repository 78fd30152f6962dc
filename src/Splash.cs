/*
 * Finds a screen fader during Awake and loads the Intro scene straight away.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour
{
    public Prop_ScreenFader fader;
	
	void Awake()
	{
        fader = FindObjectOfType(typeof(Prop_ScreenFader)) as Prop_ScreenFader;
        Application.LoadLevel("Intro");
	}
	/// <summary>
	/// Sets the fader fully opaque, starts FadeIn and polls alpha once per frame until it reaches
	/// zero before loading Intro. Each fader access is null-checked, so without a fader Intro loads
	/// at once.
	/// </summary>
	IEnumerator Sequence()
	{
        yield return new WaitForEndOfFrame();
        if(fader != null) fader.speed = 1f;
        if(fader != null) fader.alpha = 1f;
        if(fader != null) fader.FadeIn();
        if(fader != null) while(fader.alpha > 0f)
        {
            Debug.Log("fader.alpha: " + fader.alpha);
            yield return new WaitForEndOfFrame();
        }
        Application.LoadLevel("Intro");
	}
}
