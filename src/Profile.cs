using UnityEngine;

/// <summary>
/// The current save profile. Every per-profile save key is written as "Prefix_" + Profile.ID
/// (e.g. "StatPoints_0"), so changing ID switches to another set of saves. There is one
/// profile, "0".
/// </summary>
public static class Profile
{
	#region Declarations
	/// <summary>
	/// The current profile's id, appended to the save keys.
	/// </summary>
	public static string ID = "0";
	#endregion
}
