/*
 * After a delay, plays this object's particles and waits for either Enter key, then plays the
 * ending fade, mutes the music and reloads the current level six seconds later.
 */
using UnityEngine;
using System.Collections;

public class endScreenParticles : MonoBehaviour {


	public void trigger(float waitingTime) {
		StartCoroutine("go", waitingTime);
	}
	
	IEnumerator go(float waitingTime) {
		yield return new WaitForSeconds(waitingTime);
		GetComponent<ParticleSystem>().Play();


		while (!Input.GetKeyDown(KeyCode.KeypadEnter) && !Input.GetKeyDown(KeyCode.Return)) {
			yield return null;
		}

		GameObject.Find("ending fade").GetComponent<ParticleSystem>().Play();
		FindObjectOfType<musicManager>().mute();
		yield return new WaitForSeconds(6f);
		Application.LoadLevel(Application.loadedLevel);
	}

}
