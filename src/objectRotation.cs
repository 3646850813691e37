/*
 * Spins the object about chosen axes by setting an absolute rotation each frame: the Euler angles
 * from Start plus rotSpeed times Time.time degrees, with isDirection reversing only Z.
 */
using UnityEngine;

public class objectRotation : MonoBehaviour {
    public bool isRot = true;
    public float rotSpeed = 10;

    public bool pivotX;
	public bool pivotY;
	public bool pivotZ;

    public bool isDirection;

	private Vector3 originAngles;

	// Use this for initialization
	void Start () {
        
        originAngles = transform.rotation.eulerAngles;
	}

    // Update is called once per frame
    void Update()
    {

        if (isRot == true)
        {
			// Uses Time.time rather than time since Start, so at rotSpeed 10 and Time.time 3 the
			// offset is already 30 degrees. Turning isRot back on jumps to the current angle.
			float targetRot = (rotSpeed * Time.time);

            Quaternion newRot = Quaternion.Euler( (pivotX ? originAngles.x + targetRot : originAngles.x)
                                                , (pivotY ? originAngles.y + targetRot : originAngles.y)
                                                , (pivotZ ? originAngles.z + (targetRot * (isDirection ? -1 : 1)) : originAngles.z ) );

			transform.rotation = newRot;
        }
    }
}
