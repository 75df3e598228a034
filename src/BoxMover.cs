/*
 * Moves a spawned object straight up at the game speed and destroys it above y=7. If it touches
 * the Player, it adds to GameController's idBox or idStar, depending on its own tag, and then
 * destroys itself.
 */
using UnityEngine;

public class BoxMover : MonoBehaviour {
	public float speed;
	public float tumble;

	Rigidbody2D box;
	public GameController id;
	public DestroybyBoundaries d;

	void Start(){
		box = GetComponent<Rigidbody2D>();
		id = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		d = GameObject.FindGameObjectWithTag ("GameController").GetComponent<DestroybyBoundaries>();
		// Speed is copied once here, so later speed-ups only affect objects spawned after them.
		speed = id.speed;
		box.angularVelocity = Random.value * tumble;
	}

	void Update(){
		// Velocity is rewritten every frame, which overrides any push from collisions.
		box.velocity = new Vector3(0.0f, 1.0f*speed, 0.0f);
		if (box.position.y >= 7.0f) {
			Destroy (gameObject);
		}
	}

	void OnCollisionEnter2D(Collision2D col) {
		if (box.CompareTag ("Box") && col.gameObject.CompareTag ("Player")) {
			// An idBox of 1 or more makes GameController end the round on its next Update.
			id.idBox = id.idBox + 1;
			Destroy (gameObject);
		} else if (box.CompareTag ("Star") && col.gameObject.CompareTag ("Player")) {
			id.idStar = id.idStar + 1;
			Destroy (gameObject);
		}
	}

}
