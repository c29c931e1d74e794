/*
 * Picks a random spawn point around the object's current position, keeping it at least minDistance
 * from each given position and on terrain, then moves the object there and starts the landing
 * sequence on other scene components. canPop both tests a candidate and, when the ray below hits
 * terrain, moves spawnPos onto the ground, and compute relies on that side effect. After two
 * seconds a coroutine waits for a click or Return before the wake-up steps run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class computeSpawnPosition : MonoBehaviour {

	private Vector3 spawnPos;
	private RaycastHit hit;

	public float radius = 50;
	public float minDistance = 5;

	public int maxNbOfTentatives = 40;


	public void compute(List<Vector3> positions) {

		spawnPos = newPosition();

		// The counter and minDistance are fields, so whatever is used up or halved here carries
		// over to any later call.
		while (!canPop(positions) && maxNbOfTentatives > 0) {
			spawnPos = newPosition();
			Debug.DrawLine(spawnPos, spawnPos + Vector3.up*10, Color.green, 200);
		    maxNbOfTentatives --;
		}
		if (maxNbOfTentatives == 0)  { // we didn't find a solution with the current min distance
			Debug.Log("reached max number of tentatives for spawn position, restarting with half distance");
			// Fallback round: 15 more tries with the distance halved, e.g. 5 becomes 2.5. If this
			// also runs out, the last candidate is used anyway.
			maxNbOfTentatives = 15;
			minDistance *= 0.5f;
			while (!canPop(positions) && maxNbOfTentatives > 0) {
				spawnPos = newPosition();
				maxNbOfTentatives --;
			}
			if (maxNbOfTentatives == 0) {
				Debug.Log("reached max number of tentatives again, aborting");
			}
		}

		transform.position = spawnPos;



		FindObjectOfType<spawnPod>().spawn(spawnPos + new Vector3(Random.Range(-1.5f, -2), -2, Random.Range(-1.5f, -2)));
		FindObjectOfType<CharacterController>().enabled = true;
		FindObjectOfType<rotateTowards>().active = true;
		FindObjectOfType<animControl>().GetComponent<Animator>().SetTrigger("endLoad");
		FindObjectOfType<alignWithTerrain>().align();
		foreach (spawnBorder s in FindObjectsOfType<spawnBorder>()) {
			s.retest();
		}
		FindObjectOfType<trackPlayerPos_centralized>().forceUpdate();



		StartCoroutine("waitForClic");


	}
	IEnumerator activateFootsteps() {
		yield return new WaitForSeconds(0.5f);
		FindObjectOfType<recordFootstepsPositions>().GetComponent<ParticleSystem>().enableEmission = true;
	}

	Vector3 newPosition() {
		// Centered on the object's position, which compute has already moved to the previous spawn
		// point if it ran before.
		return new Vector3(Random.insideUnitCircle.x*radius, 0, Random.insideUnitCircle.y*radius) + transform.position;
	}

	bool canPop(List<Vector3> _positions) {
		bool canBe = true;
		for (int i = 0; i < _positions.Count; i++) {
			// Setting i past Count ends the loop at the first position that is too close.
			if (Vector3.Distance(_positions[i], spawnPos + transform.Find("character_pathfinder").localPosition) < minDistance) {
				i = _positions.Count+1;
				canBe = false;
			}
		}
		// A miss leaves the distance result as it is; a hit on anything not tagged terrain rejects
		// the candidate.
		if (Physics.Raycast(spawnPos + Vector3.up*15, -Vector3.up, out hit)) {
			if (hit.collider.tag != "terrain") {
				canBe = false;
			} else {
				spawnPos = hit.point + 3*Vector3.up;
			}
		}
		return canBe;
	}

	IEnumerator waitForClic() {
		yield return new WaitForSeconds(2);
		while (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1) && !Input.GetKeyDown(KeyCode.Return)) {
			yield return null;
		}
		GameObject.Find("camera anchor").GetComponent<stickTo>().moveTo(GameObject.Find("endCamPosition").transform);
		FindObjectOfType<iniParticles>().playParticles();
		FindObjectOfType<trackPlayerPos_centralized>().forceUpdate();
		FindObjectOfType<trackPlayerPos_centralized>().startTracktime = true;
		yield return new WaitForSeconds(2f);
		FindObjectOfType<animControl>().GetComponent<Animator>().SetTrigger("wakeUpNow");
		FindObjectOfType<air>().consume = true;
		StartCoroutine("activateFootsteps");
	}


}
