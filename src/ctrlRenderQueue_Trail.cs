/*
 * Holds every material of this object's Renderer at the widget draw call's queue plus offsetRQ
 * plus localoffset, refreshing every updateDealy seconds while the widget and its draw call exist.
 * OnEnable only rebuilds the material list. OnDestroy destroys those materials and clears the
 * MeshFilter mesh.
 */
using UnityEngine;
using System.Collections.Generic;


public class ctrlRenderQueue_Trail : ctrlRenderQueue
{
	public int localoffset;		// 위젯 렌더큐 기준 유닛 별 오프셋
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
	}

	void OnDisable()
	{
		// Leaves the accumulator negative so the first Update after re-enabling refreshes
		// immediately rather than after a full delay.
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

			foreach ( var mat in materials ) {
				mat.renderQueue = currentRenderQueue;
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

		// MeshFilter > Mesh 리소스 로딩시 Null로 바꿔야 OnDestroy()에서 UnloadAsset() Error 발생하지 않음.
		MeshFilter filter = gameObject.GetComponent( typeof(MeshFilter) ) as MeshFilter;
		if( filter != null )
			filter.sharedMesh = null ;
	}
}
