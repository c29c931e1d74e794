/*
 * Rolls and shifts the object once at start by amounts taken from its own position, so the same
 * placement always gives the same result.
 */
using UnityEngine;

public class translateOnStart : MonoBehaviour {

	public float rangeMove = 2f;

	// Use this for initialization
	void Start () {
		// The roll ranges from -180° to 180°.
		transform.Rotate(Vector3.forward, 180*Mathf.Sin(transform.position.z + transform.position.x - transform.position.y), Space.Self);
		// The shift is 1.0–1.6 times rangeMove along the new up, so 2 gives 2 to 3.2 units.
		transform.position += transform.up * rangeMove * (1.3f + .3f*Mathf.Sin(transform.position.x + transform.position.z));
	}
}
