/*
 * After a 3 second delay, raises the rigidbody's drag toward 100 and its angular drag toward 50
 * linearly over 2 seconds.
 */
using UnityEngine;
using System.Collections;

public class helmetSlowDown : MonoBehaviour 
{

	public void SlowDown () 
	{
		StartCoroutine("sloww");
	}
	
	IEnumerator sloww()
	{
		yield return new WaitForSeconds(3);
		Rigidbody rbod = GetComponent<Rigidbody>();
		float temp = Time.time;
		float iniDrag = rbod.drag;
		float iniAng = rbod.angularDrag;
		// The loop exits before the factor reaches 1, so the final values stay slightly below 100
		// and 50.
		while (Time.time - temp < 2)
		{
			rbod.drag = Mathf.Lerp(iniDrag,100,(Time.time-temp)/2);
			rbod.angularDrag = Mathf.Lerp(iniAng,50,(Time.time-temp)/2);
			yield return null;
		}
		
	}
}
