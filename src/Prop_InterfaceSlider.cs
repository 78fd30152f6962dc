/*
 * Draws a horizontal slider from three atlas sprites: a minimum track, a maximum track and a
 * thumb. They sit as children of a Container transform and are looked up by name or created on
 * first use. A pan over the BoxCollider is turned into Container-local x, mapped to a 0 to 1
 * value, and the thumb moves to match. ClipTracks then trims the minimum track so its far edge
 * follows the thumb, working from an unclipped copy that UpdateDisplay takes on every rebuild.
 * UpdateDisplay runs from Start and also sets the travel range, anchor offset and collider.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Slider")]
[RequireComponent(typeof(BoxCollider))]
public class Prop_InterfaceSlider : Prop_InterfaceAtlasItem
{
	/// <summary>
	/// Called with this slider after every SliderValue assignment, including each pan step, even
	/// when the clamped value did not change; UpdateDisplay moves the thumb without calling it.
	/// </summary>
	public Action<Prop_InterfaceSlider> valueChanged;

	public Material material;
	[SerializeField]
	protected Material _defaultMaterial;
	
	/// <summary>
	/// The getter returns material while the setter writes both material and _defaultMaterial, so
	/// assigning material directly also changes what this returns.
	/// </summary>
	public Material DefaultMaterial {
		get {
			return material;
		}
		set {
			_defaultMaterial = value;
			material = value;
		}
	}
	
	/// <summary>
	/// Normalised position held in 0 to 1; 0 puts the thumb at -_maxValue and 1 at +_maxValue in
	/// Container space.
	/// </summary>
	private float _sliderValue = 0.5f;
	
	public float SliderValue {
		get {
			return _sliderValue;
		}
		set {
			_sliderValue = Mathf.Clamp01(value);
			Vector3 p = Thumb.localPosition;
			// Out-of-range values are clamped, not rejected. Example with _maxValue 90: a value of
			// 0.25 gives x = 0.25 * 180 - 90 = -45, while the thumb's y and z are kept.
			p.x = _sliderValue * (_maxValue * 2f) - _maxValue;
			Thumb.localPosition = p;
			// Clipping runs before listeners are told, so a handler already sees the trimmed
			// track.
			ClipTracks();
			if (valueChanged != null) {
				valueChanged(this);
			}
		}
	}
		
	private Prop_InterfaceSprite _minimumTrackSprite;
	private Prop_InterfaceSprite MinimumTrackSprite {
		get {
			if (_minimumTrackSprite) {
				return _minimumTrackSprite;
			}
			// Adding the sprite also brings the MeshFilter and MeshRenderer it requires, which
			// UpdateDisplay and the filter lookup rely on.
			_minimumTrackSprite = this.FindOrAdd<Prop_InterfaceSprite>(MinimumTrack.gameObject);
			return _minimumTrackSprite;
		}
	}

	private Prop_InterfaceSprite _maximumTrackSprite;
	private Prop_InterfaceSprite MaximumTrackSprite {
		get {
			if (_maximumTrackSprite) {
				return _maximumTrackSprite;
			}
			_maximumTrackSprite = this.FindOrAdd<Prop_InterfaceSprite>(MaximumTrack.gameObject);
			return _maximumTrackSprite;
		}
	}
		
	private Prop_InterfaceSprite _thumbSprite;
	private Prop_InterfaceSprite ThumbSprite {
		get {
			if (_thumbSprite) {
				return _thumbSprite;
			}
			_thumbSprite = this.FindOrAdd<Prop_InterfaceSprite>(Thumb.gameObject);
			return _thumbSprite;
		}
	}
	
	/// <summary>
	/// Unclipped copy of the minimum track's vertices and uvs; ClipTracks always measures from it,
	/// so repeated clipping does not compound on an already trimmed mesh.
	/// </summary>
	[SerializeField]
	protected Mesh _minimumTrackMesh;
	protected Mesh MinimumTrackMesh {
		get {
			return _minimumTrackMesh;
		}
		set {
			_minimumTrackMesh = value;
		}
	}
	
	private MeshFilter _minimumTrackFilter;
	private MeshFilter MinimumTrackFilter {
		get {
			if (_minimumTrackFilter) {
				return _minimumTrackFilter;
			}
			// Through the sprite, which brings the filter, so a SliderValue set before Start finds one.
			_minimumTrackFilter = MinimumTrackSprite.GetComponent<MeshFilter>();
			return _minimumTrackFilter;
		}
	}
	
	private Transform _minimumTrack;
	private Transform MinimumTrack {
		get {
			if (_minimumTrack) {
				return _minimumTrack;
			}
			_minimumTrack = FindOrCreate("MinimumTrack", Container);
			_minimumTrack.localPosition = Vector3.zero;
			return _minimumTrack;
		}
	}
	
	private Transform _maximumTrack;
	private Transform MaximumTrack {
		get {
			if (_maximumTrack) {
				return _maximumTrack;
			}
			_maximumTrack = FindOrCreate("MaximumTrack", Container);
			// The z offsets keep the layers apart: thumb at -10, minimum track at 0, maximum track
			// at 10; the collider depth of 20 set in UpdateDisplay spans exactly this range.
			_maximumTrack.localPosition = new Vector3(0f, 0f, 10f);
			return _maximumTrack;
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
	
	private Transform _container;
	private Transform Container {
		get {
			if (_container) {
				return _container;
			}
			_container = FindOrCreate("Container", transform);
			return _container;
		}
	}

	/// <summary>
	/// Half the thumb's travel in Container units; UpdateDisplay recomputes it and never lets it
	/// drop below 1, so the divisions by _maxValue * 2 cannot reach zero.
	/// </summary>
	private float _maxValue = 1f;

	protected override void Start()
	{
		base.Start();

		// The gesture needs a hit on a collider, hence the required BoxCollider, and it consumes
		// its touches.
		Prop_PanGestureRecognizer panGestureRecognizer = this.FindOrAdd<Prop_PanGestureRecognizer>(gameObject);
		panGestureRecognizer.requireCollision = true;
		panGestureRecognizer.consumeTouches = true;
		panGestureRecognizer.gestureRecognizerEventHandler = OnSliderPan;

		UpdateDisplay();
	}

	private void OnSliderPan(Prop_GestureRecognizer gestureRecognizer)
	{
		// Only Changed updates move the thumb; every other state returns without touching the
		// value.
		if (gestureRecognizer.state != Prop_GestureRecognizerState.Changed) {
			return;
		}
		
		// Only the first touch is used, brought into Container space where the thumb's x is
		// measured.
		Vector3 p = Container.InverseTransformPoint(gestureRecognizer.gestureTouches[0].position);
		
		p.x = Mathf.Clamp(p.x, -_maxValue, _maxValue);
		
		// Inverse of the SliderValue mapping. Example with _maxValue 90: a touch at x 45 gives (45
		// + 90) / 180 = 0.75; x beyond ±90 was clamped first, so the result stays in 0 to 1.
		SliderValue = (p.x + _maxValue) / (_maxValue * 2f);
	}
	
	protected virtual void ClipTracks()
	{
		Mesh m = MinimumTrackFilter.sharedMesh;
		// Until UpdateDisplay has taken its snapshot, or while either mesh is empty, clipping is
		// skipped and the track stays whole.
		if (MinimumTrackMesh == null || m == null || MinimumTrackMesh.vertexCount == 0 || m.vertexCount == 0) {
			return;
		}
		
		// Fraction of the track lying left of the thumb centre, treating the track as centred on x
		// 0. Example: width 200 and thumb x -45 give (-45 + 100) / 200 = 0.275; Mathf.Lerp clamps
		// it, so the cut stays within the span.
		float p = (Thumb.localPosition.x + MinimumTrackSprite.Width * 0.5f) / MinimumTrackSprite.Width;
		
		Vector3[] oldVertices = MinimumTrackMesh.vertices;
		// Vertices 0 and 3 of the snapshot are taken as the two ends of the span, and their uvs
		// are read too, so the texture is cut rather than squeezed.
		float x0 = oldVertices[0].x;
		float y0 = oldVertices[0].y;
		float x3 = oldVertices[3].x;
		float y3 = oldVertices[3].y;
		
		Vector2[] uv = MinimumTrackMesh.uv;
		float u0 = uv[0].x;
		float v0 = uv[0].y;
		float u3 = uv[3].x;
		float v3 = uv[3].y;
		
		float	x = Mathf.Lerp(x0, x3, p);
		float	u = Mathf.Lerp(u0, u3, p);
		
		Vector3[] newVertices = m.vertices;
		// Vertices 1 and 3 of the live mesh move to the cut x, keeping the snapshot's y values,
		// and their uvs move by the same fraction.
		newVertices[1] = new Vector3(x, y0, 0);
		newVertices[3] = new Vector3(x, y3, 0);
		m.vertices = newVertices;
		
		Vector2[] newUv = m.uv;
		newUv[1] = new Vector2(u, v0);
		newUv[3] = new Vector2(u, v3);
		m.uv = newUv;
	}

	public virtual void UpdateDisplay()
	{
		//
		//  Setup the minimum track sprite
		//
		
		MinimumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(0), 0);
		// UpdateMesh replaces the filter's mesh, so earlier clipping is lost here and ClipTracks
		// reruns at the end.
		MinimumTrackSprite.UpdateMesh();
		MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = DefaultMaterial;
		
		// Takes an unclipped snapshot right after the sprite mesh is rebuilt and before ClipTracks
		// runs, into the mesh made for the first one.
		if (MinimumTrackMesh == null) {
			MinimumTrackMesh = new Mesh();
		}
		MinimumTrackMesh.vertices = MinimumTrackFilter.sharedMesh.vertices;
		MinimumTrackMesh.uv = MinimumTrackFilter.sharedMesh.uv;
		
		// Setup the maximum track sprite
		MaximumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(1), 0);
		MaximumTrackSprite.UpdateMesh();
		MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = DefaultMaterial;
		
		// Setup the thumb sprite
		ThumbSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(2), 0);
		ThumbSprite.UpdateMesh();
		ThumbSprite.GetComponent<MeshRenderer>().sharedMaterial = DefaultMaterial;
		
		// Find out the metrics
		float maxHeigh  = Mathf.Max(Mathf.Max(MinimumTrackSprite.Height, MaximumTrackSprite.Height), ThumbSprite.Height);
		float maxWidth  = Mathf.Max(Mathf.Max(MinimumTrackSprite.Width,  MaximumTrackSprite.Width),  ThumbSprite.Width);
		// Travel is the widest sprite minus the thumb, halved, so the thumb stays within that
		// width at both ends. Example: widest 200 and thumb 20 give 90.
		_maxValue = Mathf.Max((maxWidth - ThumbSprite.Width) / 2f, 1f);
		// The thumb is placed for the stored value on this travel range, as SliderValue places it.
		Thumb.localPosition = new Vector3(_sliderValue * (_maxValue * 2f) - _maxValue, Thumb.localPosition.y, Thumb.localPosition.z);
		
		// Container is shifted by half the bounds so the slider's origin sits at the chosen corner
		// or edge, floored to whole units. Example: TopLeft with 200 by 30 gives (100, -15).
		switch (AnchorPoint) {
		case AnchorPoint.TopLeft:
			Container.localPosition   = new Vector3( Mathf.FloorToInt( maxWidth * 0.5f), Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
		case AnchorPoint.TopMiddle:
			Container.localPosition   = new Vector3(                                  0, Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
		case AnchorPoint.TopRight:
			Container.localPosition   = new Vector3( Mathf.FloorToInt( maxWidth * -0.5f), Mathf.FloorToInt(maxHeigh * -0.5f), 0);
			break;
		
		case AnchorPoint.MiddleLeft:
			Container.localPosition   = new Vector3( Mathf.FloorToInt(maxWidth  *  0.5f),  Mathf.FloorToInt(         0f), 0);
			break;
		case AnchorPoint.MiddleMiddle:
			Container.localPosition   = new Vector3(                                  0,                           0f, 0);
			break;
		case AnchorPoint.MiddleRight:
			Container.localPosition   = new Vector3( Mathf.FloorToInt(maxWidth  * -0.5f),  Mathf.FloorToInt(         0f), 0);
			break;
		
		case AnchorPoint.BottomLeft:
			Container.localPosition   = new Vector3( Mathf.FloorToInt( maxWidth *  0.5f),  Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;
		case AnchorPoint.BottomMiddle:
			Container.localPosition   = new Vector3(                                 0 ,   Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;
		case AnchorPoint.BottomRight:
			Container.localPosition   = new Vector3( Mathf.FloorToInt(maxWidth  * -0.5f),  Mathf.FloorToInt(maxHeigh * 0.5f), 0);
			break;	
		}

		BoxCollider boxCollider = GetComponent<BoxCollider>();
		// The collider is centred on Container so it covers the drawn bounds wherever the anchor
		// puts them.
		boxCollider.center = Container.localPosition;
		boxCollider.size = new Vector3(maxWidth, maxHeigh, 20.0f);
		
		ClipTracks();
	}
}
