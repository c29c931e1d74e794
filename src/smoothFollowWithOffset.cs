/*
 * Keeps the starting offset from the target and each physics step eases both position and rotation
 * toward it; rotation follows the target's own rotation rather than the offset.
 */
using UnityEngine;

public class smoothFollowWithOffset : MonoBehaviour {

	public Transform target;

	public float reactivity = 2f;

	private Vector3 offset;
	private Vector3 offsetRot;

	void Start () {
		// Captured once, so the object keeps its scene-placed relative position.
		offset = -target.position + transform.position;
	}

	void FixedUpdate () {
		transform.position = Vector3.Lerp(transform.position, target.position+offset, reactivity*Time.fixedDeltaTime);
		transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, reactivity*Time.fixedDeltaTime);
	}
}
