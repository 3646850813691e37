/*
 * Keeps the materials of this object's Renderer at a render queue tied to a UI widget's draw call:
 * the draw call's renderQueue plus offsetRQ plus localoffset. SetWidget applies it at once, and
 * Update reapplies it every updateDealy seconds.
 */
using UnityEngine;
using System.Collections.Generic;


public class ctrlRenderQueue_Mesh : ctrlRenderQueue
{
	public int localoffset;		// 위젯 렌더큐 기준 유닛 별 오프셋
	/// <summary>
	/// Per-renderer instances from Renderer.materials; they are rebuilt on each enable and
	/// destroyed by this component in OnDestroy.
	/// </summary>
	protected List<Material> materials = new List<Material>();


	void Awake()
	{
		Renderer renderComp = GetComponent<Renderer>();

		if ( renderComp != null ) {
			for ( int i = 0; i < renderComp.materials.Length; i++ ) {
				materials.Add( renderComp.materials[i] );
			}
		}
	}

	void OnEnable()
	{
		materials.Clear();

		Renderer renderComp = GetComponent<Renderer>();

		if ( renderComp != null ) {
			for ( int i = 0; i < renderComp.materials.Length; i++ ) {
				materials.Add( renderComp.materials[i] );
			}
		}

		Update();
	}

	void OnDisable()
	{
		// A negative accumulator makes the next Update refresh at once instead of waiting out the
		// delay.
		updateDealyAcc = -1.0f;
	}

	public override void SetWidget( UIWidget widget, int offset=0 )
	{
		if ( widget == null ) {
			return;
		}

		this.offsetRQ	= offset;
		widgetRoot		= widget;

		if ( widgetRoot.drawCall == null ) {
			return;
		}

		currentRenderQueue = widgetRoot.drawCall.renderQueue + offsetRQ + localoffset;

		foreach ( var mat in materials ) {
			mat.renderQueue = currentRenderQueue;
		}
	}

	void Update()
	{
		if ( widgetRoot == null || widgetRoot.drawCall == null ) {
			return;
		}

		updateDealyAcc -= Time.deltaTime;

		if ( updateDealyAcc < 0.0f ) {
			updateDealyAcc = updateDealy;

			currentRenderQueue = widgetRoot.drawCall.renderQueue + offsetRQ + localoffset;

			for ( int i = 0; i < materials.Count; i++ ) {
				// Each material gets its own step: with a draw call queue of 3000, offsetRQ 2 and
				// localoffset 1, two materials get 3003 and 3004, while SetWidget gives both 3003.
				materials[i].renderQueue = currentRenderQueue + i;
			}
		}
	}

	// 해당 객체 파괴 
	void OnDestroy()
	{
		if ( materials.Count > 0 ) {
			for ( int i = 0; i < materials.Count; i++ ) {
				Destroy( materials[i] );
			}
			materials.Clear();
		}

		// SkinnedMeshRenderer > Mesh 리소스 로딩시 Null로 바꿔야 OnDestroy()에서 UnloadAsset() Error 발생하지 않음.
		SkinnedMeshRenderer skinned = gameObject.GetComponent( typeof(SkinnedMeshRenderer) ) as SkinnedMeshRenderer;
		if( skinned != null )
			skinned.sharedMesh = null ;

		// MeshFilter > Mesh 리소스 로딩시 Null로 바꿔야 OnDestroy()에서 UnloadAsset() Error 발생하지 않음.
		MeshFilter filter = gameObject.GetComponent( typeof(MeshFilter) ) as MeshFilter;
		if( filter != null )
			filter.sharedMesh = null ;
	}
}
