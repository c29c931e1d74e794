/*
 * Moves the object by a random offset of up to 600 units on its local x and z, then places it two
 * units above the ground below.
 */
using UnityEngine;

public class desertWormSpawn : MonoBehaviour {
	
	private RaycastHit hit;
	
	void Start () {

		Vector3 randDirection = Random.insideUnitSphere * 600;
		transform.Translate(randDirection.x, 0, randDirection.y); // in a disc

		if(Physics.Raycast(transform.position, -Vector3.up, out hit))
		{
			transform.position = hit.point + Vector3.up*2;
		}
		
	}
}
