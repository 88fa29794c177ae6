// The start: it does the engine's part for the game's scripts. It builds each scene in code, as
// the engine would load it, and plays frames on commands typed on standard input, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {

	/// <summary>
	/// Printed instead of the state whenever run rejects a line; each entry is a case of run's
	/// switch with the argument it reads.
	/// </summary>
	const string usage = "commands: load N, trial on|off, touch X, release, tilt X, wait S, hit, enter NAME, pause, sensitivity F, continue, share";

	public static void Main() {
		start();
		// The loop ends when ReadLine returns null at the end of input; every other line, blank
		// ones included, gets either the state or the usage.
		for (string line; (line = Console.ReadLine()) != null;) {
			Console.WriteLine(run(line) ? state() : usage);
		}
	}

	/// <summary>As the first scene does: the object kept across loads, then the menu.</summary>
	public static void start() {
		// Set before the first LoadLevel, which builds a scene only through this delegate and
		// builds nothing while it is null.
		Engine.buildScene = build;
		new GameObject("global").AddComponent<GlobalObject>();
		Application.LoadLevel(1);
	}

	/// <summary>
	/// Scene 1 is the menu. Any other number builds the same level, so those scenes differ only in
	/// Application.loadedLevel, which the tests show Gameplay mapping to a stage and level.
	/// </summary>
	static void build(int scene) {
		if (scene == 1) {
			GameObject music = new("music");
			// A 20 s clip. Engine.frame advances its time while it plays, then wraps or stops it
			// at this length.
			music.AddComponent<AudioSource>().clip = new() { length = 20 };
			music.AddComponent<MainMenuMusic>();
			GameObject arrowObject = new("arrow");
			arrowObject.AddComponent<RectTransform>();
			UIStageSelectArrow arrow = arrowObject.AddComponent<UIStageSelectArrow>();
			arrow.offset = 10;
			arrow.speed = 20;
			return;
		}
		GameObject prefab = new("bikeParent");
		// Bike's Awake keeps this position as the respawn point for when no checkpoint is reached,
		// so a new bike starts at (0, 1, 0).
		prefab.transform.position = new(0, 1, 0);
		GameObject bike = child("bike", prefab);
		bike.AddComponent<Rigidbody2D>();
		bike.AddComponent<AudioSource>().clip = new() { length = 1 };
		// Added after the body and sound, and after parenting: AddComponent runs Awake at once,
		// which fetches both and reads the parent's position.
		bike.AddComponent<Bike>();
		child("head", bike).AddComponent<GrannyHead>();
		// A prefab is an asset, not an object of the scene: it is only cloned.
		Object.Destroy(prefab);
		Gameplay gameplay = new GameObject("gameplay").AddComponent<Gameplay>();
		gameplay.bikePrefab = prefab;
		// The clones get their own Awake calls, so each Bike fetches its own body and sound
		// instead of keeping the prefab's, as the memberwise copy would.
		gameplay.bike = ((GameObject) Object.Instantiate(prefab)).GetComponentsInChildren<Bike>()[0];

		GameObject panel = new("stageCompleted");
		// FindObjectOfType skips the inactive panel. Until the panel is shown, continue and share
		// do nothing, and state lists no times.
		panel.SetActive(false);
		UIStageCompleted completed = panel.AddComponent<UIStageCompleted>();
		completed.scoresTextsParent = child("scores", panel);
		for (int i = 0; i < 8; i++) {
			child("score", completed.scoresTextsParent).AddComponent<Text>();
		}
		completed.totalScoreText = child("total", panel).AddComponent<Text>();
		new GameObject("gui").AddComponent<InGameGUIManager>().stageCompletedPanel = completed;

		GameObject checkpoint = new("checkpoint") { tag = "Checkpoint" };
		checkpoint.transform.position = new(50, 0, 0);
		checkpoint.AddComponent<Collider2D>();
		GameObject jump = new("jump");
		jump.AddComponent<Collider2D>();
		jump.AddComponent<MegaJumpTrigger>().jumpForce = new(0, 12);
		new GameObject("finish") { tag = "Finish" }.AddComponent<Collider2D>();
	}

	static GameObject child(string name, GameObject parent) {
		GameObject g = new(name);
		g.transform.parent = parent.transform;
		return g;
	}

	/// <summary>Runs one command; false when it is unknown or lacks its number or name.</summary>
	public static bool run(string line) {
		// A blank line yields no words, so words[0] throws IndexOutOfRangeException and the line
		// is rejected.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Looked up before the command runs. Either is null when absent or inactive; the cases
		// below then do nothing yet still report success.
		Gameplay gameplay = Object.FindObjectOfType<Gameplay>();
		UIStageCompleted panel = Object.FindObjectOfType<UIStageCompleted>();
		try {
			switch (words[0]) {
				case "load": Application.LoadLevel(int.Parse(words[1])); break;
				case "trial": Object.FindObjectOfType<GlobalObject>().setTimeTrial(words[1] == "on"); break;
				case "touch": Input.held = true; Input.mousePosition = new(float.Parse(words[1]), 0, 0); break;
				// lifted is true for one frame only, so GetMouseButtonUp sees the release in
				// exactly one frame.
				case "release": Input.held = false; Input.lifted = true; Engine.frame(1 / 60f); Input.lifted = false; break;
				case "tilt": Input.acceleration = new(float.Parse(words[1]), 0, 0); break;
				// Frames are 1/60 s long. For example, wait 1.1 runs 66 frames, wait 0.02 rounds
				// 1.2 down to 1 frame, and a negative wait runs none.
				case "wait": for (int i = (int) Math.Round(float.Parse(words[1]) * 60); i > 0; i--) Engine.frame(1 / 60f); break;
				case "hit": Object.FindObjectOfType<GrannyHead>()?.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D()); break;
				// First throws InvalidOperationException when no object of that name has a
				// Collider2D, which rejects the line. The c? guard covers objects without one.
				case "enter": gameplay?.getBike().gameObject.SendMessage("OnTriggerEnter2D", Engine.objects.Select(g => g.GetComponent<Collider2D>()).First(c => c?.gameObject.name == words[1])); break;
				case "pause": gameplay?.togglePause(); break;
				case "sensitivity": gameplay?.setAccelerometerSensitivity(float.Parse(words[1])); break;
				case "continue": panel?.continueTapped(); break;
				case "share": panel?.facebookTapped(); break;
				default: return false;
			}
		}
		catch (Exception e) when (e is FormatException or IndexOutOfRangeException or InvalidOperationException) {
			return false;
		}
		return true;
	}

	static string state() {
		GlobalObject global = Object.FindObjectOfType<GlobalObject>();
		string s = $"scene {Application.loadedLevel}: panel {global.getPanelToOpen()}, ad {global.getShouldDisplayAd()}";
		Gameplay gameplay = Object.FindObjectOfType<Gameplay>();
		if (gameplay != null) {
			Bike bike = gameplay.getBike();
			Rigidbody2D body = bike.GetComponent<Rigidbody2D>();
			s += $", stage {Gameplay.getStage()} level {Gameplay.getLevel()}, bike at {bike.transform.position} velocity {body.velocity} spin {body.angularVelocity:F2}"
				+ $", crashed {bike.playerCollided()}, paused {gameplay.isPaused()}, finished {gameplay.isFinished()}";
		}
		AudioSource music = Object.FindObjectOfType<MainMenuMusic>()?.GetComponent<AudioSource>();
		if (music != null) {
			RectTransform arrow = Object.FindObjectOfType<UIStageSelectArrow>().GetComponent<RectTransform>();
			s += $", music at {music.time:F2} playing {music.isPlaying} loop {music.loop}, arrow at {arrow.offsetMin.y:F2}";
		}
		UIStageCompleted panel = Object.FindObjectOfType<UIStageCompleted>();
		if (panel != null) {
			s += ", times " + string.Join(" ", panel.scoresTextsParent.GetComponentsInChildren<Text>().Select(t => t.text)) + ", total " + panel.totalScoreText.text;
		}
		return s;
	}
}
