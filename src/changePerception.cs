/*
 * Lets the picture and music swell while the player stays hands-off: after
 * timeBeforeStartEnhancing seconds with no mouse button, both colour-correction saturations creep
 * toward 1 and music maxVol toward 1.1. Any press resets the timer and quickly eases them back to
 * 0.85, 0.7 and 0.85.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class changePerception : MonoBehaviour
{
    public float timeBeforeStartEnhancing = 10.0f;
    public float speedEnhance = 0.06f;
    float timer = 0.0f;

    ColorCorrectionCurves colorScript;
    public ColorCorrectionCurves additional_colorScript;
    musicManager musicScript;

    // Use this for initialization
    void Start()
    {
        colorScript = GetComponent<ColorCorrectionCurves>();
        musicScript = GetComponent<musicManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
        {
            timer = 0.0f;
        }
        else
        {
            timer += Time.deltaTime;
        }

        if (timer > timeBeforeStartEnhancing)
        {
            // At rate 0.06 a 60 fps frame closes only about 0.1% of the gap, so the swell builds
            // over many seconds.
            colorScript.saturation = Mathf.Lerp(colorScript.saturation, 1.0f, speedEnhance * Time.deltaTime);
            additional_colorScript.saturation = Mathf.Lerp(additional_colorScript.saturation, 1.0f, speedEnhance * Time.deltaTime);
            musicScript.maxVol = Mathf.Lerp(musicScript.maxVol, 1.1f, speedEnhance * Time.deltaTime);
        }
        else
        {
            colorScript.saturation = Mathf.Lerp(colorScript.saturation, 0.85f, 4.0f * Time.deltaTime);
            additional_colorScript.saturation = Mathf.Lerp(additional_colorScript.saturation, 0.7f, 4.0f * Time.deltaTime);
            musicScript.maxVol = Mathf.Lerp(musicScript.maxVol, 0.85f, 4.0f * Time.deltaTime);
        }


    }
}
