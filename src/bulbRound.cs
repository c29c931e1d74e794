/*
 * Raises the first child's shader gradient offset by 0.01 once, on that renderer's own material
 * instance.
 */
using UnityEngine;

public class bulbRound : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {


        transform.GetChild(0).GetComponent<MeshRenderer>().material.SetFloat("_gradientOffset", transform.GetChild(0).GetComponent<MeshRenderer>().material.GetFloat("_gradientOffset") + 0.01f);
    }
}
