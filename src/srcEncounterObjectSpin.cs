/*
 * Rotates the object about the chosen axes at rotSpeed degrees per second, offset from the Euler
 * angles it had in Start.
 */
using UnityEngine;

public class srcEncounterObjectSpin : MonoBehaviour {

	public bool 				pivotX = false;
	public bool			 		pivotY = false;
	public bool		 			pivotZ = false;
	public bool			 		isDirection = false;
	public bool			 		isRot = true;
	private Vector3				originAngles;

	public float rotSpeed=10;

	void Start () {
		originAngles = this.transform.rotation.eulerAngles;
	}
	
	void Update () {
		
		if(isRot){
			// ang comes from Time.time since startup rather than accumulating per frame, so an
			// object first shown at 5 s with rotSpeed 10 starts 50 degrees turned; isDirection
			// reverses only the Z axis.
			float ang = rotSpeed * Time.time;
			transform.rotation = Quaternion.Euler(
				(pivotX)? originAngles.x+ang : originAngles.x,
				(pivotY)? originAngles.y+ang : originAngles.y,
				(pivotZ)? originAngles.z+ang*((!isDirection)?+1 : -1) : originAngles.z
				);
		}
		
	}
}
