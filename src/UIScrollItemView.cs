using UnityEngine;

/// <summary>
/// Scroll view over a pool of ItemCreateCount rows standing for ItemMax entries. Each row sits
/// at its UIDragScrollItemView.ItemIndex times (ItemSize + ItemSpace) along the view's movement.
/// </summary>
public class UIScrollItemView : UIScrollView {

	public int ItemCreateCount = 10;
	public int ItemMax;
	public float ItemSize = 100f;
	public float ItemSpace = 0f;

	/// <summary>
	/// Places every row under the view's UIGridItem by its item index.
	/// </summary>
	public void BuildItem() {
		UIGridItem grid = GetComponentInChildren<UIGridItem>( true );
		if( grid == null ) return;
		Transform root = grid.transform;
		for( int i = 0; i < root.childCount; i++ ) {
			Transform row = root.GetChild( i );
			UIDragScrollItemView view = row.GetComponentInChildren<UIDragScrollItemView>( true );
			if( view == null ) continue;
			view.scrollView = this;
			float pos = view.ItemIndex * ( ItemSize + ItemSpace );
			if( movement == Movement.Horizontal ) {
				row.localPosition = new Vector3( pos, 0f, row.localPosition.z );
			} else {
				row.localPosition = new Vector3( 0f, -pos, row.localPosition.z );
			}
		}
	}

	/// <summary>
	/// Back to the first entry, then lays the rows out again.
	/// </summary>
	public void ResetBuildItem() {
		ResetPosition();
		BuildItem();
	}
}
