/*
 * burst shows the renderer, advances the material's _PROGRESSIONTIME through one 2π cycle over
 * duration, restores the start value, then drops the object 3 world units.
 */
using UnityEngine;
using System.Collections;

public class hideGrassRound : MonoBehaviour 
{

	private MeshRenderer rend;
	public float duration = 1.5f;
	
	public void burst()
	{
		rend = GetComponent<MeshRenderer>();
		rend.enabled = true;
		StartCoroutine("hide");
	}
	
	IEnumerator hide()
	{
		float baseProg = rend.material.GetFloat("_PROGRESSIONTIME");
		// Resets to the parent's origin, which undoes the drop from any earlier burst.
		transform.localPosition = Vector3.zero;
		float temp = Time.time;
		while (Time.time - temp < duration)
		{
			rend.material.SetFloat("_PROGRESSIONTIME", baseProg + 2*Mathf.PI*(Time.time-temp)/duration);
			yield return null;
		}
		rend.material.SetFloat("_PROGRESSIONTIME", baseProg);
		transform.Translate(-Vector3.up*3, Space.World);
	}
	
}
