/*
 * Loops a show, move and hide cycle for one object between two local positions. LateUpdate starts
 * Play whenever _isPlaying is false, and Play holds it true for a whole cycle, so only one cycle
 * runs at a time. OnEnable resets the object to positions[0], hides it and holds the first cycle
 * back by startDelay. The hand-written waits compare against Time.realtimeSinceStartup, so they
 * measure real time rather than scaled game time.
 */
using UnityEngine;
using System.Collections;
using Prop_Animation;

public class ArrowAnimations : MonoBehaviour 
{
	Transform _transform;
	public Vector3[] positions;
	public Prop_EasingEquations.EaseType easeType;
	public float rate = 0.6f;
	public float startDelay = 0.6f;
	public float waitDelay = 1.8f;
	
	/// <summary>
	/// Gate shared by LateUpdate, PlayWithDelay and Play: while true, no new Play cycle is started.
	/// </summary>
	public bool _isPlaying;
		
	void Start () 
	{
		_transform = transform;
		_transform.localPosition = positions[0];
		_isPlaying = true; 
		renderer.enabled = false;
	}
	void OnEnable () 
	{
		_transform = transform;
		_transform.localPosition = positions[0];
		_isPlaying = true;
		renderer.enabled = false;
		StartCoroutine("PlayWithDelay");
	}	
	
	IEnumerator PlayWithDelay()
	{
		// Skipping one frame first means the delay is timed from the frame after enabling.
		yield return null;
		float time = Time.realtimeSinceStartup + startDelay;
		while(time > Time.realtimeSinceStartup)
		{	
			yield return new WaitForEndOfFrame();
		}
		// Clearing the gate here lets LateUpdate start the first cycle.
		_isPlaying = false;			
	}

	void LateUpdate()
	{
		// Runs every frame, but Play sets _isPlaying back to true at its very start, so at most
		// one cycle starts per gap.
		if(!_isPlaying) StartCoroutine(Play());
	}
		
	/// <summary>
	/// With the defaults the object stays hidden-free at positions[0] for 0.6 s, eases to
	/// positions[1] over 0.6 s, stays visible for 1.2 s of scaled time plus 1.2 s of real time,
	/// then hides for 1.8 s before the next cycle.
	/// </summary>
	IEnumerator Play()
	{
		_isPlaying = true;
		renderer.enabled = true;
		// Snaps back to the start so each cycle begins from positions[0] again.
		_transform.localPosition = positions[0];
		float time = Time.realtimeSinceStartup + rate;
		while(time > Time.realtimeSinceStartup)
		{	
			yield return new WaitForEndOfFrame();
		}		
		_transform.MoveToLocal(positions[1],rate,easeType,true);
		// WaitForSeconds uses scaled time, unlike the real-time loop that follows it.
		yield return new WaitForSeconds(rate * 2f);
		time = Time.realtimeSinceStartup + rate * 2f;
		while(time > Time.realtimeSinceStartup)
		{	
			yield return new WaitForEndOfFrame();
		}
		renderer.enabled = false;
		time = Time.realtimeSinceStartup + waitDelay;
		while(time > Time.realtimeSinceStartup)
		{	
			yield return new WaitForEndOfFrame();
		}
		_isPlaying = false;
	}
}
