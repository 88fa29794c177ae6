// Stand-in for the phone's share sheet of a native plug-in: it writes the intent to the log.
using UnityEngine;

public static class AndroidSocialGate {

	public static void StartShareIntent(string caption, string message, string packageNamePattern) {
		Debug.Log("Share intent to " + packageNamePattern + ": " + caption + " " + message);
	}
}
