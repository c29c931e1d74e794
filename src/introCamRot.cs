/*
 * Rotates the object locally from smoothed mouse movement while pulling it back toward its
 * starting rotation every frame.
 */
using UnityEngine;
public class introCamRot : MonoBehaviour {
	
	Quaternion iniRot;
	
	public float smoothedMouseX;
	public float smoothedMouseY;
	public float sensibility = 2;
	public float inertia = 5;
	public Vector2 maxangle = new Vector2(45,20);
	
	// Use this for initialization
	void Start () {
		iniRot = transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Moves 4·deltaTime of the way toward the raw mouse axis each frame.
		smoothedMouseX = Mathf.Lerp(smoothedMouseX,Input.GetAxis("Mouse X"),Time.deltaTime*4);
		smoothedMouseY = Mathf.Lerp(smoothedMouseY,Input.GetAxis("Mouse Y"),Time.deltaTime*4);
		
		// Both limits test the combined angle from the start rotation: past 20 degrees vertical
		// input stops, and past 45 horizontal input stops too.
		if (Quaternion.Angle(iniRot,transform.localRotation)<maxangle.x)
			transform.Rotate(Vector3.up * smoothedMouseX * sensibility, Space.Self);
		
		if (Quaternion.Angle(iniRot,transform.localRotation)<maxangle.y)
			transform.Rotate(Vector3.right * smoothedMouseY *sensibility, Space.Self);
		
		// A larger inertia pulls back faster; 5 at 60 fps closes about 8% of the gap each frame.
		transform.localRotation = Quaternion.Lerp(transform.localRotation, iniRot,Time.deltaTime*inertia);
	}
}
