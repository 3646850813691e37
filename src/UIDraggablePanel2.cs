using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scroll view that makes one row per data index from ItemPrefab, stacked downward CellHeight
/// apart, and calls back for each row so the owner can bind its data.
/// </summary>
public class UIDraggablePanel2 : UIScrollView {

	public delegate void ChangeIndexDelegate( UIListItem item, int index );

	public GameObject ItemPrefab;
	public float CellHeight = 100f;

	List<UIListItem> listItem = new List<UIListItem>();
	ChangeIndexDelegate callbackChangeIndex;
	ChangeIndexDelegate callbackNotRefresh;

	/// <summary>
	/// Drops the old rows and makes count new ones, binding each through callback.
	/// </summary>
	public void Init( int count, ChangeIndexDelegate callback ) {
		for( int i = 0; i < listItem.Count; i++ ) {
			if( listItem[i].Target != null ) NGUITools.DestroyImmediate( listItem[i].Target );
		}
		listItem.Clear();
		callbackChangeIndex = callback;
		callbackNotRefresh = null;
		AddItems( 0, count );
	}

	/// <summary>
	/// Runs callback on every row now and on rows added later, without binding data again.
	/// </summary>
	public void NotRefreshData( ChangeIndexDelegate callback ) {
		callbackNotRefresh = callback;
		if( callback == null ) return;
		for( int i = 0; i < listItem.Count; i++ ) {
			callback( listItem[i], listItem[i].Index );
		}
	}

	/// <summary>
	/// The list now holds count entries, the last addCount of them new: rows are made for those.
	/// </summary>
	public void Insert( int count, int addCount ) {
		AddItems( Mathf.Max( listItem.Count, count - addCount ), count );
		if( callbackNotRefresh == null ) return;
		for( int i = count - addCount; i < listItem.Count; i++ ) {
			if( i >= 0 ) callbackNotRefresh( listItem[i], listItem[i].Index );
		}
	}

	void AddItems( int from, int to ) {
		if( ItemPrefab == null ) {
			Debug.LogError( "UIDraggablePanel2 " + name + " has no ItemPrefab" );
			return;
		}
		for( int i = from; i < to; i++ ) {
			GameObject go = NGUITools.AddChild( gameObject, ItemPrefab );
			go.name = string.Empty + i;
			go.transform.localPosition = new Vector3( 0f, -CellHeight * i, 0f );
			UIListItem item = new UIListItem();
			item.Target = go;
			item.Index = i;
			listItem.Add( item );
			if( callbackChangeIndex != null ) callbackChangeIndex( item, i );
		}
	}

	/// <summary>
	/// True when the view has reached the end of the rows on a checked axis (the last row is
	/// in sight).
	/// </summary>
	public bool CheckWithinBounds( bool checkX, bool checkY ) {
		if( !checkY || panel == null ) return false;
		Vector4 clip = panel.finalClipRegion;
		float viewBottom = clip.y - clip.w * 0.5f;
		float rowsBottom = -CellHeight * listItem.Count + CellHeight * 0.5f;
		return viewBottom <= rowsBottom;
	}
}
