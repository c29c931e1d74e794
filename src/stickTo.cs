/*
 * Keeps this object on a target in three states. Normally it snaps to targetObj. While moving, it
 * eases toward another transform and then gives control back to rotateWithMouse. While lying down
 * it stays frozen until a mouse button is pressed.
 */
using UnityEngine;
using System.Collections;

public class stickTo : MonoBehaviour {

	public Transform target;

	private Quaternion iniLocalRot;

	public bool lyingDown;

	private Transform targetObj;

	private bool move;

	void Start(){
		iniLocalRot = transform.localRotation;
		// targetObj is the current goal; target keeps the default goal that reset returns to.
		targetObj = target;
	}

	void LateUpdate () {
		if(!lyingDown && !move){
			transform.position = targetObj.position;
		}else if(move && !lyingDown){
			transform.position = Vector3.Lerp(transform.position, targetObj.position, 2f*Time.deltaTime);
			if(target != targetObj){
				// Rotation is eased only toward a substitute goal; on the default target only
				// position follows.
				transform.rotation = Quaternion.Lerp(transform.rotation, targetObj.rotation, 2f*Time.deltaTime);
			}
			// Within 7° the move counts as done and mouse rotation is turned back on.
			if(Vector3.Angle(transform.forward, targetObj.forward) < 7){
				move = false;
				GetComponent<rotateWithMouse>().enabled = true;
			}
		}else{
			if(Input.GetMouseButton(1) || Input.GetMouseButton(0)){
				lyingDown = false;
			}
		}
	}

	public void lieDown(Vector3 targetPos){
		StartCoroutine("lieDownCoroutine", targetPos);
	}

	IEnumerator lieDownCoroutine(Vector3 targetPos){
		lyingDown = true;
		float temp = Time.time;
		// LookAt is used only to work out the end rotation, and the start rotation is restored
		// right after.
		Quaternion iniRot = transform.rotation;
		transform.LookAt(targetPos, Vector3.up);
		Quaternion rot = transform.rotation;
		transform.rotation = iniRot;
		Vector3 pos = transform.position;
		while(Time.time - temp < .15f){
			yield return new WaitForEndOfFrame();
			// t is the elapsed share of the 0.15 s window, so it reaches 1 as the final
			// assignments set the end pose.
			float t = (Time.time-temp)/.15f;
			// t*t*(3-2t) is smoothstep, which eases both the start and the end of the move.
			transform.position = Vector3.Lerp(pos, targetPos, t * t * (3.0f - 2.0f * t));
			transform.rotation = Quaternion.Lerp(iniRot, rot,t );
			yield return null;
		}
		transform.position = targetPos;
		transform.rotation = rot;
	}

	public void moveTo(Transform _target){
		targetObj = _target;
		move = true;
		// Stopping every coroutine cancels a running lie-down and any earlier five-second timer.
		StopAllCoroutines();
		StartCoroutine("resetMoveAfterTime");
		GetComponent<rotateWithMouse>().enabled = false;
	}

	public void reset(){
		// move is left as it is, so easing continues back to the default target until the timer
		// clears move.
		targetObj = target;
		StopAllCoroutines();
		StartCoroutine("resetMoveAfterTime");
	}

	IEnumerator resetMoveAfterTime(){
		yield return new WaitForSeconds(5f);
		move = false;
	}
}
