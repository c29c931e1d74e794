/*
 * Builds a new tree through createTree as soon as the object starts.
 */
using UnityEngine;

public class addTreeOnInstantiate : MonoBehaviour {

	void Start () {
		GetComponent<createTree>().createNewTreeFct();
	}
	
}
