/*
 * Offsets the AudioSource pitch once by a random amount from −0.1 to +0.05, so copies of a sound
 * differ slightly.
 */
using UnityEngine;

public class randomizePitch : MonoBehaviour
{
    void Start()
    {
        transform.GetComponent<AudioSource>().pitch += Random.Range(-0.1f, 0.05f);
    }
}
