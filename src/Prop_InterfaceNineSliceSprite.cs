/*
 * A sprite that draws its atlas region as a nine-slice mesh. The corner areas keep the pixel sizes
 * given by the two caps, the middle strips stretch to fill Size, and the 4x4 vertex grid can be
 * rotated, skewed or tapered according to Type and Rotation. UpdateMesh holds all the logic; the
 * properties only store the values it reads.
 */
using System;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Nine Slice Sprite")]
public class Prop_InterfaceNineSliceSprite : Prop_InterfaceSprite {
	/// <summary>
	/// UpdateMesh and the getter read this public field. The TopLeftCap setter writes both it and
	/// _topLeftCap, but assigning the field directly updates only this copy; bottomRightCap works
	/// the same way.
	/// </summary>
	public Vector2 topLeftCap;
	[SerializeField]
	protected Vector2 _topLeftCap;
	public Vector2 bottomRightCap;
	[SerializeField]
	protected Vector2 _bottomRightCap;
	[SerializeField]
	protected float _rotation;
	[SerializeField]
	protected RotationType _type;
	
	public Vector2 TopLeftCap {
		get {
			return this.topLeftCap;
		}
		set {
			_topLeftCap = value;
			topLeftCap = value;
		}
	}
	
	public Vector2 BottomRightCap {
		get {
			return this.bottomRightCap;
		}
		set {
			_bottomRightCap = value;
			bottomRightCap = value;
		}
	}
	
	public float Rotation {
		get {
			return this._rotation;
		}
		set {
			this._rotation = value;
		}
	}
	
	public RotationType Type {
		get {
			return this._type;
		}
		set {
			this._type = value;
		}
	}
	
	/// <summary>
	/// Vertex i + j*4 is column i and row j, with rows from the top down, matching the UV grid and
	/// the fixed triangle list below.
	/// </summary>
	public override void UpdateMesh() {
		MeshFilter filter = GetComponent<MeshFilter>();
		Prop_AtlasItem region = this.Atlas;
		
		if (region == null) {
			if (filter.sharedMesh != null) {
				filter.sharedMesh.Clear();
			}
			// With no atlas region the existing mesh is emptied and nothing is rebuilt.
			return;
		}
		
		if (filter.sharedMesh != null) {
			DestroyImmediate(filter.sharedMesh);	
		}
		
		// The new empty Mesh is filled at the end through filter.sharedMesh.
		filter.sharedMesh = new Mesh();
		
		Vector3[] Vertices = new Vector3[16];
		Vector3[] Normals = new Vector3[16];
		Vector2[] UV = new Vector2[16];
		int[] Triangles = new int[6 * 9];
		
		float minX;
		if ((this.AnchorPoint == global::AnchorPoint.TopLeft) 
		    || (this.AnchorPoint == global::AnchorPoint.MiddleLeft)
		    || (this.AnchorPoint == global::AnchorPoint.BottomLeft)) {
			
			minX = 0;
			
		} else if ((this.AnchorPoint == global::AnchorPoint.TopMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.BottomMiddle)) {
			
			// The middle anchors floor half the size, so with width 101 x runs from -50 to 51, and
			// the extra pixel falls on the right.
			minX = Mathf.Floor((Size.x / 2)) * -1;
			
		} else {
			
			minX = -Size.x;
			
		}
		
		float maxY; 
		if ((this.AnchorPoint == global::AnchorPoint.TopLeft) 
		    || (this.AnchorPoint == global::AnchorPoint.TopMiddle)
		    || (this.AnchorPoint == global::AnchorPoint.TopRight)) {
			
			maxY = 0;
			
		} else if ((this.AnchorPoint == global::AnchorPoint.MiddleLeft)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleMiddle)
		           || (this.AnchorPoint == global::AnchorPoint.MiddleRight)) {
			
			maxY = Mathf.Floor((Size.y / 2));
			
		} else {
			
			maxY = Size.y;
			
		}
		
		float maxX = minX + Size.x;
		float minY = maxY - Size.y;
		
		// the slice T-shaped lines
		float minXCroped = minX + topLeftCap.x;
		float maxXCroped = maxX - bottomRightCap.x;
		float maxYCroped = maxY - topLeftCap.y;
		float minYCroped = minY + bottomRightCap.y;
		
		float[] arrayY = new float[]{maxY, maxYCroped, minYCroped, minY};
		float[] arrayX = new float[]{minX,minXCroped,maxXCroped, maxX};
		
		for (int i=0; i < 4; i++) {
			for (int j=0; j < 4; j++) {
				switch (Type) {
				case RotationType.Simple:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
						            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
						            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * Rotation)
						            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * Rotation),
						            0f);
					break;
				case RotationType.HorizontalRombus:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
						            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
						            arrayY[j],
						            0f);
					break;
				case RotationType.VerticalRombus:
					Vertices[i + j * 4] =
						new Vector3(arrayX[i],
						            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * Rotation)
						            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * Rotation),
						            0f);
					break;
				case RotationType.HorizontalTrapizoid:
					// Columns 2 and 3, the right crop line and right edge, use -Rotation while the
					// left two use +Rotation, so the left and right sides lean opposite ways.
					if (i >= 2) {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * -Rotation)
							            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * -Rotation),
							            arrayY[j],
							            0f);
					} else {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i] * Mathf.Cos(Mathf.Deg2Rad * Rotation)
							            - arrayY[j] * Mathf.Sin(Mathf.Deg2Rad * Rotation),
							            arrayY[j],
							            0f);
					}
					break;
				case RotationType.VerticalTrapizoid:
					// Rows 2 and 3, the lower crop line and bottom edge, use -Rotation while the
					// top two rows use +Rotation, so the top and bottom tilt opposite ways.
					if (j >= 2) {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i],
							            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * -Rotation)
							            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * -Rotation),
							            0f);
					} else {
						Vertices[i + j * 4] =
							new Vector3(arrayX[i],
							            arrayX[i] * Mathf.Sin(Mathf.Deg2Rad * Rotation)
							            + arrayY[j] * Mathf.Cos(Mathf.Deg2Rad * Rotation),
							            0f);
					}
					break;
				default:
					Vertices[i + j * 4] = new Vector3(arrayX[i], arrayY[j], 0);
					break;
				}
			}
		}
		
		minX = region.LeftUV;
		maxX = region.RightUV;
		maxY = region.TopUV;
		minY = region.BottomUV;
		
		
		float sizeUVX = maxX - minX;
		float sizeUVY = minY - maxY;
		
		// Pixel caps become UV offsets through the region size. With TopUV 1, BottomUV 0.5, Height
		// 32 and cap y 8, sizeUVY = -0.5 and maxYCroped = 1 - 0.125 = 0.875.
		minXCroped = minX + topLeftCap.x / region.Width * sizeUVX;
		maxXCroped = maxX - bottomRightCap.x / region.Width * sizeUVX;
		maxYCroped = maxY + topLeftCap.y / region.Height * sizeUVY;
		minYCroped = minY - bottomRightCap.y / region.Height * sizeUVY;
		
		arrayY = new float[]{maxY, maxYCroped, minYCroped, minY};
		arrayX = new float[]{minX,minXCroped,maxXCroped, maxX};
		
		for (int i=0; i < 4; i++) {
			for (int j=0; j < 4; j++) {
				UV[i + j * 4] = new Vector2(arrayX[i],arrayY[j]);
			}
		}
		
		// Normals perpendicular to surface
		for (int i=0; i < 16; i++) {
			Normals[i] = Vector3.forward;
		}
		
		// Nine quads of two triangles each. The quad with top-left vertex k uses (k, k+1, k+4) and
		// (k+1, k+5, k+4), so 54 indices are needed.
		Triangles[0] = 0;
		Triangles[1] = 1;
		Triangles[2] = 4;
		Triangles[3] = 1;
		Triangles[4] = 5;
		Triangles[5] = 4;
		
		Triangles[6] = 1;
		Triangles[7] = 2;
		Triangles[8] = 5;
		Triangles[9] = 2;
		Triangles[10] = 6;
		Triangles[11] = 5;
		
		Triangles[12] = 2;
		Triangles[13] = 3;
		Triangles[14] = 6;
		Triangles[15] = 3;
		Triangles[16] = 7;
		Triangles[17] = 6;
		
		Triangles[18] = 4;
		Triangles[19] = 5;
		Triangles[20] = 8;
		Triangles[21] = 5;
		Triangles[22] = 9;
		Triangles[23] = 8;
		
		Triangles[24] = 5;
		Triangles[25] = 6;
		Triangles[26] = 9;
		Triangles[27] = 6;
		Triangles[28] = 10;
		Triangles[29] = 9;
		
		Triangles[30] = 6;
		Triangles[31] = 7;
		Triangles[32] = 10;
		Triangles[33] = 7;
		Triangles[34] = 11;
		Triangles[35] = 10;
		
		Triangles[36] = 8;
		Triangles[37] = 9;
		Triangles[38] = 12;
		Triangles[39] = 9;
		Triangles[40] = 13;
		Triangles[41] = 12;
		
		Triangles[42] = 9;
		Triangles[43] = 10;
		Triangles[44] = 13;
		Triangles[45] = 10;
		Triangles[46] = 14;
		Triangles[47] = 13;
		
		Triangles[48] = 10;
		Triangles[49] = 11;
		Triangles[50] = 14;
		Triangles[51] = 11;
		Triangles[52] = 15;
		Triangles[53] = 14;
		
		
		// This is the fresh Mesh from above, so it needs no Clear before the arrays are assigned.
		Mesh mesh = filter.sharedMesh;
		mesh.vertices = Vertices;
		mesh.triangles = Triangles;
		mesh.uv = UV;
		mesh.normals = Normals;
	}
}
