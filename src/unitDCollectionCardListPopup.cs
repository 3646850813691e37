/*
 * Builds a tabbed collection screen that sorts the collectable rows of the card table into eight
 * tabs and shows which of those cards the user owns. Awake creates one empty bucket per tab, moves
 * the frame off-screen and blocks event-dialog clicks. Start waits for data and then runs
 * Initialize, which maps owned card IDs to inventory entries, files the filtered and sorted card
 * rows into the tab buckets, loads an effect, opens the first tab and slides the frame in. SetTab
 * shifts the tab buttons, updates the owned-count label and feeds the scroll list. Tab and card
 * clicks arrive as messages, and the return button notifies an optional caller and slides the
 * frame out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDCollectionCardListPopup : sslDialogUnit
{    
    /// <summary>
    /// Each value doubles as an index into the tab button arrays and strTabTypeNames, so its order
    /// must match theirs. Max is the tab count, 8, and also serves as the "no tab selected" value
    /// for _curTabType.
    /// </summary>
    public enum TabType
    {
        Setinel     = 0,
        Tirsha      = 1,
        Freisis     = 2,
        Odius       = 3,
        Toninure    = 4,
        Elemental   = 5,
        Artifact    = 6,
        Unique      = 7,
        Max         = 8
    }
    /// <summary>
    /// Indexed by (int)TabType, so the entry order must follow the enum. It is filled once, when
    /// the type is initialized.
    /// </summary>
    static string[] strTabTypeNames = { 
        Localization.Get("T15C00I0005"), 
        Localization.Get("T15C00I0002"), 
        Localization.Get("T15C00I0004"), 
        Localization.Get("T15C00I0001"), 
        Localization.Get("T15C00I0003"), 
        Localization.Get("prefDialogCollectionCardListPopup03"),
        Localization.Get("prefDialogCollectionCardListPopup02"),
        Localization.Get("prefDialogCollectionCardListPopup01") 
    };

    // 타입별 탭의 x위치값 저장.
    private Dictionary<TabType, float> dicTabBtnXPos = new Dictionary<TabType, float>();
    // 타입별 카드 아이디 리스트.
    private Dictionary<TabType, List<int>> dicCardInfosRList = new Dictionary<TabType, List<int>>();
    // 타입별 Material 목록
    private Dictionary<TabType, Dictionary<int, Material>> dicCardMaterial = new Dictionary<TabType, Dictionary<int, Material>>();
    // 가지고 있는 카드들.
    private Dictionary<int, InventoryData> havingCardList = new Dictionary<int, InventoryData>();

    // 미리 생성해둔 CardItem 들을 담아둡니다. Shutdown 시점에서 파괴합니다.
    private Dictionary<TabType, List<ctrlCollectionCardsItem>> dicInstList = new Dictionary<TabType, List<ctrlCollectionCardsItem>>();
    // 카드들중 가진 카드가 몇개인지.
    private Dictionary<TabType, int> dicInstCountList = new Dictionary<TabType, int>();
    // 탭버튼 y축이 밀리는 값.
    [SerializeField] float tabButtonOffset = 25.0f;

    /// <summary>
    /// Slides the whole frame horizontally. MoveFrame rewrites its from and to values before each
    /// slide.
    /// </summary>
    [SerializeField] TweenPosition TPos = null;
    [SerializeField] UILabel lblCardCount = null;
    [SerializeField] GameObject[] normalTabButtons = null;
    [SerializeField] GameObject[] activeTabButtons = null;
    [SerializeField] GameObject[] tabBottonRoots = null;
    [SerializeField] GameObject itemPrefab = null;
    [SerializeField] GameObject btn_ReturnToLayout = null;
    /// <summary>
    /// Scroll list that SetTab fills through Init, passing the item count and a callback that fills
    /// an item for a given index.
    /// </summary>
    [SerializeField] UIDraggablePanel2 dicCardList = null;

    [SerializeField] int CARDS_PER_UPDATE = 40;

    /// <summary>
    /// Receives the effect prefab instantiated in Initialize. mrEffect's material is applied to
    /// each card item as it is filled.
    /// </summary>
    public Camera camEffect;
    public MeshRenderer mrEffect;
    public string strPrefName;
    public UITexture texFrame;

    /// <summary>
    /// Starts at Max so that the first SetTab call refreshes the tab buttons whichever tab it asks
    /// for.
    /// </summary>
    TabType _curTabType = TabType.Max;
    // Callback
    GameObject _caller = null;
    /// <summary>
    /// Set by SetCollectionCardListPopup. MsgClickReturnToLayout sends _func to _caller only when
    /// both are set.
    /// </summary>
    string _func = string.Empty;

    /// <summary>
    /// True while ChangeTab runs, so tab messages that arrive during a switch are dropped.
    /// </summary>
    bool preventTabBtn = false;
    bool preventScrollUpdate = false;

    /// <summary>
    /// Initialize runs from here only when the current layout is Empty. Otherwise the method stops
    /// after base setup. It polls every 0.25 s until data is ready, because Initialize reads the
    /// card archive and the card tables.
    /// </summary>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Empty)
            yield break;

        while (sslProcess.I.isDataReadyEnable == false)
            yield return new WaitForSeconds(0.25f);

        yield return StartCoroutine(Initialize());
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        // Shows the data loading lock. The matching UnLockDialog is the last step of this method.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
        yield return StartCoroutine(base.Initialize());

        // 유저가 가지고 있는 카드 종류별로 나누기
        foreach (var card in (Mosframe.xUnityObjectTable)DB_GetCardArchive.I)
        {
            int cardID = (int)card.Key;

            // Two long keys that become the same int after the cast would collide in Add, so only
            // the first one is kept.
            if (havingCardList.ContainsKey(cardID))
                continue;

            InventoryData invenData = null;
            // DB_GetCardArchive의 key값이 long형인데 실제로는 서버에서의 CardID값이 반환됨. 
            // InventoryData의 인덱스가 long형이므로 다시 그걸 돌림.
            foreach (var data in RO_Card.GetInventorys(0L).Values)
            {
                if (data.CardID == cardID)
                {
                    invenData = data;
                    break;
                }
            }
            havingCardList.Add(cardID, invenData);
        }

        // CardInfo를 Enum들로 나눠 배열에 넣음.
        List<CT_CardInfos.Row> dicCard = new List<CT_CardInfos.Row>();
        var e = CT_CardInfos.I.GetEnumerator();
        while(e.MoveNext())
        {
            dicCard.Add((CT_CardInfos.Row)e.Current.Value);
        }
        dicCard.Sort(Compare_Grade_CardID);
        foreach (CT_CardInfos.Row cardInfosR in dicCard)
        {
            // Rows with no thumbnail, craft items and rows not activated for the collection appear
            // in no tab.
            if (string.IsNullOrEmpty(cardInfosR.IconThumbnail) == true)
                continue;

            if (cardInfosR.ItemType == Table.Enumerations.ItemType.Craft)
                continue;

            if (cardInfosR.CollectionActivate == false)
                continue;
            
            // ItemType is checked before HolyID, so an Elemental or Artifact card goes to its type
            // tab whatever its HolyID. A card that matches none of the five HolyIDs goes to
            // Unique.
            if (cardInfosR.ItemType == Table.Enumerations.ItemType.Elemental)
                dicCardInfosRList[TabType.Elemental].Add((int)cardInfosR.CardID);
            else if (cardInfosR.ItemType == Table.Enumerations.ItemType.Artifact)
                dicCardInfosRList[TabType.Artifact].Add((int)cardInfosR.CardID);
            else if (cardInfosR.HolyID == Table.Enumerations.HolyID.Odius)
                dicCardInfosRList[TabType.Odius].Add((int)cardInfosR.CardID);
            else if (cardInfosR.HolyID == Table.Enumerations.HolyID.Tirsha)
                dicCardInfosRList[TabType.Tirsha].Add((int)cardInfosR.CardID);
            else if (cardInfosR.HolyID == Table.Enumerations.HolyID.Toninure)
                dicCardInfosRList[TabType.Toninure].Add((int)cardInfosR.CardID);
            else if (cardInfosR.HolyID == Table.Enumerations.HolyID.Feisis)
                dicCardInfosRList[TabType.Freisis].Add((int)cardInfosR.CardID);
            else if (cardInfosR.HolyID == Table.Enumerations.HolyID.Setinel)
                dicCardInfosRList[TabType.Setinel].Add((int)cardInfosR.CardID);
            else
                dicCardInfosRList[TabType.Unique].Add((int)cardInfosR.CardID);
        }

        // Loads the effect named by strPrefName and instantiates it under camEffect. The prefab
        // must carry ctrlRenderQueuePack, which receives texFrame.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, strPrefName, true));
        GameObject effect = GetBundleAsset<GameObject>(SSL.ePathT.Effect, strPrefName, true);
        GameObject go = NGUITools.AddChild(camEffect.gameObject, effect);
        go.GetComponent<ctrlRenderQueuePack>().SetWidget(texFrame);

        // SetTab and MoveFrame run as separate coroutines, so the tab fill and the slide-in
        // continue after the unlock below instead of finishing before it.
        StartCoroutine(SetTab(TabType.Setinel));
        DialogEnable();
        StartCoroutine(MoveFrame(true));

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
    }

    /// <summary>
    /// Destroys the card items held in dicInstList and drops the lookup tables. It then restores
    /// the full click input that Awake restricted, and only after that runs the base shutdown.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        if (dicTabBtnXPos != null)
        {
            dicTabBtnXPos.Clear();
            dicTabBtnXPos = null;
        }
        if (dicCardInfosRList != null)
        {
            dicCardInfosRList.Clear();
            dicCardInfosRList = null;
        }
        if (havingCardList != null)
        {
            havingCardList.Clear();
            havingCardList = null;
        }
        if (dicInstList != null)
        {
            foreach (List<ctrlCollectionCardsItem> itemList in dicInstList.Values)
            {
                foreach (ctrlCollectionCardsItem item in itemList)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }
            dicInstList.Clear();
            dicInstList = null;
        }
        if (dicInstCountList != null)
        {
            dicInstCountList.Clear();
            dicInstCountList = null;
        }

        sslProcess.I.GetInput.SetClickAllowAll();

        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// If a required reference is missing, or a tab array has fewer than 8 entries, the method
    /// returns early. The per-tab dictionaries then stay empty and click input is left
    /// unrestricted.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (null == TPos ||
            null == lblCardCount ||
            null == normalTabButtons || 8 > normalTabButtons.Length ||
            null == activeTabButtons || 8 > activeTabButtons.Length ||
            null == tabBottonRoots || 8 > tabBottonRoots.Length ||
            null == itemPrefab ||
            null == btn_ReturnToLayout)
            return;

        // Pushes the frame 1280 units to the right, so it starts off-screen.
        var pos = TPos.gameObject.transform.localPosition;
        pos.x += 1280.0f;
        TPos.gameObject.transform.localPosition = pos;
        for (int n = 0; n < (int)TabType.Max; n++)
        {
            // Stores each tab root's initial x, so SetTab always offsets from the original
            // position and never from an already shifted one.
            dicTabBtnXPos.Add((TabType)n, tabBottonRoots[n].transform.localPosition.x);
            dicCardInfosRList.Add((TabType)n, new List<int>());
            dicCardMaterial.Add((TabType)n, new Dictionary<int, Material>());
            dicInstList.Add((TabType)n, new List<ctrlCollectionCardsItem>());
        }

        // Blocks event-dialog clicks until MoveFrame completes a slide.
        sslProcess.I.GetInput.SetClickAllow(false, sslInputManager.KEY_EVENTDIALOG);
    }

    /// <summary>
    /// Slides in from x=1280 to 0, or out from 0 to -1280, over 0.5 s. After the same 0.5 s wait, a
    /// slide-out jumps the frame +2560 (from -1280 to 1280), ready for the next slide-in, while a
    /// slide-in shows the return button. Both directions re-enable click input at the end.
    /// </summary>
    private IEnumerator MoveFrame(bool isIn)
    {
        if (TPos != null)
        {
            TPos.enabled = true;
            if (isIn == false)
            {
                TPos.from = new Vector3(0.0f, 0.0f, 0.0f);
                TPos.to = new Vector3(-1280.0f, 0.0f, 0.0f);
            }
            else
            {
                TPos.from = new Vector3(1280.0f, 0.0f, 0.0f);
                TPos.to = new Vector3(0.0f, 0.0f, 0.0f);
            }

            TPos.duration = 0.5f;
            TPos.ResetToBeginning();
        }

        // The return button stays hidden for the whole slide-out and reappears only when a
        // slide-in completes.
        if (isIn == false)
            btn_ReturnToLayout.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        if (isIn == false)
        {
            var localPos = TPos.gameObject.transform.localPosition;
            localPos.x += 2560.0f;
            TPos.gameObject.transform.localPosition = localPos;
        }
        else
        {
            btn_ReturnToLayout.SetActive(true);
        }

        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
    }

    /// <summary>
    /// The tab buttons are recomputed only when the tab changes, but the count label and the list
    /// are refreshed on every call.
    /// </summary>
    private IEnumerator SetTab(TabType tabType)
    {
        if (_curTabType != tabType)
        {
            _curTabType = tabType;
            Vector3 localPos = Vector3.zero;

            for (int n = 0; n < (int)TabType.Max; n++)
            {
                
                normalTabButtons[n].SetActive(n != (int)_curTabType);
                activeTabButtons[n].SetActive(n == (int)_curTabType);

                localPos = tabBottonRoots[n].transform.localPosition;
                // Opens a gap around the selected tab. With offset 25 and Odius selected, Setinel
                // to Freisis move by -25, Toninure to Unique move by +25, and Odius keeps its
                // stored x.
                if (n < (int)_curTabType)
                    localPos.x = dicTabBtnXPos[(TabType)n] - tabButtonOffset;
                else if (n > (int)_curTabType)
                    localPos.x = dicTabBtnXPos[(TabType)n] + tabButtonOffset;
                else
                    localPos.x = dicTabBtnXPos[(TabType)n];
                tabBottonRoots[n].transform.localPosition = localPos;
            }
        }

        // 유저가 현재탭에서 모은 카드의 카운트
        int cardCount = 0;
        for (int n = 0; n < dicCardInfosRList[tabType].Count; n++)
        {
            if(havingCardList.ContainsKey(dicCardInfosRList[tabType][n]))
                cardCount++;
        }
        lblCardCount.text = string.Format(Localization.Get("unitDCollectionCardListPopup000"), strTabTypeNames[(int)tabType], cardCount, dicCardInfosRList[tabType].Count);

        yield return null;

        // Fills one item: looks up the row by index, starts the item's own setup with its
        // ownership and this tab's material dictionary, then applies the effect material.
        dicCardList.Init(dicCardInfosRList[tabType].Count, (item, index) =>
        {
            if (0 <= index && index < dicCardInfosRList[tabType].Count)
            {
                ctrlCollectionCardsItem ItemScript = item.Target.GetComponent<ctrlCollectionCardsItem>();
                CT_CardInfos.Row cardInfosR = CT_CardInfos.I[dicCardInfosRList[tabType][index]];
                // A missing row is shown as not owned.
                StartCoroutine(ItemScript.SetCollectionCardsItem(cardInfosR, cardInfosR == null ? false : havingCardList.ContainsKey((int)cardInfosR.CardID), dicCardMaterial[tabType]));

                ItemScript.EroEffect(mrEffect.material);
            }
        });

        // Every ctrlCollectionCardsItem under the list is given MsgClickCard as its click
        // callback, again on each call.
        dicCardList.ResetPosition();
        ctrlCollectionCardsItem[] Scripts = dicCardList.GetComponentsInChildren<ctrlCollectionCardsItem>();
        for (int n = 0; n < Scripts.Length; n++)
            Scripts[n].SetCallback(this.gameObject, "MsgClickCard");
    }

    /// <summary>
    /// Holds preventTabBtn for the whole SetTab run, including its one-frame wait, so a second tab
    /// click cannot start an overlapping fill.
    /// </summary>
    private IEnumerator ChangeTab(TabType targetTab)
    {
        preventTabBtn = true;
        sslProcess.I.Sound.Play_Sound(100);  // Button Click
        yield return StartCoroutine(SetTab(targetTab));
        preventTabBtn = false;
    }

    /// <summary>
    /// Puts the higher Grade first, then the higher CardID. Grades 5 and 3 return -1, so grade 5
    /// comes first. With equal grades, ID 200 comes before ID 150. A null row compares equal to
    /// anything.
    /// </summary>
    public int Compare_Grade_CardID(CT_CardInfos.Row record1, CT_CardInfos.Row record2)
    {
        if (record1 == null || record2 == null)
            return 0;
        if (record1.Grade > record2.Grade)
            return -1;
        else if (record1.Grade < record2.Grade)
            return 1;
        if (record1.CardID > record2.CardID)
            return -1;
        else if (record1.CardID < record2.CardID)
            return 1;
        return 0;
    }

    // Caller가 팝업을 여는경우 전용
    public void SetCollectionCardListPopup(GameObject caller, string func)
    {
        _caller = caller;
        _func = func;
    }

    /// <summary>
    /// Result callback for a card that has an inventory entry: sets up the found info popup from
    /// that entry's Idx.
    /// </summary>
    public void SetDialog_ClickInfoPopup(Guid id, InventoryData data)
    {
        unitDCardInfoPopup popup = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDCardInfoPopup>();
        if (popup != null)
            popup.Setting(data.Idx);
    }

    /// <summary>
    /// Overload for a card ID without an inventory entry: the popup shows only basic info.
    /// </summary>
    public void SetDialog_ClickInfoPopup(Guid id, int cardID)
    {
        unitDCardInfoPopup popup = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDCardInfoPopup>();
        if (popup != null)
            popup.Setting_BasicInfo(cardID);
    }
    // 팝업이 열린상태에서 팝업을 새로 생성하지 않고, CollectionCardRoot 오브젝트가 Disable 될 상황을 대비해서
    // 탭에서 처음 위치와 탭 선택값을 초기화하고 그 진행을 알려줌.
    public void FrameInOpenedPopup()
    {
        // Resets to the first tab and slides in, but does not rebuild the card lists, so it reuses
        // the ownership data gathered in Initialize.
        StartCoroutine(SetTab(TabType.Setinel));
        StartCoroutine(MoveFrame(true));
    }

    /// <summary>
    /// Each tab message ignores the click while a tab change is running or preventScrollUpdate is
    /// set.
    /// </summary>
    public void MsgTab_Setinel()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Setinel));
    }
    public void MsgTab_Tirsha()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Tirsha));
    }
    public void MsgTab_Freisis()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Freisis));
    }
    public void MsgTab_Odius()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Odius));
    }
    public void MsgTab_Toninure()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Toninure));
    }
    public void MsgTab_Elemental()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Elemental));
    }
    public void MsgTab_Artifact()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Artifact));
    }
    public void MsgTab_Unique()
    {
        if (preventTabBtn || preventScrollUpdate)
            return;

        StartCoroutine(ChangeTab(TabType.Unique));
    }
    public void MsgClickReturnToLayout()
    {
        sslProcess.I.Sound.Play_Sound(100); // Botton Click

        // The caller is notified before the slide-out starts.
        if (null != _caller && string.IsNullOrEmpty(_func) == false)
            _caller.SendMessage(_func);

        StartCoroutine(MoveFrame(false));
    }
    /// <summary>
    /// There are three cases. An owned card with an inventory entry opens the info popup with that
    /// InventoryData. An owned card without an entry, or a card not owned at all, opens it with the
    /// card ID only.
    /// </summary>
    public void MsgClickCard(int cardID)
    {
        var dialogAgent = sslProcess.I.Layer.GetDialogAgent();
        if (havingCardList.ContainsKey(cardID))
        {
            if (havingCardList[cardID] == null)
                StartCoroutine(dialogAgent.ShowReturn<int>(SSL.eDialogInst.CardInfoPopup, SetDialog_ClickInfoPopup, cardID));
            else
                StartCoroutine(dialogAgent.ShowReturn<InventoryData>(SSL.eDialogInst.CardInfoPopup, SetDialog_ClickInfoPopup, havingCardList[cardID]));
        }
        else
        {
            StartCoroutine(dialogAgent.ShowReturn<int>(SSL.eDialogInst.CardInfoPopup, SetDialog_ClickInfoPopup, cardID));
        }
    }
}
