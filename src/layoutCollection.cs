/*
 * Runs a collection browsing screen. Initialize opens the coin and main-menu dialogs and disables
 * them, loads an optional background material, keeps only the collection templates allowed by the
 * active season, then builds a fixed pool of list items plus one separate expanded item and binds
 * the pool to templates. Pool items are bound by position in CollectionTemplate's enumeration
 * order, and items left over are parked under gridHideItem. Expanding an item locks the pool and
 * shows the expanded panel; collapsing unlocks it and rebinds. The card-list button slides the
 * frame out and opens a popup whose return message slides it back.
 */
using UnityEngine;
using Mosframe;
using System.Collections.Generic;
using System.Collections;
using SSL;
using Dorvaria.Japan;

public class layoutCollection : sslLayoutUnit {
	public GameObject prefCollectonItem;			// 컬렉션 아이템 프리팹
	public GameObject panelCollectonEach;           // 컬렉션 펼쳐 보기
	public GameObject layerList;                    // List 전체 레이어
	public UIScrollItemView scrollView;             // Scroll View
	public UIGridItem gridItem;                     // Grid Item
	public GameObject gridHideItem;					// Grid Hide Item
	public UICenterOnItem axisPos;                  // Grid 중앙 위치 표식
	public UITexture texBackground;                 // 배경 텍스쳐
	public string texBackgroundName = string.Empty;	// 배경 텍스쳐 이름
	public GameObject layerNpc;						// NPC Layer

	[SerializeField]
	private TweenPosition TPos;						// 트윈포지션
	[SerializeField]
	private GameObject btn_CardsPopup;				// 카드 팝업
	[SerializeField]
	private GameObject layerNPC;					// NPC

	protected unitDMainMenu dialogMainMenu;
	protected unitDCoinCollection dialogCoin;


	/// <summary>
	/// Pool created once in BuildCollectionList with scrollView.ItemCreateCount entries; every
	/// rebind and Shutdown walks it by index.
	/// </summary>
	private List<GameObject> InstSummeryLists = new List<GameObject>();
	/// <summary>
	/// Keyed by CollectionID and rebuilt by SetSeasonCollectionList; its enumeration order is what
	/// the list treats as item position.
	/// </summary>
	public Dictionary<int, CT_CollectionInfos.Row> CollectionTemplate = new Dictionary<int, CT_CollectionInfos.Row>();
	public Dictionary<int, CollectionData> Collection = new Dictionary<int, CollectionData>();
	/// <summary>
	/// Separate instance under panelCollectonEach, not part of the pool; filled on demand by
	/// ItemExtend.
	/// </summary>
	ctrlCollectionList_Item itemExtend;				// 펼침 Item

	/// <summary>
	/// Empty until the first card-list popup is created; later opens reuse the same dialog, and
	/// Shutdown clears it after hiding it.
	/// </summary>
	System.Guid cardsListPopupID = System.Guid.Empty;
	private List<CT_CollectionInfos.Row> viewList = new List<CT_CollectionInfos.Row>();
	/// <summary>
	/// Cleared while the frame is slid out for the card list, which blocks the guide popup in
	/// MsgClickGuidePopup.
	/// </summary>
	bool useGuidePopup = true;

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// The dialog is shown and immediately disabled in its creation callback; LayoutEnable
		// turns it on when this layout becomes active.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection, (createGuid) =>
		{
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
			if (null != dialogCoin)
			{
				dialogCoin.DialogDisable();
			}
		}, false));

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu, (createGuid) =>
		{
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
			if (null != dialogMainMenu)
			{
				dialogMainMenu.DialogDisable();
			}
		}, false));

		yield return StartCoroutine(InitializeSync());
		// The expanded panel stays hidden until ItemExtend activates it.
		panelCollectonEach.SetActive(false);
		scrollView.gameObject.SetActive(true);
	}

	public override IEnumerator Shutdown() {
		if (null != dialogMainMenu)
		{
			dialogMainMenu.Hide();
		}

		if (null != dialogCoin)
		{
			dialogCoin.Hide();
		}

		if (System.Guid.Empty != cardsListPopupID)
		{
			unitDCollectionCardListPopup cardListPopup = sslProcess.I.Layer.GetDialogAgent().Find(cardsListPopupID) as unitDCollectionCardListPopup;
			if (null != cardListPopup)
			{
				cardListPopup.Hide();
			}

			cardsListPopupID = System.Guid.Empty;
		}

		// Panels and the expanded item are reactivated before their Release coroutines run and
		// before DestroyImmediate removes them.
		panelCollectonEach.SetActive(true);
		scrollView.gameObject.SetActive(true);
		itemExtend.gameObject.SetActive(true);
		yield return StartCoroutine(itemExtend.Release());
		DestroyImmediate(itemExtend.gameObject, true);

		// Each pool item has its controls re-enabled and its Release awaited before it is
		// destroyed, one item after another.
		for (int i = 0; i < InstSummeryLists.Count; i++)
		{
			GameObject collection_Item = InstSummeryLists[i];
			ctrlCollectionList_Item script = collection_Item.GetComponent<ctrlCollectionList_Item>();
			if (null != script)
			{
				script.ControlEnable();
				yield return StartCoroutine(script.Release());
			}
			DestroyImmediate(collection_Item, true);
		}
		InstSummeryLists.Clear();
		ctrlLayerNpc scriptNpc = layerNpc.GetComponent<ctrlLayerNpc>();
		if (null != scriptNpc)
		{
			layerNpc.SetActive(true);
			yield return StartCoroutine(scriptNpc.Release());
		}

		prefCollectonItem = null;

		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(SoundUnit.ID_BGM.sound_bgm_etc03_v2);
		
		if (null != dialogMainMenu)
		{
			dialogMainMenu.DialogEnable();
		}

		if (null != dialogCoin)
		{
			dialogCoin.DialogEnable();
		}

		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		if (null != dialogMainMenu)
		{
			dialogMainMenu.DialogDisable();
		}

		if (null != dialogCoin)
		{
			dialogCoin.DialogDisable();
		}

		base.LayoutDisable();
	}

	IEnumerator InitializeSync()
	{
		// Background loading is skipped when either the target texture or the asset name is
		// missing.
		if ((null != texBackground) && (false == string.IsNullOrEmpty(texBackgroundName)))
		{
			yield return StartCoroutine(LoadBundle(ePathT.Tex2DBack, texBackgroundName));
			Material matBackground = GetBundleAsset<Material>(ePathT.Tex2DBack, texBackgroundName);
			if ((null != matBackground) && (null != texBackground))
			{
				texBackground.material = matBackground;
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}

		// Must run before BuildCollectionList, which sizes the scroll view from
		// CollectionTemplate.Count.
		SetSeasonCollectionList();

		GameObject objCollection_Each = NGUITools.AddChild(panelCollectonEach, prefCollectonItem);
		if (null != objCollection_Each)
		{
			objCollection_Each.gameObject.name = "Item Extend";
			itemExtend = objCollection_Each.GetComponent<ctrlCollectionList_Item>();
			yield return StartCoroutine(itemExtend.Restore());
		}
		yield return StartCoroutine(BuildCollectionList());
		yield return StartCoroutine(UpdateList(true));
	}

	public void SetSeasonCollectionList()
	{
		//시즌 번호가 현재보다 작은 컬렉션이나 시즌번호는 같는데 시즌 개최 회수가 현재보다 작거나 같은 컬렉션만 출력합니다.
		CollectionTemplate.Clear();

		var DB_SeasonRow = DB_Season.I.GetActiveEvent<DB_Season.Row>();
		// With no active season event, CollectionTemplate stays empty and Collection gets no new
		// entries. Example: SeasonID 5 and Attribute.Type 1 accept rows with SeasonNumber 4, and
		// rows with SeasonNumber 5 and SeasonHalf 0 or 1; SeasonHalf 2 or SeasonNumber 6 are
		// rejected.
		if (null != DB_SeasonRow)
		{
			var itr = CT_CollectionInfos.I.GetEnumerator();
			while (itr.MoveNext())
			{
				CT_CollectionInfos.Row row = (CT_CollectionInfos.Row)itr.Current.Value;

				if (row.SeasonNumber < DB_SeasonRow.SeasonID)
				{
					CollectionTemplate.Add((int)row.CollectionID, row);
				}
				else if (row.SeasonNumber == DB_SeasonRow.SeasonID && row.SeasonHalf <= DB_SeasonRow.Attribute.Type)
				{
					CollectionTemplate.Add((int)row.CollectionID, row);
				}
			}

			var itrColl = CollectionTemplate.GetEnumerator();
			while (itrColl.MoveNext())
			{
				var keyValue = itrColl.Current;
				// One CollectionData is created for each accepted template key.
				CollectionData data = new CollectionData(keyValue.Key);
				Collection.Add(itrColl.Current.Key, data);
			}
		}
	}

	IEnumerator BuildCollectionList()
	{
		// The pool size comes from the scroll view, not from the number of templates, so some
		// items may have nothing to show.
		for (int i = 0; i < scrollView.ItemCreateCount; ++i)
		{
			GameObject objCollection_Item = NGUITools.AddChild(gridItem.gameObject, prefCollectonItem);
			ctrlCollectionList_Item script = objCollection_Item.GetComponent<ctrlCollectionList_Item>();
			if (null != script)
			{
				yield return StartCoroutine(script.Restore());
			}
			objCollection_Item.gameObject.name = string.Format("CollectionItem {0}", i);
			InstSummeryLists.Add(objCollection_Item);

			// The item's initial ItemIndex is its pool position, which UpdateFirst later matches
			// against the template order.
			script._scriptIndex = objCollection_Item.GetComponentInChildren<UIDragScrollItemView>();
			if (null != script._scriptIndex)
			{
				script._scriptIndex.ItemIndex = i;
			}
		}

		// Example: 8 created items and 20 templates give ItemMax 20; 8 items and 3 templates give
		// 8.
		scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, CollectionTemplate.Count);
		scrollView.BuildItem();

		axisPos.ReAxis();

		yield return null;
	}
	
	/// <summary>
	/// Every pool item's controls are disabled first, so the list can't be used while the expanded
	/// view is open. The expanded item then takes the clicked item's scroll index and template,
	/// with the flag set to true.
	/// </summary>
	public IEnumerator ItemExtend(CT_CollectionInfos.Row local, UIDragScrollItemView scriptIndex)
	{
		for (int i = 0; i < InstSummeryLists.Count; i++)
		{
			ctrlCollectionList_Item hideItem = InstSummeryLists[i].GetComponent<ctrlCollectionList_Item>();
			hideItem.ControlDisable();
		}

		if (null != itemExtend)
		{
			panelCollectonEach.SetActive(true);
			itemExtend._scriptIndex = scriptIndex;
			yield return StartCoroutine(itemExtend.CollectionItemSetting(this, local, true));
		}
	}

	/// <summary>
	/// Reverses ItemExtend, then rebinds the pool through MsgClickFlip, which runs UpdateList
	/// without the first flag.
	/// </summary>
	public IEnumerator ItemCollapse()
	{
		panelCollectonEach.SetActive(false);
		layerList.gameObject.SetActive(true);

		for (int i = 0; i < InstSummeryLists.Count; i++)
		{
			ctrlCollectionList_Item hideItem = InstSummeryLists[i].GetComponent<ctrlCollectionList_Item>();
			hideItem.ControlEnable();
		}

		MsgClickFlip();
		yield return null;
	}

	public IEnumerator UpdateList(bool first = false){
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

	/// <summary>
	/// Pool item i is bound to the i-th template by scanning the enumeration from the start each
	/// time, and each setting is awaited. Example: 8 items and 3 templates bind items 0 to 2, leave
	/// SettingCount at 3, and move items 3 to 7 under gridHideItem.
	/// </summary>
	IEnumerator UpdateFirst()
	{
		int SettingCount = 0;

		for (int i = 0; i < InstSummeryLists.Count; i++)
		{
			GameObject itemObject = InstSummeryLists[i];
			UIDragScrollItemView scriptIndex = itemObject.GetComponentInChildren<UIDragScrollItemView>();
			ctrlCollectionList_Item scriptItem = itemObject.GetComponent<ctrlCollectionList_Item>();

			if ((null != scriptIndex) && (null != scriptItem))
			{
				int count = 0;
				var itr = CollectionTemplate.GetEnumerator();
				while (itr.MoveNext())
				{
					var data = itr.Current.Value;
					if (count == i)
					{
						SSLUtil.AttachChild(gridItem.gameObject, itemObject);
						++SettingCount;

						// This resets the index to the item's pool position, since count equals i
						// here.
						scriptIndex.ItemIndex = count;
						yield return StartCoroutine(scriptItem.CollectionItemSetting(this, data, false));
						break;
					}
					++count;
				}
			}
		}

		for (int i = SettingCount; i < InstSummeryLists.Count; ++i)
		{
			SSLUtil.AttachChild(gridHideItem.gameObject, InstSummeryLists[i].gameObject);
		}

		scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, CollectionTemplate.Count);
		scrollView.ResetBuildItem();

		axisPos.ReAxis();

		yield return null;
	}

	/// <summary>
	/// Binds each item to the template at its current ItemIndex, which the scroll view may have
	/// moved, rather than at its pool position. The setting coroutines are started without waiting
	/// for them.
	/// </summary>
	IEnumerator UpdateCurrent()
	{
		int Count = 0;
		for (int i = 0; i < InstSummeryLists.Count; i++)
		{
			GameObject itemObject = InstSummeryLists[i];
			UIDragScrollItemView scriptIndex = itemObject.GetComponentInChildren<UIDragScrollItemView>();
			ctrlCollectionList_Item scriptItem = itemObject.GetComponent<ctrlCollectionList_Item>();

			if ((null != scriptIndex) && (null != scriptItem))
			{
				int count = 0;
				var itr = CollectionTemplate.GetEnumerator();
				while (itr.MoveNext())
				{
					var data = itr.Current.Value;
					if (count == scriptIndex.ItemIndex)
					{
						SSLUtil.AttachChild(gridItem.gameObject, itemObject);
						StartCoroutine(scriptItem.CollectionItemSetting(this, data, false));
						Count++;
						break;
					}
					count++;
				}
			}
		}
        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, CollectionTemplate.Count);
        scrollView.ResetBuildItem();

        // Pool entries from position Count onward, Count being how many items were bound, are
        // moved under gridHideItem.
        for (int i = Count; i < InstSummeryLists.Count; i++)
        {
            GameObject hideItem = InstSummeryLists[i];
			Transform t = hideItem.transform;
			UIDragScrollItemView scriptItem = t.GetComponentInChildren<UIDragScrollItemView>();
            if ((null != hideItem) && (null != scriptItem))
			{
				SSLUtil.AttachChild(gridHideItem.gameObject, hideItem);
			}
		}

		yield return null;
	}

	/// <summary>
	/// The first call creates the popup, reads its id with GetLastID, makes it send
	/// MsgReturnToCollectionLayer to this object, and scrolls the main menu to the top. Later calls
	/// only bring the existing popup back in.
	/// </summary>
	IEnumerator OpenCardListPopup()
	{
		bool isFirst = false;

		if (System.Guid.Empty == cardsListPopupID)
		{
			isFirst = true;
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CollectionCardListPopup, null, true));
			cardsListPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();			
		}

		unitDCollectionCardListPopup cardListPopup = sslProcess.I.Layer.GetDialogAgent().Find(cardsListPopupID) as unitDCollectionCardListPopup;
		if (null != cardListPopup)
		{
			if (isFirst)
			{
				cardListPopup.SetCollectionCardListPopup(gameObject, "MsgReturnToCollectionLayer");
				dialogMainMenu.GotoTop();
			}
			else
			{
				cardListPopup.FrameInOpenedPopup();
			}
		}

		// Clicks for KEY_EVENT are allowed again once the popup is shown or brought back in.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	// 팝업창 날라 오기 & 날라 가기
	IEnumerator MoveFrame(bool isIn)
	{
		// v is always true, so v == isIn equals isIn: the button and NPC layer come back after
		// sliding in and are hidden after sliding out.
		var v = true;
		if (isIn)
		{
			// Back으로 터치 할 때 TPos.from으로 갔다가
			Vector3 pos = TPos.gameObject.transform.localPosition;
			// When sliding back in, the frame is first moved 2560 units to the right of where it
			// is.
			pos.x = pos.x + 2560f;
			TPos.gameObject.transform.localPosition = pos;
			useGuidePopup = true;
		}
		else
		{
			// Card List 터치 할 때 TPos.to
			useGuidePopup = false;
		}

		if (null != TPos)
		{
			TPos.enabled = true;

			// Sliding in tweens x from 1280 to 0, and sliding out tweens from 0 to -1280, each
			// taking 0.5 seconds.
			TPos.from = isIn ? new Vector3(1280, 0f, 0f) : new Vector3(0f, 0f, 0f);
			TPos.to = isIn ? new Vector3(0f, 0f, 0f) : new Vector3(-1280f, 0f, 0f);
			TPos.duration = 0.5f;
			TPos.ResetToBeginning();
		}

		// The wait matches the tween duration, so the visibility changes below happen after the
		// slide ends.
		yield return new WaitForSeconds(0.5f);
		btn_CardsPopup.SetActive(v == isIn);
		layerNPC.SetActive(v == isIn);

		// Clicks for KEY_EVENTDIALOG are allowed again after the slide.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

	public void MsgClickFlip()
	{
		StartCoroutine(UpdateList());
	}

	/// <summary>
	/// Both coroutines run at the same time: the frame slides out while the popup opens.
	/// </summary>
	public void MsgClickCardListPopup()
	{
		StartCoroutine(MoveFrame(false));
		StartCoroutine(OpenCardListPopup());
	}

	/// <summary>
	/// Called by name from the card-list popup, as set up in OpenCardListPopup.
	/// </summary>
	public void MsgReturnToCollectionLayer()
	{
		StartCoroutine(MoveFrame(true));
	}

	public void MsgClickGuidePopup()
	{
		// The guide opens only when isInputSignal is set and the frame is not slid out; otherwise
		// all clicks are simply allowed again.
		if (true == isInputSignal && useGuidePopup)
		{
			sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllowAll();
		}
	}
}
