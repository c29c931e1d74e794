/*
 * Pauses this object's ParticleSystem timeBeforePause seconds after Start, freezing the particles
 * already emitted where they are.
 */
using UnityEngine;
using System.Collections;

public class pauseParticlesAfterTime : MonoBehaviour
{
    public float timeBeforePause = 8f;

	public void Start()
    {
        StartCoroutine("waitAndStop");
    }

    IEnumerator waitAndStop()
    {
        yield return new WaitForSeconds(timeBeforePause);
        GetComponent<ParticleSystem>().Pause();
    }
}
