/*
 * Each frame pushes the body along x by the axis times acceleration, scaled by deltaTime, and does
 * nothing at all once flagged as crashed. The release sound plays once when the axis is zero and
 * playing was allowed, then waits for the next permission. A MegaJumpTrigger's force goes in as an
 * impulse, a checkpoint counts only the first time Gameplay's singleton sees it, and a Finish tag
 * ends the level. Awake needs the Rigidbody2D, AudioSource and parent already in place.
 */
using UnityEngine;

/// <summary>
/// The granny's bike: driven by the horizontal axis that Gameplay sets each frame, it meets the
/// level's triggers and remembers its checkpoint.
/// </summary>
public class Bike : MonoBehaviour {

	public float acceleration = 10;

	private Rigidbody2D body;
	private AudioSource sound;
	private int horizontalAxis;
	private bool canPlayDeaccelerate;
	private bool collided;
	private GameObject checkpoint;
	private Vector3 startPos;

	void Awake() {
		this.body = GetComponent<Rigidbody2D>();
		this.sound = GetComponent<AudioSource>();
		this.startPos = transform.parent.position;
	}

	void Update() {
		if (this.collided) {
			return;
		}
		// Force mode multiplies by deltaTime. For example, axis 1 and acceleration 10 over 60
		// frames of 1/60 s add 10 to the x velocity.
		this.body.AddForce(new Vector2(this.horizontalAxis * this.acceleration, 0));
		if (this.horizontalAxis == 0 && this.canPlayDeaccelerate) {
			this.canPlayDeaccelerate = false;
			this.sound.Play();
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		Gameplay gameplay = Gameplay.getSingleton();
		MegaJumpTrigger jump = other.GetComponent<MegaJumpTrigger>();
		if (jump != null) {
			this.body.AddForce(jump.jumpForce, ForceMode2D.Impulse);
		}
		else if (other.gameObject.tag == "Checkpoint" && !gameplay.alreadyReachedCheckpoint(other.gameObject)) {
			gameplay.addReachedCheckpoint(other.gameObject);
			this.checkpoint = other.gameObject;
		}
		else if (other.gameObject.tag == "Finish") {
			gameplay.finishedLevel();
		}
	}

	public void setHorizontalAxis(int axis) {
		this.horizontalAxis = axis;
	}

	public void setCanPlayDeaccelerate(bool canPlay) {
		this.canPlayDeaccelerate = canPlay;
	}

	public void pauseSounds() {
		this.sound.Pause();
	}

	public bool playerCollided() {
		return this.collided;
	}

	public void setPlayerCollided(bool collided) {
		this.collided = collided;
	}

	public GameObject getCheckpoint() {
		return this.checkpoint;
	}

	public void setCheckpoint(GameObject checkpoint) {
		this.checkpoint = checkpoint;
	}

	/// <summary>The checkpoint's position, or the level start where there is none.</summary>
	public Vector3 getRespawnPos() {
		return this.checkpoint != null ? this.checkpoint.transform.position : this.startPos;
	}
}
