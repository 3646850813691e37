/*
 * Builds a battle actor from a friend's detail data. It walks the friend's deck, drops empty or
 * expired cards, sorts each remaining card into a list by its slot, and totals the cost of the
 * non-friend slots. Base stats then come from the player balance record, derived stats come from
 * BattleCalculator, and flat and rate bonuses come from seven buff dictionaries summed into one.
 * Passive skills are set up last, after the cards and stats.
 */
using System.Collections.Generic;
using Table;
using static Table.Enumerations;
using SSL.Battle;
using UnityEngine;
using Dorvaria.Japan;

namespace SSL.Battle
{
    public class DeckActor_Friend : DeckActor
    {
        /// <summary>
        /// All setup happens in the constructor, and the instance is not rebuilt when the data
        /// changes later.
        /// </summary>
        public DeckActor_Friend(FriendDetailData data)
        {
            SetDeck(data);
        }

        private void SetDeck(FriendDetailData data)
        {
            Dictionary<DeckSlotNum, InventoryData> cardList = data.Deck_Friend;

            // A missing deck returns before SetActorStat and SetPassiveSkillList run, so the stats
            // keep their defaults as well as the card lists.
            if (cardList == null)
                return;

            foreach (KeyValuePair<DeckSlotNum, InventoryData> kv in cardList)
            {
                var card = kv.Value as InventoryData;
                if (card == null)
                    continue;

                CT_CardInfos.Row cardR = card.GetCardInfo();

                // A card whose table row marks it as Duration and whose ExpireTime is before the
                // current process time is skipped, so it neither joins a list nor counts toward
                // Cost.
                if (cardR != null && cardR.DurationType == DurationType.Duration && card.ExpireTime < sslProcess.I.CurrTime)
                {
                    continue;
                }

                // The four main slots, the four support slots, the artefact slot and the elemental
                // slot add the card's table cost; for example, a main card of cost 3 plus a
                // support card of cost 2 raise Cost by 5.
                switch (kv.Key)
                {
                    case DeckSlotNum.MainSlot1:
                    case DeckSlotNum.MainSlot2:
                    case DeckSlotNum.MainSlot3:
                    case DeckSlotNum.MainSlot4:
                        SetBattleCard(card, mainCards);
                        Cost += cardR.Cost;
                        break;

                    case DeckSlotNum.SupportSlot1:
                    case DeckSlotNum.SupportSlot2:
                    case DeckSlotNum.SupportSlot3:
                    case DeckSlotNum.SupportSlot4:
                        SetBattleCard(card, supportCards);
                        Cost += cardR.Cost;
                        break;

                    case DeckSlotNum.ArtefactSlot:
                        SetBattleCard(card, artifactCards);
                        Cost += cardR.Cost;
                        break;

                    case DeckSlotNum.ElementalSlot:
                        SetBattleCard(card, elementalCards);
                        Cost += cardR.Cost;
                        break;

                    // Cards lent in the friend slots go into their own lists and add nothing to
                    // Cost, and any slot not named in this switch is ignored.
                    case DeckSlotNum.FriendArtefactSlot:
                        SetBattleCard(card, friendArtifactCards);
                        break;

                    case DeckSlotNum.FriendElementalSlot:
                        SetBattleCard(card, friendElementalCards);
                        break;
                }
            }

            // actor stat

            SetActorStat(data);
            SetPassiveSkillList();
        }

        private void SetActorStat(FriendDetailData data)
        {
            if (data == null)
                return;

            // Without a player balance record, nothing below runs and every stat keeps its prior
            // value.
            PlayerInfos.Record playerR = DB_Balance.GetPlayerInfo();
            if (playerR == null)
                return;

            ActorHolyID = (HolyID)data.HolyID;
            ActorHouseID = (HouseID)data.HouseID;

            // Level is the friend's level capped by the record's MLL; for example, a level of 80
            // with an MLL of 60 gives 60.
            Lv = Mathf.Min(data.Lv, playerR.MLL);
            Dp = playerR.DEF;
            MaxDp = playerR.MaxDEF;
            Cp = playerR.CP;
            Cia = playerR.CIA;
            Res = playerR.RES;
            Dr = 0;
            Eva = playerR.EVA;
            MaxEva = playerR.MaxEVA;
            Sr = playerR.SR;
            // These derived values are computed from this actor, so they must come after Lv and
            // the base stats are assigned; Dr and Pvr are set to zero.
            Eha = BattleCalculator.GetEHA(this);
            Eaa = BattleCalculator.GetEAA(this);
            Pvr = 0;
            Hp = BattleCalculator.GetBattleTotalHp(this);
            Atk = BattleCalculator.GetBattleTotalATK(this);

            // Bonuses are stored in the Add properties, separate from the base values set above.
            CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(data, playerR);
        }


        /// <summary>
        /// Corrects the attr by artifact and friend and trophy and title and charm.
        /// </summary>
        private void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(FriendDetailData data, PlayerInfos.Record playerR)
        {
            // Each source returns a dictionary keyed by BuffType, and AddBuffAttr adds its values
            // into buffDic key by key, so two sources giving ADD_HP of 10 and 5 leave 15.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            AddBuffAttr(GetElementalBuff(), ref buffDic);
            AddBuffAttr(GetTitleBuff(data), ref buffDic);
            AddBuffAttr(GetTrophyBuff(data), ref buffDic);
            AddBuffAttr(GetArtifactBuff(), ref buffDic);
            AddBuffAttr(GetOutpostBuff(), ref buffDic);
            AddBuffAttr(GetFriendElementalBuff(), ref buffDic);
            AddBuffAttr(GetFriendArtifactBuff(), ref buffDic);

            // Each key read here must exist in buffDic, or the indexer throws
            // KeyNotFoundException.
            AddHp = buffDic[BuffType.ADD_HP];
            AddAtk = buffDic[BuffType.ADD_ATK];
            AddDp = buffDic[BuffType.ADD_DP];
            AddCp = buffDic[BuffType.ADD_CP];
            AddCia = buffDic[BuffType.ADD_CIA];
            AddEva = buffDic[BuffType.ADD_EVA];
            AddSr = buffDic[BuffType.ADD_SR];

            AddHpRate = buffDic[BuffType.ADD_HP_RATE];
            AddAtkRate = buffDic[BuffType.ADD_ATK_RATE];
            AddDpRate = buffDic[BuffType.ADD_DP_RATE];
            AddCpRate = buffDic[BuffType.ADD_CP_RATE];
            AddCiaRate = buffDic[BuffType.ADD_CIA_RATE];
            AddEvaRate = buffDic[BuffType.ADD_EVA_RATE];
            AddSrRate = buffDic[BuffType.ADD_SR_RATE];

            AddRes = buffDic[BuffType.ADD_RES];
            AddDr = buffDic[BuffType.ADD_DR];
            AddResRate = buffDic[BuffType.ADD_RES_RATE];
            AddDrRate = buffDic[BuffType.ADD_DR_RATE];
        }

        /// <summary>
        /// Gets the title buff. 手动计算
        /// </summary>
        private Dictionary<BuffType, float> GetTitleBuff(FriendDetailData data)
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            // Titles give HP and ATK both as a rate and as a flat amount, while DEF, CP and EVA
            // are flat only; the Float-named CP and EVA values go into flat keys.
            AddBuffToDic(BuffType.ADD_HP_RATE, data.AddTitleHPFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_ATK_RATE, data.AddTitleATKFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_HP, data.AddTitleHP, ref buffDic);
            AddBuffToDic(BuffType.ADD_ATK, data.AddTitleATK, ref buffDic);
            AddBuffToDic(BuffType.ADD_DP, data.AddTitleDEF, ref buffDic);
            AddBuffToDic(BuffType.ADD_CP, data.AddTitleCPFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_EVA, data.AddTitleEVAFloat, ref buffDic);

            return buffDic;
        }

        /// <summary>
        /// Gets the trophy buff. 手动计算
        /// </summary>
        private Dictionary<BuffType, float> GetTrophyBuff(FriendDetailData data)
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            // Unlike titles, trophies add HP and ATK only as rates, with no flat amount.
            AddBuffToDic(BuffType.ADD_HP_RATE, data.AddTrophyHPFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_ATK_RATE, data.AddTrophyATKFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_DP, data.AddTrophyDEF, ref buffDic);
            AddBuffToDic(BuffType.ADD_CP, data.AddTrophyCPFloat, ref buffDic);
            AddBuffToDic(BuffType.ADD_EVA, data.AddTrophyEVAFloat, ref buffDic);

            return buffDic;
        }
    }
}
