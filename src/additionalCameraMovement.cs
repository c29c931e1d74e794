/*
 * After moveTo, eases this object toward the target for five seconds, or back to its starting
 * local pose if the target is null or destroyed.
 */
using UnityEngine;
using System.Collections;

public class additionalCameraMovement : MonoBehaviour {
	private Transform targetObj;
	private bool move;
	
	//save values
	Vector3 iniLocalPos;
	Quaternion iniLocalRot;

	// Use this for initialization
	void Start () {
		iniLocalPos = transform.localPosition;
		iniLocalRot = transform.localRotation;
	}
	
	public void moveTo(Transform target){
		targetObj = target;
		move = true;
		
		
		// Restarts the five-second window on every call, so an older timer can't end a newer move.
		StopAllCoroutines();
		StartCoroutine("resetMoveAfterTime");
	}
	
	void Update () {
		if(move){
			if(targetObj != null){
				// Lerping from the current pose closes a fixed share of the gap each frame, about
				// 6.7% at 60 fps, so the motion slows near the end.
				transform.position = Vector3.Lerp(transform.position, targetObj.position, 4.0f*Time.deltaTime); 
				transform.rotation = Quaternion.Lerp(transform.rotation, targetObj.rotation, 4.0f*Time.deltaTime); 
				
				
				}else{
					transform.localPosition = Vector3.Lerp(transform.localPosition, iniLocalPos, 6.0f*Time.deltaTime); 
					transform.localRotation = Quaternion.Lerp(transform.localRotation, iniLocalRot, 6.0f*Time.deltaTime); 
			}
		}
	}
	
	IEnumerator resetMoveAfterTime () {
	    yield return new WaitForSeconds(5);
        // Code to execute after the delay
        move = false;
	}

}
