/*
 * A pressable GUI button that draws itself as a nine-slice mesh, which can be rotated or skewed,
 * and that takes input through a hold gesture recognizer. The HoldGestureRecognizer property finds
 * or adds the recognizer and routes its events to OnButtonHold. OnButtonHold moves the button
 * between a pressed phase (OnDown) and a released phase (OnUp), tracked by the goingUp/goingDown
 * pair. A successful release restores the scale, plays the AudioSource and sends MethodToRun with
 * VariableToPass to ScriptToCall. preventClick blocks gesture handling after a release until the
 * reset scheduled through DelayMethod with PreventClickDelay runs. UpdateMesh rebuilds a
 * 16-vertex, nine-quad mesh from Size, AnchorPoint, the caps and the atlas region.
 */
using System;
using UnityEngine;
using Prop_Animation;

[AddComponentMenu("Propulsion/GUI/Rotatable/Button Nine Slice")]
public class Prop_InterfaceNineSliceRotationButton : Prop_InterfaceControl {
	[SerializeField]
	protected bool _isStatic;
	[SerializeField]
	protected bool _visualFeedback;
	[SerializeField]
	protected bool _audioFeedback;
	[SerializeField]
	protected GameObject _scriptToCall;
	[SerializeField]
	protected string _methodToRun;
	[SerializeField]
	protected string _variableToPass;
	[SerializeField]
	protected float _preventClickDelay = 1f;
	[SerializeField]
	protected Prop_InterfaceNineSliceSprite _content;
	[SerializeField]
	protected Vector2 _topLeftCap;
	[SerializeField]
	protected Vector2 _bottomRightCap;
	[SerializeField]
	protected float _rotation;
	[SerializeField]
	protected RotationType _type;

	/// <summary>
	/// While true, OnButtonHold ignores every event. OnUp sets it, and delayed callbacks clear it,
	/// as do OnEnable and ResetPreventClick.
	/// </summary>
	public bool preventClick = false;
	protected Prop_HoldGestureRecognizer _holdGestureRecognizer;
	/// <summary>
	/// goingUp true means released and goingDown true means pressed. OnDown and OnUp flip both, so
	/// repeated Changed events run the press animation once and a release acts once.
	/// </summary>
	private bool goingUp = true;
	/// <summary>
	/// Scale captured in Awake, used as the base for the 0.9 press scale and restored on enable and
	/// disable.
	/// </summary>
	private Vector3 startScale;
	/// <summary>
	/// Last ScaleToLocal tween, kept so that a new press, a release or Reset can stop it first.
	/// </summary>
	protected Prop_Animator _animator;
	private bool goingDown = false;
	
	public bool IsStatic {
		get {
			return this._isStatic;
		}
		set {
			this._isStatic = value;
		}
	}
	
	public bool VisualFeedback {
		get {
			return this._visualFeedback;
		}
		set {
			this._visualFeedback = value;
		}
	}
	
	public bool AudioFeedback {
		get {
			return this._audioFeedback;
		}
		set {
			this._audioFeedback = value;
		}
	}
	
	public GameObject ScriptToCall {
		get {
			return this._scriptToCall;
		}
		set {
			this._scriptToCall = value;
		}
	}
	
	public string MethodToRun {
		get {
			return this._methodToRun;
		}
		set {
			this._methodToRun = value;
		}
	}
	
	public string VariableToPass {
		get {
			return this._variableToPass;
		}
		set {
			this._variableToPass = value;
		}
	}
	
	public Prop_InterfaceNineSliceSprite Content {
		get {
			return this._content;
		}
		set {
			this._content = value;
		}
	}
	
	public Vector2 TopLeftCap {
		get {
			return this._topLeftCap;
		}
		set {
			this._topLeftCap = value;
		}
	}
	
	public Vector2 BottomRightCap {
		get {
			return this._bottomRightCap;
		}
		set {
			this._bottomRightCap = value;
		}
	}
	
	public float Rotation {
		get {
			return this._rotation;
		}
		set {
			this._rotation = value;
		}
	}
	
	public RotationType Type {
		get {
			return this._type;
		}
		set {
			this._type = value;
		}
	}
	
	public float PreventClickDelay {
		get {
			return this._preventClickDelay;
		}
		set {
			this._preventClickDelay = value;
		}
	}

	public override Prop_GuiControlState State {
		get {
			return base.State;
		}
		set {
			// A non-static button uses the state's integer value as its atlas Index, so the frame
			// for each state must sit at that index; Content is switched to the same frame.
			if ((!this.IsStatic)) {
				this.Index = ((int)(value));
				if ((this.Content != null)) {
					this.Content.Index = this.Index;
				}
			}
			base.State = value;
			// Reading HoldGestureRecognizer here can create the recognizer; it is switched off
			// while Disabled so that gestures stop arriving.
			this.HoldGestureRecognizer.enabled = (!(this.State == Prop_GuiControlState.Disabled));
		}
	}
	
	public Prop_HoldGestureRecognizer HoldGestureRecognizer {
		get {
			if ((this._holdGestureRecognizer != null)) {
				this.SetupEventHandler();
				return this._holdGestureRecognizer;
			}
			// Created lazily: the cached recognizer, else an existing component on the object,
			// else a new one.
			this._holdGestureRecognizer = this.gameObject.GetComponent<Prop_HoldGestureRecognizer>();
			if ((this._holdGestureRecognizer == null)) {
				this._holdGestureRecognizer = this.gameObject.AddComponent<Prop_HoldGestureRecognizer>();
				// Only a recognizer added here gets requireCollision; one already on the object
				// keeps its own setting.
				this._holdGestureRecognizer.requireCollision = true;
			}
			// Runs on every access, including the cached path, so a ScriptToCall assigned later is
			// wired up on the next read.
			this.SetupEventHandler();
			return this._holdGestureRecognizer;
		}
	}

	private void SetupEventHandler () {
		// With no ScriptToCall, the recognizer's handler is left as it was and is not pointed at
		// OnButtonHold.
		if (ScriptToCall != null) {
			_holdGestureRecognizer.gestureRecognizerEventHandler = OnButtonHold;
		}
	}

	
	protected override void Awake() {
		base.Awake();
		// The AudioSource is ensured only if AudioFeedback is on at Awake; OnUp plays through the
		// component's audio when AudioFeedback is set.
		if (this.AudioFeedback) {
			AudioSource src = this.GetComponent<AudioSource>();
			if (src == null) {
				src = this.gameObject.AddComponent<AudioSource>();
				// Only a newly added source has playOnAwake turned off.
				src.playOnAwake = false;
			}
		}
		
		// Captured before any press animation can change the scale.
		startScale = transform.localScale;
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		// Clears anything left over from being disabled mid-press: the flags, the tween, the
		// shrunken scale, and an Active state, which goes back to Normal.
		this.preventClick = false;
		goingDown = false;
		goingUp = true;
		this.Reset();
		this.transform.localScale = startScale;
		if (this.State == Prop_GuiControlState.Active) {
			this.State = Prop_GuiControlState.Normal;
		}
	}
	
	private void ResetPreventClick() {
		this.preventClick = false;
	}
	
	private void Reset() {
		if (_animator != null) {
			_animator.AnimationControl.Stop();
		}
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		this.Reset();
		goingDown = false;
		goingUp = true;
		this.transform.localScale = startScale;
	}

	public virtual void OnButtonHold(Prop_GestureRecognizer gestureRecognizer) {
		// The first check returns early, so no branch below runs while preventClick is set.
		if (preventClick) {
			return;
		}
		
		// Press branch: Began or Changed while released calls OnDown, which runs its animation
		// only once per press.
		if (((gestureRecognizer.state == Prop_GestureRecognizerState.Changed) 
		     ||(gestureRecognizer.state == Prop_GestureRecognizerState.Began))
		    &&goingUp 
		    &&(!preventClick)
		    ) {
				OnDown();
		} else if (((gestureRecognizer.state != Prop_GestureRecognizerState.Changed)
		     &&(gestureRecognizer.state != Prop_GestureRecognizerState.Began)
		    &&(gestureRecognizer.state != Prop_GestureRecognizerState.Ended)
		    &&goingDown) || IntroMenu.Loading) {
			// Any other recognizer state while pressed releases without sending the message.
			// IntroMenu.Loading does the same, but only when the press branch did not fire; for
			// example, a Changed event while already down is cancelled during loading.
			OnUp(false);
		} else if ((gestureRecognizer.state == Prop_GestureRecognizerState.Ended)
		    &&(goingDown)) {
			// Only an Ended event while pressed counts as a successful click.
			OnUp(true);
		}
	}

	private void OnDown() {
		// Set on every call, including repeated Changed events, so the State setter runs again
		// each time.
		State = Prop_GuiControlState.Active;
		
		if (!goingDown) {
			if (this._animator != null) {
				this._animator.AnimationControl.Stop();
			}
			goingUp = false;
			goingDown = true;
			if (this.VisualFeedback) {
				if (this._animator != null) {
					this._animator.AnimationControl.Stop();
				}

				this.transform.localScale = this.startScale * .9f;
				
				// The tween is stored so that OnUp, OnDisable or the next press can stop it.
				_animator = this.transform.ScaleToLocal(startScale * .9f, .1f, Prop_EasingEquations.EaseType.linear);
			}
		}

		// OnDown never sets preventClick itself, so this scheduled clear only undoes a block that
		// an earlier OnUp set.
		this.DelayMethod(PreventClickDelay, () => this.preventClick = false);
	}

	private void OnUp(bool successful) {
		// Set before the goingUp check, so even a release that finds the button already up blocks
		// input until the delayed clear.
		preventClick = true;
		if (!goingUp) {
			if (this._animator != null) {
				this._animator.AnimationControl.Stop();
			}
			goingDown = false;
			
			State = Prop_GuiControlState.Normal;
			goingUp = true;
			if (this.VisualFeedback) {
				this.transform.localScale = this.startScale * .9f;
				// Snaps to 90% and tweens back to startScale over 0.1, giving a brief pop on
				// release.
				_animator = this.transform.ScaleToLocal(startScale, .1f, Prop_EasingEquations.EaseType.linear);
			}
			
			if (this.AudioFeedback) {
				audio.Play();
			}
			
			// A GameObject converts to false when it is null or destroyed, so a missing target
			// skips the message, and DontRequireReceiver keeps SendMessage from raising an error
			// when no component has MethodToRun.
			if (this.ScriptToCall && successful) {
				this.ScriptToCall.SendMessage(this.MethodToRun, this.VariableToPass, SendMessageOptions.DontRequireReceiver);
			}
		}
		this.DelayMethod(PreventClickDelay, () => this.preventClick = false);
	}

	/// <summary>
	/// Shrinks the current scale to 90% and schedules a return to startScale after
	/// PreventClickDelay.
	/// </summary>
	private void Popper() {
		this.transform.localScale *= .9f;
		this.DelayMethod(PreventClickDelay, () => this.transform.localScale = startScale);
	}
	
	/// <summary>
	/// Vertex i + j*4 sits at column i (x) and row j (y), with rows running from the top down.
	/// Geometry and UVs share this layout, so both are indexed the same way.
	/// </summary>
	public override void UpdateMesh() {
		MeshFilter filter = GetComponent<MeshFilter>();
		Prop_AtlasItem region = this.Atlas;
		
		if (region == null) {
			// Without an atlas region the mesh is emptied but kept on the filter.
			if (filter.sharedMesh != null) {
				filter.sharedMesh.Clear();
			}
			return;
		}
		
		if (filter.sharedMesh != null) {
			// The previous mesh is destroyed and replaced, so each rebuild starts from a fresh
			// Mesh.
			DestroyImmediate(filter.sharedMesh);	
		}
		
		filter.sharedMesh = new Mesh();
		
		Vector3[] Vertices = new Vector3[16];
		Vector3[] Normals = new Vector3[16];
		Vector2[] UV = new Vector2[16];
		int[] Triangles = new int[6 * 9];
		
		float minX;
		// The anchor picks the rectangle's offset from the origin. With Size (101, 40) and
		// MiddleMiddle, minX = -floor(50.5) = -50 and maxY = floor(20) = 20, so x runs from -50 to
		// 51 and y from 20 to -20.
		if ((this.AnchorPoint == global::AnchorPoint.TopLeft) 
		    || (this.AnchorPoint == global::AnchorPoint.MiddleLeft)
		    || (this.AnchorPoint == global::AnchorPoint.BottomLeft)) {
			
			minX = 0;
			
		} else if ((this.AnchorPoint == global::AnchorPoint.TopMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.BottomMiddle)) {
			
			minX = Mathf.Floor((Size.x / 2)) * -1;
			
		} else {
			
			minX = -Size.x;
			
		}
		
		float maxY; 
		if ((this.AnchorPoint == global::AnchorPoint.TopLeft) 
		    || (this.AnchorPoint == global::AnchorPoint.TopMiddle)
		    || (this.AnchorPoint == global::AnchorPoint.TopRight)) {
			
			maxY = 0;
			
		} else if ((this.AnchorPoint == global::AnchorPoint.MiddleLeft)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleRight)) {
			
			maxY = Mathf.Floor((Size.y / 2));
			
		} else {
			
			maxY = Size.y;
			
		}
		
		float maxX = minX + Size.x;
		float minY = maxY - Size.y;
		
		// the slice T-shaped lines
		float minXCroped = minX + TopLeftCap.x;
		// With TopLeftCap (10, 8) and the size above, minXCroped = -40 and maxYCroped = 12. Caps
		// larger than half the size make the crop lines cross.
		float maxXCroped = maxX - BottomRightCap.x;
		float maxYCroped = maxY - TopLeftCap.y;
		float minYCroped = minY + BottomRightCap.y;
		
		// Both arrays run outer edge, crop line, crop line, outer edge, giving the 4x4 grid.
		float[] arrayY = new float[]{maxY, maxYCroped, minYCroped, minY};
		float[] arrayX = new float[]{minX,minXCroped,maxXCroped, maxX};
		
		for (int i=0; i < 4; i++) {
			for (int j=0; j < 4; j++) {
				// Rotation is in degrees (Mathf.Deg2Rad is pi/180). Simple rotates about the anchor
				// origin. The Rombus types use one row of the rotation only, skewing x or y. The
				// trapezoid uses -Rotation for the right two columns so the two sides lean
				// opposite ways.
				switch (Type) {
				case RotationType.Simple:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
						            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
						            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * Rotation)
						            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * Rotation),
						            0f);
					break;
				case RotationType.HorizontalRombus:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
						            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
						            arrayY[j],
						            0f);
					break;
				case RotationType.VerticalRombus:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i],
						            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * Rotation)
						            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * Rotation),
						            0f);
					break;
				case RotationType.HorizontalTrapizoid:
					if (i >= 2) {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * -Rotation)
							            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * -Rotation),
							            arrayY[j],
							            0f);
					} else {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
							            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
							            arrayY[j],
							            0f);
					}
					break;
				default:
					// Any other type, VerticalTrapizoid included, leaves the grid unrotated.
					Vertices[i + j * 4] = new Vector3(arrayX[i], arrayY[j], 0);
					break;
				}
			}
		}
		
		minX = region.LeftUV;
		maxX = region.RightUV;
		maxY = region.TopUV;
		minY = region.BottomUV;
		
		
		float sizeUVX = maxX - minX;
		// Negative when TopUV is above BottomUV, so adding a scaled sizeUVY moves down the
		// texture.
		float sizeUVY = minY - maxY;
		
		// Caps convert from pixels to UV space through the region size. With LeftUV 0.25, RightUV
		// 0.5, Width 64 and cap x 16, minXCroped = 0.25 + 16/64 * 0.25 = 0.3125.
		minXCroped = minX + TopLeftCap.x / region.Width * sizeUVX;
		maxXCroped = maxX - BottomRightCap.x / region.Width * sizeUVX;
		maxYCroped = maxY + TopLeftCap.y / region.Height * sizeUVY;
		minYCroped = minY - BottomRightCap.y / region.Height * sizeUVY;
		
		arrayY = new float[]{maxY, maxYCroped, minYCroped, minY};
		arrayX = new float[]{minX,minXCroped,maxXCroped, maxX};
		
		for (int i=0; i < 4; i++) {
			for (int j=0; j < 4; j++) {
				UV[i + j * 4] = new Vector2(arrayX[i],arrayY[j]);
			}
		}
		
		// Normals perpendicular to surface
		for (int i=0; i < 16; i++) {
			Normals[i] = Vector3.forward;
		}
		
		// Each quad with top-left vertex k (k = column + 4*row, columns and rows 0 to 2) becomes
		// triangles (k, k+1, k+4) and (k+1, k+5, k+4). Vertices 3, 7, 11 and 15 are on the right
		// edge and never start a quad.
		Triangles[0] = 0;
		Triangles[1] = 1;
		Triangles[2] = 4;
		Triangles[3] = 1;
		Triangles[4] = 5;
		Triangles[5] = 4;
		
		Triangles[6] = 1;
		Triangles[7] = 2;
		Triangles[8] = 5;
		Triangles[9] = 2;
		Triangles[10] = 6;
		Triangles[11] = 5;
		
		Triangles[12] = 2;
		Triangles[13] = 3;
		Triangles[14] = 6;
		Triangles[15] = 3;
		Triangles[16] = 7;
		Triangles[17] = 6;
		
		Triangles[18] = 4;
		Triangles[19] = 5;
		Triangles[20] = 8;
		Triangles[21] = 5;
		Triangles[22] = 9;
		Triangles[23] = 8;
		
		Triangles[24] = 5;
		Triangles[25] = 6;
		Triangles[26] = 9;
		Triangles[27] = 6;
		Triangles[28] = 10;
		Triangles[29] = 9;
		
		Triangles[30] = 6;
		Triangles[31] = 7;
		Triangles[32] = 10;
		Triangles[33] = 7;
		Triangles[34] = 11;
		Triangles[35] = 10;
		
		Triangles[36] = 8;
		Triangles[37] = 9;
		Triangles[38] = 12;
		Triangles[39] = 9;
		Triangles[40] = 13;
		Triangles[41] = 12;
		
		Triangles[42] = 9;
		Triangles[43] = 10;
		Triangles[44] = 13;
		Triangles[45] = 10;
		Triangles[46] = 14;
		Triangles[47] = 13;
		
		Triangles[48] = 10;
		Triangles[49] = 11;
		Triangles[50] = 14;
		Triangles[51] = 11;
		Triangles[52] = 15;
		Triangles[53] = 14;
		
		
		// sharedMesh is the Mesh assigned above, so the Clear branch runs on an empty mesh.
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;

		if (mesh == null) {
			mesh = new Mesh();
		} else {
			mesh.Clear ();
		}
		
		mesh.vertices = Vertices;
		mesh.triangles = Triangles;
		mesh.uv = UV;
		mesh.normals = Normals;
		
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
}
