using UnityEngine;


/// <summary>
///  오브젝트에 포함된 렌더큐 제어 객체들
/// </summary>
public class ctrlRenderQueuePack : MonoBehaviour
{
	public ctrlRenderQueue[] RenderQueue;		// 하위 렌더큐 제어기 

	public int offset;							// 공용 오프셋 

	public UIWidget widgetRoot;					// 타겟 기준 위젯 설정용 


	/// <summary>
	/// Applies the inspector-assigned widget as soon as the object loads, before the first enable.
	/// </summary>
	void Awake()
	{
		if ( widgetRoot != null ) {
			SetWidget( widgetRoot );
		}
	}

	/// <summary>
	/// Reapplies on every enable so children that were re-created or re-enabled pick up the current
	/// widget. A null widgetRoot is a no-op.
	/// </summary>
	void OnEnable()
	{
		SetWidget( widgetRoot );
	}



	/// <summary>
	/// 기준으로 삼을 위젯 셋팅 
	/// </summary>
	/// <param name="widget">Widget.</param>
	public void SetWidget( UIWidget widget )
	{
		if ( widget == null ) {
			return;
		}

		widgetRoot = widget;

		// Every child gets the pack's shared offset, which replaces whatever offsetRQ that child
		// held before.
		foreach ( var render in RenderQueue ) {
			render.SetWidget( widgetRoot, offset );
		}
	}
}
