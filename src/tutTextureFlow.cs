/*
 * Scrolls a UITexture's UV offset every frame by ScrollFactor times deltaTime, with repeat
 * wrapping. Each time the x offset crosses a whole number (one full loop), it sends a message to
 * the target.
 */
using UnityEngine;

public class tutTextureFlow : MonoBehaviour
{
	private UITexture flowTexture;

	private Vector2 ScrollFactor = Vector2.zero;

	private Vector2 ScrollRepeat = Vector2.zero;

	private GameObject CB_Target;

	private string CB_Function = string.Empty;

	private bool isActive;

	public void InitTextureFlow(UITexture tex, Vector2 factor, GameObject target = null, string func = null)
	{
		if (tex == null)
		{
			return;
		}
		this.flowTexture = tex;
		this.ScrollFactor = factor;
		this.isActive = true;
		// A texture wider than the widget is shown pixel for pixel: a 512-pixel texture in a
		// 256-wide widget gets a UV width of 0.5.
		if (this.flowTexture.mainTexture.width > this.flowTexture.width)
		{
			Rect uvRect = new Rect(this.flowTexture.uvRect);
			uvRect.width = (float)this.flowTexture.width / (float)this.flowTexture.mainTexture.width;
			this.flowTexture.uvRect = uvRect;
		}
		this.flowTexture.mainTexture.wrapMode = TextureWrapMode.Repeat;
		if (target != null)
		{
			this.CB_Target = target;
			this.CB_Function = func;
			return;
		}
	}

	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		// The offset from before this frame is saved so the frame's move can be checked for
		// crossing a loop.
		Rect uvRect = this.flowTexture.uvRect;
		this.ScrollRepeat.x = uvRect.x;
		this.ScrollRepeat.y = uvRect.y;
		if (this.ScrollFactor.x != 0f)
		{
			uvRect.x += Time.deltaTime * this.ScrollFactor.x;
		}
		if (this.ScrollFactor.y != 0f)
		{
			uvRect.y += Time.deltaTime * this.ScrollFactor.y;
		}
		// Only x is checked: going from 0.98 to 1.02 changes the floor from 0 to 1 and sends one
		// message. Negative factors cross too, for example 0.01 to -0.01.
		if (Mathf.Floor(this.ScrollRepeat.x) != Mathf.Floor(uvRect.x) && this.CB_Target != null && !string.IsNullOrEmpty(this.CB_Function))
		{
			this.CB_Target.SendMessage(this.CB_Function, base.gameObject);
		}
		this.flowTexture.uvRect = uvRect;
	}
}
