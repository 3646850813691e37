/*
 * Fades a shader "_Alpha" value linearly from a start value to an end value over a set duration.
 * The value goes to the UITexture material when one is present and otherwise to the Renderer
 * material. SetProcess arms the fade, and Update advances it each frame through the Alpha
 * property, which pushes only changed values.
 */
using UnityEngine;

public class ShaderTextureUnlitAlphaCode : MonoBehaviour
{
	[SerializeField, Range(0, 1)]
	private float _alpha = 1.0f;

	private bool isProcess = false;
	private float AccTime = 0f;
	private float DurationTime = 0f;
	private Vector2 AlphaRange = Vector2.zero;
	private UITexture uiTex = null;

	public float Alpha
	{
		get
		{ 
			return _alpha; 
		}
		set
		{
			// SetValue runs only when the value changes, but the field is stored either way.
			if (_alpha != value)
			{
				SetValue(value);
			}
			_alpha = value;
		}
	}

	void Awake()
	{
		uiTex = gameObject.GetComponent<UITexture>();
	}

	public void SetProcess( float startAlpha, float endAlpha , float delaytime)
	{
		isProcess = true;

		AlphaRange = new Vector2( startAlpha, endAlpha );
		DurationTime = delaytime;
		AccTime = 0f;
	}

	void SetValue(float input)
	{
		if (uiTex != null && uiTex.material != null)
		{
			uiTex.material.SetFloat("_Alpha", input);
		}
		else
		{
			Renderer rdr = GetComponent<Renderer>();
			if (rdr != null)
			{
				rdr.material.SetFloat("_Alpha", input);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (isProcess)
		{
			AccTime += Time.deltaTime;
			// A zero or negative duration ends the fade on the first frame, jumping straight to
			// the end alpha without dividing by the duration.
			if (AccTime >= DurationTime)
			{
				Alpha = AlphaRange.y;
				isProcess = false;
			}
			else
			{
				// For example, start 0, end 1, duration 2 s and AccTime 0.5 give an alpha of 0.25.
				float t = Mathf.Lerp( AlphaRange.x, AlphaRange.y, AccTime / DurationTime );
				Alpha = t;
			}
		}
	}
}
