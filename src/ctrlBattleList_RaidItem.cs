/*
 * Renders one row of a raid battle list, either an open raid room or a finished raid result, and
 * handles taps on its button. SetRaidListItem fills the labels, thumbnail and HP bar from table
 * lookups, sets isEnter, and then calls SetExtend. When the row is expanded, SetExtend ranks
 * members by damage, works out per-rank and personal rewards, and spawns rank rows under
 * rootRaidRank. LateUpdate rewrites the time label every frame from the stored data and server
 * time. MsgClickResult uses isEnter to choose between expanding or collapsing a result and the
 * entry flow, which runs dialogs, item checks and raid-server requests ending in a layout change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using Mosframe.Linq;
using SSL;
using UnityEngine;

public class ctrlBattleList_RaidItem : sslControlUnit
{
    #region PROPERTIES
    [SerializeField]  private UITexture    inputThumbnail;
    [SerializeField]  private UILabel      inputName;
    [SerializeField]  private UILabel      inputLV;
    [SerializeField]  private UILabel      inputMaker;
    [SerializeField]  private UILabel      inputTime;
    [SerializeField]  private UIProgressBar inputProgressHP;
    [SerializeField]  private UILabel      inputHP;
    [SerializeField]  private UILabel      inputCount;
    [SerializeField]  private UISprite     sprBattleResultText;
    [SerializeField]  private GameObject btnMsg;
    [SerializeField]  private UISprite       frameBG;
    [SerializeField]  private GameObject goFinal;
    
    public UIDragScrollItemView dragScroll;
    
    /// <summary>
    /// True when the row shows the expanded result panel; read by SetExtend to pick the tall or
    /// short layout and by MsgClickResult to collapse instead of expand.
    /// </summary>
    private bool                         _extend;
    private layoutBattleList             _parent = null;
    /// <summary>
    /// Last item passed to SetRaidListItem; whether it is a RaidRoomData or a RaidResultData
    /// decides LateUpdate's time text and the expanded content.
    /// </summary>
    private NetData                      _data = null;
    /// <summary>
    /// Set true only for an open room whose end time is still ahead and whose boss HP is above
    /// zero; MsgClickResult uses it to choose the entry flow over the result flow.
    /// </summary>
    private bool                         isEnter = false;
    
    /// <summary>
    /// Holds the room while an open raid is shown and is set to null for results, so LateUpdate
    /// switches between countdown and elapsed-time text.
    /// </summary>
    private RaidRoomData                 _Roomdata;
    /// <summary>
    /// Item id the entry flow checks and spends; SetRaidListItem overwrites it from the raid's
    /// ENTER cost before any dialog reads it.
    /// </summary>
    private int                          enterItemId = 40003;
    
    #endregion
    //--------------------------------------------------------------------------
    
    #region LIFE_CYCLE
    public override IEnumerator Restore(Action SetFunction = null)
    {
        // Nothing row-specific to restore; the base class does all of the work.
        yield return StartCoroutine(base.Restore(SetFunction));
    }
    
    public override IEnumerator Release()
    {
        // Each rank row's own Release coroutine finishes before its object is destroyed, so its
        // resources are freed while it still exists.
        if (InstList.Count != 0) {
            for (int i = 0; i < InstList.Count; i++)
            {
                ctrlBattleList_RaidRank raidRank = InstList[i].GetComponent<ctrlBattleList_RaidRank>();
                if (raidRank != null)
                    yield return StartCoroutine(raidRank.Release());
                
                DestroyImmediate(InstList[i], true);
            }
        }

        // After the list is cleared and nulled, the row cannot rebuild rank rows, because
        // SetExtend uses InstList.
        InstList.Clear();
        InstList = null;
        
        prefRaidRank = null;
        yield return StartCoroutine(base.Release());
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        prefRaidRank = null;
    }
    
    void LateUpdate()
    {
        // Runs every frame, so the countdown or elapsed time follows server time without a
        // separate timer.
        RaidResultData result = _data as RaidResultData;
        if (result == null){
            if(_Roomdata == null){
                inputTime.text = Localization.Get("ctrlBattleList_Item0");
            }else{
                // Example: RaidEnd 1h05m30s after ServerTime gives "01:05:30". Once the time is up
                // or BossHP reaches 0, the fixed localized text replaces the countdown.
                TimeSpan dt = _Roomdata.RaidEnd - DB_Result.I.ServerTime;
                if(dt.TotalSeconds > 0 && 0 < _Roomdata.BossHP){
                    inputTime.text = string.Format("{0:#00}:{1:00}:{2:00}", dt.Hours, dt.Minutes, dt.Seconds);
                }else{
                    inputTime.text = Localization.Get("ctrlBattleList_Item0");
                }
            }

        }else{
            // Elapsed whole seconds since the result ended. For example, 90000 s is 1 day 1 hour,
            // so the day format gets 1. 7200 s has 0 days, so the hour format gets 2.
            int time = (int)(DB_Result.I.ServerTime-result.EndTime).TotalSeconds;
            System.TimeSpan span = System.TimeSpan.FromSeconds(time);

            if (span.Days > 0)
            {
                inputTime.text = string.Format(Localization.Get("ctrlBattleList_RaidItem6"), span.Days);
            }
            else if (span.Hours < 24)
            {
                inputTime.text = string.Format(Localization.Get("ctrlBattleList_RaidItem7"), span.Hours);
            }
        }
    }
    #endregion
    //--------------------------------------------------------------------------
    #region  FRIEND_SYNC
    private IEnumerator NetSend_RefreshFriend()
    {
        // The success callback clears this flag; the loop checks it once per frame, so the
        // coroutine ends only after the friend list request succeeds.
        bool IsRequesting = true;

        RM.GetFriendList().RequestSuccess(x => { IsRequesting = false; }, true);

        while (IsRequesting)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
    //--------------------------------------------------------------------------
    #region SET_FUNCTION
    public IEnumerator SetRaidListItem(layoutBattleList parent, NetData data, bool extend = false)
    {
        // The data is expected to be either a RaidRoomData or a RaidResultData. For any other
        // type, no labels change and only SetExtend runs.
        _parent   = parent;
        _extend = extend;
        _data     = data;
        
        RaidRoomData Roomdata = data as RaidRoomData;
        if(Roomdata != null){
            _Roomdata = Roomdata;
            
            var RaidInfo = DB_RaidInfo.I[Roomdata.RaidID];
            
            // The ENTER cost name holds an item id as text. TryParse writes into enterItemId and
            // sets it to 0 when the text is not a number. A matching item row then replaces it
            // with that row's ItemlID.
            if(int.TryParse(RaidInfo.Attribute.Cost.ENTER.Name, out enterItemId))
            {
                var keyItem = CT_ItemInfos.I[enterItemId];
                if (keyItem != null)
                {
                    enterItemId = (int)keyItem.ItemlID;
                }
            }
            
            var raidBossInfo = CT_RaidBossInfos.I[Roomdata.BossID];
            
            if (raidBossInfo != null)
            {
                var cardInfo = CT_CardInfos.I[raidBossInfo.CardID];
                
                if (cardInfo != null)
                {
                    // The bundle has to be loaded before GetBundleAsset can return the material.
                    // If the material is null, the thumbnail keeps its previous texture.
                    yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail));
                    Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.IconThumbnail);
                    if (mat != null)
                    {
                        inputThumbnail.material = mat;
                        inputThumbnail.mainTexture = mat.mainTexture;
                    }
                    
                    inputName.text = raidBossInfo.BossName;
                }
                    
                inputLV.text = string.Format(Localization.Get("Lv. {0}"), _Roomdata.BossLV);
                // The enemy stat row, keyed by boss id and level, supplies the maximum HP shown
                // after the slash.
                var statusRaidInfo = CT_EnemyStatInfos.I.GetData(raidBossInfo.RaidBossID, _Roomdata.BossLV);
                
                if (statusRaidInfo != null)
                {
                    inputHP.text = string.Format("{0:N0}/{1:N0}", _Roomdata.BossHP, statusRaidInfo.HP.Value);

                    UIProgressBar hpProgressBar = inputProgressHP.GetComponent<UIProgressBar>();
                    if (hpProgressBar != null)
                    {
                        // The float cast avoids integer division. For example, BossHP 2500 of max
                        // 10000 gives a bar value of 0.25.
                        hpProgressBar.value = (float)_Roomdata.BossHP / statusRaidInfo.HP;
                    }
                }
            }
            
            if(_Roomdata.RaidGID == DB_Account.I.MID){
                inputMaker.text = string.Format(Localization.Get("ctrlBattleList_Item2"), _Roomdata._OpenNN);
            }else{
                inputMaker.text = string.Format(Localization.Get("ctrlBattleList_Item2"), _Roomdata._OpenNN);
            }
            
            // A boss at exactly 0 HP shows the win sprite on the room row.
            if(_Roomdata.BossHP == 0){
                sprBattleResultText.gameObject.SetActive(true);
                sprBattleResultText.spriteName = "Msg_BattleWin";
            }else{
                sprBattleResultText.gameObject.SetActive(false);
            }
            
            UISprite sprIcon = btnMsg.GetComponent<UISprite>();
            UIButtonManaged uiBtn = btnMsg.GetComponent<UIButtonManaged>();
            if(sprIcon != null && uiBtn != null){
                // Same live-room test as LateUpdate. Social raids get the Button_Item sprite and
                // other raid types Button_soul. Ended rooms get the complete icon and cannot be
                // entered.
                if((_Roomdata.RaidEnd - DB_Result.I.ServerTime).TotalSeconds > 0 && 0 < _Roomdata.BossHP)
                {
                    uiBtn.normalSprite = (Roomdata.RaidType == Table.Enumerations.RaidType.Social) ?"Button_Item":"Button_soul";
                    isEnter = true;
                }
                else
                {
                    uiBtn.normalSprite = "Icon_BTComplete";
                    isEnter = false;
                }
            }
            
            // The player count is shown against a fixed 31.
            inputCount.text = string.Format("{0}/31",_Roomdata.PlayerCount);
            btnMsg.SetActive(true);
        }

        RaidResultData Resultdata = data as RaidResultData;
        if(Resultdata != null){

            // Clearing the room makes LateUpdate show elapsed time and keeps the entry dialogs
            // from reading a room this row no longer shows.
            _Roomdata = null;
            
            var nameInfo = CT_RaidBossInfos.I[Resultdata.BossID];
            if (nameInfo != null)
            {
                var cardInfo = CT_CardInfos.I[nameInfo.CardID];
                if (cardInfo != null)
                {
                    inputName.text = nameInfo.BossName;
                    
                    yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail));
                    Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.IconThumbnail);
                    if (mat != null)
                    {
                        inputThumbnail.material = mat;
                        inputThumbnail.mainTexture = mat.mainTexture;
                    }
                }
                
                // Level and HP text use the result's own boss level, so the max HP matches the
                // level the raid was fought at.
                var statusInfo = CT_EnemyStatInfos.I.GetData(nameInfo.RaidBossID, Resultdata.BossLV);
                inputLV.text = string.Format("Lv. {0}", Resultdata.BossLV);
                inputHP.text = string.Format("{0:N0}/{1:N0}", Resultdata.BossHP, statusInfo.HP.Value);

                UIProgressBar hpProgressBar = inputProgressHP.GetComponent<UIProgressBar>();
                if (hpProgressBar != null)
                {
                    hpProgressBar.value = (float)Resultdata.BossHP / statusInfo.HP;
                }
            }
            
            // The owner's name is resolved in this order: the local account, then the friend list,
            // then a fixed text for social raids, then a user lookup.
            if (Resultdata.OwnerGID == DB_Account.I.MID)
            {
                inputMaker.text = string.Format(Localization.Get("ctrlBattleList_Item2"), DB_User.O.NickName);
            }
            else if (DB_Friend.I.GetFriendCommonData().ContainsKey(Resultdata.OwnerGID))
            {
                inputMaker.text = string.Format(Localization.Get("ctrlBattleList_Item2"), DB_Friend.I.GetFriendCommonData()[Resultdata.OwnerGID].FriendNickName);
            }
            else if( Resultdata.RaidType == Table.Enumerations.RaidType.Social )
            {
                inputMaker.text = string.Format(Localization.Get("ctrlBattleList_RaidItem0"), Localization.Get("ctrlBattleList_RaidItem1"));
            }
            else
            {
                // If the owner is not cached, the user is requested and the coroutine yields each
                // frame until the success callback clears the flag. Only then is DB_User read.
                if (!DB_User.I.ContainsKey(Resultdata.OwnerGID))
                {
                    bool wait = true;
                    RM.GetUser(Resultdata.OwnerGID, null).RequestSuccess(
                             rm => { wait = false; }, true);
                    while (wait)
                        yield return null;
                }
            
                DB_User.Row user = DB_User.I[Resultdata.OwnerGID];
                if (user != null)
                {
                    inputMaker.text = string.Format(Localization.Get("ctrlBattleList_Item2"), user.NickName);
                }
                else
                {
                    // If the user still is not found after the request, the same fixed owner text
                    // as for social raids is shown.
                    inputMaker.text = string.Format(Localization.Get("ctrlBattleList_RaidItem0"), 
                                                    Localization.Get("ctrlBattleList_RaidItem1"));
                }
            }
            
            
            // A boss still alive hides both the win sprite and the button. A defeated boss shows
            // the win sprite and a Button_Result button that opens the detailed result.
            if (0<Resultdata.BossHP)
            {
                sprBattleResultText.gameObject.SetActive(false);
                btnMsg.SetActive(false);
            }
            else
            {
                sprBattleResultText.gameObject.SetActive(true);
                sprBattleResultText.spriteName = "Msg_BattleWin";
                btnMsg.SetActive(true);
                
                UISprite sprIcon = btnMsg.GetComponent<UISprite>();
                UIButtonManaged uiBtn = btnMsg.GetComponent<UIButtonManaged>();
                if(sprIcon != null && uiBtn != null){
                    uiBtn.normalSprite = "Button_Result";
                }
            }
            
            // Result rows never start the entry flow, so a tap always goes to expand or collapse.
            isEnter = false;
            inputCount.text = string.Format("{0}/31",Resultdata.MemberCount);
        }

        // Runs for every data type, so the expanded panel is shown or hidden after the labels are
        // filled.
        yield return StartCoroutine(SetExtend());    
    }
    #endregion
    //--------------------------------------------------------------------------
    #region SET_FUNCTION
    public void SetExtendCallBack(Func<RaidResultData, IEnumerator> callBack)
    {
        // Used by RequestResultRaidMembers for non-social results, which have no parent ItemExtend
        // path.
        _extendCallBack = callBack;
    }

    public void SetCollapseCallBack(Action callBack)
    {
        // Called from MsgClickResult after the parent collapse starts.
        _collapseCallBack = callBack;
    }
    
    public IEnumerator SetExtend()
    {
        // The expanded branch reads _data as a RaidResultData, so only result rows are meant to be
        // expanded.
        if ( _extend )
        {
            var raidResult = _data as RaidResultData;
            layerExtend.SetActive(true);
            frameBG.height = 380;
            int MaxCount = 0;
    
            List<RaidResultPlayerData> listResult = DB_ClosedRaid.GetRaidResultMemberInfo(raidResult.ID);

            // Members are sorted by damage, highest first. At most the top three get displayed
            // rank rows and rank rewards.
            var list = listResult.OrderByDescending(mem => mem.Dmg).ToList();
            MaxCount = list.Count <= 3 ? list.Count : 3;
            
            int rank = 1;
            
            // rank counts up for every member, so the local player's rank is their 1-based
            // position. For example, with damages 900, 500 and 300 and the player at 500, the rank
            // is 2.
            foreach (var memberData in list)
            {
                if (memberData.GID == DB_Account.I.MID)
                {
                    input_exMyName.text = memberData.Name;
                    input_exMyDamage.text = string.Format("{0:N0}", memberData.Dmg);
                    input_exMyRank.text = string.Format(Localization.Get("ctrlBattleList_RaidItem9"), rank);
                }
                rank++;
            }
            
            isEnter = false;
            
            // Rows from an earlier call are destroyed first, so calling SetExtend again does not
            // stack duplicate rank rows.
            if (InstList.Count != 0){
                for (int i = 0; i < InstList.Count; i++) {
                    DestroyImmediate(InstList[i], true);
                }
                InstList.Clear();
            }
            
            int count = 0;
            List<RewordInfo> myRewardList = new List<RewordInfo>();
            List<List<RewordInfo>> allMemberRewardList = new List<List<RewordInfo>>();
            long myID = DB_Account.I.MID;
            // One reward list per displayed rank, index-aligned with the sorted member list.
            for (int i = 0; i < MaxCount; i++)
            {
                allMemberRewardList.Add(new List<RewordInfo>());
            }
            
            
            for (int i = 0; i < MaxCount; i++)
            {
                RewordInfo rankReward = null;
                // Index 0 takes the first reward, 1 the second, and the default case covers index
                // 2 with the third.
                switch (i)
                {
                    case 0:
                        rankReward = new RewordInfo(raidResult.FirstRewardType, raidResult.FirstReward, raidResult.FirstRewardCount);
                        break;
                    case 1:
                        rankReward = new RewordInfo(raidResult.SecondRewardType, raidResult.SecondReward, raidResult.SecondRewardCount);
                        break;
                    default:
                        rankReward = new RewordInfo(raidResult.ThirdRewardType, raidResult.ThirdReward, raidResult.ThirdRewardCount);
                        break;
                }

                // A top-three member with zero damage gets no rank reward. For example, damages
                // 900, 500 and 0 give only the first two their rank rewards.
                if (list[i].Dmg > 0)
                {
                    allMemberRewardList[i].Add(rankReward);
                    if (list[i].GID == myID)
                    {
                        myRewardList.Add(rankReward);
                    }
                }
            }
            
            RewordInfo openReward = new RewordInfo(raidResult.OpenRewardType, raidResult.OpenReward, raidResult.OpenRewardCount);
            // An id of 0 means no reward here and in the clear and finish checks below. The
            // owner's open reward appears in a rank list only if the owner ranks in the top
            // MaxCount. It is added to the player's own list whenever the player is the owner.
            if (openReward.id != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].GID == raidResult.OwnerGID)
                    {
                        if (i < MaxCount)
                        {
                            allMemberRewardList[i].Add(openReward);
                        }

                        if (myID == raidResult.OwnerGID)
                        {
                            myRewardList.Add(openReward);
                        }
                    }
                }
            }

            // Clear rewards appear in displayed rank lists only for the top ranks, but they are
            // added to the player's own list at any rank.
            for (int i = 0; i < list.Count; i++)
            {
                RewordInfo clearReward = new RewordInfo(list[i].ClearRewardType, list[i].ClearReward, list[i].ClearRewardCount);
                if (clearReward.id != 0)
                {
                    if (i < MaxCount)
                    {
                        allMemberRewardList[i].Add(clearReward);
                    }
                    
                    if (list[i].GID == myID)
                    {
                        myRewardList.Add(clearReward);
                    }
                }
            }

            for (int i = 0; i < list.Count; i++)
            {
                RewordInfo clearReward2 = new RewordInfo(list[i].ClearRewardType2, list[i].ClearReward2, list[i].ClearRewardCount2);
                if (clearReward2.id != 0)
                {
                    if (i < MaxCount)
                    {
                        allMemberRewardList[i].Add(clearReward2);
                    }
                    
                    if (list[i].GID == myID)
                    {
                        myRewardList.Add(clearReward2);
                    }
                }
            }

            // The finisher panel exists only for social raids. The finisher's name is written only
            // when the finish reward id is nonzero, but the reward icon is loaded either way.
            if (raidResult.RaidType == Table.Enumerations.RaidType.Social)
            {
                goFinal.SetActive(true);
                RewordInfo finishReward = new RewordInfo(raidResult.FinishRewardType, raidResult.FinishReward, raidResult.FinishRewardCount);
                if (finishReward.id != 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].GID == raidResult.FinisherGID)
                        {
                            input_exFinalName.text = list[i].Name;
                        }
                    }
                }

                yield return StartCoroutine(LoadRewardIcon(raidResult.FinishRewardType, raidResult.FinishReward));
                SetUITextureInRewardThumbnail(exFinalReward, raidResult.FinishRewardType, raidResult.FinishReward, exFinalRewardCount, raidResult.FinishRewardCount);
            }
            else
            {
                goFinal.SetActive(false);
            }
            
            // j stops row creation at MaxCount. count gives each rank row its 0-based position.
            int j = 0;
            
            foreach (var member in list)
            {
                if(j >= MaxCount) break; 
                
                    GameObject obj = NGUITools.AddChild(rootRaidRank, prefRaidRank);
                    InstList.Add(obj);
                    
                    ctrlBattleList_RaidRank raidRank = obj.GetComponentInChildren<ctrlBattleList_RaidRank>();
                    if (raidRank != null)
                    {
                        // Rank rows fill themselves in their own coroutines, which are not
                        // awaited, so their icons may appear after this method continues.
                        StartCoroutine(raidRank.SetBattleListRaidRank(member, count++, allMemberRewardList[j]));
                    }
                    j++;
            }
            
            UIGrid grid = rootRaidRank.GetComponent<UIGrid>();
            // The grid is repositioned after all children are added, so the new rows are laid out
            // together.
            grid.Reposition();

            int myIndex = 0;
            // All three personal reward slots are cleared first, so unused slots stay blank when
            // the player has fewer rewards.
            for(int i=0; i<3; i++){
                exMyReward[i].material = null;
                exMyReward[i].mainTexture = null;
                exMyRewardCount[i].text = string.Empty;
            }
            
            // Each icon is loaded right before use. myIndex advances only when a material is
            // found, so a reward without an icon does not take a slot. For example, with four
            // rewards and the second missing an icon, the slots get the 1st, 3rd and 4th. Anything
            // after the third shown reward is dropped.
            foreach (var rInfo in myRewardList)
            {
                yield return StartCoroutine(LoadRewardIcon(rInfo.type, rInfo.id));
                if (SetUITextureInRewardThumbnail(exMyReward[myIndex], rInfo.type, rInfo.id, exMyRewardCount[myIndex], rInfo.count))
                {
                    if (++myIndex >= 3)
                        break;
                }
            }
        }
        else
        {
            // The collapsed row uses height 80, against 380 when expanded.
            layerExtend.SetActive(false);
            frameBG.height = 80;
        }
    }
    
    /// <summary>
    /// Card rewards load from the card bundle and item-like rewards from the item bundle. Other
    /// reward types load nothing. This must run before GetMaterialForRewardIcon reads the asset.
    /// </summary>
    private IEnumerator LoadRewardIcon(Table.Enumerations.RewardType _rewardType, int _rewardID){
        switch (_rewardType)
        {
            case Table.Enumerations.RewardType.Card:
                CT_CardInfos.Row cardinfo = CT_CardInfos.I[_rewardID];
                if (cardinfo != null)
                {
                    yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardinfo.IconThumbnail));    
                }
                break;
            case Table.Enumerations.RewardType.Cash:
            case Table.Enumerations.RewardType.Karma:
            case Table.Enumerations.RewardType.Fame:
            case Table.Enumerations.RewardType.Exp:
            case Table.Enumerations.RewardType.Item:
            case Table.Enumerations.RewardType.CollectCoin:
                CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[_rewardID];
                if (itemInfo != null)
                {
                    yield return StartCoroutine(LoadBundle(ePathT.Item, itemInfo.Normal));        
                }
                break;
        }
    }

    /// <summary>
    /// Mirrors LoadRewardIcon's lookups. It returns null for unhandled types or missing rows, which
    /// callers treat as no icon.
    /// </summary>
    private Material GetMaterialForRewardIcon(Table.Enumerations.RewardType _rewardType, int _rewardID)
    {
        switch (_rewardType)
        {
            case Table.Enumerations.RewardType.Card:
            {
                CT_CardInfos.Row cardinfo = CT_CardInfos.I[_rewardID];
                if (cardinfo != null)
                {
                    return GetBundleAsset<Material>(ePathT.CardPng, cardinfo.IconThumbnail);
                }
            }
                break;
            case Table.Enumerations.RewardType.Cash:
            case Table.Enumerations.RewardType.Karma:
            case Table.Enumerations.RewardType.Fame:
            case Table.Enumerations.RewardType.Exp:
            case Table.Enumerations.RewardType.Item:
            case Table.Enumerations.RewardType.CollectCoin:
            {
                CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[_rewardID];
                if (itemInfo != null)
                {
                    return GetBundleAsset<Material>(ePathT.Item, itemInfo.Normal);
                }
            }
                break;
        }

        return null;
    }
    
    /// <summary>
    /// Returns true only when a material was applied. The count label is written only for a
    /// non-null label and a nonzero count, so a zero count leaves the label as it was.
    /// </summary>
    private bool SetUITextureInRewardThumbnail(UITexture _texture, Table.Enumerations.RewardType _rewardType, int _rewardID, UILabel _Label, int _rewardCount)
    {
        var mat = GetMaterialForRewardIcon(_rewardType, _rewardID);
        if (mat != null)
        {
            _texture.material = mat;
            _texture.mainTexture = mat.mainTexture;
            if (_Label != null && _rewardCount != 0)
            {
                _Label.text = string.Format("x{0}", _rewardCount);
            }
            return true;
        }

        return false;
    }
    #endregion
    //--------------------------------------------------------------------------
    #region CONTROLL_FUNCTION
    public void MsgClickResult()
    {
        // Rows that cannot be entered toggle the expanded result. Enterable rooms go to the entry
        // flow.
        if(isEnter == false){
            sslProcess.I.Sound.Play_Sound(208);
            if (_extend)
            {
                if (_parent != null)
                {
                    StartCoroutine(_parent.ItemCollapse(false));
                }

                if (_collapseCallBack != null)
                {
                    _collapseCallBack();
                }
            }
            else
            {
                // A collapsed result row first requests the closed raid's members. The response
                // then triggers the expand.
                RaidResultData raidResultData = _data as RaidResultData;
                if (raidResultData != null)
                {
                    RequestResultRaidMembers(raidResultData);
                }
            }
        }
        else{
            sslProcess.I.Sound.Play_Sound(111);
            // Outpost raids use the soul stone dialog, the player's own room uses the item dialog,
            // and any other room first checks membership with the server.
            if(_Roomdata.RaidType == Table.Enumerations.RaidType.Outpost){
                StartCoroutine(OpenOutpostDialog());
            }
            else if (_Roomdata.RaidGID == DB_Account.I.MID)
            {
                StartCoroutine(OpenEnterDialog());
            }
            else
            {
                var SocialRaidType = DB_RaidInfo.I.GetActiveEvent<DB_RaidInfo.Row>();
                // After the member info arrives, an existing member enters through the item dialog
                // and a non-member through the join dialog. If the room is gone, the list is
                // refreshed instead.
                RM.GetOpenedRaidMemberInfo("social", SocialRaidType.Idx,_Roomdata.RaidIDX	).RequestSuccess(
                    rm =>
                    {
                        if (DB_OpenedSocialRaid.I[_Roomdata.RaidIDX] != null)
                        {
                            if (DB_OpenedSocialRaid.I[_Roomdata.RaidIDX].Members.ContainsKey(DB_Account.I.MID))
                            {
                                StartCoroutine(OpenEnterDialog());
                            }
                            else
                            {
                                StartCoroutine(OpenNotUseItemEnterDialog());
                            }
                        }
                        else
                        {
                            if (_parent != null)
                                _parent.RefreshRaid();
                        }
                    }, true);
            }
        }    
    }

    IEnumerator OpenOutpostDialog()
    {
        // The outpost dialog names the item row 1130001 and shows the soul stone count. With no
        // soul stones, only a notice is shown and input is re-enabled.
        string dungeonType = Localization.Get("ctrlBattleList_RaidItem01");
        var item = CT_ItemInfos.I[1130001L];
        string postposition = Localization.Get("ctrlBattleList_RaidItem03");

        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        if(DB_Character.O.SoulStone.Value > 0){
            yield return StartCoroutine(agent.ConfirmDialog(
                string.Format(Localization.Get("ctrlBattleList_RaidItem04"), dungeonType, item.Name, postposition, DB_Character.O.SoulStone.Value),
                Localization.Get("common0"), Localization.Get("common1"),
                NetSend_ItemUse, sslProcess.I.GetInput.SetClickAllowAll, item.Name, eNpcPopupT.NpcPopup_Miyu));
        }
        else
        {
            yield return StartCoroutine(agent.NoticeDialog(
                item.Name + postposition + Localization.Get("PE0993"), Localization.Get("PE0451"),
                sslProcess.I.GetInput.SetClickAllowAll, null, eNpcPopupT.NpcPopup_Tina));
        }
    }

    IEnumerator OpenEnterDialog()
    {
        string dungeonType = (_Roomdata.RaidType != Table.Enumerations.RaidType.Social) ?
                                Localization.Get("ctrlBattleList_RaidItem01") :
                                Localization.Get("PE0107");
        var item = CT_ItemInfos.I[enterItemId];
        // The text particle is chosen by the item's ItemlID, split at 10000.
        string postposition = (item.ItemlID > 10000) ? Localization.Get("ctrlBattleList_RaidItem02") : Localization.Get("ctrlBattleList_RaidItem03");
        
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        // If the item is owned, a confirm dialog shows its count and Yes calls NetSend_ItemUse.
        // Otherwise a notice offers the shop through OpenShopPopup.
        if(RO_Item.GetItemFromID(enterItemId) != null)
        {
            yield return StartCoroutine(agent.ConfirmDialog(
            string.Format(Localization.Get("ctrlBattleList_RaidItem04"), dungeonType, item.Name, postposition, RO_Item.GetItemFromID(enterItemId).GetItemData().ItemCount),
            Localization.Get("common0"), Localization.Get("common1"),
            NetSend_ItemUse, sslProcess.I.GetInput.SetClickAllowAll, item.Name, eNpcPopupT.NpcPopup_Miyu));
        }
        else
        {
            yield return StartCoroutine(agent.NoticeDialog(
            item.Name + postposition + Localization.Get("ctrlBattleList_RaidItem05"), Localization.Get("PE0451"),
            OpenShopPopup, null, eNpcPopupT.NpcPopup_Tina));
        }

        yield return null;    
    }

    IEnumerator OpenNotUseItemEnterDialog()
    {
        string dungeonType = (_Roomdata.RaidType != Table.Enumerations.RaidType.Social) ?
                                Localization.Get("ctrlBattleList_RaidItem01") :
                                Localization.Get("PE0107");
        var item = CT_ItemInfos.I[enterItemId];
        string postposition = (item.ItemlID > 10000) ? Localization.Get("ctrlBattleList_RaidItem02") : Localization.Get("ctrlBattleList_RaidItem03");

        // Join confirm for rooms the player is not yet in. Yes calls NetSend_RaidJoin, which skips
        // the item check.
        string msg = string.Format(Localization.Get("ctrlBattleList_RaidItem06"), dungeonType, item.Name, postposition);
                
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
            msg,
            Localization.Get("common0"), Localization.Get("common1"),
            NetSend_RaidJoin, sslProcess.I.GetInput.SetClickAllowAll, item.Name, eNpcPopupT.NpcPopup_Miyu));
        yield return null;        
    }
    

    void RequestRaidMemebers(RaidRoomData room)
    {
        // If the raid table row or its attribute is missing, an error notice is shown and input is
        // re-enabled without contacting the server.
        var raidInfo = DB_RaidInfo.I[room.RaidID];

        if (raidInfo == null || raidInfo.Attribute == null)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("unitDMessageSocialKey1"), Localization.Get("common0"), null, Localization.Get("common8"), eNpcPopupT.NpcPopup_Kami));
            sslProcess.I.GetInput.SetClickAllowAll();
            return;
        }
            
        var season = DB_CardMultiple.GetSeasonCards("season");
        var cardList = RO_Deck.GetMixCardList(season.Attribute.Cards);             // 시즌카드 리스트
        // The battle lock shown here is removed by InRaid on failure. On success it stays up
        // through the layout change.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle));
        InRaid(raidInfo.RaidType, room.RaidIDX, cardList.ToArray());
    }

    /// <summary>
    /// First requests the raid server, then builds the InRaid request. A null request or a nonzero
    /// result code refreshes the list and unlocks. Success stores the raid row for the battle and
    /// switches to the encounter layout.
    /// </summary>
    void InRaid(string raidType, long raidId, int[] mixCardArr)
    {
        // 레이드 입장
        RM.GetRaidServer().RequestSuccess(rm1 =>
        {
            var method = RM.InRaid(raidType, raidId, mixCardArr);
            if(method != null)
            {
                method.Request(raid =>
                {

                    if (raid.Method.ResultCode != 0)
                    {
                        if (_parent != null)
                            _parent.RefreshRaid();
                            
                        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Battle);
                        return;
                    }

                    // The raid row selected by DB_Raid.InRaidIdx is passed to RaidStaticData
                    // before the layout change, so the next layout can read it.
                    var ret = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];
                    SSL.Battle.RaidStaticData.SetRaidDate(ret);

                    sslProcess.I.Layer.Change(eLayOutInst.SocialRaidEncounter);
                });
            }
            else
            {
                if (_parent != null)
                    _parent.RefreshRaid();

                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Battle);
            }
                
        });
    }


    private void RefreshBattleList()
    {
        // Expects the current layout to be a layoutBattleList, then refreshes it and re-enables
        // input.
        layoutBattleList layout = sslProcess.I.Layer.CurrentLayoutUnit as layoutBattleList;
        layout.Refresh();
        sslProcess.I.GetInput.SetClickAllowAll();
    }
    
    // 기본 던전 입장
    public void NetSend_ItemUse()
    {
        var item = CT_ItemInfos.I[enterItemId];
        // Outpost raids skip both item checks and go straight to the raid request.
        if(_Roomdata.RaidType != Table.Enumerations.RaidType.Outpost && item == null)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("unitDInventoryPopup10"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("PE0451"), eNpcPopupT.NpcPopup_Mei));
            return;
        }
        
        // A missing or zero-count entry item shows a notice whose button opens the shop instead of
        // entering.
        if(_Roomdata.RaidType != Table.Enumerations.RaidType.Outpost &&
           (RO_Item.GetItemFromID(enterItemId) == null || 0 >= RO_Item.GetItemFromID(enterItemId).GetItemData().ItemCount)){
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("ctrlBattleList_RaidItem5"), Localization.Get("common0"), OpenShopPopup, Localization.Get("PE0451"), eNpcPopupT.NpcPopup_Mei));
            return;
        }
        
        RequestRaidMemebers(_Roomdata);
    }
    
    private void OpenShopPopup()
    {
        StartCoroutine(OpenShop());
    }
    
    private IEnumerator OpenShop()
    {
        // Every exit path below removes the network lock and re-enables input, whether the shop
        // opened or not.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network));
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ShopPopup));
        Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        // An empty id means no dialog was registered, so the method stops after unlocking.
        if (Guid.Empty == shopPopupID)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }
        unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
        if (null == shopPopup)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }
        // Social raid items are moved to the top before the popup is shown.
        yield return StartCoroutine(shopPopup.SetItemToTop(Table.Enumerations.ShopType.SocialRaid));

        shopPopup.DialogEnable();
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
        sslProcess.I.GetInput.SetClickAllowAll();
    }
    

    // 소셜레이드 입장
    public void NetSend_RaidJoin()
    {

        // Join path: no item checks before requesting raid entry.
        RequestRaidMemebers(_Roomdata);
    }

    private void RequestResultRaidMembers(RaidResultData raidInfo)
    {
        var RaidInfo = DB_RaidInfo.I[raidInfo.RaidID];
        
        // The request uses the raid type string from the raid table, plus the result's event index
        // and id.
        RM.GetClosedRaidMemberInfo(RaidInfo.RaidType, raidInfo.EventIDX, raidInfo.ID).RequestSuccess(rm =>
        {
            // Social results expand through the parent and other results through _extendCallBack.
            // Either step is skipped when its target is null.
            if (raidInfo.RaidType == Table.Enumerations.RaidType.Social)
            {
                var row = DB_ClosedSocialRaid.I[raidInfo.ID];
                var data = row.GetRaidResultData();
                if (_parent != null)
                {
                    StartCoroutine(_parent.ItemExtend(data));
                }
            }
            else
            {
                var row = DB_ClosedOutpostRaid.I[raidInfo.ID];
                var data = row.GetRaidResultData();
                if (_extendCallBack != null)
                {
                    StartCoroutine(_extendCallBack(data));
                }
            }
            
        });
        // Input is re-enabled right after the request is sent, not when the response arrives.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }
    #endregion
    //--------------------------------------------------------------------------
    #region PRIVATE_VARIABLE
    [SerializeField] UITexture[]       exMyReward = new UITexture[3];
    /// <summary>
    /// Shown only while the row is expanded.
    /// </summary>
    [SerializeField] GameObject        layerExtend;
    [SerializeField] UILabel           input_exMyRank;
    [SerializeField] UILabel           input_exMyName;
    [SerializeField] UILabel           input_exMyDamage;
    /// <summary>
    /// Indexed 0 to 2 alongside exMyReward; SetExtend writes count text for the player's rewards.
    /// </summary>
    [SerializeField] UILabel[]         exMyRewardCount;

    [SerializeField] UILabel           input_exFinalName;
    [SerializeField] UITexture          exFinalReward;
    [SerializeField] UILabel          exFinalRewardCount;

    /// <summary>
    /// Rank rows created by SetExtend, destroyed on rebuild and in Release.
    /// </summary>
    List<GameObject>                    InstList = new List<GameObject>();
    
    [SerializeField]
    GameObject rootRaidRank;

    /// <summary>
    /// Prefab cloned under rootRaidRank for each displayed rank.
    /// </summary>
    [SerializeField]
    GameObject prefRaidRank;

    Func<RaidResultData, IEnumerator> _extendCallBack = null;
    Action _collapseCallBack = null;
    #endregion

    /// <summary>
    /// Holds a reward's type, id and count. SetExtend treats an id of 0 as no reward.
    /// </summary>
    public class RewordInfo
    {
        public Table.Enumerations.RewardType type;
        public int id;
        public int count;

        public RewordInfo(Table.Enumerations.RewardType _type, int _id, int _count)
        {
            type = _type;
            id = _id;
            count = _count;
        }
    }
}
