/*
 * Turns touch drags into a two-axis joystick value. Start attaches a pan gesture recognizer that
 * needs a hit on the sphere collider, then UpdateDisplay skins the base and thumb sprites from the
 * first two atlas names, sizes the item from the base sprite and fits the collider to it. Base and
 * thumb live under a shared Container child, which UpdateDisplay shifts so the stick is centred
 * for the anchor point. While a pan changes, OnJoyStickPan moves the thumb within a circle of
 * _halfWidth and writes the normalized offset to Axis; any other gesture state recentres the thumb
 * and zeroes Axis.
 */
using UnityEngine;

/// <summary>
/// Touch joystick.
/// SphereCollider necessary for the pan gesture's collision check.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
[AddComponentMenu("Propulsion/GUI/Joystick")]
public class Prop_InterfaceJoyStick : Prop_InterfaceAtlasItem {
    /// <summary>
    /// Written by OnJoyStickPan as the thumb offset divided by _halfWidth, so after a pan its
    /// length is at most 1; it is zero whenever the pan is not in the Changed state.
    /// </summary>
    [SerializeField]
    protected Vector2 _axis = Vector2.zero;

    public Vector2 Axis {
        get { return _axis; }
        set { _axis = value; }
    }

    protected Prop_InterfaceSprite _joyStickBaseSprite = null;
    /// <summary>
    /// Fetched from, or added to, the JoyStickBase child on first use; reading it also creates the
    /// Container and base objects if they are absent.
    /// </summary>
    public Prop_InterfaceSprite JoyStickBaseSprite {
        get {
            if (_joyStickBaseSprite) {
                return _joyStickBaseSprite;
            }
            _joyStickBaseSprite = FindOrAdd<Prop_InterfaceSprite>(JoyStickBase.gameObject);
            return _joyStickBaseSprite;
        }
    }

    [SerializeField]
    protected Material _defaultMaterial;
    public Material DefaultMaterial {
        get { return _defaultMaterial; }
        set { _defaultMaterial = value; }
    }

    protected Prop_InterfaceSprite _joyStickThumbSprite = null;
    public Prop_InterfaceSprite JoyStickThumbSprite {
        get {
            if (_joyStickThumbSprite) {
                return _joyStickThumbSprite;
            }
            _joyStickThumbSprite = FindOrAdd<Prop_InterfaceSprite>(JoyStickThumb.gameObject);
            return _joyStickThumbSprite;
        }
    }
    
    protected Transform _containter = null;
    protected Transform Container {
        get {
            if (_containter != null) {
                return _containter;
            }
            _containter = FindOrCreate("Container", this.transform);
            return _containter;
        }
    }

    protected Transform _joyStickBase = null;
    public Transform JoyStickBase {
        get {
            if (_joyStickBase) {
                return _joyStickBase;
            }
            _joyStickBase = FindOrCreate("JoyStickBase", Container.transform);
            return _joyStickBase;
        }
    }

    protected Transform _joyStickThumb = null;
    /// <summary>
    /// On first access the thumb's local position is forced to (0, 0, -50), even when the child
    /// already existed, so it sits at a different depth from the base.
    /// </summary>
    public Transform JoyStickThumb {
        get {
            if (_joyStickThumb) {
                return _joyStickThumb;
            }
            _joyStickThumb = FindOrCreate("JoyStickThumb", Container.transform);
            _joyStickThumb.localPosition = new Vector3(0, 0, -50);
            return _joyStickThumb;
        }
    }

    /// <summary>
    /// Half of Width (Size.x times local x scale); it is the collider radius, the thumb's clamp
    /// radius and the divisor that normalizes Axis.
    /// </summary>
    private float _halfWidth;

	protected override void Start() {
        base.Start();
        
        // Taken after base.Start has applied AutoScale; UpdateDisplay takes it again once it has
        // adopted the base sprite's size. It must be non-zero, since Axis divides by it.
        _halfWidth = this.Width * 0.5f;
        
        // FindOrAdd reuses a recognizer already on the object, and the handler is assigned with =,
        // so it replaces any earlier handler rather than adding to it.
        Prop_PanGestureRecognizer pgr = this.FindOrAdd<Prop_PanGestureRecognizer>(this.gameObject);
        pgr.gestureRecognizerEventHandler = this.OnJoyStickPan;
        pgr.requireCollision = true;
        
        UpdateDisplay();
	}

    public virtual void UpdateDisplay() {
        // Index 0 names the base sprite; a missing or empty name leaves the base untouched and
        // keeps the current Size.
        if (atlasNames.Count > 0 && atlasNames[0].Length > 0) {
            JoyStickBaseSprite.SetAtlasNameAtIndex(atlasNames[0], 0);
            JoyStickBaseSprite.UpdateMesh();
            JoyStickBaseSprite.GetComponent<Renderer>().sharedMaterial = DefaultMaterial;
            
            this.Size = JoyStickBaseSprite.Size;
        }
        // Index 1 names the thumb sprite; unlike the base, the thumb never changes Size.
        if (atlasNames.Count > 1 && atlasNames[1].Length > 0) {
            JoyStickThumbSprite.SetAtlasNameAtIndex(atlasNames[1], 0);
            JoyStickThumbSprite.UpdateMesh();
            JoyStickThumbSprite.GetComponent<Renderer>().sharedMaterial = DefaultMaterial;
        }
        
        SphereCollider col = this.gameObject.GetComponent<SphereCollider>();
        _halfWidth = this.Width * 0.5f;
        col.radius = _halfWidth;
        
        // For BottomLeft with Size (200, 200) the container and collider centre move to (100,
        // 100); middle anchors leave that axis at 0.
        Vector3 localPos = Vector3.zero;
        
        if (this.AnchorPoint == AnchorPoint.BottomLeft || this.AnchorPoint == AnchorPoint.BottomMiddle || this.AnchorPoint == AnchorPoint.BottomRight) {
            localPos.y = Size.y / 2.0f;
        }else if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
            localPos.y = -Size.y / 2.0f;
        }
        
        if (this.AnchorPoint == AnchorPoint.BottomLeft || this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.TopLeft) {
            localPos.x = Size.x / 2.0f;
        }else if(this.AnchorPoint == AnchorPoint.BottomRight || this.AnchorPoint == AnchorPoint.MiddleRight || this.AnchorPoint == AnchorPoint.TopRight) {
            localPos.x = -Size.x / 2.0f;
        }

        Container.localPosition = localPos;

        col.center = localPos;
    }

    protected virtual void OnJoyStickPan(Prop_GestureRecognizer gestureRecognizer) {
        if (gestureRecognizer.state == Prop_GestureRecognizerState.Changed) {
            // Offset of the first touch from the base's world position, divided by the x scale for
            // both components; e.g. with scale 0.5 and _halfWidth 100, a 60-unit drag becomes 120,
            // clamps to 100 and yields Axis (1, 0).
            Vector2 value = new Vector2((gestureRecognizer.gestureTouches[0].position.x - JoyStickBase.position.x), (gestureRecognizer.gestureTouches[0].position.y - JoyStickBase.position.y));
            value *= 1f / transform.localScale.x;
            value = Vector2.ClampMagnitude(value, _halfWidth);

            JoyStickThumb.localPosition = new Vector3(value.x, value.y, -50);
            this.Axis = value / _halfWidth;
        }
        else {
            JoyStickThumb.localPosition = new Vector3(0, 0, -50);
            this.Axis = Vector2.zero;
        }
    }
}
