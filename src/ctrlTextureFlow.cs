/*
 * Scrolls each listed UITexture sideways at its own rate by shifting its UV rectangle every frame;
 * flowTexture and flowSpeed are paired by index.
 */
using UnityEngine;

public class ctrlTextureFlow : sslControlUnit 
{
    public GameObject[] flowTexture = null;
    public float[] flowSpeed = null;
    private bool isValid = false;

    protected override void Awake()
    {
        base.Awake();

        if (flowTexture.Length == flowSpeed.Length && flowTexture.Length > 0)
        {
            isValid = true;
            for (int i = 0; i < flowTexture.Length; i++)
            {
                UITexture flowTex = flowTexture[i].gameObject.GetComponent<UITexture>();
                // Repeat wrapping lets uvRect.x grow past 1 while the texture keeps tiling.
                flowTex.mainTexture.wrapMode = TextureWrapMode.Repeat;
            }
        }
    }

	void Update () 
    {
        if (isValid == false)
            return;

        for (int i = 0; i < flowTexture.Length; i++)
        {
            UITexture flowTex = flowTexture[i].gameObject.GetComponent<UITexture>();
            float flowspeed_per = 0.0f;
            if (flowSpeed[i] != 0.0f)
            {
                // flowSpeed is seconds per full texture width: 4 moves x by 0.25 each second. A
                // value of 0 leaves the texture still, and a negative value scrolls it the other
                // way.
                flowspeed_per = 1.0f/flowSpeed[i];
            }
            Rect vrect = flowTex.uvRect;
            vrect.x += Time.deltaTime * flowspeed_per;
            flowTex.uvRect = vrect;
        }
	}
}
