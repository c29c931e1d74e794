/*
 * Shares the player's position, idle time and first-movement state through static fields and
 * pushes the position into two shared materials. After enough idle time on marked terrain it
 * spawns a chill prefab and plays a sound, then removes it 10 s after the player moves again.
 */
using UnityEngine;
using System.Collections;

public class trackPlayerPos_centralized : MonoBehaviour {

	public static Vector3 pos;
	public Material targetmat;
	public Material targetmat2;

	public static float timeIdle = 0; 
	public bool startTracktime;

	public static bool hasMovedABit;

	public Transform chillprefab;
	private Transform chillObj;
	public float timeBeforeChillElmnts = 10f;
	private bool hasSpawned;
	private RaycastHit hit2;

	void Start () {
		// Static values outlive a scene reload, so they are cleared here before tracking starts.
		resetAllStatics();
		StartCoroutine("waitForMovedABit");
	}
	
	void Update () {
		// Position and materials are updated only while the player is steering or auto-walking, so
		// pos holds the last active position while idle.
		if(Input.GetMouseButton(0) || Input.GetMouseButton(1) || FirstPersonDrifter.autoWalk){
			pos = transform.position;
			targetmat.SetVector("_playerPos", transform.position+Vector3.up*1f); 
			targetmat2.SetVector("_playerPos", transform.position+Vector3.up*1f); 
			timeIdle = 0;
			if(chillObj){
				// The chill object is handed to a timer and dropped from the field, so the next
				// idle period can spawn a fresh one.
				StartCoroutine("destroyChillAfterTime", chillObj);
				chillObj = null;
			}
			if(hasSpawned){hasSpawned = false;}
		}else{
			if(startTracktime){
				
				// Idle time accumulates only when startTracktime is set; otherwise timeIdle stays
				// 0.
				timeIdle += Time.deltaTime;
			}

			if(timeIdle > timeBeforeChillElmnts && !hasSpawned && hasMovedABit){
				
				// Casts from 0.6 above the player; only a terrainIdentifier hit spawns, placed at
				// the player with a random yaw.
				if(Physics.Raycast(transform.position+.6f*Vector3.up, -Vector3.up, out hit2)){
					if(hit2.collider.tag == "terrainIdentifier"){
						Transform instance = Instantiate(chillprefab, transform.position, Quaternion.identity*Quaternion.AngleAxis(Random.Range(0f,360f), Vector3.up)) as Transform;
						chillObj = instance;
						FindObjectOfType<musicManager>().playFlowersAppear();
				  	}
				}
				// Set even when nothing was spawned, so each idle period makes at most one
				// attempt.
				hasSpawned = true;
			}
		}
	}

	public void forceUpdate(){
		// Does the same update as a steering frame, without the chill clean-up.
		pos = transform.position;
		targetmat.SetVector("_playerPos", transform.position+Vector3.up*1f); 
		targetmat2.SetVector("_playerPos", transform.position+Vector3.up*1f); 
		timeIdle = 0;
	}

	public void resetAllStatics(){
		timeIdle = 0;
		hasMovedABit = false;
		flyCam.active = false;
		FirstPersonDrifter.autoWalk = false;
	}

	IEnumerator destroyChillAfterTime(Transform toDestroy){
		yield return new WaitForSeconds(10f);
		Destroy(toDestroy.gameObject);
	}

	IEnumerator waitForMovedABit(){
		float timer = 0;
		yield return null;
		while(!hasMovedABit){
			if(Input.GetMouseButton(0) || Input.GetMouseButton(1)){
				// The 10 s need not be continuous, since the timer keeps its total while no button
				// is held.
				timer += Time.deltaTime;
				if(timer >= 10f){
					hasMovedABit = true;
					Debug.Log("moved a bit");
				}
			}
			yield return null;
		}
	}

}
