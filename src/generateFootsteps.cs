/*
 * After three seconds, moves the particle system through positions one per frame. Emission is
 * turned on at the first position so particles trace the path. At the end the system is paused,
 * which freezes the trail. With an empty list, emission stays off and the system is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class generateFootsteps : MonoBehaviour {
    public List<Vector3> positions;
    // Use this for initialization
    void Start () {
        GetComponent<ParticleSystem>().enableEmission = false;
        StartCoroutine("tracePath");
    }

    IEnumerator tracePath() {
        yield return new WaitForSeconds(3);
        int i = 0;
        while (i < positions.Count) {
            transform.position = positions[i];
            // Emission starts only after the first move, so nothing is emitted at the starting
            // location.
            if (i == 0) GetComponent<ParticleSystem>().enableEmission = true;
            yield return null;
            i++;
        }
        GetComponent<ParticleSystem>().Pause();
        
    }
}
