/*
 * Animates the material's _growth value between 0 and 3 over timeGrowth seconds, shaped by curv;
 * shrink plays the curve backwards from its end.
 */
using UnityEngine;
using System.Collections;

public class growParasite : MonoBehaviour 
{
	

	private MeshRenderer rend;
	public AnimationCurve curv;
	public float timeGrowth = 2;
	
	
	void Start () 
	{
		rend = GetComponent<MeshRenderer>();
		// rend is assigned only here, so grow and shrink need Start to have run first.
		rend.material.SetFloat("_growth",0);
	}
	
	public void grow()
	{
		StartCoroutine("growCoroutine");
	}
	public void shrink()
	{
		StartCoroutine("shrinkCoroutine");
	}
	
	IEnumerator growCoroutine()
	{
		float temp = Time.time;
		while (Time.time - temp < timeGrowth)
		{
			rend.material.SetFloat("_growth", 3*curv.Evaluate((Time.time-temp)/timeGrowth));
			yield return null;
		}
		// The loop ends before the normalised time reaches 1, so this sets the exact final 3;
		// shrink likewise ends on 0.
		rend.material.SetFloat("_growth", 3);
		
	}
	
	IEnumerator shrinkCoroutine()
	{
		float temp = Time.time;
		while (Time.time - temp < timeGrowth)
		{
			rend.material.SetFloat("_growth", 3*curv.Evaluate(1-(Time.time-temp)/timeGrowth));
			yield return null;
		}
		rend.material.SetFloat("_growth", 0);
	}
}
