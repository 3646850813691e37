/*
 * Runs a scroll list over an NGUI panel, scroll view and grid, with items spaced one cell apart
 * along the movement axis. Move sets a target position and a moving flag. Update then runs
 * MoveUpdate, which springs or jumps the view there with the scroll view disabled. Each frame,
 * CalculateCursor derives the cursor from the view position, auto-scrolling may step it, and the
 * end arrows are toggled. In RepeatFake mode, Reposition rebuilds clone items before and after the
 * real ones in a coroutine, and every target is shifted by fakeCursorIndex cells to skip the
 * leading clones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class UIScrollList : MonoBehaviour {

	public enum MoveType {
		Lerp,  
		Quick,
	}
	public enum RepeatType {
		None,
		Repeat,
		RepeatFake,
	}

	public delegate void OnMoveStart();
	public delegate void OnMoveEnd();

	//Instance
	public UIPanel panel;
	public UIScrollView view;
	public Transform viewtf;
	public UIProgressBar scrollBar;
	public UIGrid grid;
	public GameObject itemPrefab;
	public UIScrollView.Movement movement {
		get { return view.movement; }
		set { view.movement = value; }
	}
	public Vector2 itemSize { get { return new Vector2( grid.cellWidth, grid.cellHeight ); } }

	public UICenterOnChild centerOnChild;
	SpringPanel springPanel;
	public bool useSnap = true;

	public UISprite navFirst;
	public UISprite navLast;

	public bool isDragging { get { return view.isDragging; } }

	public List<GameObject> items;
	public OnMoveStart onMoveStart;
	public OnMoveEnd onMoveEnd;
	bool _isMoving;
	public bool isMoving { get { return _isMoving; } }
	
	public int cursor;
	public float autoScrollTime;
	public float autoScrollTimer;
	public RepeatType repeatType;
	public MoveType moveType;

	public int fakeCursorIndex;
	List<GameObject> fake_head = new List<GameObject>();
	List<GameObject> fake_tail = new List<GameObject>();
	Coroutine fakeItemCreateRoutine;

	public int targetCursor;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	
	/// <summary>
	/// When snapping without a preset centerOnChild, one is added to the grid and its finish event
	/// raises onMoveEnd. Finishing a drag recenters on the nearest item.
	/// </summary>
	void Awake() {
		viewtf = view.transform;

		if( useSnap && centerOnChild == null ) {
			centerOnChild = grid.gameObject.AddComponent<UICenterOnChild>();
			centerOnChild.onFinished += CallMoveEnd;
		}
		view.onDragFinished += CallDragFinished;
		Reposition();
		_isMoving = false;

		if( scrollBar != null ){
			EventDelegate.Add( scrollBar.onChange, CallScrollBarChange );
		}
	}

	/// <summary>
	/// Clones the last fakeCursorIndex items to sit before the real list. With Count 5 and
	/// fakeCursorIndex 2, i=1 gives idx 3 and i=0 gives idx 4, so the head holds copies of items 3
	/// and 4. idx clamps at 0.
	/// </summary>
	void CreateFakeHead() {
		int f = Count - 1;
		for( int i = fakeCursorIndex - 1; i >= 0; i-- ) {
			int idx = ( f - i >= 0 ? f - i : 0 );
			GameObject fake = NGUITools.AddChild( grid.gameObject, items[idx] );
			fake.name = "fake" + idx;
			fake_head.Add( fake );
		}
	}

	/// <summary>
	/// Clones the first fakeCursorIndex items, clamped to the last index, to follow the real list.
	/// </summary>
	void CreateFakeTail() {
		for( int i = 0; i < fakeCursorIndex; i++ ) {
			int idx = ( i <= Count - 1 ? i : Count - 1 );
			GameObject fake = NGUITools.AddChild( grid.gameObject, items[idx] );
			fake.name = "fake" + idx;
			fake_tail.Add( fake );
		}
	}

	void Update() {
		if( isMoving ) MoveUpdate();
		CalculateCursor();
		AutoScrolling();
		Navigation();
	}

	/// <summary>
	/// Horizontal wrap. With cellWidth 100, Count 5 and fakeCursorIndex 1, min is -100 and max is
	/// -300. An x of -320 overshoots max by 20 and becomes -120.
	/// </summary>
	void Looping() {
		if( Count <= 1 ) return;
		if( movement == UIScrollView.Movement.Horizontal ) {
			float min = ( -grid.cellWidth * fakeCursorIndex );
			float max = ( -grid.cellWidth * ( Count - 1 - fakeCursorIndex ) );
			Vector3 vec = viewtf.localPosition;
			if( vec.x < max ) {
				vec.x = min - ( max - vec.x );
			} else if( vec.x > min ) {
				vec.x = max - ( min - vec.x );
			}
			SetViewPosition( vec );
		}
	}

	/// <summary>
	/// The sign of autoScrollTime picks the direction and its magnitude sets the interval; for
	/// example, -3 calls MovePre every 3 seconds. Dragging restarts the timer.
	/// </summary>
	void AutoScrolling() {
		if( isDragging ) {
			autoScrollTimer = Mathf.Abs( autoScrollTime );
			return;
		}
		if( autoScrollTime != 0 && Count > 1 ) {
			autoScrollTimer -= Time.deltaTime;
			if( autoScrollTimer < 0 ) {
				if( autoScrollTime > 0 )
					MoveNext();
				else
					MovePre();
				autoScrollTimer = Mathf.Abs( autoScrollTime );
			}
		}
	}

	void Navigation() {
		// The arrows hide at the ends of the list.
		if( navFirst != null ) navFirst.gameObject.SetActive( cursor <= 0 ? false : true );
		if( navLast != null ) navLast.gameObject.SetActive( cursor >= Count - 1 ? false : true );
	}

	void CallMoveEnd() {
		if( onMoveEnd != null ) onMoveEnd();
	}

	void CallDragFinished() {
		if( centerOnChild != null ) centerOnChild.Recenter();
	}

	void CallScrollBarChange() {
	}

	void CalculateCursor() {
		int i;
		if( movement == UIScrollView.Movement.Horizontal ) {
			// Adding 10% of a cell biases the result toward the next cell. With cellWidth 100: x
			// -195 gives (195+10)/100 = 2.05, so 2; x -185 gives 1.95, so 1.
			i = ( int )( ( ( viewtf.localPosition.x * -1 ) + ( grid.cellWidth * .1f ) ) / grid.cellWidth );
		} else {
			i = ( int )( ( viewtf.localPosition.y + ( grid.cellHeight * .1f ) ) / grid.cellHeight );
		}
		if( repeatType == RepeatType.RepeatFake ) {
			// The leading clones occupy the first fakeCursorIndex cells, so they are subtracted
			// out.
			i -= fakeCursorIndex;
		}
		// The result clamps to 0..Count-1, which gives -1 for an empty list.
		if( i < 0 ) i = 0;
		else if( i >= Count ) i = Count - 1;
		cursor = i;
		// While dragging, targetCursor follows, so MoveNext and MovePre continue from where the
		// drag left off.
		if( isDragging ) { targetCursor = cursor; }
	}

	void CalCulateFakeCursorIndex() {
		if( repeatType != RepeatType.RepeatFake ) {
			fakeCursorIndex = 0;
			return;
		}
		if( movement == UIScrollView.Movement.Horizontal ) {
			// This is half the clip size in cells, truncated, plus one. A clip width of 500 with
			// cellWidth 100 gives 2+1 = 3.
			fakeCursorIndex = ( int )( panel.baseClipRegion.z / grid.cellWidth / 2f );
		} else {
			fakeCursorIndex = ( int )( panel.baseClipRegion.w / grid.cellHeight / 2f );
		}
		fakeCursorIndex++;
	}

	public int Count { get { return items == null ? 0 : items.Count; } }

	public bool CountIsZero { get { return items.Count > 0 ? false : true; } }

	public GameObject cursorItem { get { return items[cursor]; } }

	public void Sorting() {
		int count = items.Count;
		for( int i = 0; i < count; i++ ) {
			items[i].transform.parent = grid.gameObject.transform;
			ItemReposition( items[i], i );
		}		
	}

	/// <summary>
	/// Sets only the coordinate along the movement axis and writes it to items[index]; callers pass
	/// items[index] as _item.
	/// </summary>
	public void ItemReposition( GameObject _item, int index ) {
		Vector3 lpos = _item.transform.localPosition;
		if( movement == UIScrollView.Movement.Horizontal ) {
			lpos.x = grid.cellWidth * index;
		} else {
			lpos.y = -grid.cellHeight * index;
		}
		items[index].transform.localPosition = lpos;
	}

	/// <summary>
	/// The view transform and the clip offset move in opposite directions, keeping the visible
	/// region fixed on screen.
	/// </summary>
	void SetViewPosition( Vector3 pos ) {
		viewtf.localPosition = pos;
		panel.clipOffset = -pos;
	}

	public void UpdatePosition() {
		view.UpdatePosition();
	}
	
	/// <summary>
	/// Matches the grid arrangement and the scroll bar axis to movement. In play mode, it restarts
	/// the clone rebuild, cancelling any earlier one, and that coroutine ends with Move(index).
	/// </summary>
	public void Reposition( int index = 0 ) {
		if( movement == UIScrollView.Movement.Horizontal ) {
			grid.arrangement = UIGrid.Arrangement.Horizontal;
			if( scrollBar != null ) {
				view.verticalScrollBar = null;
				view.horizontalScrollBar = scrollBar;
				scrollBar = view.horizontalScrollBar;
			}
		} else {
			grid.arrangement = UIGrid.Arrangement.Vertical;
			if( scrollBar != null ) {
				view.horizontalScrollBar = null;
				view.verticalScrollBar = scrollBar;
				scrollBar = view.verticalScrollBar;
			}
		}
		if( Application.isPlaying ) {
			if( fakeItemCreateRoutine != null ) StopCoroutine( fakeItemCreateRoutine );
			fakeItemCreateRoutine = StartCoroutine( FakeItemCreateIE( index ) );
		} else {
			SetViewPosition( Vector3.zero );
			grid.Reposition();
			Move( 0 );
		}
	}
	
	IEnumerator FakeItemCreateIE( int index = 0 ) {
		CalCulateFakeCursorIndex();

		// Old clones are destroyed one per fixed step before new ones are built.
		if( fake_head.Count > 0 ) {
			for( int i = fake_head.Count - 1; i >= 0; i-- ) {
				Destroy( fake_head[i] );
				yield return new WaitForFixedUpdate();
			}
			fake_head.Clear();
		}

		if( fake_tail.Count > 0 ) {
			for( int i = fake_tail.Count - 1; i >= 0; i-- ) {
				Destroy( fake_tail[i] );
				yield return new WaitForFixedUpdate();
			}
			fake_tail.Clear();
		}
		
		if( repeatType == RepeatType.RepeatFake && Count > 1 ) {
			CreateFakeHead();
			int count = items.Count;
			for( int i = 0; i < count; i++ ) {
				items[i].transform.parent = grid.transform;
			}
			CreateFakeTail();
		}
		// Move must come after the clones exist, because targets are offset by fakeCursorIndex.
		grid.Reposition();
		Move( index );
	}

	public GameObject Add( GameObject prefab, bool callReposition ) {
		return Insert( -1, prefab, callReposition );
	}

	public GameObject Insert( int index, GameObject prefab, bool callReposition ) {
		// A negative index appends. An index past the end also becomes Count, but it takes the
		// insert path.
		bool isAdd = index < 0 ? true : false;

		if( index > Count - 1 || index < 0 ) {
			index = Count;
		}

		GameObject g = NGUITools.AddChild( grid.gameObject, prefab );
		if( isAdd ) {
			items.Add( g );
			items[index].name = index.ToString();
			ItemReposition( items[index], index );
		} else {
			items.Insert( index, g );
			items[index].name = index + " INSERT";
			ItemReposition( items[index], index );

			// With Count 3, Insert(1) places the new item at cell 1, named "1 INSERT". The old
			// items 1 and 2 are renamed to 2 and 3 and moved to those cells.
			for( int i = index + 1; i < items.Count; i++ ) {
				items[i].name = i.ToString();
				items[i].transform.parent = grid.gameObject.transform;
				ItemReposition( items[i], i );
			}
		}

		if( callReposition ) {
			Reposition( index );
		}

		if( isAdd ) {
			return items[items.Count - 1];
		} else {
			return items[index];
		}
	}

	public void Remove( GameObject go, bool callReposition ) {
		RemoveAt( items.IndexOf( go ), callReposition );
	}

	public void RemoveAt( int index, bool callReposition ) {
		if( items.Count <= 0 || index < 0 ) {
			return;
		}

		// A destroyed entry is removed from the list with no layout change.
		if( items[index] == null ) {
			items.RemoveAt( index );
			return;
		}

		NGUITools.DestroyImmediate( items[index] );
		items.RemoveAt( index );

		// Emptying a RepeatFake list forces Reposition so its clones are destroyed; none are
		// rebuilt with Count 0.
		if( callReposition || ( repeatType == RepeatType.RepeatFake && CountIsZero ) ) {
			Reposition( index );
		}
	}

	public void RemoveFirst( bool callReposition ) {
		RemoveAt( 0, callReposition );
	}

	public void RemoveLast( bool callReposition ) {
		RemoveAt( items.Count - 1, callReposition );
	}

	public void Clear() {
		if( items.Count <= 0 ) return;

		int i = 0;
		for( i = items.Count - 1; i >= 0; i-- ) {
			NGUITools.DestroyImmediate( items[i] );
			items.RemoveAt( i );
		}

		SpringPanel springPanel = panel.GetComponent<SpringPanel>();
		if( springPanel ) springPanel.target = Vector3.zero;

		// In play mode, Reposition's coroutine also calls Move(0) once the clones are rebuilt.
		Reposition( 0 );
		Move( 0 );

		cursor = targetCursor = 0;
	}
	
	public void Move( int index ) {
		if( isDragging ) return;
		int min = 0;
		int max = Count - 1;
		if( index < min || index > max ) {
			// With repeat enabled, the view jumps to the virtual cell just past the opposite end,
			// then animates one cell onto the wrapped item. Take Count 5, fakeCursorIndex 1 and
			// cellWidth 100. Index 5 sets x to 0 and targets -100 (item 0). Index -1 sets x to
			// -600 and targets -500 (item 4).
			if( repeatType == RepeatType.None ) {
				index = index >= min ? max : min;
			} else {
				int direction = index >= min ? min - 1 : max + 1;
				index = index >= min ? min : max;
				Vector3 pos = Vector3.zero;
				if( movement == UIScrollView.Movement.Horizontal ) {
					pos.x = -grid.cellWidth * ( direction + fakeCursorIndex );
				} else {
					pos.y = grid.cellHeight * ( direction + fakeCursorIndex );
				}
				SetViewPosition( pos );
			}
		}
		// An empty list clamps to -1 and ends here.
		if( index < 0 ) return;
		if( springPanel == null ) springPanel = view.gameObject.GetComponent<SpringPanel>();
		// The SpringPanel is disabled so it does not pull against MoveUpdate.
		if( springPanel != null ) springPanel.enabled = false;

		targetCursor = index;
		target = Vector3.zero;
		if( movement == UIScrollView.Movement.Horizontal ) {
			target.x = -grid.cellWidth * ( index + fakeCursorIndex );
		} else {
			target.y = grid.cellHeight * ( index + fakeCursorIndex );
		}
		_isMoving = true;
		if( onMoveStart != null ) onMoveStart();
	}
	
	void MoveUpdate() {
		view.enabled = false; //You must disable scrollview.
		float deltaTime = RealTime.deltaTime;
		bool isFinished = false;
		Vector3 targetPos = Vector3.zero;
		switch( moveType ) {
			case MoveType.Lerp:
				// Lerp eases toward target by strength; Quick lands in one frame.
				targetPos = NGUIMath.SpringLerp( viewtf.localPosition, target, strength, deltaTime );
				break;
			case MoveType.Quick:
				targetPos = target;
				break;
		}
		// The view snaps once within 0.1 units (squared distance 0.01). It then re-enables the
		// scroll view and raises onMoveEnd.
		if( ( targetPos - target ).sqrMagnitude < 0.01f ) {
			targetPos = target;
			isFinished = true;
		}
		SetViewPosition( targetPos );
		if( view != null )
			view.UpdateScrollbars( false );
		if( isFinished ) {
			_isMoving = false;
			if( onMoveEnd != null ) onMoveEnd();
			view.enabled = true;
		}
	}
	
	public void MoveFirst( int move = 0 ) {
		Move( 0 + move );
	}
	
	public void MoveLast( int move = 0 ) {
		Move( items.Count - 1 + move );
	}
	
	/// <summary>
	/// These step from targetCursor rather than cursor, so repeated presses during an animation
	/// advance from the destination.
	/// </summary>
	public void MoveNext() {
		Move( targetCursor + 1 );
	}
	
	public void MovePre() {
		Move( targetCursor - 1 );
	}

	public void Repeat( bool first ) {
		bool widgetsAreStatic = panel.widgetsAreStatic;
		panel.widgetsAreStatic = false;
		int count = items.Count;
		if( first ) {
		} else {
			items[count - 1].transform.parent = grid.gameObject.transform;
			for( int i = 1; i < count - 1; i++ ) {
				items[i].transform.parent = grid.gameObject.transform;
			}
		}
		grid.Reposition();
		panel.Refresh();
		panel.widgetsAreStatic = widgetsAreStatic;
	}
}
