using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game's analytics wrapper. There is no analytics service here, so every event is written
/// as one log line: "Analytics: name" or "Analytics: name {key=value, ...}".
/// </summary>
public static class PropAnalyticsManager
{
	#region LogEvent(); LogEventWithParameters();
	/// <summary>
	/// Logs an event with no parameters.
	/// </summary>
	public static void LogEvent(string eventName)
	{
		Debug.Log("Analytics: " + eventName);
	}

	/// <summary>
	/// Logs an event with its parameters, in the dictionary's order. A null dictionary logs the
	/// event alone.
	/// </summary>
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		if(parameters == null || parameters.Count == 0)
		{
			LogEvent(eventName);
			return;
		}
		StringBuilder line = new StringBuilder("Analytics: " + eventName + " {");
		bool first = true;
		foreach(KeyValuePair<string, string> pair in parameters)
		{
			if(!first)
				line.Append(", ");
			line.Append(pair.Key).Append('=').Append(pair.Value);
			first = false;
		}
		Debug.Log(line.Append('}').ToString());
	}
	#endregion
}
