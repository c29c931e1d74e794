/*
 * Moves the object each frame after other updates: it spins around world up, wobbles its tilt,
 * climbs along its local up and pulses its scale, with speeds varied by ±20% each. Its trail fades
 * between 15 and 30 seconds, after which the object is destroyed.
 */
using UnityEngine;

public class endWorm : MonoBehaviour {

	public float wobble = .2f;
	public float scaleWobble = 0.2f;
	public float speedMove = 5;
	public float speedUp = 2;
	Material kidMat;
	Vector3 iniScale, dir;
	float timer;

	// Use this for initialization
	void Start () {
		dir = Random.Range(-1f, 1f)*Vector3.right + Random.Range(-1f, 1f)*Vector3.forward;
		iniScale = transform.localScale;
		kidMat = transform.GetChild(0).GetComponent<TrailRenderer>().material;

		speedMove *= Random.Range(0.8f, 1.2f);
		scaleWobble *= Random.Range(0.8f, 1.2f);
		wobble *= Random.Range(0.8f, 1.2f);
	}
	
	// Update is called once per frame
	void LateUpdate () {
		transform.Rotate(  Vector3.up * speedMove * Time.deltaTime, Space.World);
		transform.Rotate(  dir * 0.3f * Mathf.Sin(Time.time*4));
		transform.Translate(Vector3.up * speedUp * Time.deltaTime);
		transform.localScale = iniScale * (scaleWobble*Mathf.Sin(Time.time*wobble) + 1);

		// Example: at timer 22.5 the opacity is 1 - 7.5/15 = 0.5.
		if (timer > 30) {
			Destroy(gameObject);
		} else if (timer > 15) {
			kidMat.SetFloat("_opa", 1-(timer-15f)/15f);
		}

		timer += Time.deltaTime;

	}
}
