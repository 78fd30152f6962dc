using UnityEngine;
using System.Globalization;

/// <summary>
/// The player's state at the end of the last fight, saved by Game.SaveFightData and read back
/// when a fight is retried. Kept in PlayerPrefs under "GameSave_Health_" + Profile.ID,
/// "GameSave_Stamina_", "GameSave_Level_" and "GameSave_Fight_". Health and Stamina read NaN
/// when nothing was saved, so callers fall back to full bars.
/// </summary>
public static class GameSaveSystem
{
	#region Declarations
	/// <summary>
	/// Player health at the last save; NaN when none.
	/// </summary>
	public static float Health = float.NaN;

	/// <summary>
	/// Player stamina at the last save; NaN when none.
	/// </summary>
	public static float Stamina = float.NaN;

	/// <summary>
	/// Scene name of the last save; empty when none.
	/// </summary>
	public static string Level = string.Empty;

	/// <summary>
	/// The fight number of the last save (Game stores the player's round count); 0 when none.
	/// </summary>
	public static int Fight;
	#endregion

	#region Init(); Save();
	/// <summary>
	/// Loads the current profile's values; a missing key gives the "nothing saved" value.
	/// </summary>
	public static void Init()
	{
		Health = LoadFloat("GameSave_Health_");
		Stamina = LoadFloat("GameSave_Stamina_");
		Level = PlayerPrefs.HasKey("GameSave_Level_" + Profile.ID) ? PlayerPrefs.GetString("GameSave_Level_" + Profile.ID) : string.Empty;
		Fight = PlayerPrefs.HasKey("GameSave_Fight_" + Profile.ID) ? PlayerPrefs.GetInt("GameSave_Fight_" + Profile.ID) : 0;
	}

	/// <summary>
	/// Writes the four values for the current profile and saves PlayerPrefs. The floats are
	/// kept as invariant text, so a NaN stays NaN.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetString("GameSave_Health_" + Profile.ID, Health.ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.SetString("GameSave_Stamina_" + Profile.ID, Stamina.ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.SetString("GameSave_Level_" + Profile.ID, Level ?? string.Empty);
		PlayerPrefs.SetInt("GameSave_Fight_" + Profile.ID, Fight);
		PlayerPrefs.Save();
	}
	#endregion

	static float LoadFloat(string prefix)
	{
		float value;
		if(PlayerPrefs.HasKey(prefix + Profile.ID)
			&& float.TryParse(PlayerPrefs.GetString(prefix + Profile.ID), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return value;
		return float.NaN;
	}
}
