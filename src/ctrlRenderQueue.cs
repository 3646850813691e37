using UnityEngine;


/// <summary>
/// Base for components that keep 3D content drawn in step with an NGUI widget's render queue.
/// Subclasses add their own local offset and decide how often to recompute.
/// </summary>
public class ctrlRenderQueue : MonoBehaviour
{
	[SerializeField]
	protected int currentRenderQueue;	// UI 기본 렌더큐 
	[SerializeField]
	protected int offsetRQ;				// UI 대비 앞 뒤로 나갈 렌더큐 값


	public UIWidget widgetRoot;		// 렌더큐의 기준이 될 위젯 

	public float updateDealyAcc;	// 렌더큐값 확인 지연용 
	public float updateDealy = 0.5f;	// 렌더큐 확인 지연시간 



	public virtual void SetWidget( UIWidget widget, int offset=0 )
	{
		// A null widget is ignored, so the previous widget and offset stay in place.
		if ( widget == null ) {
			return;
		}

		widgetRoot = widget;
		offsetRQ = offset;
	}
}
