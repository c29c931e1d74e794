/*
 * While either mouse button is held, wobbles the object's rotation around its starting angles, and
 * the Return key triggers accept. Both die and accept switch off the parent's NavMeshAgent and
 * navAgentTarget, detach the object and hand it to its Rigidbody with a push and spin. The
 * hasAccepted flag makes die do nothing once accept has run. accept first launches the child
 * "helmet_glass" and calls uploadFootsteps, then after 0.2 seconds releases the body and spawns
 * forestPrefab where it stands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class walkAnim : MonoBehaviour
{
    Vector3 iniEuler;
    bool hasAccepted = false;
    public Transform forestPrefab;
    RaycastHit hit;
    public float speedWobble = 5;
    public float amplitude = 3;
    // Use this for initialization
    void Start()
    {
        iniEuler = transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) {
            // The yaw offset is three times the roll offset. With amplitude 3 and speedWobble 5,
            // yaw swings ±9 degrees and roll ±3 degrees, repeating about every 1.26 seconds.
            transform.localEulerAngles = iniEuler + new Vector3(0, Mathf.Cos(Time.time * speedWobble) * 3 * amplitude, Mathf.Sin(Time.time * speedWobble) * amplitude);
        } else {
            // Snaps straight back to the starting angles, with no easing.
            transform.localEulerAngles = iniEuler;
        }

        if (Input.GetKeyDown(KeyCode.Return)) {
            accept();
        }
    }

    public void die() {
        if (!hasAccepted) {
            transform.parent.GetComponent<NavMeshAgent>().enabled = false;
            transform.parent.GetComponent<navAgentTarget>().enabled = false;
            // Unparenting takes the body out of the parent's movement so physics alone moves it.
            transform.parent = null;
            GetComponent<BoxCollider>().enabled = true;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().AddForce(Vector3.up * 70);
            GetComponent<Rigidbody>().AddTorque(Vector3.right * 80);
            GetComponent<ParticleSystem>().Play();
            // Turns off this component so Update stops overwriting the rotation that physics now
            // drives.
            GetComponent<walkAnim>().enabled = false;
        }
        
    }

    public void accept() {
        // This is set before the delay, so a die call during the 0.2-second wait is ignored.
        hasAccepted = true;
        StartCoroutine("acceptCoroutine");
    }

    IEnumerator acceptCoroutine() {
        // Looks up the child by exact name; the helmet is detached and pushed harder than the
        // body.
        Rigidbody helmet = transform.Find("helmet_glass").GetComponent<Rigidbody>();
        helmet.transform.parent = null;
        helmet.isKinematic = false;
        helmet.AddForce(Vector3.up * 80);
        helmet.AddTorque(Vector3.one * 50);

        FindObjectOfType<recordFootstepsPositions>().uploadFootsteps();
        yield return new WaitForSeconds(0.2f);
        transform.parent.GetComponent<NavMeshAgent>().enabled = false;
        transform.parent.GetComponent<navAgentTarget>().enabled = false;
        transform.parent = null;
        helmet.GetComponent<SphereCollider>().enabled = true;
        GetComponent<BoxCollider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().AddForce(Vector3.up * 20);
        GetComponent<Rigidbody>().AddTorque(Vector3.right * 2);

        // Spawned after unparenting, so it uses the body's current world position, with no
        // rotation.
        Transform newForest = Instantiate(forestPrefab, transform.position, Quaternion.identity) as Transform;

        Debug.Log("forest instantiated");

        GetComponent<walkAnim>().enabled = false;
    }
}
