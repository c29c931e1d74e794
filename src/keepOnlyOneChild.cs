/*
 * Picks one child from the object's world position and destroys the others at start.
 */
using UnityEngine;

public class keepOnlyOneChild : MonoBehaviour {

	public bool active = true;
	public Vector3 positionAffect = new Vector3(3, 0, 7);

	// Use this for initialization
	void Start () {
		if(active && transform.childCount > 0){
		// E.g. at (1,0,2) with default weights: 1*3+2*7=17, and 17 % 3 children keeps index 2.
		int keptIndex = Mathf.FloorToInt(Mathf.Abs(transform.position.z * positionAffect.z + transform.position.x * positionAffect.x + transform.position.y * positionAffect.y)) %  transform.childCount;

			for (int i = 0; i < transform.childCount; i++) {
				if (i != keptIndex)
					Destroy (transform.GetChild (i).gameObject);
			}
		}
	
	}

}
