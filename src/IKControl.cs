/*
 * Drives the character's inverse kinematics on each animator IK pass. When ikActive is set, the
 * head looks ahead of the main camera, each hand's position weight follows its detector's
 * collision flag, and each assigned foot is pinned to its target transform. The Animator is cached
 * in Start, and every IK call is skipped until it exists.
 */
using UnityEngine;
					
[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour {
	
	protected Animator animator;

	public bool ikActive = false;

	public handDetector rightHandObj;
	public handDetector leftHandObj;
	public Transform leftFootObj;
	public Transform rightFootObj;
	public Transform lookObj;
	
	void Start ()
	{
		animator = GetComponent<Animator>();
	}
	
    void OnAnimatorIK()
    {
        if(animator) 
		{
			//if the IK is active, set the position and rotation directly to the goal. 
            if(ikActive) 
			{
				animator.SetLookAtWeight(1);
				// Aiming 20 units along the camera's forward makes the head follow where the
				// player is looking, not the camera's own position.
				animator.SetLookAtPosition(Camera.main.transform.position + 20 * Camera.main.transform.forward);

                // The weight is all-or-nothing: 1 while the detector reports contact and 0
                // otherwise, with no blend between animation and IK.
                if(rightHandObj.isColliding)
                {
					animator.SetIKPositionWeight(AvatarIKGoal.RightHand,1);
                }else{
                	animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);  
                }       
				
                if(leftHandObj.isColliding)
                {
					animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1);
                }else{
                	animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,0);  
                }
				

				if(rightFootObj != null)
                {
					animator.SetIKPositionWeight(AvatarIKGoal.RightFoot,1);
					animator.SetIKRotationWeight(AvatarIKGoal.RightFoot,1);
					animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootObj.position);
				}	
				if(leftFootObj != null)
                {
					animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot,1);
					animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot,1);
					animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootObj.position);
				}					
			}
			
            //if the IK is not active, set the position and rotation of the hand and head back to the original position
            else 
			{       
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
                animator.SetLookAtWeight(0);
			}
        }
    }    
}
