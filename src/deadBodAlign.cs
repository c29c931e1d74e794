/*
 * Drops the object onto terrain below it and tilts its up axis to match the surface normal.
 */
using UnityEngine;

public class deadBodAlign : MonoBehaviour {
	
	private RaycastHit hit;
	
	void Start () {
		if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out hit)) {
			if (hit.collider.tag == "terrain") {
				transform.position = hit.point;
				transform.rotation = Quaternion.FromToRotation(transform.up, hit.normal)*transform.rotation;
			}
		}
	}
}
