// Engine stand-in: meshes, renderers, materials, textures and cameras. Nothing is drawn: they hold
// their data, and cameras project points the way the engine's do.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		int[] tris = new int[0];
		/// Assigning triangles recalculates the bounds, as the engine does.
		public int[] triangles { get { return tris; } set { tris = value ?? new int[0]; RecalculateBounds(); } }
		public Bounds bounds { get; set; }
		public int vertexCount { get { return verts.Length; } }
		public void Clear() { verts = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; tris = new int[0]; bounds = new Bounds(); }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		internal Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] shared = new Material[0];
		bool ownCopy;
		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; ownCopy = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); ownCopy = false; } }
		/// The renderer's own copy of its material, made on first read.
		public Material material
		{
			get
			{
				if (!ownCopy && sharedMaterial != null) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); }
				ownCopy = true;
				return sharedMaterial;
			}
			set { shared = new[] { value }; ownCopy = true; }
		}
		public Material[] materials { get { Material m = material; return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); ownCopy = true; } }
		/// World bounds of the mesh the object shows.
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
				return m == null ? new Bounds(transform.position, Vector3.zero) : Physics.WorldBounds(m.bounds, transform);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	/// A camera: orthographic or perspective projection onto its pixel rectangle of the 1024x768 screen.
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect { get { return pixelRect.width / pixelRect.height; } }

		/// The enabled camera tagged MainCamera (else the first enabled camera).
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}
		public static Camera mainCamera { get { return main; } }
		public static Camera[] allCameras { get { return (FindObjectsOfType(typeof(Camera)) as Camera[]).Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }

		Matrix4x4 projection
		{
			get
			{
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}
		/// World to camera space, looking down -z as the engine's view matrix does.
		Matrix4x4 view { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }

		/// Screen pixels from the bottom left; z is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			Vector3 ndc = projection.MultiplyPoint(view.MultiplyPoint3x4(position));
			Rect r = pixelRect;
			return new Vector3(r.x + (ndc.x + 1f) * 0.5f * r.width, r.y + (ndc.y + 1f) * 0.5f * r.height, local.z);
		}
		/// The ray from the camera through a screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			Vector3 ndc = new Vector3((position.x - r.x) / r.width * 2f - 1f, (position.y - r.y) / r.height * 2f - 1f, 0f);
			Matrix4x4 inv = (projection * view).inverse;
			Vector3 near = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f));
			Vector3 far = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, 1f));
			return new Ray(near, far - near);
		}
	}
}
