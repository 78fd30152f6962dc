using UnityEngine;

/// <summary>
/// Shades its object's mesh from topColor at the highest vertex to bottomColor at the lowest,
/// through the mesh's vertex colours. Interface items build a new mesh (or clear theirs) on every
/// rebuild, so the gradient is applied again whenever the mesh shown is not the one it shaded.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Vertex Gradient")]
public class VertexGradient : MonoBehaviour
{
	#region Declarations
	public Color topColor = Color.white;
	public Color bottomColor = Color.white;

	/// <summary>
	/// The mesh last shaded.
	/// </summary>
	Mesh _mesh;
	#endregion

	#region Start(); LateUpdate(); UpdateMesh();
	void Start()
	{
		UpdateMesh();
	}

	void LateUpdate()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter != null ? filter.sharedMesh : null;
		if (mesh != null && (mesh != _mesh || mesh.colors == null || mesh.colors.Length != mesh.vertexCount)) {
			UpdateMesh();
		}
	}

	/// <summary>
	/// Writes the colours now: each vertex gets the mix of the two colours by its height.
	/// </summary>
	public void UpdateMesh()
	{
		MeshFilter filter = GetComponent<MeshFilter>();
		_mesh = filter != null ? filter.sharedMesh : null;
		if (_mesh == null) {
			return;
		}

		Vector3[] vertices = _mesh.vertices;
		float minY = float.MaxValue, maxY = float.MinValue;
		foreach (Vector3 v in vertices) {
			minY = Mathf.Min(minY, v.y);
			maxY = Mathf.Max(maxY, v.y);
		}
		Color[] colors = new Color[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			float t = maxY > minY ? (vertices[i].y - minY) / (maxY - minY) : 1f;
			colors[i] = Color.Lerp(bottomColor, topColor, t);
		}
		_mesh.colors = colors;
	}
	#endregion
}
