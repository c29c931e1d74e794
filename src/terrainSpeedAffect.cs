/*
 * Turns the mesh collider on two seconds after the object starts.
 */
using UnityEngine;
using System.Collections;

public class terrainSpeedAffect : MonoBehaviour {

	public float multiplier = .5f;
	// Use this for initialization
	void Start () {
		// The 2-second delay is passed to the coroutine as its wait time.
		StartCoroutine("activateAfterTime", 2f);
	}
	
	IEnumerator activateAfterTime(float waitTime){
		yield return new WaitForSeconds(waitTime);
		GetComponent<MeshCollider>().enabled = true;
	}

}
