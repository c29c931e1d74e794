/*
 * Makes every direct child grow from zero to its original scale along gcurve, with each child
 * starting 0.2 seconds after the one before it.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class growChildrenOverTime : MonoBehaviour 
{
	public AnimationCurve gcurve;
	
	List<Transform> children = new List<Transform>();
	List<Vector3> iniScales = new List<Vector3>();
	public float timeGrowth = 1.7f;
	// Use this for initialization
	
	void Start () 
	{
		StartCoroutine("grow");
	}
	
	IEnumerator grow()
	{
		// Keeps the object 15 units lower while renderers are hidden and scales are captured; it
		// moves back up once every child has been set to zero scale.
		transform.Translate(-15*Vector3.up);
		yield return null;
		yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		for (int i = 0; i < transform.childCount; i ++)
		{
			children.Add(transform.GetChild(i));
		}
		for (int i = 0; i < children.Count; i ++)
		{
			if (children[i].GetComponent<MeshRenderer>())
				children[i].GetComponent<MeshRenderer>().enabled = false;
		}
		yield return null;
		for (int i =0; i <children.Count; i ++)
		{
			iniScales.Add(children[i].localScale);
			children[i].localScale = Vector3.zero;
			if (children[i].GetComponent<MeshRenderer>())
				children[i].GetComponent<MeshRenderer>().enabled = true;
		}
		
		transform.Translate(15*Vector3.up);
		
		float temp = Time.time;
		// Runs until the last child, which starts 0.2·(count−1) seconds late, has had its full
		// timeGrowth. For example, 3 children with 1.7 s take 2.3 s in all.
		while (Time.time - (temp + 0.2f*children.Count) < timeGrowth)
		{
			for (int i =0; i <children.Count; i ++)
			{
				// Clamp01 holds children that have not started at curve value 0 and finished ones
				// at 1.
				children[i].localScale = iniScales[i] * gcurve.Evaluate(Mathf.Clamp01((Time.time - (temp + 0.2f*i) ) /timeGrowth));
			}
			yield return null;
		}
		// Sets exact original scales, since the last loop frame ends before every child reaches
		// the curve's end.
		for (int i=0; i < children.Count; i ++)
		{
			children[i].localScale = iniScales[i];
		}
	}
}
