using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Which levels are unlocked: loader name (e.g. "GameLoader_Level0_Fight1") to 0 = locked,
/// 1 = unlocked. Kept in PlayerPrefs under "LevelsBeaten_" + Profile.ID as a MiniJSON object,
/// e.g. {"GameLoader_Level0_Fight1":1}.
/// </summary>
public static class LevelsBeatenSystem
{
	#region Declarations
	/// <summary>
	/// Loader name to 0 (locked) or 1 (unlocked). Init replaces it with the saved entries.
	/// </summary>
	public static Dictionary<string, int> LevelsBeaten = new Dictionary<string, int>();
	#endregion

	#region Init(); Save();
	/// <summary>
	/// Loads the current profile's entries. Nothing saved, or unreadable text, gives an empty
	/// dictionary.
	/// </summary>
	public static void Init()
	{
		LevelsBeaten = new Dictionary<string, int>();
		string key = "LevelsBeaten_" + Profile.ID;
		if(!PlayerPrefs.HasKey(key))
			return;
		Hashtable saved = MiniJSON.jsonDecode(PlayerPrefs.GetString(key)) as Hashtable;
		if(saved == null)
			return;
		foreach(DictionaryEntry entry in saved)
		{
			// Numbers come back from MiniJSON as double.
			if(entry.Value is double)
				LevelsBeaten[entry.Key.ToString()] = Convert.ToInt32((double)entry.Value);
		}
	}

	/// <summary>
	/// Writes the dictionary for the current profile and saves PlayerPrefs.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetString("LevelsBeaten_" + Profile.ID, MiniJSON.jsonEncode(LevelsBeaten));
		PlayerPrefs.Save();
	}
	#endregion
}
