/*
 * Lets the player pick an assistant for a battle. Candidates whose MercenaryTime falls before the
 * current server day are collected into `currAssistantList`, keyed by GID: character mercenaries
 * first, then friends sorted by `CompareAssistants`. A fixed pool of `ItemCreateCount` rows is
 * created once and recycled by the scroll view. Each row is bound to the entry at its `ItemIndex`
 * in the enumeration of `currAssistantList.Values`, and unbound rows are parked under
 * `gridHideItem`. Choosing a row checks the deck's Ki, sends `SetMercenary`, then runs the
 * callback given to `SetAssistantPopup` and hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

public class unitDAssistantPopup : sslDialogUnit
{
	public float dialogRootXOffset = 5f;

	public float cardSpawnX;

	public float cardSpawnY = 0.265f;

	[SerializeField]
	private GameObject prefAssistantItem;

	[SerializeField]
	private UIScrollItemView scrollView;

	[SerializeField]
	private UIGridItem gridActiveItem;

	[SerializeField]
	private GameObject gridHideItem;

	[SerializeField]
	private UICenterOnItem axisItem;

	[SerializeField]
	private GameObject emptyText;

	private Action _SendFunction;

	private long _AssistantGID;

	private int _currMyDeckNum;

	private List<GameObject> InstAssistantLists = new List<GameObject>();

	public Dictionary<long, FriendCommonData> currAssistantList = new Dictionary<long, FriendCommonData>();

	/// <summary>
	/// Integer form of midnight on the current server day; candidates whose converted MercenaryTime
	/// is below it are available.
	/// </summary>
	private int _toDay;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// Started without waiting, so the back button action is registered while the list is still
		// loading.
		StartCoroutine(MakeAssistantList());
		AndroidManager.I.SetBackButtonAction(ClickClose);
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	private IEnumerator MakeAssistantList()
	{
		_toDay = NetUtil.GetIntByDateTime(DateTime.Parse($"{DB_Result.I.ServerTime.ToString("yyyy-MM-dd")} 00:00:00"));
		List<FriendCommonData> tempAssistantList = new List<FriendCommonData>();
		currAssistantList.Clear();
		bool requesting = true;
		RM.GetMercenary().RequestSuccess(delegate
		{
			requesting = false;
		});
		while (requesting)
		{
			yield return new WaitForEndOfFrame();
		}
		foreach (KeyValuePair<long, RO_Mercenary> MercenaryData in DB_Character.O.Mercenary)
		{
			RO_Mercenary mercenary = MercenaryData.Value;
			if (NetUtil.GetIntByDateTime(mercenary.MercenaryTime) < _toDay)
			{
				// `Dictionary.Add` throws on a duplicate key, so a GID present among both
				// mercenaries and friends fails at the friend insert below.
				currAssistantList.Add(mercenary.MID, MercenaryData.Value.GetFriendCommonData());
			}
		}
		SortedDictionary<long, object>.Enumerator friendEnumerator = DB_Friend.I.GetEnumerator();
		while (friendEnumerator.MoveNext())
		{
			DB_BaseFriend.Row rows = (DB_BaseFriend.Row)friendEnumerator.Current.Value;
			if (NetUtil.GetIntByDateTime(rows.MercenaryTime) < _toDay)
			{
				tempAssistantList.Add(rows.GetFriendCommonData());
			}
		}
		tempAssistantList.Sort(CompareAssistants);
		if (0 < tempAssistantList.Count)
		{
			for (int i = 0; i < tempAssistantList.Count; i++)
			{
				currAssistantList.Add(tempAssistantList[i].FriendGID, tempAssistantList[i]);
			}
		}
		// The pool size does not depend on the number of entries; rows stay disabled until
		// `UpdateFirst` enables them.
		for (int i = 0; i < scrollView.ItemCreateCount; i++)
		{
			GameObject objAssistant_Item = NGUITools.AddChild(gridActiveItem.gameObject, prefAssistantItem);
			ctrlAssistant_Item itemOnce = objAssistant_Item.GetComponent<ctrlAssistant_Item>();
			yield return StartCoroutine(itemOnce.Restore(null));
			itemOnce.ControlDisable();
			objAssistant_Item.gameObject.name = $"Assistant Item {i}";
			InstAssistantLists.Add(objAssistant_Item);
			UIDragScrollItemView scriptIndex = itemOnce.dragScroll;
			if (scriptIndex != null)
			{
				scriptIndex.ItemIndex = i;
			}
		}
		scrollView.gameObject.SetActive(true);
		// Never smaller than the pool, e.g. 3 entries with a pool of 8 give 8.
		scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, currAssistantList.Count);
		scrollView.BuildItem();
		axisItem.ReAxis();
		StartCoroutine(UpdateList(first: true));
	}

	public void SetAssistantPopup(Action SendFunction, int currMyDeckNum)
	{
		// A null callback is ignored, and the deck number is then not stored either.
		if (SendFunction != null)
		{
			_SendFunction = SendFunction;
			_currMyDeckNum = currMyDeckNum;
		}
	}

	private IEnumerator UpdateFirst()
	{
		// Binds row i to the i-th entry, so with 3 entries and 8 rows, rows 0–2 are filled and
		// rows 3–7 are moved to the hidden grid. Because only rows below the entry count match,
		// the first `SettingCount` rows are exactly the bound ones.
		int SettingCount = 0;
		for (int i = 0; i < InstAssistantLists.Count; i++)
		{
			GameObject itemObject = InstAssistantLists[i];
			ctrlAssistant_Item scriptItem = itemObject.GetComponent<ctrlAssistant_Item>();
			UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
			if (scriptIndex != null && scriptItem != null)
			{
				int di = 0;
				foreach (FriendCommonData data in currAssistantList.Values)
				{
					if (di == i)
					{
						SSLUtil.AttachChild(gridActiveItem.gameObject, itemObject);
						SettingCount++;
						scriptIndex.ItemIndex = di;
						StartCoroutine(scriptItem.SetAssistantItem(CallBackFunction, data));
						break;
					}
					di++;
				}
			}
			scriptItem.ControlEnable();
		}
		for (int hi = SettingCount; hi < InstAssistantLists.Count; hi++)
		{
			SSLUtil.AttachChild(gridHideItem, InstAssistantLists[hi].gameObject);
		}
		scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, currAssistantList.Count);
		scrollView.ResetBuildItem();
		axisItem.ReAxis();
		yield return null;
	}

	private IEnumerator UpdateCurrent()
	{
		// Rebinds each row to the entry at its current `ItemIndex`, which the scroll view changes
		// while recycling rows. The method is reached through `OnMsg_ItemPosChange`.
		int Count = 0;
		List<GameObject> matchedItems = new List<GameObject>();
		for (int i = 0; i < InstAssistantLists.Count; i++)
		{
			GameObject itemObject = InstAssistantLists[i];
			ctrlAssistant_Item scriptItem = itemObject.GetComponent<ctrlAssistant_Item>();
			scriptItem.ControlEnable();
			UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
			if (scriptIndex != null && scriptItem != null)
			{
				int di = 0;
				foreach (FriendCommonData data in currAssistantList.Values)
				{
					if (di == scriptIndex.ItemIndex)
					{
						SSLUtil.AttachChild(gridActiveItem.gameObject, itemObject);
						StartCoroutine(scriptItem.SetAssistantItem(CallBackFunction, data));
						matchedItems.Add(itemObject);
						Count++;
						break;
					}
					di++;
				}
			}
		}
		scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, currAssistantList.Count);
		scrollView.ResetBuildItem();
		int hi;
		// Rows that did not match an entry in the loop above are hidden.
		for (hi = 0; hi < InstAssistantLists.Count; hi++)
		{
			GameObject hideItem = InstAssistantLists[hi];
			UIDragScrollItemView scriptItem = hideItem.GetComponentInChildren<UIDragScrollItemView>();
			if (hideItem != null && scriptItem != null && !matchedItems.Contains(hideItem))
			{
				SSLUtil.AttachChild(gridHideItem, hideItem);
			}
		}
		yield return null;
	}

	public IEnumerator UpdateList(bool first = false)
	{
		int ListCount = currAssistantList.Count;
		if (ListCount > 0)
		{
			emptyText.SetActive(false);
		}
		else
		{
			emptyText.SetActive(true);
		}
		if (first)
		{
			yield return StartCoroutine(UpdateFirst());
		}
		else
		{
			yield return StartCoroutine(UpdateCurrent());
		}
		yield return null;
	}

	private bool IsEnoughKi()
	{
		// Combat Ki is the deck cost times the elemental reduction factor, or the plain cost when
		// the factor is 0. For example, cost 40 with factor 0.9 gives 36, and the player's Ki must
		// be at least that. `Math.Round` rounds halves to even, so 22.5 becomes 22.
		int totalAmount = RO_Deck.GetDeck(_currMyDeckNum, 0L).Attribute.Cost;
		float result = 0f;
		float Reduced_KI = RO_Card.GetEleBuffKiDecCombat(RO_Deck.GetDeck(_currMyDeckNum, 0L).Attribute.Elemental);
		result = ((Reduced_KI != 0f) ? (totalAmount * Reduced_KI) : totalAmount);
		double CombatKi = Math.Round(result);
		if ((int)DB_Character.O.Ki.Value >= CombatKi)
		{
			return true;
		}
		return false;
	}

	private int CompareAssistants(FriendCommonData data1, FriendCommonData data2)
	{
		// Orders by earlier MercenaryTime day, then higher friend level, then higher leader card
		// ATK plus HP, then nickname ascending by culture-sensitive `string.Compare`.
		int data1_Time = NetUtil.GetIntByDateTime(DateTime.Parse($"{data1.MercenaryTime.ToString("yyyy-MM-dd")} 00:00:00"));
		int data2_Time = NetUtil.GetIntByDateTime(DateTime.Parse($"{data2.MercenaryTime.ToString("yyyy-MM-dd")} 00:00:00"));
		if (data1_Time != data2_Time)
		{
			return (data1_Time < data2_Time) ? -1 : 1;
		}
		if ((0 != data1.FriendLv || 0 != data2.FriendLv) && data1.FriendLv != data2.FriendLv)
		{
			return (data1.FriendLv > data2.FriendLv) ? -1 : 1;
		}
		InventoryData data1_LeaderCard = new InventoryData(data1.FriendLeaderCardID, data1.FriendLeaderCardLv, data1.FriendLeaderCardRank);
		InventoryData data2_LeaderCard = new InventoryData(data2.FriendLeaderCardID, data2.FriendLeaderCardLv, data2.FriendLeaderCardRank);
		int data1_LeaderCardAttack = data1_LeaderCard.GetATK + data1_LeaderCard.GetHP;
		int data2_LeaderCardAttack = data2_LeaderCard.GetATK + data2_LeaderCard.GetHP;
		if ((0 != data1_LeaderCardAttack || 0 != data2_LeaderCardAttack) && data1_LeaderCardAttack != data2_LeaderCardAttack)
		{
			return (data1_LeaderCardAttack > data2_LeaderCardAttack) ? -1 : 1;
		}
		int compareName = string.Compare(data1.FriendNickName, data2.FriendNickName);
		if (0 != compareName)
		{
			return (0 > compareName) ? -1 : 1;
		}
		return 0;
	}

	public void OnMsg_ItemPosChange()
	{
		StartCoroutine(UpdateList());
	}

	public void CallBackFunction(long AssistantGID)
	{
		// With too little Ki the Ki popup opens and nothing is sent; `int.MinValue` is treated as
		// no assistant chosen.
		if (!IsEnoughKi())
		{
			sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
		}
		else if (_SendFunction != null && AssistantGID != int.MinValue)
		{
			_AssistantGID = AssistantGID;
			// The indexer throws `KeyNotFoundException` if the GID is not in the current list.
			FriendCommonData fCData = currAssistantList[AssistantGID];
			RM.SetMercenary(fCData.FriendGID, fCData.FriendLeaderCardID, fCData.FriendLeaderCardLv, fCData.FriendLeaderCardRank).RequestSuccess(delegate
			{
				// The caller's callback runs and the popup hides only after the server accepts the
				// assistant.
				_SendFunction();
				Hide();
			});
		}
	}

	public void ClickClose()
	{
		// Input is re-allowed for everything after the popup hides.
		Hide();
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
