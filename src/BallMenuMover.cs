/*
 * Pushes the assigned ball upward by a fixed 200-unit force each time it hits an object tagged
 * Box.
 */
using UnityEngine;

public class BallMenuMover : MonoBehaviour {
    public Rigidbody ball;
	Vector3 force;     
	void OnCollisionEnter(Collision col) {
		if (col.gameObject.CompareTag ("Box")) {
			force = new Vector3 (0.0f, 200.0f, 0.0f);
			ball.AddForce (force);
		}
	}
}
