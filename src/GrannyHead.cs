/*
 * Any 2D collision entering this object reports a crash to the current Gameplay singleton.
 */
using UnityEngine;

public class GrannyHead : MonoBehaviour {
	
	void OnCollisionEnter2D(Collision2D collision) {
		Gameplay.getSingleton().playerCollided();
	}
}
