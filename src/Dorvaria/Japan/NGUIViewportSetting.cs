using UnityEngine;

namespace Dorvaria.Japan
{
	/// <summary>
	/// Safe-area hook that the layout manager and the dialogs with their own camera attach to
	/// their root ("hasSafeArea"). It fits the cameras under it to the screen's safe area; this
	/// runtime has no notch or cut-out, so the safe area is the whole screen.
	/// </summary>
	public class NGUIViewportSetting : MonoBehaviour
	{
		void Start()
		{
			foreach (Camera cam in GetComponentsInChildren<Camera>(true))
			{
				cam.rect = new Rect(0f, 0f, 1f, 1f);
			}
		}
	}
}
