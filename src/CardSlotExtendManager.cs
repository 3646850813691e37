using UnityEngine;
using System;
using System.Collections;
using Dorvaria.Japan;
using SSL;

/// <summary>
/// Added to the dialog agent in ProcessInitReady; opens the flows for a full card box (the deck
/// screen's card box button opens them at any fill, and is told how full the box is). With a card
/// box extension item owned, OpenExptendItemUsePopup offers to use it. Without one,
/// CardInventoyExtendFlowPopup offers the shop's expansion tab or the card sale screen; the
/// caller may be told which was chosen (funcExpansion when the shop closes, funcCardSale
/// instead of moving to the sale screen).
/// </summary>
public class CardSlotExtendManager : MonoBehaviour
{
	private GameObject	_closeTimeCaller	= null;
	private string		_funcExpansion		= string.Empty;
	private string		_funcCardSale		= string.Empty;

	public IEnumerator CardInventoyExtendFlowPopup(GameObject closeTimeCaller, string funcExpansion, string funcCardSale)
	{
		_closeTimeCaller	= closeTimeCaller;
		_funcExpansion		= funcExpansion;
		_funcCardSale		= funcCardSale;

		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		yield return StartCoroutine(agent.ConfirmDialog(
			DB_Character.O.Cards.Count < DB_Character.O.MaxCard.Value		// the deck screen's button: how full the box is
				? string.Format(Localization.Get("CardSlotExtendManager3"), DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value)
				: Localization.Get("CardSlotExtendManager0"),		// card box is full
			Localization.Get("CardSlotExtendManager1"),		// expand
			Localization.Get("CardSlotExtendManager2"),		// sell cards
			SelectExpansion,
			SelectCardSale,
			Localization.Get("common8"),
			eNpcPopupT.NpcPopup_Kami));
	}

	public IEnumerator OpenExptendItemUsePopup()
	{
		RO_Item item = RO_Item.GetItem(Table.Enumerations.MaterialType.Expansion);
		if (null == item)
		{
			yield return StartCoroutine(CardInventoyExtendFlowPopup(null, string.Empty, string.Empty));
			yield break;
		}

		ItemData itemData = item.GetItemData();
		CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[itemData.ItemID];
		string title = (null != itemInfo) ? itemInfo.Name : string.Empty;

		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		yield return StartCoroutine(agent.LockDialog(eLoadingVis.Network));
		yield return StartCoroutine(agent.Show(eDialogInst.ItemUsePopup, null, true));

		unitDItemUsePopup popup = agent.Find(agent.GetLastID()) as unitDItemUsePopup;
		if (null != popup)
		{
			yield return StartCoroutine(popup.Setting(gameObject, "MsgExtendItemUsed", title, itemData));
		}

		agent.UnLockDialog(eLoadingVis.Network);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

	/// <summary>
	/// From the item use popup once the server has taken the item; the current screen's UpdateData shows the new box size.
	/// </summary>
	public void MsgExtendItemUsed()
	{
		sslLayoutUnit layout = sslProcess.I.Layer.CurrentLayoutUnit;
		if (null != layout) layout.UpdateData();
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	private void SelectExpansion()
	{
		StartCoroutine(OpenExpansionShop());
	}

	private IEnumerator OpenExpansionShop()
	{
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		yield return StartCoroutine(agent.LockDialog(eLoadingVis.Network));
		yield return StartCoroutine(agent.Show(eDialogInst.ShopPopup, null, true));

		unitDShopPopup shopPopup = agent.Find(agent.GetLastID()) as unitDShopPopup;
		if (null != shopPopup)
		{
			if (null != _closeTimeCaller && false == string.IsNullOrEmpty(_funcExpansion))
			{
				shopPopup.SetCloseFunc(_closeTimeCaller, _funcExpansion);
			}
			yield return StartCoroutine(shopPopup.SetItemToTop(Table.Enumerations.ShopType.Expansion));
		}

		agent.UnLockDialog(eLoadingVis.Network);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

	private void SelectCardSale()
	{
		sslProcess.I.GetInput.SetClickAllowAll();

		if (null != _closeTimeCaller && false == string.IsNullOrEmpty(_funcCardSale))
		{
			_closeTimeCaller.SendMessage(_funcCardSale, SendMessageOptions.DontRequireReceiver);
			return;
		}

		if (false == sslProcess.I.Layer.IsLayoutContainType(eLayOutInst.Sale))
		{
			sslProcess.I.Layer.Change(eLayOutInst.Sale);
		}
	}
}
