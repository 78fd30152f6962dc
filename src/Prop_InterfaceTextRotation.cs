/*
 * Rebuilds the text mesh through the base class, then turns its vertices in the XY plane by
 * Rotation degrees about the local origin, which is where the anchor point sits. Simple applies a
 * full rotation, HorizontalRombus keeps y and changes only x, and VerticalRombus keeps x and
 * changes only y, which slants the text; None leaves the base mesh unchanged.
 */
using UnityEngine;
using System;
 
[RequireComponent(typeof (MeshRenderer))]
[RequireComponent(typeof (MeshFilter))]
[AddComponentMenu("Propulsion/GUI/Text with Rotation")]
public class Prop_InterfaceTextRotation : Prop_InterfaceText
{

		[SerializeField]
		protected float _rotation;
	
		[SerializeField]	
		protected RotationType _type;

		public float Rotation {
				get { return _rotation; }
				set { _rotation = value; }
		}
	
		public RotationType Type {
				get { return _type; }
				set { _type = value; }		
		}

		public override void UpdateMesh ()
		{
			
				base.UpdateMesh ();
			
				if (FontData == null) {
						return;
				}
				if (Type == RotationType.None) {
						return;
				}
			
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf == null) {
						return;
				}
			
				Mesh mesh = mf.sharedMesh;
				if (mesh == null) {
						return;
				}

				Vector3[] vertices = mesh.vertices;
				Vector3[] normals = mesh.normals;
				Vector2[] uv = mesh.uv;
				int[] triangles = mesh.triangles;
	

				// Example at 90 degrees: Simple moves (1, 0) to (0, 1), while HorizontalRombus
				// moves (0, 1) to (-1, 1).
				for (int i=0; i < vertices.Length; i++) {
						switch (Type) {
						case RotationType.Simple:
							// Mathf.Deg2Rad is π/180, which turns degrees into radians.
							vertices [i] = new Vector3 (vertices [i].x * Mathf.Cos (Mathf.Deg2Rad * Rotation) - vertices [i].y * Mathf.Sin (Mathf.Deg2Rad * Rotation), 
						                            vertices [i].x * Mathf.Sin (Mathf.Deg2Rad * Rotation) + vertices [i].y * Mathf.Cos (Mathf.Deg2Rad * Rotation), 
						                            0);		
								break;
						case RotationType.HorizontalRombus:
							vertices [i] = new Vector3 (vertices [i].x * Mathf.Cos (Mathf.Deg2Rad * Rotation) - vertices [i].y * Mathf.Sin (Mathf.Deg2Rad * Rotation), 
						                            vertices [i].y, 
						                            0);	
								break;
						case RotationType.VerticalRombus:
							vertices [i] = new Vector3 (vertices [i].x,
						                            vertices [i].x * Mathf.Sin (Mathf.Deg2Rad * Rotation) + vertices [i].y * Mathf.Cos (Mathf.Deg2Rad * Rotation), 
						                            0);		
								break;
						default:
								break;
						}
				}

				// Only the vertices change; triangles, UVs and normals are written back as read.
				mesh.vertices = vertices;		
				mesh.triangles = triangles;
				mesh.uv = uv;
				mesh.normals = normals;
					
				mesh.RecalculateBounds ();	
		
				mesh.colors = null;
		}
}
