/*
 * Shakes the object around its starting local position, rising and falling along world up and
 * swaying along its own right axis.
 */
using UnityEngine;

public class camShake : MonoBehaviour
{

    Vector3 inipos;
    public float amplitude = 0.2f;
    public float speed = 1.0f;

    // Use this for initialization
    void Start()
    {
        inipos = transform.localPosition;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Resetting first keeps offsets from adding up; the random factors of 1.4 to 2 let peaks
        // reach twice the amplitude.
        transform.localPosition = inipos;
        transform.Translate(Vector3.up * amplitude * Mathf.Sin(Time.time * speed * 2.0f) * Random.Range(1.4f, 2.0f), Space.World);
        transform.Translate(Vector3.right* amplitude * Mathf.Sin(Time.time * speed * 0.7f) * Random.Range(1.4f, 2.0f),Space.Self);
    }
}
