// Engine stand-in: colliders, layers and raycasts (boxes and spheres, through rotated and scaled transforms).
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Bounds bounds { get { return Physics.WorldBounds(LocalBounds(), transform); } }
		internal virtual Bounds LocalBounds() { return new Bounds(); }
		/// Distance along the ray to this collider, or -1 when it misses.
		internal virtual float Hit(Ray ray) { return -1f; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// Added to an object with a mesh, the box fits the mesh's bounds.
		internal override void OnAdded()
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (f != null && f.sharedMesh != null) { center = f.sharedMesh.bounds.center; size = f.sharedMesh.bounds.size; }
		}
		internal override Bounds LocalBounds() { return new Bounds(center, size); }
		internal override float Hit(Ray ray)
		{
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			float dist;
			if (!new Bounds(center, size).IntersectRay(new Ray(o, d), out dist)) return -1f;
			Vector3 worldHit = transform.TransformPoint(o + d.normalized * dist);
			return Vector3.Distance(ray.origin, worldHit);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * radius * 2f); }
		internal override float Hit(Ray ray)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			Vector3 c = transform.TransformPoint(center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), k = oc.sqrMagnitude - r * r;
			float disc = b * b - k;
			if (disc < 0f) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			// A ray that starts inside the sphere gets its exit point here, unlike Unity, where a
			// raycast does not detect a collider that contains the ray's origin.
			if (t < 0f) t = -b + Mathf.Sqrt(disc);
			return t < 0f ? -1f : t;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HUD", "Fighters", "Interface" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static int NameToLayer(string layerName) { int i = System.Array.IndexOf(names, layerName); return string.IsNullOrEmpty(layerName) ? -1 : i; }
	}

	public static class Physics
	{
		/// The nearest enabled collider of an active object on a layer in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (Collider c in (Object.FindObjectsOfType(typeof(Collider)) as Collider[]))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d = c.Hit(ray);
				if (d < 0f || d > best) continue;
				best = d; found = true;
				hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
			}
			return found;
		}
		/// A local box's world bounds: the box's corners through the transform.
		internal static Bounds WorldBounds(Bounds local, Transform t)
		{
			Vector3 mn = local.min, mx = local.max;
			Bounds b = new Bounds(t.TransformPoint(mn), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
			return b;
		}
	}
}
