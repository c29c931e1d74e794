/*
 * Scatters copies of the first child in a ring and keeps only those standing on terrain; retest
 * applies the same terrain check again later.
 */
using UnityEngine;
using System.Collections;

public class spawnBorder : MonoBehaviour {

	private Transform spawnObj;
	private RaycastHit hit;

	public float nbOfSpawnedPlants = 40;


	void Start () {
		spawnObj = transform.GetChild(0);
		StartCoroutine("spawnEm");
	}
	
	IEnumerator spawnEm(){
		// The 2.5 s delay runs before any spawning starts.
		yield return new WaitForSeconds(2.5f);
		for(int i=0; i<nbOfSpawnedPlants; i++){
			// Each clone starts 1.5 above the centre and takes i*360/n degrees of yaw, so 40
			// plants are 9° apart.
			Transform instance = Instantiate(spawnObj, transform.position+1.5f*Vector3.up, Quaternion.identity) as Transform;
			instance.parent = transform;
			instance.localScale = Vector3.one;
			instance.Rotate (Vector3.up*(i*360/nbOfSpawnedPlants));
			// The start point is jittered by up to ±0.4 on x and z, and the ray has no length
			// limit; a first hit that isn't tagged terrain discards the clone.
			if(Physics.Raycast(instance.GetChild(0).position+new Vector3(Random.Range(-.4f,.4f),0,Random.Range(-.4f,.4f)), -5f * Vector3.up, out hit)){
				if(hit.collider.tag == "terrain"){
					instance.GetChild(0).position = hit.point;
					// Faces the plant toward the ring centre at its own ground height, using the
					// surface normal as up.
					instance.GetChild(0).LookAt(new Vector3(transform.position.x, hit.point.y, transform.position.z), hit.normal);
					instance.GetComponentInChildren<keepOnlyOneChild>().active = true;
				}else{
					Destroy(instance.gameObject);
				}
			}else{
				Destroy(instance.gameObject);
			}
		}
		// The template is destroyed only after every clone has been made from it.
		Destroy(spawnObj.gameObject);
		yield return null;
	}

	public void retest(){
		foreach(Transform childT in transform){
			// Re-checks from 1 unit above each plant; Destroy takes effect at the end of the
			// frame, so removing children inside the loop leaves the enumeration intact.
			if(Physics.Raycast(childT.GetChild(0).position + Vector3.up, -5f * Vector3.up, out hit)){
				if(hit.collider.tag != "terrain"){
					Destroy(childT.gameObject);
				}
			}else{
				Destroy(childT.gameObject);
			}
		}
	}
}
