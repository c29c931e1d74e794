/*
 * Drives a particle effect with three calls. appear plays it and freezes it after 5 s. areYouSure
 * switches to the second texture and either restarts it or runs a one-second glitch before
 * freezing. disappear goes back to the first texture and removes every particle at once.
 */
using UnityEngine;
using System.Collections;

public class surrenderParticle : MonoBehaviour {

	public Texture2D first;
	public Texture2D second;
	public void appear(){
		GetComponent<ParticleSystemRenderer>().material.SetFloat("_glitch", 1f);
		GetComponent<ParticleSystem>().Play();
		StartCoroutine("stopAfterTime");
	}

	public void areYouSure(){
		// Cancels a pending freeze or glitch, so it can't pause the new state.
		StopAllCoroutines();
		GetComponent<ParticleSystemRenderer>().material.SetFloat("_glitch", 1f);
		GetComponent<ParticleSystemRenderer>().material.SetTexture("_tex", second);
		// A finished or cleared system is played again; a live one keeps its particles and only
		// glitches.
		if(!GetComponent<ParticleSystem>().IsAlive()){
			GetComponent<ParticleSystem>().Play();
			StartCoroutine("stopAfterTime");
		}else{
			StartCoroutine("glitch");
		}
	}

	public void disappear(){
		StopAllCoroutines();
		GetComponent<ParticleSystemRenderer>().material.SetFloat("_glitch", 1f);
		GetComponent<ParticleSystemRenderer>().material.SetTexture("_tex", first);
		// Stop and then Clear removes the particles that are already on screen instead of letting
		// them fade out.
		GetComponent<ParticleSystem>().Stop();
		GetComponent<ParticleSystem>().Clear();
	}

	IEnumerator stopAfterTime(){
		yield return new WaitForSeconds(5f);
		GetComponent<ParticleSystem>().Pause();
	}

	IEnumerator glitch(){
		GetComponent<ParticleSystemRenderer>().material.SetFloat("_glitch", 30f);
		float temp = Time.time;
		while(Time.time - temp < 1f){
			// Falls from 30 to 3 over one second; halfway through it is 3+27*0.5 = 16.5.
			GetComponent<ParticleSystemRenderer>().material.SetFloat("_glitch", 3f+27f*(1f-(Time.time-temp)));
			yield return null;
		}
		GetComponent<ParticleSystem>().Pause();
	}
}
