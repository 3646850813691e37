/*
 * Drives the battle list screen, which holds three lists: normal dungeon battles, social raids and
 * outpost raids. Each list sits in its own panel and uses a fixed pool of reusable row objects.
 * Initialize collects dungeon rows into currBattleList and opens the coin and main-menu dialogs
 * disabled, then InitializeSync builds the three pools plus one detail row per raid kind and picks
 * the first tab from dataLocal.isPopRaidBattleList. Tab buttons go through SetTab, while sub-tab
 * buttons send server list requests whose callbacks fill dicRaidRoom or dicSoulRoom and start the
 * Update*First coroutines, which bind pooled rows to data by position and park unused rows under a
 * hide parent. _tab, _RaidTab and _SoulTab are the shared state the update methods read, and
 * CheckRaidList polls for the next raid page while the user drags near the end.
 */
using UnityEngine;
using System.Collections.Generic;
using SSL;
using Table;
using System;
using Dorvaria.Japan;
using System.Linq;
using System.Collections;
using static Table.Enumerations;

public class layoutBattleList : sslLayoutUnit
{
    /// <summary>
    /// Top-level tab being shown. SetTab handles Normal, Raid and OutPost, and UpdateList treats
    /// any tab other than Normal and Raid as the outpost list.
    /// </summary>
    public enum TabType
    {
        None = 0,   // 지정되지 않음
        Normal,     // 일반 배틀
        Raid,       // 레이드
        OutPost,    // 거점

        Max         // 탭 최대
    }
    /// <summary>
    /// Current top-level tab. Only SetTab assigns it, and the update, click and polling code reads
    /// it to decide which list is live.
    /// </summary>
    public TabType _tab;

    /// <summary>
    /// Sub-tab inside the raid and outpost lists. The value order matches the button index used by
    /// MultiMsgSelectedRaidTab and MultiMsgSelectedSoulTab (0 MyRaid, 1 InProgress, 2 RaidEnd).
    /// MsgSelectedRaidTab compares the value's name with the button's object name.
    /// </summary>
    private enum RaidTabType
    {
        MyRaid,
        InProgress,
        RaidEnd
    }
    
    /// <summary>
    /// Selected raid sub-tab. It starts as MyRaid, the enum default, and SetRaidTab and SetSoulTab
    /// always set it together with _SoulTab, so the two hold the same value.
    /// </summary>
    private RaidTabType _RaidTab;

    private RaidTabType _SoulTab;

    /// <summary>
    /// Both dialogs are opened in Initialize and kept disabled until LayoutEnable. Each stays null
    /// if the dialog agent returns an object of another type.
    /// </summary>
    protected unitDMainMenu dialogMainMenu;
    protected unitDCoinCollection dialogCoin;
    #region Category Tab
    /// <summary>
    /// Tab-bar objects toggled by SetSelectedTab; SetTab addresses indices 0 to 5, so at least six
    /// are needed.
    /// </summary>
    [SerializeField] GameObject[] tabArray;
    #endregion

    #region Category Normal Battle
    /// <summary>
    /// Chooses which sub-tab button NetLoginRaidServerCheck presses: false picks index 0 (MyRaid),
    /// true picks index 1 (InProgress).
    /// </summary>
    public bool m_bTickerJump;
    [SerializeField]
    string texBackgroundName = string.Empty;

    /// <summary>
    /// Tab-bar objects to show. SetTab appends to it and SetSelectedTab reads it.
    /// </summary>
    List<GameObject> ActiveTabList = new List<GameObject>();
    [SerializeField]
    UIScrollItemView scrollView;
    [SerializeField]
    UIGridItem gridItem;
    [SerializeField]
    GameObject gridHideItem;
    [SerializeField]
    UICenterOnItem axisItem;
    [SerializeField]
    GameObject prefBattleListItem;
    /// <summary>
    /// Fixed pool of ItemCreateCount normal rows. Rows are rebound to data rather than created per
    /// entry, and rows left without data are parked under gridHideItem.
    /// </summary>
    List<GameObject> InstNormalLists = new List<GameObject>();

    [SerializeField]
    GameObject text_empty;

    [SerializeField]
    UITexture texBackground;

    [SerializeField]
    GameObject layerNormalList;
    [SerializeField]
    GameObject layerNpc;

    /// <summary>
    /// Normal battle entries, built once in Initialize. A pooled row whose ItemIndex is n shows
    /// element n.
    /// </summary>
    public List<BattleListDataItem> currBattleList = new List<BattleListDataItem>();
    /// <summary>
    /// Entry from the last ProcMsgNormalReceive call, kept for the confirm callbacks EnterBattle
    /// and DungeonInOK.
    /// </summary>
    BattleListDataItem enterBattleData;
    #endregion

    #region Category Raid Battle
    /// <summary>
    /// Sub-tab buttons for the raid list, in MyRaid, InProgress, RaidEnd order, matching the index
    /// switch in MultiMsgSelectedRaidTab.
    /// </summary>
    [SerializeField]
    GameObject[] RaidTab = new GameObject[3];
    /// <summary>
    /// Live social raid rooms keyed by Idx, rebuilt by SetRaidTab and RefreshRaid. Only the MyRaid
    /// and InProgress sub-tabs read it; RaidEnd reads the closed tables instead.
    /// </summary>
    Dictionary<long, RaidRoomData> dicRaidRoom = new Dictionary<long, RaidRoomData>();
    [SerializeField]
    UIScrollItemView raidScrollView;
    [SerializeField]
    UIGridItem raidGridItem;
    [SerializeField]
    GameObject raidGridHideItem;
    [SerializeField]
    UICenterOnItem raidAxisItem;
    [SerializeField]
    GameObject prefBattleListRaidItem;
    List<GameObject> InstRaidLists = new List<GameObject>();
    
    [SerializeField]
    GameObject layerBattleItemRaidView;
    [SerializeField]
    GameObject layerRaidList;
    /// <summary>
    /// Single detail row under layerBattleItemRaidView, created in InitializeSync and filled by
    /// ItemExtend for social raids.
    /// </summary>
    ctrlBattleList_RaidItem itemExtend = null;

    /// <summary>
    /// True while a detail row is open. Both raid kinds share it, and only ItemCollapse clears it.
    /// </summary>
    bool isExtend = false;
    #endregion

    #region Category Outpost Battle
    /// <summary>
    /// Sub-tab buttons for the outpost list, in the same MyRaid, InProgress, RaidEnd order.
    /// </summary>
    [SerializeField]
    GameObject[] SoulTab = new GameObject[3];
    /// <summary>
    /// Outpost counterpart of dicRaidRoom, keyed by Idx and filled by SetSoulTab or SetRaidTab when
    /// the raid type is not Social.
    /// </summary>
    Dictionary<long, RaidRoomData> dicSoulRoom = new Dictionary<long, RaidRoomData>();

    [SerializeField]
    UIScrollItemView soulScrollView;
    [SerializeField]
    UIGridItem soulGridItem;
    [SerializeField]
    GameObject soulGridHideItem;
    [SerializeField]
    UICenterOnItem soulAxisItem;
    [SerializeField]
    GameObject prefBattleListSoulItem;
    List<GameObject> InstSoulLists = new List<GameObject>();

    [SerializeField]
    GameObject layerBattleItemSoulView;
    [SerializeField]
    GameObject layerSoulList;
    /// <summary>
    /// Detail row for outposts under layerBattleItemSoulView, used by ItemExtend when the data's
    /// RaidType is not Social.
    /// </summary>
    ctrlBattleList_RaidItem soulItemExtend = null;

    #endregion

    /// <summary>
    /// Total RaidCount from the latest count request in GetRaidList. CheckRaidList fetches another
    /// page only while the cached DB count differs from this value.
    /// </summary>
    int raidListTotalCount = 0;

    /// <summary>
    /// Runs the base initialization first, then scans every DB_Dungeon row that has dungeon data.
    /// Non-Arena dungeons are appended to currBattleList in table order. The two dialogs are then
    /// opened but disabled, and InitializeSync runs last because its default SetTab(Normal) binds
    /// rows from the filled currBattleList.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        foreach (DB_Dungeon.Row r in DB_Dungeon.I.Values)
        {            
            var dungeonData = r.GetDungeonData();
            if (dungeonData != null)
            {
                if (dungeonData.State == Table.Enumerations.DungeonState.BATTLE)
                {
                    var battleData = DB_Battle.GetBattle((long)dungeonData.DungeonIDX);
                    if (battleData != null && battleData.Type.Equals("PVP"))
                    {
                        // The success callback clears this flag. The loop below holds the
                        // coroutine one fixed update at a time until then, so each PVP user is
                        // loaded before the next dungeon is examined.
                        bool Requesting = true;

                        RM.GetUser(battleData.ID).RequestSuccess((rm) =>
                        {
                            Requesting = false;
                        }, true, 0);

                        while (Requesting)
                        {
                            yield return new WaitForFixedUpdate();
                        }
                    }

                }
                

                // The Arena check comes after the PVP load, so an Arena dungeon in battle still
                // has its user requested but never appears in the list.
                if (dungeonData.DungeonType != Table.Enumerations.DungeonType.Arena)
                {
                    currBattleList.Add(new BattleListDataItem(dungeonData));
                }
            }
        }

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
            eDialogInst.CoinCollection,
            (createGuid) =>
            {
                // Find maps the guid passed to the callback back to the created dialog. The
                // as-cast yields null for any other type, and every later use checks for null.
                dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
                if(dialogCoin != null) dialogCoin.DialogDisable();
            }));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
            eDialogInst.MainMenu,
            (createGuid) =>
            {
                dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
                if (dialogMainMenu != null) dialogMainMenu.DialogDisable();
            }));

        yield return StartCoroutine(InitializeSync());
        
        yield return null;
    }

    /// <summary>
    /// Hides both dialogs, then tears down the three pools the same way: each row's Release
    /// coroutine finishes before DestroyImmediate removes the object. The list and prefab
    /// references are set to null afterwards, so nothing that walks InstNormalLists, InstRaidLists
    /// or InstSoulLists (UpdateList, ItemCollapse, ItemExtend) may run after this. The NPC layer is
    /// activated before its own Release, and the base shutdown runs last.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        if (dialogMainMenu != null)
            dialogMainMenu.Hide();

        if (dialogCoin != null)
            dialogCoin.Hide();

        #region Shutdown List Item
        if (InstNormalLists.Count != 0)
        {
            for (int i = 0; i < InstNormalLists.Count; ++i)
            {
                var battleListItem = InstNormalLists[i].GetComponent<ctrlBattleList_Item>();
                if (battleListItem != null)
                    yield return StartCoroutine(battleListItem.Release());

                GameObject.DestroyImmediate(InstNormalLists[i], true);
            }
        }

        InstNormalLists.Clear();
        InstNormalLists = null;

        prefBattleListItem = null;

        #endregion

        #region Shutdown Raid List Item
        if (InstRaidLists.Count != 0)
        {
            for (int i = 0; i < InstRaidLists.Count; ++i)
            {
                var battleListRaidItem = InstRaidLists[i].GetComponent<ctrlBattleList_RaidItem>();
                if (battleListRaidItem != null)
                    yield return StartCoroutine(battleListRaidItem.Release());

                GameObject.DestroyImmediate(InstRaidLists[i], true);
            }
        }

        InstRaidLists.Clear();
        InstRaidLists = null;

        prefBattleListRaidItem = null;
        #endregion

        #region Shutdown Soul List Item
        if (InstSoulLists.Count != 0)
        {
            for (int i = 0; i < InstSoulLists.Count; ++i)
            {
                var battleListSoulItem = InstSoulLists[i].GetComponent<ctrlBattleList_RaidItem>();
                if (battleListSoulItem != null)
                    yield return StartCoroutine(battleListSoulItem.Release());

                GameObject.DestroyImmediate(InstSoulLists[i], true);
            }
        }

        InstSoulLists.Clear();
        InstSoulLists = null;

        prefBattleListSoulItem = null;
        #endregion

        currBattleList.Clear();
        currBattleList = null;
        
        ctrlLayerNpc scriptNpc = layerNpc.GetComponent<ctrlLayerNpc>();
        if (scriptNpc != null)
        {
            layerNpc.SetActive(true);
            yield return StartCoroutine(scriptNpc.Release());
        }

        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// Plays background sound 4 and re-enables the dialogs that Initialize and LayoutDisable leave
    /// disabled. LayoutDisable is the mirror image.
    /// </summary>
    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(4);

        if (dialogMainMenu != null)
            dialogMainMenu.DialogEnable();

        if (dialogCoin != null)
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

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Polls every fixed update. While the Raid tab is shown, it compares the cached DB count for
    /// the sub-tab with raidListTotalCount: InProgress reads the opened table, RaidEnd the closed
    /// one, and MyRaid leaves the count at 0, so it never triggers. A fetch needs the counts to
    /// differ, the user to be dragging and more than 8 rows. When all three hold and the clip
    /// offset has passed Bottom, it requests the next page and breaks out of the loop, which ends
    /// this coroutine. GetRaidList starts a new poller once its requests succeed.
    /// </summary>
    IEnumerator CheckRaidList()
    {
        while(true)
        {
            if(_tab == TabType.Raid && raidScrollView.panel != null)
            {
                int count = 0;
                switch(_RaidTab)
                {
                    case RaidTabType.InProgress:
                        count = DB_OpenedSocialRaid.I.Count;
                        break;
                    case RaidTabType.RaidEnd:
                        count = DB_ClosedSocialRaid.I.Count;
                        break;
                }
                if (raidListTotalCount != count && raidScrollView.isDragging && count > 8)
                {
                    // Bottom is the offset of the row five from the end. With count 20 and
                    // ItemSize plus ItemSpace of 130, Bottom = 15 × -130 = -1950. A clip offset of
                    // -2000 lies past it, so page 20/10 = 2 is requested.
                    float Bottom = (count - 5) * -(raidScrollView.ItemSize + raidScrollView.ItemSpace);
                    if (raidScrollView.panel.clipOffset.y < Bottom)
                    {
                        int rank = (int)(count / 10);
                        int Pos = rank;
                        GetRaidList(Pos);
                        break;
                    }
                }
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Sends two chained requests for the current sub-tab. The first, with page and size 0, only
    /// reads the total RaidCount into raidListTotalCount. The second fetches page pageIndex with 10
    /// rows. Type code 2 is used for RaidEnd and 1 for InProgress, the same codes
    /// MultiMsgSelectedRaidTab sends; MyRaid sends nothing. Once the page arrives, the raid list is
    /// redrawn, or the outpost list if the Raid tab is no longer shown, and CheckRaidList is
    /// restarted.
    /// </summary>
    void GetRaidList(int pageIndex)
    {
        if (_RaidTab == RaidTabType.RaidEnd)
        {
            RM.GetRaidList(2, "social", 0, 0).RequestSuccess((rm) => {
                raidListTotalCount = ((RM_GetRaid)rm).RaidCount;

                RM.GetRaidList(2, "social", pageIndex, 10).RequestSuccess((rm1) =>
                {
                    if (_tab == TabType.Raid)
                    {
                        StartCoroutine(UpdateRaidFirst());
                    }
                    else
                    {
                        StartCoroutine(UpdateSoulFirst());
                    }

                    StartCoroutine(CheckRaidList());
                }, true, 0f);
            }, true, 0f);
        }
        else if(_RaidTab == RaidTabType.InProgress)
        {
            RM.GetRaidList(1, "social", 0, 0).RequestSuccess((rm) => {
                raidListTotalCount = ((RM_GetRaid)rm).RaidCount;

                RM.GetRaidList(1, "social", pageIndex, 10).RequestSuccess((rm1) =>
                {
                    if (_tab == TabType.Raid)
                    {
                        StartCoroutine(UpdateRaidFirst());
                    }
                    else
                    {
                        StartCoroutine(UpdateSoulFirst());
                    }

                    StartCoroutine(CheckRaidList());
                }, true, 0f);
            }, true, 0f);
        }
    }

    /// <summary>
    /// Loads the background material from its bundle when a name is set, then builds the three row
    /// pools. Each pool gets ItemCreateCount instances of its prefab. Each instance is restored,
    /// disabled, named with its position and given an ItemIndex equal to that position, before its
    /// scroll view is activated, sized and built. For the raid and outpost kinds, one extra row is
    /// created under a detail layer that stays hidden until ItemExtend shows it.
    /// </summary>
    IEnumerator InitializeSync()
    {
        if (texBackground != null && string.IsNullOrEmpty(texBackgroundName) == false)
        {
            yield return StartCoroutine(LoadBundle(ePathT.Tex2DBack, this.texBackgroundName, true));
            // The bundle entry is read as a Material, and its mainTexture is also copied to the
            // UITexture so both show the same image.
            Material matBackground = GetBundleAsset<Material>(ePathT.Tex2DBack, this.texBackgroundName, true);
            if(matBackground != null && texBackground != null)
            {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        for (int i = 0; i < scrollView.ItemCreateCount; i++)
        {
            GameObject objBattleList_Item = NGUITools.AddChild(gridItem.gameObject, this.prefBattleListItem);
            ctrlBattleList_Item itemOnce = objBattleList_Item.GetComponent<ctrlBattleList_Item>();
            yield return StartCoroutine(itemOnce.Restore());
            itemOnce.ControlDisable();

            objBattleList_Item.gameObject.name = string.Format("BattleListItem {0}", i);

            this.InstNormalLists.Add(objBattleList_Item);

            UIDragScrollItemView scriptIndex = itemOnce.dragScroll;
            if (scriptIndex != null)
            {
                scriptIndex.ItemIndex = i;
            }
        }

        scrollView.gameObject.SetActive(true);
        soulScrollView.ItemMax = Mathf.Max(soulScrollView.ItemCreateCount, dicSoulRoom.Count);
        
        scrollView.BuildItem();
        axisItem.ReAxis();

        // Detail row for social raids. ItemExtend fills it and ItemCollapse hides its layer again.
        GameObject objBattleRaidView = NGUITools.AddChild(layerBattleItemRaidView, prefBattleListRaidItem);
        itemExtend = objBattleRaidView.GetComponent<ctrlBattleList_RaidItem>();
        yield return StartCoroutine(itemExtend.Restore());
        layerBattleItemRaidView.SetActive(false);

        for (int i = 0; i < raidScrollView.ItemCreateCount; i++)
        {
            GameObject objBattleRaidList_Item = NGUITools.AddChild(raidGridItem.gameObject, this.prefBattleListRaidItem);
            ctrlBattleList_RaidItem itemOnce = objBattleRaidList_Item.GetComponent<ctrlBattleList_RaidItem>();
            yield return StartCoroutine(itemOnce.Restore());
            itemOnce.ControlDisable();

            objBattleRaidList_Item.gameObject.name = string.Format("BattleRaidItem {0}", i);

            this.InstRaidLists.Add(objBattleRaidList_Item);

            UIDragScrollItemView scriptIndex = itemOnce.dragScroll;
            if (scriptIndex != null)
            {
                scriptIndex.ItemIndex = i;
            }
        }

        raidScrollView.gameObject.SetActive(true);
        // ItemMax is never below the pool size. With ItemCreateCount 8, 3 rooms give 8 and 25
        // rooms give 25.
        raidScrollView.ItemMax = Mathf.Max(raidScrollView.ItemCreateCount, dicRaidRoom.Count);

        raidScrollView.BuildItem();
        raidAxisItem.ReAxis();
        

        GameObject objBattleSoulView = NGUITools.AddChild(layerBattleItemSoulView, prefBattleListSoulItem);
        soulItemExtend = objBattleSoulView.GetComponent<ctrlBattleList_RaidItem>();
        yield return StartCoroutine(soulItemExtend.Restore());
        layerBattleItemSoulView.SetActive(false);

        for (int i = 0; i < soulScrollView.ItemCreateCount; i++)
        {
            GameObject objBattleSoulList_Item = NGUITools.AddChild(soulGridItem.gameObject, this.prefBattleListSoulItem);
            ctrlBattleList_RaidItem itemOnce = objBattleSoulList_Item.GetComponent<ctrlBattleList_RaidItem>();
            yield return StartCoroutine(itemOnce.Restore());
            itemOnce.ControlDisable();

            objBattleSoulList_Item.gameObject.name = string.Format("BattleSoulItem {0}", i);

            this.InstSoulLists.Add(objBattleSoulList_Item);

            UIDragScrollItemView scriptIndex = itemOnce.dragScroll;
            if (scriptIndex != null)
            {
                scriptIndex.ItemIndex = i;
            }
        }
        
        soulScrollView.gameObject.SetActive(true);
        soulScrollView.ItemMax = Mathf.Max(soulScrollView.ItemCreateCount, dicSoulRoom.Count);
        
        soulScrollView.BuildItem();
        soulAxisItem.ReAxis();
        
        // Values 1 and 2 both open the Raid tab with m_bTickerJump true; 3 opens Outpost with it
        // false, and 4 opens Outpost with it true. SetRaidPage and SetSoulPage reset the value to
        // 0, so any other value, 0 included, opens the Normal tab.
        switch (sslProcess.I.dataLocal.isPopRaidBattleList)
        {
            case 1:
                SetRaidPage(true);
                break;
            case 2:
                SetRaidPage(true);
                break;
            case 3:
                SetSoulPage(false);
                break;
            case 4:
                SetSoulPage(true);
                break;
            default:
                SetTab(TabType.Normal);
                break;
        }
        
        StartCoroutine(CheckRaidList());

        yield return null;
    }

    #region Change Tab Functions

    /// <summary>
    /// Re-applies the current tab, which reloads that tab's data and appends its buttons to
    /// ActiveTabList again.
    /// </summary>
    public void Refresh()
    {
        SetTab(_tab);
    }


    /// <summary>
    /// 탭(Normal, Raid, OutPost)을 누르면 호출됩니다.
    /// 각 탭에 맞는 동작을 수행합니다.
    /// </summary>    
    void SetTab(TabType eState)
    {
        // The tab is stored first because the coroutines started below (UpdateList,
        // NetLoginRaidServerCheck) read _tab. ActiveTabList is appended to, not replaced;
        // MsgSelectedTab is the caller that clears it first.
        _tab = eState;

        // 탭을 전부 끄고 버튼만 켠다
        switch (_tab)
        {
            // _tab 값이 TabType.Normal일 경우
            case TabType.Normal: 
                // Normal shows tabArray entries 0, 3 and 5, Raid shows 1, 2 and 5, and OutPost
                // shows 1, 3 and 4. SetSelectedTab switches off everything else.
                ActiveTabList.Add(tabArray[0]);
                ActiveTabList.Add(tabArray[3]);
                ActiveTabList.Add(tabArray[5]);
                SetSelectedTab();
                SetPanelPos(true, layerNormalList);
                SetPanelPos(false, layerRaidList);
                SetPanelPos(false, layerSoulList);

                // Closes any open detail row and re-enables the pooled raid and outpost rows
                // before the normal list is rebound from position zero.
                if (isExtend == true)
                    StartCoroutine(ItemCollapse(true));
                StartCoroutine(UpdateList(true));

                break;

            case TabType.Raid:

                ActiveTabList.Add(tabArray[1]);
                ActiveTabList.Add(tabArray[2]);
                ActiveTabList.Add(tabArray[5]);
                SetSelectedTab();
                SetPanelPos(false, layerNormalList);
                SetPanelPos(true, layerRaidList);
                SetPanelPos(false, layerSoulList);
                // Raid data is not loaded here. MakeDicRaidRoomInfo passes a sub-tab button to the
                // sub-tab click handler, and that handler's request callback fills dicRaidRoom.
                MakeDicRaidRoomInfo(RaidType.Social);

                break;

            case TabType.OutPost:
                ActiveTabList.Add(tabArray[1]);
                ActiveTabList.Add(tabArray[3]);
                ActiveTabList.Add(tabArray[4]);
                SetSelectedTab();
                SetPanelPos(false, layerNormalList);
                SetPanelPos(false, layerRaidList);
                SetPanelPos(true, layerSoulList);
                MakeDicRaidRoomInfo(RaidType.Outpost);
                break;
        }
    }

    /// <summary>
    /// Locks the screen with the data loading indicator and requests the first 10 in-progress
    /// social raids. It then rebuilds dicRaidRoom from the opened table and redraws the raid list
    /// from position zero.
    /// </summary>
    public void RefreshRaid()
    {
        sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true);

        RM.GetRaidList(1, "social", 0, 10).RequestSuccess((rm) =>
        {
            Dictionary<long, RaidRoomData> receiveData = new Dictionary<long, RaidRoomData>();

            foreach (DB_Raid.Row r in DB_OpenedSocialRaid.I.Values)
            {
                // Keeps only rooms whose end time is after server time and whose enemy still has
                // HP. A room with EnemyCurHP 0 is dropped even if time remains.
                if (r._EndTime > DB_Result.I.ServerTime && r.Attribute.EnemyCurHP > 0)
                {
                    receiveData.Add(r.Idx, r.GetRaidRoomData());
                }
            }

            dicRaidRoom = receiveData;

            if (isExtend == true)
                StartCoroutine(ItemCollapse(true));
            StartCoroutine(UpdateRaidFirst());

            // Unlocking and re-allowing input happen inside the callback, so the lock stays up
            // until the request succeeds.
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);

            sslProcess.I.GetInput.SetClickAllowAll();
        }, true, 0f);
    }

    /// <summary>
    /// Runs in the callback of a sub-tab request, after the DB tables hold the new rows. MyRaid
    /// reads DB_CreatedSocialRaid and InProgress reads DB_OpenedSocialRaid, both with the same live
    /// filter as RefreshRaid. The result replaces dicRaidRoom for RaidType.Social and dicSoulRoom
    /// for any other type. RaidEnd builds no dictionary because the update methods read the closed
    /// tables directly.
    /// </summary>
    void SetRaidTab(RaidType _raidType, RaidTabType eRaidType)
    {
        Dictionary<long, RaidRoomData> receiveData = DB_Raid.GetRaidRoomData();
        Dictionary<long, RaidRoomData> dicRoom = new Dictionary<long, RaidRoomData>();

        _RaidTab = eRaidType;
        _SoulTab = eRaidType;

        switch(_RaidTab)
        {
            case RaidTabType.MyRaid:
                foreach (DB_Raid.Row r in DB_CreatedSocialRaid.I.Values)
                {
                    if (r._EndTime > DB_Result.I.ServerTime && r.Attribute.EnemyCurHP > 0)
                    {
                        // Dictionary.Add throws on a repeated key, so Idx must be unique within
                        // the table.
                        dicRoom.Add(r.Idx, r.GetRaidRoomData());
                    }
                }


                if (_raidType == RaidType.Social)
                {
                    dicRaidRoom = dicRoom;
                }
                else
                {
                    dicSoulRoom = dicRoom;
                }

                // Closes an open detail row before the rows are rebound, so the list is not left
                // behind the detail view.
                if (isExtend == true)
                    StartCoroutine(ItemCollapse(true));

                if (_raidType == RaidType.Social)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
            case RaidTabType.InProgress:
                foreach (DB_Raid.Row r in DB_OpenedSocialRaid.I.Values)
                {
                    if (r._EndTime > DB_Result.I.ServerTime && r.Attribute.EnemyCurHP > 0)
                    {
                        dicRoom.Add(r.Idx, r.GetRaidRoomData());
                    }
                }

                if (_raidType == RaidType.Social)
                {
                    dicRaidRoom = dicRoom;
                }
                else
                {
                    dicSoulRoom = dicRoom;
                }

                if (isExtend == true)
                    StartCoroutine(ItemCollapse(true));

                if (_raidType == RaidType.Social)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
            case RaidTabType.RaidEnd:
                if (isExtend == true)
                    StartCoroutine(ItemCollapse(false));

                if (_raidType == RaidType.Social)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
        }        
    }

    /// <summary>
    /// Outpost version of SetRaidTab, which reads the outpost tables. With RaidType.Outpost the
    /// rooms go into dicSoulRoom and UpdateSoulFirst is started.
    /// </summary>
    void SetSoulTab(RaidType _raidType, RaidTabType eRaidType)
    {
        Dictionary<long, RaidRoomData> receiveData = DB_Raid.GetRaidRoomData();
        Dictionary<long, RaidRoomData> dicRoom = new Dictionary<long, RaidRoomData>();
        
        // Like SetRaidTab, this keeps both sub-tab fields equal. MsgSelectedSoulTab compares
        // against _RaidTab and relies on that.
        _RaidTab = eRaidType;
        _SoulTab = eRaidType;
        
        switch (_RaidTab)
        {
            case RaidTabType.MyRaid:
                // MyRaid reads DB_CreatedOutpostRaid and InProgress reads DB_OpenedOutpostRaid.
                // MultiMsgSelectedSoulTab calls this only after its three outpost requests have
                // succeeded.
                foreach (DB_Raid.Row r in DB_CreatedOutpostRaid.I.Values)
                {
                    if (r._EndTime > DB_Result.I.ServerTime && r.Attribute.EnemyCurHP > 0)
                    {
                        dicRoom.Add(r.Idx, r.GetRaidRoomData());
                    }
                }

                if (_raidType != RaidType.Outpost)
                {
                    dicRaidRoom = dicRoom;
                }
                else
                {
                    dicSoulRoom = dicRoom;
                }

                if (isExtend == true)
                    StartCoroutine(ItemCollapse(true));

                if (_raidType != RaidType.Outpost)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
            case RaidTabType.InProgress:
                foreach (DB_Raid.Row r in DB_OpenedOutpostRaid.I.Values)
                {
                    if (r._EndTime > DB_Result.I.ServerTime && r.Attribute.EnemyCurHP > 0)
                    {
                        dicRoom.Add(r.Idx, r.GetRaidRoomData());
                    }
                }

                if (_raidType != RaidType.Outpost)
                {
                    dicRaidRoom = dicRoom;
                }
                else
                {
                    dicSoulRoom = dicRoom;
                }

                if (isExtend == true)
                    StartCoroutine(ItemCollapse(true));

                if (_raidType != RaidType.Outpost)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
            case RaidTabType.RaidEnd:
                if (isExtend == true)
                    StartCoroutine(ItemCollapse(false));

                if (_raidType != RaidType.Outpost)
                {
                    StartCoroutine(UpdateRaidFirst());
                }
                else
                {
                    StartCoroutine(UpdateSoulFirst());
                }

                break;
        }
    }

    void CallNetGetRaidResultListCheck(RaidType _raidType)
    {
        
    }

    /// <summary>
    /// Deactivates every object in tabArray, then activates those in ActiveTabList. An object
    /// listed there ends up visible even though the first loop switched it off.
    /// </summary>
    void SetSelectedTab()
    {
        for (int i = 0; i < tabArray.Length; i++)
        {
            tabArray[i].SetActive(false);
        }

        for (int i = 0; i < ActiveTabList.Count; ++i)
        {
            ActiveTabList[i].SetActive(true);
        }
    }

    /// <summary>
    /// 'Normal' 'Raid' 'Outpost'  세 가지의 리스트가 있는데 
    /// 한번에 보이는 리스트는 나머지 두가지는 다른 위치로 이동시켜 놓습니다.
    /// </summary>
    void SetPanelPos(bool isFront, GameObject panelObj)
    {
        // Panels are moved, not deactivated. The chosen panel sits at the origin, while the other
        // two stay active at the fixed far offset.
        if (isFront)
        {
            panelObj.transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            panelObj.transform.localPosition = new Vector3(0, 1000, 2000);
        }
    }

    /// <summary>
    /// Starts NetLoginRaidServerCheck, which picks a sub-tab button and passes it to the matching
    /// click handler.
    /// </summary>
    void MakeDicRaidRoomInfo(RaidType _raidType)
    {
        StartCoroutine(NetLoginRaidServerCheck(_raidType));
    }
    
    /// <summary>
    /// Whatever sub-tab is stored, the button chosen is index 0 when m_bTickerJump is false and
    /// index 1 when it is true. Entering through a tab button, which sets the flag, therefore lands
    /// on InProgress, while SetSoulPage(false) lands on MyRaid. The click handler ignores the call
    /// if the button's name equals the current sub-tab name or if it comes within a second of the
    /// last accepted click.
    /// </summary>
    IEnumerator NetLoginRaidServerCheck(RaidType _raidType)
    {
        if (_raidType == RaidType.Social)
        {
            switch (_RaidTab)
            {
                case RaidTabType.MyRaid:
                    GameObject btnMy = m_bTickerJump == false ? RaidTab[0] : RaidTab[1];
                    MsgSelectedRaidTab(btnMy);

                    break;

                case RaidTabType.InProgress:
                    GameObject btnCurrent = m_bTickerJump == false ? RaidTab[0] : RaidTab[1];
                    MsgSelectedRaidTab(btnCurrent);

                    break;

                case RaidTabType.RaidEnd:
                    GameObject btnEnd = m_bTickerJump == false ? RaidTab[0] : RaidTab[1];
                    MsgSelectedRaidTab(btnEnd);
                    break;
            }
        }
        else
        {
            switch (_SoulTab)
            {
                case RaidTabType.MyRaid:
                    GameObject btnMy = m_bTickerJump == false ? SoulTab[0] : SoulTab[1];
                    MsgSelectedSoulTab(btnMy);
                    break;

                case RaidTabType.InProgress:
                    GameObject btnCurrent = m_bTickerJump == false ? SoulTab[0] : SoulTab[1];
                    MsgSelectedSoulTab(btnCurrent);
                    break;

                case RaidTabType.RaidEnd:
                    GameObject btnEnd = m_bTickerJump == false ? SoulTab[0] : SoulTab[1];
                    MsgSelectedSoulTab(btnEnd);
                    break;
            }
        }

        yield return null;
    }




    void MakeRaidList()
    {
    }

    /// <summary>
    /// Opens the detail view for one raid result. Null data does nothing.
    /// </summary>
    public IEnumerator ItemExtend(RaidResultData raidData)
    {
        {
            if (raidData == null)
                yield break;

            List<GameObject> list = null;
            ctrlBattleList_RaidItem extend = null;
            GameObject view = null;

            // The data's RaidType picks the kind. Social uses the raid pool and detail row; any
            // other type uses the outpost ones.
            if ((raidData as RaidResultData).RaidType == RaidType.Social)
            {
                list = InstRaidLists;
                extend = itemExtend;
                view = layerBattleItemRaidView;
            }
            else
            {
                list = InstSoulLists;
                extend = soulItemExtend;
                view = layerBattleItemSoulView;
            }

            // Every pooled row of that kind is disabled while the detail row is open, and
            // ItemCollapse re-enables them.
            for(int i = 0; i < list.Count; ++i)
            {
                ctrlBattleList_RaidItem hideItem = list[i].GetComponent<ctrlBattleList_RaidItem>();
                hideItem.ControlDisable();
            }

            // isExtend is set only after the detail row has been filled. A null detail row leaves
            // the view hidden and isExtend unchanged.
            if (extend != null)
            {
                view.SetActive(true);
                yield return StartCoroutine(extend.SetRaidListItem(this, raidData, true));
                isExtend = true;
            }
        }
    }

    /// <summary>
    /// Hides both detail layers and re-enables both pools, whichever one was extended. It then
    /// clears isExtend and re-allows all input. Callers in this class check isExtend before
    /// starting it.
    /// </summary>
    public IEnumerator ItemCollapse(bool isTabChange)
    {
        layerBattleItemRaidView.SetActive(false);
        for (int i = 0; i < InstRaidLists.Count; ++i)
        {
            ctrlBattleList_RaidItem hideItem = InstRaidLists[i].GetComponent<ctrlBattleList_RaidItem>();
            hideItem.ControlEnable();
        }

        layerBattleItemSoulView.SetActive(false);
        for (int i = 0; i < InstSoulLists.Count; ++i)
        {
            ctrlBattleList_RaidItem hideItem = InstSoulLists[i].GetComponent<ctrlBattleList_RaidItem>();
            hideItem.ControlEnable();
        }

        isExtend = false;
        sslProcess.I.GetInput.SetClickAllowAll();

        yield return null;
    }

    #endregion

    #region Update List Functions

    /// <summary>
    /// Counts rows in the visible list only to show or hide text_empty, then hands off to the
    /// matching First or Current method. With first true, rows are rebound by their pool position
    /// from zero; with first false, each row keeps its ItemIndex, which is how OnMsg_ItemPosChange
    /// calls it.
    /// </summary>
    public IEnumerator UpdateList(bool first = false)
    {
        int ListCount = 0;
        if (_tab == TabType.Normal)
        {
            ListCount = currBattleList.Count;
        }
        else if (_tab == TabType.Raid)
        {
            if (_RaidTab == RaidTabType.MyRaid ||
                _RaidTab == RaidTabType.InProgress)
            {
                ListCount = dicRaidRoom.Count;
            }
            else if (_RaidTab == RaidTabType.RaidEnd)
            {
                // The RaidEnd count comes from the closed table, because SetRaidTab does not
                // rebuild dicRaidRoom for that sub-tab.
                ListCount = DB_ClosedSocialRaid.I.GetRaidResultData().Count;
            }
        }
        else
        {
            if (_SoulTab == RaidTabType.MyRaid ||
                _SoulTab == RaidTabType.InProgress)
            {
                ListCount = dicSoulRoom.Count;
            }
            else if (_SoulTab == RaidTabType.RaidEnd)
            {
                ListCount = DB_ClosedOutpostRaid.I.GetRaidResultData().Count;
            }
        }
        if (ListCount > 0)
        {
            text_empty.SetActive(false);
        }
        else
        {
            text_empty.SetActive(true);
        }

        if (first)
        {
            if (_tab == TabType.Normal)
            {
                yield return StartCoroutine(UpdateFirst());
            }
            else if (_tab == TabType.Raid)
            {
                yield return StartCoroutine(UpdateRaidFirst());
            }
            else
            {
                yield return StartCoroutine(UpdateSoulFirst());
            }
        }
        else
        {
            if (_tab == TabType.Normal)
            {
                yield return StartCoroutine(UpdateCurrent());
            }
            else if (_tab == TabType.Raid)
            {
                yield return StartCoroutine(UpdateRaidCurrent());
            }
            else
            {
                yield return StartCoroutine(UpdateSoulCurrent());
            }
        }

        
        yield return null;
    }

    /// <summary>
    /// Binds pooled row i to element i of currBattleList by walking the list with the counter di,
    /// and sets the row's ItemIndex to match. With 6 pooled rows and 4 battles, rows 0 to 3 are
    /// bound with ItemIndex 0 to 3, and rows 4 and 5 are parked under gridHideItem.
    /// </summary>
    IEnumerator UpdateFirst()
    {
        int SettingCount = 0;
        for (int i = 0; i < InstNormalLists.Count; ++i)
        {
            GameObject itemObject = InstNormalLists[i];
            ctrlBattleList_Item scriptItem = itemObject.GetComponent<ctrlBattleList_Item>();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                foreach (BattleListDataItem data in currBattleList)
                {
                    if (di == i)
                    {
                        gridItem.gameObject.AttachChild(itemObject);
                        SettingCount++;
                        scriptIndex.ItemIndex = di;
                        // Binding runs as its own coroutine and is not awaited, so rows can finish
                        // filling after this method returns. The method name given is
                        // ProcMsgNormalReceive, which takes the same BattleListDataItem.
                        StartCoroutine(scriptItem.SetBattleListItem(this.gameObject, "ProcMsgNormalReceive", data));

                        break;
                    }
                    ++di;
                }
            }

            scriptItem.ControlEnable();
        }

        // Rows from SettingCount onward received no data, here the rows past the end of
        // currBattleList, and are moved out of the grid.
        for (int i = SettingCount; i < InstNormalLists.Count; ++i)
        {
            gridHideItem.AttachChild(InstNormalLists[i].gameObject);
        }

        // ItemMax tells the scroll view how many logical rows exist. With ItemCreateCount 6 and 15
        // battles it is 15, so the 6 rows are recycled across 15 positions.
        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, currBattleList.Count);
        scrollView.ResetBuildItem();
        axisItem.ReAxis();

        yield return null;

    }

    /// <summary>
    /// Rebinds each pooled row to the currBattleList element at whatever ItemIndex the row now
    /// holds, rather than at its pool position, and counts the rows that found data. Rows are
    /// enabled before binding, unlike UpdateFirst, which enables them after.
    /// </summary>
    IEnumerator UpdateCurrent()
    {
        int Count = 0;
        for (int i = 0; i < InstNormalLists.Count; ++i)
        {
            GameObject itemObject = InstNormalLists[i];
            ctrlBattleList_Item scriptItem = itemObject.GetComponent<ctrlBattleList_Item>();
            scriptItem.ControlEnable();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                foreach (BattleListDataItem data in currBattleList)
                {
                    if (di == scriptIndex.ItemIndex)
                    {
                        gridItem.gameObject.AttachChild(itemObject);
                        StartCoroutine(scriptItem.SetBattleListItem(this.gameObject, "ProcMsgNormalReceive", data));
                        Count++;
                        break;
                    }

                    ++di;
                }
            }
        }

        scrollView.ItemMax = Mathf.Max(scrollView.ItemCreateCount, currBattleList.Count);
        scrollView.ResetBuildItem();

        // Rows from pool position Count onward are moved under gridHideItem, but only if a
        // UIDragScrollItemView is found in their children.
        for (int i = Count; i < InstNormalLists.Count; ++i)
        {
            GameObject hideItem = InstNormalLists[i];
            UIDragScrollItemView scriptItem = hideItem.GetComponentInChildren<UIDragScrollItemView>();
            if (hideItem != null && scriptItem != null)
            {
                gridHideItem.AttachChild(hideItem);
            }
        }

        yield return null;

    }


    /// <summary>
    /// Its empty-text count covers all three tabs, but binding always uses _RaidTab and the raid
    /// pool. MyRaid and InProgress walk dicRaidRoom in enumeration order. RaidEnd walks the closed
    /// social results in their dictionary order, unsorted, unlike the outpost version.
    /// </summary>
    IEnumerator UpdateRaidFirst()
    {
        int ListCount = 0;
        if (_tab == TabType.Normal)
        {
            ListCount = currBattleList.Count;
        }
        else if (_tab == TabType.Raid)
        {
            if (_RaidTab == RaidTabType.MyRaid ||
                _RaidTab == RaidTabType.InProgress)
            {
                ListCount = dicRaidRoom.Count;
            }
            else if (_RaidTab == RaidTabType.RaidEnd)
            {
                ListCount = DB_ClosedSocialRaid.I.GetRaidResultData().Count;
            }
        }
        else if(_tab == TabType.OutPost)
        {
            if (_SoulTab == RaidTabType.MyRaid ||
                _SoulTab == RaidTabType.InProgress)
            {
                ListCount = dicSoulRoom.Count;
            }
            else if (_SoulTab == RaidTabType.RaidEnd)
            {
                ListCount = DB_ClosedOutpostRaid.I.GetRaidResultData().Count;
            }
        }
        if (ListCount > 0)
        {
            text_empty.SetActive(false);
        }
        else
        {
            text_empty.SetActive(true);
        }

        int SettingCount = 0;
        for (int i = 0; i < InstRaidLists.Count; ++i)
        {
            GameObject itemObject = InstRaidLists[i];
            ctrlBattleList_RaidItem scriptItem = itemObject.GetComponent<ctrlBattleList_RaidItem>();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                switch (_RaidTab)
                {
                    case RaidTabType.MyRaid:
                    case RaidTabType.InProgress:
                        foreach (RaidRoomData data in dicRaidRoom.Values)
                        {
                            if (di == i)
                            {
                                raidGridItem.gameObject.AttachChild(itemObject);
                                SettingCount++;
                                scriptIndex.ItemIndex = di;
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                break;
                            }
                            ++di;
                        }
                        break;
                    case RaidTabType.RaidEnd:
                        foreach (RaidResultData data in DB_ClosedSocialRaid.I.GetRaidResultData().Values)
                        {
                            if (di == i)
                            {
                                raidGridItem.gameObject.AttachChild(itemObject);
                                SettingCount++;
                                scriptIndex.ItemIndex = di;
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                break;
                            }
                            ++di;
                        }
                        break;
                }
            }

            scriptItem.ControlEnable();
        }

        for (int i = SettingCount; i < InstRaidLists.Count; ++i)
        {
            raidGridHideItem.AttachChild(InstRaidLists[i].gameObject);
        }

        // ItemMax counts dicRaidRoom for MyRaid and InProgress and the closed results for RaidEnd,
        // but never less than the pool size.
        raidScrollView.ItemMax = Mathf.Max(raidScrollView.ItemCreateCount, _RaidTab != RaidTabType.RaidEnd ? dicRaidRoom.Count : DB_ClosedSocialRaid.I.GetRaidResultData().Count);
        raidScrollView.ResetBuildItem();
        raidAxisItem.ReAxis();

        yield return null;
    }

    /// <summary>
    /// Raid counterpart of UpdateCurrent. Each row is rebound to the entry at its ItemIndex from
    /// dicRaidRoom or the closed social results, depending on _RaidTab, and rows from position
    /// Count onward are parked under raidGridHideItem.
    /// </summary>
    IEnumerator UpdateRaidCurrent()
    {
        int Count = 0;
        for (int i = 0; i < InstRaidLists.Count; ++i)
        {
            GameObject itemObject = InstRaidLists[i];
            ctrlBattleList_RaidItem scriptItem = itemObject.GetComponent<ctrlBattleList_RaidItem>();
            scriptItem.ControlEnable();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                switch (_RaidTab)
                {
                    case RaidTabType.MyRaid:
                    case RaidTabType.InProgress:
                        foreach (RaidRoomData data in dicRaidRoom.Values)
                        {
                            if (di == scriptIndex.ItemIndex)
                            {
                                raidGridItem.gameObject.AttachChild(itemObject);
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                Count++;
                                break;
                            }
                            ++di;
                        }
                        break;
                    case RaidTabType.RaidEnd:
                        foreach (RaidResultData data in DB_ClosedSocialRaid.I.GetRaidResultData().Values)
                        {
                            if (di == scriptIndex.ItemIndex)
                            {
                                raidGridItem.gameObject.AttachChild(itemObject);
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                Count++;
                                break;
                            }
                            ++di;
                        }
                        break;
                }
            }
        }

        raidScrollView.ItemMax = Mathf.Max(raidScrollView.ItemCreateCount, _RaidTab != RaidTabType.RaidEnd ? dicRaidRoom.Count : DB_ClosedSocialRaid.I.GetRaidResultData().Count);
        raidScrollView.ResetBuildItem();

        for (int i = Count; i < InstRaidLists.Count; ++i)
        {
            GameObject hideItem = InstRaidLists[i];
            UIDragScrollItemView scriptItem = hideItem.GetComponentInChildren<UIDragScrollItemView>();
            if (hideItem != null && scriptItem != null)
            {
                raidGridHideItem.AttachChild(hideItem);
            }
        }

        yield return null;
    }


    /// <summary>
    /// Outpost counterpart of UpdateRaidFirst, driven by _SoulTab and the outpost pool. For RaidEnd
    /// it first copies the closed outpost results into an array sorted by EndTime, newest first, so
    /// that with EndTime values A &lt; B &lt; C the rows show C, B, A. For the other sub-tabs the
    /// list stays null, and their case never reads it.
    /// </summary>
    IEnumerator UpdateSoulFirst()
    {
        int ListCount = 0;
        if (_tab == TabType.Normal)
        {
            ListCount = currBattleList.Count;
        }
        else if (_tab == TabType.Raid)
        {
            if (_RaidTab == RaidTabType.MyRaid ||
                _RaidTab == RaidTabType.InProgress)
            {
                ListCount = dicRaidRoom.Count;
            }
            else if (_RaidTab == RaidTabType.RaidEnd)
            {
                ListCount = DB_ClosedSocialRaid.I.GetRaidResultData().Count;
            }
        }
        else if (_tab == TabType.OutPost)
        {
            if (_SoulTab == RaidTabType.MyRaid ||
                _SoulTab == RaidTabType.InProgress)
            {
                ListCount = dicSoulRoom.Count;
            }
            else if (_SoulTab == RaidTabType.RaidEnd)
            {
                ListCount = DB_ClosedOutpostRaid.I.GetRaidResultData().Count;
            }
        }
        if (ListCount > 0)
        {
            text_empty.SetActive(false);
        }
        else
        {
            text_empty.SetActive(true);
        }

        RaidResultData[] list = null;

        if (_SoulTab == RaidTabType.RaidEnd)
        {
            Dictionary<long, RaidResultData>.ValueCollection listResult = DB_ClosedOutpostRaid.I.GetRaidResultData().Values;
            list = listResult.OrderByDescending((data) => data.EndTime).ToArray();
        }

        int SettingCount = 0;
        for (int i = 0; i < InstSoulLists.Count; ++i)
        {
            GameObject itemObject = InstSoulLists[i];
            ctrlBattleList_RaidItem scriptItem = itemObject.GetComponent<ctrlBattleList_RaidItem>();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                switch (_SoulTab)
                {
                    case RaidTabType.MyRaid:
                    case RaidTabType.InProgress:
                        foreach (RaidRoomData data in dicSoulRoom.Values)
                        {
                            if (di == i)
                            {
                                soulGridItem.gameObject.AttachChild(itemObject);
                                SettingCount++;
                                scriptIndex.ItemIndex = di;
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                break;
                            }
                            ++di;
                        }
                        break;
                    case RaidTabType.RaidEnd:
                        foreach (RaidResultData data in list)
                        {
                            if (di == i)
                            {
                                soulGridItem.gameObject.AttachChild(itemObject);
                                SettingCount++;
                                scriptIndex.ItemIndex = di;
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                break;
                            }
                            ++di;
                        }
                        break;
                }
            }

            scriptItem.ControlEnable();
        }

        for (int i = SettingCount; i < InstSoulLists.Count; ++i)
        {
            soulGridHideItem.AttachChild(InstSoulLists[i].gameObject);
        }

        soulScrollView.ItemMax = Mathf.Max(soulScrollView.ItemCreateCount, _SoulTab != RaidTabType.RaidEnd ? dicSoulRoom.Count : DB_ClosedOutpostRaid.I.GetRaidResultData().Count);
        soulScrollView.ResetBuildItem();
        soulAxisItem.ReAxis();

        yield return null;
    }

    /// <summary>
    /// Rebinds outpost rows by ItemIndex. The RaidEnd array is sorted again the same way as in
    /// UpdateSoulFirst, so a given ItemIndex maps to the same result in both methods.
    /// </summary>
    IEnumerator UpdateSoulCurrent()
    {
        RaidResultData[] list = null;

        if (_SoulTab == RaidTabType.RaidEnd)
        {
            Dictionary<long, RaidResultData>.ValueCollection listResult = DB_ClosedOutpostRaid.I.GetRaidResultData().Values;
            list = listResult.OrderByDescending((data) => data.EndTime).ToArray();
        }

        int Count = 0;
        for (int i = 0; i < InstSoulLists.Count; ++i)
        {
            GameObject itemObject = InstSoulLists[i];
            ctrlBattleList_RaidItem scriptItem = itemObject.GetComponent<ctrlBattleList_RaidItem>();
            scriptItem.ControlEnable();

            UIDragScrollItemView scriptIndex = scriptItem.dragScroll;
            if (scriptIndex != null && scriptItem != null)
            {
                int di = 0;
                switch (_SoulTab)
                {
                    case RaidTabType.MyRaid:
                    case RaidTabType.InProgress:
                        foreach (RaidRoomData data in dicSoulRoom.Values)
                        {
                            if (di == scriptIndex.ItemIndex)
                            {
                                soulGridItem.gameObject.AttachChild(itemObject);
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                Count++;
                                break;
                            }
                            ++di;
                        }
                        break;
                    case RaidTabType.RaidEnd:
                        foreach (RaidResultData data in list)
                        {
                            if (di == scriptIndex.ItemIndex)
                            {
                                soulGridItem.gameObject.AttachChild(itemObject);
                                StartCoroutine(scriptItem.SetRaidListItem(this, data));
                                Count++;
                                break;
                            }
                            ++di;
                        }
                        break;
                }
            }
        }

        soulScrollView.ItemMax = Mathf.Max(soulScrollView.ItemCreateCount, _SoulTab != RaidTabType.RaidEnd ? dicSoulRoom.Count : DB_ClosedOutpostRaid.I.GetRaidResultData().Count);
        soulScrollView.ResetBuildItem();

        for (int i = Count; i < InstSoulLists.Count; ++i)
        {
            GameObject hideItem = InstSoulLists[i];
            UIDragScrollItemView scriptItem = hideItem.GetComponentInChildren<UIDragScrollItemView>();
            if (hideItem != null && scriptItem != null)
            {
                soulGridHideItem.AttachChild(hideItem);
            }
        }

        yield return null;
    }

    #endregion

    #region Message Normal_Battle(Dungeon)
    /// <summary>
    /// Stores the entry and, only on the Normal tab, opens a confirm dialog. A dungeon already in
    /// BATTLE state goes to EnterBattle on confirm; any other state goes to DungeonInOK. Cancel
    /// only re-allows input.
    /// </summary>
    public void ProcMsgNormalReceive(BattleListDataItem data)
    {
        enterBattleData = data;

        if (_tab == TabType.Normal)
        {
            sslDialogAgent dialogAgent = sslProcess.I.Layer.GetDialogAgent();

            if (data.State == Table.Enumerations.DungeonState.BATTLE)
            {
                StartCoroutine(dialogAgent.ConfirmDialog(
                   Localization.Get("layoutBattleList0"), Localization.Get("common0"), Localization.Get("common1"),
                   EnterBattle, sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8")
                   , eNpcPopupT.NpcPopup_Miyu
                   ));
            }
            else
            {
                StartCoroutine(dialogAgent.ConfirmDialog(
                   Localization.Get("layoutBattleList0"), Localization.Get("common0"), Localization.Get("common1"),
                   DungeonInOK, sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8")
                   , eNpcPopupT.NpcPopup_Miyu
                   ));
            }

        }
    }

        public void EnterBattle()
        {
        // The chained assignment stores the landmark and dungeon in dataLocal for the next layout
        // and keeps a local copy for the request.
        CT_LandmarkInfos.Row landmark = sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[enterBattleData.LandMarkID];
            CT_DungeonInfos.Row dungeon = sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[enterBattleData.DungeonID];

            RM.InDungeon(landmark.DungeonType, (int)dungeon.DungeonID, 0).RequestSuccess((rm) => {
                // 몬스터 시간 체크
                if ((enterBattleData.DisappearDate - DB_Result.I.ServerTime).TotalSeconds > 0f)
                {
                    // 던전 인카운터
                    if (enterBattleData.MonsterType == MonsterType.AnotherPlayer)
                    {
                        // A monster that has not yet disappeared by server time is entered
                        // straight away. An AnotherPlayer monster opens the daily dungeon
                        // encounter layout; every other type opens the battle encounter.
                        sslProcess.I.Layer.Change(eLayOutInst.DailyDungeonEncounter);
                    }
                    else
                    {
                        sslProcess.I.Layer.Change(eLayOutInst.BattleEncounter);
                    }
                }
                else
                {
                    // Once DisappearDate has passed, the current battle is fetched, and its Type
                    // decides the layout instead of the stored MonsterType.
                    RM.GetBattle(0).RequestSuccess((rm1) =>
                    {
                        DB_Battle.Row realTimeData = DB_Battle.GetBattle();
                        
                        // 몬스터 종류에 따라 레이아웃 바꾸기
                        if (realTimeData.Type == "PVP")
                        {
                            sslProcess.I.Layer.Change(eLayOutInst.DailyDungeonEncounter);
                        }
                        else
                        {
                            sslProcess.I.Layer.Change(eLayOutInst.BattleEncounter);
                        }
                    }, true, 0f);
                }
            }, true, 0f);
        }

        public void DungeonInOK()
        {
        // Unlike EnterBattle, the landmark here is looked up from the dungeon row's LandMarkID,
        // not from the list entry.
        CT_DungeonInfos.Row dungeon = sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[enterBattleData.DungeonID];
        CT_LandmarkInfos.Row landMark = sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[dungeon.LandMarkID];

            // Entry is blocked when the card count has reached MaxCard, for example 100 cards with
            // MaxCard 100. The player then gets the item-use popup if they hold an Expansion item,
            // or the slot-extend popup otherwise.
            if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
            {
                if (RO_Item.GetItemCount(MaterialType.Expansion) > 0)
                {
                    sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
                }
                else
                {
                    sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
                }
                return;
            }

            RM.InDungeon(landMark.DungeonType, (int)dungeon.DungeonID, 0).RequestSuccess((rm) =>
            {
            // These flags and the layout change run only inside the InDungeon success callback.
            sslProcess.I.dataLocal.AdventureIntroSkip = false;      // 던전 진입 인트로 출력
            sslProcess.I.dataLocal.IsClear = false;                 // 던전 클리어 체크
            sslProcess.I.dataLocal.IsOut = false;                   // 던전 나가기 체크
            sslProcess.I.dataLocal.IsWinLose = false;               // 던전 승리 체크

            sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
        }, true, 0f);
        }
    #endregion

    #region Message Raid_Battle
    public void ProcMsgRaidReceive()
    {
        if(_tab == TabType.Raid)
        {
        }
    }

    #endregion


    /// <summary>
    /// Rebinds the visible list keeping each row's ItemIndex, through UpdateList(false).
    /// </summary>
    public void OnMsg_ItemPosChange()
    {
        StartCoroutine(UpdateList(false));
    }

    #region Tab Button Messages

    /// <summary>
    /// 배틀 리스트 화면의 Normal, Raid, Outpost 탭 버튼 클릭 시 메시지
    /// </summary>
    /// <param name="sender"> 클릭 된 버튼 오브젝트 정보 </param>
    public void MsgSelectedTab(GameObject sender)
    {
        // Clearing first means SetTab's additions replace the previous tab's buttons. Buttons are
        // matched by object name. Raid and outpost set m_bTickerJump so that
        // NetLoginRaidServerCheck picks sub-tab button 1. Any other name leaves the list cleared
        // and the tab unchanged.
        ActiveTabList.Clear();
        if (sender.name.Equals("category_normal"))
        {
            sslProcess.I.Sound.Play_Sound(100);
            SetTab(TabType.Normal);
        }
        else if (sender.name.Equals("category_raid"))
        {
            m_bTickerJump = true; 
            SetTab(TabType.Raid);
        }
        else if (sender.name.Equals("category_soul"))
        {
            m_bTickerJump = true;
            SetTab(TabType.OutPost);
        }
    }

    #endregion

    #region Raid Tab Button Messages
    /// <summary>
    /// Shared by the raid and outpost sub-tab handlers, so an accepted click on either blocks both
    /// for one second.
    /// </summary>
    float nextClickTime = 0.0f;

    /// <summary>
    /// Ignores the click when the button's name equals the current sub-tab's enum name. It also
    /// ignores clicks before nextClickTime: a click at Time.time 5.2 sets 6.2, so a click at 5.9 is
    /// dropped.
    /// </summary>
    public void MsgSelectedRaidTab(GameObject sender)
    {
        if (_RaidTab.ToString().Equals(sender.name))
            return;

        if (Time.time < nextClickTime)
            return;

        nextClickTime = Time.time + 1.0f;

        MultiMsgSelectedRaidTab(sender, RaidType.Social);
    }

    public void MsgSelectedSoulTab(GameObject sender)
    {
        // This compares against _RaidTab even for outpost buttons; SetRaidTab and SetSoulTab keep
        // _RaidTab and _SoulTab equal.
        if (_RaidTab.ToString().Equals(sender.name))
            return;

        if (Time.time < nextClickTime)
            return;

        nextClickTime = Time.time + 1.0f;

        MultiMsgSelectedSoulTab(sender, RaidType.Outpost);
    }

    /// <summary>
    /// Recolours every button in the chosen array, giving the sender the highlighted colours and
    /// the others grey on translucent black. It then sends the list request for the sender's
    /// position: index 0 sends type 3 and shows MyRaid, 1 sends type 1 for InProgress, and 2 sends
    /// type 2 for RaidEnd. The sub-tab changes only in the success callback, after the tables hold
    /// the new page. A sender not in the array only greys every button.
    /// </summary>
    void MultiMsgSelectedRaidTab(GameObject sender, RaidType _raidType)
    {
        GameObject[] tabs;

        if (_raidType == RaidType.Social)
        {
            tabs = this.RaidTab;
        }
        else
        {
            tabs = this.SoulTab;
        }

        sslProcess.I.Sound.Play_Sound(100);
        for (int i = 0; i < tabs.Length; ++i)
        {
            var label = tabs[i].GetComponentInChildren<UILabel>();
            var sprite = tabs[i].GetComponentInChildren<UISprite>();

            if (sender == tabs[i])
            {

                label.color = Color.white;
                sprite.color = new Color(0.09f, 0.36f, 0.6f);

                if (i == 0)
                {
                    RM.GetRaidList(3, "social", 0, 10).RequestSuccess((rm) => {
                        SetRaidTab(_raidType, RaidTabType.MyRaid);
                    }, true, 0f);
                }
                else if(i == 1)
                {
                    RM.GetRaidList(1, "social", 0, 10).RequestSuccess((rm) => {
                        SetRaidTab(_raidType, RaidTabType.InProgress);
                    }, true, 0f);
                }
                else if(i == 2)
                {
                    RM.GetRaidList(2, "social", 0, 10).RequestSuccess((rm) => {
                        SetRaidTab(_raidType, RaidTabType.RaidEnd);
                    }, true, 0f);
                }
            }
            else
            {
                
                label.color = Color.gray;
                sprite.color = new Color(0f, 0f, 0f, 0.4f);
            }
        }
    }

    /// <summary>
    /// The three outpost requests are nested, so they run one after another, and SetSoulTab reads
    /// the outpost tables only after all three have succeeded. Each button index uses the same type
    /// codes 3, 1 and 2 as the raid version.
    /// </summary>
    void MultiMsgSelectedSoulTab(GameObject sender, RaidType _raidType)
    {
        GameObject[] tabs = this.SoulTab;

        sslProcess.I.Sound.Play_Sound(100);
        for (int i = 0; i < tabs.Length; ++i)
        {
            var label = tabs[i].GetComponentInChildren<UILabel>();
            var sprite = tabs[i].GetComponentInChildren<UISprite>();

            if (sender == tabs[i])
            {

                label.color = Color.white;
                sprite.color = new Color(0.09f, 0.36f, 0.6f);

                if (i == 0)
                {
                    RM.GetRaidList(3, "outpost1", 0, 10).RequestSuccess((rm) => {
                        RM.GetRaidList(3, "outpost2", 0, 10).RequestSuccess((rm2) => {
                            RM.GetRaidList(3, "outpost3", 0, 10).RequestSuccess((rm3) => {
                                SetSoulTab(_raidType, RaidTabType.MyRaid);
                            }, true, 0f);
                        }, true, 0f);
                    }, true, 0f);
                }
                else if (i == 1)
                {
                    RM.GetRaidList(1, "outpost1", 0, 10).RequestSuccess((rm) => {
                        RM.GetRaidList(1, "outpost2", 0, 10).RequestSuccess((rm2) => {
                            RM.GetRaidList(1, "outpost3", 0, 10).RequestSuccess((rm3) => {
                                SetSoulTab(_raidType, RaidTabType.InProgress);
                            }, true, 0f);
                        }, true, 0f);
                    }, true, 0f);
                }
                else if (i == 2)
                {
                    RM.GetRaidList(2, "outpost1", 0, 10).RequestSuccess((rm) => {
                        RM.GetRaidList(2, "outpost2", 0, 10).RequestSuccess((rm2) => {
                            RM.GetRaidList(2, "outpost3", 0, 10).RequestSuccess((rm3) => {
                                SetSoulTab(_raidType, RaidTabType.RaidEnd);
                            }, true, 0f);
                        }, true, 0f);
                    }, true, 0f);
                }
            }
            else
            {

                label.color = Color.gray;
                sprite.color = new Color(0f, 0f, 0f, 0.4f);
            }
        }
    }

    #endregion

    #region Guide Button Messages
    /// <summary>
    /// 배틀 리스트 화면의 Normal, Raid 탭 모두에서 쓸 수 있는 튜토리얼 출력 함수.
    /// </summary>
    public void MsgClickGuidePopup()
    {
        // isInputSignal comes from the base layout, and the click is ignored while it is false.
        // The guide is chosen by the current layout type, so the same guide opens from every tab.
        if(isInputSignal)
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());        
    }

    #endregion

    #region Etc. Messages
    /// <summary>
    /// Called from InitializeSync at start-up. It switches to the Raid tab and then resets
    /// isPopRaidBattleList to 0, so a later InitializeSync opens the Normal tab unless the value is
    /// set again.
    /// </summary>
    public void SetRaidPage(bool isTickerJump)
    {
        this.m_bTickerJump = isTickerJump;
        this.SetTab(TabType.Raid);
        sslProcess.I.dataLocal.isPopRaidBattleList = 0;
    }
    /// <summary>
    /// Outpost counterpart of SetRaidPage. The flag passed in decides whether
    /// NetLoginRaidServerCheck lands on MyRaid (false) or InProgress (true).
    /// </summary>
    public void SetSoulPage(bool isTickerJump)
    {
        this.m_bTickerJump = isTickerJump;
        this.SetTab(TabType.OutPost);
        sslProcess.I.dataLocal.isPopRaidBattleList = 0;
    }
    #endregion
}
