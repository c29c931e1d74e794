/*
 * Holds this object at its stored world position even when the parent moves. When its local
 * position strays more than treshold from the start, it is shifted by -1.5 times the drift, and
 * local x and y are snapped back.
 */
using UnityEngine;

public class footTargetReplace : MonoBehaviour {
    private Vector3 iniLocalPos;
    private Vector3 worldPos;
    public float treshold = 1;
	
    void Start () {
        iniLocalPos = transform.localPosition;
        worldPos = transform.position;
    }
    
	void Update () {
        // Restoring the saved world position cancels any movement the parent made since the last
        // frame.
        transform.position = worldPos;
        if (Vector3.Distance(transform.localPosition, iniLocalPos) > treshold) {
            Debug.Log("replace");
            transform.Translate(-1.5f * (transform.localPosition-iniLocalPos));
            transform.localPosition = new Vector3(iniLocalPos.x, iniLocalPos.y, transform.localPosition.z);
        }
        worldPos = transform.position;
	}
}
