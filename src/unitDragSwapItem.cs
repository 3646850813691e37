using UnityEngine;
using SSL;

/// <summary>
/// Deck slot card that can be tapped or dragged onto another slot. A tap sends deckSlotNum to
/// targetClick's strClickFunc. Dropping a dragged slot on another one sends a SwapSlotInfo to the
/// drop slot's targetSwap/strSwapFunc. A slot with preventDrag can still be tapped but is neither
/// dragged nor a drop target.
/// </summary>
public class unitDragSwapItem : MonoBehaviour
{
	public class SwapSlotInfo
	{
		public DeckSlotNum	sourceSlotNum	= DeckSlotNum.None;
		public DeckSlotNum	targetSlotNum	= DeckSlotNum.None;
	}

	public GameObject	targetClick;
	public string		strClickFunc	= string.Empty;
	public GameObject	targetSwap;
	public string		strSwapFunc		= string.Empty;
	public DeckSlotNum	deckSlotNum		= DeckSlotNum.None;
	public bool			preventDrag		= false;

	private bool		_isDragging		= false;

	public bool IsDragging { get { return _isDragging; } }

	void OnClick()
	{
		if (_isDragging)
		{
			return;
		}

		if (null != targetClick && false == string.IsNullOrEmpty(strClickFunc))
		{
			targetClick.SendMessage(strClickFunc, deckSlotNum, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnDragStart()
	{
		if (false == preventDrag)
		{
			_isDragging = true;
		}
	}

	void OnDragEnd()
	{
		_isDragging = false;
	}

	/// <summary>
	/// NGUI sends OnDrop to the object under the touch, with the dragged object.
	/// </summary>
	void OnDrop(GameObject dragged)
	{
		if (preventDrag || null == dragged || dragged == gameObject)
		{
			return;
		}

		unitDragSwapItem source = dragged.GetComponent<unitDragSwapItem>();
		if (null == source || source.preventDrag)
		{
			return;
		}
		source._isDragging = false;

		if (source.deckSlotNum == deckSlotNum)
		{
			return;
		}

		SwapSlotInfo info = new SwapSlotInfo();
		info.sourceSlotNum = source.deckSlotNum;
		info.targetSlotNum = deckSlotNum;

		if (null != targetSwap && false == string.IsNullOrEmpty(strSwapFunc))
		{
			targetSwap.SendMessage(strSwapFunc, info, SendMessageOptions.DontRequireReceiver);
		}
	}
}
