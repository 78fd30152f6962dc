using UnityEngine;

/// <summary>
/// A card: one quad of its Size, placed by its AnchorPoint, showing its material's whole texture
/// (backgrounds, notes, level pictures, the loading icon).
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Propulsion/GUI/Card")]
public class Prop_InterfaceCard : Prop_InterfaceItem
{
	#region CreateCard();
	/// <summary>
	/// Builds the quad anew from the current Size and AnchorPoint, with UVs over the whole
	/// texture. The material is left as it is.
	/// </summary>
	public void CreateCard()
	{
		Prop_AtlasItem whole = new Prop_AtlasItem();
		whole.Width = Size.x;
		whole.Height = Size.y;
		whole.RightUV = 1f;
		whole.TopUV = 1f;

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter.sharedMesh != null) {
			Object.DestroyImmediate(meshFilter.sharedMesh);
		}
		meshFilter.sharedMesh = whole.CreateMesh(AnchorPoint);
	}
	#endregion
}
