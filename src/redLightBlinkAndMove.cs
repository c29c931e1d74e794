/*
 * Moves the light through the positions array in a loop, wrapping with the modulo. At each stop
 * its intensity follows sin(t), rising from 0 to 1 and back down over π seconds (about 3.14 s),
 * before it jumps to the next position.
 */
using UnityEngine;
using System.Collections;

public class redLightBlinkAndMove : MonoBehaviour
{
    public Transform[] positions;
    int index;

    Light light;

    // Use this for initialization
    void Start()
    {
        light = GetComponent<Light>();
        StartCoroutine("blink");
    }

    IEnumerator blink()
    {
        while(true)
        {
            float temp = Time.time;
            transform.position = positions[index % positions.Length].position;
            while(Time.time - temp < Mathf.PI)
            {
                light.intensity = Mathf.Sin(Time.time - temp);
                yield return null;
            }
            index++;
        }
    }
}
