/*
 * Drives a _Distance shader property with a value scaled into 0–1 by valueInputMax. It writes to
 * the UITexture's material when there is one, and otherwise to the Renderer's material. Value sets
 * it directly, while SetProcess starts a linear ramp that Update advances each frame until it
 * passes the target. In the editor, Update also reapplies valueInput every frame.
 */
using UnityEngine;

public class ShaderImageBlurCode : MonoBehaviour
{
	public float valueInput = 0.0f;

	private float outValue = 0.0f;

    private bool isProcess = false;

    private float procValue = 0.0f;
    private float procValueAcc = 0.0f;
    private float procDelayTime = 0.0f;

    private UITexture uiTex;

	public float valueInputMax = 10000.0f;

	public float Value
	{
		get
		{
			return valueInput;
		}
		set
		{
			if(valueInput != value) {
				SetValue (value);
			}
			valueInput = value;
		}
	}

    void Awake()
    {
        uiTex = this.gameObject.GetComponent<UITexture>();
    }

    void Start()
    {
        // A zero maximum would make the division in SetValue undefined, so it is replaced with 1.
        if (valueInputMax == 0)
        {
            valueInputMax = 1;
        }
    }

    public void SetProcess(float value, float delaytime)
    {
        isProcess = true;
        procValueAcc = valueInput;
        procValue = value;
        procDelayTime = delaytime;
    }

	void SetValue(float input)
	{
		valueInput = input;

        if (valueInput > valueInputMax)
            valueInput = valueInputMax;

        // Only the upper bound is clamped. With max 10000, 2500 gives 0.25, and a negative input
        // passes through unchanged.
        outValue = valueInput / valueInputMax;

        if (uiTex != null && uiTex.material != null)
        {
            uiTex.material.SetFloat("_Distance", outValue);
        }
        else
        {
            Renderer renderer = this.GetComponent<Renderer>();

            if (renderer != null)
            {
                renderer.material.SetFloat("_Distance", outValue);
            }
        }
	}

	// Update is called once per frame
	void Update ()
	{
        if (isProcess)
        {
            procValueAcc += (procValue / procDelayTime) * Time.deltaTime;

            if (procValueAcc > procValue)
            {
                SetValue(procValue);

                isProcess = false;
                return;
            }
            else
            {
                SetValue(procValueAcc);
            }
        }

		if( Application.isEditor )
		{
			SetValue ( valueInput );
		}
	}
}
