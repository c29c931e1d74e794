/*
 * Plays this object's particle system for 2 seconds, then pauses it. playParticles resumes it and
 * also plays the system on an object named tuto Particle System.
 */
using UnityEngine;
using System.Collections;
public class iniParticles : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		StartCoroutine("startThenPause");
	}
	
	public void playParticles()
	{
		transform.GetComponent<ParticleSystem>().Play();
		GameObject.Find("tuto Particle System").GetComponent<ParticleSystem>().Play();
	}
	
	IEnumerator startThenPause()
	{
		transform.GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(2);
		transform.GetComponent<ParticleSystem>().Pause();
		
	}
}
