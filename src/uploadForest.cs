/*
 * Shortly after start, sends this object's position, rounded to whole units, to
 * HSController.addForest.
 */
using UnityEngine;
using System.Collections;

public class uploadForest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine("sendUploadSignal");
	}
	
	IEnumerator sendUploadSignal () {
		// Waits 0.4 s plus one more frame before the object finds the controller.
		yield return new WaitForSeconds(.4f);
		yield return null;
		// Mathf.Round takes halves to the even integer, so (3.4, 0.6, -2.5) becomes (3, 1, -2).
		Vector3 forPos = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
		FindObjectOfType<HSController>().addForest(forPos);
		Debug.Log("forest upoad signal sent");
	}
}
