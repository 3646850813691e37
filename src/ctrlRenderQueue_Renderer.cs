/*
 * Sets the render queue of every Renderer under this object, collected once in Awake, to the
 * widget draw call's queue plus offsetRQ plus localoffset. Update checks every frame with no
 * delay.
 */
using UnityEngine;


public class ctrlRenderQueue_Renderer : ctrlRenderQueue
{
	public int localoffset;		// 위젯 렌더큐 기준 유닛 별 오프셋

	private	Renderer[]	_renderers;

	/// <summary>
	/// Starts at 0, so a computed queue of 0 is never written. OnDestroy reads 0 as "nothing
	/// written" and skips destroying materials.
	/// </summary>
	private int _lastQueue;


	void Awake()
	{
		// 하위 렌더러 수집 
		_renderers = GetComponentsInChildren<Renderer>();
	}


	public override void SetWidget ( UIWidget widget, int offset = 0 )
	{
		if ( widget == null ) {
			return;
		}

		this.widgetRoot		= widget;
		this.offsetRQ		= offset;

		if ( widget.drawCall == null ) {
			return;
		}

		currentRenderQueue = widgetRoot.drawCall.renderQueue + offsetRQ + localoffset;

		if ( _lastQueue != currentRenderQueue ) {
			_lastQueue = currentRenderQueue;

			foreach ( Renderer renderer in _renderers ) {
				// Reading renderer.material gives each renderer its own material instance, which
				// is what OnDestroy destroys.
				renderer.material.renderQueue = _lastQueue;
			}
		}
	}

	void Update()
	{
		if ( widgetRoot == null || widgetRoot.drawCall == null ) {
			return;
		}

		currentRenderQueue = widgetRoot.drawCall.renderQueue + offsetRQ + localoffset;

		if ( _lastQueue != currentRenderQueue ) {
			_lastQueue = currentRenderQueue;

			foreach ( Renderer renderer in _renderers ) {
				renderer.material.renderQueue = _lastQueue;
			}
		}
	}

	void OnDestroy()
	{
		if ( _renderers == null || _lastQueue == 0 ) {
			return;
		}

		foreach ( Renderer renderer in _renderers ) {
			if ( renderer != null ) {
				Destroy( renderer.material );
			}
		}
	}
}
