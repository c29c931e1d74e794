/*
 * Animates the title screen: a child sways sideways and the camera circles its start point. The
 * first click after one second starts a fade, and four seconds later the intro camera, music and
 * game start take over before the title objects are removed.
 */
using UnityEngine;
using System.Collections;

public class titleScreenCam : MonoBehaviour {

	public float speedMove = .5f;
	public float amplitudeMove = .5f;

	public Camera introCam;
	public Camera menuSkyCam;
	public Transform kid;

	public ParticleSystem fade;
	public ParticleSystem fadeCockpit;

	private Vector3 iniPos;

	// Use this for initialization
	void Start () {
		iniPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// The kid swings up to 6 units on its local x, at a fifth of the camera's speed.
		kid.localPosition = Vector3.right * Mathf.Sin(Time.time*speedMove*.2f)*6f;

		// Sine on right and cosine on up trace a circle of radius amplitudeMove around the start
		// point.
		transform.localPosition = iniPos + transform.right * Mathf.Sin(Time.time*speedMove)*amplitudeMove + transform.up * Mathf.Cos(Time.time*speedMove)*amplitudeMove;

		// The one-second guard ignores clicks made during scene loading.
		if(Time.timeSinceLevelLoad > 1f && Input.GetMouseButtonDown(0)){
			fade.Play();
			StartCoroutine("waitForBlack");
		}
	}

	IEnumerator waitForBlack(){
		// The four-second wait gives the fade time to cover the screen.
		yield return new WaitForSeconds(4f);
		fadeCockpit.Play();
		introCam.GetComponentInParent<camShake>().enabled = true;
		FindObjectOfType<musicManager>().playLoading();
		yield return null;
		introCam.enabled = true;
		FindObjectOfType<HSController>().begin();
		yield return null;
		// Both title objects are destroyed after the intro camera is on and begin has been called.
		Destroy(menuSkyCam.gameObject);
		Destroy(transform.gameObject);
	}
}
