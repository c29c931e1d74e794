/*
 * Spawning helpers: each method instantiates one prefab at a given position, and spawnTrail also
 * gives the whole position list to the footsteps instance.
 */
using UnityEngine;

public class generateWorld : MonoBehaviour
{

	public Transform forestPrefab;
	public Transform footstepsPrefab;

	
	public Transform corpse;

	public void spawnForest(Vector3 position)
	{
		Instantiate(forestPrefab, position, Quaternion.identity);
	}
	
	public void spawnTrail(System.Collections.Generic.List<Vector3> positions)
	{
		// The trail starts at the first position, so an empty list throws here.
		Transform footsteps = Instantiate(footstepsPrefab, positions[0], Quaternion.identity) as Transform;
		footsteps.GetComponent<generateFootsteps>().positions = positions;
	}
	
	public void spawnCorpse(Vector3 position)
	{
		Instantiate(corpse, position, Quaternion.identity);
	}
}
