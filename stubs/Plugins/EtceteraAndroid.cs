// Stand-in for the Prime31 "Etcetera" Android plugin (EtceteraAndroid, EtceteraAndroidManager):
// the native alert is printed as one line and kept as "showing" until the host answers it with
// EtceteraAndroidManager.ClickAlertButton (the host's `alert BUTTON` command).
using System;
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>True while an alert is showing (shown and not yet answered).</summary>
	public static bool AlertShowing { get; set; }

	/// <summary>The last alert's title and message.</summary>
	public static string AlertTitle { get; set; }
	public static string AlertMessage { get; set; }

	/// <summary>The last alert's button labels (negative is null for a one-button alert).</summary>
	public static string AlertPositiveButton { get; set; }
	public static string AlertNegativeButton { get; set; }

	public static void showAlert(string title, string message, string positiveButton)
	{
		showAlert(title, message, positiveButton, null);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		AlertTitle = title;
		AlertMessage = message;
		AlertPositiveButton = positiveButton;
		AlertNegativeButton = string.IsNullOrEmpty(negativeButton) ? null : negativeButton;
		AlertShowing = true;
		Debug.Log("EtceteraAndroid: alert \"" + title + "\": " + message + " [" + positiveButton + "]"
			+ (AlertNegativeButton != null ? " [" + AlertNegativeButton + "]" : ""));
	}

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, bool isCustomLayout)
	{
		Debug.Log("EtceteraAndroid: askForReview \"" + title + "\": " + message + " (after " + launchesUntilPrompt
			+ " launches, " + hoursUntilFirstPrompt + " h, then every " + hoursBetweenPrompts + " h)");
	}
}

public class EtceteraAndroidManager
{
	/// <summary>Raised with the tapped button's label.</summary>
	public static event Action<string> alertButtonClickedEvent;

	/// A new run (Engine.Reset): no alert showing, no listeners of an earlier scene.
	internal static void Reset()
	{
		EtceteraAndroid.AlertShowing = false;
		alertButtonClickedEvent = null;
	}

	/// <summary>
	/// The user taps a button of the showing alert (label matched ignoring case): the alert closes
	/// and alertButtonClickedEvent is raised with the button's label. Returns false, printing why,
	/// when no alert is showing or it has no such button.
	/// </summary>
	public static bool ClickAlertButton(string button)
	{
		string label = null;
		if (EtceteraAndroid.AlertShowing)
		{
			if (string.Equals(button, EtceteraAndroid.AlertPositiveButton, StringComparison.OrdinalIgnoreCase))
				label = EtceteraAndroid.AlertPositiveButton;
			else if (EtceteraAndroid.AlertNegativeButton != null && string.Equals(button, EtceteraAndroid.AlertNegativeButton, StringComparison.OrdinalIgnoreCase))
				label = EtceteraAndroid.AlertNegativeButton;
		}
		if (label == null)
		{
			Debug.Log(EtceteraAndroid.AlertShowing
				? "EtceteraAndroid: the alert has no button \"" + button + "\""
				: "EtceteraAndroid: no alert is showing (no button \"" + button + "\")");
			return false;
		}
		EtceteraAndroid.AlertShowing = false;
		Debug.Log("EtceteraAndroid: alert button \"" + label + "\" clicked");
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(label);
		return true;
	}
}
