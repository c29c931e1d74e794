/*
 * Keeps one child picked from this object's position and destroys the rest, then sets yaw and size
 * from the position too.
 */
using UnityEngine;

public class growSticks : MonoBehaviour 
{

	public void initialize()
	{
		
		Debug.Log("nb Of Children: "+transform.childCount);
		// Gives an index from 0 to childCount−1. For example, y=1, x=0.2 and 4 children give
		// floor(0.6·4)=2, and 2%4=2. With no children the modulo divides by zero.
		int actual = Mathf.FloorToInt(Mathf.Abs(transform.position.y - transform.position.x*2)*transform.childCount)%transform.childCount;
		
		for (int i = transform.childCount-1; i >= 0; i--)
		{
			if (i!=actual)
			{
				Destroy(transform.GetChild(i).gameObject);
			}
		}
		transform.Rotate(Vector3.up*180*Mathf.Sin(transform.position.x*5+transform.position.z*3), Space.World);
		// The size factor ranges from 0.7 to 1.0.
		transform.localScale*= 0.85f + 0.15f*Mathf.Sin(transform.position.x*0.7f +transform.position.z*2);
		foreach (MeshRenderer temp in GetComponentsInChildren<MeshRenderer>())
		{
			temp.material.SetFloat("_progression",1.5f);
		}
	}
}
