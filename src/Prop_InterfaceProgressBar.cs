/*
 * Draws a horizontal progress bar from two atlas sprites: a minimum track at local z 0 and a
 * maximum track at local z 10, both under a Container child that UpdateDisplay shifts by
 * anchorPoint. UpdateDisplay rebuilds both sprite meshes, applies the shared material, keeps an
 * unclipped copy of the minimum track's mesh, and derives the value range from the wider track.
 * ClipTracks then moves two vertices of the minimum track's live mesh so it covers only the
 * fraction set by the value. Setting SliderValue clamps it, recomputes targetPos, clips and raises
 * valueChanged. Child transforms, sprites and the mesh filter are found or created lazily on first
 * read.
 */
using UnityEngine;


[AddComponentMenu("Propulsion/GUI/ProgressBar")]
public class Prop_InterfaceProgressBar : Prop_InterfaceAtlasItem
{
    /// <summary>
    /// Raised with this bar on every set of SliderValue, after the clip, even when the clamped
    /// value has not changed.
    /// </summary>
    public InterfaceProgressBarDelegate<Prop_InterfaceProgressBar> valueChanged;
    public Material material;

    /// <summary>
    /// Held in 0..1 by the setter. The default 0.5 puts targetPos.x at 0, the centre of the range.
    /// </summary>
    private float _sliderValue = 0.5f;
    /// <summary>
    /// Half the wider track's width, at least 1, recomputed in UpdateDisplay. Until then it is 1,
    /// so targetPos.x stays in -1..1.
    /// </summary>
    private float maxValue = 1f;
    public float SliderValue
    {
        get { return _sliderValue; }
        set
        {
            _sliderValue = Mathf.Clamp01(value);

            // Maps 0..1 onto -maxValue..maxValue. With maxValue 50, a value of 0.25 gives
            // targetPos.x -25. UpdateDisplay maps it again with the maxValue of the tracks it builds.
            targetPos = new Vector3((_sliderValue * (maxValue * 2.0f)) - maxValue, 0, 0);
            ClipTracks();

            if(valueChanged != null)
            {
                valueChanged(this);
            }
        }
    }

    private Prop_InterfaceSprite _minimumTrackSprite;
    /// <summary>
    /// Checks the cache, then an existing component on MinimumTrack, and otherwise adds one.
    /// Unity's bool test counts a destroyed component as missing, so it is looked up again.
    /// </summary>
    public virtual Prop_InterfaceSprite MinimumTrackSprite
    {
        get
        {
            if(_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }

            _minimumTrackSprite = MinimumTrack.GetComponent<Prop_InterfaceSprite>();
            if(_minimumTrackSprite)
            {
                return _minimumTrackSprite;
            }

            _minimumTrackSprite = MinimumTrack.gameObject.AddComponent<Prop_InterfaceSprite>();
            return _minimumTrackSprite;
        }
    }

    private Prop_InterfaceSprite _maximumTrackSprite;
    /// <summary>
    /// Resolved the same way as MinimumTrackSprite, on MaximumTrack.
    /// </summary>
    public virtual Prop_InterfaceSprite MaximumTrackSprite
    {
        get
        {
            if(_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }

            _maximumTrackSprite = MaximumTrack.GetComponent<Prop_InterfaceSprite>();
            if(_maximumTrackSprite)
            {
                return _maximumTrackSprite;
            }

            _maximumTrackSprite = MaximumTrack.gameObject.AddComponent<Prop_InterfaceSprite>();
            return _maximumTrackSprite;
        }
    }

    private MeshFilter _minimumTrackFilter;
    /// <summary>
    /// The unclipped copy made in UpdateDisplay. ClipTracks reads corners and UVs from it and
    /// writes into the filter's sharedMesh. Null until UpdateDisplay has run.
    /// </summary>
    private Mesh MinimumTrackMesh
    {
        get;
        set;
    }

    private MeshFilter MinimumTrackFilter
    {
        get
        {
	        if(_minimumTrackFilter)
	        {
		        return _minimumTrackFilter;
	        }

            // Through the sprite, which brings the filter, so a SliderValue set before Start finds one.
            _minimumTrackFilter = MinimumTrackSprite.GetComponent<MeshFilter>();
	        return _minimumTrackFilter;
        }
    }

    private Transform _minimumTrack;
    /// <summary>
    /// Reading this creates Container as well, since the track is found or created under it.
    /// </summary>
    private Transform MinimumTrack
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
    private Transform MaximumTrack
    {
        get
        {
            if(_maximumTrack)
            {
                return _maximumTrack;
            }

            _maximumTrack = FindOrCreate("MaximumTrack", Container);
            _maximumTrack.localPosition = new Vector3(0, 0, 10);
            return _maximumTrack;
        }
    }

    private Transform _container;
    /// <summary>
    /// Parent of both tracks, so the anchor offset set in UpdateDisplay moves them together.
    /// </summary>
    private Transform Container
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

    /// <summary>
    /// Only x is used. ClipTracks turns it into a fraction of the minimum track's width, and both
    /// SliderValue and UpdateDisplay overwrite it.
    /// </summary>
    public Vector3 targetPos;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start ()
    {
        base.Start ();
        
        // Builds the meshes and applies whatever SliderValue holds by now.
        UpdateDisplay();
    }
        
    protected virtual void ClipTracks()
    {
        Mesh originalMeshRef = MinimumTrackFilter.sharedMesh;

        // With no copy yet, for example when SliderValue is set before UpdateDisplay, only the
        // value is stored. The clip happens later, when UpdateDisplay ends.
        if(MinimumTrackMesh == null || originalMeshRef == null || MinimumTrackMesh.vertexCount == 0 || originalMeshRef.vertexCount == 0)
        {
            return;    
        }
                    
        // Fraction of the minimum track to show. With Width 100 and maxValue 50, targetPos.x -25
        // gives (-25 + 50) / 100 = 0.25. If the maximum track is wider, maxValue comes from it and
        // val can leave 0..1. Mathf.Lerp clamps t, so x3 then rests at an end.
        float val = ((targetPos.x + (MinimumTrackSprite.Width * 0.5f)) / (MinimumTrackSprite.Width));
        
        //Get the original positions
        Vector3[] originalPoints = MinimumTrackMesh.vertices;
        // Vertices 0 and 3 are taken as opposite corners of the quad, so the mesh needs at least
        // four vertices.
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

        // Only vertices 1 and 3 move. Z is forced to 0. The arrays must be assigned back because
        // Mesh.vertices and Mesh.uv hand out copies.
        Vector3[] previewPoints = originalMeshRef.vertices;
        previewPoints[1] = new Vector3(x3, oy1, 0f);
        previewPoints[3] = new Vector3(x3, oy2, 0f);
        
        originalMeshRef.vertices = previewPoints;
        
        Vector2[] previewUVs = originalMeshRef.uv;
        previewUVs[1] = new Vector2(u3, ov1);
        previewUVs[3] = new Vector2(u3, ov2);

        originalMeshRef.uv = previewUVs;
    }

    public virtual void UpdateDisplay()
    {
        // Atlas entry 0 feeds the minimum track and entry 1 the maximum track, each into its
        // sprite's slot 0.
        MinimumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(0), 0);
        MinimumTrackSprite.UpdateMesh();
        MinimumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material; //Must set material after we update mesh so we don't override the correct material with the atlas material.
        // A copy of the mesh just built, so ClipTracks always cuts from the unclipped quad rather
        // than from its own last cut. The previous copy is released.
        if(MinimumTrackMesh)
        {
            Destroy(MinimumTrackMesh);
        }
        // Null when the filter has no mesh, which makes ClipTracks skip.
        MinimumTrackMesh = MinimumTrackFilter.sharedMesh ? (Mesh)Instantiate(MinimumTrackFilter.sharedMesh) : null;
        
        MaximumTrackSprite.SetAtlasNameAtIndex(GetAtlasNameAtInex(1), 0);
        MaximumTrackSprite.UpdateMesh();
        MaximumTrackSprite.GetComponent<MeshRenderer>().sharedMaterial = material; //Must set material after we update mesh so we don't override the correct material with the atlas material.
        
        float thisHeight = Mathf.Max(Mathf.Max(MinimumTrackSprite.Height, MaximumTrackSprite.Height), 0);
        float thisWidth = Mathf.Max(Mathf.Max(MinimumTrackSprite.Width, MaximumTrackSprite.Width), 0);
        // Track widths 100 and 80 give maxValue 50. A bar narrower than 2 still gets maxValue 1.
        maxValue = Mathf.Max(thisWidth / 2f, 1f);
        targetPos = new Vector3((_sliderValue * (maxValue * 2.0f)) - maxValue, 0, 0);

        // Shifts Container by half the size so the chosen anchor lands on this object's origin.
        // Values are floored, so a width of 101 gives x 50 for TopLeft but -51 for TopRight.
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

        // Clips with the range and targetPos computed above.
        ClipTracks();
    }
}
