/*
 * Grows a fixed tree when the object starts: up to three copies of the treeBranch template stacked
 * at each "nextBranchSpawnPoint", then one treeRoot at the first branch's "rootSpawnPoint". Each
 * piece is turned by position-based angles and, unless instantGrowth is set, scaled from zero to
 * its full size along growCurve, one piece after another. The templates are destroyed at the end,
 * after all copies exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class createTree_scale : MonoBehaviour {

	public float timeGrowSection = 0.5f;
	public Transform treeBranch, treeRoot;
	public AnimationCurve growCurve;
	public bool instantGrowth;

	void Start () {
		StartCoroutine("createNewTree");
	}
	
	void Update () {
	
	}

	IEnumerator createNewTree() {
		// branches
		Vector3 pos = transform.position; // for the rotation
		Transform instance = Instantiate(treeBranch, transform.position, Quaternion.identity) as Transform;
		// Each level mixes the position differently, so stacked pieces face different ways while a
		// given spot always looks the same.
		instance.Rotate(0, Mathf.Sin(pos.x-pos.y-pos.z)*360, 0);
		instance.Rotate(Mathf.Sin(pos.x+pos.y+pos.z)*30, 0, 0);
		instance.parent = transform;
		

		if (!instantGrowth) {
			Vector3 tempScale = instance.localScale;
			instance.localScale = Vector3.zero;
			float temp = Time.time;
			while (Time.time - temp < timeGrowSection) {
				instance.localScale = growCurve.Evaluate((Time.time-temp)/timeGrowSection)*tempScale;
				yield return null;
			}
			instance.localScale = tempScale;
		}

		if (instance.Find("nextBranchSpawnPoint") ) {
			// Placed with identity rotation, so the spawn point's orientation is ignored and only
			// the angles below apply.
			Transform instance2 = Instantiate(treeBranch, instance.Find("nextBranchSpawnPoint").position, Quaternion.identity) as Transform;
			instance2.Rotate(0, Mathf.Sin(2*pos.x+pos.y-pos.z)*360, 0);
			instance2.Rotate(Mathf.Sin(-pos.x-pos.y+pos.z)*30, 0, 0);
			instance2.parent = transform;
			
			if (!instantGrowth) {
				Vector3 tempScale = instance2.localScale;
				instance2.localScale = Vector3.zero;
				float temp = Time.time;
				while (Time.time - temp < timeGrowSection) {
					instance2.localScale = growCurve.Evaluate((Time.time-temp)/timeGrowSection)*tempScale;
					yield return null;
				}
				instance2.localScale = tempScale;
			}

			if (instance2.Find("nextBranchSpawnPoint") ) {
				Transform instance3 = Instantiate(treeBranch, instance2.Find("nextBranchSpawnPoint").position, Quaternion.identity) as Transform;
				instance3.Rotate(0, Mathf.Sin(pos.x+2*pos.y-pos.z)*360, 0);
				instance3.Rotate(Mathf.Sin(-pos.x+pos.y-pos.z)*30, 0, 0);
				instance3.parent = transform;
				
				if (!instantGrowth) {
					Vector3 tempScale = instance3.localScale;
					instance3.localScale = Vector3.zero;
					float temp = Time.time;
					while (Time.time - temp < timeGrowSection) {
						instance3.localScale = growCurve.Evaluate((Time.time-temp)/timeGrowSection)*tempScale;
						yield return null;
					}
					instance3.localScale = tempScale;
				}
			}

		}

		// root
		if (instance.Find("rootSpawnPoint") ) {
			Transform root = Instantiate(treeRoot, instance.Find("rootSpawnPoint").position, Quaternion.identity) as Transform;
			root.Rotate(0, Mathf.Sin(2*pos.x+pos.y-pos.z)*360, 0);

			RaycastHit hit;
			// Aims the root's "endBone" at a surface 1 unit ahead, or else at ground up to 2 units
			// below a point 1 unit ahead; with no hit the bone keeps its pose. This runs before
			// the root is shrunk for growing.
			if (Physics.Raycast(root.position, root.forward, out hit, 1)) {
				root.Find("endBone").position = hit.point;
			} else if (Physics.Raycast(root.position + root.forward, -Vector3.up, out hit, 2)) {
				root.Find("endBone").position = hit.point;
			}
			root.parent = transform;
			
			if (!instantGrowth) {
				Vector3 tempScale = root.localScale;
				root.localScale = Vector3.zero;
				float temp = Time.time;
				while (Time.time - temp < timeGrowSection) {
					root.localScale = growCurve.Evaluate((Time.time-temp)/timeGrowSection)*tempScale;
					yield return null;
				}
				root.localScale = tempScale;
			}
		}


		// Instantiate made copies, so removing the templates leaves the grown pieces in place.
		Destroy(treeBranch.gameObject);
		Destroy(treeRoot.gameObject);
		yield return null;
	}







}
