using UnityEngine;

public class constantRotation : MonoBehaviour {

	public Vector3 eulerRot; // euler rotation angles
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate( eulerRot * Time.deltaTime);
	}
}
