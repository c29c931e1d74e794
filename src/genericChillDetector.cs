/*
 * Toggles isHidden from how long the player has been idle while within distanceTrigger of this
 * object.
 */
using UnityEngine;

public class genericChillDetector : MonoBehaviour 
{
	
	public float distanceTrigger = 3;
	public float timerBeforeShowUp = 15;
	
	public bool isHidden = true;
	
	// Use this for initialization
	void Start () 
	{
		// Gives each instance a threshold within ±15%, so 15 becomes 12.75 to 17.25 seconds.
		timerBeforeShowUp*= Random.Range(0.85f, 1.15f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// Outside the trigger distance, isHidden keeps its last value.
		if (Vector3.Distance(trackPlayerPos_centralized.pos ,transform.position) < distanceTrigger)
		{
			if (isHidden)
			{
				if (trackPlayerPos_centralized.timeIdle >= timerBeforeShowUp && trackPlayerPos_centralized.hasMovedABit)
					isHidden = false;
			}
			else
			{
				if (trackPlayerPos_centralized.timeIdle < timerBeforeShowUp)
					isHidden = true;
			}
		}
		
	}
}
