// NGUI stand-in: UIGrid and UITable, which lay out their active children in cells (grid) or rows
// and columns sized by each child's widgets (table).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	/// <summary>
	/// NGUI's UIGrid also has a Custom sorting that orders children through onCustomSort; this
	/// stub's enum stops at Vertical.
	/// </summary>
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	protected bool mReposition = false;
	protected bool mInitDone = false;

	/// Lays the grid out again on its next update.
	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	/// The children the grid lays out, in layout order.
	public List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		// Alphabetic order here compares names by ordinal character codes, whereas NGUI sorts with
		// culture-aware string.Compare, so names that differ in case or accents may come out in
		// another order.
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	/// Lays the rest out again without the given child; true if it was laid out here.
	public bool RemoveChild (Transform t)
	{
		List<Transform> list = GetChildList();
		if (list.Remove(t))
		{
			ResetPosition(list);
			return true;
		}
		return false;
	}

	protected virtual void Start ()
	{
		if (!mInitDone) Reposition();
	}

	protected virtual void Update ()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public virtual void Reposition ()
	{
		mInitDone = true;
		mReposition = false;
		ResetPosition(GetChildList());
	}

	protected void ResetPosition (List<Transform> list)
	{
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot != UIWidget.Pivot.TopLeft && arrangement != Arrangement.CellSnap)
		{
			UIWidget.Pivot p = pivot;
			float fx = (p == UIWidget.Pivot.TopRight || p == UIWidget.Pivot.Right || p == UIWidget.Pivot.BottomRight) ? 1f
				: (p == UIWidget.Pivot.Top || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Bottom) ? 0.5f : 0f;
			float fy = (p == UIWidget.Pivot.BottomLeft || p == UIWidget.Pivot.Bottom || p == UIWidget.Pivot.BottomRight) ? 1f
				: (p == UIWidget.Pivot.Left || p == UIWidget.Pivot.Center || p == UIWidget.Pivot.Right) ? 0.5f : 0f;
			float w = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
			float h = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
			foreach (Transform t in list)
			{
				Vector3 pos = t.localPosition;
				t.localPosition = new Vector3(pos.x - w * fx, pos.y + h * fy, pos.z);
			}
		}
	}
}

public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }
	/// <summary>
	/// As with UIGrid, NGUI's UITable also offers a Custom sorting that this enum lacks.
	/// </summary>
	public enum Sorting { None, Alphabetic, Horizontal, Vertical }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;

	protected bool mReposition = false;
	bool mInitDone = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	List<Transform> GetChildList ()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		return list;
	}

	/// Size of a child: the rectangle its active widgets cover, in its own space.
	static Bounds ChildBounds (Transform child)
	{
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>(false))
		{
			Vector3 c = child.InverseTransformPoint(w.transform.TransformPoint(w.localCenter));
			Bounds wb = new Bounds(c, new Vector3(w.width, w.height, 0f));
			if (!any) { b = wb; any = true; }
			else b.Encapsulate(wb);
		}
		return b;
	}

	protected virtual void Start ()
	{
		if (!mInitDone) Reposition();
	}

	protected virtual void LateUpdate ()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	/// Lays the children out in rows of `columns` (one row when 0), each column as wide and each
	/// row as tall as its largest child, growing down (or up).
	public virtual void Reposition ()
	{
		mInitDone = true;
		mReposition = false;
		List<Transform> children = GetChildList();
		if (children.Count == 0) return;

		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colW = new float[cols];
		float[] rowH = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = ChildBounds(children[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], bounds[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], bounds[i].size.y);
		}

		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Bounds b = bounds[i];
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - b.min.x;
				pos.y = direction == Direction.Down ? -(y + padding.y) - b.max.y : (y + padding.y) - b.min.y;
				children[i].localPosition = pos;
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
	}
}
