/*
 * Extends NGUI's UIGrid with a list of items spawned from a prefab as children, plus a cursor that
 * slides the panel between cells. Add, Insert, RemoveAt and Clear each clear the panel's
 * widgetsAreStatic while they change the layout and restore it afterwards. Navigation methods
 * clamp or wrap an index and hand it to ActionSliding, which springs the panel to an offset from
 * startPostionOfPanel. When snapping is on, UICenterOnChild's finish event recomputes the cursor
 * from the panel's clip offset.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( UICenterOnChild ) )]
public class UIGridExtend : UIGrid {

	public GameObject itemPrefab;
	public UIPanel panel;
	UIScrollView scrollView;
	public bool useDrag;
	public bool isDragging { get { return scrollView.isDragging; } }
	public bool snapping;
	public int cursor;
	public List<GameObject> items;
	UICenterOnChild centerOnChild;
	public Vector3 startPostionOfPanel;
	public delegate void OnCenterFinished();
	public OnCenterFinished onCenterFinished;
	public SpringPanel springPanel;
	public bool isSliding;

	/// <summary>
	/// Awake finds the parent panel and scroll view. With useDrag, it adds a UIScrollView if the
	/// panel lacks one; without it, it removes any existing one. Centering is enabled only when
	/// snapping.
	/// </summary>
	void Awake() {
		panel = NGUITools.FindInParents<UIPanel>( gameObject );
		scrollView = NGUITools.FindInParents<UIScrollView>( gameObject );
		if( useDrag ) {
			if( panel.GetComponent<UIScrollView>() == null ) {
				scrollView = panel.gameObject.AddComponent<UIScrollView>();
			}
		} else {
			if( panel.GetComponent<UIScrollView>() != null ) {
				DestroyImmediate( panel.GetComponent<UIScrollView>() );
			}
		}
		centerOnChild = GetComponent<UICenterOnChild>();
		centerOnChild.enabled = snapping;
		if( centerOnChild.enabled ) centerOnChild.onFinished += OnCenterOnFinished;

		if( scrollView != null ) {
			startPostionOfPanel = scrollView.transform.localPosition;
			if( springPanel == null ) springPanel = scrollView.gameObject.GetComponent<SpringPanel>();
			// A SpringPanel is ensured and disabled, so it moves only when ActionSliding enables
			// it.
			if( springPanel == null ) springPanel = scrollView.gameObject.AddComponent<SpringPanel>();
			springPanel.enabled = false;
		}
	}

	public void OnCenterOnFinished() {
		CalculateCursor();
		// At the first cell, the clip offset and panel position are forced back to their starting
		// values.
		if( cursor == 0 ) {
			panel.clipOffset = Vector3.zero;
			springPanel.transform.localPosition = startPostionOfPanel;
		}
		if( onCenterFinished != null ) {
			onCenterFinished();
		}
	}

	public GameObject Add( GameObject prefab ) {
		bool widgetsAreStatic = panel.widgetsAreStatic;
		panel.widgetsAreStatic = false;

		items.Add( NGUITools.AddChild( gameObject, prefab ) );
		// Items are named by index as a string; for example, the third item added is named "2".
		items[items.Count - 1].name = string.Empty + ( items.Count - 1 );

		Reposition();
		panel.Refresh();
		if( scrollView != null ) scrollView.RestrictWithinBounds( true );
		panel.widgetsAreStatic = widgetsAreStatic;

		// The first item added recenters the view when snapping is active.
		if( items.Count == 1 && snapping && centerOnChild != null && centerOnChild.enabled ) centerOnChild.Recenter();

		return items[items.Count - 1];
	}

	public GameObject Add() {
		return Add( itemPrefab );
	}

	public GameObject Insert( int index ) {
		bool widgetsAreStatic = panel.widgetsAreStatic;
		panel.widgetsAreStatic = false;

		items.Insert( index, NGUITools.AddChild( gameObject, itemPrefab ) );
		// Insert renames every item to its new index and re-parents each one under the grid.
		for( int i = 0; i < items.Count; i++ ) {
			items[i].name = string.Empty + i;
			items[i].transform.parent = gameObject.transform;
		}

		Reposition();
		panel.Refresh();
		panel.widgetsAreStatic = widgetsAreStatic;

		return items[index];
	}

	public void Remove( GameObject go ) {
		RemoveAt( items.IndexOf( go ) );
	}

	public void RemoveAt( int index ) {
		// A negative index, such as -1 from IndexOf on an object not in the list, returns without
		// changes.
		if( items.Count <= 0 || index < 0 ) return;

		bool widgetsAreStatic = panel.widgetsAreStatic;
		panel.widgetsAreStatic = false;

		var t = items[index].transform.localPosition;
		NGUITools.DestroyImmediate( items[index] );
		items.RemoveAt( index );
		// Items after the removal point are handed positions along the chain, starting with the
		// removed item's. Reposition below then sets the final layout.
		for( int i = index + 1; i < items.Count; i++ ) {
			var t2 = items[i].transform.localPosition;
			items[i].transform.localPosition = t;
			t = t2;
		}

		if( scrollView != null ) scrollView.RestrictWithinBounds( true );
		Reposition();
		panel.Refresh();
		panel.widgetsAreStatic = widgetsAreStatic;
	}

	public void RemoveFirst() {
		RemoveAt( 0 );
	}

	public void RemoveLast() {
		RemoveAt( items.Count - 1 );
	}

	public void Clear() {
		if( items.Count <= 0 ) return;

		bool widgetsAreStatic = panel.widgetsAreStatic;
		panel.widgetsAreStatic = false;

		int i = 0;
		for( i = items.Count - 1; i >= 0; i-- ) {
			NGUITools.DestroyImmediate( items[i] );
			items.RemoveAt( i );
		}

		SpringPanel springPanel = panel.GetComponent<SpringPanel>();
		// Clearing sends any spring target to zero and resets the cursor to the first cell.
		if( springPanel ) springPanel.target = Vector3.zero;

		SetCursor( 0 );
		Reposition();
		panel.Refresh();
		panel.widgetsAreStatic = widgetsAreStatic;
	}

	public int Count { get { return items == null ? 0 : items.Count; } }

	public void SetCursor( int index ) {
		SetCursor( index, false );
	}
	public void SetCursor( int index, bool loop ) {
		// Index 0 passes unchecked. With 5 items, 5 becomes 4, or 0 with loop; -1 becomes 0, or 4
		// with loop.
		if( index != 0 ) {
			if( index < 0 ) {
				index = loop ? items.Count - 1 : 0;
			}
			if( index > items.Count - 1 ) {
				index = loop ? 0 : items.Count - 1;
			}
		}
		ActionSliding( index );
	}

	void CalculateCursor() {
		if( arrangement == Arrangement.Horizontal ) {
			// Rounds the clip offset to the nearest cell. With cellWidth 100 and clipOffset.x 240:
			// (240+50)/100 = 2.9, giving 2. Out-of-range values fall back to 0, or -1 when the
			// list is empty.
			int i = ( int )( ( panel.clipOffset.x + cellWidth / 2 ) / cellWidth );
			if( i < 0 || i >= Count ) {
				i = Count <= 0 ? -1 : 0;
			}
			cursor = i;
		} else {
			// Vertical grids grow downward, so the y offset is negated before dividing.
			int i = ( int )( ( -panel.clipOffset.y + cellHeight / 2 ) / cellHeight );
			if( i < 0 || i >= Count ) {
				i = Count <= 0 ? -1 : 0;
			}
			cursor = i;
		}
	}

	public void MoveFirst() {
		SetCursor( 0 );
	}

	public void MoveLast() {
		SetCursor( items.Count - 1 );
	}

	public void MoveNext() {
		SetCursor( cursor + 1 );
	}

	public void MoveNext( bool loop ) {
		SetCursor( cursor + 1, loop );
	}


	public void MovePre() {
		SetCursor( cursor - 1 );
	}

	public void MovePre( bool loop ) {
		SetCursor( cursor - 1, loop );
	}
	
	/// <summary>
	/// Sets the spring target only; cursor is updated later, in OnCenterOnFinished. For example,
	/// index 3 with cellWidth 100 targets startPostionOfPanel minus (300,0,0).
	/// </summary>
	public void ActionSliding( int index ) {
		var pos = Vector3.zero;
		if( arrangement == Arrangement.Horizontal ) {
			pos = Vector3.right * ( index * cellWidth );
		} else {
			pos = Vector3.down * ( index * cellHeight );
		}
		if( springPanel != null ) {
			springPanel.target = startPostionOfPanel - pos;
			springPanel.enabled = true;
		}
	}
}
