/*
 * Each frame, places a target point in front of or behind the character along this transform's
 * facing, so the mouse buttons decide the direction of travel. The distance shrinks when a big
 * obstacle is close ahead.
 */
using UnityEngine;

public class targetMovementDirection : MonoBehaviour {

	public Transform target;
	private Vector3 offset;
	public float defaultDistance = 1f;
	private float amplitude = 1f;
	private Transform character;
	private RaycastHit hit;
	void Start () {
		character = FindObjectOfType<animControl>().transform;
	}
	
	// Update is called once per frame
	void Update () {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		// Checks only the flattened forward direction, at most defaultDistance ahead of the
		// character.
		if(Physics.Raycast(character.position, new Vector3(transform.forward.x, 0f, transform.forward.z), out hit, defaultDistance)){
			if(hit.collider.tag == "bigObstacle"){
				// The point stays 0.2 short of the obstacle, never below 0: with a hit at 0.7 the
				// amplitude is 0.5.
				amplitude = Mathf.Max(0f, Vector3.Distance(character.position, hit.point) - .2f);
			}else{
				amplitude = defaultDistance;
			}
		}else{
			amplitude = defaultDistance;
		}
		
		if(Input.GetMouseButton(0)){
			if(!Input.GetMouseButton(1)){
				target.position = character.position + transform.forward * amplitude;
				 
				offset = target.position - character.position;
			}else{
				// With both buttons held, the last offset is kept, so the target stays at the same
				// place relative to the character.
				target.position = character.position + offset;
			}
		}else{
			// With no button held, the target isn't moved at all.
			if(Input.GetMouseButton(1)){
				target.position =  character.position - transform.forward * amplitude;
				offset = target.position - character.position;
			}
		}
	}
}
