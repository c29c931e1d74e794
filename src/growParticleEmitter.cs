/*
 * Scales the object uniformly from zero up to its starting x scale over timeGrow seconds,
 * beginning at Start.
 */
using UnityEngine;
using System.Collections;

public class growParticleEmitter : MonoBehaviour
{

	public float timeGrow;
	private float iniSize;
	
	private ParticleSystem partic;
	
	void Start()
	{
		partic = GetComponent<ParticleSystem>();
		// Only the x scale is kept, so a non-uniform start scale ends uniform.
		iniSize = transform.localScale.x;
		StartCoroutine("growww");
	}
	
	IEnumerator growww()
	{
		float temp = Time.time;
		while (Time.time - temp < timeGrow)
		{
			transform.localScale = iniSize* Vector3.one*((Time.time-temp)/timeGrow);	
			yield return null;
		}
		// With timeGrow 0 the loop is skipped and the object starts at full size.
		transform.localScale = iniSize* Vector3.one;
	}
	
}
