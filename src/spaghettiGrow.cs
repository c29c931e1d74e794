/*
 * Keeps the mesh hidden until startGrowing, then shows it and raises the material's _progression
 * from 0 to 1 over timeGrowth seconds.
 */
using UnityEngine;
using System.Collections;

public class spaghettiGrow : MonoBehaviour {

	private MeshRenderer rend;

	public float timeGrowth = 2f;

	void Start () {
		rend = GetComponent<MeshRenderer>();
		rend.material.SetFloat("_progression", 0f);
		rend.enabled = false;
	}
	
	public void startGrowing(){
		StartCoroutine("grow");
	}

	IEnumerator grow(){
		rend.enabled = true;
		float temp = Time.time;
		while(Time.time - temp < timeGrowth){
			rend.material.SetFloat("_progression", (Time.time-temp)/timeGrowth);
			yield return null;
		}
		// Sets the last value exactly, since the loop exits with a frame time that falls short of
		// 1.
		rend.material.SetFloat("_progression", 1f);
	}
}
