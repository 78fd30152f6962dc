/*
 * Sprite that, after each rebuild, reshapes its mesh vertices by Rotation degrees about the local
 * origin when AutoRotate is on. Type picks a full rotation, or a change to only x or only y.
 * Changing Rotation, Type or AutoRotate has no visible effect until UpdateMesh runs again.
 */
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Sprite")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class Prop_InterfaceSpriteWithRotation : Prop_InterfaceSprite 
{
	[SerializeField]
	protected float _rotation;
	
	[SerializeField]
	protected RotationType _type;
	
	[SerializeField]
	protected bool _autoRotate = true;
	
	public bool AutoRotate {
		get {
			return _autoRotate;
		}
		set {
			_autoRotate = value;
		}
	}
	
	public float Rotation {
		get {
			return _rotation;
		}
		set {
			_rotation = value;
		}
	}
	
	public RotationType Type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}
	
	public override void UpdateMesh ()
	{
		// RotateMesh works on whatever mesh is present, so calling it again without a rebuild
		// rotates further.
		base.UpdateMesh ();
		if(AutoRotate)
			RotateMesh();
	}
	
	public void RotateMesh() {
		MeshFilter meshFilter = GetComponent <MeshFilter> ();
		if (meshFilter == null)
			return;
		
		Mesh currentMesh = meshFilter.sharedMesh;
		
		if(currentMesh == null)
			return;
		
		Vector3[]	vertices  	= currentMesh.vertices;
		Vector3[]	normals 	= currentMesh.normals;
		Vector2[]	uv        	= currentMesh.uv;
		int[] 		triangles 	= currentMesh.triangles;
		
		for (int j = 0; j < vertices.Length; j++) {
			switch(Type) {
			case RotationType.Simple:
				// Simple is a standard 2D rotation. Example at 90 degrees: (1, 0) becomes (0, 1).
				vertices[j] = new Vector3(vertices[j].x * Mathf.Cos(Mathf.Deg2Rad * Rotation) - vertices[j].y * Mathf.Sin(Mathf.Deg2Rad * Rotation), vertices[j].x * Mathf.Sin(Mathf.Deg2Rad * Rotation) + vertices[j].y * Mathf.Cos(Mathf.Deg2Rad * Rotation), 0);
				break;
			case RotationType.HorizontalRombus:
				// HorizontalRombus changes only x, using the rotated x formula. Example at 90
				// degrees: (1, 1) becomes (-1, 1).
				vertices[j] = new Vector3(vertices[j].x * Mathf.Cos(Mathf.Deg2Rad * Rotation) - vertices[j].y * Mathf.Sin(Mathf.Deg2Rad * Rotation), vertices[j].y, 0);
				break;
			case RotationType.VerticalRombus:
				// VerticalRombus changes only y, using the rotated y formula. Example at 90
				// degrees: (1, 1) becomes (1, 1 * 1 + 1 * 0) = (1, 1).
				vertices[j] = new Vector3(vertices[j].x, vertices[j].x * Mathf.Sin(Mathf.Deg2Rad * Rotation) + vertices[j].y * Mathf.Cos(Mathf.Deg2Rad * Rotation), 0);
				break;
			// Any other type leaves the vertices unchanged.
			default:
				break;
			}
		}
		
		// Triangles, uvs and normals are written back unchanged; only positions differ, with z
		// forced to 0 in all three rotation types.
		currentMesh.vertices  = vertices;
		currentMesh.triangles = triangles;
		currentMesh.uv        = uv;
		currentMesh.normals   = normals;
		
		GetComponent<MeshFilter>().sharedMesh = currentMesh;
	}
}
