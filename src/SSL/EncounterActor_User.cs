/*
 * Builds a battle opponent from another player's PVP data. The constructor sorts the opponent's
 * deck cards into main, support, artifact, elemental and friend lists. SetActorStat then fills the
 * base stats from a balance table row and combines bonuses into the Add* fields. Bonuses come from
 * elemental and artifact cards, friend cards, title, trophy and outposts, each built as its own
 * BuffType dictionary. SetPassiveSkillList runs last. The card lists must be filled before
 * SetActorStat, because the buff getters read them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

using Table;
using static Table.Enumerations;
using Mosframe;
using Dorvaria;
using Dorvaria.Japan;

namespace SSL
{
    namespace Battle
    {
        /// <summary>
        /// Enemy actor in a PVP encounter, built entirely from a BattleData snapshot; everything
        /// happens in the constructor, so the actor is ready once construction returns.
        /// </summary>
        public class EncounterActor_User : EncounterActor
        {
            /// <summary>
            /// Order matters: cards are placed first, then stats and bonuses (which read the card
            /// lists), then passive skills.
            /// </summary>
            public EncounterActor_User(BattleData data)
            {
                // Name is set before the null deck check, so an opponent with no deck still has a
                // name but no cards, stats or passives.
                Name = data.PVP_NickName;

                Dictionary<DeckSlotNum, InventoryData> deckEnemy = data.Deck_EnemyPlayer;
                // A missing deck returns early, leaving every stat at its default value.
                if (deckEnemy == null)
                {
                    return;
                }

                foreach (KeyValuePair<DeckSlotNum, InventoryData> kv in deckEnemy)
                {
                    InventoryData deckCard = kv.Value;
                    // Empty slots are skipped without affecting Cost.
                    if (deckCard == null)
                    {
                        continue;
                    }

                    // cardInfo is looked up once and reused both for the expiry test and for the
                    // cost added in the switch below.
                    var cardInfo = deckCard.GetCardInfo();

                    if (cardInfo != null)
                    {
                        // Only Duration-type cards expire: a card whose ExpireTime is earlier than
                        // the current process time is dropped entirely, so it adds no card and no
                        // cost.
                        if (cardInfo.DurationType == DurationType.Duration &&
                            deckCard.ExpireTime < sslProcess.I.CurrTime)
                        {
                            continue;
                        }
                    }

                    // Each slot key decides which list the card joins; a key not listed here
                    // places nothing.
                    switch (kv.Key)
                    {
                        case DeckSlotNum.MainSlot1:
                        case DeckSlotNum.MainSlot2:
                        case DeckSlotNum.MainSlot3:
                        case DeckSlotNum.MainSlot4:
                            // The four main slots all go to mainCards, and each adds its card's
                            // Cost to the actor's total; for example two main cards costing 3 and
                            // 5 add 8.
                            SetBattleCard(deckCard, mainCards);
                            this.Cost += cardInfo.Cost;
                            break;
                        case DeckSlotNum.SupportSlot1:
                        case DeckSlotNum.SupportSlot2:
                        case DeckSlotNum.SupportSlot3:
                        case DeckSlotNum.SupportSlot4:
                            SetBattleCard(deckCard, supportCards);
                            this.Cost += cardInfo.Cost;
                            break;
                        case DeckSlotNum.ArtefactSlot:
                            SetBattleCard(deckCard, artifactCards);
                            this.Cost += cardInfo.Cost;
                            break;
                        case DeckSlotNum.ElementalSlot:
                            SetBattleCard(deckCard, elementalCards);
                            this.Cost += cardInfo.Cost;
                            break;
                        // Friend slots fill their own lists but, unlike the player's own slots,
                        // add nothing to Cost.
                        case DeckSlotNum.FriendArtefactSlot:
                            SetBattleCard(deckCard, friendArtifactCards);
                            break;
                        case DeckSlotNum.FriendElementalSlot:
                            SetBattleCard(deckCard, friendElementalCards);
                            break;
                    }
                }

                // Called after the loop because the bonus getters read artifactCards,
                // elementalCards and the friend lists filled above.
                SetActorStat(data);

                // Passive skills run after stats are assigned, so each passive executes on an
                // actor whose base values are already in place.
                SetPassiveSkillList();
            }

            /// <summary>
            /// Runs passive skills for the main deck, the support deck and the elemental card,
            /// passing this actor to each; artifact and friend cards are not included here.
            /// </summary>
            protected override void SetPassiveSkillList()
            {
                List<BattleCard> cards = GetMainDeck();
                if (cards != null)
                {
                    for (int i = 0; i < cards.Count; i++)
                    {
                        // Each card has two passive slots, and both are checked; a skill runs only
                        // if it is a BattleSkill_Passive, and any other skill type in the slot is
                        // ignored.
                        if (cards[i].PassiveSkill != null && cards[i].PassiveSkill is BattleSkill_Passive)
                        {
                            (cards[i].PassiveSkill as BattleSkill_Passive).Excute(this);
                        }

                        if (cards[i].PassiveSkill2 != null && cards[i].PassiveSkill2 is BattleSkill_Passive)
                        {
                            (cards[i].PassiveSkill2 as BattleSkill_Passive).Excute(this);
                        }
                    }
                }
                // The support deck is handled the same way as the main deck, and a null list is
                // skipped.
                cards = GetSupportDeck();
                if (cards != null)
                {
                    for (int i = 0; i < cards.Count; i++)
                    {
                        if (cards[i].PassiveSkill != null && cards[i].PassiveSkill is BattleSkill_Passive)
                        {
                            (cards[i].PassiveSkill as BattleSkill_Passive).Excute(this);
                        }

                        if (cards[i].PassiveSkill2 != null && cards[i].PassiveSkill2 is BattleSkill_Passive)
                        {
                            (cards[i].PassiveSkill2 as BattleSkill_Passive).Excute(this);
                        }
                    }
                }

                // The elemental card is a single card rather than a list, so both of its passive
                // slots are checked directly and the null check covers a missing card.
                BattleCard card = GetElementalCard();
                if (card != null && card.PassiveSkill != null && card.PassiveSkill is BattleSkill_Passive)
                {
                    (card.PassiveSkill as BattleSkill_Passive).Excute(this);
                }
                if (card != null && card.PassiveSkill2 != null && card.PassiveSkill2 is BattleSkill_Passive)
                {
                    (card.PassiveSkill2 as BattleSkill_Passive).Excute(this);
                }
            }

            /// <summary>
            /// Sets level, holy and house IDs from the PVP data, then fills the combat stats from
            /// one balance row, and finally adds the bonus totals.
            /// </summary>
            void SetActorStat(BattleData data)
            {
                Lv = data.PVP_Lv;
                ActorHolyID = (HolyID)data.PVP_HolyID;
                ActorHouseID = (HouseID)data.PVP_HouseID;
                // The balance row is looked up by a BalanceID of 100 and is shared by every user
                // opponent, so each one gets the same base defence, critical and evasion values.
                DB_Balance.Row rowBalance = DB_Balance.I.Find<DB_Balance.Row>("BalanceID", 100);
                DB_Balance.Row.Attributes playerR = rowBalance.Attribute;
                // Without attributes the method returns after setting only the level and the IDs,
                // and the bonuses are never applied.
                if (playerR == null)
                {
                    return;
                }

                // The level is capped at the balance row's MaxLevelLimit; for example, a PVP level
                // of 120 with a limit of 100 becomes 100.
                Lv = Mathf.Min(Lv, playerR.MaxLevelLimit.Value);
                Dp = playerR.Defence.Value;
                Cp = playerR.Critical.Value;
                Cia = playerR.CriticalDamage.Value;
                Res = playerR.Resistance.Value;
                // Dr and Pvr are always reset to zero here; only Res among the remaining stats
                // comes from the table.
                Dr = 0;
                Eva = playerR.EVA.Value;
                Sr = playerR.SkillRate.Value;
                // Eha and Eaa are computed from this actor after the stats above are assigned, and
                // Hp and Atk are computed after them.
                Eha = BattleCalculator.GetEHA(this);
                Eaa = BattleCalculator.GetEAA(this);
                Pvr = 0f;

                Hp = BattleCalculator.GetBattleTotalHp(this);
                Atk = BattleCalculator.GetBattleTotalATK(this);

                // Bonuses are stored in the separate Add* fields, after Hp and Atk are already
                // set.
                CorrectAttrByArtifactAndFriendAndTrophyAndTitle(data, playerR);
            }

            /// <summary>
            /// Wraps an inventory entry as a BattleCard_Deck owned by this actor and appends it to
            /// the given list; a null entry adds nothing.
            /// </summary>
            void SetBattleCard(InventoryData deckCard, List<BattleCard> list)
            {
                if (deckCard == null)
                {
                    return;
                }
                BattleCard card = new BattleCard_Deck(this, deckCard);
                list.Add(card);
            }

            /// <summary>
            /// Builds one dictionary per bonus source, passes each to AddBuffAttr with dicResult by
            /// ref, then copies the combined values into the Add* fields; playerR is not read here.
            /// </summary>
            void CorrectAttrByArtifactAndFriendAndTrophyAndTitle(BattleData data, DB_Balance.Row.Attributes playerR)
            {
                Dictionary<BuffType, float> dicResult = GetNewBuffDic();
                AddBuffAttr(GetElementalBuff(), ref dicResult);

                // 称号(攻撃力・体力補正)
                AddBuffAttr(GetTitleBuff(data), ref dicResult);

                // トロフィー
                AddBuffAttr(GetTrophyBuff(data) , ref dicResult);

                // パーティ拠点 
                AddBuffAttr(GetOutpostBuff(), ref dicResult);

                // プレイヤーユニット
                AddBuffAttr(GetArtifactBuff(), ref dicResult);

                // フレンドエレメンタル属性
                AddBuffAttr(GetFriendElementalBuff(), ref dicResult);

                // フレンドアーティファクトセット
                AddBuffAttr(GetFriendArtifactBuff(), ref dicResult);

                // The indexer reads require all fourteen BuffType keys to be present in dicResult;
                // a missing key throws KeyNotFoundException.
                AddHp = dicResult[BuffType.ADD_HP];
                AddAtk = dicResult[BuffType.ADD_ATK];
                AddDp = dicResult[BuffType.ADD_DP];
                AddCp = dicResult[BuffType.ADD_CP];
                AddCia = dicResult[BuffType.ADD_CIA];
                AddEva = dicResult[BuffType.ADD_EVA];
                AddSr = dicResult[BuffType.ADD_SR];

                // The rate fields take fractional values, since the sources convert percentages by
                // multiplying by 0.01 before adding.
                AddHpRate = dicResult[BuffType.ADD_HP_RATE];
                AddAtkRate = dicResult[BuffType.ADD_ATK_RATE];
                AddDpRate = dicResult[BuffType.ADD_DP_RATE];
                AddCpRate = dicResult[BuffType.ADD_CP_RATE];
                AddCiaRate = dicResult[BuffType.ADD_CIA_RATE];
                AddEvaRate = dicResult[BuffType.ADD_EVA_RATE];
                AddSrRate = dicResult[BuffType.ADD_SR_RATE];
            }

            /// <summary>
            /// Reads only the first elemental card: it maps its GeneralSkillID to a skill row by
            /// SkillGroupID, then to an elemental skill by that row's SkillID, and adds that
            /// skill's skill rate bonus.
            /// </summary>
            Dictionary<BuffType, float> GetElementalBuff()
            {
                Dictionary<BuffType, float> dicElementalCardResult = GetNewBuffDic();

                // エレメンタルスキル情報がなければ終了(エレメンタルスキル情報なければありえない筈)
                if (elementalCards == null || elementalCards.Count == 0)
                {
                    return dicElementalCardResult;
                }

                // カード情報を取得する
                CT_CardInfos.Row rowElementalCard = elementalCards[0].CardInfo;
                // A card without table info gives an empty dictionary rather than failing.
                if (rowElementalCard == null)
                {
                    return dicElementalCardResult;
                }

                // 汎用スキルIDからスキルIDを取得する
                var generalSkillRow = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>(
                    "SkillGroupID",
                    rowElementalCard.GeneralSkillID);

                // エレメンタルスキルを取得する
                CT_ElementalSkillInfos.Row rowElementalSkill =
                    CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>(
                    "ElementalSkillID", generalSkillRow.SkillID);

                // A missing elemental skill row gives an empty dictionary, so no ADD_SR bonus is
                // applied.
                if (rowElementalSkill == null)
                {
                    return dicElementalCardResult;
                }

                // AddSkillRate is a percentage; for example, 15 adds 0.15 under ADD_SR.
                AddBuffToDic(BuffType.ADD_SR, rowElementalSkill.AddSkillRate * 0.01f, ref dicElementalCardResult);

                return dicElementalCardResult;
            }

            // プレイヤーユニット
            Dictionary<BuffType, float> GetArtifactBuff()
            {
                // Resolves the first artifact card's skill through the same two-step lookup as the
                // elemental card, then maps its type and value kind to a bonus.
                Dictionary<BuffType, float> dicArtifactCardResult = GetNewBuffDic();

                // アーティファクトスキル情報がなければ終了
                if (artifactCards == null || artifactCards.Count == 0)
                {
                    return dicArtifactCardResult;
                }

                // カード情報を取得する
                CT_CardInfos.Row rowArtifactCard = artifactCards[0].CardInfo;
                if (rowArtifactCard == null)
                {
                    return dicArtifactCardResult;
                }

                // 汎用スキルIDからスキルIDを取得する
                var generalSkillRow = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>(
                    "SkillGroupID",
                    rowArtifactCard.GeneralSkillID);

                // アーティファクトスキルを取得する
                CT_ArtifactSkillInfos.Row rowArtifactSkill =
                    CT_ArtifactSkillInfos.I.Find<CT_ArtifactSkillInfos.Row>(
                    "ArtifactSkillID", generalSkillRow.SkillID);

                if (rowArtifactSkill == null)
                {
                    return dicArtifactCardResult;
                }

                // Ab values are added as flat amounts; Per values are scaled before adding. Skill
                // types not listed here add nothing.
                switch (rowArtifactSkill.ArtifactSkillType)
                {
                    case ArtifactSkillType.AttackIncrease:
                    // DamageDecrease shares the attack branch, so it raises attack in the same way
                    // as AttackIncrease.
                    case ArtifactSkillType.DamageDecrease:
                        if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_ATK, rowArtifactSkill.Value, ref dicArtifactCardResult);
                        }
                        else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                        {
                            // Per values are percentages; for example, a Value of 10 becomes 0.1
                            // under ADD_ATK_RATE.
                            AddBuffToDic(BuffType.ADD_ATK_RATE, rowArtifactSkill.Value * 0.01f, ref dicArtifactCardResult);
                        }
                        break;
                    case ArtifactSkillType.HPIncrease:
                        if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_HP, rowArtifactSkill.Value, ref dicArtifactCardResult);
                        }
                        else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_HP_RATE, rowArtifactSkill.Value * 0.01f, ref dicArtifactCardResult);
                        }
                        break;
                    case ArtifactSkillType.DEFIncrease:
                        if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_DP, rowArtifactSkill.Value, ref dicArtifactCardResult);
                        }
                        else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_DP_RATE, rowArtifactSkill.Value * 0.01f, ref dicArtifactCardResult);
                        }
                        break;
                    case ArtifactSkillType.CPIncrease:
                        if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_CP, rowArtifactSkill.Value, ref dicArtifactCardResult);
                        }
                        else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_CP, rowArtifactSkill.Value*0.01f, ref dicArtifactCardResult);
                        }
                        break;
                    case ArtifactSkillType.EVAIncrease:
                        if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_EVA, rowArtifactSkill.Value, ref dicArtifactCardResult);
                        }
                        else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_EVA, rowArtifactSkill.Value * 0.001f, ref dicArtifactCardResult);
                        }
                        break;
                }

                // Returns the dictionary even when no case matched, so the caller always receives
                // a dictionary.
                return dicArtifactCardResult;
            }

            // 称号(攻撃力・体力補正)
            protected Dictionary<BuffType, float> GetTitleBuff(BattleData data)
            {
                // Copies the title bonuses from the PVP data into a fresh dictionary; the float
                // fields are added as rates, the others as flat HP, attack and defence.
                Dictionary<BuffType, float> dicResult = GetNewBuffDic();

                // The Float fields are cast to float before being added to the dictionary, as
                // their source type may differ.
                AddBuffToDic(BuffType.ADD_HP_RATE, (float)data.PVP_AddTitleHPFloat, ref dicResult);
                AddBuffToDic(BuffType.ADD_ATK_RATE, (float)data.PVP_AddTitleATKFloat, ref dicResult);
                AddBuffToDic(BuffType.ADD_HP, data.PVP_AddTitleHP, ref dicResult);
                AddBuffToDic(BuffType.ADD_ATK, data.PVP_AddTitleATK, ref dicResult);
                AddBuffToDic(BuffType.ADD_DP, data.PVP_AddTitleDEF, ref dicResult);
                AddBuffToDic(BuffType.ADD_CP, (float)data.PVP_AddTitleCPFloat, ref dicResult);
                // The evasion bonus goes to ADD_EVA_RATE, not to the flat ADD_EVA key.
                AddBuffToDic(BuffType.ADD_EVA_RATE, data.PVP_AddTitleEvaFloat, ref dicResult);

                return dicResult;
            }

            // トロフィー
            protected Dictionary<BuffType, float> GetTrophyBuff(BattleData data)
            {
                // Copies the trophy bonuses the same way as the title bonuses, but without flat HP
                // or attack.
                Dictionary<BuffType, float> dicResult = GetNewBuffDic();

                AddBuffToDic(BuffType.ADD_HP_RATE, data.PVP_AddTrophyHPFloat, ref dicResult);
                AddBuffToDic(BuffType.ADD_ATK_RATE, data.PVP_AddTrophyATKFloat, ref dicResult);
                AddBuffToDic(BuffType.ADD_DP, data.PVP_AddTrophyDEF, ref dicResult);
                AddBuffToDic(BuffType.ADD_CP, data.PVP_AddTrophyCPFloat, ref dicResult);
                AddBuffToDic(BuffType.ADD_EVA_RATE, data.PVP_AddTrophyEVAFloat, ref dicResult);

                return dicResult;
            }

            // パーティ拠点
            Dictionary<BuffType, float> GetOutpostBuff()
            {
                // Sums bonuses only from outposts that have ended, were won by this actor's house
                // and whose buff end date has not passed; percentage fields are multiplied by
                // 0.01, while AddDEF is added as a flat value.
                Dictionary<BuffType, float> dicResult = GetNewBuffDic();

                List<OutpostData> outposts = null;

                if (outposts == null || outposts.Count == 0)
                {
                    return dicResult;
                }

                for (int i = 0; i < outposts.Count; i++)
                {
                    OutpostData outpost = outposts[i];
                    OutpostStatus opStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpost);
                    if (outpost.Status != OutpostStatus.End)
                    {
                        continue;
                    }
                    if (outpost.WinHouseID != (int)ActorHouseID)
                    {
                        continue;
                    }

                    if (outpost.BuffEndDate < sslProcess.I.CurrTime)
                    {
                        continue;
                    }

                    AddBuffToDic(BuffType.ADD_HP_RATE, (float)(outpost.AddHPFloat * 0.01f), ref dicResult);
                    AddBuffToDic(BuffType.ADD_ATK_RATE, (float)(outpost.AddATKFloat * 0.01f), ref dicResult);
                    AddBuffToDic(BuffType.ADD_DP, outpost.AddDEF, ref dicResult);
                    AddBuffToDic(BuffType.ADD_CP, (float)(outpost.AddCPFloat * 0.01f), ref dicResult);
                    AddBuffToDic(BuffType.ADD_EVA_RATE, outpost.AddEvaFloat * 0.01f, ref dicResult);
                }

                return dicResult;
            }

            // フレンドアーティファクトセット
            Dictionary<BuffType, float> GetFriendArtifactBuff()
            {
                // Unlike GetArtifactBuff, this takes every skill row in the friend card's skill
                // group, so a group of several skills contributes several bonuses to the same
                // dictionary.
                Dictionary<BuffType, float> dicFriendArtifactCardResult = GetNewBuffDic();

                // アーティファクトスキル情報がなければ終了
                if (friendArtifactCards == null || friendArtifactCards.Count == 0)
                {
                    return dicFriendArtifactCardResult;
                }

                // カード情報を取得する
                CT_CardInfos.Row rowArtifactCard = friendArtifactCards[0].CardInfo;
                if (rowArtifactCard == null)
                {
                    return dicFriendArtifactCardResult;
                }

                // 汎用スキルIDからスキルIDを取得する
                List<CT_SkillListInfos.Row> listGeneralSkillRow =
                    CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", rowArtifactCard.GeneralSkillID);

                // No rows for the group yields an empty dictionary.
                if (listGeneralSkillRow == null || 0 >= listGeneralSkillRow.Count)
                {
                    return dicFriendArtifactCardResult;
                }

                // アーティファクトスキルを取得する
                foreach (CT_SkillListInfos.Row itrListGeneralSkillRow in listGeneralSkillRow)
                {
                    // Each row's SkillID is read straight through the table indexer, with no null
                    // check before the switch.
                    CT_ArtifactSkillInfos.Row rowArtifactSkill =
                            CT_ArtifactSkillInfos.I[itrListGeneralSkillRow.SkillID];

                    // Same mapping as GetArtifactBuff; for example, a group holding HPIncrease Per
                    // 5 and DEFIncrease Ab 20 adds 0.05 under ADD_HP_RATE and 20 under ADD_DP.
                    switch (rowArtifactSkill.ArtifactSkillType)
                    {
                        case ArtifactSkillType.AttackIncrease:
                        case ArtifactSkillType.DamageDecrease:
                            if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                            {
                                AddBuffToDic(BuffType.ADD_ATK, rowArtifactSkill.Value, ref dicFriendArtifactCardResult);
                            }
                            else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                            {
                                AddBuffToDic(BuffType.ADD_ATK_RATE, rowArtifactSkill.Value * 0.01f, ref dicFriendArtifactCardResult);
                            }
                            break;
                        case ArtifactSkillType.HPIncrease:
                            if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                            {
                                AddBuffToDic(BuffType.ADD_HP, rowArtifactSkill.Value, ref dicFriendArtifactCardResult);
                            }
                            else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                            {
                                AddBuffToDic(BuffType.ADD_HP_RATE, rowArtifactSkill.Value * 0.01f, ref dicFriendArtifactCardResult);
                            }
                            break;
                        case ArtifactSkillType.DEFIncrease:
                            if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                            {
                                AddBuffToDic(BuffType.ADD_DP, rowArtifactSkill.Value, ref dicFriendArtifactCardResult);
                            }
                            else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                            {
                                AddBuffToDic(BuffType.ADD_DP_RATE, rowArtifactSkill.Value * 0.01f, ref dicFriendArtifactCardResult);
                            }
                            break;
                        case ArtifactSkillType.CPIncrease:
                            if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                            {
                                AddBuffToDic(BuffType.ADD_CP, rowArtifactSkill.Value, ref dicFriendArtifactCardResult);
                            }
                            else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                            {
                                AddBuffToDic(BuffType.ADD_CP, rowArtifactSkill.Value*0.01f, ref dicFriendArtifactCardResult);
                            }
                            break;
                        case ArtifactSkillType.EVAIncrease:
                            if (rowArtifactSkill.SkillValueType == SkillValueType.Ab)
                            {
                                AddBuffToDic(BuffType.ADD_EVA, rowArtifactSkill.Value, ref dicFriendArtifactCardResult);
                            }
                            else if (rowArtifactSkill.SkillValueType == SkillValueType.Per)
                            {
                                AddBuffToDic(BuffType.ADD_EVA, rowArtifactSkill.Value * 0.001f, ref dicFriendArtifactCardResult);
                            }
                            break;
                    }

                }

                return dicFriendArtifactCardResult;
            }

            // フレンドエレメンタル属性
            Dictionary<BuffType, float> GetFriendElementalBuff()
            {
                // Mirrors GetElementalBuff but reads the friend's elemental card, so only its
                // first card counts.
                Dictionary<BuffType, float> dicFriendElementalCardResult = GetNewBuffDic();

                // エレメンタルスキル情報がなければ終了(エレメンタルスキル情報なければありえない筈)
                if (friendElementalCards == null || friendElementalCards.Count == 0)
                {
                    return dicFriendElementalCardResult;
                }

                // カード情報を取得する
                CT_CardInfos.Row rowElementalCard = friendElementalCards[0].CardInfo;
                if (rowElementalCard == null)
                {
                    return dicFriendElementalCardResult;
                }

                // 汎用スキルIDからスキルIDを取得する
                CT_SkillListInfos.Row generalSkillRow = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>(
                    "SkillGroupID", rowElementalCard.GeneralSkillID);

                // エレメンタルスキルを取得する
                CT_ElementalSkillInfos.Row rowElementalSkill = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>(
                    "ElementalSkillID", generalSkillRow.SkillID);

                if (rowElementalSkill == null)
                {
                    return dicFriendElementalCardResult;
                }


                // The friend's percentage is scaled like the player's own, so both are added to
                // ADD_SR on the same scale.
                AddBuffToDic(BuffType.ADD_SR, rowElementalSkill.AddSkillRate * 0.01f, ref dicFriendElementalCardResult);
                return dicFriendElementalCardResult;
            }
        }
    }
}
