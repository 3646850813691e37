/*
 * Spins the object on each enabled axis each frame by rotSpeed times elapsed game time, added to
 * the angles captured in Start. isDirection reverses only the z spin.
 */
using UnityEngine;

public class matineeRewardSpinObject_garage : MonoBehaviour {
	
	public bool  isRot = true ;
	public float  rotSpeed = 10.0f ;
	public bool  pivotX ;
	public bool  pivotY ;
	public bool  pivotZ ;
	public bool  isDirection ;
	
	Vector3 originAngles ;
	
	void  Start (){
		originAngles = transform.rotation.eulerAngles;
	}
	
	
	void  Update (){	
		if(isRot){
			// Uses total Time.time rather than a per-frame delta, so the angle is absolute: at
			// rotSpeed 10 after 3 s the offset is 30 degrees.
			float rotVal = rotSpeed * Time.time; 
			transform.rotation = Quaternion.Euler( !pivotX ? originAngles.x : originAngles.x+rotVal, 
													!pivotY ? originAngles.y : originAngles.y+rotVal, 
													!pivotZ ? originAngles.z : originAngles.z+rotVal*(!isDirection?1:-1));
		
		}
	}
}
