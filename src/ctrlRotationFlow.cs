/*
 * Spins each rotObject entry around its local z axis each frame by the matching rotSpeed in
 * degrees per second, but only when Awake found both arrays non-empty and of equal length.
 */
using UnityEngine;

public class ctrlRotationFlow : sslControlUnit
{
    public GameObject[] rotObject;
    public float[] rotSpeed;
    bool isValid = false;
    protected override void Awake()
    {
        base.Awake();
        if (rotObject.Length == rotSpeed.Length && rotObject.Length > 0) isValid = true;
    }

    void Update()
    {
        if (isValid == false) return;

        for (int i = 0; i < rotObject.Length; i++)
        {
            Vector3 rotation = rotObject[i].transform.localEulerAngles;
            rotation.z += (Time.deltaTime * rotSpeed[i]);
            rotObject[i].transform.localEulerAngles = rotation;
        }
    }
}
