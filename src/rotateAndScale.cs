/*
 * Spins the object around world up at speedMove degrees per second and pulses its scale between 1
 * − scaleWobble and 1 + scaleWobble times its starting size, which is 0.8 to 1.2 with the
 * defaults.
 */
using UnityEngine;

public class rotateAndScale : MonoBehaviour
{
    public float wobble = 0.2f;
    public float scaleWobble = 0.2f;
    public float speedMove = 5f;

    Vector3 iniScale;

    void Start()
    {
        iniScale = transform.localScale;
    }

    void LateUpdate()
    {
        transform.Rotate(Vector3.up * speedMove * Time.deltaTime, Space.World);
        transform.localScale = iniScale * (scaleWobble * Mathf.Sin(Time.time * wobble) + 1);
    }
}
