using UnityEngine;

/// <summary>
/// One row of a UIDraggablePanel2: the row object and the data index it shows.
/// </summary>
public class UIListItem {
	public GameObject Target;
	public int Index;
}
