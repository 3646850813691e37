/*
 * Spins this object around the chosen axes, adding rotSpeed times elapsed game time, in degrees,
 * to the rotation read in Start.
 */
using UnityEngine;

public class matineeRaidEncounterSpin_garage : MonoBehaviour
{
	public bool pivotX = false;
	public bool pivotY = false;
	public bool pivotZ = false;
	public bool isDirection = false;
	private Vector3 originAngles;
	
	public bool isRot = true;
	public float rotSpeed = 10;

	void Start ()
	{
		originAngles = transform.rotation.eulerAngles;
	}
	
	void Update ()
	{
		if(isRot)
		{
			// The angle is absolute, not accumulated: rotSpeed 10 at Time.time 3 gives 30 degrees.
			float t = rotSpeed * Time.time;
			transform.rotation = Quaternion.Euler(	// x y z
				(pivotX == false) ? originAngles.x : (originAngles.x + t) ,
				(pivotY == false) ? originAngles.y : (originAngles.y + t) ,
				(pivotZ == false) ? originAngles.z : (originAngles.z + t * ((isDirection == false) ? 1f : -1f))
				);
		}
	}
}
