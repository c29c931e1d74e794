/*
 * Each physics step moves the Rigidbody fixedDeltaTime × 5 of the way to the target, which is 10%
 * at a 0.02 s step, and copies the target's rotation outright.
 */
using UnityEngine;

public class rbodyFollow : MonoBehaviour
{
    public Transform target;

    private Rigidbody rbody;

    void Start()
    {
        rbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        rbody.MovePosition(Vector3.Lerp(transform.position, target.position, Time.fixedDeltaTime*5));
        rbody.rotation = target.rotation;
    }
}
