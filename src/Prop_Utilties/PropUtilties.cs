/*
 * Extension helpers: one adds or overwrites a dictionary entry, and the others draw a Rect's
 * outline with Debug.DrawLine.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Prop_Utilties
{
public static class Prop_Utilties
{
	#region Generic
	/// <summary>
	/// Dictionary.Add throws on an existing key, so the key is checked first and existing keys are
	/// overwritten through the indexer.
	/// </summary>
	public static void AddOrReplace<K,V>(this Dictionary<K,V> dictionary, K key, V val)
    {
        if (dictionary.ContainsKey(key))
		{
            dictionary[key] = val;
		}
		else
		{
			dictionary.Add(key, val);
		}
    }
	#endregion
}

public static class RectExtensions
{
	/// <summary>
	/// Draws in magenta for a duration of zero, which Debug.DrawLine shows for a single frame.
	/// </summary>
	public static void DebugDraw(this Rect rect)
	{
		rect.DebugDraw(Color.magenta);	
	}
	public static void DebugDraw(this Rect rect,Color color)
	{
		rect.DebugDraw(color,0.0f);	
	}		
	/// <summary>
	/// Joins the four corners at z = 0, in x and y order, into a closed loop of four lines.
	/// </summary>
	public static void DebugDraw(this Rect rect,Color color,float duration)
	{
		Vector3 dl = new Vector3(rect.xMin, rect.yMin);
		Vector3 dr = new Vector3(rect.xMax, rect.yMin);
		Vector3 ur = new Vector3(rect.xMax, rect.yMax);
		Vector3 ul = new Vector3(rect.xMin, rect.yMax);
		Debug.DrawLine(dl,  dr, color, duration);
		Debug.DrawLine(dr,  ur, color, duration);
		Debug.DrawLine(ur,  ul, color, duration);
		Debug.DrawLine(ul,  dl, color, duration);
	}
}
}
