/*
 * Turns the mesh renderers of direct children off beyond distance from the player, or from the
 * camera while flying, and back on within it. waitAndGetKids collects those renderers over several
 * seconds, and until ready is set, Update only tracks the position.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class hideWhenFarAway : MonoBehaviour 
{
	public float distance = 40;
	
	bool hidden;
	
	Transform flyCamTr;
	
	bool flyin;
	Vector3 playerpos;
	
	bool ready;
	
	List<MeshRenderer> rends = new List<MeshRenderer>();
	
	
	void Start()
	{
		StartCoroutine("waitAndGetKids"); 
		
	}
	
	/// <summary>
	/// flyin changes only through this call.
	/// </summary>
	public void changetarget()
	{
		if (!flyCam.active)
			flyin = false;
		else
			flyin = true;
	}
	
	void Update()
	{
		if (flyin)
		{
			playerpos = flyCamTr.position;
		}
		else
		{
			playerpos = trackPlayerPos_centralized.pos;
		}
		if (ready)
		{
			if (!hidden)
			{
				if (Vector3.Distance(transform.position, (playerpos)) > distance)
				{
					hidden = true;
					foreach (MeshRenderer rendy in rends)
					{
						rendy.enabled = false;
					}
				}
			}
			else if (Vector3.Distance(transform.position,(playerpos)) < distance)
			{
				hidden = false;
				foreach (MeshRenderer rendo in rends)
				{
					rendo.enabled = true;
				}
			}
		}
		
	}
	
	IEnumerator waitAndGetKids()
	{
		yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		// Needs an object named Camera Trailer.
		flyCamTr = GameObject.Find("Camera Trailer").transform;
		yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
		playerpos = trackPlayerPos_centralized.pos;
		// Together with the random waits, collection begins 5.2 to 6 seconds after Start.
		yield return new WaitForSeconds(5);
		// Only direct children with a MeshRenderer are collected, one child per frame.
		for (int i= transform.childCount-1; i >= 0; i--)
		{
			if (transform.GetChild(i).GetComponent<MeshRenderer>())
				rends.Add(transform.GetChild(i).GetComponent<MeshRenderer>());
			yield return null;
		}
		ready = true;
	}
}
