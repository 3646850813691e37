/// <summary>
/// Drag forwarder of a pooled row: ItemIndex is the data index the row shows now, which sets
/// where UIScrollItemView places it.
/// </summary>
public class UIDragScrollItemView : UIDragScrollView {
	public int ItemIndex;
}
