/*
 * While isZooming is set, eases the local position toward half a unit above its parent's origin.
 */
using UnityEngine;

public class zoomOnChara : MonoBehaviour {

    public bool isZooming;

    void Update () {

        if (isZooming)
        {
            // Closes a deltaTime fraction of the gap each frame.
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero + Vector3.up * 0.5f, 1 * Time.deltaTime);
        }
	}
}
