/*
 * Keeps or destroys the object from a digit derived from its position. Example: a weighted sum of
 * 37.4 gives 7, which exceeds 50/10, so the object is destroyed.
 */
using UnityEngine;

public class destroyRandom : MonoBehaviour {

	public Vector3 positionAffect = new Vector3(50, 50, 50);
	public float probaKeep = 50;

	// Use this for initialization
	void Start () {
		float a = Mathf.FloorToInt(Mathf.Abs(transform.position.z*positionAffect.z + transform.position.x*positionAffect.x + transform.position.y*positionAffect.y)) %10;
		if (a > (probaKeep/10)) {
			Destroy(gameObject);
		}
	}
}
