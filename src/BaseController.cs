/*
 * Serves as a base for interface controllers: it gives empty virtual hooks for enable, disable,
 * back presses and scroll events that subclasses override, plus a factory for a full-screen
 * horizontal scroll area whose callbacks feed those hooks.
 */
using UnityEngine;

public class BaseController : MonoBehaviour 
{
	/// <summary>
	/// Screen width relative to a 1536-pixel reference, so a 768-wide screen gives 0.5 and a
	/// 1536-wide screen gives 1.
	/// </summary>
	public float Scale { get { return (float)Screen.width / 1536.0f; } }
		
	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
	
	protected virtual void OnBackButtonPressed() { }
	
	protected virtual void OnScrollAreaDidScroll(Prop_InterfaceScrollArea scrollArea) { }

	protected virtual void OnManualScrollDecelrate(Prop_InterfaceScrollArea scrollArea, Vector2 velocity) { }
	
	protected virtual void OnHardwareBackButtonEvent(object sender, System.EventArgs e) 
	{
		
	}
		
	/// <summary>
	/// Runs as a coroutine and waits for the end of two frames before calling OnBackButtonPressed.
	/// </summary>
	System.Collections.IEnumerator DelayedBack()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		OnBackButtonPressed();
	}
	
	protected Prop_InterfaceScrollArea CreateScrollArea()
	{
		GameObject scrollAreaGO = new GameObject("Scroll Area");
		scrollAreaGO.transform.parent = transform;
		Prop_InterfaceScrollArea scrollArea = scrollAreaGO.AddComponent<Prop_InterfaceScrollArea>();
		// With a TopLeft anchor, a local y of Screen.height puts the area's top edge at the top of
		// the screen.
		scrollArea.transform.localPosition = new Vector3(0, Screen.height, 0);
		scrollArea.AnchorPoint = AnchorPoint.TopLeft;
		scrollArea.VerAlignment = VerAlignment.Top;
		scrollArea.HorAlignment = HorAlignment.Left;
		scrollArea.IsAutoPositioned = true;
		scrollArea.Size = new Vector2(Screen.width, Screen.height);
		scrollArea.ScrollsHorizontally = true;
		scrollArea.ScrollsVertically = false;
		// Binding the virtual methods here routes scroll events to whatever a subclass overrides.
		scrollArea.scrollAreaDidScroll = OnScrollAreaDidScroll;
		scrollArea.manualScrollDecelrate = OnManualScrollDecelrate;
		
		return scrollArea;
	}
	
	protected virtual void UpdateInterface() { }
}
