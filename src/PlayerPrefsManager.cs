using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Settings, times and records, saved in PlayerPrefs. Times of a stage's levels are kept by
/// stage and level; the stage total is that of the current campaign run.
/// </summary>
public static class PlayerPrefsManager {

	public static float getAccelerometerSensivity() {
		return PlayerPrefs.GetFloat("accelerometerSensitivity", 1);
	}

	public static void resetTotalTimeOfStage(int stage) {
		PlayerPrefs.SetFloat("totalTime" + stage, 0);
	}

	public static float getTotalTimeOfStage(int stage) {
		return PlayerPrefs.GetFloat("totalTime" + stage);
	}

	public static void addTimeToTotalTimeOfStage(int stage, float time) {
		PlayerPrefs.SetFloat("totalTime" + stage, getTotalTimeOfStage(stage) + time);
	}

	/// <summary>Keeps the level's latest time, and its best when lower.</summary>
	public static void saveRecordOfLevel(int stage, int level, float time) {
		PlayerPrefs.SetFloat("time" + stage + ":" + level, time);
		saveRecord("record" + stage + ":" + level, time);
	}

	/// <summary>Keeps the current stage total as the stage's best when lower.</summary>
	public static void saveRecordOfStage(int stage) {
		saveRecord("recordOfStage" + stage, getTotalTimeOfStage(stage));
	}

	private static void saveRecord(string key, float time) {
		if (time < PlayerPrefs.GetFloat(key, float.MaxValue)) {
			PlayerPrefs.SetFloat(key, time);
		}
	}

	/// <summary>Keeps the highest level finished in the stage.</summary>
	public static void saveLastLevelOfStage(int stage, int level) {
		if (level > PlayerPrefs.GetInt("lastLevel" + stage)) {
			PlayerPrefs.SetInt("lastLevel" + stage, level);
		}
	}

	/// <summary>The latest time of each level, then the stage total as the last entry.</summary>
	public static List<string> getCurrentTimesOfStage(int stage, int numOfLevels) {
		List<string> times = new List<string>();
		for (int level = 1; level <= numOfLevels; level++) {
			times.Add(PlayerPrefs.GetFloat("time" + stage + ":" + level).ToString("F2"));
		}
		times.Add(getTotalTimeOfStage(stage).ToString("F2"));
		return times;
	}

	/// <summary>True only once the purchase has set its key.</summary>
	public static bool fullVersionIsUnlocked() {
		return PlayerPrefs.GetInt("fullVersionUnlocked") == 1;
	}
}
