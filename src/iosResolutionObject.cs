using UnityEngine;

/// <summary>
/// Component that sslProcess.GetIOSPlugin looks up on its own object for the iOS resolution
/// plugin. No device plugin runs here, so it carries no behaviour.
/// </summary>
public class iosResolutionObject : MonoBehaviour
{
}
