/*
 * Maps Unity's runtime platform to iOS or Android and caches that result in static fields the
 * first time it succeeds.
 */
using UnityEngine;

public class OperatingSystems : MonoBehaviour {
	public const string editorOSOverrideKey = "editorOSOverride";
	private static bool osCalculated = false;
	private static OperatingSystem calculatedOS;
	/// <summary>
	/// Requests the currently active OS.
	/// </summary>
	public static OperatingSystem operatingSystem {
		get {
			if (!osCalculated) {
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					calculatedOS = OperatingSystem.iOS;
					osCalculated = true;
				} else if (Application.platform == RuntimePlatform.Android) {
					calculatedOS = OperatingSystem.Android;
					osCalculated = true;
				} else {
					// On any other platform nothing is cached, so each read checks again and
					// returns calculatedOS's unassigned default value.
					osCalculated = false;
				}
			}

			return calculatedOS;
		}
	}
}
