/*
 * Drives the collection-coin event screen with three tabs: coin rewards, player rankings and
 * ranking rewards. Initialize opens the main-menu and coin dialogs disabled, then InitializeSync
 * loads the background and coin atlas, asks for info on the ALL, FIRST and SECOND rankings, and
 * records in OnSeason which of them have data, fetching rank lists only for those. The tab
 * handlers read these tables. GetUser and GetRankingRewardInfo rebuild a list only when the chosen
 * type differs from the one remembered in CurrRankingMenu or CurrRankingRewardMenu, and switching
 * tabs clears those so the next visit rebuilds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mosframe;

using Dorvaria.Japan;

/// <summary>
/// 앨범 수집 코인 이벤트
/// </summary>
public class layoutCollectionCoinRank : sslLayoutUnit
{
    /// <summary>
    /// Size of OnSeason; slot 0 is ALL, 1 is FIRST and 2 is SECOND, the order in which
    /// InitializeSync fills them.
    /// </summary>
    protected const int MAX_SEASONCNT = 3;

    protected unitDMainMenu dialogMainMenu = null;
    protected unitDCoinCollection dialogCoin = null;

    [SerializeField] private UITexture texBackground;

    [SerializeField] private UIDraggablePanel2 CoinReward;
    [SerializeField] private UIDraggablePanel2 Ranking;
    [SerializeField] private GameObject RankRewardItem;
    [SerializeField] private UIScrollView RankRewardSV;
    [SerializeField] private UIGrid RankRewardGrid;

    [SerializeField] protected UISprite spr_CoinIcon;
    [SerializeField] protected UILabel lbl_CoinCount;
    [SerializeField] protected UILabel lbl_RankingTitle;
    [SerializeField] protected UILabel lbl_RankingDate;
    [SerializeField] protected UILabel lbl_RewardTitle;
    [SerializeField] protected UILabel lbl_RewardDate;

    [SerializeField] private GameObject goCoinReward;
    [SerializeField] private GameObject goCoinRanking;
    [SerializeField] private GameObject goRankingReward;

    [SerializeField] private GameObject goTopRank;
    [SerializeField] private GameObject prefTopRank;
    /// <summary>
    /// Serialized, but Awake replaces it with three instances created from prefTopRank, so anything
    /// assigned in the Inspector is discarded.
    /// </summary>
    [SerializeField] private ctrlCollectionCoinRanking[] TopRank;
    [SerializeField] private GameObject prefRankingReward;

    [SerializeField] private UITable ButtonTable;
    [SerializeField] private GameObject RankingSubMenu;
    [SerializeField] private GameObject RankingRewardSubMenu;

    [SerializeField] UIButton btn_FIRST;
    [SerializeField] UIButton btn_SECOND;
    [SerializeField] UIButton btn_COINFIRST;
    [SerializeField] UIButton btn_COINSECOND;

    [SerializeField] private string texBackgroundName = string.Empty;

    protected DB_Season.Row Season;
    protected CT_CollectCoinInfos.Row CoinInfo;
    protected UIAtlas CoinAtlas;
    protected List<CT_CollectCoinRewardInfos.Row> RewardList;
    protected int CoinCount;
    /// <summary>
    /// Passed to every top-three and scrolling-row Init call, so all ranking rows on this screen
    /// share this one dictionary instance.
    /// </summary>
    protected Dictionary<int, Material> dicRankingThumb = new Dictionary<int, Material>();

    /// <summary>
    /// Rows for the ranking tab now shown; InitRanking sorts it and removes the top three, so
    /// afterwards it holds only the rows behind the scrolling list.
    /// </summary>
    protected List<DB_CollectionCoinRank.Row> RankingList;

    /// <summary>
    /// True where the server returned ranking info for that season type; decides which buttons stay
    /// enabled and which type each tab opens on.
    /// </summary>
    protected bool[] OnSeason;

    private SortedDictionary<int, DB_CollectionCoinRank.Row> dicRanking;

    /// <summary>
    /// Type last loaded into the ranking tab; empty means nothing is loaded, so the next GetUser
    /// call always rebuilds.
    /// </summary>
    protected string CurrRankingMenu = string.Empty;
    protected string CurrRankingRewardMenu = string.Empty;

    public layoutCollectionCoinRank()
    {
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // dialog show
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
            SSL.eDialogInst.CoinCollection, (guid) =>
            {
                // Each dialog is looked up by the guid the agent passes back and disabled at once,
                // and LayoutEnable turns it on later. The as-cast leaves the field null if the
                // dialog is of another type, which LayoutEnable and LayoutDisable check for.
                dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDCoinCollection;
                if (null != dialogCoin)
                {
                    dialogCoin.DialogDisable();
                }
            }, false));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
            SSL.eDialogInst.MainMenu, (guid) =>
            {
                dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(guid) as unitDMainMenu;
                if (null != dialogMainMenu)
                {
                    dialogMainMenu.DialogDisable();
                }
            }, false));

        // InitializeSync is awaited so the tabs have data before Initialize finishes;
        // InitializeAsync is started without waiting and only yields one frame.
        yield return StartCoroutine(this.InitializeSync());
        StartCoroutine(this.InitializeAsync());
    }

    public override IEnumerator Shutdown()
    {
        // Hides the two dialogs opened in Initialize before the base shutdown runs.
        dialogMainMenu.Hide();
        dialogCoin.Hide();

        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        // Starts the background sound each time the layout is enabled, then re-enables the dialogs
        // that LayoutDisable turned off.
        sslProcess.I.Sound.Play_SoundBG(5, null, null);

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
        // Here the base call runs first and the dialogs are disabled after it, the reverse of
        // LayoutEnable's order.
        base.LayoutDisable();

        if (null != dialogMainMenu)
        {
            dialogMainMenu.DialogDisable();
        }

        if (null != dialogCoin)
        {
            dialogCoin.DialogDisable();
        }
    }

    protected override void Awake()
    {
        base.Awake();

        RankingList = new List<DB_CollectionCoinRank.Row>();

        // 수집코인랭킹 Top3 생성
        GameObject go;
        // Three fixed podium rows, each placed 85 units below the one before: y = 0, -85 and -170.
        TopRank = new ctrlCollectionCoinRanking[3];
        for (int i = 0; i < 3; i++)
        {
            go = NGUITools.AddChild(goTopRank, prefTopRank);
            TopRank[i] = go.GetComponent<ctrlCollectionCoinRanking>();
            TopRank[i].transform.localPosition = new Vector3(0.0f, i * (-85), 0.0f);
        }

        // All flags start false, so no season counts as present until InitializeSync reads the
        // info tables.
        OnSeason = new bool[MAX_SEASONCNT];
        OnSeason[0] = false;
        OnSeason[1] = false;
        OnSeason[2] = false;
    }

    IEnumerator InitializeSync()
    {
        // 배경 이미지.
        if (null != texBackground)
        {
            // The bundle must finish loading before GetBundleAsset can return the material; if it
            // comes back null the texture keeps its current material.
            yield return StartCoroutine(base.LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName));
            Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName, true);
            if ((null != matBackground) && (null != texBackground))
            {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        // Clears ranking rows left from an earlier visit before the new requests fill them.
        DB_CollectionCoinAllRank.I.Clear();
        DB_CollectionCoinFirstRank.I.Clear();
        DB_CollectionCoinSecondRank.I.Clear();

        // The coin icon atlas and the reward tiers both come from the active season's CoinID; with
        // no active season, CoinInfo, CoinAtlas and RewardList are not set here.
        Season = DB_Season.I.GetActiveEvent<DB_Season.Row>();
        if ( null != Season )
        {
            CoinInfo = CT_CollectCoinInfos.I[ Season.Attribute.CoinID ];
            if (null != CoinInfo)
            {
                yield return StartCoroutine( LoadBundle( SSL.ePathT.Atlas, CoinInfo.Atlas ) );
                CoinAtlas = GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, CoinInfo.Atlas );
            }

            RewardList = CT_CollectCoinRewardInfos.I.Finds<CT_CollectCoinRewardInfos.Row>( "CollectCoinID", Season.Attribute.CoinID );
        }

        // 데이터 다운
        bool waiting = true;
        // The three info requests are chained, so each starts only after the one before it
        // finishes. The flag is cleared when the last one finishes, whatever its result.
        RM.GetCollectionCoinRankInfo("COINALL", DB_Season.O.SeasonID)
            .Request((InfoAll) =>
            {
                RM.GetCollectionCoinRankInfo("COINFIRST", DB_Season.O.SeasonID)
                .Request((InfoFirst) =>
                {
                    RM.GetCollectionCoinRankInfo("COINSECOND", DB_Season.O.SeasonID)
                    .Request((InfoSecond) =>
                    {
                        waiting = false;

                    });
                });
            });

        // Waits in fixed-update steps until the flag drops; the OnSeason checks below read the
        // info tables those requests filled.
        while ( waiting )
        {
            yield return new WaitForFixedUpdate();
        }

        // A season counts as present when its info table has at least one row.
        OnSeason[0] = (DB_CollectionCoinAllRankInfo.I.Count > 0) ? true : false;
        OnSeason[1] = (DB_CollectionCoinFirstRankInfo.I.Count > 0) ? true : false;
        OnSeason[2] = (DB_CollectionCoinSecondRankInfo.I.Count > 0) ? true : false;

        if (OnSeason[0])
        {
            // ALL has no buttons that get disabled here; only its rank-list fetch depends on the
            // flag.
            yield return StartCoroutine(GetCollectionCoinInfo("ALL"));
        }

        if (OnSeason[1])
        {
            yield return StartCoroutine(GetCollectionCoinInfo("FIRST"));
        }
        else
        {
            // Without FIRST data both its ranking button and its ranking-reward button are
            // disabled; SECOND below follows the same pattern.
            btn_FIRST.isEnabled = false;
            btn_COINFIRST.isEnabled = false;
        }

        if (OnSeason[2])
        {
            yield return StartCoroutine(GetCollectionCoinInfo("SECOND"));
        }
        else
        {
            btn_SECOND.isEnabled = false;
            btn_COINSECOND.isEnabled = false;
        }

        // Runs after all rank requests, so the coin reward tab is filled last, using CoinInfo and
        // RewardList set above.
        InitCoinRewardList();

        yield return null;
    }

    private IEnumerator GetCollectionCoinInfo(string CoinType)
    {
        bool waiting = true;
        // Three requests run in sequence: the top list, the player's own rank, then a slice around
        // that rank. The slice's start depends on the second reply, so the requests cannot run in
        // parallel.
        RM.GetCoinTopRankList(CoinType).Request((TopRank) =>
        {
            RM.GetCoinMyRank(CoinType).Request((MyRank) =>
            {
                DB_CollectionCoinRank.Row myRankRow = DB_CollectionCoinRank.GetTypeMyTable(CoinType);
                // With N = CoinMyAroundRanks, own rank 50 and N = 5, top_start is 45; with no
                // own-rank row it is 0.
                int top_start = (null != myRankRow) ? (int)myRankRow.Rank.Value - DB_App.I.CoinMyAroundRanks : 0;
                // Does not depend on the rank: 2N+1, e.g. 11 for N = 5, enough for N rows on each
                // side plus the player's own row.
                int top_end = DB_App.I.CoinMyAroundRanks * 2 + 1;
                RM.GetCoinMyRankList(CoinType, top_start, top_end).Request((RankList) =>
                {
                    waiting = false;

                });
            });
        });

        // Same fixed-update polling as InitializeSync; this coroutine ends only after the third
        // request's callback has run.
        while ( waiting )
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    IEnumerator InitializeAsync()
    {
        yield return null;
    }

    void InitCoinRewardList()
    {
        CharacterRefMainData CharData = DB_Character.O.GetCharacterRefMainData();
        CoinCount = CharData.CollectCoin;

        spr_CoinIcon.atlas      = CoinAtlas;
        spr_CoinIcon.spriteName = CoinInfo.CollectionItemIcon;
        // N0 adds group separators and no decimals, so 12345 shows as 12,345 under an en-US style
        // culture.
        lbl_CoinCount.text      = CoinCount.ToString("N0");

        // 수집코인리워드 생성
        CoinReward.Init(RewardList.Count, delegate(UIListItem item, int index)
        {
            // Called for each list item the panel binds; index picks the reward row, and the
            // current coin count is passed along with it.
            ctrlCollectionCoinReward ctrl = item.Target.transform.GetComponent<ctrlCollectionCoinReward>();
            ctrl.Setting( RewardList[index], CoinCount );
        });

        // GetComponentsInChildren without arguments skips inactive objects, so only reward items
        // active at this point get the coin icon set here.
        ctrlCollectionCoinReward[] ctrlRewards = CoinReward.gameObject.GetComponentsInChildren<ctrlCollectionCoinReward>();
        for (int i = 0; i < ctrlRewards.Length; i++)
        {
            ctrlRewards[i].CollectIcon.atlas = CoinAtlas;
            ctrlRewards[i].CollectIcon.spriteName = CoinInfo.CollectionItemIcon;
        }
    }

    void GetUser(string CoinType)
    {
        // Picking the type already shown does nothing; MsgOnCoinReward and MsgOnRankingReward
        // clear CurrRankingMenu so the tab reloads on its next visit.
        if (CurrRankingMenu.CompareTo(CoinType) == 0)
        {
            return;
        }
        CurrRankingMenu = CoinType;

        SetRankingTitle(CoinType);
        SetTableType(DB_CollectionCoinRank.GetTypeTable(CoinType));
    }

    void SetRankingTitle(string CoinType)
    {
        // Only ALL, FIRST and SECOND are handled; any other name leaves both labels as they were.
        switch (CoinType)
        {
            case "ALL":
                lbl_RankingTitle.text = Localization.Get("CL058");
                lbl_RankingDate.text = DB_CollectionCoinAllRankInfo.O.Attribute.Attr.Date;
                break;

            case "FIRST":
                lbl_RankingTitle.text = Localization.Get("CL056");
                lbl_RankingDate.text = DB_CollectionCoinFirstRankInfo.O.Attribute.Attr.Date;
                break;

            case "SECOND":
                lbl_RankingTitle.text = Localization.Get("CL057");
                lbl_RankingDate.text = DB_CollectionCoinSecondRankInfo.O.Attribute.Attr.Date;
                break;
        }
    }

    void SetTableType(DB_CollectionCoinRank Table)
    {
        RankingList.Clear();
        List<long> MIDs = new List<long>();
        foreach (var data in Table)
        {
            DB_CollectionCoinRank.Row rank = (DB_CollectionCoinRank.Row)data.Value;
            RankingList.Add(rank);
            // Only users missing from the DB_User cache are requested, so a ranking whose players
            // are all cached builds at once.
            if (!DB_User.I.ContainsKey((long)rank.MID))
            {
                MIDs.Add((long)rank.MID);
            }
        }

        if ( MIDs.Count > 0 )
        {
            // InitRanking runs from the success callback, after the user records have arrived.
            RM.GetUsers( MIDs.ToArray() ).RequestSuccess( rm =>
            {
                InitRanking();
            });
        }
        else
        {
            InitRanking();
        }
    }

    void InitRanking()
    {
        // Sorted by Rank ascending, so the lowest rank number comes first.
        RankingList.Sort((r1, r2) => (r1.Rank < r2.Rank) ? -1 : 1);

        // The first three sorted rows fill the podium and are removed. With 10 rows the podium
        // shows ranks 1 to 3 and the list keeps the other 7; podium slots left without a row are
        // hidden.
        for (int i = 0; i < 3; i++)
        {
            if (RankingList.Count > 0)
            {
                TopRank[i].gameObject.SetActive(true);
                StartCoroutine(TopRank[i].Init(RankingList[0], dicRankingThumb, true));
                RankingList.RemoveAt(0);
            }
            else
            {
                TopRank[i].gameObject.SetActive(false);
            }
        }

        // The scrolling list gets only the rows left after the podium took its three; index points
        // into that shortened list.
        Ranking.Init(RankingList.Count,
                    (UIListItem item, int index) =>
                    {
                        ctrlCollectionCoinRanking ctrl = item.Target.GetComponent<ctrlCollectionCoinRanking>();
                        StartCoroutine(ctrl.Init(RankingList[index], dicRankingThumb, true));
                    });

        // Scheduled through Invoke instead of a direct call, so the scroll adjustment runs after
        // InitRanking has returned and the list is set up.
        Invoke("MoveScroll", 0.0f);
    }

    void MoveScroll()
    {
        Ranking.ResetPosition();

        // Searches the remaining list from index 3 for the logged-in account. With i = 5 and
        // CellHeight 80 the offset is (5 - 2) * 80 + 5 = 245 in local y; with no match the list
        // stays at its reset position.
        for (int i = 3; i < RankingList.Count; i++)
        {
            if (DB_Account.I.MID == RankingList[i].MID)
            {
                Vector3 pos = new Vector3(0.0f, ((i - 2) * Ranking.CellHeight) + 5.0f, 0.0f);
                Ranking.MoveRelative(pos);
                break;
            }
        }
    }

    void GetRankingRewardInfo(string CoinType)
    {
        // Same repeat guard as GetUser, keyed on CurrRankingRewardMenu, which MsgOnCoinReward and
        // MsgOnCoinRanking clear.
        if (CurrRankingRewardMenu.CompareTo(CoinType) == 0)
        {
            return;
        }
        CurrRankingRewardMenu = CoinType;

        // Type names here are COINFIRST, COINSECOND and COINALL, unlike the ranking tab's FIRST,
        // SECOND and ALL.
        InitRankingReward(DB_RankInfo.GetTypeTable(CoinType));
    }

    void InitRankingReward(DB_RankInfo.Row RankingRewardInfo)
    {
        lbl_RewardTitle.text = RankingRewardInfo.Attribute.Attr.Name;
        lbl_RewardDate.text = RankingRewardInfo.Attribute.Attr.Date;

        // Old reward rows are destroyed before new ones are added, so the grid never holds two
        // sets.
        ReleaseRankingReward();
        GameObject go;
        ctrlCollectionCoinRankingReward ctrl;
        UIDragScrollView sv;
        // One row per reward up to RewardCount; Rewards must hold at least that many entries.
        for (int i = 0; i < RankingRewardInfo.Attribute.Attr.RewardCount; i++)
        {
            go = NGUITools.AddChild(RankRewardGrid.gameObject, prefRankingReward);
            ctrl = go.GetComponent<ctrlCollectionCoinRankingReward>();
            StartCoroutine(ctrl.Init(RankingRewardInfo.Attribute.Rewards[i]));
            // i % 2 alternates 0, 1, 0, 1, so neighbouring rows get different backgrounds.
            ctrl.SetBackgroundColor(i % 2);

            sv = go.GetComponent<UIDragScrollView>();
            // Links the row to the scroll view so that dragging on it scrolls the reward list.
            sv.scrollView = RankRewardSV;
        }
        // The grid is laid out first and the scroll view reset after, so the reset uses the final
        // row positions.
        RankRewardGrid.Reposition();
        RankRewardSV.ResetPosition();
    }

    void ReleaseRankingReward()
    {
        List<Transform> GridList = RankRewardGrid.GetChildList();
        for (int i = 0; i < GridList.Count; i++)
        {
            // DestroyImmediate removes the children now, so the Reposition below and the rows
            // added next in the same frame do not see them; Destroy would wait until the end of
            // the frame.
            Object.DestroyImmediate(GridList[i].gameObject);
        }
        GridList.Clear();

        RankRewardGrid.Reposition();
    }

    // 버튼 이벤트.
    public void MsgClickClose()
    {
        sslProcess.I.Layer.ThrowBack();
    }

    // 서브메뉴 활성화
    public void MsgOnCoinReward()
    {
        goCoinReward.SetActive(true);
        goCoinRanking.SetActive(false);
        RankingSubMenu.SetActive(false);
        goRankingReward.SetActive(false);
        RankingRewardSubMenu.SetActive(false);
        ButtonTable.Reposition();

        // Clearing both remembered types makes the next visit to the ranking or reward tab rebuild
        // its list.
        CurrRankingMenu = string.Empty;
        CurrRankingRewardMenu = string.Empty;
    }

    // 서브메뉴1 활성화
    public void MsgOnCoinRanking()
    {
        // Already on this tab: returning keeps the current sub-selection instead of resetting it.
        if (true == RankingSubMenu.activeSelf)
        {
            return;
        }

        goCoinReward.SetActive(false);
        goCoinRanking.SetActive(true);
        RankingSubMenu.SetActive(true);
        goRankingReward.SetActive(false);
        RankingRewardSubMenu.SetActive(false);
        ButtonTable.Reposition();

        // Opens on FIRST if it has data, otherwise SECOND, otherwise ALL; with none of them the
        // tab opens with nothing loaded.
        if (OnSeason[1])
        {
            GetUser("FIRST");
        }
        else if( OnSeason[2])
        {
            GetUser("SECOND");
        }
        else if (OnSeason[0])
        {
            GetUser("ALL");
        }

        CurrRankingRewardMenu = string.Empty;
    }

    // 서브메뉴1 선택
    public void MsgRankingSubMenu(GameObject go)
    {
        // The clicked button's GameObject name is used as the coin type, so these buttons must be
        // named ALL, FIRST or SECOND.
        GetUser(go.name);
    }

    // 서브메뉴2 활성화
    public void MsgOnRankingReward()
    {
        if (true == RankingRewardSubMenu.activeSelf)
        {
            return;
        }

        goCoinReward.SetActive(false);
        goCoinRanking.SetActive(false);
        RankingSubMenu.SetActive(false);
        goRankingReward.SetActive(true);
        RankingRewardSubMenu.SetActive(true);
        ButtonTable.Reposition();

        // Same order of preference as the ranking tab: FIRST, then SECOND, then ALL.
        if (OnSeason[1])
        {
            GetRankingRewardInfo("COINFIRST");
        }
        else if (OnSeason[2])
        {
            GetRankingRewardInfo("COINSECOND");
        }
        else if (OnSeason[0])
        {
            GetRankingRewardInfo("COINALL");
        }

        CurrRankingMenu = string.Empty;
    }

    // 서브메뉴2 선택
    public void MsgRankingRewardSubMenu(GameObject go)
    {
        // Uses the button object's name as the reward type, so these buttons need the names
        // COINFIRST, COINSECOND or COINALL.
        GetRankingRewardInfo(go.name);
    }
}
