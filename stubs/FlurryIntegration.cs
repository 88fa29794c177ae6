// Stand-in for the analytics plug-in: it writes each event to the log instead of sending it.
using UnityEngine;

public static class FlurryIntegration {

	public static void logEvent(string eventName, params string[] keysAndValues) {
		Debug.Log("Analytics: " + eventName + " " + string.Join(" ", keysAndValues));
	}
}
