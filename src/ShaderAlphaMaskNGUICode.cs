/*
 * Adds an NGUI UITexture at startup whose material uses a mask shader, fed a main texture and a
 * separate alpha texture. With isRuntimeUpdate set, Update rebinds both textures every frame, so
 * swapped textures take effect.
 */
using UnityEngine;

public class ShaderAlphaMaskNGUICode : MonoBehaviour
{
	private UITexture _newTexture;

	public bool isRuntimeUpdate = false;

	public Texture2D mainTex;
	public Texture2D AlphaTex;

	// Use this for initialization
	void Start ()
	{
		_newTexture = this.gameObject.AddComponent<UITexture>();
		
		if(_newTexture != null)
		{
		    _newTexture.pivot = UIWidget.Pivot.TopLeft;
			_newTexture.material = new Material( Shader.Find("Custom/Unlit-ShaderAlphaMaskNGUI") );
		    _newTexture.mainTexture = mainTex;
		    // mainTexture is assigned first so MakePixelPerfect can size the widget from it.
		    _newTexture.MakePixelPerfect();
	
			// Both textures are also bound on the material by property name, since the shader
			// reads _AlphaTex apart from mainTexture.
			_newTexture.material.SetTexture("_MainTex", mainTex);
			_newTexture.material.SetTexture("_AlphaTex", AlphaTex);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_newTexture != null)
		{
			if(isRuntimeUpdate)
			{
				_newTexture.material.SetTexture("_MainTex", mainTex);
				_newTexture.material.SetTexture("_AlphaTex", AlphaTex);
			}
		}
	}
}
