/*
 * align drops the object straight down onto the first collider below it; if nothing is below, it
 * sets its local height to zero instead.
 */
using UnityEngine;

public class podDoor : MonoBehaviour
{
    RaycastHit hit;
    public void align()
    {
        if (Physics.Raycast(transform.position, -Vector3.up, out hit))
        {
            transform.position = hit.point;
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
        }
    }
}
