/*
 * Keeps motion blur and tilt-shift off until activateFilters is called, then ramps both in over
 * about seven seconds.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class activateCameraFilters : MonoBehaviour {
	
	CameraMotionBlur moBlur;
	TiltShift tilt;

	void Start () {
		moBlur = GetComponent<CameraMotionBlur>();
		tilt = GetComponent<TiltShift>();
		
		moBlur.movementScale = 2.0f;
		tilt.blurArea = 15;
		
		
		StartCoroutine("ini");
	}
	
	public void activateFilters(){
		StartCoroutine("activate");
	}
	
	IEnumerator ini(){
		yield return null;
		moBlur.enabled = false;
		tilt.enabled = false;
	}
	
	IEnumerator activate(){
		
		moBlur.enabled = true;
		tilt.enabled = true;
		moBlur.movementScale = 0.0f;
		tilt.blurArea = 0.0f;
		
		yield return null;
		
		
		float duration = 7.0f;
		float temp = Time.time;
		// Each loop pass spans two frames, updating the blur on one and the tilt on the next. At
		// 3.5 s the scale is 1.0 and the area is 7.5. The final values are set after the loop so
		// the ramp ends exactly at 2 and 15.
		while(Time.time - temp < duration){
			moBlur.movementScale = 2.0f * (Time.time - temp)/duration;
			yield return null;
			tilt.blurArea = 15.0f * (Time.time - temp)/duration;
			yield return null;
		}
		
		moBlur.movementScale = 2.0f;
		tilt.blurArea = 15.0f;
	}
	
}
