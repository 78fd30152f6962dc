using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A curve through a walker's nodes (IntroBoss). SetupCurve takes the nodes' positions as they stand
/// then; GetCurvePoint(t), t from 0 to 1, is the Catmull-Rom point of Spline, so t 0 is the first node
/// and t 1 the next-to-last (the last node only shapes the end). Needs at least 3 nodes.
/// </summary>
public class MovementPath : MonoBehaviour
{
	#region Fields
	Spline curve;
	#endregion

	#region Public Functions
	public void SetupCurve(List<Transform> nodes)
	{
		List<Vector3> points = new List<Vector3>();
		foreach(Transform t in nodes)
		{
			points.Add(t.position);
		}
		curve = new Spline(points);
	}

	public Vector3 GetCurvePoint(float t)
	{
		return curve.GetPosition(t);
	}
	#endregion
}
