/*
 * On the first menu visit the track plays from the start. Once it stops, firstLoop is cleared and
 * the track restarts looping from 6.7 s, and later visits start straight at that point.
 */
using UnityEngine;

public class MainMenuMusic : MonoBehaviour {

	private GlobalObject globalObject;
	private AudioSource audio;
	
	void Start () {
		this.globalObject = FindObjectOfType<GlobalObject>();
		this.audio = GetComponent<AudioSource>();

		if (this.globalObject.isFirstLoop()) {
			this.audio.Play();
		}
		else {
			playShortMusic();
		}
	}
	
	void Update () {
		if (this.globalObject.isFirstLoop() && !audio.isPlaying) {
			this.globalObject.setFirstLoop(false);
			playShortMusic();
		}
	}
	
	private void playShortMusic() {
		this.audio.time = 6.7f;
		this.audio.loop = true;
		this.audio.Play();
	}
}
