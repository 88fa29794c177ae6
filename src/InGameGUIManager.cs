/*
 * Each Awake makes the newest instance the static singleton; onStageCompleted activates the
 * assigned panel first, then has it show its scores.
 */
using UnityEngine;

public class InGameGUIManager : MonoBehaviour {

	private static InGameGUIManager _singleton;

	public UIStageCompleted stageCompletedPanel;

	void Awake() {
		_singleton = this;
	}

	public static InGameGUIManager getSingleton() {
		return _singleton;
	}

	public void onStageCompleted() {
		stageCompletedPanel.gameObject.SetActive(true);
		stageCompletedPanel.showScores();
	}
}
