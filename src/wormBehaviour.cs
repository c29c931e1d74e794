/*
 * Fades the "_opa" value of a child trail's material in or out, based on the idle time tracked in
 * trackPlayerPos_centralized. Each switch stops any running fade first, so only one fade runs at a
 * time. die sets dead, which freezes that switching, and fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/* ------------------------------------------------------------- */
// WORM BEHAVIOUR
public class wormBehaviour : MonoBehaviour
{
    bool hidden = false;
    Material kidMat;
    bool dead;
    // Use this for initialization
    void Start()
    {
        // Takes the first TrailRenderer found on this object or its children.
        kidMat = GetComponentInChildren<TrailRenderer>().material;
        
    }

    // Update is called once per frame
    void Update()
    {

        if (!dead)
        {
            if (hidden)
            {
                // At an idle time of exactly 15 neither branch fires, so the current state holds.
                if (trackPlayerPos_centralized.timeIdle > 15 && trackPlayerPos_centralized.hasMovedABit)
                {
                    hidden = false;
                    StopAllCoroutines();
                    StartCoroutine("appear");
                }
            }
            else
            {
                if(trackPlayerPos_centralized.timeIdle < 15)
                {
                    hidden = true;
                    StopAllCoroutines();
                    StartCoroutine("disappear");
                }
            }
        }
    }


    

    public void die()
    {
        dead = true;
        StopAllCoroutines();
        StartCoroutine("disappear");
    }


    IEnumerator appear()
    {
        float baseOpa = kidMat.GetFloat("_opa");
        float temp = Time.time;
        while(Time.time - temp < 4)
        {
            // The blend factor reaches 1 after 4 seconds. The fade starts from the current
            // opacity, so an interrupted fade continues from there; from 0.6, opacity is 0.8 at 2
            // seconds.
            kidMat.SetFloat("_opa", Mathf.Lerp(baseOpa,1,0.25f * (Time.time - temp))); 
            yield return null;
        }
        // The loop exits before the factor hits 1, so this sets the final value exactly.
        kidMat.SetFloat("_opa", 1);
    }
    IEnumerator disappear()
    {
        float baseOpa = kidMat.GetFloat("_opa");

        float temp = Time.time;
        while (Time.time - temp < 4)
        {
            kidMat.SetFloat("_opa", Mathf.Lerp(baseOpa, 0, 0.25f * (Time.time - temp)));
            yield return null;
        }
        kidMat.SetFloat("_opa", 0);
    }
}
