/*
 * Turns the object every frame toward the main camera's first child, keeping world up as up.
 */
using UnityEngine;

public class lookAtHorizontal : MonoBehaviour {

    private Transform targetLook;

	// Use this for initialization
	void Start () {
        targetLook = Camera.main.transform.GetChild(0);

	}
	
	// Update is called once per frame
	void Update () {
        transform.LookAt(targetLook,Vector3.up);
	}
}
