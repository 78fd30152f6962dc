using UnityEngine;

/// <summary>
/// One frame of a sprite atlas: its size in pixels and its edges in the atlas texture's UV space
/// (v grows upward, so TopUV is larger than BottomUV for upright art).
/// </summary>
public class Prop_AtlasItem
{
	#region Declarations
	public string Name;
	public float Width;
	public float Height;
	public float LeftUV;
	public float RightUV;
	public float TopUV;
	public float BottomUV;
	#endregion

	#region CreateMesh();
	/// <summary>
	/// A new Width x Height quad in local pixels placed by anchor like the item edges: Left anchors
	/// span x 0..W, Middle -floor(W/2)..W-floor(W/2), Right -W..0; Top anchors span y -H..0,
	/// Middle -(H-floor(H/2))..floor(H/2), Bottom 0..H. Vertices and uvs run top left, top right,
	/// bottom left, bottom right.
	/// </summary>
	public Mesh CreateMesh(AnchorPoint anchor)
	{
		float left = 0, top = 0;
		switch (anchor) {
		case AnchorPoint.TopMiddle:
		case AnchorPoint.MiddleMiddle:
		case AnchorPoint.BottomMiddle:
			left = -Mathf.Floor(Width / 2f);
			break;
		case AnchorPoint.TopRight:
		case AnchorPoint.MiddleRight:
		case AnchorPoint.BottomRight:
			left = -Width;
			break;
		}
		switch (anchor) {
		case AnchorPoint.MiddleLeft:
		case AnchorPoint.MiddleMiddle:
		case AnchorPoint.MiddleRight:
			top = Mathf.Floor(Height / 2f);
			break;
		case AnchorPoint.BottomLeft:
		case AnchorPoint.BottomMiddle:
		case AnchorPoint.BottomRight:
			top = Height;
			break;
		}
		float right = left + Width, bottom = top - Height;

		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] {
			new Vector3(left, top, 0), new Vector3(right, top, 0),
			new Vector3(left, bottom, 0), new Vector3(right, bottom, 0) };
		mesh.uv = new Vector2[] {
			new Vector2(LeftUV, TopUV), new Vector2(RightUV, TopUV),
			new Vector2(LeftUV, BottomUV), new Vector2(RightUV, BottomUV) };
		mesh.normals = new Vector3[] { Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward };
		mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
		mesh.RecalculateBounds();
		return mesh;
	}
	#endregion
}
