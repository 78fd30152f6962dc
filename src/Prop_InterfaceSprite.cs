/*
 * Shows one atlas entry as a mesh: Index picks a name from AtlasNames, the shared
 * Prop_AtlasManager resolves it, and UpdateMesh rebuilds the filter's mesh and Size from it.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Sprite")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Prop_InterfaceSprite : Prop_InterfaceAtlasItem 
{
	[SerializeField]
	protected int m_Index;
	
	[SerializeField]
	protected int _index;
	public Prop_AtlasManager Manager {
		get {
			return Prop_AtlasManager.Instance;
		}
	}
	
	public Prop_AtlasItem Atlas {
		get {
			// Null when there is no manager or Index falls outside AtlasNames.
			if (Manager != null && Index >= 0 && Index < AtlasNames.Count) {
				return Manager.GetAtlasItem(AtlasNames[Index]);
			}
			return null;
		}
	}
	
	public int Index {
		get {
			return m_Index;
		}
		set {
			// Setting the current index again does not rebuild the mesh.
			if (m_Index == value) {
				return;
			}

			m_Index = value;
			_index = value;

			UpdateMesh();
		}
	}

	protected override void Start ()
	{
		base.Start ();

		UpdateMesh ();
	}

	public virtual void UpdateMesh()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		
		// Without an atlas item the mesh is emptied rather than destroyed, and Size becomes zero.
		if (Atlas == null) {
			if (meshFilter.sharedMesh != null) {
				meshFilter.sharedMesh.Clear();
			}

			Size = Vector2.zero;
			return;
		}

        Size = new Vector2(Atlas.Width, Atlas.Height);
		
		// The old mesh is destroyed before the new one is attached, so in-place edits to it, such
		// as slider track clipping, are lost.
		if (meshFilter.sharedMesh != null) {
			Object.DestroyImmediate (meshFilter.sharedMesh);
		}
		
		meshFilter.sharedMesh = Atlas.CreateMesh (AnchorPoint);
	}
}
