/*
 * Offsets the shared mesh's vertices along local z by Perlin noise sampled from their x and y,
 * then refreshes normals, bounds and the collider, and reloads the level. The static flag stays
 * set across the reload, so the second pass skips the work.
 */
using UnityEngine;

public class displaceVertices : MonoBehaviour {

	Mesh mesh;
	Vector3[] vertices;
	Vector3[] verticesCopy;
	public float magnitudeWaves = 10f;
	public float altitudeWaves = 1f;

	private static bool isDone = false; //will remain true for the second pass   
	void Start () {
		if (!isDone) {
			mesh = GetComponent<MeshFilter>().sharedMesh;
			vertices = mesh.vertices;
			verticesCopy = mesh.vertices;
			
			for (int i = 0; i < verticesCopy.Length; i++) {
				// Example: with magnitudeWaves 10, a vertex at x 25 samples noise at 2.5.
				vertices[i] = verticesCopy[i] + Vector3.forward*altitudeWaves*Mathf.PerlinNoise(verticesCopy[i].x/magnitudeWaves,verticesCopy[i].y/magnitudeWaves);
			}
			
			mesh.vertices = vertices;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			
			GetComponent<MeshCollider>().sharedMesh = mesh;
			gameObject.layer = 11; // floor
			isDone = true;
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
}
