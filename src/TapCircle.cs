/*
 * A tappable on-screen circle that appears at a random HUD position and shrinks its inner part to
 * nothing over a given time. It reports a tap to its TapComboSystem owner, or, if flagged
 * firstTapper, the timer running out; the owner must first be set with SetOwner.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class TapCircle : MonoBehaviour
{

	public bool firstTapper;
	
	public Vector3[] locations;
	
	public Transform part;
	public ParticleSystem particle;
	
	private TapComboSystem owner;
	private Renderer[] renderers;
	
	
	// Awake.
	private void Awake ()
	{
		// Renderers are gathered here so that Activate can hide or show the whole circle at once.
		renderers = GetComponentsInChildren<Renderer>();
		
		Activate(false, 0f);
	}
	
	
	// Start.
	private void Start ()
	{
		particle.startSize *= transform.localScale.x;
	}
	
	
	// Set owner.
	public void SetOwner (TapComboSystem theOwner)
	{
		owner = theOwner;
	}
	
	
	// Activate.
	public void Activate (bool active, float theTimer)
	{
		collider.enabled = active;
		if (active)
		{
			part.localScale = Vector3.one;
			
			// Set the position raondomly within the bounds;
			float TCWidth = collider.bounds.size.x;
			float TCHeight = collider.bounds.size.y;
			
			// x runs from the circle's width to the screen width, and y from its height to 80% of
			// the screen height; for example, a 50x40 circle on a 1000x600 screen gets x in
			// 50-1000 and y in 40-480.
			Rect bounds = new Rect(TCWidth, 
								   TCHeight, 
								   Screen.width - TCWidth, 
								   Screen.height - (Screen.height * .2f) - TCHeight);
			
			transform.localPosition = new Vector3(Random.Range(bounds.xMin, bounds.xMax), Random.Range(bounds.yMin, bounds.yMax), -50);
			
			StartCoroutine("Timer", theTimer);
		}
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = active;
		}
	}
	
	
	// We are tapped.
	private void Button ()
	{
		owner.TapRecieved(this);
		
		// Stopping Timer keeps a tapped circle from reporting a timeout later.
		StopCoroutine("Timer");
		Activate(false, 0f);
	}
	private IEnumerator Timer (float theTimer)
	{
		part.ScaleToLocal(Vector3.zero, theTimer, Prop_EasingEquations.EaseType.linear);
		yield return new WaitForSeconds(theTimer);
		if (firstTapper)
		{
			owner.ReportTimerEnded();
		}
	}
}
