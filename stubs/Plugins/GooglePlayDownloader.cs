// Stand-in for the Google Play expansion-file (OBB) downloader plugin (GooglePlayDownloader).
// There is no Android device here: the settings below say whether to act as one and which
// folder plays the part of the expansion-file folder on external storage.
using System;
using System.IO;

public static class GooglePlayDownloader
{
	/// <summary>Name of the main expansion file inside the expansion folder.</summary>
	public const string MainFileName = "main.obb";

	/// <summary>Name of the patch expansion file inside the expansion folder.</summary>
	public const string PatchFileName = "patch.obb";

	/// <summary>Act as an Android device. Default: environment variable GAME_ANDROID=1.</summary>
	public static bool Android { get; set; } = Environment.GetEnvironmentVariable("GAME_ANDROID") == "1";

	/// <summary>The expansion folder; null or empty = external storage not available.
	/// Default: environment variable GAME_OBB_FOLDER.</summary>
	public static string ObbFolder { get; set; } = Environment.GetEnvironmentVariable("GAME_OBB_FOLDER");

	/// <summary>How many times FetchOBB was called (a download was requested).</summary>
	public static int FetchCount { get; set; }

	public static bool RunningOnAndroid()
	{
		return Android;
	}

	public static string GetExpansionFilePath()
	{
		return string.IsNullOrEmpty(ObbFolder) ? null : ObbFolder;
	}

	/// <summary>The main file's path once it exists in that folder, else null.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath, MainFileName);
	}

	/// <summary>The patch file's path once it exists in that folder, else null.</summary>
	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Existing(expansionFilePath, PatchFileName);
	}

	/// <summary>Records the download request; nothing is downloaded here.</summary>
	public static void FetchOBB()
	{
		FetchCount++;
		UnityEngine.Debug.Log("GooglePlayDownloader: FetchOBB requested (expecting " + MainFileName + " in " + (ObbFolder ?? "(none)") + ")");
	}

	static string Existing(string folder, string name)
	{
		if (string.IsNullOrEmpty(folder))
			return null;
		string path = Path.Combine(folder, name);
		return File.Exists(path) ? path : null;
	}
}
