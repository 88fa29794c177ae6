/*
 * Runs one level scene: it maps the loaded scene index to a stage and level number, turns screen
 * presses and device tilt into bike control each frame, and handles crash, respawn, finish and
 * pause. A static singleton set in Awake lets other scripts, such as the head collider and the
 * stage-completed panel, reach it. A crash goes from playerCollided through a delayed coroutine
 * into respawnBike, which swaps the bike for a fresh prefab copy at the old bike's respawn point.
 * On finishing, times are saved. Then, depending on campaign mode and whether this is the stage's
 * last level, the menu scene loads or the stage-completed screen shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gameplay : MonoBehaviour {
	
	/// <summary>
	/// Overwritten by each Gameplay that wakes; getSingleton returns the most recent one.
	/// </summary>
	private static Gameplay _singleton;
	
	public GameObject bikePrefab;
	/// <summary>
	/// The Bike on a child of the spawned prefab; respawnBike replaces it with the new copy's Bike.
	/// </summary>
	public Bike bike;
	
	/// <summary>
	/// Previous frame's device acceleration. Positive infinity in x marks that there is no previous
	/// reading, so the next Update skips the tilt torque.
	/// </summary>
	protected Vector3 lastAcceleration;
	protected bool hasFinishedLevel;
	protected bool isRespawning;

	/// <summary>
	/// Checkpoints passed in this level; add does not filter duplicates.
	/// </summary>
	protected List<GameObject> reachedCheckpoints;
	protected GlobalObject globalObject;

	protected float accelerometerSensitivity;

	public static int getStage() {
		return getStage(Application.loadedLevel);
	}

	/// <summary>
	/// Scene index bands: up to 8 is stage 1, 9 to 15 stage 2, 16 to 22 stage 3, 23 to 30 stage 4,
	/// anything higher stage 5. Example: scene 10 gives stage 2.
	/// </summary>
	public static int getStage(int index) {

		if (index <= 8) {
			return 1;
		}
		else if (index <= 15) {
			return 2;
		}
		else if (index <= 22) {
			return 3;
		}
		else if (index <= 30) {
			return 4;
		}
		else {
			return 5;
		}
	}

	public static int getLevel() {
		// Passes the scene index minus one, so scene 10 becomes index 9, which is level 2 of stage
		// 2.
		return getLevel(Application.loadedLevel - 1);
	}

	/// <summary>
	/// Subtracts each band's start so every stage counts from 1; for example, indexes 22 to 29 give
	/// levels 1 to 8.
	/// </summary>
	public static int getLevel(int index) {
		
		if (index <= 7) {
			return index;
		}
		else if (index <= 14) {
			return index - 7;
		}
		else if (index <= 21) {
			return index - 14;
		}
		else if (index <= 29) {
			return index - 21;
		}
		else {
			return index - 29;
		}
	}

    public static int getNumOfLevels() {
        int index = Application.loadedLevel - 1;
        // Stage 4 (scenes 23 to 30, so indexes 22 to 29) has eight levels; every other stage has
        // seven.
        if (index < 22 || index > 29) {
            return 7;
        }
        else {
            return 8;
        }
    }

    public static bool currentLevelIsLastOfStage() {
        // True, for example, at scene 8 (level 7 of 7) or scene 30 (level 8 of 8).
        return Gameplay.getLevel() == Gameplay.getNumOfLevels();
    }

	void Awake() {
		_singleton = this;
		reachedCheckpoints = new List<GameObject>();
		// Read once here; setAccelerometerSensitivity can change it mid-level.
		accelerometerSensitivity = PlayerPrefsManager.getAccelerometerSensivity();
	}

	// Use this for initialization
	void Start () {

		// A GlobalObject must exist, since Start, finishedLevel and loadMainMenu all dereference
		// it.
		globalObject = FindObjectOfType<GlobalObject>();
		this.lastAcceleration = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        // Starting a stage's first level in campaign clears that stage's accumulated time, which
        // finishedLevel then adds to.
        if (getLevel() == 1 && globalObject.isCampaign()) {
            PlayerPrefsManager.resetTotalTimeOfStage(getStage());
        }

        FlurryIntegration.logEvent("TGNEW_playLevel", "level", getStage() + ":" + getLevel());
    }

	public static Gameplay getSingleton() {
		return _singleton;
	}
	
	public void setAccelerometerSensitivity(float sensitivity) {
		accelerometerSensitivity = sensitivity;
	}
	
	// Update is called once per frame
	void Update () {
		
		// No input while crashed, finished or paused; tilt reads anew after.
		if (bike.playerCollided() || hasFinishedLevel || this.isPaused()) {
			this.lastAcceleration = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			return;
		}
		
		int horInput = 0;

		// Pressing on the right half of the screen steers with +1 and on the left half with -1; no
		// press gives 0.
		if (Input.GetMouseButton(0)) {
			if (Input.mousePosition.x >= (Screen.width * 0.5)) {
				horInput = 1;
			}
			else {
				horInput = -1;
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			bike.setCanPlayDeaccelerate(true);
		}

		bike.setHorizontalAxis(horInput);
	
		// Only the frame-to-frame change in tilt matters. With sensitivity 1, a rise of 0.1 in x
		// gives an impulse torque of -55.
		if (this.lastAcceleration.x != float.PositiveInfinity) {
			Vector3 deltaAcceleration = Input.acceleration - this.lastAcceleration;
			Rigidbody2D rBody = bike.GetComponent<Rigidbody2D>();
			float torqueForce = (deltaAcceleration.x * -550) * accelerometerSensitivity;
			rBody.AddTorque(torqueForce, ForceMode2D.Impulse);
		}
		
		// Stored every input frame so the next delta covers just one frame's change.
		this.lastAcceleration = Input.acceleration;
	}

	public void respawnBike() {
		// Stops re-entry while a replacement is in progress.
		if (isRespawning) {
			Debug.Log("We are already respawning");
			// ignore a repeated call
			return;
		}
		this.isRespawning = true;
		
		// Read from the old bike before it is destroyed, then handed to the new copy.
		Vector3 respawnPos = bike.getRespawnPos();
		GameObject checkpoint = bike.getCheckpoint();
		
		// Destroys the bike's parent, which is the whole spawned prefab; the new copy is likewise
		// positioned through its parent.
		Destroy(this.bike.transform.parent.gameObject);
		GameObject bikeObject = (GameObject) Instantiate(bikePrefab);
		// Takes the first Bike found under the new prefab.
		bike = bikeObject.GetComponentsInChildren<Bike>()[0];
		bike.transform.parent.position = respawnPos;
		bike.setCheckpoint(checkpoint);
		
		// Resets the tilt baseline so the new bike gets no torque from stale readings.
		this.lastAcceleration = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

		this.isRespawning = false;
	}
	
	public void playerCollided() {
		
		// The bike's collided flag blocks repeat calls, and crashes after finishing are ignored.
		if (!this.bike.playerCollided() && !hasFinishedLevel) {
			
			this.bike.setPlayerCollided(true);
			
			StartCoroutine(this.respawnAfterDelay());

			FlurryIntegration.logEvent("TGNEW_playerCollided", "level", getStage() + ":" + getLevel(), "pos", bike.transform.position.ToString());
		}
	}
	
	protected IEnumerator respawnAfterDelay() {
		// WaitForSeconds uses scaled time, so this delay stalls while the game is paused.
		yield return new WaitForSeconds(1.5f);
		
		this.respawnBike();
	}

	public Bike getBike() {
		return this.bike;
	}
	
	public void finishedLevel() {
		hasFinishedLevel = true;
		
		float timeToFinish = Time.timeSinceLevelLoad;
		
		Debug.Log(string.Format("Finished level of stage: {0} level: {1}", getStage(), getLevel()));

		// The per-level record is saved in both modes.
		PlayerPrefsManager.saveRecordOfLevel(getStage(), getLevel(), timeToFinish);
        if (globalObject.isCampaign()) {
            addTimeToTotalTimeCurrentStage(timeToFinish);
            // On a campaign stage's last level the stage-completed screen is shown instead of an
            // automatic menu load; that screen's continue button loads the menu.
            if (Gameplay.currentLevelIsLastOfStage()) {
                PlayerPrefsManager.saveRecordOfStage(getStage());
                InGameGUIManager.getSingleton().onStageCompleted();
            }

            PlayerPrefsManager.saveLastLevelOfStage(getStage(), getLevel());
            if (!Gameplay.currentLevelIsLastOfStage()) {
                StartCoroutine(this.loadMainMenu());
            }
        }
        else {
            StartCoroutine(this.loadMainMenu());
        }

        FlurryIntegration.logEvent("TGNEW_finishedLevel", "level", getStage() + ":" + getLevel(), "time", timeToFinish.ToString());
	}

	public IEnumerator loadMainMenu() {
		yield return new WaitForSeconds(1.25f);

        // In campaign the panel follows the next scene's stage, so finishing scene 8 selects stage
        // 2; in time trial it uses the current stage. The stage number is cast straight to
        // PanelType.
        int index = globalObject.isCampaign() ? Application.loadedLevel + 1 : Application.loadedLevel;
        globalObject.setPanelToOpen((PanelType) getStage(index));
        globalObject.lastLevelPlayed = Application.loadedLevel;
        globalObject.setShouldDisplayAd(true);
		Application.LoadLevel(1);
	}

	public void loadMainMenuAtLevelSelect() {
		globalObject.setPanelToOpen(PanelType.PANEL_LEVEL_SELECT);
		globalObject.setShouldDisplayAd(true);
		Application.LoadLevel(1);
	}

	protected IEnumerator loadNextLevel() {
		yield return new WaitForSeconds(1f);
		// Scene 37 wraps back to scene 1; any other scene advances by one.
		if (Application.loadedLevel == 37) {
			Application.LoadLevel(1);
		}
		else {
			Application.LoadLevel(Application.loadedLevel + 1);
		}
	}

	public void togglePause() {
		// Sounds are paused only when pausing; resuming just restores time scale 1.
		if (Time.timeScale > 0) {
			Time.timeScale = 0;
			bike.pauseSounds();
		}
		else {
			Time.timeScale = 1;
		}
	}

	public void pause() {
		Time.timeScale = 0;
		bike.pauseSounds();
	}

	public void resume() {
		Time.timeScale = 1;
	}

	public bool isPaused() {
		// Any time scale below 0.5 counts as paused.
		return Time.timeScale < 0.5;
	}

	public bool isFinished() {
		return hasFinishedLevel;
	}


	public void addReachedCheckpoint(GameObject obj) {
		reachedCheckpoints.Add (obj);
	}

	public bool alreadyReachedCheckpoint(GameObject obj) {

		foreach (GameObject checkpoint in reachedCheckpoints) {
			if (checkpoint == obj) {
				return true;
			}
		}
		return false;
	}

    public float getTotalTimeCurrentStage() {
        return PlayerPrefsManager.getTotalTimeOfStage(getStage());
    }

    public void addTimeToTotalTimeCurrentStage(float time) {
        // Adds to the total stored by PlayerPrefsManager under the current stage number.
        PlayerPrefsManager.addTimeToTotalTimeOfStage(getStage(), time);
    }
}
