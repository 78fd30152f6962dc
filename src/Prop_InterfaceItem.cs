using UnityEngine;

/// <summary>
/// Prop_InterfaceItem is the base class for all stuff meant to be used with the GUI camera
/// Repositions/scales items to screen dimensions, etc.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Interface Item")]
public class Prop_InterfaceItem : MonoBehaviour 
{
    /// <summary>
    /// Reference interface size in local units, shared by every item. Position falls back to these
    /// edges when an alignment has no target, so changing them moves every untargeted item at once.
    /// </summary>
    public static float interfaceWidth = 1024;
    public static float interfaceHeight = 768;

    /// <summary>
    /// The getter reads the public size field, so assigning size directly also shows up here. The
    /// setter writes both fields.
    /// </summary>
    public virtual Vector2 Size {
        get { return size; }
        set { _size = value; size = value; }
    }
    [SerializeField]
    protected bool _isAutoScaled = false;
    public virtual bool IsAutoScaled {
        get { return _isAutoScaled; }
        set { _isAutoScaled = value; }
    }

    [SerializeField]
    protected ScaleTarget _scaleTarget;
    public virtual ScaleTarget ScaleTarget {
        get { return _scaleTarget; }
        set { _scaleTarget = value; }
    }
    public virtual Vector2 BaseScreenSize {
        get { return _baseScreenSize; }
        set { _baseScreenSize = value; }
    }
    [SerializeField]
    protected Vector2 _baseScreenSize = new Vector2(2048, 1536);
    
    [SerializeField]
    protected bool _isAutoPositioned = false;
    public virtual bool IsAutoPositioned {
        get { return _isAutoPositioned; }
        set { _isAutoPositioned = value; }
    }

    public Prop_InterfaceItem xTarget = null;
    /// <summary>
    /// X target that this interface item uses to determine it's position based on HorAlignment (set in editor, or here)
    /// </summary>
    [SerializeField]
    protected Prop_InterfaceItem _horTarget = null;
    /// <summary>
    /// The getter returns xTarget, so a target assigned to xTarget in the inspector is the one
    /// Position uses.
    /// </summary>
    public virtual Prop_InterfaceItem HorTarget {
        get { return xTarget; }
        set { _horTarget = value; xTarget = value; }
    }

    public Prop_InterfaceItem yTarget = null;
    /// <summary>
    /// Y target that this interface item uses to determine it's position based on VerAlignment (set in editor, or here)
    /// </summary>
    [SerializeField]
    protected Prop_InterfaceItem _verTarget = null;
    public virtual Prop_InterfaceItem VerTarget {
        get { return yTarget; }
        set { _verTarget = value; yTarget = value; }
    }

    [SerializeField]
    protected float _zPosition = 0f;
    /// <summary>
    /// Sets item's z position (depth) so that stuff can be infront and behind of stuff
    /// </summary>
    public virtual float ZPosition {
        get { return _zPosition; }
        set { _zPosition = value; }
    }

    public Vector2 size = Vector2.zero;

    [SerializeField]
    protected Vector2 _size = Vector2.zero;
    
    public Vector2 padding = Vector2.zero;

    [SerializeField]
    protected Vector2 _padding = Vector2.zero;

    public virtual Vector2 Padding {
        get { return padding; }
        set { _padding = value; padding = value; }
    }

    public AnchorPoint anchorPoint = AnchorPoint.MiddleMiddle;

    [SerializeField]
    protected AnchorPoint _anchorPoint = AnchorPoint.MiddleMiddle;
    
    public virtual AnchorPoint AnchorPoint {
        get { return anchorPoint; }
        set { _anchorPoint = value; anchorPoint = value; }
    }

    public HorAlignment horAlignment = HorAlignment.Middle;
    
    [SerializeField]
    protected HorAlignment _horAlignment = HorAlignment.Middle;
    
    public virtual HorAlignment HorAlignment {
        get { return horAlignment; }
        set { _horAlignment = value; horAlignment = value; }
    }

    public VerAlignment verAlignment = VerAlignment.Middle;
    
    [SerializeField]
    protected VerAlignment _verAlignment = VerAlignment.Middle;
    
    public virtual VerAlignment VerAlignment {
        get { return verAlignment; }
        set { _verAlignment = value; verAlignment = value; }
    }

    /// <summary>
    /// Position of interface item based on alignment and targets
    /// </summary>
    public virtual Vector2 Position {
        // Y grows upward: Top takes the target's YMax or interfaceHeight, and Bottom takes its
        // YMin or 0. Reading a target's edges evaluates that target's Position, so targets must
        // not lead back to this item, or the lookup recurses without end.
        get {
            Vector2 pos = Vector2.zero;
            switch(HorAlignment) {
                case HorAlignment.Left:    pos.x = HorTarget != null ? HorTarget.XMin : 0;             break;
                case HorAlignment.Middle:  pos.x = HorTarget != null ? HorTarget.Center.x : interfaceWidth  / 2.0f; break;
                case HorAlignment.Right:   pos.x = HorTarget != null ? HorTarget.XMax : interfaceWidth;            break;
            }
            
            switch(VerAlignment) {
                case VerAlignment.Top:      pos.y = VerTarget != null ? VerTarget.YMax : interfaceHeight;         break;
                case VerAlignment.Middle:   pos.y = VerTarget != null ? VerTarget.Center.y : interfaceHeight / 2.0f; break;
                case VerAlignment.Bottom:   pos.y = VerTarget != null ? VerTarget.YMin : 0;         break;
            }
    
            // Padding is multiplied by this item's own scale, so AutoScale must run first.
            // Example: Middle with no target, padding (10, 0) and scale 2 give x = 512 + 20 = 532.
            pos.x += Padding.x * this.transform.localScale.x;
            pos.y += Padding.y * this.transform.localScale.y;
            
            // Snapped to whole units, so the result is always integral.
            pos.x = Mathf.RoundToInt(pos.x);
            pos.y = Mathf.RoundToInt(pos.y);

            return pos;
        }
    }
    
    /// <summary>
    /// Get the center of an interface item based on anchor point
    /// </summary>
    public virtual Vector2 Center {
        get {
            // Derived from XMin and YMin, so it follows the anchor point and the scaled size
            // rather than Position.
            return new Vector2(XMin + (this.Width * 0.5f), YMin + (this.Height * 0.5f));
        }
    }

    /// <summary>
    /// Item's width
    /// </summary>
    public virtual float Width {
        // Uses only this transform's localScale, not the parents'.
        get { return Size.x * this.transform.localScale.x ; }
    }

    /// <summary>
    /// Item's height
    /// </summary>
    public virtual float Height {
        get { return Size.y * this.transform.localScale.y; }
    }

    /// <summary>
    /// X min value based on the width and the anchor point.
    /// </summary>
    /// <example>If anchor point is BottomLeft or MiddleLeft, the x min value is the same as the x value.  If the anchor point is TopMiddle or any variation of the middle, the x min value is the x value - half the width.  If the anchor point is TopRight or any variation of the right, the x min value is the x value - the entire width.</example>
    public virtual float XMin {
        get {
            if(this.AnchorPoint == AnchorPoint.BottomLeft || this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.TopLeft) {
                return Position.x;
            }
            else if(this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle) {
                // Half the width is floored here and ceiled in XMax, so the two edges always span
                // the full width. Example: x 100 and width 11 give XMin 95 and XMax 106.
                return Position.x - Mathf.Floor(Width * 0.5f);
            }

            return Position.x - Width;
        }
    }

    /// <summary>
    /// Y min value based on the height and the anchor point.
    /// </summary>
    /// <example>If anchor point is TopLeft or TopMiddle, the y min value is the y value and the height is subtracted.  If the anchor point is any middle point, the half the height is subtracted from the y value.  If the anchor point is any variation of the bottom, the y value remains the same.</example>
    public virtual float YMin {
        get {
            if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
                // Top anchors hang down from Position because y grows upward.
                return Position.y - Height;
            }
            else if(this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.MiddleRight) {
                // Ceiled here and floored in YMax, as the drawn quad hangs the odd unit below.
                return Position.y - Mathf.Ceil(Height * 0.5f);
            }

            return Position.y;
        }
    }

    /// <summary>
    /// X max value based on the width and the anchor point.
    /// </summary>
    /// <example>If anchor point is TopLeft or MiddleLeft, the x max value is the x value plus the width.  If the anchor point is TopMiddle or any variation of the middle, the x value plus half the width.  If the anchor point is any variation of the right, the x value remains the same.</example>
    public virtual float XMax {
        get {
            if(this.AnchorPoint == AnchorPoint.BottomLeft || this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.TopLeft) {
                return Position.x + Width;
            }
            else if(this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle) {
                return Position.x + Mathf.Ceil(Width * 0.5f);
            }

            return Position.x;
        }
    }

    /// <summary>
    /// Y max value based on the height and the anchor point.
    /// </summary>
    /// <example>If anchor point is TopLeft or TopMiddle, the y max value is the y value.  If the anchor point is any middle point, the half the height is added to the y value.  If the anchor point is any variation of the bottom, the y value plus the height.</example>
    public virtual float YMax {
        get {
            if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
                return Position.y;
            }
            else if(this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.MiddleRight) {
                return Position.y + Mathf.Floor(Height * 0.5f);
            }

            return Position.y + Height;
        }
    }
    
    public virtual Rect ScreenRect {
        get {
            // Displacements stay in unscaled Size units because TransformPoint applies the
            // transform's scale, rotation and parents. The middle case floors half the size the
            // same way XMin does.
            float xDisplacement = 0;
            if (this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.BottomMiddle) {
                xDisplacement -= Mathf.Floor(Size.x * 0.5f);
            }else if(this.AnchorPoint == AnchorPoint.TopRight || this.AnchorPoint == AnchorPoint.MiddleRight || this.AnchorPoint == AnchorPoint.BottomRight) {
                xDisplacement -= Size.x;
            }
            
            float yDisplacement = 0;
            if(this.AnchorPoint == AnchorPoint.MiddleLeft || this.AnchorPoint == AnchorPoint.MiddleMiddle || this.AnchorPoint == AnchorPoint.MiddleRight) {
                yDisplacement -= Mathf.Floor(Size.y * 0.5f);
            }else if(this.AnchorPoint == AnchorPoint.TopLeft || this.AnchorPoint == AnchorPoint.TopMiddle || this.AnchorPoint == AnchorPoint.TopRight) {
                yDisplacement -= Size.y;
            }
            
            float maxX = xDisplacement + Size.x;
            float maxY = yDisplacement + Size.y;
            Vector2 one = this.transform.TransformPoint(new Vector2(xDisplacement, yDisplacement) );
            Vector2 two = this.transform.TransformPoint(new Vector2(maxX, maxY) );
            // Assumes the main camera renders this item. The rect's width or height comes out
            // negative if the transform flips that axis.
            Vector2 worldMin = Camera.mainCamera.WorldToScreenPoint(one);
            Vector2 worldMax = Camera.mainCamera.WorldToScreenPoint(two);
            
            return new Rect(worldMin.x, worldMin.y, worldMax.x - worldMin.x, worldMax.y - worldMin.y);
        }
    }

    

    /// <summary>
    /// Standard Monobehaviour Start() function
    /// Inheriting classes should call base.Start()
    /// </summary>
    protected virtual void Start() {
        // Scaling comes before positioning because Position and the edges read localScale.
        if (IsAutoScaled) {
            AutoScale();
        }
        
        if (IsAutoPositioned) {
            AutoPosition();
        }
    }

    /// <summary>
    /// Standard Monobehaviour Awake() function
    /// Inheriting classes should call base.Awake()
    /// </summary>
    protected virtual void Awake() {
    }
    
    /// <summary>
    /// Standard Monobehaviour Update() function
    /// Inheriting classes should call base.Update()
    /// </summary>
    protected virtual void Update() {
    }

    /// <summary>
    /// Standard Monobehaviour OnEnable() function
    /// Inheriting classes should call base.OnEnable()
    /// </summary>
    protected virtual void OnEnable() {
    }

    /// <summary>
    /// Standard Monobehaviour OnDisable() function
    /// Inheriting classes should call base.OnDisable()
    /// </summary>
    protected virtual void OnDisable() {
    }

    protected virtual Transform FindOrCreate(string objName, Transform objParent) {
        // Transform.Find matches a direct child by name or a path, so an existing child is reused
        // and repeated calls or saved scenes add no duplicates.
        Transform retTransform = objParent.Find(objName);
        if (retTransform) {
            return retTransform;
        } else {
            GameObject obj = new GameObject(objName);
            retTransform = obj.transform;
            // New children start at the parent's origin with no rotation and unit scale, so they
            // take on the parent's placement.
            retTransform.parent = objParent;
            retTransform.localPosition = Vector3.zero;
            retTransform.localEulerAngles = Vector3.zero;
            retTransform.localScale = Vector3.one;
            return retTransform;
        }
    }

    protected virtual TResult FindOrAdd<TResult>(GameObject obj) where TResult : Component {
        var ret = obj.GetComponent<TResult>();
        // Unity's null check also treats a destroyed component as missing, and a new one is added
        // in that case.
        if (!ret) {
            ret = obj.AddComponent<TResult>();
        }
        return ret;
    }

    #region DisplayFunctions

    /// <summary>
    /// Automatically positions an interface item based on its Position (which as a getter accounts for the anchor point, x target, y target, caluculations)
    /// </summary>
    public virtual void AutoPosition() {
        // Writes localPosition, so Position is read in the parent's space. The interfaceWidth and
        // interfaceHeight fallbacks assume the parent covers that area.
        this.transform.localPosition = new Vector3(Position.x, Position.y, ZPosition);
    }

    /// <summary>
    /// Automatically positions an interface item based on its X and Y positions as a getter call to Position accounts for the anchor point, x target, y target, caluculations
    /// Sets the local z position to the passed in value
    /// </summary>
    public virtual void AutoPosition(float zPos) {
        this.transform.localPosition = new Vector3(Position.x, Position.y, zPos);
    }
    
    /// <summary>
    /// Automatically scales an interface item based on the screen's height/width
    /// </summary>
    public virtual void AutoScale() {
        // BaseScreenSize is compared by its short and long axes, so it fits either orientation.
        // Both axes must be non-zero, or the scale becomes infinite.
        float minAxis = Mathf.Min(BaseScreenSize.x, BaseScreenSize.y);
        float maxAxis = Mathf.Max(BaseScreenSize.x, BaseScreenSize.y);
        
        float currentMinAxis = Mathf.Min(Screen.width, Screen.height);
        float currentMaxAxis = Mathf.Max(Screen.width, Screen.height);
        
        // Example with base 2048x1536 on a 1136x640 screen: MaxAxis gives 1136/2048 = 0.555 and
        // MinAxis gives 640/1536 = 0.417. NonUniform gives (0.555, 0.417) in landscape and the
        // swapped pair in portrait. Z scale stays 1, so ZPosition is never scaled.
        switch (ScaleTarget)
        {
            case ScaleTarget.MaxAxis:
                float maxScale = (currentMaxAxis / maxAxis);
                this.transform.localScale = new Vector3(maxScale, maxScale, 1);
                break;
            case ScaleTarget.MinAxis:
                float minScale = (currentMinAxis / minAxis);
                this.transform.localScale = new Vector3(minScale, minScale, 1);
                break;
            // Any other ScaleTarget value falls through to NonUniform.
            default:
            case ScaleTarget.NonUniform:
                // A square screen takes the portrait branch.
                if (Screen.width > Screen.height) {
                    this.transform.localScale = new Vector3((currentMaxAxis / maxAxis), (currentMinAxis / minAxis), 1);
                }
                else {
                    this.transform.localScale = new Vector3((currentMinAxis / minAxis), (currentMaxAxis / maxAxis), 1);
                }
                break;

        }
    }
    
    /// <summary>
    /// Gets a auto scale value using baseScreenSize and scaleTarget
    /// </summary>
    public static Vector3 GetAutoScale(Vector2 baseScreenSize, ScaleTarget scaleTarget) {
        // Same arithmetic as AutoScale without an instance, so a change to one needs the same
        // change in the other.
        float minAxis = Mathf.Min(baseScreenSize.x, baseScreenSize.y);
        float maxAxis = Mathf.Max(baseScreenSize.x, baseScreenSize.y);
        
        float currentMinAxis = Mathf.Min(Screen.width, Screen.height);
        float currentMaxAxis = Mathf.Max(Screen.width, Screen.height);
        
        switch (scaleTarget)
        {
            case ScaleTarget.MaxAxis:
                float maxScale = (currentMaxAxis / maxAxis);
                return new Vector3(maxScale, maxScale, 1);
            case ScaleTarget.MinAxis:
                float minScale = (currentMinAxis / minAxis);
                return new Vector3(minScale, minScale, 1);
            default:
            case ScaleTarget.NonUniform:
                if (Screen.width > Screen.height) {
                    return new Vector3((currentMaxAxis / maxAxis), (currentMinAxis / minAxis), 1);
                }
                else {
                    return new Vector3((currentMinAxis / minAxis), (currentMaxAxis / maxAxis), 1);
                }
        }
    }
    #endregion
}
