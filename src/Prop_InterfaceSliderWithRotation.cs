/*
 * Slider variant whose tracks and thumb are nine-slice sprites, each given the same caps, rotation
 * and anchor settings. It reuses the value, travel range, Container and clipping members it
 * inherits. The thumb is placed from the value plus thumbOffset, and pan input maps touch x back
 * to a value as the plain slider does. UpdateDisplay runs from Start and sets maxValue and the
 * collider that the gesture needs.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Slider With Rotation")]
public class Prop_InterfaceSliderWithRotation : Prop_InterfaceNineSliceProgressBar
{
	/// <summary>
	/// Unlike Prop_InterfaceSlider, this setter notifies no listener. Example with maxValue 100 and
	/// thumbOffset (5, 3): a value of 0.5 puts the thumb at x 0 + 5 = 5, y 3.
	/// </summary>
	public override float SliderValue {
		get {
			return _sliderValue;
		}
		
		set {
			_sliderValue = Mathf.Clamp01(value);
			Vector3 p = Thumb.localPosition;
			
			p.x = _sliderValue * (maxValue * 2f) - maxValue;
			p.x += thumbOffset.x;
			// The thumb's previous y is overwritten by thumbOffset.y alone.
			p.y = thumbOffset.y;
			
			Thumb.localPosition = p;
			
			ClipTracks();
		}
	}
	
	private Prop_InterfaceNineSliceSprite _thumbSprite;
	private Prop_InterfaceNineSliceSprite ThumbSprite {
		get {
			if (_thumbSprite) {
				return _thumbSprite;
			}
			_thumbSprite = this.FindOrAdd<Prop_InterfaceNineSliceSprite>(Thumb.gameObject);
			return _thumbSprite;
		}
	}
	
	private Transform _thumb;
	private Transform Thumb {
		get {
			if (_thumb) {
				return _thumb;
			}
			_thumb = FindOrCreate("Thumb", Container);
			_thumb.localPosition = new Vector3(0f, 0f, -10f);
			return _thumb;
		}
	}
	
	/// <summary>
	/// The gesture requires a collider hit; UpdateDisplay, run last here, is what finds or adds the
	/// BoxCollider.
	/// </summary>
	protected override void Start()
	{	
		Prop_PanGestureRecognizer panGestureRecognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(gameObject);
		panGestureRecognizer.requireCollision = true;
		panGestureRecognizer.consumeTouches = true;
		panGestureRecognizer.gestureRecognizerEventHandler = OnSliderPan;
		
		UpdateDisplay();
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
	}
	
	private void OnSliderPan(Prop_GestureRecognizer gestureRecognizer)
	{
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Changed) {
			return;
		}
		
		// thumbOffset.x is not removed from the touch x, so the thumb sits that far from the
		// finger.
		Vector3 p = Container.InverseTransformPoint(gestureRecognizer.gestureTouches[0].position);
		
		p.x = Mathf.Clamp(p.x, -maxValue, maxValue);
		
		SliderValue = (p.x + maxValue) / (maxValue * 2f);
	}
	
	public Vector2 thumbSize;
	public Vector2 thumbOffset;
	
	public override void UpdateDisplay()
	{
		// All three sprites share caps, rotation, type and anchor; the tracks share Size while the
		// thumb takes thumbSize.
		MinimumTrackSprite.TopLeftCap = TopLeftCap;
		MinimumTrackSprite.BottomRightCap = BottomRightCap;
		MinimumTrackSprite.Rotation = Rotation;
		MinimumTrackSprite.Type = Type;
		MinimumTrackSprite.AnchorPoint = AnchorPoint;
		MinimumTrackSprite.Size = Size;
		
		MinimumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(0), 0);
		MinimumTrackSprite.UpdateMesh();
		MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material;
		
		MaximumTrackSprite.TopLeftCap = TopLeftCap;
		MaximumTrackSprite.BottomRightCap = BottomRightCap;
		MaximumTrackSprite.Rotation = Rotation;
		MaximumTrackSprite.Type = Type;
		MaximumTrackSprite.AnchorPoint = AnchorPoint;
		MaximumTrackSprite.Size = Size;
		
		MaximumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(1), 0);
		MaximumTrackSprite.UpdateMesh();
		MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material;
		
		ThumbSprite.TopLeftCap = TopLeftCap;
		ThumbSprite.BottomRightCap = BottomRightCap;
		ThumbSprite.Rotation = Rotation;
		ThumbSprite.Type = Type;
		ThumbSprite.AnchorPoint = AnchorPoint;
		ThumbSprite.Size = thumbSize;
		
		ThumbSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(2), 0);
		ThumbSprite.UpdateMesh();
		ThumbSprite.GetComponent<MeshRenderer>().sharedMaterial = material;
		
		// Only the two tracks set the bounds; the Max with 0 keeps a negative size out.
		float maxHeigh  = Mathf.Max(Mathf.Max(MinimumTrackSprite.Height, MaximumTrackSprite.Height), 0);
		float maxWidth  = Mathf.Max(Mathf.Max(MinimumTrackSprite.Width,  MaximumTrackSprite.Width), 0);
		
		// Travel covers the full track width, unlike the plain slider, which subtracts the thumb.
		// Example: tracks 200 wide give maxValue 100.
		maxValue = Mathf.Max(maxWidth / 2, 1f);
		
		Vector3 pos = Vector3.zero;
		
		// pos only centres the collider; Container is not moved here. Example: BottomRight with
		// 200 by 30 gives (-100, 15).
		switch (anchorPoint) {
		case AnchorPoint.TopLeft:
			pos = new Vector3( Mathf.FloorToInt(maxWidth * 0.5f), Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
		case AnchorPoint.TopMiddle:
			pos = new Vector3(0, Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
		case AnchorPoint.TopRight:
			pos = new Vector3(Mathf.FloorToInt(maxWidth * -0.5f), Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
			
			
		case AnchorPoint.MiddleLeft:
			pos = new Vector3(Mathf.FloorToInt(maxWidth  *  0.5f), 0, 0);
			break;
		case AnchorPoint.MiddleMiddle:
			pos = new Vector3(0, 0f, 0);
			break;
		case AnchorPoint.MiddleRight:
			pos = new Vector3(Mathf.FloorToInt(maxWidth  * -0.5f), 0, 0);
			break;
			
			
		case AnchorPoint.BottomLeft:
			pos = new Vector3(Mathf.FloorToInt(maxWidth * 0.5f), Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;
		case AnchorPoint.BottomMiddle:
			pos = new Vector3(0, Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;
		case AnchorPoint.BottomRight:
			pos = new Vector3(Mathf.FloorToInt(maxWidth * -0.5f), Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;	
		}
		
		// The thumb is placed for the stored value and offset, as SliderValue places it.
		Thumb.localPosition = new Vector3(_sliderValue * (maxValue * 2f) - maxValue + thumbOffset.x, thumbOffset.y, Thumb.localPosition.z);
		
		// No BoxCollider is required by attribute on this class, so one is added if missing.
		BoxCollider boxCollider = this.FindOrAdd<BoxCollider>(gameObject);
		boxCollider.center = pos;
		boxCollider.size = new Vector3(maxWidth, maxHeigh, 20);
		
		ClipTracks();
	}
	
}
