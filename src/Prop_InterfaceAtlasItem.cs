using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prop_InterfaceAtlasItem is the base of every interface item drawn from atlas frames.
/// It holds the list of "Atlas/Frame" names its subclasses pick from (a sprite by Index,
/// a number by digit, a bar by track).
/// </summary>
public class Prop_InterfaceAtlasItem : Prop_InterfaceItem
{
	#region Declarations
	/// <summary>
	/// Frame names, "Atlas/Frame". The AtlasNames property reads and writes this same list.
	/// </summary>
	public List<string> atlasNames = new List<string>();

	public List<string> AtlasNames {
		get { return atlasNames; }
		set { atlasNames = value; }
	}
	#endregion

	#region SetAtlasNameAtIndex(); GetAtlasNameAtInex();
	/// <summary>
	/// Sets the frame name at index, growing the list with empty names up to it. Does not
	/// rebuild: callers run UpdateMesh or UpdateDisplay afterwards.
	/// </summary>
	public void SetAtlasNameAtIndex(string name, int index)
	{
		while (atlasNames.Count <= index) {
			atlasNames.Add(string.Empty);
		}
		atlasNames[index] = name;
	}

	/// <summary>
	/// The frame name at index, or null when the list is shorter.
	/// </summary>
	public string GetAtlasNameAtInex(int index)
	{
		if (index < 0 || index >= atlasNames.Count) {
			return null;
		}
		return atlasNames[index];
	}
	#endregion
}
