/*
 * Assigns materials to this GameObject's renderer by looking up names in Prop_MaterialManager.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Material Loader")]
public class Prop_MaterialLoader : MonoBehaviour {

	public string materialName;
	[SerializeField]
	protected string _materialName;	
	
	[SerializeField]
	protected string[] _materialNames;

	public string MaterialName
	{
			get {			
					return materialName;
			}
			set {
					_materialName = value;
					materialName = value;
					// Also writes the first slot of MaterialNames, which must already exist.
					_materialNames [0] = value;
			}
	}
	
	public string [] MaterialNames
	{
			get{
					return _materialNames;
			}
			set{
					_materialNames = value;
			}
	}
	
	public void UpdateMaterial ()
	{
				// Update the game object's material
				Renderer renderer = gameObject.GetComponent<Renderer>();
				if (renderer) {
					// sharedMaterials returns a copy, so the filled array is assigned back; the
					// renderer needs at least as many slots as names, and with no names only
					// MaterialName is applied.
					Material[] materials = renderer.sharedMaterials;
					if(MaterialNames.Length>0){
						for(int i=0;i<MaterialNames.Length;i++){
							materials[i] = Prop_MaterialManager.Instance.MaterialForKey(MaterialNames[i]);
						}
						renderer.sharedMaterials = materials;
					}else{
						renderer.sharedMaterial = Prop_MaterialManager.Instance.MaterialForKey(MaterialName);
					}
						
				}
	}		

}
