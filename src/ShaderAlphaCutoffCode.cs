/*
 * Maps a value onto the material's _Cutoff. An internal output eases toward the input, and the
 * result is inverted against valueInputMax. Setting Value to a new number applies one easing step.
 * In the editor, Update applies a step every frame.
 */
using UnityEngine;
using System;

public class ShaderAlphaCutoffCode : MonoBehaviour
{
	public float valueInput = 0.0f;

	private float outValue = 0.0f;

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

	void SetValue(float input)
	{
		valueInput = input;
		float subValue = valueInput - outValue;
		double logValue;
		if ( subValue != 0 )
		{
			logValue = Math.Log( (double)Math.Abs( subValue ) );

			if ( logValue < 1.0 )
				logValue = 1.0;

			// Step is gap / max(1, ln|gap|). A gap of 10000 moves about 1086 (ln ≈ 9.21), and a
			// gap under about 2.72 closes at once.
			outValue += (float)( subValue / logValue );
		}

		// For example, outValue 1086 with max 10000 gives a cutoff of about 0.89, and the floor
		// below keeps it at 0.005 or more.
		float outputValue = 1.0f - (float)outValue / (float)valueInputMax;
		
		if ( outputValue < 0.005f )
			outputValue = 0.005f;

		Renderer renderer = this.GetComponent<Renderer>();

		if ( renderer != null )
		{
		    renderer.material.SetFloat ( "_Cutoff" , outputValue );
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if( Application.isEditor )
		{
			SetValue ( valueInput );
		}
	}
}
