/*
 * Grows a chain of root segments from a spawn transform, one segment at a time in a coroutine.
 * Each segment is chosen from treeRoot by position, parented here, and revealed by driving the
 * material's "_progression" from 0 to 1.5 along growCurve, unless createTree on the same object
 * sets instantGrowth. The chain continues from each segment's "nextRootSpawnPoint" until nbRoots
 * runs out or space is blocked, then ends with a treeRootEnd cap. It may fork by spawning
 * addRootSpawner and passing it the remaining fork budget.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class createRoot : MonoBehaviour {

	private Vector3 pos; // for the rotation
	public float timeGrowSection = 0.4f;
	public Transform[] treeRoot;
	public Transform treeRootEnd;
	public Transform addRootSpawner;
	public AnimationCurve growCurve;
	public int nbRoots = 7;
	public int nbBifurcations = 2;
	public float probabifurcation = .4f;

	private MeshRenderer rend;

	public void newRoot(Transform temp) {
		StartCoroutine("addRoot", temp);
	}

	IEnumerator addRoot(Transform spawn) {

		pos = spawn.position*11f;

		// Tilt of up to 30 degrees about world x and z, derived from position rather than Random,
		// so the same spot always gives the same root.
		spawn.Rotate(Mathf.Sin(-pos.x+pos.y-pos.z)*30, 0, Mathf.Sin(pos.x+pos.y+pos.z)*30, Space.World);// randomordre

		RaycastHit hit;
        // A hit within 1 unit along the spawn's up means there is no room, so the chain is capped
        // instead.
        if (!Physics.Raycast(spawn.position, spawn.up, out hit, 1f))
        { // if there is enough room to make a new root
            // Example: position (1, 0, 2) gives 20 + 5 - 0 = 25, so with three prefabs index 1 is
            // used; Abs keeps the index non-negative.
            Transform tobeInst = treeRoot[Mathf.Abs(Mathf.RoundToInt(spawn.position.z * 10f + spawn.position.x * 5 - spawn.position.y * 7)) % treeRoot.Length];
            Transform root = Instantiate(tobeInst, spawn.position, spawn.rotation) as Transform;
            root.parent = transform;
            rend = root.GetComponentInChildren<MeshRenderer>();

            if (!GetComponent<createTree>().instantGrowth)
            {
                rend.material.SetFloat("_progression", 0);
                float temp = Time.time;
                while (Time.time - temp < timeGrowSection)
                {
                    rend.material.SetFloat("_progression", 1.5f * growCurve.Evaluate((Time.time - temp) / timeGrowSection));
                    yield return null;
                }
                // Set explicitly so the segment ends fully shown even if the last frame stopped
                // short of the end of the curve.
                rend.material.SetFloat("_progression", 1.5f);
            }

            nbRoots--;



            if (nbBifurcations > 0 && root.Find("additionalSpawnPoint"))
            {
                // Deterministic test: the root forks where the absolute cosine of a position sum
                // is below probabifurcation.
                if (Mathf.Abs(Mathf.Cos(pos.x + pos.z + transform.position.y * 12 + 5.3f)) < probabifurcation)
                {
                    nbBifurcations--;
                    spawn = root.Find("additionalSpawnPoint");
                    Transform rootAdd = Instantiate(addRootSpawner, spawn.position, spawn.rotation) as Transform;
                    rootAdd.parent = transform;
                    // The child gets the already decremented count, so forks cannot nest deeper
                    // than the starting nbBifurcations.
                    rootAdd.GetComponent<createRoot>().nbBifurcations = nbBifurcations;
                    rootAdd.GetComponent<createRoot>().newRoot(rootAdd);
                }
            }

            if (root.Find("nextRootSpawnPoint") && nbRoots > 0)
            {
                StartCoroutine("addRoot", root.Find("nextRootSpawnPoint"));
            }
            else if (root.Find("nextRootSpawnPoint"))
            {
                StartCoroutine("addEndRoot", root.Find("nextRootSpawnPoint"));
            }
        }
        else
        { // if too small to create a new root
            StartCoroutine("addEndRoot", spawn);
        }



    }

    IEnumerator addEndRoot(Transform spawn)
    { // special case when the root forms a tube
        pos = spawn.position * 11f;
        // Points the cap's forward straight down, using the spawn's up as the roll reference.
        spawn.rotation = Quaternion.LookRotation(-Vector3.up, spawn.up);

        Transform root = Instantiate(treeRootEnd, spawn.position, spawn.rotation) as Transform;

        root.parent = transform;
        rend = root.GetComponentInChildren<MeshRenderer>();

        if (!GetComponent<createTree>().instantGrowth)
        {
            rend.material.SetFloat("_progression", 0);
            float temp = Time.time;
            while (Time.time - temp < timeGrowSection)
            {
                rend.material.SetFloat("_progression", 1.5f * growCurve.Evaluate((Time.time - temp) / timeGrowSection));
                yield return null;
            }
            rend.material.SetFloat("_progression", 1.5f);
        }
    }



}
