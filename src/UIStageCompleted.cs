/*
 * Fills the stage-completed panel with the saved times of the current stage's levels and a total,
 * and handles its share and continue buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIStageCompleted : MonoBehaviour {

	public GameObject scoresTextsParent;
    public Text totalScoreText;
	private Text[] scoresTexts;
    
	void Start () {
		
	}
	
	void Update () {
	
	}

	public void showScores() {

		// Texts are collected on each call in hierarchy order, so the i-th child Text shows level
		// i+1.
		this.scoresTexts = scoresTextsParent.GetComponentsInChildren<Text>();
		if (scoresTexts == null || scoresTexts.Length == 0) {
			Debug.Log("scores texts is null");
			return;
		}

        int numOfLevels = Gameplay.getNumOfLevels();
		List<string> strTimes = PlayerPrefsManager.getCurrentTimesOfStage(Gameplay.getStage(), numOfLevels);
        
		for (int i = 0; i < numOfLevels; i++) {
			Debug.Log(string.Format("Time level {0} stage {1}: {2}", (i + 1), Gameplay.getStage(), strTimes[i]));
			
			scoresTexts[i].text = strTimes[i];
			
		}

        // The total shown is the last entry of the returned list.
        totalScoreText.text = strTimes[strTimes.Count - 1];
	}

	public void facebookTapped() {
		Debug.Log("facebookTapped");

		Debug.Log("will post to android");
		// Opens a platform share intent with a fixed message.
		AndroidSocialGate.StartShareIntent("I finished a stage from TurboGrannies!", "Can you also do it? Grab the game here (for iOS and Android): http://www.game-site.example", "fb");

	}

	public void continueTapped() {
		// With the full version, the menu opens after loadMainMenu's delay on the stage panel;
		// otherwise it goes straight to level select.
		if (PlayerPrefsManager.fullVersionIsUnlocked()) {
			StartCoroutine(Gameplay.getSingleton().loadMainMenu());
		}
		else {
			Gameplay.getSingleton().loadMainMenuAtLevelSelect();
		}
	}
}
