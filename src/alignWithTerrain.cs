/*
 * Tilts the object so its up axis matches the ground normal below it, and can ease its local
 * rotation back to identity over one second.
 */
using UnityEngine;
using System.Collections;

public class alignWithTerrain : MonoBehaviour {
	private RaycastHit hit;
	public void align(){
		Debug.Log("align");
		// Casting from 0.2 above the pivot starts the ray above the ground the object stands on.
		// Hits on colliders not tagged "terrain" are ignored.
		if(Physics.Raycast(transform.position + Vector3.up*0.2f,-Vector3.up,out hit)){
			Debug.Log("align hit: "+hit.collider.name);
			
			if(hit.collider.tag == "terrain"){
				transform.up = hit.normal;
			}
		}
	}
	
	public void resetAlign(){
		StartCoroutine("resetAlignTime");
	}
	
	IEnumerator resetAlignTime(){
		float temp = Time.time;
		Quaternion tempRot = transform.localRotation;
		while(Time.time - temp < 1){
			transform.localRotation = Quaternion.Lerp(tempRot, Quaternion.identity, Time.time - temp); 
			
			yield return null;
		}
		transform.localRotation = Quaternion.identity;
	}
}
