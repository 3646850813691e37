/*
 * Builds the battle-side actor for one deck. Each filled deck slot becomes a BattleCard sorted
 * into a per-role list, and expired timed cards are dropped. When a friend slot is empty and the
 * helper link is under thirty minutes old, the helper's elemental and artifact fill both friend
 * slots. Construction runs SetDeck to sort the cards, then SetActorStat, which loads base stats
 * from the balance table and sums flat and rate bonuses from elemental, title, trophy, artifact,
 * outpost, charm and friend sources. Last, SetPassiveSkillList runs card passives against this
 * actor. Base values and bonuses are stored apart, and MaxHp and the Cur* getters combine them
 * through BattleCalculator.GetActorAttr on every read, so later AddAttrValue calls show up at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;

namespace SSL.Battle
{
    /// <summary>
    /// Holds one side's cards and combined combat stats. The card lists and the property setters
    /// are protected, so a subclass can fill them through the parameterless constructor without
    /// going through SetDeck.
    /// </summary>
    public class DeckActor : IDeck
    {
        /// <summary>
        /// 遺物
        /// </summary>
        protected List<BattleCard> artifactCards = new List<BattleCard>();

        /// <summary>
        /// 相轉牌
        /// </summary>
        protected List<BattleCard> elementalCards = new List<BattleCard>();


        /// <summary>
        /// 主召喚獸牌
        /// </summary>
        protected List<BattleCard> mainCards = new List<BattleCard>();

        /// <summary>
        /// 副召喚獸牌
        /// </summary>
        protected List<BattleCard> supportCards = new List<BattleCard>();


        /// <summary>
        /// 友情遺物
        /// </summary>
        protected List<BattleCard> friendArtifactCards = new List<BattleCard>();

        /// <summary>
        /// 友情相轉牌
        /// </summary>
        protected List<BattleCard> friendElementalCards = new List<BattleCard>();


        /// <summary>
        /// 補助牌
        /// </summary>
        protected List<BattleCard> assistCards = new List<BattleCard>();
        

        /// <summary>
        /// 羈絆召喚獸
        /// </summary>
        protected List<BattleCard> linkCards = new List<BattleCard>();
 

        /// <summary>
        /// 技能類
        /// </summary>
        protected List<BattleSkill_Passive> listPassiveSkill = new List<BattleSkill_Passive>();

        /// <summary>
        /// Leaves every list empty and every stat at zero. Nothing is computed until other code
        /// fills the protected members.
        /// </summary>
        public DeckActor()
        {

        }

        /// <summary>
        /// Resolves the slot-to-ID map into inventory entries through RO_Deck.GetInventorys, then
        /// follows the same SetDeck path as the other constructor.
        /// </summary>
        public DeckActor(Dictionary<DeckSlotNum, long> cardList, InventoryData assist)
        {
            Dictionary<DeckSlotNum, InventoryData> deck = RO_Deck.GetInventorys(cardList);
            SetDeck(deck, assist);
        }

        /// <summary>
        /// The caller's dictionary is passed on by reference, and SetDeck may add or replace its
        /// friend slot entries, so a reused deck map comes back changed.
        /// </summary>
        public DeckActor(Dictionary<DeckSlotNum, InventoryData> deck, InventoryData assist)
        {
            SetDeck(deck, assist);
        }

        public string Name { get; protected set; }

        public int Lv { get; protected set; }

        public HolyID ActorHolyID { get; protected set; }

        public HouseID ActorHouseID { get; protected set; }

        public int Hp { get; protected set; }

        public int Atk { get; protected set; }

        public int Dp { get; protected set; }

        public float Cp { get; protected set; }

        public float Cia { get; protected set; }

        public float Res { get; protected set; }

        public int Dr { get; protected set; }

        public float Eva { get; protected set; }

        public float Sr { get; protected set; }

        public float Eha { get; protected set; }

        public float Eaa { get; protected set; }


        public float Pvr { get; protected set; }

        public float ResBlind { get; protected set; }

        public float ResChaos { get; protected set; }

        public float ResCharm { get; protected set; }

        public float ResSilence { get; protected set; }

        public float ResFrozen { get; protected set; }


        public float AddHp { get; protected set; }

        public float AddAtk { get; protected set; }

        public float AddDp { get; protected set; }

        public float AddCp { get; protected set; }

        public float AddCia { get; protected set; }

        public float AddRes { get; protected set; }

        public float AddDr { get; protected set; }

        public float AddEva { get; protected set; }

        public float AddSr { get; protected set; }

        public float AddPvr { get; protected set; }

        public float AddResBlind { get; protected set; }

        public float AddResChaos { get; protected set; }

        public float AddResCharm { get; protected set; }

        public float AddResSilence { get; protected set; }

        public float AddResFrozen { get; protected set; }



        public float AddHpRate { get; protected set; }

        public float AddAtkRate { get; protected set; }

        public float AddDpRate { get; protected set; }

        public float AddCpRate { get; protected set; }

        public float AddCiaRate { get; protected set; }

        public float AddResRate { get; protected set; }

        public float AddDrRate { get; protected set; }

        public float AddEvaRate { get; protected set; }

        public float AddSrRate { get; protected set; }

        public float AddPvrRate { get; protected set; }

        public float AddResBlindRate { get; protected set; }

        public float AddResChaosRate { get; protected set; }

        public float AddResCharmRate { get; protected set; }

        public float AddResSilenceRate { get; protected set; }

        public float AddResFrozenRate { get; protected set; }


        public int CurHp { get; protected set; }

        public int CurMMT { get; protected set; }

        public int MaxMMT { get; protected set; }

        public int MaxDp { get; protected set; }

        /// <summary>
        /// Upper bound used by CurEva. It is 0.5 when the balance row is missing, otherwise the
        /// balance table's MaxEVA.
        /// </summary>
        public float MaxEva { get; protected set; }

        /// <summary>
        /// Sum of the card rows' Cost over the main, support, artifact and elemental slots that
        /// passed the expiry check; friend slots and the assist card add nothing. For example, main
        /// cards costing 3 and 5 plus an artifact costing 2 give 10.
        /// </summary>
        public int Cost { get; protected set; }


        /// <summary>
        /// Each combined getter passes the base value, the summed rate bonus and the summed flat
        /// bonus to GetActorAttr. Integer stats truncate the float result toward zero, so 149.9
        /// becomes 149.
        /// </summary>
        public int MaxHp { get { return (int)BattleCalculator.GetActorAttr(Hp, AddHpRate, AddHp); } }

        public int CurAtk { get { return (int)BattleCalculator.GetActorAttr(Atk, AddAtkRate, AddAtk); } }

        public int CurDp { get { return (int)BattleCalculator.GetActorAttr(Dp, AddDpRate, AddDp); } }

        public float CurCp { get { return BattleCalculator.GetActorAttr(Cp, AddCpRate, AddCp); } }

        public float CurCia { get { return BattleCalculator.GetActorAttr(Cia, AddCiaRate, AddCia); } }

        public float CurRes { get { return BattleCalculator.GetActorAttr(Res, AddResRate, AddRes); } }

        public int CurDr { get { return (int)BattleCalculator.GetActorAttr(Dr, AddDrRate, AddDr); } }

        /// <summary>
        /// Evasion is the only combined stat capped here. With MaxEva 0.5 and a computed 0.62,
        /// CurEva reads 0.5.
        /// </summary>
        public float CurEva { get { return Mathf.Min(MaxEva, BattleCalculator.GetActorAttr(Eva, AddEvaRate, AddEva)); } }

        public float CurSr { get { return BattleCalculator.GetActorAttr(Sr, AddSrRate, AddSr); } }

        #region Set
        
        /// <summary>
        /// Order matters: every card must be in its list before SetActorStat runs, because the
        /// bonus getters read the first artifact, elemental and friend cards, and
        /// SetPassiveSkillList reads the main, support and elemental lists.
        /// </summary>
        private void SetDeck(Dictionary<DeckSlotNum, InventoryData> deck, InventoryData assist)
        {
            //如果是友情召喚獸&有友情值
            if ((deck.ContainsKey(DeckSlotNum.FriendArtefactSlot) == false || deck[DeckSlotNum.FriendArtefactSlot] == null)
                        ||
                (deck.ContainsKey(DeckSlotNum.FriendElementalSlot) == false || deck[DeckSlotNum.FriendElementalSlot] == null))
            {
                // The helper is read from the character record of the current account's MID. A
                // null helper or a HelperMID of 0 leaves the friend slots untouched.
                if (DB_Character.I[DB_Account.I.MID].Helper != null && DB_Character.I[DB_Account.I.MID].Helper.HelperMID != 0)
                {
                    RO_Helper roHelper = DB_Character.I[DB_Account.I.MID].Helper;
                    // The helper data counts for thirty minutes after its Modified time, measured
                    // against the server clock. A helper modified 29 minutes before ServerTime
                    // leaves 60 seconds and applies; one modified 31 minutes before leaves -60 and
                    // is skipped.
                    System.DateTime expireTime = roHelper.Modified.AddMinutes(30);
                    if ((expireTime - DB_Result.I.ServerTime).TotalSeconds > 0)
                    {
                        // The outer test needs only one friend slot to be empty or null, but once
                        // it passes, both friend slots are written, replacing a card already
                        // present in the other.
                        if (deck.ContainsKey(DeckSlotNum.FriendElementalSlot) == true)
                        {
                            // Friend entries get ExpireTime DateTime.MinValue. If their card row
                            // has DurationType.Duration, the expiry check in the loop below will
                            // skip them.
                            deck[DeckSlotNum.FriendElementalSlot] = new InventoryData((int)roHelper.Attribute.ElementalID, (int)roHelper.Attribute.ElementalLevel, 0, true, System.DateTime.MinValue);
                        }
                        else
                        {
                            deck.Add(DeckSlotNum.FriendElementalSlot, new InventoryData((int)roHelper.Attribute.ElementalID, (int)roHelper.Attribute.ElementalLevel, 0, true, System.DateTime.MinValue));
                        }

                        if (deck.ContainsKey(DeckSlotNum.FriendArtefactSlot) == true)
                        {
                            deck[DeckSlotNum.FriendArtefactSlot] = new InventoryData((int)roHelper.Attribute.ArtifactID, (int)roHelper.Attribute.ArtifactLevel, 0, true, System.DateTime.MinValue);
                        }
                        else
                        {
                            deck.Add(DeckSlotNum.FriendArtefactSlot, new InventoryData((int)roHelper.Attribute.ArtifactID, (int)roHelper.Attribute.ArtifactLevel, 0, true, System.DateTime.MinValue));
                        }
                    }
                }
            }

            // Cards enter each list in the dictionary's enumeration order. The buff getters and
            // GetElementalCard read only index 0 of the artifact, elemental and friend lists.
            foreach (KeyValuePair<DeckSlotNum, InventoryData> pair in deck)
            {
                //安全處置
                if (pair.Value == null) continue;
                // The card row is fetched once and used both for the expiry check and for the Cost
                // sums in the switch.
                CT_CardInfos.Row row = pair.Value.GetCardInfo();

                //有判斷到暫時性的卡且卡片已經過期將不進入戰線
                if (row != null && row.DurationType == Table.Enumerations.DurationType.Duration && pair.Value.ExpireTime < sslProcess.I.CurrTime) continue;
               
                // Slot keys not named in the cases are skipped, and linkCards is not filled here.
                // The assist card arrives through the separate parameter instead.
                switch (pair.Key)
                {
                    case DeckSlotNum.MainSlot1:
                    case DeckSlotNum.MainSlot2:
                    case DeckSlotNum.MainSlot3:
                    case DeckSlotNum.MainSlot4:
                        SetBattleCard(pair.Value, mainCards);
                        Cost += row.Cost;
                        break;

                    case DeckSlotNum.SupportSlot1:
                    case DeckSlotNum.SupportSlot2:
                    case DeckSlotNum.SupportSlot3:
                    case DeckSlotNum.SupportSlot4:
                        SetBattleCard(pair.Value, supportCards);
                        Cost += row.Cost;
                        break;

                    case DeckSlotNum.ArtefactSlot:
                        SetBattleCard(pair.Value, artifactCards);
                        Cost += row.Cost;
                        break;

                    case DeckSlotNum.ElementalSlot:
                        SetBattleCard(pair.Value, elementalCards);
                        Cost += row.Cost;
                        break;

                    // Friend cards are listed for their bonuses but add no Cost.
                    case DeckSlotNum.FriendArtefactSlot:
                        SetBattleCard(pair.Value, friendArtifactCards);
                        break;

                    case DeckSlotNum.FriendElementalSlot:
                        SetBattleCard(pair.Value, friendElementalCards);
                        break;
                }
           }

            // SetBattleCard ignores a null assist, leaving assistCards empty.
            SetBattleCard(assist, assistCards);

            // Runs only after every list is filled, because its bonus sums read the first card of
            // several lists.
            SetActorStat();

            // Runs last, once base stats and bonuses are in place. Each passive receives this
            // actor as its argument.
            SetPassiveSkillList();
        }

        /// <summary>
        /// Only main cards, support cards and the card returned by GetElementalCard have passives
        /// run, in that order, with each card's PassiveSkill before its PassiveSkill2. Artifact,
        /// friend and assist cards are not visited, and a skill that is not a BattleSkill_Passive
        /// is skipped.
        /// </summary>
        protected void SetPassiveSkillList()
        {
            List<BattleCard> battleCards = GetMainDeck();

            if (battleCards != null)
            {
                for (int i = 0; i < battleCards.Count; i++)
                {
                    if (battleCards[i].PassiveSkill != null)
                    {
                        if (battleCards[i].PassiveSkill is BattleSkill_Passive)
                        {
                            (battleCards[i].PassiveSkill as BattleSkill_Passive).Excute(this);
                        }
                    }

                    if (battleCards[i].PassiveSkill2 != null)
                    {
                        if (battleCards[i].PassiveSkill2 is BattleSkill_Passive)
                        {
                            (battleCards[i].PassiveSkill2 as BattleSkill_Passive).Excute(this);
                        }
                    }
                }
            }

            battleCards = GetSupportDeck();

            if (battleCards != null)
            {
                for (int i = 0; i < battleCards.Count; i++)
                {
                    if (battleCards[i].PassiveSkill != null)
                    {
                        if (battleCards[i].PassiveSkill is BattleSkill_Passive)
                        {
                            (battleCards[i].PassiveSkill as BattleSkill_Passive).Excute(this);
                        }
                    }

                    if (battleCards[i].PassiveSkill2 != null)
                    {
                        if (battleCards[i].PassiveSkill2 is BattleSkill_Passive)
                        {
                            (battleCards[i].PassiveSkill2 as BattleSkill_Passive).Excute(this);
                        }
                    }
                }
            }

            // GetElementalCard is virtual, so an override changes which card's passives run here.
            BattleCard elementalCard = GetElementalCard();

            if (elementalCard != null)
            {
                if (elementalCard.PassiveSkill != null)
                {
                    if (elementalCard.PassiveSkill is BattleSkill_Passive)
                    {
                        (elementalCard.PassiveSkill as BattleSkill_Passive).Excute(this);
                    }
                }

                if (elementalCard.PassiveSkill2 != null)
                {
                    if (elementalCard.PassiveSkill2 is BattleSkill_Passive)
                    {
                        (elementalCard.PassiveSkill2 as BattleSkill_Passive).Excute(this);
                    }
                }
            }
        }

        /// <summary>
        /// If DB_Character.O is null, returns at once with every stat and bonus left at zero and Lv
        /// at 0. GetTitleBuff and GetTrophyBuff read DB_Character.O without checking it and are
        /// reached only after this return.
        /// </summary>
        private void SetActorStat()
        {
            if (DB_Character.O == null)
                return;

            CharacterRefMainData characterRefData = DB_Character.O.GetCharacterRefMainData();

            // Falls back to level 1 when the reference data is absent. The clamp against
            // MaxLevelLimit happens later, and only when the balance row exists.
            Lv = characterRefData != null ? characterRefData.Lv : 1;


            // The holy ID comes from the deck leader through RO_Deck, not from the cards held by
            // this actor.
            ActorHolyID = (HolyID)RO_Deck.GetLeader().GetHolyID();
            ActorHouseID = (HouseID)(long)DB_Character.O.House.Value;

            // Balance values come from the single row with BalanceID 100. If the row or its
            // Attributes is missing, SetDefaultAttr supplies fixed fallbacks and Lv stays
            // unclamped.
            DB_Balance.Row I = ((Mosframe.xUnityObjectTable)DB_Balance.I).Find<DB_Balance.Row>("BalanceID", 100);
            if (I == null)
            {
                SetDefaultAttr();
                return;
            }

            DB_Balance.Row.Attributes R = I.Attribute;

            if (R == null)
            {
                SetDefaultAttr();
                return;
            }

            // For example, Lv 85 with a MaxLevelLimit of 80 gives 80.
            Lv = Mathf.Min(Lv, R.MaxLevelLimit.Value);

            Dp = R.Defence.Value;
            MaxDp = R.MaxDEF.Value;

            Cp = R.Critical.Value;

            Cia = R.CriticalDamage.Value;

            Res = R.Resistance.Value;

            // Dr and Pvr start at zero in the base. A later Dr change can come from AddAttrValue.
            Dr = 0;

            Eva = R.EVA.Value;

            MaxEva = R.MaxEVA.Value;

            Sr = R.SkillRate.Value;

            // EHA and EAA are computed and cached before Hp and Atk are assigned, so
            // BattleCalculator sees this actor with Hp and Atk still zero on this first build.
            // GetEHA and GetEAA return these cached numbers, and nothing here recomputes them.
            Eha = BattleCalculator.GetEHA(this);

            Eaa = BattleCalculator.GetEAA(this);

            Pvr = 0;

            // Hp and Atk are totals that BattleCalculator derives from this actor. They are
            // computed while every Add* bonus is still zero, because bonuses are assigned only in
            // the next step.
            Hp = BattleCalculator.GetBattleTotalHp(this);

            Atk = BattleCalculator.GetBattleTotalATK(this);


            // Bonuses are applied last and stay in the Add* properties. They are never folded into
            // Hp, Atk or the other base values.
            CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(R);
        }

        /// <summary>
        /// Fallback used when balance data is missing: Dp, Cp, Res, Dr, Eva and Sr start at zero,
        /// Cia at 1, MaxDp at 100000 and MaxEva at 0.5. Lv is neither clamped nor reset. It then
        /// computes EHA, EAA, Hp and Atk in the same order as SetActorStat and applies bonuses.
        /// </summary>
        private void SetDefaultAttr()
        {

            Dp = 0;
            MaxDp = 100000;

            Cp = 0;

            Cia = 1;

            Res = 0;

            Dr = 0;

            Eva = 0f;
            MaxEva = 0.5f;

            Sr = 0;

            Eha = BattleCalculator.GetEHA(this);

            Eaa = BattleCalculator.GetEAA(this);

            Pvr = 0;

            Hp = BattleCalculator.GetBattleTotalHp(this);

            Atk = BattleCalculator.GetBattleTotalATK(this);

            CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(null);
        }

        protected void SetBattleCard(InventoryData deckCard, List<BattleCard> list)
        {
            if (deckCard == null) return;

            BattleCard battleCard = new BattleCard_Deck(this, deckCard);

            list.Add(battleCard);
        }

        /// <summary>
        /// 遺物以及友情的加成加到裝備、稱號、戰利品、神諭、徽章的裡面
        /// </summary>
        private void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(DB_Balance.Row.Attributes playerR)
        {
            // Each source returns its own fully keyed dictionary, and AddBuffAttr sums them key by
            // key into this one, so a stat that several sources touch ends up with their total.
            // For example, a title ADD_ATK_RATE of 0.05 plus an outpost 0.12 plus a charm 0.10
            // gives an AddAtkRate of 0.27.
            Dictionary<BuffType, float> buff = GetNewBuffDic();

            AddBuffAttr(GetElementalBuff(), ref buff);

            AddBuffAttr(GetTitleBuff(), ref buff);

            AddBuffAttr(GetTrophyBuff(), ref buff);

            AddBuffAttr(GetArtifactBuff(), ref buff);

            AddBuffAttr(GetOutpostBuff(), ref buff);     //加入道場效果

            AddBuffAttr(GetCharmBuff(), ref buff);

            AddBuffAttr(GetFriendElementalBuff(), ref buff);

            AddBuffAttr(GetFriendArtifactBuff(), ref buff);


            // Only the keys copied below reach the actor. AddPvr, the per-status resistance
            // bonuses and their rates are not assigned here and keep their current values.
            AddHp = buff[BuffType.ADD_HP];

            AddAtk = buff[BuffType.ADD_ATK];

            AddDp = buff[BuffType.ADD_DP];

            AddCp = buff[BuffType.ADD_CP];

            AddCia = buff[BuffType.ADD_CIA];

            AddEva = buff[BuffType.ADD_EVA];

            AddSr = buff[BuffType.ADD_SR];


            AddHpRate = buff[BuffType.ADD_HP_RATE];

            AddAtkRate = buff[BuffType.ADD_ATK_RATE];

            AddDpRate = buff[BuffType.ADD_DP_RATE];

            AddCpRate = buff[BuffType.ADD_CP_RATE];

            AddCiaRate = buff[BuffType.ADD_CIA_RATE];

            AddEvaRate = buff[BuffType.ADD_EVA_RATE];

            AddSrRate = buff[BuffType.ADD_SR_RATE];

            AddRes = buff[BuffType.ADD_RES];
            AddDr = buff[BuffType.ADD_DR];

            AddResRate = buff[BuffType.ADD_RES_RATE];
            AddDrRate = buff[BuffType.ADD_DR_RATE];
        }

        /// <summary>
        /// Uses only the first elemental card. Its GeneralSkillID selects a skill list row, whose
        /// SkillID selects an elemental skill row. AddSkillRate is a percentage turned into a
        /// fraction on ADD_SR, so 15 gives 0.15. Any missing row returns the all-zero dictionary.
        /// </summary>
        protected Dictionary<BuffType, float> GetElementalBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (elementalCards == null || elementalCards.Count == 0) return buffDic;

            CT_CardInfos.Row cardInfoRow = elementalCards[0].CardInfo;

            if (cardInfoRow == null) return buffDic;

            CT_SkillListInfos.Row skillListRow = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfoRow.GeneralSkillID);
            if (skillListRow == null) return buffDic;
            CT_ElementalSkillInfos.Row elementalSkillRow = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", skillListRow.SkillID);

            if (elementalSkillRow == null) return buffDic;

            float value = elementalSkillRow.AddSkillRate.Value * 0.01f;

            AddBuffToDic(BuffType.ADD_SR, value, ref buffDic);

            return buffDic;
        }

        /// <summary>
        /// Uses only the first artifact card, but gathers every skill list row sharing its
        /// GeneralSkillID, so one artifact can give several bonuses. SkillIDs with no artifact
        /// skill row are dropped.
        /// </summary>
        protected Dictionary<BuffType, float> GetArtifactBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (artifactCards == null || artifactCards.Count == 0) return buffDic;

            CT_CardInfos.Row cardInfoRow = artifactCards[0].CardInfo;

            if (cardInfoRow == null) return buffDic;


            List<CT_SkillListInfos.Row> skillRows = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", cardInfoRow.GeneralSkillID);

            List<CT_ArtifactSkillInfos.Row> artifactSkillRows = new List<CT_ArtifactSkillInfos.Row>();

            foreach (CT_SkillListInfos.Row each in skillRows)
            {
                CT_ArtifactSkillInfos.Row artifactSkillRow = CT_ArtifactSkillInfos.I[each.SkillID];

                if (artifactSkillRow != null)
                {
                    artifactSkillRows.Add(artifactSkillRow);
                }
            }

            if (artifactSkillRows == null || artifactSkillRows.Count == 0) return buffDic;

            foreach (CT_ArtifactSkillInfos.Row each in artifactSkillRows)
            {
                // Ab values add as flat bonuses, and Per values are percentages scaled by 0.01.
                // For ATK, HP and DEF they go into rate keys, so a Per AttackIncrease of 10 adds
                // 0.1 to ADD_ATK_RATE. Skill types not listed, and value types other than Ab and
                // Per, add nothing.
                switch (each.ArtifactSkillType)
                {
                    // DamageDecrease is handled exactly like AttackIncrease and feeds the attack
                    // keys.
                    case Table.Enumerations.ArtifactSkillType.AttackIncrease:
                    case Table.Enumerations.ArtifactSkillType.DamageDecrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_ATK, each.Value.Value, ref buffDic);
                        }
                        else if(each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_ATK_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.HPIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_HP, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_HP_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.DEFIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_DP, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_DP_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.CPIncrease:
                        if(each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_CP, each.Value.Value, ref buffDic);
                        }
                        else if(each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            // A Per CP value is scaled by 0.01 but added to the flat ADD_CP key,
                            // so 5 adds 0.05 to AddCp. RES below follows the same pattern with
                            // ADD_RES.
                            AddBuffToDic(BuffType.ADD_CP, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.RESIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_RES, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_RES, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.EVAIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_EVA, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            // Per EVA is scaled by 0.001 rather than the 0.01 used for the other
                            // Per values, so a value of 20 adds 0.02 to ADD_EVA.
                            AddBuffToDic(BuffType.ADD_EVA, each.Value.Value * 0.001f, ref buffDic);
                        }
                        break;
                }
            }

            return buffDic;
        }

        /// <summary>
        /// Copies title bonuses straight from CharacterRefStatData. The *Float fields are added
        /// unscaled, so 0.05 adds 0.05 to ADD_HP_RATE. HP and ATK get both rate and flat parts,
        /// while the CP, EVA and RES floats go into flat keys.
        /// </summary>
        private Dictionary<BuffType, float> GetTitleBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            CharacterRefStatData titleRow = DB_Character.O.GetCharacterRefStatData();

            if (titleRow == null) return buffDic;

            AddBuffToDic(BuffType.ADD_HP_RATE, titleRow.AddTitleHPFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_ATK_RATE, titleRow.AddTitleATKFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_HP, titleRow.AddTitleHP, ref buffDic);

            AddBuffToDic(BuffType.ADD_ATK, titleRow.AddTitleATK, ref buffDic);

            AddBuffToDic(BuffType.ADD_DP, titleRow.AddTitleDEF, ref buffDic);

            AddBuffToDic(BuffType.ADD_CP, titleRow.AddTitleCPFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_EVA, titleRow.AddTitleEVAFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_RES, titleRow.AddTitleRESFloat, ref buffDic);

            return buffDic;
        }

        /// <summary>
        /// Reads the same stat record as titles, but its Trophy fields. Trophies give HP and ATK
        /// only as rates, with no flat HP or ATK, and add no RES.
        /// </summary>
        private Dictionary<BuffType, float> GetTrophyBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            CharacterRefStatData titleRow = DB_Character.O.GetCharacterRefStatData();

            if (titleRow == null) return buffDic;

            AddBuffToDic(BuffType.ADD_HP_RATE, titleRow.AddTrophyHPFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_ATK_RATE, titleRow.AddTrophyATKFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_DP, titleRow.AddTrophyDEF, ref buffDic);

            AddBuffToDic(BuffType.ADD_CP, titleRow.AddTrophyCPFloat, ref buffDic);

            AddBuffToDic(BuffType.ADD_EVA, titleRow.AddTrophyEVAFloat, ref buffDic);

            return buffDic;
        }

        /// <summary>
        /// Walks every owned outpost buff row and every buff entry in it, so owning several stacks
        /// their values. GetOutpostBuffType picks the key. Oper 1 then scales Value by 0.01 into a
        /// rate key, and Oper 2 adds Value unchanged into a flat key. For example, BuffID "2", Oper
        /// 1 and Value 12 add 0.12 to ADD_ATK_RATE.
        /// </summary>
        protected Dictionary<BuffType, float> GetOutpostBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            foreach (KeyValuePair<long, object> pair in (Mosframe.xUnityObjectTable)DB_OutpostMyBuff.I)
            {
                //玩家所有擁有的道場效果
                DB_OutpostMyBuff.Row B = pair.Value as DB_OutpostMyBuff.Row;

                List<DB_OutpostBuff.Row.Attributes.BUFFINFO> listBuff = B.Attribute.Buffs;

                for (int i = 0; i < listBuff.Count; i++)
                {
                    // BuffType.MAX marks an unknown BuffID or Oper and must be skipped. MAX is
                    // never a key in the dictionary, so AddBuffToDic would throw on it.
                    BuffType outpostBuffType = GetOutpostBuffType(listBuff[i].BuffID, listBuff[i].Oper);

                    if (outpostBuffType != BuffType.MAX)
                    {
                        if (listBuff[i].Oper == 1)
                        {
                            AddBuffToDic(outpostBuffType, listBuff[i].Value * 0.01f, ref buffDic);
                        }
                        else if (listBuff[i].Oper == 2)
                        {
                            AddBuffToDic(outpostBuffType, listBuff[i].Value, ref buffDic);
                        }
                    }

                }
            }

            return buffDic;
        }

        /// <summary>
        /// BuffIDs "1" through "6" map to HP, ATK, DP, CP, SR and EVA. Oper 1 selects the rate key
        /// and Oper 2 the flat key, and any other BuffID or Oper returns MAX.
        /// </summary>
        protected BuffType GetOutpostBuffType(string buffID, int oper)
        {
            BuffType bufftype = BuffType.MAX;
            switch (buffID)
            {
                case "1":	//定義了1 ~ 6的buffType
                    if (oper == 1)     //道場效果類型 > 1:比率 ，2:強化值 
                    {
                        bufftype = BuffType.ADD_HP_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_HP;
                    }

                    break;

                case "2":
                    if (oper == 1)
                    {
                        bufftype = BuffType.ADD_ATK_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_ATK;
                    }
                    break;

                case "3":
                    if (oper == 1)
                    {
                        bufftype = BuffType.ADD_DP_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_DP;
                    }
                    break;

                case "4":
                    if (oper == 1)
                    {
                        bufftype = BuffType.ADD_CP_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_CP;
                    }
                    break;

                case "5":
                    if (oper == 1)
                    {
                        bufftype = BuffType.ADD_SR_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_SR;
                    }
                    break;


                case "6":
                    if (oper == 1)
                    {
                        bufftype = BuffType.ADD_EVA_RATE;
                    }
                    else if (oper == 2)
                    {
                        bufftype = BuffType.ADD_EVA;
                    }
                    break;
            }

            return bufftype;
        }

        /// <summary>
        /// Only item slots 1 and 2 are read. Missing slots, items with no info row and items with
        /// no buff row are skipped.
        /// </summary>
        private Dictionary<BuffType, float> GetCharmBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            Dictionary<ItemSlotNum, ItemData> charmItemDataDic = SSLUtil.GetSlotItems();

            if (charmItemDataDic == null || charmItemDataDic.Count == 0) return buffDic;

            for (int i = 1; i < 3; ++i)
            {
                if (charmItemDataDic.ContainsKey((ItemSlotNum)i) == false) continue;

                CT_ItemInfos.Row itemRow = CT_ItemInfos.I[charmItemDataDic[(ItemSlotNum)i].ItemID];

                if (itemRow == null) continue;

                CT_ItemBuffInfos.Row itemBuffRow = CT_ItemBuffInfos.I[itemRow.ItemBuffID];

                if (itemBuffRow == null) continue;

                // Ab values add unscaled to the flat key. Per values are scaled by 0.01: into rate
                // keys for ATK, DEF and HP, but into flat keys for CP, RES and SP, and SP feeds
                // ADD_SR. For example, a Per BuffAddDEF of 8 adds 0.08 to ADD_DP_RATE. Buff types
                // not listed add nothing.
                switch (itemBuffRow.ItemBuffType)
                {
                    case Table.Enumerations.ItemBuffType.BuffAddATK:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_ATK_RATE, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_ATK, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ItemBuffType.BuffAddCP:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_CP, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_CP, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ItemBuffType.BuffAddDEF:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_DP_RATE, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_DP, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ItemBuffType.BuffAddHP:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_HP_RATE, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_HP, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ItemBuffType.BuffAddRES:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_RES, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_RES, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ItemBuffType.BuffAddSP:
                        if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_SR, itemBuffRow.ItemBuffv1 * 0.01f, ref buffDic);
                        }
                        else if (itemBuffRow.ItemBuffValueType == Table.Enumerations.ItemBuffValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_SR, itemBuffRow.ItemBuffv1, ref buffDic);
                        }
                        break;
                }

                
            }

            return buffDic;
        }

        /// <summary>
        /// Mirrors GetArtifactBuff exactly, including the flat-key handling of Per CP and RES and
        /// the 0.001 EVA scale, but reads the first friend artifact card. Keep the two switches in
        /// step when changing either.
        /// </summary>
        protected Dictionary<BuffType, float> GetFriendArtifactBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (friendArtifactCards == null || friendArtifactCards.Count == 0) return buffDic;

            CT_CardInfos.Row cardInfoRow = friendArtifactCards[0].CardInfo;

            if (cardInfoRow == null) return buffDic;


            List<CT_SkillListInfos.Row> skillRows = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", cardInfoRow.GeneralSkillID);

            List<CT_ArtifactSkillInfos.Row> artifactSkillRows = new List<CT_ArtifactSkillInfos.Row>();

            foreach (CT_SkillListInfos.Row each in skillRows)
            {
                CT_ArtifactSkillInfos.Row artifactSkillRow = CT_ArtifactSkillInfos.I[each.SkillID];

                if (artifactSkillRow != null)
                {
                    artifactSkillRows.Add(artifactSkillRow);
                }
            }

            if (artifactSkillRows == null || artifactSkillRows.Count == 0) return buffDic;

            foreach (CT_ArtifactSkillInfos.Row each in artifactSkillRows)
            {
                switch (each.ArtifactSkillType)
                {
                    case Table.Enumerations.ArtifactSkillType.AttackIncrease:
                    case Table.Enumerations.ArtifactSkillType.DamageDecrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_ATK, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_ATK_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.HPIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_HP, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_HP_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.DEFIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_DP, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_DP_RATE, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.CPIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_CP, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_CP, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.RESIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_RES, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_RES, each.Value.Value * 0.01f, ref buffDic);
                        }
                        break;
                    case Table.Enumerations.ArtifactSkillType.EVAIncrease:
                        if (each.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                        {
                            AddBuffToDic(BuffType.ADD_EVA, each.Value.Value, ref buffDic);
                        }
                        else if (each.SkillValueType == Table.Enumerations.SkillValueType.Per)
                        {
                            AddBuffToDic(BuffType.ADD_EVA, each.Value.Value * 0.001f, ref buffDic);
                        }
                        break;
                }
            }

            return buffDic;
        }

        /// <summary>
        /// Same lookup chain and 0.01 scaling as GetElementalBuff, read from the first friend
        /// elemental card. Its ADD_SR adds to the player's own elemental bonus, so 15 and 10 give
        /// 0.25.
        /// </summary>
        protected Dictionary<BuffType, float> GetFriendElementalBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (friendElementalCards == null || friendElementalCards.Count == 0) return buffDic;

            CT_CardInfos.Row cardInfoRow = friendElementalCards[0].CardInfo;

            if (cardInfoRow == null) return buffDic;

            CT_SkillListInfos.Row skillListRow = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfoRow.GeneralSkillID);
            if (skillListRow == null) return buffDic;
            CT_ElementalSkillInfos.Row elementalSkillRow = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", skillListRow.SkillID);

            if (elementalSkillRow == null) return buffDic;

            float value = elementalSkillRow.AddSkillRate.Value * 0.01f;

            AddBuffToDic(BuffType.ADD_SR, value, ref buffDic);

            return buffDic;
        }

        /// <summary>
        /// A null dictionary is replaced through the ref parameter with a fresh zeroed one, so the
        /// caller's variable then points to it. The type must lie from ADD_HP up to but not
        /// including MAX, since the indexer increment throws on an absent key.
        /// </summary>
        protected void AddBuffToDic(BuffType type, float value, ref Dictionary<BuffType, float> dic)
        {
            if (dic == null)
            {
                dic = new Dictionary<BuffType, float>();

                for (BuffType i = BuffType.ADD_HP; i < BuffType.MAX; ++i)
                {
                    dic.Add(i, 0);
                }
            }

            // Repeated calls with one type accumulate: adding 0.1 then 0.05 to ADD_ATK_RATE leaves
            // 0.15.
            dic[type] += value;
        }

        /// <summary>
        /// Walks the enum's underlying integers from ADD_HP up to MAX, exclusive, giving every
        /// value in that range a zero entry. Every bonus getter starts from this, so all of its
        /// keys exist before any increment.
        /// </summary>
        protected Dictionary<BuffType, float> GetNewBuffDic()
        {
            Dictionary<BuffType, float> dic = new Dictionary<BuffType, float>();

            for (BuffType i = BuffType.ADD_HP; i < BuffType.MAX; ++i)
            {
                dic.Add(i, 0);
            }

            return dic;
        }

        /// <summary>
        /// Adds each entry of dic into to, creating any key that to lacks. The target is updated in
        /// place.
        /// </summary>
        protected void AddBuffAttr(Dictionary<BuffType, float> dic, ref Dictionary<BuffType, float> to)
        {
            foreach (var each in dic)
            {
                if (to.ContainsKey(each.Key))
                {
                    to[each.Key] += each.Value;
                }
                else
                {
                    to.Add(each.Key, each.Value);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes this actor's main
        /// deck.
        /// </summary>
        public List<BattleCard> GetMainDeck()
        {
            return mainCards;
        }

        /// <summary>
        /// 取得輔助牌
        /// </summary>
        /// <returns></returns>
        public List<BattleCard> GetSupportDeck()
        {
            return supportCards;
        }

        public BattleCard GetAssistCard()
        {
            return null;
        }

        /// <summary>
        /// 取得相轉牌
        /// </summary>
        /// <returns></returns>
        public virtual BattleCard GetElementalCard()
        {
            // Returns the first elemental card, or null when there is none.
            return elementalCards != null && elementalCards.Count > 0 ? elementalCards[0] : null;
        }


        /// <summary>
        /// Returns the value cached during stat setup. AddAttrValue changes do not update it.
        /// </summary>
        public float GetEHA()
        {
            return Eha;
        }

        public float GetEAA()
        {
            return Eaa;
        }

        /// <summary>
        /// Changes base values rather than the Add* bonuses. The exception is HP_RATE, which goes
        /// into AddHpRate since base Hp has no case here. Attribute types not listed are ignored.
        /// The combined getters recompute on read, so a change here shows in CurDp, CurRes and the
        /// others at once.
        /// </summary>
        public void AddAttrValue(AttrType attr, float value)
        {
            switch (attr)
            {
                case AttrType.DP:
                    // The float is truncated toward zero before it is added to an integer stat, so
                    // 2.9 adds 2 and -2.9 adds -2.
                    Dp += (int)value;
                    break;
                case AttrType.CP:
                    Cp += value;
                    break;
                case AttrType.CIA:
                    Cia += value;
                    break;
                case AttrType.RES:
                    Res += value;
                    break;
                case AttrType.DR:
                    Dr += (int)value;
                    break;
                case AttrType.EVA:
                    Eva += value;
                    break;
                case AttrType.SR:
                    Sr += value;
                    break;
                case AttrType.ResBlind:
                    ResBlind += value;
                    break;
                case AttrType.ResChaos:
                    ResChaos += value;
                    break;
                case AttrType.ResCharm:
                    ResCharm += value;
                    break;
                case AttrType.ResFrozen:
                    ResFrozen += value;
                    break;
                case AttrType.ResSlience:
                    ResSilence += value;
                    break;
                case AttrType.HP_RATE:
                    AddHpRate += value;
                    break;
            }
        }

        /// <summary>
        /// Same computation as CurDr.
        /// </summary>
        public int GetDamageReduce()
        {
            return (int)BattleCalculator.GetActorAttr(Dr, AddDrRate, AddDr);
        }

        /// <summary>
        /// Same value as CurRes.
        /// </summary>
        public float GetRes()
        {
            return BattleCalculator.GetActorAttr(Res, AddResRate, AddRes);
        }
    }
}
