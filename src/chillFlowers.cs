/*
 * Switches the particle system's emission on and off to follow genericChillDetector's isHidden,
 * acting only when that state changes.
 */
using UnityEngine;

public class chillFlowers : MonoBehaviour
{
    ParticleSystem partkl;
    genericChillDetector chillDect;
    bool wasHidden=true;

    // Use this for initialization
    void Start()
    {
        partkl = GetComponent<ParticleSystem>();
        chillDect = GetComponent<genericChillDetector>();
    }

    // Update is called once per frame
    void Update()
    {
        if (wasHidden)
        {
            if (!chillDect.isHidden)
            {
                wasHidden = false;
                partkl.enableEmission = true;
                partkl.playbackSpeed = 1.0f;
            }
        }
        else
        {
            if (chillDect.isHidden)
            {
                wasHidden = true;
                partkl.enableEmission = false;
                // While hidden, playback runs 100 times faster so the remaining particles clear
                // almost at once.
                partkl.playbackSpeed = 100.0f;
            }
        }
    }
}
