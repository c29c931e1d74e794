/*
 * Snaps a flower patch to whole-unit coordinates and drops it onto the surface below with a
 * downward raycast. On terrain it sits at the hit point and its flower children face the surface
 * normal. On an object named lushPack it jitters near that object and aligns to its forward axis.
 * In every other case it is destroyed. Which child paths are turned depends on whether an
 * uploadForest component is present.
 */
using UnityEngine;

public class forestGrowth : MonoBehaviour {
    private float iniTime;
    private Vector3 iniScale;
    private int layerMask;
    private RaycastHit hit;
    public bool firstTime;
    private void Start() {
        transform.position = new Vector3(Mathf.Round(transform.position.x), Mathf.Round(transform.position.y), Mathf.Round(transform.position.z));
        // The ray starts 5 above with range 30, so it reaches 25 below the snapped position. The
        // mask excludes layers 15 and 18.
        if (Physics.Raycast(transform.position + Vector3.up * 5, -Vector3.up, out hit, 30, ~((1 << 18) + (1 << 15)))) {
            // Logs only after the first 20 seconds of play.
            if (Time.time > 20) Debug.Log("flowers collided with " + hit.collider.name);
            if (hit.collider.tag == "terrain") {
                transform.position = hit.point;
                if (!GetComponent<uploadForest>()) {
                    transform.Find("instantForest 1/baseFlowers").LookAt(transform.Find("instantForest 1/baseFlowers").position + hit.normal);
                    transform.Find("instantForest 1/speedModifier").LookAt(transform.Find("instantForest 1/speedModifier").position + hit.normal);
                } else {
                    transform.Find("growForest 1/baseFlowers").LookAt(transform.Find("growForest 1/baseFlowers").position + hit.normal);
                }
                
            } else {
                Destroy(gameObject);
            } 
        } else if (Physics.Raycast(transform.position + (Vector3.up * 5), (-Vector3.up), out hit, 30)) {
            if (hit.collider.name == "lushPack") {
                Debug.Log("flowers collided with lushpack");
                transform.position = hit.collider.transform.position + Random.insideUnitSphere * 0.1f;
                // Random spin about the patch's own forward axis.
                transform.Rotate(Vector3.forward * Random.Range(0f,360f), Space.Self);
                if (!GetComponent<uploadForest>()) {
                    transform.Find("instantForest 1/baseFlowers").LookAt(transform.Find("instantForest 1/baseFlowers").position + hit.collider.transform.forward);
                    transform.Find("instantForest 1/speedModifier").LookAt(transform.Find("instantForest 1/speedModifier").position + hit.collider.transform.forward);
                } else {
                    transform.Find("growForest 1/baseFlowers").LookAt(transform.Find("growForest 1/baseFlowers").position + hit.collider.transform.forward);
                }
            } else {
                Destroy(gameObject);
            } 
        } else {
            Destroy(gameObject);
        }
    }
}
