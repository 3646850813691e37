/*
 * Scrolls an NGUI scroll view so a chosen row lands on this object's position. Both entry points
 * find the view, pick a row and pass it to AxisOn. AxisOn measures the gap in panel space and
 * either springs the panel there or moves it at once.
 */
using UnityEngine;

/// <summary>
/// Marks the axis of a scroll view: ReAxis brings the row nearest this object onto it, and
/// AxisOnIndex the row showing a given entry.
/// </summary>
public class UICenterOnItem : MonoBehaviour {

	public float springStrength = 8f;

	UIScrollView FindView() {
		UIScrollView view = NGUITools.FindInParents<UIScrollView>( gameObject );
		// When the marker sits outside the view, the search falls back to the parent's subtree,
		// inactive objects included.
		if( view == null && transform.parent != null ) view = transform.parent.GetComponentInChildren<UIScrollView>( true );
		return view;
	}

	public void ReAxis() {
		UIScrollView view = FindView();
		if( view == null ) return;
		Transform closest = null;
		// With no rows, closest stays null and AxisOn returns without moving.
		float min = float.MaxValue;
		foreach( UIDragScrollItemView row in view.GetComponentsInChildren<UIDragScrollItemView>() ) {
			float dist = ( row.transform.position - transform.position ).sqrMagnitude;
			if( dist < min ) {
				min = dist;
				closest = row.transform;
			}
		}
		AxisOn( view, closest, true );
	}

	public void AxisOnIndex( int index, bool spring ) {
		UIScrollView view = FindView();
		if( view == null ) return;
		foreach( UIDragScrollItemView row in view.GetComponentsInChildren<UIDragScrollItemView>( true ) ) {
			if( row.ItemIndex == index ) {
				AxisOn( view, row.transform, spring );
				return;
			}
		}
	}

	void AxisOn( UIScrollView view, Transform target, bool spring ) {
		if( target == null || view.panel == null ) return;
		Transform panelTrans = view.panel.cachedTransform;
		// Both points are taken in the panel's local space, the units the panel moves in. For
		// example, a row 40 above the marker gives offset.y of 40, and the panel moves down by 40.
		Vector3 offset = panelTrans.InverseTransformPoint( target.position ) - panelTrans.InverseTransformPoint( transform.position );
		if( !view.canMoveHorizontally ) offset.x = 0f;
		if( !view.canMoveVertically ) offset.y = 0f;
		offset.z = 0f;
		// The spring's target is the panel position minus the offset, which brings the row onto
		// the marker.
		if( spring ) SpringPanel.Begin( view.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength );
		else view.MoveRelative( -offset );
	}
}
