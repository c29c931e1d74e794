/*
 * Each frame, writes the animControl object's position, lifted 1 unit, into this particle
 * material's _playerPos.
 */
using UnityEngine;

public class trackPlayerPos : MonoBehaviour {

	private Transform player;
	private ParticleSystemRenderer renderer;

	void Start () {
		player = FindObjectOfType<animControl>().transform;
		renderer = GetComponent<ParticleSystemRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.SetVector("_playerPos", player.position+Vector3.up*1f); 
	}
}
