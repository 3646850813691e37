// NGUI stand-in: UIPanel (depth, alpha, clip region), UIRoot, UIScrollView, UIDragScrollView,
// SpringPanel and UICenterOnChild. No drag input arrives in text mode, so a scroll view moves only
// when the code moves it (SpringPanel, MoveRelative, ResetPosition, the scroll bars).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	public bool widgetsAreStatic = false;
	public int startingRenderQueue = 3000;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// True when the panel clips its content to baseClipRegion.
	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// Clip rectangle in the panel's space: (centre x, centre y, width, height).
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	/// The clip rectangle moved by the clip offset; the screen when the panel does not clip.
	public Vector4 finalClipRegion
	{
		get
		{
			if (!hasClipping) return new Vector4(0f, 0f, Screen.width, Screen.height);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	/// Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public Vector2 GetViewSize ()
	{
		Vector4 cr = finalClipRegion;
		return new Vector2(cr.z, cr.w);
	}

	public float height { get { return GetViewSize().y; } }

	/// Sets the clip rectangle from its bottom-left corner and size.
	public void SetRect (float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}

	/// True when the quad (world-space corners) overlaps the visible area.
	public bool IsVisible (Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (!hasClipping) return true;
		Transform t = transform;
		Vector3 pa = t.InverseTransformPoint(a), pb = t.InverseTransformPoint(b);
		Vector3 pc = t.InverseTransformPoint(c), pd = t.InverseTransformPoint(d);
		Vector4 cr = finalClipRegion;
		float minX = cr.x - cr.z * 0.5f, maxX = cr.x + cr.z * 0.5f;
		float minY = cr.y - cr.w * 0.5f, maxY = cr.y + cr.w * 0.5f;
		float qMinX = Mathf.Min(Mathf.Min(pa.x, pb.x), Mathf.Min(pc.x, pd.x));
		float qMaxX = Mathf.Max(Mathf.Max(pa.x, pb.x), Mathf.Max(pc.x, pd.x));
		float qMinY = Mathf.Min(Mathf.Min(pa.y, pb.y), Mathf.Min(pc.y, pd.y));
		float qMaxY = Mathf.Max(Mathf.Max(pa.y, pb.y), Mathf.Max(pc.y, pd.y));
		return qMaxX >= minX && qMinX <= maxX && qMaxY >= minY && qMinY <= maxY;
	}

	/// Rebuilds the draw calls; there are none to rebuild.
	public void Refresh () { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification ();

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	[System.NonSerialized] public Vector3 currentMomentum = Vector3.zero;
	UIPanel mPanel;
	bool mStartSaved = false;
	Vector3 mStartPos;
	Vector2 mStartClip;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// No drag arrives in text mode: the view is never being dragged.
	public bool isDragging { get { return false; } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	void SaveStart ()
	{
		if (mStartSaved || panel == null) return;
		mStartSaved = true;
		mStartPos = transform.localPosition;
		mStartClip = panel.clipOffset;
	}

	protected virtual void Awake () { SaveStart(); }

	/// Bounds of the active widgets under the view, in the panel's space.
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(false))
			{
				if (w.transform == transform) continue;
				Vector3 c = transform.InverseTransformPoint(w.transform.TransformPoint(w.localCenter));
				Bounds wb = new Bounds(c, new Vector3(w.width, w.height, 0f));
				if (!any) { b = wb; any = true; }
				else b.Encapsulate(wb);
			}
			return b;
		}
	}

	/// Moves the view and its clip offset together by the given local amount.
	public void MoveRelative (Vector3 relative)
	{
		SaveStart();
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
		}
		UpdateScrollbars(false);
	}

	/// The offset that brings the content back inside the clip area (zero when it fits).
	Vector3 ConstrainOffset ()
	{
		if (panel == null || !panel.hasClipping) return Vector3.zero;
		Bounds b = bounds;
		if (b.size.x == 0f && b.size.y == 0f) return Vector3.zero;
		Vector4 cr = panel.finalClipRegion;
		Vector2 min = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 max = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		Vector3 offset = Vector3.zero;
		if (b.size.x <= cr.z || b.min.x > min.x) offset.x = min.x - b.min.x;
		else if (b.max.x < max.x) offset.x = max.x - b.max.x;
		if (b.size.y <= cr.w || b.max.y < max.y) offset.y = max.y - b.max.y;
		else if (b.min.y > min.y) offset.y = min.y - b.min.y;
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		return offset;
	}

	/// Brings the content back inside the clip area; true when it had to move.
	public bool RestrictWithinBounds (bool instant)
	{
		Vector3 offset = ConstrainOffset();
		if (offset.sqrMagnitude < 0.01f) return false;
		if (instant) MoveRelative(offset);
		else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}

	/// Back to the start: the first item at the top-left of the view.
	public void ResetPosition ()
	{
		SaveStart();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		currentMomentum = Vector3.zero;
		if (!mStartSaved) return;
		transform.localPosition = mStartPos;
		panel.clipOffset = mStartClip;
		UpdateScrollbars(false);
	}

	/// Puts the view where the scroll bars say.
	public void UpdatePosition ()
	{
		SaveStart();
		if (panel == null || !panel.hasClipping) return;
		Bounds b = bounds;
		Vector4 cr = panel.baseClipRegion;
		Vector3 pos = mStartPos;
		Vector2 clip = mStartClip;
		if (horizontalScrollBar != null && canMoveHorizontally && b.size.x > cr.z)
		{
			float shift = (b.size.x - cr.z) * horizontalScrollBar.value;
			pos.x -= shift;
			clip.x += shift;
		}
		if (verticalScrollBar != null && canMoveVertically && b.size.y > cr.w)
		{
			float shift = (b.size.y - cr.w) * verticalScrollBar.value;
			pos.y += shift;
			clip.y -= shift;
		}
		transform.localPosition = pos;
		panel.clipOffset = clip;
	}

	/// Sets the scroll bars from how far the view has moved through its content.
	public void UpdateScrollbars (bool recalculateBounds)
	{
		if (panel == null || !panel.hasClipping) return;
		Bounds b = bounds;
		Vector4 cr = panel.baseClipRegion;
		if (horizontalScrollBar != null && b.size.x > cr.z)
			horizontalScrollBar.SetValueSilently((panel.clipOffset.x - mStartClip.x) / (b.size.x - cr.z));
		if (verticalScrollBar != null && b.size.y > cr.w)
			verticalScrollBar.SetValueSilently((mStartClip.y - panel.clipOffset.y) / (b.size.y - cr.w));
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start ()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;

	/// Moves the panel's object towards target over the next frames, keeping the clip offset in
	/// step so the content stays where it is on screen.
	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update ()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Transform trans = transform;
		Vector3 before = trans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		trans.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			mPanel.clipOffset = new Vector2(co.x - offset.x, co.y - offset.y);
		}
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars(false);
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start () { Recenter(); }

	void OnDragFinished () { if (enabled) Recenter(); }

	/// Springs the scroll view so that the child nearest the centre of the view is centred.
	public void Recenter ()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work");
				enabled = false;
				return;
			}
			mScrollView.onDragFinished = OnDragFinished;
			if (mScrollView.horizontalScrollBar != null) mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
			if (mScrollView.verticalScrollBar != null) mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
		}
		if (mScrollView.panel == null) return;

		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
		mScrollView.currentMomentum = Vector3.zero;

		float min = float.MaxValue;
		Transform closest = null;
		Transform trans = transform;
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqrDist = (t.position - pickingPoint).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		CenterOn(closest, panelCenter);
	}

	void CenterOn (Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.cachedTransform;
			mCenteredObject = target.gameObject;
			Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
			if (!mScrollView.canMoveHorizontally) offset.x = 0f;
			if (!mScrollView.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;
	}
}
