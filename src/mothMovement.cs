/*
 * Flutters the object in random short bursts toward 15 points scattered around its start, turning
 * smoothly between headings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class mothMovement : MonoBehaviour {

	public float radius = 1;
	public float timeMoveMin = 0.1f;
	public float timeMoveMax = 0.5f;
	public float speed = 1.5f;
	Vector3 iniPos;
	List<Vector3> altPos = new List<Vector3>();

	Vector3 currentDirection;

	// Use this for initialization
	void Start () {

		iniPos = transform.position;

		// Targets are sampled once, keeping the wandering centred on the start position.
		for (int i=0; i<15; i++)
			altPos.Add(iniPos + Random.insideUnitSphere * radius);

		StartCoroutine ("move");	
		currentDirection = newDirection ();
	}

	Vector3 newDirection(){
		return (altPos[Random.Range(0, altPos.Count)]- transform.position).normalized;	
	}

	IEnumerator move(){
		float temp = Time.time;
		float timer = Random.Range (timeMoveMin, timeMoveMax);
		Vector3 nextDirection = newDirection ();

		// Each burst lasts a random 0.1–0.5 s by default, blending toward the new heading with
		// speed jittered ±30%.
		while (Time.time - temp < timer) {
			currentDirection = Vector3.Lerp (currentDirection, nextDirection, 10f * Time.deltaTime);
			transform.Translate (currentDirection * speed * Time.deltaTime * Random.Range (0.7f, 1.3f), Space.World);
			yield return null;
		}
		// Chains the next burst with a fresh duration and heading.
		StartCoroutine ("move");
	}

}
