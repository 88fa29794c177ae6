/*
 * Holds only a jump force vector and has no behaviour of its own.
 */
using UnityEngine;

public class MegaJumpTrigger : MonoBehaviour {

	public Vector2 jumpForce;
}
