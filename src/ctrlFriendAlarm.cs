/*
 * A control unit whose per-frame update does nothing.
 */
using UnityEngine;

public class ctrlFriendAlarm : sslControlUnit
{
    private void Update()
    {
    }
}
