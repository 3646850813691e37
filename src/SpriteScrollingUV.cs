using UnityEngine;

public class SpriteScrollingUV : MonoBehaviour
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";

	Vector2 uvOffset = Vector2.zero;
	UISprite sprite;

	void Awake()
	{
		sprite = gameObject.GetComponent<UISprite>();
	}

	/// <summary>
	/// Runs once per frame, so the offset advances each frame, scaled by the
	/// frame delta time.
	/// </summary>
	void LateUpdate()
	{
		if( sprite != null )
		{
			uvOffset += ( uvAnimationRate * Time.deltaTime );

			Renderer renderer = sprite.GetComponent<Renderer>();

			if( renderer != null && renderer.enabled == true )
			{
				renderer.material.SetTextureOffset(textureName, uvOffset);
			}
		}
	}
}
