/*
 * When the chill detector reports this object as shown, it records the player's position and flies
 * the particle emitter along a looping path from there. The run repeats until the object is hidden
 * again.
 */
using UnityEngine;
using System.Collections;

public class trailOfParticles : MonoBehaviour {

   private Vector3 sourcePos;
   private ParticleSystem partkl;
   public float duration = 5f;
   public float speed = .3f;
   private genericChillDetector chillDect;

	void Start () {
		partkl = GetComponent<ParticleSystem>();
		chillDect = GetComponent<genericChillDetector>();
		// Each instance gets speed and duration scaled by 0.7–1.3 so trails don't move in step.
		speed *= Random.Range(.7f, 1.3f);
		duration *= Random.Range(.7f, 1.3f);
	}

	private bool wasHidden = true;
	// Update is called once per frame
	void Update () {
		if(wasHidden && !chillDect.isHidden){
			wasHidden = false;
			// Taken once per reveal; later runs restart from this same point.
			sourcePos = FindObjectOfType<animControl>().transform.position;
			StartCoroutine("launchTrail");
		}
	}


	IEnumerator launchTrail(){
		transform.position = sourcePos;
		transform.Rotate(Vector3.forward*Random.Range(0f,360f), Space.Self);
		transform.Translate(-Vector3.right*1f);
		float temp = Time.time;
		// Emission starts one frame after the jump to the new start.
		yield return null;
		partkl.enableEmission = true;
		while(Time.time-temp < duration){
			// Velocity of 3*speed turning at 1 rad/s traces a circle of radius 3*speed: with 0.3
			// that is 0.9 units, one loop every 2π seconds.
			transform.Translate(((Vector3.right*(3f*Mathf.Sin(Time.time-temp)) + Vector3.up*(3f*Mathf.Cos(Time.time-temp))))*Time.deltaTime*speed, Space.Self);
			yield return null;
		}
		partkl.enableEmission = false;
		if(chillDect.isHidden){
			wasHidden = true;
			partkl.enableEmission = false;
		}else{
			// If still shown, the next run starts with a further random roll added.
			StartCoroutine("launchTrail");
		}
	}
}
