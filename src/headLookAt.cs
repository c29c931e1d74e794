/*
 * Turns this transform toward a target with per-frame smoothing, but only while the target is
 * within 70 degrees of a reference's forward. slowReset instead eases the local rotation toward
 * the reference's local rotation.
 */
using UnityEngine;

public class headLookAt : MonoBehaviour {
	
	public Transform target;
	
	private Transform reff;
	
	Quaternion oldRot;
	Quaternion iniRot;
	float tempX;
	float tempY;
	float tempZ;

	public float horizontalLimit = 50;
	public float verticalLowLimit = 10;
	public float verticalHighLimit = 50;
	
	public bool slowReset;
	
	// Use this for initialization
	void Start () {
		iniRot = transform.localRotation;
		// Needs objects named lookAtIntro and HEADLOOKAT_ref; this overwrites any target set in
		// the inspector.
		target = GameObject.Find("lookAtIntro").transform;
		reff = GameObject.Find("HEADLOOKAT_ref").transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!slowReset){
			if (Vector3.Angle(target.position-transform.position,reff.forward)<70){
				oldRot = transform.rotation;
				transform.LookAt(target);
				// Moves 5·deltaTime of the way to the full look-at rotation each frame, about 8%
				// at 60 fps.
				transform.rotation = Quaternion.Lerp(oldRot,transform.rotation,5*Time.deltaTime);
			}
		}else{
			transform.localRotation = Quaternion.Lerp(transform.localRotation,reff.localRotation,Time.deltaTime);
			oldRot = transform.rotation;
		}
	}
	
	/// <summary>
	/// Snaps to the reference at once and stores the result in oldRot, unlike the gradual slowReset
	/// path.
	/// </summary>
	public void resetRot(){
		transform.localRotation = reff.localRotation;
		oldRot = transform.rotation;
	}

}
