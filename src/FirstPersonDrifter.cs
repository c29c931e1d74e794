/*
 * Walks the player. While a mouse button is held (or autoWalk is set), moves the character controller
 * along the flattened line to target, so the step follows how far ahead targetMovementDirection put
 * the target. The speed is scaled by squeezeMultiplier, cameraSpeedMultiplier and the
 * terrainSpeedAffect of the collider underfoot, which also tells the music whether the player is in
 * a forest. Gravity pulls the controller down onto the ground. Frozen until unFreeze.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FirstPersonDrifter : MonoBehaviour {

	public static bool autoWalk;

	public bool freeze = true;
	public float speed = 3f;
	public Transform target;

	public float squeezeMultiplier = 1f;
	public float cameraSpeedMultiplier = 1f;

	private CharacterController controller;
	private rotateTowards rotScript;
	private musicManager musicScript;
	private float fallSpeed;
	private RaycastHit hit;

	void Start () {
		controller = GetComponent<CharacterController>();
		rotScript = FindObjectOfType<rotateTowards>();
		musicScript = FindObjectOfType<musicManager>();
	}

	void Update () {
		if(freeze || !controller.enabled){
			return;
		}

		float groundMultiplier = 1f;
		bool inForest = false;
		if(Physics.Raycast(transform.position, -Vector3.up, out hit)){
			terrainSpeedAffect affect = hit.collider.GetComponent<terrainSpeedAffect>();
			if(affect){
				groundMultiplier = affect.multiplier;
				inForest = true;
			}
		}
		musicScript.isInForest = inForest;

		Vector3 move = Vector3.zero;
		if(Input.GetMouseButton(0) || Input.GetMouseButton(1) || autoWalk){
			Vector3 direction = target.position - transform.position;
			direction.y = 0f;
			rotScript.direction = direction;
			move = direction * speed * squeezeMultiplier * cameraSpeedMultiplier * groundMultiplier;
		}

		if(controller.isGrounded){
			fallSpeed = 0f;
		}else{
			fallSpeed -= Physics.gravity.y * Time.deltaTime;
		}
		move.y = -fallSpeed;

		controller.Move(move * Time.deltaTime);
	}
}
