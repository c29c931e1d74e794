/*
 * Copies the target's rotation each frame after Update calls have run.
 */
using UnityEngine;

public class trackRotationOther : MonoBehaviour {

	public Transform target;

	void Start () {
		
	}
	
	// Update is called once per frame
	void LateUpdate () {
		transform.rotation = target.rotation;
	}
}
