/*
 * Drives the game through Program.run with the same command lines as standard input, then inspects
 * the objects, PlayerPrefs and console output. The constructor clears the engine's static object
 * and coroutine lists, the prefs, time scale and input, then calls Program.start, so each test
 * opens in the menu scene. Because that state is static, parallel runs are turned off. The helper
 * properties look objects up on every use, so after a respawn or load they return the new ones.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the scenes and plays them with the start's commands.</summary>
public class GameTests {

	StringWriter log = new();

	public GameTests() {
		System.Console.SetOut(log);
		Engine.objects.Clear();
		Engine.routines.Clear();
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Input.held = false;
		Input.acceleration = default;
		Program.start();
	}

	static void run(params string[] lines) {
		foreach (string line in lines) {
			Assert.True(Program.run(line), line);
		}
	}

	static Gameplay game => Object.FindObjectOfType<Gameplay>();
	static Bike bike => game.getBike();
	static Rigidbody2D body => bike.GetComponent<Rigidbody2D>();
	static AudioSource sound => bike.GetComponent<AudioSource>();
	static GlobalObject global => Object.FindObjectOfType<GlobalObject>();
	static AudioSource music => Object.FindObjectOfType<MainMenuMusic>().GetComponent<AudioSource>();

	[Fact]
	public void scenesMapToStagesAndLevels() {
		int[] scenes = { 2, 8, 9, 22, 23, 30, 31 };
		Assert.Equal(new[] { 1, 1, 2, 3, 4, 4, 5 }, scenes.Select(Gameplay.getStage));
		Assert.Equal(new[] { 1, 7, 1, 7, 1, 8, 1 }, scenes.Select(s => Gameplay.getLevel(s - 1)));
		// LoadLevel is needed here because these two methods take no scene and read the loaded
		// one.
		Assert.Equal(new[] { (7, true), (8, false), (8, true), (7, false) }, new[] { 22, 23, 30, 31 }.Select(s => {
			Application.LoadLevel(s);
			return (Gameplay.getNumOfLevels(), Gameplay.currentLevelIsLastOfStage());
		}));
	}

	[Fact]
	public void onlyACampaignsFirstLevelResetsTheStageTotal() {
		PlayerPrefsManager.addTimeToTotalTimeOfStage(1, 5);
		// Scene 3 with trial off and scene 2 with trial on both leave the preset total of 5. Each
		// wait runs the frame in which Start is called.
		run("load 3", "wait 0.1", "trial on", "load 2", "wait 0.1");
		Assert.Equal(5, PlayerPrefsManager.getTotalTimeOfStage(1));
		run("trial off", "load 2", "wait 0.1");
		Assert.Equal(0, PlayerPrefsManager.getTotalTimeOfStage(1));
	}

	[Fact]
	public void touchesDriveTheBikeAndAReleasePlaysItsSoundOnce() {
		run("load 2", "touch 600", "wait 1");
		// 600 lies in the right half of the 800-wide screen. Axis 1 times 10 over 60 frames gives
		// a velocity of 10.
		Assert.Equal(10, body.velocity.x, 3);
		run("touch 100", "wait 2");
		Assert.Equal(-10, body.velocity.x, 3);
		Assert.False(sound.isPlaying);
		run("release");
		Assert.True(sound.isPlaying);
		// The clip lasts 1 s, so after 66 frames it has stopped and gone back to 0.
		run("wait 1.1");
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void tiltTurnsTheBikeByItsChangeTimesTheSensitivity() {
		run("load 2", "tilt 0.4", "wait 0.02", "pause", "tilt 0.5", "wait 0.02", "pause", "wait 0.02");
		Assert.Equal(0, body.angularVelocity);
		run("tilt 0.51", "wait 0.02");
		Assert.Equal(-5.5, body.angularVelocity, 3);
		run("sensitivity 2", "tilt 0.52", "wait 0.02");
		// The same 0.01 change that gave -5.5 adds twice that, -11, at sensitivity 2, for a total
		// of -16.5.
		Assert.Equal(-16.5, body.angularVelocity, 3);
	}

	[Fact]
	public void aHeadHitCrashesOnceAndANewBikeStartsAtTheLevelStart() {
		run("load 2", "wait 0.1");
		Bike crashed = bike;
		crashed.transform.parent.position = new Vector3(20, 0, 0);
		// The crashed bike's Update returns early, so holding a touch for 1 s leaves its velocity
		// at 0.
		run("hit", "touch 600", "wait 1", "hit", "wait 0.4");
		Assert.Equal((true, 0f), (crashed.playerCollided(), body.velocity.x));
		Assert.Same(crashed, bike);
		// The new bike appears between 1.4 s and 1.6 s after the first hit. It starts at the level
		// start, not where the old one was moved.
		run("wait 0.2");
		Bike respawned = bike;
		Assert.NotSame(crashed, respawned);
		Assert.Equal((false, new Vector3(0, 1, 0)), (respawned.playerCollided(), respawned.transform.position));
		run("wait 1.5");
		Assert.Same(respawned, bike);
	}

	[Fact]
	public void aRespawnStartsAtTheReachedCheckpointAndKeepsIt() {
		// Entering twice is harmless. 1.6 s after the hit, the new bike stands at the checkpoint's
		// (50, 0, 0) and holds that checkpoint as its own.
		run("load 2", "wait 0.1", "enter checkpoint", "enter checkpoint", "hit", "wait 1.6");
		GameObject checkpoint = Engine.objects.First(g => g.name == "checkpoint");
		Assert.True(game.alreadyReachedCheckpoint(checkpoint));
		Assert.Equal(new Vector3(50, 0, 0), bike.transform.position);
		Assert.Same(checkpoint, bike.getCheckpoint());
	}

	[Fact]
	public void theJumpTriggerGivesItsForce() {
		run("load 2", "wait 0.1", "enter jump");
		Assert.Equal(new Vector2(0, 12), body.velocity);
	}

	[Fact]
	public void finishingALevelSavesItsTimeAndLoadsTheMenu() {
		// Scene 3 is level 2, so its 1 s lands at index 1 and in the stage total. The menu is
		// loaded between 1.2 s and 1.3 s after the finish.
		run("load 3", "wait 1", "enter finish", "wait 1.2");
		Assert.Equal("1.00", PlayerPrefsManager.getCurrentTimesOfStage(1, 7)[1]);
		Assert.Equal(1, PlayerPrefsManager.getTotalTimeOfStage(1), 3);
		Assert.Equal(3, Application.loadedLevel);
		run("wait 0.1");
		Assert.Equal((1, PanelType.PANEL_STAGE_1, true, 3), (Application.loadedLevel, global.getPanelToOpen(), global.getShouldDisplayAd(), global.lastLevelPlayed));
		// In time trial, finishing scene 8 after 1 s goes back to stage 1's menu panel without
		// adding to the stage total.
		run("trial on", "load 8", "wait 1", "enter finish", "wait 1.3");
		Assert.Equal((1, PanelType.PANEL_STAGE_1), (Application.loadedLevel, global.getPanelToOpen()));
		Assert.Equal(1, PlayerPrefsManager.getTotalTimeOfStage(1), 3);
	}

	[Fact]
	public void finishingAStagesLastLevelShowsItsTimesAndKeepsTheRecord() {
		PlayerPrefsManager.saveRecordOfLevel(1, 2, 4);
		PlayerPrefsManager.addTimeToTotalTimeOfStage(1, 4);
		run("load 8", "wait 1", "enter finish", "wait 2");
		Assert.Equal(8, Application.loadedLevel);
		UIStageCompleted panel = Object.FindObjectOfType<UIStageCompleted>();
		Assert.Equal(new[] { "0.00", "4.00", "0.00", "0.00", "0.00", "0.00", "1.00", null }, panel.scoresTextsParent.GetComponentsInChildren<Text>().Select(t => t.text));
		Assert.Equal("5.00", panel.totalScoreText.text);
		// Scene 8 is not a first level, so the total grows past 5 and saveRecord keeps the lower
		// 5.
		run("load 8", "wait 0.5", "enter finish");
		Assert.Equal(5, PlayerPrefs.GetFloat("recordOfStage1"), 3);
	}

	[Fact]
	public void continueOpensLevelSelectUnlessTheFullVersionIsUnlocked() {
		run("load 8", "wait 0.1", "enter finish", "continue");
		Assert.Equal((1, PanelType.PANEL_LEVEL_SELECT), (Application.loadedLevel, global.getPanelToOpen()));
		PlayerPrefs.SetInt("fullVersionUnlocked", 1);
		run("load 8", "wait 0.1", "enter finish", "continue", "wait 1.3");
		Assert.Equal((1, PanelType.PANEL_STAGE_2), (Application.loadedLevel, global.getPanelToOpen()));
	}

	[Fact]
	public void shareSendsTheGamesMessageToFacebook() {
		run("load 8", "wait 0.1", "enter finish", "share");
		Assert.Matches("Share intent to fb: I finished a stage from .*! Can you also do it\\? Grab the game", log.ToString());
	}

	[Fact]
	public void pauseStopsTimeSoundAndTouchesUntilToggledAgain() {
		run("load 2", "release", "pause");
		Assert.Equal((true, false), (game.isPaused(), sound.isPlaying));
		run("touch 600", "wait 1", "release");
		// While paused, a second of touching neither moves the bike nor lets the release sound
		// play.
		Assert.Equal((false, 0f), (sound.isPlaying, body.velocity.x));
		run("pause", "touch 600", "wait 1");
		Assert.Equal(10, body.velocity.x, 3);
	}

	[Fact]
	public void theMenuMusicPlaysWholeOnceThenLoopsFromItsShortPart() {
		run("wait 19.9");
		Assert.Equal((true, false), (music.isPlaying, music.loop));
		run("wait 0.2");
		Assert.Equal((true, true), (music.isPlaying, music.loop));
		Assert.InRange(music.time, 6.7, 6.9);
		run("load 2", "load 1", "wait 0.02");
		Assert.Equal((true, true), (music.isPlaying, music.loop));
		Assert.Equal(6.72, music.time, 2);
	}

	[Fact]
	public void theArrowStopsExactlyAtItsOffsetAndTurnsBack() {
		RectTransform arrow = Object.FindObjectOfType<UIStageSelectArrow>().GetComponent<RectTransform>();
		// Each wait 0.02 rounds to one 1/60 s frame, so the 40 samples span two thirds of a
		// second.
		float[] heights = Enumerable.Range(0, 40).Select(i => {
			run("wait 0.02");
			return arrow.offsetMin.y;
		}).ToArray();
		Assert.Equal(10, heights.Max(), 5);
		Assert.True(heights.Last() < 9);
	}
}
