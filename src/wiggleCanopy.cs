/*
 * Sways the object in a slow circle around its starting local position and tilts it around its
 * starting rotation, both driven by the same timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class wiggleCanopy : MonoBehaviour
{
    Quaternion iniRotation;
    Vector3 iniPos;
    public float amplitudeWiggle = 0.3f;
    public float angleWiggle = 5;
    public float speedWiggle = 0.4f;
    // Use this for initialization
    void Start()
    {
        iniRotation = transform.localRotation;
        iniPos = transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        // Sine on x and cosine on y trace a circle of radius amplitudeWiggle. At speed 0.4, one
        // loop takes about 15.7 seconds.
        transform.localPosition = iniPos + Vector3.right * amplitudeWiggle * Mathf.Sin(Time.time * speedWiggle) + Vector3.up * amplitudeWiggle * Mathf.Cos(Time.time * speedWiggle);
        // Tilts up to angleWiggle degrees on x and y together, with z left at zero.
        transform.localRotation = iniRotation * Quaternion.Euler(angleWiggle* new Vector3(Mathf.Sin(Time.time * speedWiggle) , Mathf.Cos(Time.time * speedWiggle) ));
    }
}
