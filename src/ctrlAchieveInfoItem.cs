/*
 * Fills one achievement row with its completion or shortcut state, a progress bar and count, and a
 * reward icon, then turns a shortcut click into a screen change. Init must run first, because it
 * stores the data that MsgClickShortcut reads. When the reward ID is zero, Init waits for an
 * event-info reply before looking up rewards. Each reward is drawn by SetItem or SetCard, which
 * load an asset bundle. InDungeon picks a dungeon and switches layers only after the server
 * answers.
 */
using UnityEngine;
using Dorvaria.Japan;
using static Table.Enumerations;
using System.Collections;
using System.Collections.Generic;

public class ctrlAchieveInfoItem : sslControlUnit
{
    public UILabel _lblTitle;
    public UIProgressBar _pbCount;
    public UILabel _lblCount;
    public UISprite _sprReward;
    public UITexture _texReward;
    public UILabel _lblRewardCnt;

    public GameObject _goComplete;
    public GameObject _goShortcuts;

    /// <summary>
    /// Set by Init and read by MsgClickShortcut, so it stays null until Init has run.
    /// </summary>
    AchievementManager.Data _dataInfo;

    public IEnumerator Init(AchievementManager.Data data)
    {
        _dataInfo = data;

        // A completed achievement gets no shortcut; every other state shows one.
        if(_dataInfo.State == AchievementManager.STATE.Complete)
        {
            _goComplete.SetActive(true);
            _goShortcuts.SetActive(false);
        }
        else
        {
            _goComplete.SetActive(false);
            _goShortcuts.SetActive(true);

            // For this field type the shortcut stays visible but its button is disabled.
            if (data.Info.AchievementFieldType == AchievementFieldType.ElixirCount)
            {
                //엘릭서 재료 획득만 미구현
                _goShortcuts.GetComponent<UIButtonManaged>().isEnabled = false;
            }
        }

        _lblTitle.text = _dataInfo.Info.Name;
        // Both values are cast to float so the division is not integer division; a count of 3
        // against a counter of 10 gives 0.3 on the bar and the label 3/10.
        _pbCount.value = (float)_dataInfo.Count / (float)_dataInfo.Info.Counter;
        _lblCount.text = string.Format("{0}/{1}", _dataInfo.Count, _dataInfo.Info.Counter);

        if (_dataInfo.Info.RewardID == 0)
        {
            // The request callback clears this flag, and the coroutine polls it once per frame
            // below.
            bool Requesting = true;
            // The event ID is the achievement ID with 100000000 removed. The loop ends once a
            // reply arrives, whether or not it succeeded.
            RM.GetEventInfo(_dataInfo.Info.AchievementID - 100000000).Request((rm) => {
                Requesting = false;
            });
            while (Requesting)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // RewardID is read again after any wait, so the lookup uses whatever value the info holds
        // at this point.
        List<CT_RewardInfos.Row> rewardList = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", _dataInfo.Info.RewardID);
        for (int i = 0; i < rewardList.Count; i++)
        {
            // Cash, karma, fame, exp, item and lucky-box rewards are all drawn through the item
            // table keyed by RefID, cards through the card table, and other types are skipped.
            // Each call is awaited, and all calls write to the same widgets, so with several
            // rewards the last one drawn stays visible.
            switch (rewardList[i].RewardType)
            {
                case RewardType.Cash:
                case RewardType.Karma:
                case RewardType.Fame:
                case RewardType.Exp:
                case RewardType.Item:
                case RewardType.LuckyBox:
                    yield return StartCoroutine(SetItem((int)rewardList[i].RefID, (int)rewardList[i].Value));
                    break;

                case RewardType.Card:
                    yield return StartCoroutine(SetCard((int)rewardList[i].RefID, (int)rewardList[i].Value));
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the card's thumbnail material from the card bundle and shows it. If the card row or
    /// the material is missing, nothing is changed.
    /// </summary>
    IEnumerator SetCard(int cardid, int count)
    {
        CT_CardInfos.Row cardinfo = CT_CardInfos.I[cardid];
        if (cardinfo != null)
        {
            //card picture
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true));
            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true);
            if (mat != null)
            {
                _texReward.gameObject.SetActive(true);
                _texReward.material = mat;
                _texReward.mainTexture = mat.mainTexture;

                // A count of zero leaves the label as it was; a count of 5 shows x5.
                if (count != 0)
                {
                    _lblRewardCnt.gameObject.SetActive(true);
                    _lblRewardCnt.text = string.Format("x{0}", count);
                }
            }
        }
    }

    /// <summary>
    /// Works like SetCard but uses the item's sprite atlas and thumbnail sprite name. On a missing
    /// row or atlas it shows nothing and yields one frame.
    /// </summary>
    IEnumerator SetItem(int itemid, int count)
    {
        CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[itemid];
        if (iteminfo != null)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, iteminfo.Atlas, true));
            UIAtlas itemAtals = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, iteminfo.Atlas, true);
            if (itemAtals != null)
            {
                _sprReward.gameObject.SetActive(true);
                _sprReward.atlas = itemAtals;
                _sprReward.spriteName = iteminfo.Thumbnail;
                if (count != 0)
                {
                    _lblRewardCnt.gameObject.SetActive(true);
                    _lblRewardCnt.text = string.Format("x{0}", count);
                }
                yield break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Enters the first dungeon found in the order event, general, daily. The layer changes only
    /// inside the success callback, after the local state has been set.
    /// </summary>
    void InDungeon()
    {
        Dictionary<DungeonType, DungeonData> dungeons = DB_Dungeon.I.GetDungeonData();
        if (dungeons.ContainsKey(DungeonType.Event))
        {
            RM.InEventDungeon(dungeons[DungeonType.Event].DungeonID).RequestSuccess((inDungeon) =>
            {
                // Landmark and dungeon rows are looked up by the IDs from the dungeon data. The
                // flags are reset before the layer switch so the dungeon screen reads them
                // cleared.
                sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[dungeons[DungeonType.Event].LandMarkID];
                sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[dungeons[DungeonType.Event].DungeonID];

                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear = false;
                sslProcess.I.dataLocal.IsOut = false;
                sslProcess.I.dataLocal.IsWinLose = false;
                // Unlike the other two paths, this one sets the event dungeon list as the return
                // target and passes true to Layer.Change.
                sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.EventDungeonList;

                sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, true);
            });
        }
        else if (dungeons.ContainsKey(DungeonType.Dungeon))
        {
            RM.InGeneralDungeon(dungeons[DungeonType.Dungeon].DungeonID).RequestSuccess((inDungeon)=>
            {
                sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[dungeons[DungeonType.Dungeon].LandMarkID];
                sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[dungeons[DungeonType.Dungeon].DungeonID];

                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear = false;
                sslProcess.I.dataLocal.IsOut = false;
                sslProcess.I.dataLocal.IsWinLose = false;
                sslProcess.I.dataLocal.IsReturnStage = false;
                sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

                sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
            });
        }
        else if (dungeons.ContainsKey(DungeonType.DayDungeon))
        {
            RM.InWeekDailyDungeon(dungeons[DungeonType.DayDungeon].DungeonID).RequestSuccess((rm)=>
            {
                // This path sets no landmark, so current_LandMark keeps its earlier value.
                sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[dungeons[DungeonType.DayDungeon].DungeonID];

                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear = false;
                sslProcess.I.dataLocal.IsOut = false;
                sslProcess.I.dataLocal.IsWinLose = false;
                sslProcess.I.dataLocal.IsReturnStage = false;
                sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;

                sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
            });
        }
        else
        {
            //대상 없음
            sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure, false);
        }
    }

    /// <summary>
    /// Routes the shortcut by field type. The elixir and evolution cases do nothing, and any type
    /// not listed also falls through with no action.
    /// </summary>
    public void MsgClickShortcut()
    {
        switch(_dataInfo.Info.AchievementFieldType)
        {
            case AchievementFieldType.ElixirCount:
                break;

            case AchievementFieldType.EnchantCount:
                sslProcess.I.Layer.Change(SSL.eLayOutInst.Enchant, false);
                break;

            case AchievementFieldType.EvolutionCount:
                break;

            case AchievementFieldType.RandBoxCount:
                sslProcess.I.Layer.Change(SSL.eLayOutInst.Gacha, false);
                break;

            case AchievementFieldType.DungeonClearCount:
                //던전 진입 RM
                InDungeon();
                break;

            case AchievementFieldType.ArenaClearCount:
                // The arena layer opens only from the rank request's callback, so the switch waits
                // for that reply.
                RM.GetArenaMyRank().Request((rm)=>
                {
                    sslProcess.I.Layer.Change(SSL.eLayOutInst.Arena, false);
                });
                break;
        }
    }
}
