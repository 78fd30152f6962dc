/*
 * Draws the same two-track progress bar with rotatable sprites: UpdateDisplay copies Rotation and
 * Type onto both track sprites before rebuilding them. Unlike the unrotated bar, no separate copy
 * of the minimum track mesh is kept, because MinimumTrackMesh reads and writes the filter's live
 * sharedMesh. ClipTracks first rebuilds the minimum sprite with Type None. It then moves vertices
 * 1 and 3 to the point set by targetPos, restores Type and calls RotateMesh, so the cut is made
 * along the unrotated bar and tilted afterwards. OnEnable redraws, and Start then forces
 * SliderValue to 1 and redraws again. Transforms and sprites are found or created lazily on first
 * read.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Progress Bar")]
public class Prop_InterfaceProgressBarWithRotation : Prop_InterfaceAtlasItem
{
    /// <summary>
    /// Raised with this bar on every set of SliderValue, after the clip, even when the clamped
    /// value has not changed.
    /// </summary>
    public InterfaceProgressBarDelegate<Prop_InterfaceProgressBarWithRotation> valueChanged;
    public Material material;

    private float _sliderValue = 0.5f;
    /// <summary>
    /// Half the wider track's width, at least 1, set in UpdateDisplay. Until then targetPos.x stays
    /// in -1..1.
    /// </summary>
    private float maxValue = 1f;
    public float SliderValue
    {
        get { return _sliderValue; }
        set
        {
            _sliderValue = Mathf.Clamp01(value);

            targetPos = new Vector3((_sliderValue * (maxValue * 2.0f)) - maxValue, 0, 0);
            ClipTracks();

            if(valueChanged != null)
            {
                valueChanged(this);
            }
        }
    }

    private Prop_InterfaceSpriteWithRotation _minimumTrackSprite;
    /// <summary>
    /// Checks the cache, then an existing component on MinimumTrack, then adds one. A destroyed
    /// component tests false and is looked up again.
    /// </summary>
    public virtual Prop_InterfaceSpriteWithRotation MinimumTrackSprite
    {
        get
        {
            if(_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }

            _minimumTrackSprite = MinimumTrack.GetComponent<Prop_InterfaceSpriteWithRotation>();
            if(_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }

            _minimumTrackSprite = MinimumTrack.gameObject.AddComponent<Prop_InterfaceSpriteWithRotation>();
            return _minimumTrackSprite;
        }
    }

    private Prop_InterfaceSpriteWithRotation _maximumTrackSprite;
    /// <summary>
    /// Resolved the same way as MinimumTrackSprite, on MaximumTrack.
    /// </summary>
    public virtual Prop_InterfaceSpriteWithRotation MaximumTrackSprite
    {
        get
        {
            if(_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }

            _maximumTrackSprite = MaximumTrack.GetComponent<Prop_InterfaceSpriteWithRotation>();
            if(_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }

            _maximumTrackSprite = MaximumTrack.gameObject.AddComponent<Prop_InterfaceSpriteWithRotation>();
            return _maximumTrackSprite;
        }
    }

    /// <summary>
    /// No copy: reading returns the same Mesh object that ClipTracks writes into. Setting clears
    /// whatever mesh the filter holds before assigning the new one.
    /// </summary>
    protected virtual Mesh MinimumTrackMesh
    {
        get
        {
            return MinimumTrackFilter.sharedMesh;
        }
        set
        {
            if(MinimumTrackFilter.sharedMesh != null)
            {
                MinimumTrackFilter.sharedMesh.Clear();
            }
            MinimumTrackFilter.sharedMesh = value;
        }
    }

    private MeshFilter _minimumTrackFilter;
    /// <summary>
    /// A null result is not cached, so later reads look for the MeshFilter again.
    /// </summary>
    protected virtual MeshFilter MinimumTrackFilter
    {
        get
        {
	        if(_minimumTrackFilter)
	        {
		        return _minimumTrackFilter;
	        }

            _minimumTrackFilter = MinimumTrack.GetComponent<MeshFilter>();
	        return _minimumTrackFilter;
        }
    }

    private Transform _minimumTrack;
    protected virtual Transform MinimumTrack
    {
        get
        {
            if(_minimumTrack)
            {
                return _minimumTrack;
            }

            _minimumTrack = FindOrCreate("MinimumTrack", Container);
            _minimumTrack.localPosition = Vector3.zero;
            return _minimumTrack;
        }
    }

    private Transform _maximumTrack;
    protected virtual Transform MaximumTrack
    {
        get
        {
            if(_maximumTrack)
            {
                return _maximumTrack;
            }

            // Local z 10 keeps the maximum track apart in depth from the minimum track at z 0.
            _maximumTrack = FindOrCreate("MaximumTrack", Container);
            _maximumTrack.localPosition = new Vector3(0, 0, 10);
            return _maximumTrack;
        }
    }

    private Transform _container;
    protected virtual Transform Container
    {
        get
        {
            if(_container)
            {
                return _container;
            }

            _container = FindOrCreate("Container", transform);
            return _container;
        }
    }

    [SerializeField]
    protected float _rotation;
    public float Rotation
    {
        get { return _rotation; }
        set { _rotation = value; }
    }

    [SerializeField]
    protected RotationType _type;
    public RotationType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    /// <summary>
    /// Only x is used, as a position within -maxValue..maxValue that ClipTracks turns into a
    /// fraction of the minimum track's width.
    /// </summary>
    public Vector3 targetPos;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
        // Unity calls OnEnable before Start, so the first draw uses the default 0.5. This set
        // clips with the old maxValue and raises valueChanged. UpdateDisplay then recomputes
        // targetPos.x as maxValue, a full bar.
        SliderValue = 1;

        UpdateDisplay();
    }
        
    /// <summary>
    /// OnEnable this instance.
    /// </summary>
    protected override void OnEnable ()
    {
        base.OnEnable ();
        UpdateDisplay();
    }

    protected virtual void ClipTracks()
    {
        // Rebuilding with Type None gives an unrotated quad. Vertices 0 and 3 are then corners
        // along the bar's own axis.
        MinimumTrackSprite.Type = RotationType.None;
        MinimumTrackSprite.UpdateMesh();

        Mesh originalMeshRef = MinimumTrackFilter.sharedMesh;

        // On this early return the minimum sprite keeps Type None and RotateMesh is not called.
        if(MinimumTrackMesh == null || originalMeshRef == null || MinimumTrackMesh.vertexCount == 0 || originalMeshRef.vertexCount == 0)
        {
            return;    
        }
                
        // With Width 100 and maxValue 50, a SliderValue of 1 gives targetPos.x 50 and val (50 +
        // 50) / 100 = 1, the whole track. Lerp clamps val if the maximum track is wider.
        float val = ((targetPos.x + (MinimumTrackSprite.Width * 0.5f)) / (MinimumTrackSprite.Width));
        
        //Get the original positions
        Vector3[] originalPoints = MinimumTrackMesh.vertices;
        float ox1 = originalPoints[0].x;
        float oy1 = originalPoints[0].y;
        float ox2 = originalPoints[3].x;
        float oy2 = originalPoints[3].y;
        
        //Get the original UV points
        Vector2[] originalUVs = MinimumTrackMesh.uv;
        float ou1 = originalUVs[0].x;
        float ov1 = originalUVs[0].y;
        float ou2 = originalUVs[3].x;
        float ov2 = originalUVs[3].y;

        //Squash the min bar
        float x3 = Mathf.Lerp(ox1, ox2, val);
        float u3 = Mathf.Lerp(ou1, ou2, val);

        // Only vertices 1 and 3 move, to x3, keeping the y of vertices 0 and 3. The arrays must be
        // assigned back since Mesh.vertices and Mesh.uv return copies.
        Vector3[] previewPoints = originalMeshRef.vertices;
        previewPoints[1] = new Vector3(x3, oy1, 0f);
        previewPoints[3] = new Vector3(x3, oy2, 0f);
        
        originalMeshRef.vertices = previewPoints;
        
        Vector2[] previewUVs = originalMeshRef.uv;
        previewUVs[1] = new Vector2(u3, ov1);
        previewUVs[3] = new Vector2(u3, ov2);

        originalMeshRef.uv = previewUVs;

        // Assigns the same mesh back to the filter that already holds it.
        MinimumTrackFilter.sharedMesh = originalMeshRef;

        // Back to the bar's Type, as the maximum track has. RotateMesh then tilts the already
        // clipped vertices.
        MinimumTrackSprite.Type = this.Type;
        MinimumTrackSprite.RotateMesh();
    }

    public virtual void UpdateDisplay()
    {
        // AutoRotate is turned off only on the minimum sprite. The maximum sprite keeps its own
        // setting.
        MinimumTrackSprite.AutoRotate = false;
        MinimumTrackSprite.Rotation = this.Rotation;
        MinimumTrackSprite.Type = this.Type;
        // Rotation and Type are set before UpdateMesh so the rebuilt meshes use them. Atlas entry
        // 0 goes to the minimum track and entry 1 to the maximum.
        MinimumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(0), 0);
        MinimumTrackSprite.UpdateMesh();
        MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material; //Must set material after we update mesh so we don't override the correct material with the atlas material.
        MinimumTrackMesh = MinimumTrackFilter.sharedMesh;
        
        MaximumTrackSprite.Rotation = this.Rotation;
        MaximumTrackSprite.Type = this.Type;
        MaximumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(1), 0);
        MaximumTrackSprite.UpdateMesh();
        MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material; //Must set material after we update mesh so we don't override the correct material with the atlas material.
        
        // Sizes are the larger of the two tracks' reported Width and Height, not below 0. They set
        // both maxValue and the anchor offset.
        float thisHeight = Mathf.Max(Mathf.Max(MinimumTrackSprite.Height, MaximumTrackSprite.Height), 0);
        float thisWidth = Mathf.Max(Mathf.Max(MinimumTrackSprite.Width, MaximumTrackSprite.Width), 0);
        maxValue = Mathf.Max(thisWidth / 2f, 1f);
        targetPos = new Vector3((_sliderValue * (maxValue * 2.0f)) - maxValue, 0, 0);

        // Shifts Container so the chosen anchor sits on this object's origin, flooring each half
        // size. A width of 101 gives x 50 for left anchors and -51 for right ones.
        switch(anchorPoint)
        {
            case AnchorPoint.TopLeft:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * 0.5f), Mathf.FloorToInt(thisHeight * -0.5f), 0);
                break;
            case AnchorPoint.TopMiddle:
                Container.localPosition = new Vector3(0, Mathf.FloorToInt(thisHeight * -0.5f), 0);
                break;
            case AnchorPoint.TopRight:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * -0.5f), Mathf.FloorToInt(thisHeight * -0.5f), 0);
                break;
            case AnchorPoint.MiddleLeft:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * 0.5f), 0, 0);
                break;
            case AnchorPoint.MiddleMiddle:
                Container.localPosition = new Vector3(0, 0, 0);
                break;
            case AnchorPoint.MiddleRight:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * -0.5f), 0, 0);
                break;
            case AnchorPoint.BottomLeft:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * 0.5f), Mathf.FloorToInt(thisHeight * 0.5f), 0);
                break;
            case AnchorPoint.BottomMiddle:
                Container.localPosition = new Vector3(0, Mathf.FloorToInt(thisHeight * 0.5f), 0);
                break;
            case AnchorPoint.BottomRight:
                Container.localPosition = new Vector3(Mathf.FloorToInt(thisWidth * -0.5f), Mathf.FloorToInt(thisHeight * 0.5f), 0);
                break;
        }

        // Clipping runs last so it uses the maxValue and targetPos just computed.
        ClipTracks();
    }
}
