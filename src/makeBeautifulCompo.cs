/*
 * Shifts the object sideways when the view turns, farther the more distant it is from the camera.
 */
using UnityEngine;

public class makeBeautifulCompo : MonoBehaviour {

    public float offset = 0.5f;
    private float actualOffset;
    private Transform camTR;

	// Use this for initialization
	void Start () {
        camTR = Camera.main.transform;
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetAxis("Mouse X") > 0.4f)
        {
            // E.g. 3 units away: 0.5*(3-1)=1; within 1 unit, 0.
            actualOffset = offset*Mathf.Max(0, Vector3.Distance(transform.position, camTR.position) - 1);
        }
        else if (Input.GetAxis("Mouse X") < -0.4f)
        {
            actualOffset = -offset*Mathf.Max(0, Vector3.Distance(transform.position, camTR.position) - 1);
        }
        // Eases toward the offset; the last offset holds while input stays within ±0.4.
        transform.localPosition = Vector3.Lerp(transform.localPosition,new Vector3(actualOffset,0,0),0.7f*Time.deltaTime);
	
	}
}
