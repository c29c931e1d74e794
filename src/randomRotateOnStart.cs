/*
 * Applies a random 0–360° rotation per local axis at Start, scaled by axisWeight; for example,
 * (0,1,0) turns the object only around its up axis.
 */
using UnityEngine;

public class randomRotateOnStart : MonoBehaviour
{
    public Vector3 axisWeight = Vector3.one;

	void Start ()
    {
        transform.Rotate(Vector3.Scale(axisWeight, new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f))));
	}
}
