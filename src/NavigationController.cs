/*
 * Slides one numbered screen on and off horizontally when navigation moves between levels. It runs
 * Will/Did hooks around each slide. A controller reacts only when it is the level being left or
 * the level being entered.
 */
using UnityEngine;
using System;
using System.Collections;
using Prop_Animation;

public class NavigationEventArgs : EventArgs 
{
	public int fromLevel;
	public int toLevel;
}

public class NavigationController : BaseController 
{
	public int index;
	protected int backNavIndex;
	
	
	bool _loaded = false;
	float _duration = .5f; 
	
	protected virtual void Awake()
	{
	}
	
	protected virtual void Start()
	{
		// Level 0 starts on screen; every other level waits one screen-width to the right.
		transform.localPosition = index == 0 ? Vector3.zero : new Vector3(Screen.width, 0, 0);
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	protected virtual void OnNavigationChange(object sender, NavigationEventArgs e)
	{
		// Cancels any Enter or Exit still waiting, so a rapid second change does not fire stale
		// Did hooks.
		StopAllCoroutines();
		
		if (e.fromLevel == index)
		{ 
			StartCoroutine("Exit");

			// Going to a lower level pushes this screen off to the right; otherwise it leaves to
			// the left.
			if (e.toLevel < index) 
			{
				transform.MoveToLocal(new Vector3(Screen.width, 0, 0), _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			} 
			else 
			{
				transform.MoveToLocal(new Vector3(-Screen.width, 0, 0), _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
		}
		else if (e.toLevel == index)
		{
			if (e.fromLevel < index) 
			{
				// The level to go back to is recorded only when arriving from a lower level.
				backNavIndex = e.fromLevel; 
			}
			
			StartCoroutine("Enter");
			
			if (e.fromLevel < index) 
			{
				transform.MoveToLocal(Vector3.zero, _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			} 
			else 
			{
				transform.MoveToLocal(Vector3.zero, _duration, Prop_EasingEquations.EaseType.easeInOutQuad);
			}
		}
	}

	protected virtual void WillExit()
	{
		
	}
	
	protected virtual IEnumerator Exit()
	{
		WillExit();
		
		// The wait matches the slide duration plus one frame, so DidExit runs after the tween has
		// finished.
		yield return new WaitForSeconds(_duration);
		yield return new WaitForEndOfFrame();
		
		DidExit();
	}
	
	protected virtual void DidExit()
	{
		
	}
	
	protected virtual void WillEnter()
	{
		// The interface is built only on the first entry. Overrides of CreateInterface must call
		// base, or _loaded stays false and the interface is rebuilt on every entry.
		if (!_loaded) 
		{
			CreateInterface();
		}
	}
	
	protected virtual IEnumerator Enter()
	{
		WillEnter();
		
		yield return new WaitForSeconds(_duration);
		yield return new WaitForEndOfFrame();
		
		DidEnter();
	}
	
	protected virtual void DidEnter()
	{
		
	}
	
	protected virtual void CreateInterface()
	{
		_loaded = true;
	}
}
