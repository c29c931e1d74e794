/*
 * Drops a pod onto the surface below a given point and, after a delay, makes it explode once the
 * player has moved away. The explosion plays effects and sound, then hides the pod's meshes and
 * colliders.
 */
using UnityEngine;
using System.Collections;

public class spawnPod : MonoBehaviour {

	private RaycastHit hit;
	public MeshRenderer boomPod;
	public float distanceExplosion = 15f;

	public void spawn (Vector3 targetPosition) {
		// Casting from 1 unit above keeps a point slightly below the ground from missing it; with
		// no hit the raw point is used.
		if(Physics.Raycast(targetPosition+Vector3.up, -Vector3.up, out hit)){
			transform.position = hit.point;
		}else{
			transform.position = targetPosition;
		}
		GetComponentInChildren<podDoor>().align();
		StartCoroutine("trackPosAndExplode");
	}

	IEnumerator trackPosAndExplode(){
		// Waits 15 s before checking the shared player position, then waits as long as the player
		// stays within distanceExplosion.
		yield return new WaitForSeconds(15f);
		while(Vector3.Distance(transform.position, trackPlayerPos_centralized.pos) < distanceExplosion){
			yield return null;
			Debug.Log ("too close");
		}
		// A random 0–5 s delay means nearby pods don't all go off in the same frame.
		yield return new WaitForSeconds(Random.Range(0f,5f));
		transform.Find("boom").GetComponent<ParticleSystem>().Play();
		yield return null;
		GetComponent<AudioSource>().Play();
		yield return null;
		// Hides every mesh except boomPod, which is shown instead, and turns off the mesh
		// colliders of the hidden ones; each step waits one frame to spread the work.
		foreach(MeshRenderer rend in GetComponentsInChildren<MeshRenderer>()){
			if(rend != boomPod){
				rend.enabled = false;
				if(rend.GetComponent<MeshCollider>()){
					rend.GetComponent<MeshCollider>().enabled = false;
				}
				yield return null;
			}else{
				rend.enabled = true;
				yield return null;
			}
		}
		foreach(SphereCollider col in GetComponentsInChildren<SphereCollider>()){
			col.enabled = false;
			yield return null;
		}
		// Stops new emission under podBod but leaves live particles to finish.
		foreach(ParticleSystem part in transform.Find("podBod").GetComponentsInChildren<ParticleSystem>()){
			part.enableEmission = false;
		}
	}

}
