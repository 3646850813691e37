/*
 * Shows a popup for extending how long an inventory card lasts. SetRechargePopup finds the card by
 * inventory index and fetches its duration record. SettingRechargePopup then builds up to four
 * option items and numbers them 1 to 4. Each item calls back into MsgSelectRechargeItem on this
 * object. A selection builds a confirmation text from that option's price, the currency of the
 * record's BuyType and the extension time, and confirming calls NetSend_ExtendCardTime.
 * currInvenData and cardDurationInfosR are set during setup and read during selection, so
 * SetRechargePopup has to run before any item can be picked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDCardRechargePopup : sslDialogUnit
{
    // =================================================================================

    #region define of variable

    private InventoryData				currInvenData = null;
    /// <summary>
    /// Duration record of the current card, holding four price and time pairs picked by option
    /// number. It is null when the card or its record is not found, and MsgSelectRechargeItem then
    /// stops at its guard.
    /// </summary>
    private Table.CardDurationInfos.Record		cardDurationInfosR = null;

    /// <summary>
    /// Option number of the latest selection. It is reset to 0 at the start of each selection and
    /// stays 0 when the guard in MsgSelectRechargeItem rejects the input.
    /// </summary>
    private int					extendTimeType = 0;

    #endregion
    // =================================================================================

    #region 인스펙터 변수

    [SerializeField]
	UITexture		texNPC;

    [SerializeField]
    string			NpcName = string.Empty;

    [SerializeField]
	UIGrid			gridRoot;

    [SerializeField]
    GameObject			prefItem;

    /// <summary>
    /// Filled by SettingRechargePopup. Close releases each entry, destroys its object and then sets
    /// the list itself to null.
    /// </summary>
    private List<ctrlCardRechargeItem> cardRechargeItemList
	    = new List<ctrlCardRechargeItem>();

    #endregion
    // =================================================================================

    #region : Base 로직

    public override void GotoTop()
    {
	    base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
	    // Dialog Background Alpha Fade In
	    yield return StartCoroutine( base.Initialize() );

	    //----------------------------------------------------------------
	    // 실제 컨튼츠 구현 사항과 관련된 구문
	    //----------------------------------------------------------------
	    {
		    // Started without yield, so the NPC bundle loads while Initialize goes on to register
		    // the back button.
		    StartCoroutine( InitializeAsync() );
	    }

        // While the popup is open, the Android back button runs the same close path as the close
        // button.
        AndroidManager.I.SetBackButtonAction(MsgClickClose);
	    yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Unregistered before the fade-out, so the back button no longer calls MsgClickClose while
        // the dialog is going away.
        AndroidManager.I.RemoveBackButtonAction();

	    // Dialog Background Alpha Fade Out
	    yield return StartCoroutine( base.Shutdown() );
    }

    protected override void Awake()
    {
	    base.Awake();
		
	    //----------------------------------------------------------------
	    // dialog resource Null check
	    //----------------------------------------------------------------
	    if( null == texNPC )
	    {
		    Debug.LogError
				    ( "some of dialogs in [ unitDCardRechargePopup ] are Not Valid" );
		    return;
	    }
    }

    void ClosePopup()
    {
        StartCoroutine(Close());
    }

    #endregion
    // =================================================================================

    #region define of procedure

    /// <summary>
    /// 비지니스 로직에서의 비동기 처리에 대한 구현부
    /// </summary>
    IEnumerator InitializeAsync()
    {
		// The bundle has to finish loading before GetBundleAsset can return the material. Without
		// a texture or an NPC name, no art is loaded.
		if( null != texNPC && false == string.IsNullOrEmpty( NpcName ) )
		{
		    yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DNpc, NpcName ) );

		    Material	matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName );
		    if( null != matNpc )
		    {
			    // Adds a scale tween from zero to full size over 0.1 seconds. ResetToBeginning
			    // makes the NPC start from zero scale.
			    TweenScale TScale	= texNPC.gameObject.AddComponent<TweenScale>();
			    TScale.enabled		= true;
			    TScale.duration	    = 0.1f;
			    TScale.from			= Vector3.zero;
			    TScale.to			= Vector3.one;
			    TScale.ResetToBeginning();

			    texNPC.material	    = matNpc;
			    texNPC.mainTexture	= matNpc.mainTexture;
		    }
		}

		yield return null;
	}
	
	IEnumerator Close()
    {
		// release
		if( null != cardRechargeItemList )
		{
		    // Items are released one at a time, and each Release finishes before its object is
		    // destroyed. After that the dialog is disabled and hidden through the manager by its
		    // id.
		    foreach( ctrlCardRechargeItem rechargeItem in cardRechargeItemList )
		    {
				yield return StartCoroutine(rechargeItem.Release());
                Destroy(rechargeItem.gameObject);
		    }

		    cardRechargeItemList.Clear();
		    cardRechargeItemList    = null;
		}

		DialogDisable();
        manager.Hide(id, true);
	}
	
	/// <summary>
    /// 출렁이 카드 연장 팝업 셋팅
    /// </summary>
    IEnumerator SettingRechargePopup()
    {
        GameObject              addedItem       = null;
        ctrlCardRechargeItem    rechargeItem    = null;

        // There are four slots, one per price and time pair. A slot whose child or component is
        // missing is skipped, so the list can hold fewer than four items.
        for (int i = 0; i < 4; i++)
        {
            addedItem       = NGUITools.AddChild(gridRoot.gameObject, prefItem);

            if( null == addedItem )
            {
                continue;
            }

            rechargeItem    = addedItem.GetComponent<ctrlCardRechargeItem>();

            if( null == rechargeItem )
            {
                continue;
            }

            cardRechargeItemList.Add(rechargeItem);
        }

        // Buy 버튼 이벤트 연결
        if (0 < cardRechargeItemList.Count)
        {
            cardRechargeItemList[0].Set(cardDurationInfosR, 1, this.gameObject, "MsgSelectRechargeItem");
        }
        if (1 < cardRechargeItemList.Count)
        {
            cardRechargeItemList[1].Set(cardDurationInfosR, 2, this.gameObject, "MsgSelectRechargeItem");
        }
        if (2 < cardRechargeItemList.Count)
        {
            cardRechargeItemList[2].Set(cardDurationInfosR, 3, this.gameObject, "MsgSelectRechargeItem");
        }
        if (3 < cardRechargeItemList.Count)
        {
            cardRechargeItemList[3].Set(cardDurationInfosR, 4, this.gameObject, "MsgSelectRechargeItem");
        }

        // Lays out the new children. The dialog is only enabled once the items are set.
        if( null != gridRoot )
        {
            gridRoot.Reposition(); 
        }

	    DialogEnable();

        yield return null;
    }

    /// <summary>
    /// Uses integer division. For 2880 minutes, 2880 / 1440 = 2 goes into the day string. For 1439
    /// minutes, 1439 / 60 = 23 goes into the hour string. For 90 minutes, the value is 1.
    /// </summary>
    private string GetTimeOrHourFromMinutes(int minutes)
    {
        // 24시간(1440분) 이상이면 일 단위로 계산
        if (minutes >= 1440)
        {
            return string.Format(Localization.Get("ctrlMessengerList_Item13"), minutes / 1440);
        }
        else
        {
            return string.Format(Localization.Get("ctrlMessengerList_Item14"), minutes / 60);
        }
    }

    #endregion
    // =================================================================================

    #region Del

    public void SetRechargePopup(long invenIdx)
    {
        // Both fields are cleared first, so a failed lookup keeps nothing from a card shown
        // earlier. If the card or its record is missing, no items are built and
        // SettingRechargePopup never enables the dialog.
        currInvenData			            = null;

        cardDurationInfosR  = null;

        if (RO_Card.GetInventorys(0L).ContainsKey(invenIdx) == true)
        {
            currInvenData		= RO_Card.GetInventorys(0L)[invenIdx];
        }

        if (null != currInvenData)
        {
            // The duration record is looked up by the card's CardID.
            cardDurationInfosR	= sslProcess.I.Table.dicCardDurationInfos.Get(currInvenData.CardID);
            if (null != cardDurationInfosR)
            {
                StartCoroutine(SettingRechargePopup());
            }
        }
    }

    #endregion
    // =================================================================================

    #region MESSAGE

    /// <summary>
    /// 종량 보상 카드 시간 연장 항목 선택
    /// </summary>
    public void MsgSelectRechargeItem(ctrlCardRechargeItem rechargeItem)
    {
        extendTimeType = 0;
        // Any option number above zero passes this guard. Numbers above 4 fall to the default
        // branch below and leave the price and the time as empty strings.
        if (null == rechargeItem
         || 0 >= rechargeItem.ExtendDurationType
         || null == currInvenData
         || null == cardDurationInfosR)
        {
            Debug.LogError("unitDCardRechargePopup : MsgSelectRechargeItem() - But, Error...!!");
            return;
        }

        extendTimeType          = rechargeItem.ExtendDurationType;
        string priceParam       = string.Empty;
        string priceTypeParam   = string.Empty;
        string timeParam        = string.Empty;

        // Option N reads ExtendPriceN and ExtendTimeN from the same record, so the price and the
        // time always come from one pair.
        switch(extendTimeType)
        {
            case 1:
                priceParam = cardDurationInfosR.ExtendPrice1.ToString();
                timeParam       = GetTimeOrHourFromMinutes(cardDurationInfosR.ExtendTime1);
                break;
            case 2:
                priceParam = cardDurationInfosR.ExtendPrice2.ToString();
                timeParam       = GetTimeOrHourFromMinutes(cardDurationInfosR.ExtendTime2);
                break;
            case 3:
                priceParam = cardDurationInfosR.ExtendPrice3.ToString();
                timeParam       = GetTimeOrHourFromMinutes(cardDurationInfosR.ExtendTime3);
                break;
            case 4:
                priceParam = cardDurationInfosR.ExtendPrice4.ToString();
                timeParam       = GetTimeOrHourFromMinutes(cardDurationInfosR.ExtendTime4);
                break;
            default:
                break;
        }

        // The currency label depends only on the card's record, not on the chosen option. An
        // unlisted BuyType leaves the label empty.
        switch(cardDurationInfosR.BuyType)
        {
            case Table.Enumerations.BuyType.Cash:
                priceTypeParam  = Localization.Get("unitDCardRechargePopup01");
                break;
            case Table.Enumerations.BuyType.Karma:
                priceTypeParam  = Localization.Get("unitDCardRechargePopup02");
                break;
            case Table.Enumerations.BuyType.Fame:
                priceTypeParam  = Localization.Get("unitDCardRechargePopup03");
                break;
            default:
                break;
        }

        // The format arguments go in as price, currency label and time. Confirming runs
        // NetSend_ExtendCardTime, and cancel has no callback.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
          string.Format(Localization.Get("unitDCardRechargePopup04"), priceParam, priceTypeParam, timeParam),
          Localization.Get("common0"),
          Localization.Get("common1"),
          NetSend_ExtendCardTime,
          null,
          Localization.Get("unitDCardRechargePopup05"),
          SSL.eNpcPopupT.NpcPopup_Kami,
          false));
    }

    public void MsgClickClose()
    {
        sslProcess.I.Sound.Play_Sound(101);
		// Turns all input back on before the close coroutine starts.
		sslProcess.I.GetInput.SetClickAllowAll();
        
		ClosePopup();
    }

    /// <summary>
    /// Called when the confirmation dialog built in MsgSelectRechargeItem is confirmed. At that
    /// point extendTimeType holds the chosen option number.
    /// </summary>
    public void NetSend_ExtendCardTime()
    {
       
    }

    #endregion
    // =================================================================================
}
