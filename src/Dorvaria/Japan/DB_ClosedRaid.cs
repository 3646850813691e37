/*
 * Keeps the player's closed raid rows, loaded for the account's MID, and drops rows older than a
 * week. It also turns rows into the result objects that a raid-result display consumes. Each Row
 * flattens its Rewards into one RaidResultData, placing each reward in a slot by its type. It also
 * builds one RaidResultPlayerData per member, with that member's partner rewards attached. Static
 * helpers find a closed row either by index, checking the social table before the outpost one, or
 * through the raid held in RaidStaticData, and then pass it to those Row methods.
 */
using UnityEngine;

using LitJson;
using System.Collections.Generic;
using Mosframe;
using System;

using Table;

namespace Dorvaria.Japan
{
    public class DB_ClosedRaid : DB_Raid
    {
        // 1주일 (7*24*60*60초)
        public const int RETENTION_PERIOD = 604800;

        /// <summary>
        /// A closed raid row: the base raid data plus the rewards that were granted when the raid
        /// ended.
        /// </summary>
        [Serializable]
        public class Row : DB_Raid.Row
        {
            /// <summary>
            /// Read by both result builders below, which select entries by RewardType and, for
            /// per-member rewards, by the reward's MID.
            /// </summary>
            public xIndexDictionary<long, RO_RaidReward> Rewards = new xIndexDictionary<long, RO_RaidReward>();

            /// <summary>
            /// Owner defaults to RoomMID and is replaced by the Opener reward's MID when one
            /// exists. FinisherGID stays 0 unless a Closer reward is present. If two rewards share
            /// a type, the one iterated last overwrites the earlier one.
            /// </summary>
            public RaidResultData GetRaidResultData()
            {
                RaidResultData kResult = new RaidResultData();

                kResult.EventIDX = EventIdx;
                kResult.ID = Idx;
                kResult.BossID = Attribute.EnemyID;
                kResult.BossLV = Attribute.EnemyLevel;
                // RaidID is filled from EventIdx, the same value as EventIDX.
                kResult.RaidID = EventIdx;
                kResult.RaidType = GetRaidType();
                kResult.HouseID = Attribute.OwnerHouseID;
                kResult.FinisherGID = 0;
                // Start and end come from the row's creation and last-modified times, so ordering
                // results by EndTime orders them by last change.
                kResult.StartTime = base.Created;
                kResult.EndTime = base.Modified;
                kResult.OwnerGID = RoomMID;
                kResult.TWeight = Attribute.TWeight;
                kResult.MWeight = Attribute.MWeight;
                kResult.DWeight = Attribute.DWeight;

                foreach(var iter in Rewards)
                {
                    RO_RaidReward kReward = iter.Value;

                    // Partner rewards are skipped here because they belong to single members and
                    // are attached in GetRaidResultPlayerData. Partner2, or any type not listed,
                    // matches no case and is ignored.
                    switch (kReward.RewardType.Value)
                    {
                        case RO_RaidReward.REWARD_TYPE.No1:
                            kResult.FirstReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kResult.FirstRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kResult.FirstRewardCount = kReward.Count;
                            break;
                        case RO_RaidReward.REWARD_TYPE.No2:
                            kResult.SecondReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kResult.SecondRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kResult.SecondRewardCount = kReward.Count;
                            break;
                        case RO_RaidReward.REWARD_TYPE.No3:
                            kResult.ThirdReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kResult.ThirdRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kResult.ThirdRewardCount = kReward.Count;
                            break;
                        case RO_RaidReward.REWARD_TYPE.Opener:
                            kResult.OpenReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kResult.OpenRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kResult.OpenRewardCount = kReward.Count;
                            kResult.OwnerGID = kReward.MID;
                            break;
                        case RO_RaidReward.REWARD_TYPE.Closer:
                            kResult.FinishReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kResult.FinishRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kResult.FinishRewardCount = kReward.Count;
                            kResult.FinisherGID = kReward.MID;
                            break;
                        case RO_RaidReward.REWARD_TYPE.Partner:
                            break;
                    }
                }

                kResult.BossHP = Attribute.EnemyCurHP;
                kResult.MemberCount = Attribute.MemberCur;

                return kResult;
            }

            /// <summary>
            /// Creates one entry per member, and ID and GID both hold the member's MID. That GID is
            /// what partner rewards are matched against. Each member scans the whole Rewards
            /// collection, so the cost is members times rewards. A member with no matching reward
            /// keeps default clear-reward fields.
            /// </summary>
            public List<RaidResultPlayerData> GetRaidResultPlayerData()
            {
                List<RaidResultPlayerData> kResults = new List<RaidResultPlayerData>();

                foreach(var iter in Members)
                {
                    RO_RaidMember kMember = iter.Value;

                    RaidResultPlayerData kPlayerData = new RaidResultPlayerData();

                    kPlayerData.ID = kMember.MID;
                    kPlayerData.GID = kMember.MID;
                    kPlayerData.Name = kMember.Attribute.Name;
                    kPlayerData.Portrait = kMember.Attribute.Portrait;
                    kPlayerData.Dmg = kMember.Damage;
                    kPlayerData.DmgRate = kMember.Attribute.DamageRate;
                    // The raw HolyID value is cast straight to the table enum, with no range
                    // check.
                    kPlayerData.HolyID = (Table.Enumerations.HolyID)kMember.Attribute.HolyID.Value;
                    kPlayerData.AttackCount = kMember.Attribute.AttackCount;
                    kPlayerData.GoalDmg = kMember.Attribute.GoalDmg;

                    foreach(var iterReward in Rewards)
                    {
                        RO_RaidReward kReward = iterReward.Value;

                        // A Partner reward fills the first clear-reward slot and a Partner2 reward
                        // fills the second. If a member has several rewards of one kind, the last
                        // one iterated wins.
                        if(kReward.RewardType.Value == RO_RaidReward.REWARD_TYPE.Partner && kReward.MID == kPlayerData.GID)
                        {
                            kPlayerData.ClearReward = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kPlayerData.ClearRewardType = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kPlayerData.ClearRewardCount = kReward.Count;
                        }

                        if(kReward.RewardType.Value == RO_RaidReward.REWARD_TYPE.Partner2 && kReward.MID == kPlayerData.GID)
                        {
                            kPlayerData.ClearReward2 = DB_Data.GetDataID(kReward.Type, kReward.Name);
                            kPlayerData.ClearRewardType2 = DB_Data.GetRewardType(kReward.Type, kReward.Name);
                            kPlayerData.ClearRewardCount2 = kReward.Count;
                        }
                    }

                    kResults.Add(kPlayerData);
                }

                return kResults;
            }
        }

        /// <summary>
        /// Raises LastUpdateTime to the newest Created time among the loaded rows; the value is
        /// never lowered. It then removes rows whose Created time is RETENTION_PERIOD seconds or
        /// more before now. Rows with Created equal to DateTime.MinValue are never pruned. Example:
        /// a row created 8 days ago is 691200 seconds old, which is at least 604800, so it is
        /// removed. A row created 6 days ago (518400 seconds) stays.
        /// </summary>
        public void LoadCache()
        {
            this.LoadCache(DB_Account.I.MID);
            int iBeforeCount = this.Count;

            foreach(var iter in this)
            {
                var kData = (DB_ClosedRaid.Row)iter.Value;
                if(kData.Created > this.LastUpdateTime)
                    this.LastUpdateTime = kData.Created;
            }

            int iAfterCount = this.Count;
            var iCurrTime = Mosframe.xTime.Now();
            // Keys are collected first and removed after the loop, so the collection is not
            // changed while it is being enumerated.
            var kRemoveIDs = new List<long>();
            foreach (var iter in this)
            {
                var kRow = (DB_ClosedRaid.Row)iter.Value;
                if (kRow.Created == DateTime.MinValue) {
                    continue;
                }

                if ((iCurrTime - Mosframe.xTime.DateTimeToSeconds(kRow.Created)) >= DB_ClosedRaid.RETENTION_PERIOD) {
                    // 제거 목록에 추가
                    kRemoveIDs.Add(iter.Key);
                }
            }

            // 오래된 데이터 삭제
            foreach (var id in kRemoveIDs) {
                this.Remove(id);
            }

            // Logs the counts recorded earlier and the count left after pruning.
            this.Log(xUnityTag.FontColor(string.Format("Count =============================>{0}=>{1}=>{2} ", iBeforeCount, iAfterCount, this.Count), "#ffffffff"));
        }

        /// <summary>
        /// 종결된 특공대 정보를 난이도 통합해서 돌려준다.
        /// </summary>
        public static DB_ClosedRaid.Row GetClosedRaidRow(long RaidIdx)
        {
            // Looks in the social closed table first and the outpost table second, so the social
            // row wins if both hold the same index. Returns null when neither table has it.
            DB_ClosedRaid.Row kRaidRow = null;

            kRaidRow = DB_ClosedSocialRaid.I[RaidIdx];

            if (kRaidRow != null)
                return kRaidRow;

            kRaidRow = DB_ClosedOutpostRaid.I[RaidIdx];

            if (kRaidRow != null)
                return kRaidRow;


            return null;
        }

        /// <summary>
        /// Applies the same age pruning as the end of LoadCache, but measured from _EndTime instead
        /// of Created. Rows whose _EndTime is DateTime.MinValue are kept.
        /// </summary>
        [System.Obsolete]
        public void RemoveOldRows()
        {
            double cur_time = Mosframe.xTime.Now();
            var removeKeys = new List<long>();
            foreach (var iter in this)
            {
                var kRow = (DB_ClosedRaid.Row)iter.Value;
                if (kRow._EndTime == DateTime.MinValue)
                    continue;

                if ((cur_time - Mosframe.xTime.DateTimeToSeconds(kRow._EndTime)) >= DB_ClosedRaid.RETENTION_PERIOD)
                {
                    removeKeys.Add(iter.Key);
                }
            }

            foreach (var key in removeKeys)
            {
                this.Remove(key);
            }
        }

        /// <summary>
        /// Builds one summary per row keyed by Idx, then rebuilds the dictionary from the entries
        /// sorted by EndTime descending, so the most recently modified raid comes first in that
        /// sequence. If rows share an Idx, only the last one remains.
        /// </summary>
        public Dictionary<long, RaidResultData> GetRaidResultData()
        {
            Dictionary<long, RaidResultData> kResults = new Dictionary<long, RaidResultData>();

            foreach(var iter in this)
            {
                DB_ClosedRaid.Row kRow = (DB_ClosedRaid.Row)iter.Value;
                kResults[kRow.Idx] = kRow.GetRaidResultData();
            }
            return Mosframe.Linq.Enumerable.ToDictionary(Mosframe.Linq.Enumerable.OrderByDescending(kResults, (data) => { return data.Value.EndTime; }), (i => i.Key), (i => i.Value));
        }

        /// <summary>
        /// 제일 최근에 받은 특공대 종료 메세지에서 파싱한 정보를 돌려준다.
        /// </summary>
        public static DB_ClosedRaid.Row GetLatestRaid()
        {
            // The current raid's type picks the table: Social reads the social closed table, and
            // every other type reads the outpost table. Both lookups use the current raid's Idx.
            DB_Raid.Row kRow = SSL.Battle.RaidStaticData.CurRaidData;
            if (kRow.GetRaidType() == global::Table.Enumerations.RaidType.Social)
                return DB_ClosedSocialRaid.I[kRow.Idx];
            else
                return DB_ClosedOutpostRaid.I[kRow.Idx];
        }

        /// <summary>
        /// Returns null while the current raid has no closed row; otherwise returns that row's
        /// summary.
        /// </summary>
        public static RaidResultData GetCurrentRaidResultData()
        {
            DB_ClosedRaid.Row kRow = GetLatestRaid();

            if (kRow == null)
                return null;

            return kRow.GetRaidResultData();
        }

        /// <summary>
        /// Works like GetCurrentRaidResultData, but returns the per-member list.
        /// </summary>
        public static List<RaidResultPlayerData> GetRaidResultPlayerData()
        {
            DB_ClosedRaid.Row kRow = GetLatestRaid();

            if (kRow == null)
                return null;

            return kRow.GetRaidResultPlayerData();
        }

        /// <summary>
        /// Unlike the two methods above, this looks up an explicit index across both closed tables
        /// through GetClosedRaidRow.
        /// </summary>
        public static List<RaidResultPlayerData> GetRaidResultMemberInfo(long idx)
        {
            DB_ClosedRaid.Row kRow = GetClosedRaidRow(idx);

            if (kRow == null)
                return null;

            return kRow.GetRaidResultPlayerData();
        }
    } // DB_ClosedRaid
} // namespace Dorvaria
