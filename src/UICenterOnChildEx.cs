/*
 * Springs the enclosing UIScrollView's panel so that the child of this object nearest its centre
 * lands there, with a per-axis scale applied to the panel centre. Recenter finds the scroll view
 * lazily and hooks its drag-finished callbacks back to itself. It then shifts the picking point by
 * the current momentum, chooses the closest child and hands it to CenterOn, which starts a
 * SpringPanel toward that child.
 */
using UnityEngine;

/// <summary>
/// 오브젝트의 중점에 뷰의 창을 고정시키는 기능(UICenterOnChild) 에서, offset 을 추가로 적용할수 있는 기능이 추가되었습니다
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center Panel On Child with Offset")]
public class UICenterOnChildEx : MonoBehaviour
{
	public float springStrength = 8f;
	/// <summary>
	/// Multiplies the world-space panel centre per axis rather than adding to it; (1,1) leaves the
	/// centre unchanged, while the default (0,0) moves the target point to world X=0, Y=0.
	/// </summary>
	public Vector2 offset = Vector2.zero;
	public SpringPanel.OnFinished onFinished;
	
	UIScrollView mDrag;
	GameObject mCenteredObject;
	
	/// <summary>
	/// Centered object.
	/// </summary>
	
	public GameObject centeredObject { get { return mCenteredObject; } }
	
	void OnEnable() { Recenter(); }
	
	void OnDragFinished() { if (enabled) Recenter(); }
	
	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>
	
	public void Recenter ()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIScrollView>(gameObject);
			
			if (mDrag == null)
			{
				// Without a parent scroll view the component disables itself and does not retry.
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			
			// Replaces any existing drag-finished handlers on the scroll view and its scroll bars,
			// so finishing a drag triggers a recentre.
			mDrag.onDragFinished = OnDragFinished;
			
			if (mDrag.horizontalScrollBar != null)
				mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
			
			if (mDrag.verticalScrollBar != null)
				mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
		}
		
		if (mDrag.panel == null)
			return;
		
		Vector3[] corners = mDrag.panel.worldCorners;
		// Corners 0 and 2 are opposite corners, so their average is the panel centre in world
		// space.
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		panelCenter.x *= offset.x;
		panelCenter.y *= offset.y;
		// The picking point is shifted against the current momentum by a tenth of momentumAmount,
		// then momentum is cleared so only the spring moves the panel.
		Vector3 pickingPoint = panelCenter - mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
		mDrag.currentMomentum = Vector3.zero;
		
		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;
		
		// Only direct children are compared; with none, closest stays null and CenterOn clears
		// centeredObject.
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform child = trans.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(child.position - pickingPoint);
			
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = child;
			}
		}
		CenterOn(closest, panelCenter);
	}
	
	/// <summary>
	/// Center the panel on the specified target.
	/// </summary>
	
	void CenterOn (Transform target, Vector3 panelCenter)
	{
		if (target != null && mDrag != null && mDrag.panel != null)
		{
			Transform panelTrans = mDrag.panel.cachedTransform;
			mCenteredObject = target.gameObject;
			Vector3 targetPos = panelTrans.InverseTransformPoint(target.position);
			Vector3 centerPos = panelTrans.InverseTransformPoint(panelCenter);
			// This is the target-to-centre distance in panel-local space; axes the scroll view
			// cannot move along are zeroed so the spring moves only in allowed directions.
			Vector3 offset = targetPos - centerPos;
			
			if (!mDrag.canMoveHorizontally) offset.x = 0f;
			if (!mDrag.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			
			// Spring the panel to this calculated position
			SpringPanel.Begin(mDrag.panel.cachedGameObject,
				panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;
	}
	
	/// <summary>
	/// Public entry point for centring on a given transform; it does nothing until Recenter has
	/// found the scroll view and its panel.
	/// </summary>
	public void CenterOn (Transform target)
	{
		if (mDrag != null && mDrag.panel != null)
		{
			Vector3[] corners = mDrag.panel.worldCorners;
			Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
			panelCenter.x *= offset.x;
			panelCenter.y *= offset.y;
			CenterOn (target, panelCenter);
		}
	}
}
