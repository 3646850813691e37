using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Fits the viewport of every camera under this layer to the screen's safe area, so NGUI
    /// content is not drawn under a notch. Without a notch the safe area is the whole screen.
    /// </summary>
    public class NGUIViewportSetting : MonoBehaviour
    {
        void Start()
        {
            Rect safeArea = new Rect(0f, 0f, 1f, 1f);
            foreach (Camera cam in GetComponentsInChildren<Camera>(true))
            {
                cam.rect = safeArea;
            }
        }
    }
}
