/*
 * Draws a progress bar from two nine-slice sprites under a Container child: a maximum track at
 * full Size and a minimum track trimmed to SliderValue times the width. UpdateDisplay copies caps,
 * rotation, type, anchor, size and atlas names 0 and 1 into both sprites, derives maxValue from
 * half the width and then clips the minimum track. Setting SliderValue clamps it to 0..1,
 * recomputes targetPos, clips again and raises valueChanged, whereas UpdateDisplay clips without
 * raising it. Children and their sprite components are created on first access, so any of these
 * calls builds the hierarchy if it is missing.
 */
using UnityEngine;
using System;

[AddComponentMenu("Propulsion/GUI/Rotatable/ProgressBar Nine Slice")]
public class Prop_InterfaceNineSliceProgressBar : Prop_InterfaceAtlasItem 
{
    /// <summary>
    /// Raised after every SliderValue assignment, even when the clamped value did not change.
    /// </summary>
    public InterfaceProgressBarDelegate<Prop_InterfaceNineSliceProgressBar> valueChanged;
    
    public Material material;
    public Vector3 targetPos;
    
    protected float _sliderValue = 0.5f;
    public virtual float SliderValue {
        get { return _sliderValue; }
        set { 
            _sliderValue = Mathf.Clamp01(value);
            // Maps 0..1 onto -maxValue..+maxValue along x: with maxValue 100, a value of 0.25
            // gives 0.25 * 200 - 100 = -50.
            targetPos = new Vector3((_sliderValue * (maxValue * 2.0f)) - maxValue, 0, 0);
            
            ClipTracks();

            if (valueChanged != null) {
                 valueChanged(this);
            }
        }
    }
    
    /// <summary>
    /// Half of Size.x, at least 1, once UpdateDisplay has run; until then it is 1, so targetPos
    /// spans -1..1.
    /// </summary>
    protected float maxValue = 1.0f;
    
    private Prop_InterfaceNineSliceSprite _minimumTrackSprite = null;
    /// <summary>
    /// Reuses a nine-slice sprite already on the MinimumTrack child or adds one; MaximumTrackSprite
    /// follows the same pattern.
    /// </summary>
    public virtual Prop_InterfaceNineSliceSprite MinimumTrackSprite {
        get { 
            if (_minimumTrackSprite) {
                return _minimumTrackSprite;
            }
            _minimumTrackSprite = MinimumTrack.GetComponent<Prop_InterfaceNineSliceSprite>();
            if (_minimumTrackSprite) {
                return _minimumTrackSprite;
            }
            _minimumTrackSprite = MinimumTrack.gameObject.AddComponent<Prop_InterfaceNineSliceSprite>();
            return _minimumTrackSprite;
        }
    }
    
    private Prop_InterfaceNineSliceSprite _maximumTrackSprite = null;
    public virtual Prop_InterfaceNineSliceSprite MaximumTrackSprite {
        get { 
            if (_maximumTrackSprite) {
                return _maximumTrackSprite;
            }
            _maximumTrackSprite = MaximumTrack.GetComponent<Prop_InterfaceNineSliceSprite>();
            if (_maximumTrackSprite) {
                return _maximumTrackSprite;
            }
            _maximumTrackSprite = MaximumTrack.gameObject.AddComponent<Prop_InterfaceNineSliceSprite>();
            return _maximumTrackSprite;
        }
    }
    
    protected virtual Mesh MinimumTrackMesh {
        get; set;
    }
    
    private MeshFilter _minimumTrackFilter = null;
    /// <summary>
    /// Unlike the sprite getters this never adds a MeshFilter, so it can return null, and a null
    /// result is looked up again on the next read.
    /// </summary>
    protected virtual MeshFilter MinimumTrackFilter {
        get { 
            if (_minimumTrackFilter) {
                return _minimumTrackFilter;
            }
            _minimumTrackFilter = MinimumTrack.GetComponent<MeshFilter>();
            return _minimumTrackFilter;
        }
    }
    
    private Transform _minimumTrack = null;
    protected virtual Transform MinimumTrack {
        get {
            if (_minimumTrack) {
                return _minimumTrack;
            }
            
            // The minimum track sits at z -1 and the maximum track at z 0, one unit apart in
            // depth; both take this object's layer on first access.
            _minimumTrack = FindOrCreate("MinimumTrack", Container);
            _minimumTrack.localPosition = new Vector3(0,0,-1);
            _minimumTrack.gameObject.layer = this.gameObject.layer;
            
            return _minimumTrack;
        }
    }

    private Transform _maximumTrack = null;
    protected virtual Transform MaximumTrack {
        get {
            if (_maximumTrack) {
                return _maximumTrack;
            }
            
            _maximumTrack = FindOrCreate("MaximumTrack", Container);
            _maximumTrack.localPosition = Vector3.zero;
            _maximumTrack.gameObject.layer = this.gameObject.layer;
            
            return _maximumTrack;
        }
    }
    
    private Transform _container = null;
    protected virtual Transform Container {
        get {
            if (_container != null) {
                return _container;
            }
            _container = FindOrCreate("Container", this.transform);
            _container.gameObject.layer = this.gameObject.layer;
            return _container;
        }
    }
    
    [SerializeField]
    protected Vector2 _topLeftCap;
    public Vector2 TopLeftCap 
    {
        get { return _topLeftCap; }
        set { _topLeftCap = value; }
    }
    
    [SerializeField]
    protected Vector2 _bottomRightCap;
    public Vector2 BottomRightCap 
    {
        get { return _bottomRightCap; }
        set { _bottomRightCap = value; }
    }

    [SerializeField]
    protected float _rotation = 0;
    public float Rotation {
        get { return _rotation; }
        set { _rotation = value; }
    }
    
    [SerializeField]
    protected RotationType _type;
    public RotationType Type {
        get { return _type; }
        set { _type = value; }
    }
        
    protected override void Start() {
        base.Start();
        
        UpdateDisplay();
    }
    
    /// <summary>
    /// Only the minimum track is clipped: its width becomes SliderValue times the full Size.x while
    /// its height is kept, and the caps' y values stay as the sprite already had them.
    /// </summary>
    protected virtual void ClipTracks() {
        MinimumTrackSprite.Size = new Vector2(SliderValue * Size.x, MinimumTrackSprite.Size.y);
        float diff = TopLeftCap.x + BottomRightCap.x;
        // When the clipped width is below the sum of the two x caps, both caps shrink in
        // proportion so they still fit: caps 10 and 30 with a width of 20 become 5 and 15.
        if (MinimumTrackSprite.Size.x < diff) {
            MinimumTrackSprite.TopLeftCap = new Vector2((TopLeftCap.x / diff) * MinimumTrackSprite.Size.x, MinimumTrackSprite.TopLeftCap.y);
            MinimumTrackSprite.BottomRightCap = new Vector2((BottomRightCap.x / diff) * MinimumTrackSprite.Size.x, MinimumTrackSprite.BottomRightCap.y);
        } else {
            MinimumTrackSprite.TopLeftCap = TopLeftCap;
            MinimumTrackSprite.BottomRightCap = BottomRightCap;
        }
        
        MinimumTrackSprite.UpdateMesh();       
    }
    
    /// <summary>
    /// The minimum track is first given the full Size and ClipTracks at the end trims it, so
    /// ClipTracks must stay last; it also keeps the cap y values set here.
    /// </summary>
    public virtual void UpdateDisplay() {   
        MinimumTrackSprite.TopLeftCap = TopLeftCap;
        MinimumTrackSprite.BottomRightCap = BottomRightCap;
        MinimumTrackSprite.Rotation = Rotation;
        MinimumTrackSprite.Type = Type;
        
        MinimumTrackSprite.AnchorPoint = this.AnchorPoint;
        
        MinimumTrackSprite.Size = Size;
        
        MinimumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(0),0);
        MinimumTrackSprite.UpdateMesh();
        MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material;
        
        MaximumTrackSprite.TopLeftCap = TopLeftCap;
        MaximumTrackSprite.BottomRightCap = BottomRightCap;
        MaximumTrackSprite.Rotation = Rotation;
        MaximumTrackSprite.Type = Type;
        
        MaximumTrackSprite.AnchorPoint = this.AnchorPoint;
        
        MaximumTrackSprite.Size = Size;
        
        MaximumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(1),0);
        MaximumTrackSprite.UpdateMesh();
        MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material;

        // Uses unscaled Size.x; the floor of 1 keeps targetPos from collapsing to a single point
        // for a zero or negative width.
        var w = Size.x;
        maxValue = Mathf.Max(w / 2.0f, 1.0f);

        ClipTracks();
    }
}
