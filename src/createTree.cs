/*
 * Grows a tree as a chain of branch segments. Start fixes a size factor from the position, and
 * createNewTreeFct starts addBranch at this transform. The first segment is treeBaseBranch and
 * later ones come from treeBranch chosen by position; each is turned by position-based angles,
 * scaled and revealed through the material's "_progression". Right after the base segment, roots
 * are started through createRoot on this object. When nbBranches reaches zero, a full or mini
 * canopy is placed at the last spawn point and the template objects are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class createTree : MonoBehaviour {

	public Transform treeBaseBranch;
	public Transform[] treeBranch;
	public Transform[] canopy;
	public Transform[] miniCanopy;
	private Vector3 pos; // for the rotation
	public float minCanopyHeight = 3f;
	public float timeGrowSection = 0.5f;
	public AnimationCurve growCurve;
	public bool instantGrowth;

	public int nbBranches = 3;
	public int nbRoots = 7;

	private MeshRenderer rend;
	private SkinnedMeshRenderer skinRend;
	private int nbMaxBranches;

	private float scaleMultiplier = 1f;

	void Start() {
		pos = transform.position;
		// Keeps the starting count; equality with nbBranches marks the base segment.
		nbMaxBranches = nbBranches;
		// Rare wide range of 0.75 to 3.25 when the position sum modulo 40 is under 2, otherwise
		// 0.75 to 1.75. Example: (10, 0, 10) gives 20, so the normal range applies.
		if (Mathf.Abs(pos.x-pos.y+pos.z) % 40 < 2) {
			scaleMultiplier = 2 + 1.25f*Mathf.Sin(transform.position.x - 0.4f*transform.position.z + 7);
		} else {
			scaleMultiplier = 1.25f + 0.5f*Mathf.Sin(transform.position.x - 0.4f*transform.position.z + 7);
		}
	}


	public void createNewTreeFct () {
		StartCoroutine("addBranch", transform);
	}

	IEnumerator addBranch(Transform spawn) {

		yield return null;



		Transform tobeInst;
		if (nbMaxBranches == nbBranches) { // base branch
			tobeInst = treeBaseBranch;
		} else {
			// Example: a spawn at (1.2, y, 0.5) gives round(3.9) = 4, so with three templates
			// index 1 is used.
			tobeInst = treeBranch[ Mathf.Abs( Mathf.RoundToInt(2*spawn.position.x + 3*spawn.position.z) ) % (treeBranch.Length) ];
		}
		Transform instance = Instantiate(tobeInst,  spawn.position, spawn.rotation) as Transform;
		yield return null;
		// Yaw anywhere within ±360 degrees and a tilt of ±20 about local x, both fixed by the tree
		// origin and the segment height.
		instance.Rotate(0, Mathf.Sin(2*pos.x + instance.position.y - pos.z)*360, 0);
		instance.Rotate(Mathf.Sin(-pos.x - 13*instance.position.y + pos.z)*20, 0, 0);
		instance.localScale *= scaleMultiplier;
		instance.parent = transform;
		yield return null;
		rend = instance.GetComponentInChildren<MeshRenderer>();


		if (!instantGrowth) {
			rend.material.SetFloat("_progression", 0);
			float temp = Time.time;
			while (Time.time - temp < timeGrowSection) {
				rend.material.SetFloat("_progression", 1.5f*growCurve.Evaluate((Time.time-temp)/timeGrowSection));
				yield return null;
			}
			rend.material.SetFloat("_progression", 1.5f);
		}


		nbBranches -- ;
		yield return null;

		// nbMaxBranches equals nbBranches + 1 only just after the base segment was counted, so
		// roots start once per tree.
		if (instance.Find("rootSpawnPoint") && nbRoots > 0  && nbMaxBranches == nbBranches + 1) {
			GetComponent<createRoot>().newRoot(instance.Find("rootSpawnPoint"));
		}

		if (instance.Find("nextBranchSpawnPoint") && nbBranches > 0) {
			StartCoroutine("addBranch", instance.Find("nextBranchSpawnPoint") );
		} else if (instance.Find("nextBranchSpawnPoint") && nbBranches == 0) {
			// If the last segment is farther than minCanopyHeight from the tree origin it gets a
			// full canopy, otherwise a mini one; the unused set is destroyed.
			if (Vector3.Distance(instance.position, transform.position) > minCanopyHeight) {
				StartCoroutine("addCanopy", instance.Find("nextBranchSpawnPoint") );
				foreach (Transform minicano in miniCanopy) {
					Destroy(minicano.gameObject);
				}
			} else {
				StartCoroutine("addMiniCanopy", instance.Find("nextBranchSpawnPoint") );
				foreach (Transform cano in canopy) {
					Destroy(cano.gameObject);
				}
			}
			foreach (Transform branch in treeBranch) {
				Destroy(branch.gameObject);
			}
			Destroy(treeBaseBranch.gameObject);
		} else {
			foreach (Transform branch in treeBranch) {
				Destroy(branch.gameObject);
			}
			foreach (Transform cano in canopy) {
				Destroy(cano.gameObject);
			}
			Destroy(treeBaseBranch.gameObject);
		}

	}

	IEnumerator addCanopy(Transform spawn) {
		Transform tobeInst = canopy[ Mathf.Abs( Mathf.RoundToInt(2*spawn.position.x + 3*spawn.position.z) ) % (canopy.Length) ];
		// Identity rotation, so only the position-based angles below orient the canopy.
		Transform instance = Instantiate(tobeInst,  spawn.position, Quaternion.identity) as Transform;
		instance.parent = transform;
		yield return null;

		instance.Rotate(0, Mathf.Sin(2*pos.x + instance.position.y - pos.z)*360, 0);
		instance.Rotate(Mathf.Sin(-pos.x - 13*instance.position.y + pos.z)*20, 0, 0);
		instance.localScale *= scaleMultiplier;
		
		// Canopies grow by scaling from zero to their final scale instead of through the shader.
		if (!instantGrowth) {
			Vector3 tempScale = instance.localScale;
			instance.localScale = Vector3.zero;
			float temp = Time.time;
			while (Time.time - temp < timeGrowSection) {
				instance.localScale = tempScale * growCurve.Evaluate((Time.time-temp)/timeGrowSection);
				yield return null;
			}
			instance.localScale = tempScale;
		}
		
		nbBranches -- ;
		yield return null;

		foreach (Transform cano in canopy) {
			Destroy(cano.gameObject);
		}


	}

	IEnumerator addMiniCanopy(Transform spawn) {
		Transform tobeInst = miniCanopy[ Mathf.Abs( Mathf.RoundToInt(2*spawn.position.x + 3*spawn.position.z) ) % (miniCanopy.Length) ];
		Transform instance = Instantiate(tobeInst,  spawn.position, Quaternion.identity) as Transform;
		instance.parent = transform;
		yield return null;
		
		instance.Rotate(0, Mathf.Sin(2*pos.x + instance.position.y - pos.z)*360, 0);
		instance.Rotate(Mathf.Sin(-pos.x - 13*instance.position.y + pos.z)*20, 0, 0);
		instance.localScale *= scaleMultiplier;

		nbBranches -- ;
		yield return null;
		
		foreach (Transform mincano in miniCanopy) {
			Destroy(mincano.gameObject);
		}
	}


}
