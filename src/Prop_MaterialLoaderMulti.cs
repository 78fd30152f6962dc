using UnityEngine;

/// <summary>
/// Material loader.  Assigns every renderer slot a material from the material manager.
/// 
/// parameters: set the material name keys.
/// 
/// </summary>
[AddComponentMenu("Propulsion/GUI/Multi Material Loader")]
public class Prop_MaterialLoaderMulti : MonoBehaviour {
    [SerializeField]
    protected string[] _materialNames;

    public string[] MaterialNames {
        get { return _materialNames; }
        set { _materialNames = value; }
    }

    public void Start () {
        // Only fills renderers with no material or Unity's built-in default, so a material set in
        // the editor is kept.
        if (renderer.sharedMaterial == null || renderer.sharedMaterial.name == "Default-Diffuse") {
            UpdateMaterial();
        }			
	}
	
    /// <summary>
    /// Looks up each named material through the material manager and assigns them to the renderer.
    /// </summary>
    public void UpdateMaterial() {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        
        if (renderer)
        {
            // The renderer ends up with exactly one slot per name, whatever its slot count was
            // before. A name that fails to load leaves a null slot. MaterialNames must not be
            // null.
            Material[] sharedMaterials = renderer.sharedMaterials; 
            sharedMaterials = new Material[MaterialNames.Length];
            for (int ndx=0; ndx < MaterialNames.Length ; ndx++) {
                // Needs a Prop_MaterialManager in the scene, since Instance returns null
                // otherwise.
                sharedMaterials[ndx]  = Prop_MaterialManager.Instance.MaterialForKey(MaterialNames[ndx]);
            }         
           
            renderer.sharedMaterials = sharedMaterials;
    
        }
    }    
}
