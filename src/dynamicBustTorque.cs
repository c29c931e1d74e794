/*
 * Each frame after animation, finds the camera's heading relative to the root's on the flat ground
 * plane, clamps it to ±30 degrees, eases toward it, and subtracts it from this transform's
 * starting local X angle.
 */
using UnityEngine;

public class dynamicBustTorque : MonoBehaviour {

	private Vector3 baseRotation;
	private Vector3 tempCamVect;
	private float actualFloat;
	public Transform rootPlayer;
	private Transform camTr;
	public bool isEnabled = true;

	void Start () {
		baseRotation = transform.localEulerAngles;
		camTr = Camera.main.transform;
	}
	
	void LateUpdate () {

		tempCamVect = camTr.forward;
		tempCamVect = new Vector3 (tempCamVect.x, 0f, tempCamVect.z);

		Vector3 tempRootVect = rootPlayer.forward;
		tempRootVect = new Vector3 (tempRootVect.x, 0f, tempRootVect.z);

		Quaternion tempQuat = Quaternion.LookRotation (tempCamVect, Vector3.up) * Quaternion.Inverse (Quaternion.LookRotation (tempRootVect, Vector3.up));

		float tempFloat = tempQuat.eulerAngles.y;

		if (tempFloat > 180f) {
			tempFloat -= 360f;
		} else if (tempFloat < -180f) {
			tempFloat += 360f;
		}

		tempFloat = Mathf.Clamp (tempFloat, -30f, 30f);
		
		// At 100 fps the factor is 0.05, which closes 5% of the gap each frame.
		actualFloat = Mathf.Lerp (actualFloat, tempFloat, Time.deltaTime*5f);
		
		// Easing continues while disabled, so re-enabling starts from the current angle.
		if (isEnabled) {
			transform.localEulerAngles = new Vector3 (baseRotation.x - actualFloat, baseRotation.y, baseRotation.z);
		}

	}
}
