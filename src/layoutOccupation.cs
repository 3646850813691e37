/*
 * Drives the outpost screen: it loads outpost state, results and ranking data from the server,
 * builds one LandmarkData per outpost buff-info row, and lets the player inspect and enter raids
 * for the selected landmark. Initialize shows the main menu dialog disabled, then InitializeSync
 * fetches data, picks the current landmark, fills the info control and finally instantiates the
 * matinee scene. The matinee reports selections back through ChangeInfo, which swaps
 * _currLandmarkData; the ranking, boss, battle-list and raid handlers all read that shared field.
 * Side panels are created under one root and slide the main menu out, handing SlideInMainMenu to
 * the panel as the callback that brings it back. Handlers dereference dialogMainMenu and
 * _currLandmarkData, so they rely on Initialize having finished first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;

public class layoutOccupation : sslLayoutUnit
{
    [TooltipAttribute("매티니 노드")]
    public GameObject _goMatineeRoot = null;
    [TooltipAttribute("msg")]
    public string _strMatineeName = string.Empty;

    [TooltipAttribute("추가 정보")]
    public ctrlOccupationInfo _ctrlInfo = null;
    [TooltipAttribute("차지 정보")]
    public ctrlOccupationSoulStone _ctrlSoulStone = null;
    [TooltipAttribute("추가 정보 노드")]
    public GameObject _goOrtherInfoRoot = null;
    [TooltipAttribute("차지 정보 프리팹")]
    public GameObject _prefSoulStone = null;
    [TooltipAttribute("랭킹 정보 프리팹")]
    public GameObject _prefRankInfo = null;
    [TooltipAttribute("보스 정보 프리팹")]
    public GameObject _prefBossInfo = null;
    [TooltipAttribute("전투 정보 프리팹")]
    public GameObject _prefBattleList = null;

    [TooltipAttribute("Outpost Raid info")]
    public GameObject goOutpostRaid = null;
    [TooltipAttribute("Outpost Dungeon info")]
    public GameObject goOutpostDungeon = null;

    private matineeDominateR _scriptMatinee = null;

    [Space(10)]

    private static readonly string[] strMarkName = { string.Empty, "Behrooz", "Chester", "Conrad" };

    /// <summary>
    /// Keyed by the buff-info row key; ChangeInfo looks entries up by LandmarkData.LandmarkID, so
    /// each key must equal its entry's LandmarkID.
    /// </summary>
    private Dictionary<long, LandmarkData> _dicLandmarkData = new Dictionary<long, LandmarkData>();
    /// <summary>
    /// Current selection read by every panel and raid handler; replaced only through InitializeSync
    /// and ChangeInfo.
    /// </summary>
    private LandmarkData _currLandmarkData = null;

    /// <summary>
    /// The ranking, boss and soul stone controls are created once on first use and reused;
    /// _ctrlBattleList is replaced by a new instance on each SetBattleList call.
    /// </summary>
    private ctrlOutpostSoulStone _ctrlSoulStonePopup = null;
    private ctrlOutpostRankInfo _ctrlRankinfo = null;
    private ctrlOutpostBossInfo _ctrlBossInfo = null;
    private ctrlOutpostBattleList _ctrlBattleList = null;

    /// <summary>
    /// Rank types whose ranking data has already been fetched; once a type is listed,
    /// SetRankingInfo skips the server requests and reuses the lists already stored in the
    /// landmark's UserRankings. The cache is keyed by rank type, not by landmark.
    /// </summary>
    private List<string> _listGetRank = new List<string>();

    /// <summary>
    /// Room chosen by CheckRaidMatch when a match returns an existing raid; JoinRaid sends it with
    /// the join request.
    /// </summary>
    private long _roomIdx = 0;

    protected unitDMainMenu dialogMainMenu;

    /// <summary>
    /// Runs base initialization, then shows the main menu and disables it until LayoutEnable, then
    /// loads all outpost data; the order matters because InitializeSync's panels slide this dialog.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Load of Main Menus
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, (System.Guid createGuid) =>
        {
            // The dialog is looked up by the GUID reported by Show; the cast leaves the field null
            // if the found dialog is another type.
            dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
            if (dialogMainMenu != null)
            {
                dialogMainMenu.DialogDisable();
            }
        }));

        yield return StartCoroutine(InitializeSync());
    }

    public override IEnumerator Shutdown()
    {
        dialogMainMenu.Hide();
        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        // Re-enables the main menu disabled during Initialize and starts the background track
        // before the base enable.
        dialogMainMenu.DialogEnable();
        sslProcess.I.Sound.Play_SoundBG(6, null, null);
        base.LayoutEnable();
    }

    public override void LayoutDisable()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.DialogDisable();
        }
        base.LayoutDisable();
    }

    /// <summary>
    /// Fetches data, builds the landmark dictionary, selects the current landmark and builds the
    /// matinee, in that order, because each step reads what the previous one filled.
    /// </summary>
    IEnumerator InitializeSync()
    { 
        // The shop list request is fired without waiting for its reply.
        RM.GetShopList("SoulstoneShop").RequestSuccess(null, true);

        // DB 추가
        yield return StartCoroutine(GetOutpostData());
        yield return StartCoroutine(GetRankerData());
       
        // Each buff-info row becomes one landmark: built from its state row if one exists,
        // otherwise from its reward row, otherwise from the bare landmark ID with empty ranks and
        // no rank type.
        foreach (var info in DB_OutpostBuffInfo.I)
        {
            long id = info.Key;
            if (DB_OutpostState.I.ContainsKey(id))
            {
                DB_OutpostBuffInfo.Row infoRow = info.Value as DB_OutpostBuffInfo.Row;
                // State and reward rows are both read through the shared DB_Outpost.Row shape, and
                // that constructor takes LandmarkID from the row's RaidName rather than from the
                // key.
                _dicLandmarkData.Add(id, new LandmarkData((DB_Outpost.Row)DB_OutpostState.I[id]));
                _dicLandmarkData[id].OutpostInfo = infoRow;
            }
            else if (DB_OutpostReward.I.ContainsKey(id))
            {
                DB_OutpostBuffInfo.Row infoRow = info.Value as DB_OutpostBuffInfo.Row;
                _dicLandmarkData.Add(id, new LandmarkData((DB_Outpost.Row)DB_OutpostReward.I[id]));
                _dicLandmarkData[id].OutpostInfo = infoRow;
            }
            else
            {
                DB_OutpostBuffInfo.Row infoRow = info.Value as DB_OutpostBuffInfo.Row;
                _dicLandmarkData.Add(id, new LandmarkData((int)infoRow.LandmarkID));
                _dicLandmarkData[id].OutpostInfo = infoRow;
            }
        }

        long landmarkID = 0;

        {
            // The current landmark is the first state row's RaidName, or, when no state row
            // exists, the first buff-info row's LandmarkID.
            DB_OutpostState.Row curr = DB_OutpostState.I.GetValueByIndex(0) as DB_OutpostState.Row;

            if (curr != null)
            {
                landmarkID = curr.RaidName;
            }
            else
            {
                landmarkID = (DB_OutpostBuffInfo.I.GetValueByIndex(0) as DB_OutpostBuffInfo.Row).LandmarkID;
            }
        } 

        // The chosen ID has to be a key of _dicLandmarkData, otherwise the indexer throws and
        // initialization stops here.
        _currLandmarkData = _dicLandmarkData[landmarkID];

        yield return StartCoroutine(_ctrlInfo.SetData(_currLandmarkData));

        // The raid-time coroutine runs on the info control itself, so it lives and stops with that
        // control rather than with this layout.
        _ctrlInfo.StartCoroutine(_ctrlInfo.UpdateOutpostRaidTime());
        _ctrlSoulStone.Init(OpenPopup);

        // Built last because the matinee needs the full dictionary and the current landmark.
        yield return StartCoroutine(SetMatinee());
    }

    /// <summary>
    /// Clears both outpost tables, then chains the state request and the result request; wait is
    /// released only inside the inner success callback, so the coroutine resumes after both
    /// replies, and keeps polling every fixed update while either has not reported success.
    /// </summary>
    IEnumerator GetOutpostData()
    {
        bool wait = true;

        DB_OutpostState.I.Clear();
        DB_OutpostReward.I.Clear();

        RM.GetOutpostStateAll().RequestSuccess((RM_Base state) =>
        {
            RM.GetOutpostResultAll().RequestSuccess((RM_Base result) =>
            {
                wait = false;
            }, true);
        }, true);

        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Collects the first-place user IDs of all three houses over every reward row, skipping IDs
    /// already in DB_User and IDs already listed, then fetches those users in one request. For
    /// example, two reward rows with the same first user for one house add that ID once. With
    /// nothing missing, no request is sent.
    /// </summary>
    IEnumerator GetRankerData()
    {
        bool wait = true;

        List<long> listInfo = new List<long>();

        // DB에서 가져옴
        foreach (var reward in DB_OutpostReward.I)
        {
            var row = reward.Value as DB_OutpostReward.Row;

            if (!DB_User.I.ContainsKey(row.FirstUsers.Verus.MID) && !listInfo.Contains(row.FirstUsers.Verus.MID))
            {
                listInfo.Add(row.FirstUsers.Verus.MID);
            }

            if (!DB_User.I.ContainsKey(row.FirstUsers.Chester.MID) && !listInfo.Contains(row.FirstUsers.Chester.MID))
            {
                listInfo.Add(row.FirstUsers.Chester.MID);
            }

            if (!DB_User.I.ContainsKey(row.FirstUsers.Konrad.MID) && !listInfo.Contains(row.FirstUsers.Konrad.MID))
            {
                listInfo.Add(row.FirstUsers.Konrad.MID);
            }
        }

        if (listInfo.Count <= 0)
        {
            yield break;
        }

        RM.GetUsers(listInfo.ToArray()).RequestSuccess((RM_Base user) =>
        {
            wait = false;
        }, true);

        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Requests the created raid list for each state row one at a time, waiting for each reply
    /// before sending the next.
    /// </summary>
    IEnumerator GetOutpostRaid()
    {
        bool wait = true;

        foreach (var state in DB_OutpostState.I)
        {
            var row = state.Value as DB_OutpostState.Row;
            RM.GetCreatedRaidList(row.RaidName.Value.ToString()).RequestSuccess((RM_Base rm) =>
            {
                wait = false;
            }, true);

            wait = true;
            while (wait)
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// Loads the matinee bundle, instantiates its prefab under _goMatineeRoot, and gives it the
    /// landmark dictionary plus ChangeInfo as its selection callback.
    /// </summary>
    IEnumerator SetMatinee()
    {
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, _strMatineeName));

        GameObject go = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, _strMatineeName);

        _scriptMatinee = NGUITools.AddChild(_goMatineeRoot, go).GetComponent<matineeDominateR>();
        _scriptMatinee.SetData(_dicLandmarkData, ChangeInfo);

        List<string> stage = new List<string>();

        // Every buff-info key becomes an active stage, while only keys present in the state table
        // get the active effect, so a landmark without state is shown without the effect.
        foreach (var landmark in DB_OutpostBuffInfo.I)
        {
            stage.Add(landmark.Key.ToString());
        }

        _scriptMatinee.SetActiveStage(stage.ToArray());

        stage.Clear();

        foreach (var state in DB_OutpostState.I)
        {
            stage.Add(state.Key.ToString());
        }

        _scriptMatinee.SetActiveEffect(stage.ToArray());
        _scriptMatinee.SetCurrLandmark(_currLandmarkData.LandmarkID.ToString());

        _scriptMatinee.SetRewardOutpostDungeon();
        SetOutpostDungeon(_currLandmarkData.LandmarkID);
        
    }

    /// <summary>
    /// Shows the ranking panel for the current landmark. An empty RankType, as for landmarks built
    /// from a bare ID, ends with a notice and no request. Otherwise the first open per rank type
    /// fetches the three house rankings, their users, the per-house user lists and the reward
    /// table; later opens reuse those results.
    /// </summary>
    IEnumerator SetRankingInfo()
    {
        if (string.IsNullOrEmpty(_currLandmarkData.RankType))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0965"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            yield break;
        }

        // The loading lock is raised here and released at the end after the panel has its data.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        if (!_listGetRank.Contains(_currLandmarkData.RankType))
        {
            _listGetRank.Add(_currLandmarkData.RankType);

            // Ranks holds three entries, one per ranking position, so indices 0 to 2 are always
            // present.
            yield return StartCoroutine(GetRankingInfo(_currLandmarkData.Ranks[0]));
            yield return StartCoroutine(GetRankingInfo(_currLandmarkData.Ranks[1]));
            yield return StartCoroutine(GetRankingInfo(_currLandmarkData.Ranks[2]));

            yield return StartCoroutine(GetRankingUserInfo(DB_OutpostRank1.I));
            yield return StartCoroutine(GetRankingUserInfo(DB_OutpostRank2.I));
            yield return StartCoroutine(GetRankingUserInfo(DB_OutpostRank3.I));

            // Moves each rank table into UserRankings slots 1 to 3 and clears the table, so the
            // next fetch for another rank type starts with empty tables.
            SetUserList(DB_OutpostRank1.I, 1);
            SetUserList(DB_OutpostRank2.I, 2);
            SetUserList(DB_OutpostRank3.I, 3);

            yield return StartCoroutine(GetRankingReward());
        }
        
        // Runs on every open, so a cached rank type still gets its reward row assigned to the
        // current landmark.
        SetRankingReward();
        
        if (_ctrlRankinfo == null)
        {
            GameObject go = NGUITools.AddChild(_goOrtherInfoRoot, _prefRankInfo);

            _ctrlRankinfo = go.GetComponent<ctrlOutpostRankInfo>();
            _ctrlRankinfo.SetCallBack(SlideInMainMenu);
        }

        _ctrlRankinfo.gameObject.SetActive(true);
        // Slides the main menu out; the panel's callback slides it back in.
        SlideInMainMenu(false);

        yield return StartCoroutine(_ctrlRankinfo.SetData(_currLandmarkData));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Entries with zero or negative points are skipped. Otherwise three requests are chained: the
    /// top list, the player's own rank, then a window of ranks around it; wait clears only after
    /// the last reply.
    /// </summary>
    IEnumerator GetRankingInfo(LandmarkData.RankInfo rank)
    {
        if (rank.Point <= 0)
        {
            yield break;
        }

        bool wait = true;

        RM.GetOutpostTopRankList(_currLandmarkData.RankType, rank.HouseID).RequestSuccess((RM_Base top) =>
        {
            RM.GetOutpostMyRank(_currLandmarkData.RankType, rank.HouseID).RequestSuccess((RM_Base my) =>
            {
                DB_OutpostRank.Row row = DB_OutpostRank.I.GetOutpostMyRow(rank.HouseID);

                // The window starts N ranks above the player's rank and spans 2N+1 entries; with N
                // = 5 and rank 20 it requests 11 entries from 15. Without an own row it starts at
                // 0, and for a rank below N, such as rank 3 with N = 5, the start of -2 is passed
                // unchanged.
                int startIdx = row != null ? (int)row.Rank.Value - DB_App.I.OutpostMyAroundRanks : 0;
                int count = DB_App.I.OutpostMyAroundRanks * 2 + 1;

                RM.GetOutpostMyRankList(_currLandmarkData.RankType, rank.HouseID, startIdx, count).RequestSuccess((RM_Base list) =>
                {
                    wait = false;
                }, true);
                    
            }, true);
        }, true);


        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Requests, in one call, the users of the given rank table who are not yet in DB_User; unlike
    /// GetRankerData it does not filter out repeated IDs. With none missing, it returns without a
    /// request.
    /// </summary>
    IEnumerator GetRankingUserInfo(DB_OutpostRank table)
    {
        bool wait = true;

        List<long> listInfo = new List<long>();

        // DB에서 가져옴

        foreach (var info in table)
        {
            DB_OutpostRank.Row row = info.Value as DB_OutpostRank.Row;
           
            if (!DB_User.I.ContainsKey(row.MID))
            {
                listInfo.Add(row.MID);
            }
        }

        if (listInfo.Count <= 0)
        {
            yield break;
        }

        RM.GetUsers(listInfo.ToArray()).RequestSuccess((RM_Base user) =>
        {
            wait = false;
        }, true);

        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Replaces UserRankings[houseID] with a copy of the table's rows sorted by ascending rank,
    /// then clears the table. houseID must be 1 to 3 because UserRankings has four slots and slot 0
    /// is not filled here.
    /// </summary>
    private void SetUserList(DB_OutpostRank table, int houseID)
    {
        _currLandmarkData.UserRankings[houseID] = new List<DB_OutpostRank.Row>();

        foreach (var info in table)
        {
            DB_OutpostRank.Row row = info.Value as DB_OutpostRank.Row;
            _currLandmarkData.UserRankings[houseID].Add(row);
        }

        _currLandmarkData.UserRankings[houseID].Sort((r1, r2) =>
        {
            return r1.Rank.Value.CompareTo(r2.Rank.Value);
        });

        table.Clear();
    }

    /// <summary>
    /// One request for the reward table of the current rank type, waited on until success.
    /// </summary>
    IEnumerator GetRankingReward()
    {
        bool wait = true;

        RM.GetOutpostRankReward(_currLandmarkData.RankType).RequestSuccess((RM_Base reward) =>
        {
            wait =  false;
        }, true);

        while (wait)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Looks up the reward row whose Type equals the current RankType; when none matches, the
    /// landmark keeps whatever Reward it already had.
    /// </summary>
    private void SetRankingReward()
    {
        DB_OutpostRankInfo.Row info = DB_OutpostRankInfo.I.Find<DB_OutpostRankInfo.Row>("Type", _currLandmarkData.RankType);

        if (info != null)
        {
            _currLandmarkData.Reward = info;
        }
    }

    /// <summary>
    /// Same flow as the ranking panel without any server requests: lock, create the panel once,
    /// slide the menu out, fill it, unlock and allow clicks.
    /// </summary>
    IEnumerator SetBossInfo()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        if (_ctrlBossInfo == null)
        {
            GameObject go = NGUITools.AddChild(_goOrtherInfoRoot, _prefBossInfo);

            _ctrlBossInfo = go.GetComponent<ctrlOutpostBossInfo>();
            _ctrlBossInfo.SetCallBack(SlideInMainMenu);
        }

        _ctrlBossInfo.gameObject.SetActive(true);
        SlideInMainMenu(false);

        yield return StartCoroutine(_ctrlBossInfo.SetData(_currLandmarkData));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Creates a fresh battle-list panel on each call and points _ctrlBattleList at it.
    /// </summary>
    IEnumerator SetBattleList()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

        GameObject go = NGUITools.AddChild(_goOrtherInfoRoot, _prefBattleList);
        _ctrlBattleList = go.GetComponent<ctrlOutpostBattleList>();
        _ctrlBattleList.SetCallBack(SlideInMainMenu);
        SlideInMainMenu(false);
        yield return StartCoroutine(_ctrlBattleList.SetData(_currLandmarkData));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Gates a raid action in this order: raid time not running shows a notice and refreshes the
    /// info through ChangeInfo; no state entry for the landmark shows a notice whose button reloads
    /// outpost data; no soul stones shows a notice; only when all pass is the popup opened with
    /// clickType.
    /// </summary>
    private void CheckSoulStone(System.Action clickType)
    {
        if (!DB_RaidInfo.I.IsRunningTime(_currLandmarkData.LandmarkID))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0947"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            ChangeInfo(_currLandmarkData);
        }
        else if (DB_OutpostState.I[_currLandmarkData.LandmarkID] == null)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0950"), Localization.Get("common0"), RefreshOutpost, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        }
        else if (DB_Character.O.SoulStone.Value <= 0)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0951"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        }
        else
        {
            OpenSoulStonePopup(clickType);
        }
    }

    /// <summary>
    /// Creates the soul stone popup once, then reactivates it and passes clickType, the raid action
    /// to run from the popup.
    /// </summary>
    private void OpenSoulStonePopup(System.Action clickType)
    {
        if (_ctrlSoulStonePopup == null)
        {
            GameObject go = NGUITools.AddChild(_goOrtherInfoRoot, _prefSoulStone);

            _ctrlSoulStonePopup = go.GetComponent<ctrlOutpostSoulStone>();
            _ctrlSoulStonePopup.SetCallBack(SlideInMainMenu);
        }

        _ctrlSoulStonePopup.gameObject.SetActive(true);
        StartCoroutine(_ctrlSoulStonePopup.SetData(clickType));
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Builds the card list from the season cards, raises the battle loading lock, then sends the
    /// create request; the lock stays up on success because the layout changes.
    /// </summary>
    private void CreateOutpostRaid()
    {
        DB_CardMultiple.Row row = DB_CardMultiple.GetSeasonCards("season");
        List<int> ownCardList = RO_Deck.GetMixCardList(row.Attribute.Cards);

        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle, true));
        CreateRaid(ownCardList.ToArray());
    }

    /// <summary>
    /// Gets the raid server, then creates a raid for the current landmark with a third argument of
    /// 3. On result 0 it stores the joined raid, sets the first-contact flag and switches layout.
    /// On 10215 it unlocks and shows a notice whose button opens the battle list. Any other code
    /// only unlocks.
    /// </summary>
    private void CreateRaid(int[] mixCardArr)
    {
        RM.GetRaidServer().RequestSuccess((RM_Base rm1) =>
        {
            RM.CreateRaid(_currLandmarkData.LandmarkID.ToString(), mixCardArr, 3).Request((RM_Base raid) =>
            {
                switch (raid.Method.ResultCode)
                {
                    case 0:
                        {
                            DB_Raid.Row raidRow = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
                            SSL.Battle.RaidStaticData.SetRaidDate(raidRow, true);
                            sslProcess.I.dataSingle.RaidFirstContect = true;

                            sslProcess.I.Layer.Change(SSL.eLayOutInst.SocialRaidEncounter);
                        }
                        break;
                    case 10215:
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0952"), Localization.Get("common0"), MsgClickBattleList, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
                        break;
                    default:
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                        break;
                }
            }, true);
        }, true);
    }

    /// <summary>
    /// Same steps as CreateOutpostRaid, ending in QuickRaid.
    /// </summary>
    private void QuickOutpostRaid()
    {
        DB_CardMultiple.Row row = DB_CardMultiple.GetSeasonCards("season");
        List<int> ownCardList = RO_Deck.GetMixCardList(row.Attribute.Cards);

        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle, true));
        QuickRaid(ownCardList.ToArray());
    }

    /// <summary>
    /// Follows the CreateRaid path exactly, except the create request's third argument is 1.
    /// </summary>
    private void QuickRaid(int[] mixCardArr)
    {
        RM.GetRaidServer().RequestSuccess((RM_Base rm1) =>
        {
            RM.CreateRaid(_currLandmarkData.LandmarkID.ToString(), mixCardArr, 1).Request((RM_Base raid) =>
            {
                switch (raid.Method.ResultCode)
                {
                    case 0:
                        {
                            DB_Raid.Row raidRow = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
                            SSL.Battle.RaidStaticData.SetRaidDate(raidRow, true);
                            sslProcess.I.dataSingle.RaidFirstContect = true;

                            sslProcess.I.Layer.Change(SSL.eLayOutInst.SocialRaidEncounter);
                        }
                        break;
                    case 10215:
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0952"), Localization.Get("common0"), MsgClickBattleList, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
                        break;
                    default:
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                        break;
                }
            }, true);
        }, true);
    }

    private void JoinOutpostRaid()
    {
        DB_CardMultiple.Row row = DB_CardMultiple.GetSeasonCards("season");
        List<int> ownCardList = RO_Deck.GetMixCardList(row.Attribute.Cards);

        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle, true));
        JoinRaid(ownCardList.ToArray());
    }

    /// <summary>
    /// Joins the raid in _roomIdx for the current landmark. A null request object or a nonzero
    /// result only releases the battle lock. On success the raid data is stored without the extra
    /// true argument and without setting the first-contact flag, then the layout changes.
    /// </summary>
    private void JoinRaid(int[] mixCardArr)
    {
        RM.GetRaidServer().RequestSuccess((RM_Base rm1) =>
        {
            RM_Base resultRaid = RM.InRaid(_currLandmarkData.LandmarkID.ToString(), _roomIdx, mixCardArr);

            if (resultRaid != null)
            {
                resultRaid.Request((RM_Base raid) =>
                {
                    if (raid.Method.ResultCode == 0)
                    {
                        DB_Raid.Row raidRow = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
                        SSL.Battle.RaidStaticData.SetRaidDate(raidRow);

                        sslProcess.I.Layer.Change(SSL.eLayOutInst.SocialRaidEncounter);
                    }
                    else
                    {
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                    }
                }, true);
            }
            else
            {
                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
            }
        }, true);
    }

    /// <summary>
    /// Finds the raid info whose Name matches the landmark ID and asks the server for a match.
    /// Result type 1 goes to the quick-raid path; type 2 takes the first match row, records it and
    /// joins it. Other result types do nothing. No raid info row shows a notice whose button
    /// reloads outpost data.
    /// </summary>
    private void CheckRaidMatch()
    {
        DB_RaidInfo.Row row = DB_RaidInfo.I.Find<DB_RaidInfo.Row>("Name", _currLandmarkData.LandmarkID.ToString());

        if (row != null)
        {
            RM.GetRaidMatchInfo(row.Idx).RequestSuccess((match) =>
            {
                RM_RaidMatch match0 = match as RM_RaidMatch;
                if (match0.ResultType == 1)
                {
                    CheckSoulStone(QuickOutpostRaid);
                }
                else if (match0.ResultType == 2)
                {
                    // Only the first returned match row is used.
                    RM_RaidMatch.Row match_row = match0[0L] as RM_RaidMatch.Row;

                    // 해당 레이드 정보가 없다면 저장해줌
                    if (!DB_OpenedOutpostRaid.I.ContainsKey(match_row.Idx))
                    {
                        // Copies the match row into a DB_Raid row so the opened-raid table has an
                        // entry for this room before the join.
                        DB_Raid.Row addRow = new DB_Raid.Row();
                        addRow.EventIdx = match_row.InfoIdx;
                        addRow.Idx = match_row.Idx;
                        addRow.ServerName = match_row.ServerName;
                        addRow.Port = match_row.Port;
                        addRow.Host = match_row.Host;
                        addRow.Level = match_row.Level;
                        addRow.EndTime = match_row.EndTime;
                        addRow.RoomMID = match_row.MID;
                        DB_OpenedOutpostRaid.I.SetValue(match_row.Idx, addRow);
                    }

                    _roomIdx = match_row.Idx;

                    CheckSoulStone(JoinOutpostRaid);
                }
            }, true);
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0950"), Localization.Get("common0"), RefreshOutpost, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        }
    }

    /// <summary>
    /// Shows the soul key dialog, fills it if found as that type, and then allows input for the key
    /// event.
    /// </summary>
    private IEnumerator OpenChargePopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MessageSoulKey, null, true));
        unitDMessageSoulKey chargePopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MessageSoulKey) as unitDMessageSoulKey;

        if (chargePopup != null)
        {
            yield return StartCoroutine(chargePopup.SetData());
        }
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    /// <summary>
    /// The dungeon entry replaces the raid entry only when the dungeon for this landmark is
    /// running, has a row, was won by the player's house, and the row's outpost equals this
    /// landmark; any failed check shows the raid entry.
    /// </summary>
    public void SetOutpostDungeon(int landmarkID)
    {
        DB_OutpostDungeon.Row row = DB_OutpostDungeon.I.GetOutpostDungeon(landmarkID);

        if (DB_OutpostDungeon.I.IsRunningTime(landmarkID) == true && row != null
            && (int)row.VictoryHouseID == DB_Character.O.House.Value.Value
            && landmarkID == row.Attribute.outpost)
        {
            goOutpostDungeon.SetActive(true);
            goOutpostRaid.SetActive(false);
        }
        else
        {
            goOutpostDungeon.SetActive(false);
            goOutpostRaid.SetActive(true);
        }
    }

    /// <summary>
    /// Selection callback from the matinee and refresh helper; an ID that is not in the dictionary
    /// is ignored, otherwise the current landmark, the info control and the dungeon toggle are
    /// updated.
    /// </summary>
    public void ChangeInfo(LandmarkData go)
    {
        if (_dicLandmarkData.ContainsKey(go.LandmarkID))
        {
            _currLandmarkData = _dicLandmarkData[go.LandmarkID];

            StartCoroutine(_ctrlInfo.SetData(_currLandmarkData));

            SetOutpostDungeon(go.LandmarkID);
        }
    }

    public void OpenPopup()
    {
        StartCoroutine(OpenChargePopup());
    }

    /// <summary>
    /// Panels receive this as their callback; true slides the main menu in and false slides it out,
    /// with a default duration of 0.
    /// </summary>
    public void SlideInMainMenu(bool slideIn, float duration = 0)
    {
        if (slideIn)
        {
            dialogMainMenu.OnSlide_In(duration);
        }
        else
        {
            dialogMainMenu.OnSlide_Out(duration);
        }
    }

    /// <summary>
    /// Runs the soul stone checks and then joins the room last stored in _roomIdx.
    /// </summary>
    public void CkeckJoinOutpostRaid()
    {
        CheckSoulStone(JoinOutpostRaid);
    }

    public void MsgClickCreate()
    {
        sslProcess.I.Sound.Play_Sound(111, null, null);
        CheckSoulStone(CreateOutpostRaid);
    }

    /// <summary>
    /// Quick raid first asks the server for a match, so the soul stone checks run inside
    /// CheckRaidMatch.
    /// </summary>
    public void MsgClickQuick()
    {
        sslProcess.I.Sound.Play_Sound(111, null, null);
        CheckRaidMatch();
    }

    public void MsgClickRanking()
    {
        StartCoroutine(SetRankingInfo());
    }

    public void MsgClickBossInfo()
    {
        StartCoroutine(SetBossInfo());
    }

    public void MsgClickBattleList()
    {
        StartCoroutine(SetBattleList());
    }

    /// <summary>
    /// The guide opens only when isInputSignal is true, but clicks are re-allowed either way.
    /// </summary>
    public void MsgClickGuide()
    {
        if (isInputSignal == true)
        {
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
        }
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// While the landmark's dungeon is running, stores its row as the current dungeon, switches to
    /// the dungeon lobby and records this layout as the return stage. Otherwise it shows a notice
    /// whose button reloads outpost data and refreshes the current info.
    /// </summary>
    public void MsgClickOutpostDungeon()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

        if (DB_OutpostDungeon.I.IsRunningTime(_currLandmarkData.LandmarkID))
        { 
            DB_OutpostDungeon.Row row = DB_OutpostDungeon.I.GetOutpostDungeon(_currLandmarkData.LandmarkID);
            DB_OutpostDungeon.I.CurrentOutpostDungeon = row;

            sslProcess.I.Layer.Change(SSL.eLayOutInst.OutpostDungeonLobby);
            sslProcess.I.dataLocal.IsReturnStage = true;
            sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.Occupation;
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("RewardDungeon_TimeOut"), Localization.Get("common0"), RefreshOutpost, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
            ChangeInfo(_currLandmarkData);
        }
    }

    public void RefreshOutpost()
    {
        StartCoroutine(RefreshOutpostData());
    }

    /// <summary>
    /// Re-fetches the outpost tables and the dungeon event list, then reapplies the dungeon toggle;
    /// existing LandmarkData entries are not rebuilt here.
    /// </summary>
    IEnumerator RefreshOutpostData()
    {
        yield return StartCoroutine(GetOutpostData());

        yield return StartCoroutine(RefreshOutpostDungeon());
        SetOutpostDungeon(_currLandmarkData.LandmarkID);

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    IEnumerator RefreshOutpostDungeon()
    {
        bool wait = true;
        RM.GetEventList("OutpostDungeon").RequestSuccess((rm) =>
        {
            wait = false;
        }, true);

        while (wait == true)
        {
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Per-landmark view data: rank type, three RankInfo entries, per-house user rankings, reward
    /// row and buff info.
    /// </summary>
    public class LandmarkData
    {
        public int LandmarkID;
        public string RankType;

        public List<RankInfo> Ranks;
        /// <summary>
        /// Four slots indexed by house ID; SetUserList fills 1 to 3.
        /// </summary>
        public List<DB_OutpostRank.Row>[] UserRankings;
        public DB_OutpostRankInfo.Row Reward;
        public DB_OutpostBuffInfo.Row OutpostInfo;

        public class RankInfo
        {
            public string NickName;
            public int Point;
            public double Percentage;
            public string FamilyMark;
            public int HouseID;
            public bool MyFamily;

            /// <summary>
            /// Placeholder entry for a house with no name, no points and no percentage.
            /// </summary>
            public RankInfo(int houseID)
            {
                NickName = string.Empty;
                Point = 0;
                Percentage = 0;

                HouseID = houseID;
                FamilyMark = strMarkName[HouseID];
                MyFamily = (int)DB_Character.O.GetHouseID() == HouseID;
            }

            /// <summary>
            /// per is 1 divided by the total points of the three ranks, so Percentage is this
            /// rank's share from 0 to 1; with points 30, 20 and 10, per is 1/60 and the first share
            /// is 0.5. The name stays empty when the user is not in DB_User.
            /// </summary>
            public RankInfo(long mid, double per, DB_Outpost.Row.RANKING.RANKINGINFO rank)
            {
                NickName = DB_User.I.ContainsKey(mid) ? DB_User.I[mid].NickName : string.Empty;
                Point = rank.Point;

                Percentage = per * Point;
                HouseID = (int)rank.HouseID;

                FamilyMark = strMarkName[HouseID];
                MyFamily = (int)DB_Character.O.GetHouseID() == HouseID;
            }
        }

        /// <summary>
        /// Landmark with no outpost row: empty RankType, which makes SetRankingInfo show its
        /// notice, and zero-point ranks for houses 1, 2 and 3 in that order.
        /// </summary>
        public LandmarkData(int landmarkID)
        {
            LandmarkID = landmarkID;
            RankType = string.Empty;

            Ranks = new List<RankInfo>();
            Ranks.Add(new RankInfo(1));
            Ranks.Add(new RankInfo(2));
            Ranks.Add(new RankInfo(3));

            UserRankings = new List<DB_OutpostRank.Row>[4] ;
        }

        public LandmarkData(DB_Outpost.Row row)
        {
            LandmarkID = (int)row.RaidName;
            RankType = row.RankType;
            // A zero total gives 0 instead of dividing by zero, so every Percentage is 0.
            double percent = (row.Ranks.Ranking1.Point + row.Ranks.Ranking2.Point + row.Ranks.Ranking3.Point) > 0 ? 
                1d / (row.Ranks.Ranking1.Point + row.Ranks.Ranking2.Point + row.Ranks.Ranking3.Point) : 0;

            // Fills missing house IDs on the passed row itself before the ranks read them, so the
            // row stays changed after construction.
            CheckEmpty(row);

            Ranks = new List<RankInfo>();
            Ranks.Add(new RankInfo(GetRanker(row, (int)row.Ranks.Ranking1.HouseID), percent, row.Ranks.Ranking1));
            Ranks.Add(new RankInfo(GetRanker(row, (int)row.Ranks.Ranking2.HouseID), percent, row.Ranks.Ranking2));
            Ranks.Add(new RankInfo(GetRanker(row, (int)row.Ranks.Ranking3.HouseID), percent, row.Ranks.Ranking3));

            UserRankings = new List<DB_OutpostRank.Row>[4];
        }

        /// <summary>
        /// Maps a house to that house's first-place user ID; any other value gives 0.
        /// </summary>
        private long GetRanker(DB_Outpost.Row row, int houseID)
        {
            switch (houseID)
            {
                case (int)SSL.eHouse.One:
                    return row.FirstUsers.Verus.MID;
                case (int)SSL.eHouse.Two:
                    return row.FirstUsers.Chester.MID;
                case (int)SSL.eHouse.Three:
                    return row.FirstUsers.Konrad.MID;
            }

            return 0;
        }

        /// <summary>
        /// Gives every ranking a house when trailing positions are empty, choosing houses not yet
        /// used. For example, Ranking1 Three with Ranking2 empty sets Ranking2 to One and Ranking3
        /// to Two, and Ranking1 One with Ranking2 Three sets Ranking3 to Two. An empty Ranking1
        /// assigns all three in order.
        /// </summary>
        private void CheckEmpty(DB_Outpost.Row row)
        {
            if (row.Ranks.Ranking1.HouseID == 0)
            {
                row.Ranks.Ranking1.HouseID = (int)SSL.eHouse.One;
                row.Ranks.Ranking2.HouseID = (int)SSL.eHouse.Two;
                row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Three;
            }
            else if (row.Ranks.Ranking2.HouseID == 0)
            {
                
                if (row.Ranks.Ranking1.HouseID == (int)SSL.eHouse.One)
                {
                    row.Ranks.Ranking2.HouseID = (int)SSL.eHouse.Two;
                }
                else
                {
                    row.Ranks.Ranking2.HouseID = (int)SSL.eHouse.One;
                }

                if (row.Ranks.Ranking1.HouseID == (int)SSL.eHouse.Three)
                {
                    row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Two;
                }
                else
                {
                    row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Three;
                }
            }
            else if (row.Ranks.Ranking3.HouseID == 0)
            {
                if (row.Ranks.Ranking1.HouseID == (int)SSL.eHouse.One)
                {
                    if (row.Ranks.Ranking2.HouseID == (int)SSL.eHouse.Two)
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Three;
                    }
                    else
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Two;
                    }
                }
                else if (row.Ranks.Ranking1.HouseID == (int)SSL.eHouse.Two)
                {
                    if (row.Ranks.Ranking2.HouseID == (int)SSL.eHouse.One)
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Three;
                    }
                    else
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.One;
                    }
                }
                else if (row.Ranks.Ranking1.HouseID == (int)SSL.eHouse.Three)
                {
                    if (row.Ranks.Ranking2.HouseID == (int)SSL.eHouse.One)
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.Two;
                    }
                    else
                    {
                        row.Ranks.Ranking3.HouseID = (int)SSL.eHouse.One;
                    }
                }
            }
        }
    }
}
