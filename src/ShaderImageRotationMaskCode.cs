/*
 * Rotates a material's texture coordinates and oscillates an emission level every frame. It pushes
 * a rotation matrix and a packed offset/emission vector to the shader on whichever of a Renderer
 * or a UITexture is present. Awake assigns the optional main and mask textures to the UITexture
 * material. Update rebuilds the rotation from elapsed time and steps a shared triangle-wave
 * counter between zero and the emission span.
 */
using UnityEngine;

public class ShaderImageRotationMaskCode : MonoBehaviour
{
	public float rotateSpeed = 20f;
	public float offsetX = 0.5f;
	public float offsetY = 0.5f;
	public float emissionMin = 0.25f;
	public float emissionMax = 0.75f;
	public float emissionSpeed = 0.25f;

	public Texture2D texturemain;
	public Texture2D texturemask;

	private UITexture texture = null;

	private Vector4 offset;

	private float dir;
	private float sum;

	void Awake()
	{
		texture = GetComponent<UITexture>();
		// Textures are assigned only to the UITexture material; a plain Renderer keeps whatever
		// textures its material already holds.
		if ( texture != null )
		{
			if ( texturemain != null )
			{
				texture.material.SetTexture("_MainTexture", texturemain);
			}
			if ( texturemask != null )
			{
				texture.material.SetTexture("_MaskTexture", texturemask);
			}
		}
	}

	void Start()
	{
		dir = 1f;
		sum = 0;
	}

	// Update is called once per frame
	void Update()
	{
		Renderer rdr = GetComponent<Renderer>();
		if (rdr != null)
		{
			// The angle grows without bound with Time.time; for example, at 20 degrees per second
			// the Z rotation is 60 degrees after 3 seconds.
			Quaternion rotation = Quaternion.Euler(0, 0, Time.time * rotateSpeed);
	        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
			rdr.material.SetMatrix("_Rotation", matrix);

			// sum bounces between 0 and emissionMax - emissionMin, and it can overshoot either
			// bound by one step before dir flips.
			if ( sum < 0 )
			{
				dir = 1f;
			}
			if ( sum > emissionMax - emissionMin)
			{
				dir = -1f;
			}
			sum += dir * Time.deltaTime * emissionSpeed;

			offset.x = offsetX;
			offset.y = offsetY;

			// z carries the emission level, emissionMin + sum, so with the defaults it sweeps
			// roughly from 0.25 to 0.75.
			offset.z = emissionMin + sum;

			rdr.material.SetVector( "_UVOffsetAndEmission", offset );
		}

		if (texture != null)
		{
			Quaternion rotation = Quaternion.Euler(0, 0, Time.time * rotateSpeed);
			Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
			texture.material.SetMatrix("_Rotation", matrix);
			
			// When both a Renderer and a UITexture exist, sum is stepped twice per frame, so the
			// emission oscillates at double rate.
			if ( sum < 0 )
			{
				dir = 1f;
			}
			if ( sum > emissionMax - emissionMin)
			{
				dir = -1f;
			}
			sum += dir * Time.deltaTime * emissionSpeed;
			
			offset.x = offsetX;
			offset.y = offsetY;
			
			offset.z = emissionMin + sum;
			
			texture.material.SetVector( "_UVOffsetAndEmission", offset );
		}
	}
}
