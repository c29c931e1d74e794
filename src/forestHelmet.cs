/*
 * After three seconds, scatters this object by a rotation and offset derived from its position
 * plus randomness, then drops it onto whatever lies below. It lands there and enables its sphere
 * collider, or is destroyed if the hit is helmetforest or nothing is hit.
 */
using UnityEngine;
using System.Collections;

public class forestHelmet : MonoBehaviour {
    private RaycastHit hit;
    // Use this for initialization
    void Start () {
        StartCoroutine("begin");
    }

    IEnumerator begin() {
        yield return new WaitForSeconds(3f);
        // The position coordinates are used directly as Euler angles in degrees.
        transform.Rotate(transform.position.x, transform.position.y, transform.position.z);
        transform.Translate(Random.insideUnitSphere + 0.3f * new Vector3(transform.position.x, 0, transform.position.y).normalized * Mathf.Sin(transform.position.z) * 2, Space.World);
        // Lowered 0.15 so the ray starts slightly below the object.
        transform.Translate(-Vector3.up * 0.15f);
        if (Physics.Raycast(transform.position, -Vector3.up, out hit)) {
            if (hit.collider.name != "helmetforest") {
                transform.position = hit.point;
                GetComponent<SphereCollider>().enabled = true;
            } else {
                Destroy(transform.gameObject);
            }
            
        } else {
            Destroy(transform.gameObject);
        }
    }
}
