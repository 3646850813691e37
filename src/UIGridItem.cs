using UnityEngine;

/// <summary>
/// Holder of the pooled rows of a UIScrollItemView; the view's BuildItem lays out the rows placed
/// under it.
/// </summary>
public class UIGridItem : MonoBehaviour {
}
