/*
 * Raises bloom as the camera looks upward: full maxValue straight up, falling linearly to none at
 * startBloomAt degrees from vertical.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class bloomWithCamUp : MonoBehaviour
{

    Bloom bloom;
    public float startBloomAt = 60.0f;

    public float maxValue = 0.7f;

    // Use this for initialization
    void Start()
    {
        bloom = GetComponent<Bloom>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Angle(transform.forward, Vector3.up) < startBloomAt)
        {
            // E.g. 30 degrees with the defaults gives Lerp(0.7, 0, 0.5) = 0.35.
            bloom.bloomIntensity = Mathf.Lerp(maxValue, 0.0f, Vector3.Angle(transform.forward, Vector3.up) / startBloomAt);
        }
        else
        {
            bloom.bloomIntensity = 0.0f;
        }
    }
}
