using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Dorvaria.Japan;

public class layoutGacha : sslLayoutUnit
{
	// ネット未接続、またはネット接続処理中.
	// 結果取得中.
	// 結果取得後.
	public enum State
	{
        None,
		NetOk,
		Result,
	}

	private State _currentState;

	public State currentState { get { return _currentState; } }

    // ガチャ再召喚かどうかの判定
	private bool _isResummon = false;

	public bool IsResummon { get { return _isResummon; } }

	public string texBackgroundName = string.Empty;
	public string matineeEffectName = string.Empty;

	public GameObject prefBannerItem;

	public GameObject rootBanner;

	public GameObject npcTalk;
	public UITexture texNpc;

	public GameObject panelBanner;
	public GameObject layerResult;
	public GameObject layerResultPanel;
	public GameObject layerGrid;
	public GameObject prefGachaResult_Item;
	public GameObject layerDefaultNpc;

	public UITexture texBackground;
	public GameObject rootMatineeEffect;

	public UILabel ReGachaPrice;
	public UISprite ReGachaType;
	public UIButtonManaged btnReGacha;
	public GameObject layerCost;

	public UILabel npcTalkLabel;
	
	public GameObject SkipButton;

	// ガチャ連携情報
	[HideInInspector]
	public DB_Gacha.Row GachaData = null;
	[HideInInspector]
	public DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO BoxData = null;
	[HideInInspector]
	public DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO EventBox = null;

	public GameObject goSale;
	public UILabel SaleOff;
	public UISprite SaleLine;
	public UILabel SalePrice;

	[HideInInspector]
	public List<InventoryData> dropCardList = new List<InventoryData>();
	InventoryData dropCardData = null;

	List<GameObject> InstListItem = new List<GameObject>();
	List<GameObject> InstList = new List<GameObject>();
	GameObject GachaObjectLayer = null;

	protected unitDMainMenu dialogMainMenu = null;
	protected unitDCoinCollection dialogCoin = null;

	// サウンドデータ.
	private SOUNDDATA soundBG = null;
	private bool IshelperClickAllow = false;

	public UIAtlas atlasAdult;
	public Camera camEffect;
	public string strEffect;
	public MeshRenderer mrEffect;
	public UITexture texFrame;

	private CT_SummonVoiceInfos.Row summonVoiceInfoR = null;

	/////////////////////////////////////////////////
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Gacha)
			yield break;

		while (sslProcess.I.isDataReadyEnable == false)
			yield return new WaitForSeconds(0.25f);

		yield return StartCoroutine(Initialize());
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// layoutの自作Dialog.
		yield return StartCoroutine(
			sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, (createGuid) =>
			{ this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection; if (dialogCoin != null) dialogCoin.DialogDisable(); }));

		yield return StartCoroutine(
			sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, (createGuid) =>
			{ this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu; if (dialogMainMenu != null) dialogMainMenu.DialogDisable(); }));

		// 同期読込.
		yield return StartCoroutine(InitializeSync());

		setState(State.None);

		// 非同期読込.
		StartCoroutine(InitializeAsync());
	}

	public override IEnumerator Shutdown()
	{
		dialogMainMenu.Hide();
		dialogCoin.Hide();

		if (InstListItem.Count > 0)
		{
			layerResult.SetActive(true);
			for (int i = 0; i < InstListItem.Count; i++)
			{
				ctrlGacha_ResultItem delItem = InstListItem[i].GetComponent<ctrlGacha_ResultItem>();
				if (delItem != null)
				{
					delItem.ControlEnable();
					yield return StartCoroutine(delItem.Release());
				}
				DestroyImmediate(InstListItem[i], true);
			}
			InstListItem.Clear();
			InstListItem = null;
		}

		if (InstList.Count > 0)
		{
			panelBanner.SetActive(true);
			for (int i = 0; i < InstList.Count; i++)
			{
				ctrlGachaBanner_Item gachaBanner = InstList[i].GetComponent<ctrlGachaBanner_Item>();
				if (gachaBanner != null)
				{
					gachaBanner.ControlEnable();
					yield return StartCoroutine(gachaBanner.Release());
				}
				DestroyImmediate(InstList[i], true);
			}
			InstList.Clear();
			InstList = null;
		}


		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			SetNPCActive(true);
			yield return StartCoroutine(scriptNpc.Release());
		}
		yield return StartCoroutine(GachaObjectLayer.GetComponent<matineeGacha>().Release());

		DestroyImmediate(GachaObjectLayer, true);
		GachaObjectLayer = null;

        sslProcess.I.Resources.UnloadUnusedAssets();

		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		// サウンド.
		soundBG = sslProcess.I.Sound.Play_SoundBG((int)SSL.eSoundBG.GachaMenu);
		dialogMainMenu.DialogEnable();
		dialogCoin.DialogEnable();
		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		if (dialogMainMenu != null)
			dialogMainMenu.DialogDisable();
		if (dialogCoin != null)
			dialogCoin.DialogDisable();

		base.LayoutDisable();
	}

	///////////////////////////////////////////////////////
	// 同期読込版読込.
	///////////////////////////////////////////////////////
	IEnumerator InitializeSync()
	{
		// 背景.
		if (texBackground != null && !string.IsNullOrEmpty(texBackgroundName) == true)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName));
			Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
			if (matBackground != null && texBackground != null)
			{
				texBackground.material = matBackground;
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}

		// データ読み込み
		if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true)
		{
			DB_Gacha.I.LastUpdateTime = System.DateTime.MinValue;	// 確実に新データ読み込みにする.
			NetSend_LoadGCBannerInfo("tutorial");
		}
		else
		{
			NetSend_LoadGCBannerInfo("primium");
		}

		// エフェクト.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, strEffect));
		GameObject effect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, strEffect);
		GameObject go = NGUITools.AddChild(camEffect.gameObject, effect);
		go.GetComponent<ctrlRenderQueuePack>().SetWidget(texFrame);

        yield return null;
	}

	///////////////////////////////////////////////////////
	// 非同期読込.
	///////////////////////////////////////////////////////
	IEnumerator InitializeAsync()
	{
		// マチネエフェクト
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, matineeEffectName));
		GameObject matineeClone = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, matineeEffectName);
		GachaObjectLayer = NGUITools.AddChild(rootMatineeEffect, matineeClone);
		if (GachaObjectLayer != null)
		{
			matineeGacha matineeObj = GachaObjectLayer.GetComponent<matineeGacha>();
			if (matineeObj != null)
			{
				yield return StartCoroutine(matineeObj.Restore());
			}
			ctrlRenderQueuePack rqPack = GachaObjectLayer.GetComponent<ctrlRenderQueuePack>();
			if(rqPack != null)
			{
				rqPack.SetWidget(texBackground);
			}
		}

		if (npcTalkLabel != null)
		{
			unitTypewriter writer = npcTalkLabel.GetComponent<unitTypewriter>();
			if (writer != null)
			{
				npcTalkLabel.text = Localization.Get("layoutGacha0");
				writer.Reset();
			}
		}
		yield return null;
	}

	private void EnableResummon(bool enable)
	{
		if (enable == false)
		{
			btnReGacha.enabled = false;
			btnReGacha.SetState(UIButtonColor.State.Disabled, true);
			ReGachaPrice.text = "0";
		}
		else
		{
			btnReGacha.enabled = true;
			btnReGacha.SetState(UIButtonColor.State.Normal, true);

			if(BoxData.ItemType.CompareTo("item") == 0)
			{
				int itemId = 0;
				int.TryParse(BoxData.ItemName, out itemId);
				int boxCount = RO_Item.GetItemCount(itemId);
				goSale.SetActive(false);
				ReGachaPrice.text = string.Format(Localization.Get("PE0886"), BoxData.Price.Value, boxCount);
				return;
			}
			else
			{
				if (string.IsNullOrEmpty(BoxData.LimitBox) == false)
				{
					if (GachaData.Attribute.Boxs.IsValue("Pos" + BoxData.LimitBox))
					{
						if (GachaData.LimitBuy < (GachaData.Attribute.Boxs[BoxData.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO).Use)
						{
							goSale.SetActive(true);
							DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO temp = GachaData.Attribute.Boxs[BoxData.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
							string SaleOFF = DB_Gacha.I.GetSaleOFF(GachaData);
							SaleOff.text = string.Empty;
							SalePrice.text = BoxData.Price.Value.ToString("N0");
							SaleLine.width = SalePrice.width + 10;
							ReGachaPrice.text = temp.Price.Value.ToString("N0");
							return;
						}
					}
				}

				if(GachaData.FeverTime != 0)
				{
					goSale.SetActive(false);
					DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO temp = string.IsNullOrEmpty(BoxData.FeverBox) ? BoxData : GachaData.Attribute.Boxs[BoxData.FeverBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
					string SaleOFF = DB_Gacha.I.GetSaleOFF(GachaData);
					SaleOff.text = string.Format("{0}% OFF!", SaleOFF);
					SalePrice.text = BoxData.Price.Value.ToString("N0");
					SaleLine.width = SalePrice.width + 10;
					ReGachaPrice.text = temp.Price.Value.ToString("N0");
					SetFeverEnd();
					return;
				}

				goSale.SetActive(false);
				ReGachaPrice.text = BoxData.Price.Value.ToString("N0");
			}
		}
	}

	void SetFeverEnd()
	{
		// サーバー時間
		System.DateTime basedt = new System.DateTime(1970, 1, 1, 0, 0, 0);
		System.DateTime time = basedt.AddMilliseconds(GachaData.FeverTime);
		System.TimeSpan span = time.AddMilliseconds(DB_Result.I.UtcOffset) - DB_Result.I.ServerTime;
		float wait = (float)span.TotalSeconds;
		xDebug.Log("SetFeverEnd : " + wait);
		Invoke("RefreshFever", wait);
	}

	void RefreshFever()
	{
		if(layerResult.activeSelf)
		{
			xDebug.Log("RefreshFever()");
			GachaData.FeverTime = 0;
			EnableResummon(true);
		}
	}

	void VisibleCost()
	{
		ReGachaType.spriteName = CT_ItemInfos.I.GetIconName(BoxData.ItemType, BoxData.ItemName);
	}

	/////////////////////////////////////////////////////
	// 各ステート移行時のプレ処理.
	/////////////////////////////////////////////////////
	public void setState(State state)
	{
		_currentState = state;

		switch (_currentState)
		{
			case State.None:
                GetCardListClear();
				this.panelBanner.SetActive(true);
				this.layerResult.SetActive(false);
				this.texNpc.gameObject.SetActive(false);
				this.SetNPCActive(true);

				this.ClickAllow();
				this.IshelperClickAllow = true;
				break;

			case State.NetOk:
				SkipButton.SetActive(true);

				dialogMainMenu.DialogDisable();
				panelBanner.SetActive(false);
				layerResult.SetActive(false);
				SetNPCActive(false);
				break;

			case State.Result:

				unitDGachaFeverPopup feverPopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.GachaFeverPopup) as unitDGachaFeverPopup;
				if (feverPopup != null)
				{
					feverPopup.DialogEnable();
					StartCoroutine(feverPopup.ActiveFever(GachaData));
				}

				dialogMainMenu.SetOnFever(false);
				dialogMainMenu.InitFeverTime();
				SkipButton.SetActive(false);
				dialogMainMenu.DialogEnable();
				layerResult.SetActive(true);
				StartCoroutine(AcquisitionCardList());
				this.texNpc.gameObject.SetActive(false);
				this.SetNPCActive(true);

				VisibleCost();

				if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
				{
					StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
				}

				//ガチャを引いたのでチュートリアル中でも実績データを取得しにいく
				AchievementManager.I.CheckNotice();
				break;

		}
	}

	void PopupDialog()
	{
        string boxID = string.Empty;

		if (string.IsNullOrEmpty(BoxData.LimitBox) == false)
        {
            if (GachaData.Attribute.Boxs.IsValue("Pos" + BoxData.LimitBox))
            {
                if(GachaData.LimitBuy < (GachaData.Attribute.Boxs[BoxData.LimitBox] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO).Use)
                {
                    boxID = BoxData.LimitBox;
                }
            }
        }


		if (string.IsNullOrEmpty(boxID))
		{
			if (GachaData.FeverTime != 0)
			{
                if (string.IsNullOrEmpty(BoxData.FeverBox) == true)
                {
                    boxID = BoxData.BoxID.ToString();
                }
                else
                {
                    boxID = BoxData.FeverBox;
                }
			}
			else
			{
                boxID = BoxData.BoxID.ToString();
			}
		}

		EventBox = GachaData.Attribute.Boxs[boxID] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
			EventBox.Desc, Localization.Get("common0"), Localization.Get("common1"), NetSend_GachaCatch, msgGachaCancel, GachaData.Attribute.Attr.Title, SSL.eNpcPopupT.NpcPopup_Kami, false));
	}

	public void msgGachaCancel()
	{
		this.ClickAllow();
	}


	//////////////////////////////////////////////
	// Bannerをクリックしたとき.
	//////////////////////////////////////////////
	public void MsgClickedBannerItem(long BannerID, string boxid)
	{
		GachaData = DB_Gacha.I[BannerID];
		BoxData = GachaData.Attribute.Boxs[boxid] as DB_Gacha.Row.Attributes.BOX_INFO.ITEM_INFO;
		PopupDialog();
	}

	public bool CheckingPays()
	{
		string Text = string.Empty;
		string Info = string.Empty;
		if (EventBox.ItemType.CompareTo("character") == 0)
		{
			if (EventBox.ItemName.CompareTo("dina") == 0)
			{
				long totalDina = DB_Character.O.FreeDina.Value + DB_Character.O.ChargedDina.Value;
				if (totalDina < EventBox.Price)
				{
					if (EventBox.Count > 1)
					{
						Text = Localization.Get("PE0785");	//ダイナが足りません。
					}
					else
					{
						Text = Localization.Get("PE0784");	//ダイナが足りません。
					}
					Info = Localization.Get("PE0787");		//ダイナ購入画面へ移行しますか？
				}
			}
			else if (EventBox.ItemName.CompareTo("karma") == 0)
			{
				long totalKarma = DB_Character.O.Karma.Value;
				if (totalKarma < EventBox.Price)
				{
					Text = Localization.Get("PE0783");		//メダルが足りません
					Info = Localization.Get("PE0786");		//ログインボーナスページへ移行しますか？
				}
			}
		}
		else if (EventBox.ItemType.CompareTo("item") == 0)
		{
			int itemId = 0;
			int.TryParse(EventBox.ItemName, out itemId);
			int itemCount = RO_Item.GetItemCount(itemId);

			if (itemCount < EventBox.Price)
			{
				if (EventBox.ItemName.CompareTo("1020001") == 0)
				{
					Text = Localization.Get("PE0784");		//ダイナが足りません。
					Info = Localization.Get("PE0788");		//ガチャ利用券（通常）アイテムパックを購入できるダイナ購入画面へ移行しますか？
				}
				else if (EventBox.ItemName.CompareTo("1020002") == 0)
				{
					Text = Localization.Get("PE0785");		//ダイナが足りません。
					Info = Localization.Get("PE0789");		//ガチャ利用券（プレミアム）アイテムパックを購入できるダイナ購入画面へ移行しますか？
				}
			}
		}

		if (string.IsNullOrEmpty(Text) == false || string.IsNullOrEmpty(Info) == false)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
							Info, Localization.Get("common0"),
							OpenShopCash,
							Text,
							SSL.eNpcPopupT.NpcPopup_Kami));
			return false; ;
		}
		return true;
	}

	public void OpenShopCash()
	{
		if (EventBox.ItemName.CompareTo("dina") == 0)
		{
			StartCoroutine(ShowShopPopup(Table.Enumerations.BuyType.Cash));
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllowAll();
		}
	}

	IEnumerator ShowShopPopup(Table.Enumerations.BuyType buyType)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup, null, true));
		sslProcess.I.GetInput.SetClickAllowAll();

		Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if (Guid.Empty == shopPopupID)
		{
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
			yield break;
		}

		unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
		if (null == shopPopup)
		{
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
			yield break;
		}

		if (buyType == Table.Enumerations.BuyType.Cash)
		{
			shopPopup.SetDinaToTop();	//ユーザーの最大購入金額が決まっていて、チケットの場合フリーダイナの方が多くなるのでチケット表示を先にする
		}

		shopPopup.DialogEnable();
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
	}

	public void NetSend_GachaCatch()
	{
		if (CheckInventorySlot() == true && CheckingPays() == true)
		{
			IshelperClickAllow = false;
            GetCardListClear();
			this.texNpc.gameObject.SetActive(false);

			if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
			{
				StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
			}

			RM.BuyGacha(GachaData.Idx, EventBox.BoxID).RequestSuccess((rm) =>
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));

				if (soundBG != null)
					soundBG.Pause();

				dropCardList.Clear();
				var changedDatas = ((RM_BuyGacha)rm).ChangedData;
				foreach (var item in changedDatas)
				{
					if (item.UpdateCheckType == SSL.UpdateCheckType.Card)
					{
						dropCardData = RO_Card.GetCard((long)item.ValueInt1, 0).GetInventory(0);
						if (dropCardData != null)
						{
							dropCardList.Add(dropCardData);
						}
					}
				}

				StartCoroutine(DropCardLoad());
				sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
				sslProcess.I.GetInput.SetClickAllowAll();

				if (((RM_BuyGacha)rm).FeverTime > 1)
				{
					StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.GachaFeverPopup, null, false));
				}

			}, true);
		}
	}

	///////////////////////////////////////////////////////
	// 取得したカード情報ロード
	///////////////////////////////////////////////////////
	IEnumerator DropCardLoad()
	{
        bool isSummonVoice = false;
        bool isVoicePlayed = false;

        sslProcess.I.Resources.UnloadUnusedAssets();

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        foreach (var data in dropCardList)
        {
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.CardID];
			if (cardInfo == null)
				continue;

			yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.NormalImage, true));
		}

		if (dropCardList[0].GetRare >= (int)CT_CardInfo.GradeType.SR)
		{
			isSummonVoice = true;
		}

		if (isSummonVoice)
		{
			ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
			if (scriptNpc != null)
			{
				scriptNpc.ForceCloseVoice();
			}

			if (!sslProcess.I.Tutorial.IsPlaying && IsCompleteTutorial())
			{
				List<CT_SummonVoiceInfos.Row> summonVoiceList = CT_SummonVoiceInfos.I.Finds<CT_SummonVoiceInfos.Row>(
					new string[] { "IsBefore", "Grade" }, new object[] { false, (int)CT_CardInfo.GradeType.SR });

				if (summonVoiceList.Count > 0)
				{
					int randIndex = UnityEngine.Random.Range(0, summonVoiceList.Count);
					this.summonVoiceInfoR = CT_SummonVoiceInfos.I[summonVoiceList[randIndex].Index];

					if (this.summonVoiceInfoR != null)
					{
						PlayVoiceClip(summonVoiceInfoR);
						isVoicePlayed = true;

#if !UNITY_EDITOR
                    Handheld.Vibrate();
#endif
					}
				}
			}
		}
        if (!isVoicePlayed)
        {
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);

			matineeGacha gachaDirection = GachaObjectLayer.GetComponent<matineeGacha>();
			setState(State.NetOk);
			if (gachaDirection != null)
			{
				gachaDirection.AcquisitionCardSetting(this.gameObject, "AcquisitionCardResult", this);
			}
		}
	}

	private void PlayVoiceClip(CT_SummonVoiceInfos.Row summonVoiceInfosR)
	{
		if (summonVoiceInfosR == null)
			return;

		if (!summonVoiceInfosR.IsBefore)
		{
			sslProcess.I.Sound.Play_Sound(summonVoiceInfosR.Sound.Value, new Action<SOUNDDATA>(this.MsgSoundLoadedComplete), new Action<SOUNDDATA>(this.MsgCompleteVoiceClip));
		}
		else
		{
			if (summonVoiceInfosR.Sound != 0)
			{
				sslProcess.I.Sound.Play_Sound(summonVoiceInfosR.Sound.Value, new Action<SOUNDDATA>(this.MsgSoundLoadedComplete), new Action<SOUNDDATA>(this.MsgCompleteVoiceClipNoNext));
			}
			else
			{
				// 開幕ボイスが無音なら次の処理に移る
				MsgSoundLoadedComplete(null);
			}
		}
	}

	public void MsgSoundLoadedComplete(SOUNDDATA data)
	{
		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			if (data == null)
			{
				scriptNpc.PlayVoiceClip(this.summonVoiceInfoR, true);
				StartCoroutine(this.WaitCloseNpcSpeech());
			}
			else
			{
				scriptNpc.PlayVoiceClip(this.summonVoiceInfoR);
			}
		}
	}

	public IEnumerator WaitCloseNpcSpeech()
	{
		yield return new WaitForSeconds(1.2f);
		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			scriptNpc.MsgCompleteVoiceClip(null);
		}
		yield return null;
	}

	public void MsgCompleteVoiceClip(SOUNDDATA data)
	{
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);

		matineeGacha gachaDirection = GachaObjectLayer.GetComponent<matineeGacha>();
		setState(State.NetOk);
		if (gachaDirection != null)
		{
			gachaDirection.AcquisitionCardSetting(this.gameObject, "AcquisitionCardResult", this);
		}

		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			scriptNpc.MsgCompleteVoiceClip(null);
		}
	}

	public void MsgCompleteVoiceClipNoNext(SOUNDDATA data)
	{
		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			scriptNpc.MsgCompleteVoiceClip(null);
		}
	}

	///////////////////////////////////////////////////////
	// 取得したカード表示開始
	///////////////////////////////////////////////////////
	public void AcquisitionCardResult()
	{
		setState(State.Result);
		UpdateBannerList();

		if (soundBG != null)
			soundBG.Play();
	}

	private void UpdateBannerList()
	{
		for (int i = 0; i < InstList.Count; ++i)
		{
			ctrlGachaBanner_Item banner = InstList[i].GetComponent<ctrlGachaBanner_Item>();
			banner.ItemCountRefresh();
		}
	}

	private bool IsCompleteTutorial()
	{
		if (DB_Character.O == null)
			return false;

		if (DB_Character.O.Tutorial.Value < 10)
			return false;

		return true;
	}

	IEnumerator AcquisitionCardList()
	{
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.DataWait, true));

		EnableResummon(true);

		foreach (var data in dropCardList)
		{
			GameObject item = NGUITools.AddChild(this.layerGrid, this.prefGachaResult_Item);
			if (item != null)
			{
				InstListItem.Add(item);
				ctrlGacha_ResultItem getItem = item.GetComponent<ctrlGacha_ResultItem>();
				if (getItem != null)
				{
					getItem.ControlDisable();
				}
				yield return StartCoroutine(getItem.SetGachaResultItem(this.gameObject, string.Empty, data));
                getItem.SetAdult(this.atlasAdult, this.mrEffect.material);

				UIDragScrollView dragScroll = getItem.gameObject.AddComponent<UIDragScrollView>();
				if(dragScroll != null)
				{
					dragScroll.scrollView = layerResultPanel.GetComponent<UIScrollView>();
				}
			}
		}

		foreach (var data in InstListItem)
		{
			data.GetComponent<ctrlGacha_ResultItem>().ControlEnable();
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
		UIScrollView scrollView = layerResultPanel.GetComponent<UIScrollView>();
		if (scrollView != null)
		{
			scrollView.ResetPosition();
		}
		UIGrid grid = layerGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}

		if (!sslProcess.I.Tutorial.IsPlaying && IsCompleteTutorial())
		{
			List<CT_SummonVoiceInfos.Row> summonVoiceList = CT_SummonVoiceInfos.I.Finds<CT_SummonVoiceInfos.Row>(
				new string[] { "IsBefore", "Grade" }, new object[] { true, (int)CT_CardInfo.GradeType.N });

			if (summonVoiceList.Count > 0)
			{
				int randIndex = UnityEngine.Random.Range(0, summonVoiceList.Count);
				this.summonVoiceInfoR = CT_SummonVoiceInfos.I[summonVoiceList[randIndex].Index];

				if (this.summonVoiceInfoR != null)
				{
					PlayVoiceClip(summonVoiceInfoR);
				}
			}
		}

		ClickAllow();
		yield return null;
	}

	void GetCardListClear()
	{
        foreach (var data in InstListItem)
        {
            ctrlGacha_ResultItem getItem = data.GetComponent<ctrlGacha_ResultItem>();
            if(getItem != null)
            {
                StartCoroutine(getItem.Release());
            }
            Destroy(data);
        }

        InstListItem.Clear();
        dropCardList.Clear();
	}

	// 議題: NPC.
	public IEnumerator SetSummonNpc(InventoryData data)
	{
		string strNPC = GachaData.Attribute.Attr.Npc;

		//イベントでNPC差し替え
		int CardID = data.CardID;
		if (CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.CardGet, CardID) != SSL.eEroValidType.None)
		{
			strNPC = "Npc_Summon_Ero";
		}

		// 進行中セリフあるかもしれないのでロードと反映を前に持って行く.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, strNPC));
		Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, strNPC);
		if (matNpc != null)
		{
			this.texNpc.material = matNpc;
			this.texNpc.mainTexture = matNpc.mainTexture;
			this.texNpc.gameObject.SetActive(true);
		}
		yield return null;
	}

	bool CheckInventorySlot()
	{
		if (GachaData != null)
		{
			if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
			{
				if (SSLUtil.GetRestSlotExtendItemCount() > 0)
					sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
				else
					sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();

				return false;
			}
			return true;
		}

		return false;
	}

	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}


	public void SetNPCActive(bool act)
	{
		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if (scriptNpc != null)
		{
			foreach (Transform obj in scriptNpc.npcRoot.transform)
			{
				ctrlNpcSpeech popup = obj.gameObject.GetComponent<ctrlNpcSpeech>();
				if (popup == null)
				{
					obj.gameObject.SetActive(act);
				}
			}
		}
	}

	/// <summary>
	/// ガチャバナー一覧情報取得.
	/// </summary>
	public void NetSend_LoadGCBannerInfo(string GachaType)
	{
		RM.GetGachaList(GachaType).RequestSuccess ((rm) =>
		{
			StartCoroutine(MakeBannerList());
		}, true);
	}	

	IEnumerator MakeBannerList()
	{
		List<DB_Gacha.Row> bannerList = new List<DB_Gacha.Row>();

		// ガチャ一覧取得.
		foreach (var node in DB_Gacha.I)
		{
			DB_Gacha.Row temp = (DB_Gacha.Row)node.Value;

			if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true)
			{
				//チュートリアル中はチュートリアルガチャのみ表示
				if (temp.Type.Equals("tutorial"))
				{
					bannerList.Add(temp);
				}
			}
			else
			{
				//チュートリアル以外ではチュートリアルガチャ以外を表示
				if (!temp.Type.Equals("tutorial"))
				{
					bannerList.Add(temp);
				}
			}
		}

		bannerList.Sort(new CompareBanner());

		if (bannerList.Count > 0)
		{
			UIGrid grid = rootBanner.GetComponent<UIGrid>();
			UIScrollView scrollView = panelBanner.GetComponent<UIScrollView>();
			for (int i = 0; i < bannerList.Count; ++i)
			{
				GameObject bannerObj = NGUITools.AddChild(this.rootBanner, this.prefBannerItem);
				bannerObj.name = bannerList[i].Attribute.Banner.URL;
				if (bannerObj != null)
				{
					InstList.Add(bannerObj);
					UIDragScrollView scroll = bannerObj.AddComponent<UIDragScrollView>();
					if (scroll != null)
					{
						scroll.scrollView = scrollView;
						ctrlGachaBanner_Item bannerItem = bannerObj.GetComponent<ctrlGachaBanner_Item>();
						if(bannerItem != null)
						{
							StartCoroutine(bannerItem.SetGachaBannerItem(this, bannerList[i]));
						}
					}
				}
			}

			if (grid != null)
			{
				grid.Reposition();
			}

			if (scrollView != null)
			{
				scrollView.ResetPosition();
			}

			if (scrollView != null && sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying == true)
			{
				scrollView.enabled = false;
			}
		}


		yield return null;
	}

	// Npcダイアログ.
	IEnumerator NoticeDialog(string text, string okText, System.Action method, string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
	{
		if (titleText == null)
			titleText = Localization.Get("common8");	//info

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
			text, okText, method, titleText, npcType));

		yield return new WaitForSeconds(0.25f);
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	void GoMain()
	{
		sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
	}



	/////////////////////////////////////////////
	// ガチャメニューに戻る.
	/////////////////////////////////////////////
	public void MsgBtnGachaMenu()
	{
		sslProcess.I.Sound.Play_Sound((int)SSL.eSoundSE.TAP_TAB, null, null);
		setState(State.None);
	}

	/////////////////////////////////////////////
	// 再召喚.
	/////////////////////////////////////////////
	public void MsgBtnReGacha()
	{
		if (sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MessageTwo) != null)
			return;
		if (sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.SummonSelectPopup) != null)
			return;

		sslProcess.I.Sound.Play_Sound((int)SSL.eSoundSE.TAP_GetCard1, null, null);
		PopupDialog();
	}

	private void MsgTypewriterReceiver()
	{
		UIPlayTween[] btnItemAnimation = npcTalk.GetComponents<UIPlayTween>();
		foreach (UIPlayTween item in btnItemAnimation)
		{
			item.Play(true);
		}
	}

	public void MsgClickGuidePopup()
	{
		if (this.isInputSignal == false || IshelperClickAllow == false)
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}

		SSL.eLayOutInst instID = sslProcess.I.Layer.GetLayoutType();
		sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(instID);
	}

	public void MsgSkipButton()
	{
		matineeGacha gachaDirection = GachaObjectLayer.GetComponent<matineeGacha>();
		gachaDirection.SkipEffect();
	}
}
