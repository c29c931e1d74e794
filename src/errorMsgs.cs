/*
 * display fades text1 and then text2 from clear to white, each after a 0.3 second pause, over half
 * a second each.
 */
using UnityEngine;
using System.Collections;

public class errorMsgs : MonoBehaviour {

	public SpriteRenderer text1;
	public SpriteRenderer text2;

	// Use this for initialization
	void Start () {
	
	}
	
	public void display() {
		StartCoroutine("displayCo");
	}

	IEnumerator displayCo() {

		yield return new WaitForSeconds(0.3f);
		float temp = Time.time;
		while (Time.time - temp < 0.5f) {
			// The blend factor sqrt(2t) reaches 1 at t 0.5 and is already 0.5 at t 0.125, so the
			// fade starts fast and then slows.
			text1.color = Color.Lerp(Color.clear, Color.white, Mathf.Sqrt(2*(Time.time-temp)));
			yield return null;
		}
		text1.color = Color.white;

		yield return new WaitForSeconds(0.3f);
		temp = Time.time;
		while (Time.time - temp < 0.5f) {
			text2.color = Color.Lerp(Color.clear, Color.white, Mathf.Sqrt(2*(Time.time-temp)));
			yield return null;
		}
		text2.color = Color.white;

	}

}
