/*
 * Holds state that survives scene loads, since Awake marks it DontDestroyOnLoad: the menu panel to
 * open next, whether an ad should show, the last scene played, whether menu music is on its first
 * play, and the game mode. Campaign is simply the opposite of time trial.
 */
using UnityEngine;

public class GlobalObject : MonoBehaviour {

	public int lastLevelPlayed = 1;

	private PanelType panelToOpen;

	private bool firstLoop;

	private bool timeTrial;

	private bool shouldDisplayAd;

	void Awake() {
		DontDestroyOnLoad(this);
		firstLoop = true;
	}

	public void setPanelToOpen(PanelType panel) {
		panelToOpen = panel;
	}

	public PanelType getPanelToOpen() {
		Debug.Log("GlobalObject:: panelToOpen: " + panelToOpen + " Last Application.level played: " + lastLevelPlayed);
		return panelToOpen;
	}

	public void setFirstLoop(bool firstLoop) {
		this.firstLoop = firstLoop;
	}

	public void setShouldDisplayAd(bool shouldDisplay) {
		shouldDisplayAd = shouldDisplay;
	}

	public bool isFirstLoop() {
		return firstLoop;
	}

	public void setTimeTrial(bool timeTrial) {
		this.timeTrial = timeTrial;
	}

	public bool isTimeTrial() {
		return timeTrial;
	}

	public bool isCampaign() {
		return timeTrial == false;
	}

	public bool getShouldDisplayAd() {
		return shouldDisplayAd;
	}
}
