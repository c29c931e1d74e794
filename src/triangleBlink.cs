/*
 * Starts fully transparent and, while isBlinking is set, pulses a red tint's alpha between 0 and
 * 1.
 */
using UnityEngine;

public class triangleBlink : MonoBehaviour {

	public bool isBlinking;
	private MeshRenderer rend;
	public float timeBlink;
	// Use this for initialization
	void Start () {
		rend = GetComponent<MeshRenderer>();
		rend.material.SetColor("_TintColor", Color.clear);
	}
	
	// Update is called once per frame
	void Update () {
		if(isBlinking){
			// timeBlink is assigned only when it is still 0, so it is set once.
			if(timeBlink == 0){
				timeBlink = Time.deltaTime;
			}
			// A rate of 9 rad/s gives one pulse about every 0.7 s.
			rend.material.SetColor("_TintColor", Color.red * new Color(1f, 1f, 1f, .5f + .5f * Mathf.Sin(9*(Time.time-timeBlink))));
		}
	}
}
