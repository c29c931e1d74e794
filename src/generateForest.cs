/*
 * Populates a circle around this object with scenery through a fixed chain of coroutines: trees,
 * tall things, sticks, bushes, then floating objects. Each coroutine decrements its count and
 * picks an offset from sine functions of this object's position and the remaining count, so the
 * same position always gives the same layout apart from the random floating heights. It raycasts
 * down for a collider tagged "terrain", instantiates one template as a child, and restarts itself
 * until the count runs out. The last run of a stage destroys that stage's template object and,
 * except for the floating stage, starts the next one.
 */
using UnityEngine;
using System.Collections;

public class generateForest : MonoBehaviour
{
	/// <summary>
	/// Scales every offset; an offset's horizontal length is at most the stage factor (0.6 to 1.0)
	/// times this radius, because the sine term stays within ±1.
	/// </summary>
	public float forestRadius = 9;
	public bool instantGrowth;
	public Transform tree;
	public Transform tallThing;
	public Transform stick;
	public Transform bush;
	public Transform floating;
	
	/// <summary>
	/// Counts are decremented before use, so 2 trees run with indices 1 and 0; a count of 0 still
	/// runs once, goes to -1 and stops.
	/// </summary>
	public int nbTrees =2;
	public int nbTallThings = 4;
	public int nbSticks= 5;
	public int nbBushes = 7;
	public int nbFloating = 4;
	
	void Start()
	{
		StartCoroutine("makeForest");
	}
	
	IEnumerator makeForest()
	{
		// Delays the first tree's raycast by one frame after Start.
		yield return null;
		nbTrees--;
		
		// Example at the world origin with nbTrees now 1: length 9·0.6·sin(1) ≈ 4.54, rotated by
		// sin(1)·180 ≈ 151.5 degrees about the up axis.
		Vector3 spawnPos = Vector3.right*forestRadius*0.6f*Mathf.Sin(transform.position.x-transform.position.z + nbTrees);
		spawnPos= (Quaternion.AngleAxis(Mathf.Sin(transform.position.x+transform.position.z +nbTrees)*180, Vector3.up))*spawnPos;
		
		// With the 7-unit ray below, terrain from 5 units above down to 2 units below this
		// object's height can be found.
		spawnPos += Vector3.up*5;
		
		int trial = 5;
		
		Vector3 actualPos = transform.position;
		RaycastHit hit;
		// The loop ends when the ray hits nothing, which places no tree, or when trial reaches 0.
		// A successful spawn sets trial to 0 to leave the loop, and each non-terrain hit uses up
		// one of 5 retries.
		while (Physics.Raycast(transform.position+spawnPos, - Vector3.up, out hit,7) && trial> 0)
		{
			if (hit.collider.tag =="terrain")
			{
				trial = 0;
				actualPos = hit.point;	
				Transform treeInstance = Instantiate(tree, actualPos, Quaternion.identity) as Transform;
				treeInstance.parent = transform;
				treeInstance.GetComponent<createTree>().createNewTreeFct();
			}
			else
			{
				trial -= 1;
				// Adding trial to the sine arguments gives each retry a different offset; the
				// retry formulas differ from the first pick.
				spawnPos = Vector3.right*forestRadius*0.6f*Mathf.Sin( 0.5f*transform.position.x-transform.position.z + 11+nbTrees + trial);
				spawnPos= (Quaternion.AngleAxis(Mathf.Sin(transform.position.x+transform.position.z*0.6f +nbTrees + trial)*180, Vector3.up))*spawnPos + Vector3.up*5;
			}
			if (instantGrowth)
				yield return null;
		}
		
		yield return null;
		
		// StartCoroutine by name launches a fresh run of this coroutine, and the current run then
		// ends.
		if (nbTrees>0)
		{
			StartCoroutine("makeForest");
		}
		else
		{
			// The 3 second pause before tall things happens only when instantGrowth is false.
			if (!instantGrowth)
				yield return new WaitForSeconds(3f);
			
			
			// Runs only after the last tree, so every earlier run could still instantiate the
			// template.
			Destroy(tree.gameObject);
			StartCoroutine("makeTallThings");
		}
		
		
	}
	
	IEnumerator makeTallThings()
	{
		nbTallThings--;
		
		
		Vector3 spawnPos = Vector3.right*forestRadius*0.7f*Mathf.Sin(0.8f*transform.position.x+7*transform.position.z + transform.position.y + nbTallThings*1.2f);
		spawnPos= (Quaternion.AngleAxis(Mathf.Sin(8*transform.position.z+ transform.position.y +nbTallThings*4)*180, Vector3.up))*spawnPos;
		
		
		int trial = 5;
		
		Vector3 actualPos = transform.position;
		
		// The capsule used for the clearance test is taken from the template's first child
		// CapsuleCollider.
		CapsuleCollider tempCol = tallThing.GetComponentInChildren<CapsuleCollider>();
		RaycastHit hit;
		// The first pick casts from 3 units up with a 15-unit reach, down to 12 below; retries add
		// 8 to spawnPos, so the origin is 11 up and the reach ends 4 below.
		while (Physics.Raycast(transform.position+spawnPos+Vector3.up*3, - Vector3.up, out hit,15) && trial>  0)
		{
			if (hit.collider.tag =="terrain")
			{
				// Spawns only if a capsule of the template's radius, spanning from 0.5 above the
				// hit point to 0.5 plus the template's height, overlaps nothing.
				if( !Physics.CheckCapsule(hit.point+0.5f*Vector3.up, (hit.point+(0.5f+tempCol.height)*Vector3.up), tempCol.radius))
				{
					// then spawn
					
					trial = 0;
					actualPos = hit.point;	
					Transform tallInstance = Instantiate(tallThing, actualPos, Quaternion.identity) as Transform;
					tallInstance.parent = transform;
					tallInstance.GetComponent<growSticks>().initialize();
				}
				else
				{
					trial -= 1;
					spawnPos = Vector3.right*forestRadius*0.7f*Mathf.Sin( 0.8f*transform.position.x+7*transform.position.z + transform.position.y + nbTallThings*1.2f + 2*trial);
					spawnPos= (Quaternion.AngleAxis(Mathf.Sin(8*transform.position.z+ transform.position.y +nbTallThings*4 + trial*0.5f)*180, Vector3.up))*spawnPos + Vector3.up*8;		
				}
			}
			else
			{
				trial -= 1;
				spawnPos = Vector3.right*forestRadius*0.7f*Mathf.Sin( 0.8f*transform.position.x+7*transform.position.z + transform.position.y + nbTallThings*1.2f + 2*trial);
				spawnPos= (Quaternion.AngleAxis(Mathf.Sin(8*transform.position.z+ transform.position.y +nbTallThings*4 + trial*0.5f)*180, Vector3.up))*spawnPos + Vector3.up*8;
			}
			if (instantGrowth)
				yield return null;
			
		}
		
		yield return null;
		
		if (nbTallThings>0)
		{
			StartCoroutine("makeTallThings");
		}
		else
		{
			if (!instantGrowth)
				yield return null;
			
			Destroy(tallThing.gameObject);
			StartCoroutine("makeSticks");
		}
		
	}
	
	IEnumerator makeSticks()
	{
		nbSticks--;
		
		
		Vector3 spawnPos = Vector3.right*forestRadius*0.7f*Mathf.Sin(4*transform.position.x- transform.position.y + nbSticks*2);
		spawnPos= (Quaternion.AngleAxis(Mathf.Sin(-transform.position.x- transform.position.y +nbSticks*3)*180, Vector3.up))*spawnPos;
		
		
		// Sticks get 8 attempts instead of 5.
		int trial = 8;
		
		Vector3 actualPos = transform.position;
		
		// The radius comes from the stick template's child SphereCollider and drives the clearance
		// test below.
		float tempFloat = stick.GetComponentInChildren<SphereCollider>().radius;
		RaycastHit hit;
		// The direction is scaled but no maximum distance is given, so the ray reaches any
		// collider below the origin, which sits 0.8 units above the offset point.
		while (Physics.Raycast(transform.position+spawnPos + Vector3.up*0.8f, - 10*Vector3.up, out hit) && trial > 0)
		{
			if (hit.collider.tag =="terrain")
			{
				// The test sphere rests 0.1 above the hit point; any overlap sends the loop to the
				// next retry.
				if( !Physics.CheckSphere( (hit.point + Vector3.up*(tempFloat+0.1f)), tempFloat))
				{
					//then spawn
					
					
					trial = 0;
					actualPos = hit.point;	
					Transform stickInstance = Instantiate(stick, actualPos, Quaternion.identity) as Transform;
					stickInstance.parent = transform;
					stickInstance.GetComponent<growSticks>().initialize();
				}
				else
				{
					trial -= 1;
					spawnPos = Vector3.right*forestRadius*0.6f*Mathf.Sin( 0.7f*transform.position.x+transform.position.z+ 3 + nbSticks + trial);
					spawnPos= (Quaternion.AngleAxis(Mathf.Sin(-transform.position.x+transform.position.z*2.2f +nbSticks*3 + trial)*180, Vector3.up))*spawnPos;		
				}
				if (instantGrowth)
					yield return null;
			}
			else
			{
				trial -= 1;
				spawnPos = Vector3.right*forestRadius*0.6f*Mathf.Sin( 0.7f*transform.position.x+transform.position.z+ 3 + nbSticks + trial);
				spawnPos= (Quaternion.AngleAxis(Mathf.Sin(-transform.position.x+transform.position.z*2.2f +nbSticks*3 + trial)*180, Vector3.up))*spawnPos;
			}
			if (instantGrowth)
				yield return null;
		}
		
		yield return null;
		
		if (nbSticks>0)
		{
			StartCoroutine("makeSticks");
		}
		else
		{
			if (!instantGrowth)
				yield return null;
			
			// makeBushes starts before the stick template is destroyed; it uses only the bush
			// template.
			StartCoroutine("makeBushes");
			Destroy(stick.gameObject);
		}
		
	}
	
	/// <summary>
	/// Makes a single attempt per bush with no retries; a miss or non-terrain hit still uses up one
	/// from the count.
	/// </summary>
	IEnumerator makeBushes()
	{
		nbBushes--;
		
		// Bushes spread furthest among the ground stages, up to 0.85 of the radius, and the ray
		// starts only 1 unit up.
		Vector3 spawnPos = Vector3.right*forestRadius*0.85f*Mathf.Sin(0.7f*transform.position.x+transform.position.z + nbBushes*3);
		spawnPos= (Quaternion.AngleAxis(Mathf.Sin(transform.position.x+transform.position.z -nbBushes +5)*180, Vector3.up))*spawnPos + Vector3.up*1;
		
		RaycastHit hit;
		if (Physics.Raycast(transform.position+spawnPos, - Vector3.up, out hit,7) && hit.collider.tag =="terrain")
		{
			Transform bushInstance = Instantiate(bush, hit.point, Quaternion.identity) as Transform;
			bushInstance.parent = transform;
			bushInstance.GetComponentInChildren<keepOnlyOneChild>().active = true;
		}
		
		yield return null;
		
		if (nbBushes>0)
		{
			StartCoroutine("makeBushes");
		}
		else
		{
			if (!instantGrowth)
				yield return null;
			
			
			Destroy(bush.gameObject);
			StartCoroutine("makeFloating");
		}
	}
	
	/// <summary>
	/// Floating objects are placed in the air with no ground raycast, after up to 5 relocations
	/// away from overlaps.
	/// </summary>
	IEnumerator makeFloating()
	{
		
		nbFloating--;
		
		Vector3 spawnPos = Vector3.right*forestRadius*Mathf.Sin(-0.6f*transform.position.x+0.5f*transform.position.z + nbFloating*2);
		// The height is random between 0.5 and 2 units, so this stage is the only one that varies
		// between runs at the same position.
		spawnPos= (Quaternion.AngleAxis(Mathf.Sin(transform.position.x+transform.position.z -nbFloating+5)*180, Vector3.up))*spawnPos + Vector3.up*Random.Range(0.5f,2);
		
		int trial = 5;
		
		float radius = floating.GetComponentInChildren<SphereCollider>().radius;
		
		// Disables the collider on the template's child sphere before the overlap test.
		floating.GetComponentInChildren<SphereCollider>().enabled = false;
		
		// If all 5 retries still overlap, the object is placed at the last offset anyway.
		while  (Physics.CheckSphere(transform.position+spawnPos, radius) && trial > 0)
		{
			trial -= 1;
			// Retries shrink the spread to 0.6 of the radius, down from the full radius of the
			// first pick.
			spawnPos = Vector3.right*forestRadius*0.6f*Mathf.Sin( 0.5f*transform.position.x-transform.position.z + 11+nbFloating + trial);
			spawnPos= (Quaternion.AngleAxis(Mathf.Sin(transform.position.x+transform.position.z*0.6f +nbFloating + trial)*180, Vector3.up))*spawnPos + Vector3.up*Random.Range(0.5f,2);
		}
		
		Transform floatInstance = Instantiate(floating, transform.position+spawnPos, Quaternion.identity) as Transform;
		floatInstance.parent = transform;
		
		yield return null;
		
		if (nbFloating>0)
		{
			StartCoroutine("makeFloating");
		}
		else
		{
			if (!instantGrowth)
				yield return null;
			
			Destroy(floating.gameObject);
		}
		
	}
	
}
