/*
 * isColliding is set during any trigger contact and cleared on any trigger exit, whatever collider
 * is involved.
 */
using UnityEngine;

public class handDetector : MonoBehaviour
{


	
	
	public bool isColliding;
	
	
	RaycastHit hit;

	void OnTriggerStay()
	{
		isColliding = true;
	}
	
	void OnTriggerExit()
	{
		isColliding = false;
	}
}
