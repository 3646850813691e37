/*
 * Holds a flag that matineeRaidBoss_garage polls each frame to replay idle.
 */
using UnityEngine;

public class matineeBool : MonoBehaviour
{
    public bool changeAnim;

    public void ChangeAnimActive()
    {
        changeAnim = true;
    }

    public void ChangeAnimPasive()
    {
        changeAnim = false;
    }
}
