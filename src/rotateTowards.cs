/*
 * While active and the player is walking (either mouse button or FirstPersonDrifter.autoWalk),
 * eases the rotation toward direction flattened onto the horizontal plane, keeping the current up
 * vector. direction is reread every frame, so it can be updated from elsewhere.
 */
using UnityEngine;

public class rotateTowards : MonoBehaviour
{
	public Vector3 direction;
    public bool active;
    public float reactivity = 5f;

    Vector3 pos;
    Quaternion newRot;

    void Start()
    {
        pos = new Vector3(direction.x, 0f, direction.z);
        newRot = Quaternion.LookRotation(pos, transform.up);
    }

    void Update()
    {
        if (active && (Input.GetMouseButton(0) || Input.GetMouseButton(1) || FirstPersonDrifter.autoWalk))
        {
            pos = new Vector3(direction.x, 0f, direction.z);
            newRot = Quaternion.LookRotation(pos, transform.up);

            transform.rotation = Quaternion.Lerp(transform.rotation, newRot, reactivity * Time.deltaTime);
        }
    }
}
