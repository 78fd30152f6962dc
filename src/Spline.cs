/*
 * Copies a list of nodes and evaluates a Catmull-Rom curve through them at a parameter that runs
 * from 0 to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spline
{
	Component[] waypoints;
	Vector3[] positions;
	
	public Spline(List<Vector3> nodes)
	{
		positions = new Vector3[nodes.Count];
		for(int i = 0; i < nodes.Count; i++)
		{
			positions[i] = nodes[i];
		}
	}

	private int numPoints { get { return positions.Length; } }

	public Vector3 GetPoint(int n)
	{
		return positions[n];
	}
	public Vector3 GetPosition(float spline_t)
	{
		// The parameter range is split into numPoints - 2 equal segments; with 5 nodes each
		// segment spans 1/3.
		float totalPercent = 1.0f / (numPoints - 2);
		
		int segment = (int)(Mathf.Abs(spline_t) / totalPercent);
		int prevPointI = Mathf.Clamp(segment - 1, 0, numPoints - 1);
		// Clamping the indices makes the curve reuse the end points for neighbours that lie beyond
		// either end of the array.
		int curPointI = Mathf.Clamp(segment , 0, numPoints - 1);
		int nextPointI = Mathf.Clamp(segment + 1, 0, numPoints - 1);
		int nextPointI2 = Mathf.Clamp(segment + 2, 0, numPoints - 1);
		
		// Local position inside the segment. With 5 nodes and spline_t = 0.5, segment is 1 and t
		// is (0.5 - 0.333) / 0.333 = 0.5, so points 0 to 3 are blended.
		float t = (spline_t - (totalPercent * segment)) / totalPercent;

		float t2 = t * t;
		float t3 = t2 * t;

		// Catmull-Rom basis weights that always sum to 1. At t = 0 they are 0, 1, 0 and 0, and at
		// t = 1 they are 0, 0, 1 and 0, so the curve passes through each node.
		float p1Weight = 0.5f * (-t3 + (2.0f * t2) - t);
		float p2Weight = 0.5f * ((3.0f * t3) - (5.0f * t2) + 2.0f);
		float p3Weight = 0.5f * ((-3.0f * t3) + (4.0f * t2) + t);
		float p4Weight = 0.5f * (t3 - t2);
		
		Vector3 pos = GetPoint(prevPointI) * p1Weight;
		pos +=GetPoint(curPointI) * p2Weight;
		pos += GetPoint(nextPointI) * p3Weight;
		pos += GetPoint(nextPointI2) * p4Weight;
		return pos;
	}
}
