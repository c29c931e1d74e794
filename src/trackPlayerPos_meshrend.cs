/*
 * Each frame, writes the walkAnim object's position, lifted 1 unit, into this mesh's _playerPos.
 */
using UnityEngine;

public class trackPlayerPos_meshrend : MonoBehaviour {

	private Transform player;
	private MeshRenderer renderer;

	void Start () {
		player = FindObjectOfType<walkAnim>().transform;
		renderer = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		renderer.material.SetVector("_playerPos", player.position+Vector3.up*1f); 
	}
}
