/*
 * Switches child particle renderers between two sets by distance from the player, or from the fly
 * camera while flying. Within distance, non-LOD renderers show and LOD-tagged ones hide; beyond
 * it, the reverse. Renderers tagged doNotActivateRenderer are never changed. init sets the first
 * state a frame after Start, and after that Update acts only when the distance crosses the
 * threshold.
 */
using UnityEngine;
using System.Collections;

public class hideChildParticlesIfPlayerAway : MonoBehaviour 
{
	public float distance = 30;
	
	bool hidden;
	
	Transform flyCamTr;
	
	bool flyin;
	Vector3 playerpos;
	
	/// <summary>
	/// flyin changes only through this call, so it must be called whenever flyCam.active changes.
	/// </summary>
	public void changetarget()
	{
		if (!flyCam.active)
			flyin = false;
		else
			flyin = true;
	}

	void Start()
	{
		StartCoroutine("init");
	}
	
	IEnumerator init()
	{
		yield return null;
		ParticleSystemRenderer[] rends = GetComponentsInChildren<ParticleSystemRenderer>();
		// Finds the fly camera object once and reuses its transform every frame while flying.
		flyCamTr = FindObjectOfType<flyCam>().transform;
		playerpos = trackPlayerPos_centralized.pos;
		if (Vector3.Distance(transform.position, playerpos) > distance)
		{
			hidden = true;
			foreach (ParticleSystemRenderer rend in rends)
			{
				if (rend.tag != "doNotActivateRenderer")
				{
					if (rend.tag != "LOD")
						rend.enabled = false;
					else
						rend.enabled = true;
				}
			}
		}
		else
		{
			hidden = false;
			foreach (ParticleSystemRenderer rend in rends)
			{
				if (rend.tag != "doNotActivateRenderer")
				{
					if (rend.tag != "LOD")
						rend.enabled = true;
					else
						rend.enabled = false;
				}
			}
		}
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
		if (!hidden)
		{
			// At exactly the threshold distance neither comparison passes, so the state stays as
			// it is.
			if (Vector3.Distance(transform.position, playerpos) >distance)
			{
				hidden = true;
				// Renderers are fetched again on each switch, so children added later are
				// included.
				ParticleSystemRenderer[] rends = GetComponentsInChildren<ParticleSystemRenderer>();
				foreach (ParticleSystemRenderer rend in rends)
				{
					if (rend.tag != "doNotActivateRenderer")
					{
						if (rend.tag != "LOD")
							rend.enabled = false;
						else
							rend.enabled = true;
					}
				}
			}
			
		}
		else if (Vector3.Distance(transform.position, playerpos) < distance)
		{
			hidden = false;
			foreach (ParticleSystemRenderer rend in GetComponentsInChildren<ParticleSystemRenderer>())
			{
				if (rend.tag != "doNotActivateRenderer")
				{
					if (rend.tag != "LOD")
						rend.enabled = true;
					else
						rend.enabled = false;
				}
			}
		}
	}
}
