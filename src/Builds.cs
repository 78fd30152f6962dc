/*
 * Works out which build variant is running. On the first read it looks for a marker GameObject for
 * each of four lite builds. It then caches the result in static fields, so later reads skip the
 * scene search.
 */
using UnityEngine;

public class Builds : MonoBehaviour {
	public const string editorBuildOverrideKey = "editorBuildOverride";

	private static bool buildCalculated = false;
	private static Build calculatedBuild;
	/// <summary>
	/// Requests the currently active build.
	/// </summary>
	public static Build build {
		get {
			// The markers are checked in a fixed order, so if several are present the first one
			// found wins. With none present, Default is cached.
			if (!buildCalculated) {
				var found = GameObject.Find ("Build_iPhoneLite");
				if (found != null) {
					calculatedBuild = Build.iPhoneLite;
					buildCalculated = true;
				}
				if (!buildCalculated) {
					found = GameObject.Find ("Build_GooglePlayLite");
					if (found != null) {
						calculatedBuild = Build.GooglePlayLite;
						buildCalculated = true;
					}
				}
				if (!buildCalculated) {
					found = GameObject.Find ("Build_AmazonLite");
					if (found != null) {
						calculatedBuild = Build.AmazonLite;
						buildCalculated = true;
					}
				}
				if (!buildCalculated) {
					found = GameObject.Find ("Build_BarnesNobleLite");
					if (found != null) {
						calculatedBuild = Build.BarnesNobleLite;
						buildCalculated = true;
					}
				}
				if (!buildCalculated) {
					calculatedBuild = Build.Default;
					buildCalculated = true;
				}
			}

			return calculatedBuild;
		}
	}
}
