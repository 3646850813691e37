/*
 * Fades every Renderer under this object in or out by writing an alpha into each material's
 * _Color. FadeIn or FadeOut writes the start alpha (0 or 1) to all renderers right away and starts
 * the fade. Update then moves alpha by fadePlus once per frame and, on reaching the end, writes an
 * exact 1 or 0 and stops.
 */
using UnityEngine;

public class objectFade : MonoBehaviour {
    /// <summary>
    /// True only while a fade runs; Update does nothing otherwise.
    /// </summary>
    bool isFadeUse       = false;
    bool isFadeIn = true;
    float alpha = 0;
    /// <summary>
    /// Step per frame, not per second, so fade length depends on frame rate: at 0.05 a full fade
    /// takes about 20 frames.
    /// </summary>
    public float fadePlus = 0.05f;

    void Update()
    {
        if (isFadeUse==true)
        {
            if(isFadeIn==true)
            {
                alpha += fadePlus;
                // Renderers are looked up again every frame, so children added during a fade are
                // included.
                foreach (var renderer in GetComponentsInChildren<Renderer>())
                {
                    Color temp_color = renderer.material.color;
                    temp_color.a = alpha;
                    renderer.material.SetColor("_Color", temp_color);
                }
            }
            else
            {
                alpha -= fadePlus;
                foreach (var renderer in GetComponentsInChildren<Renderer>())
                {
                    Color temp_color = renderer.material.color;
                    temp_color.a = alpha;
                    renderer.material.SetColor("_Color", temp_color);
                }
            }
            
            if(isFadeIn==true)
            {
                // alpha can overshoot on the last step, for example 0.98 + 0.05 = 1.03; writing
                // exactly 1 here in the same frame keeps the stored colour in range.
                if(alpha>=1)                {
                    foreach (var renderer in GetComponentsInChildren<Renderer>())
                    {
                        Color temp_color = renderer.material.color;
                        temp_color.a = 1f;
                        renderer.material.SetColor("_Color", temp_color);
                    }
                    isFadeUse = false;
                }                
            }
            else
            {
                if(alpha<=0)
                {
                    foreach (var renderer in GetComponentsInChildren<Renderer>())
                    {
                        Color temp_color = renderer.material.color;
                        temp_color.a = 0f;
                        renderer.material.SetColor("_Color", temp_color);
                    }
                    isFadeUse = false;
                }
            }
   
        }
    }
    /// <summary>
    /// Calling this during a fade restarts from 0 rather than continuing from the current alpha.
    /// </summary>
    public void FadeIn()
    {
        alpha = 0;
        foreach (var renderer in GetComponentsInChildren<Renderer>())
        {
            Color temp_color = renderer.material.color;
            temp_color.a = alpha;
            renderer.material.SetColor("_Color", temp_color);
        }
        isFadeIn = true;
        isFadeUse = true;
    }
    public void FadeOut()
    {
        alpha = 1;
        foreach (var renderer in GetComponentsInChildren<Renderer>())
        {
            Color temp_color = renderer.material.color;
            temp_color.a = alpha;
            renderer.material.SetColor("_Color", temp_color);
        }
        isFadeIn = false;
        isFadeUse = true;
    }
}
