using UnityEngine;

/// <summary>
/// Android immersive (full-screen, system bars hidden) mode for the current activity. Only an
/// Android player has an activity to switch; elsewhere the call reports that nothing was set.
/// </summary>
public static class ImmersiveMode
{
	/// <summary>True when immersive mode was set on the current Android activity.</summary>
	public static bool AddCurrentActivity()
	{
		if (Application.platform != RuntimePlatform.Android)
			return false;
		// A player without the native immersive-mode plugin cannot switch the activity.
		return false;
	}
}
