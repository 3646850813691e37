using System.Collections;
using System.Collections.Generic;
using System;

using SSL;
using static Table.Enumerations;

using UnityEngine;

public class unitDSortPopup : sslDialogUnit
{
    #region Field
    [SerializeField]
    private GameObject prefItem;
    [SerializeField]
    private GameObject rootCardType;
    [SerializeField]
    private GameObject rootHolyType;
    [SerializeField]
    private GameObject scrollView_Sort;
    [SerializeField]
    private GameObject rootSortType;

    [SerializeField]
    private UITexture textureNPC;
    [SerializeField]
    private string npcTexName = string.Empty;

    private GameObject _caller = null;
    private string _selectFunc = string.Empty;
    private string _closeFunc = string.Empty;

    private UIGrid gridCard = null;
    private UIGrid gridHoly = null;
    private UIGrid gridSort = null;

    private ItemType _cardType = ItemType.Max;
    private HolyID _holyType;
    private SSL.CardSort _cardSort;
    #endregion
    #region Property

    public ItemType cardType { get { return _cardType; } }
    public HolyID holyType { get { return _holyType; } }
    public SSL.CardSort cardSort { get { return _cardSort; } }
    #endregion
    #region Extern Function
    public void SetDialog_CardSort(GameObject caller_, string selectFunc, string closeFunc, ItemType cardType_, HolyID holyType_, SSL.CardSort cardSort_, SSL.eLayOutInst callerLayoutType, unitDCardSelect.UseType enchantType = unitDCardSelect.UseType.None)
    {
        _caller = caller_;
        _selectFunc = selectFunc;
        _closeFunc = closeFunc;
        _cardType = cardType_;
        _holyType = holyType_;
        _cardSort = cardSort_;
        _callerLayoutType = callerLayoutType;
        _enchantType = enchantType;

        UpdateSelectItem();
    }
    #endregion
    #region Ovverride Function
    protected override void Awake()
    {
        base.Awake();
        if ((null == prefItem) || (null == rootCardType) || (null == rootHolyType) || (null == scrollView_Sort) || (null == rootSortType) || (null == textureNPC) || string.IsNullOrEmpty(npcTexName))
        {
            Debug.LogError("SortPopup is not Valid");
            return;
        }
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // 컨트롤 초기화
        InitControl();

        // NPC Image
        yield return StartCoroutine(LoadBundle(ePathT.Tex2DNpc, npcTexName));
        Material matNpc = GetBundleAsset<Material>(ePathT.Tex2DNpc, npcTexName);
        if (null != matNpc)
        {
            textureNPC.material = matNpc;
            textureNPC.mainTexture = matNpc.mainTexture;
        }
        
#if UNITY_ANDROID && !UNITY_EDITOR
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(this.MsgClose);
#endif
		yield return null;
    }

    public override IEnumerator Shutdown()
    {
        if (null != cardTypeItems)
        {
            foreach (ctrlSort_Item item in cardTypeItems.Values)
            {
                yield return StartCoroutine(item.Release());
                Destroy(item.gameObject);
            }

            cardTypeItems.Clear();
            cardTypeItems = null;
        }

        if (null != sortTypeItems)
        {
            foreach (ctrlSort_Item item in sortTypeItems.Values)
            {
                yield return StartCoroutine(item.Release());
                Destroy(item.gameObject);
            }

            sortTypeItems.Clear();
            sortTypeItems = null;
        }
#if UNITY_ANDROID && !UNITY_EDITOR
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
#endif
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion
    #region Control
    private Dictionary<ItemType, ctrlSort_Item> cardTypeItems = new Dictionary<ItemType, ctrlSort_Item>();
    private Dictionary<HolyID, ctrlSort_Item> holyTypeItems = new Dictionary<HolyID, ctrlSort_Item>();
    private Dictionary<SSL.CardSort, ctrlSort_Item> sortTypeItems = new Dictionary<SSL.CardSort, ctrlSort_Item>();

    string[] cardTypeNames = new string[8] {
        Localization.Get("sort0"),      // 전체
        Localization.Get("sort1"),      // 수호
        Localization.Get("sort2"),      // 마법
        Localization.Get("sort3"),      // 정령
        Localization.Get("sort4"),      // 아이템
        Localization.Get("sort5"),      // 유물
        Localization.Get("sort13"),     // 저주
        Localization.Get("sort6")       // 외일
    };

    string[] holyTypeNames = new string[6] {
        Localization.Get("unitDSortPopup2"),   // 전체	
        Localization.Get("T15C00I0001"),
        Localization.Get("T15C00I0002"),
        Localization.Get("T15C00I0003"),
        Localization.Get("T15C00I0004"),
        Localization.Get("T15C00I0005")
    };

    string[] sortTypeNames = new string[14] {
        Localization.Get("sort7"),      // 최신등록순
        Localization.Get("sort7"),
        Localization.Get("sort8"),      // 중요등급
        Localization.Get("sort8"),
        Localization.Get("sort9"),      // 체력
        Localization.Get("sort9"),		
        Localization.Get("sort10"),     // 공격력
        Localization.Get("sort10"),      
        Localization.Get("sort11"),     // 베팅금액
        Localization.Get("sort11"),
		Localization.Get("sort12"),     // 기초베팅금액
		Localization.Get("sort12"),
        Localization.Get("sort14"),     // 언락시간
        Localization.Get("sort14")		// 언락시간
    };

    private void InitControl()
    {
        if (null != rootCardType)
        {
            gridCard = rootCardType.GetComponent<UIGrid>();
        }

        if (null != rootHolyType)
        {
            gridHoly = rootHolyType.GetComponent<UIGrid>();
        }

        if (null != rootSortType)
        {
            gridSort = rootSortType.GetComponent<UIGrid>();
        }

        GameObject goItem = null;
        ctrlSort_Item sortItem = null;

        // cardType
        goItem = NGUITools.AddChild(rootCardType, prefItem);
        if(null != goItem){
            sortItem = goItem.gameObject.GetComponent<ctrlSort_Item>();
            if(8 < cardTypeNames.Length){
                sortItem.Setting(MsgClickItem, ItemType.Max, cardTypeNames[8]);
            }else{
                sortItem.Setting(MsgClickItem, ItemType.Max, Localization.Get("PE0722"));
            }
            cardTypeItems.Add(ItemType.Max, sortItem);
        }

        for (int i = 1; i < 5; ++i)
        {
            goItem = NGUITools.AddChild(rootCardType, prefItem);
            if (null != goItem)
            {
                sortItem = goItem.gameObject.GetComponent<ctrlSort_Item>();
                if (cardTypeNames.Length > i)
                {
                    sortItem.Setting(MsgClickItem, (ItemType)i, cardTypeNames[i]);
                }
                else
                {
                    sortItem.Setting(MsgClickItem, (ItemType)i, string.Empty);
                }

                cardTypeItems.Add((ItemType)i, sortItem);
            }
        }

        // holyType
        for (int i = 0; i < 6; ++i)
        {
            goItem = NGUITools.AddChild(rootHolyType, prefItem);
            if (null != goItem)
            {
                sortItem = goItem.gameObject.GetComponent<ctrlSort_Item>();
                if (holyTypeNames.Length > i)
                {
                    sortItem.Setting(MsgClickItem, (HolyID)i, holyTypeNames[i]);
                }
                else
                {
                    sortItem.Setting(MsgClickItem, (HolyID)i, string.Empty);
                }

                holyTypeItems.Add((HolyID)i, sortItem);
            }
        }

        // sortType
        UIDragScrollView dragScrollView = null;
        for (int i = 0; i < (int)SSL.CardSort.Max; ++i)
        {
            if ((SSL.CardSort.RestTime_FromLow == (SSL.CardSort)i) || (SSL.CardSort.RestTime_FromHigh == (SSL.CardSort)i))
            {
                continue;
            }

            goItem = NGUITools.AddChild(rootSortType, prefItem);
            if (null != goItem)
            {
                sortItem = goItem.gameObject.GetComponent<ctrlSort_Item>();
                if (sortTypeNames.Length > i)
                {
                    sortItem.Setting(MsgClickItem, (SSL.CardSort)i, sortTypeNames[i], ConvertToArrowType((SSL.CardSort)i));
                }
                else
                {
                    sortItem.Setting(MsgClickItem, (SSL.CardSort)i, string.Empty, ConvertToArrowType((SSL.CardSort)i));
                }

                sortTypeItems.Add((SSL.CardSort)i, sortItem);

                dragScrollView = goItem.AddComponent<UIDragScrollView>();
                dragScrollView.scrollView = rootSortType.transform.parent.GetComponent<UIScrollView>();
            }
        }
    }

    private string ConvertToArrowType(SSL.CardSort sortType)
    {
        switch (sortType)
        {
            case SSL.CardSort.RegDate_FromOld:
            case SSL.CardSort.Rare_FromDown:
            case SSL.CardSort.HP_FromLow:
            case SSL.CardSort.ATK_FromLow:
			case SSL.CardSort.COST_FromLow:
            case SSL.CardSort.LEVEL_FromLow:
            case SSL.CardSort.RestTime_FromLow:
                return "▼";
            case SSL.CardSort.RegDate_FromNew:
            case SSL.CardSort.Rare_FromUp:
            case SSL.CardSort.HP_FromHigh:
            case SSL.CardSort.ATK_FromHigh:
            case SSL.CardSort.COST_FromHigh:
            case SSL.CardSort.LEVEL_FromHigh:
			case SSL.CardSort.RestTime_FromHigh:
                return "▲";
        }

        return string.Empty;
    }

    private void UpdateSelectItem()
    {
        // cardtype
        {
            var etor = cardTypeItems.GetEnumerator();
            while (etor.MoveNext())
            {
                if (ItemType.None == _cardType)
                {
                    etor.Current.Value.SetSelection(false);
                    etor.Current.Value.gameObject.SetActive(true);
                }
                else
                {
                    if(etor.Current.Key == _cardType)
                    {
                        etor.Current.Value.gameObject.SetActive(true);
                        etor.Current.Value.SetSelection(true);
                    }
                    else
                    {
                        etor.Current.Value.gameObject.SetActive(false);
                    }
                }
            }
        }

        // holyType
        if (ItemType.None == _cardType)
        {
            rootHolyType.gameObject.SetActive(false);
        }
        else
        {
            rootHolyType.gameObject.SetActive(true);

            var etor = holyTypeItems.GetEnumerator();
            while (etor.MoveNext())
            {
                if (etor.Current.Key == _holyType)
                {
                    etor.Current.Value.SetSelection(true);
                }
                else
                {
                    etor.Current.Value.SetSelection(false);
                }
            }
        }

        // cardSort
        {
            var etor = sortTypeItems.GetEnumerator();
            while (etor.MoveNext())
            {
                if (etor.Current.Key == _cardSort)
                {
                    etor.Current.Value.SetSelection(true);
                }
                else
                {
                    etor.Current.Value.SetSelection(false);
                }
            }
        }

        if (null != gridCard)
        {
            gridCard.Reposition();
        }

        if (null != gridHoly)
        {
            gridHoly.Reposition();
        }

        if (null != gridSort)
        {
            gridSort.Reposition();
        }
    }

    private eLayOutInst _callerLayoutType;
    private unitDCardSelect.UseType _enchantType;
    private bool CheckSelectType(ItemType cardType)
    {
        if (ItemType.None == cardType)
        {
            return true;
        }

        string message = string.Empty;

        if (eLayOutInst.Deck == _callerLayoutType)
        {
            message = Localization.Get("unitDSortPopup0");
        }
        else if ((eLayOutInst.Enchant == _callerLayoutType) && (unitDCardSelect.UseType.Base == _enchantType))
        {
            if ((ItemType.Elemental == cardType) || (ItemType.Artifact == cardType))
            {
                message = Localization.Get("unitDSortPopup1");
            }
        }

        if (string.IsNullOrEmpty(message) == false)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                message,
                Localization.Get("common0"),
                null,
                Localization.Get("common8"),
                eNpcPopupT.NpcPopup_Kami));

            return false;
        }

        return true;
    }
    #endregion
    #region Message
    public void MsgClickItem(ctrlSort_Item item)
    {
        sslProcess.I.Sound.Play_Sound(100);

        if (CheckSelectType(item.cardType) == false)
        {
            return;
        }

        // CardType
        if (ItemType.None != item.cardType)
        {
            if (_cardType == item.cardType)
            {
                _cardType = ItemType.None;
                _holyType = HolyID.None;
            }
            else
            {
                _cardType = item.cardType;
                _holyType = HolyID.None;
            }
        }

        if (HolyID.Max != item.holyType)
        {
            _holyType = item.holyType;
        }

        if (SSL.CardSort.Max != item.cardSort)
        {
            _cardSort = item.cardSort;
        }

        UpdateSelectItem();

        // selectfunc
        if ((null != _caller) && (string.IsNullOrEmpty(_selectFunc) == false))
        {
            _caller.SendMessage(_selectFunc, gameObject);
        }               
    }

    public void MsgClose()
    {
        sslProcess.I.GetInput.SetClickAllowAll();

        if (Guid.Empty != id)
        {
            sslProcess.I.Sound.Play_Sound(101);
            manager.Hide(id);
        }
    }

    public void MsgConfirm()
    {
        // for Destroy click input on destroy popup
        sslProcess.I.GetInput.SetClickAllowAll();

        sslProcess.I.Sound.Play_Sound(100);
        if ((null != _caller) && (string.IsNullOrEmpty(_closeFunc) == false))
        {
            _caller.SendMessage(_closeFunc);
        }

        if (Guid.Empty != id)
        {
            manager.Hide(id);
        }
    }

    public void MsgInitialize()
    {
    }
    #endregion
}
