/*
 * Models one card in battle: table rows, skills, base HP/ATK, rank factor, holy ID and stacked
 * skill buffs. Computed HP/ATK are not stored; each read asks the owning deck for its current
 * holy-pillar bonus and passes it to BattleCalculator, so results track deck changes and buffs.
 * Subclasses fill the fields from player inventory data or from monster data, and any failed table
 * lookup leaves the card at its zeroed defaults. Raid bosses add fixed status resistances and take
 * their skills from the raid boss table.
 */
using Dorvaria.Japan;
using SSL.Battle;
using System.Collections.Generic;
using UnityEngine;
using static Table.Enumerations;
using PRIRORA.Battle;

namespace SSL.Battle
{
    /// <summary>
    /// Every field is reset in the constructors and then filled only by subclass constructors,
    /// since setters are protected; AtkUp is the only public way to change stats afterwards.
    /// </summary>
    public abstract class BattleCard : ICard
    {
        /// <summary>
        /// Owning deck; null means computed stats use a holy bonus of 0.
        /// </summary>
        protected IDeck _actor;
        /// <summary>
        /// 最小RANK
        /// </summary>
        protected readonly int RANK_MIN;
        /// <summary>
        /// 最大RANK
        /// </summary>
        protected readonly int RANK_MAX = 5;
        /// <summary>
        /// 3D卡牌 for 3D模式
        /// </summary>
        public ctrlBattle_3DCard Card3D;
        /// <summary>
        /// 2D卡牌 for 2D模式
        /// </summary>
        public ctrlBattle_CardThumbnail Card2D;

        /// <summary>
        /// Replaced by reference in SetLinkCards, so the card and the caller share the same list.
        /// </summary>
        protected List<BattleCard> listLinkCard = new List<BattleCard>();

        /// <summary>
        /// Leaves _actor null, so cards made this way never receive holy-pillar bonuses.
        /// </summary>
        public BattleCard()
        {
            Data = null;
            CardInfo = null;
            RankInfo = null;
            SeasonCardInfo = null;
            GeneralAttack = 0;
            Skill_01 = null;
            Skill_02 = null;
            Skill_03 = null;
            PassiveSkill = null;
            PassiveSkill2 = null;
            Hp = 0;
            Atk = 0;
            AddAtk = 0.0f;
            AddAtkRate = 0.0f;
            AddHp = 0.0f;
            AddHpRate = 0.0f;
            Idx = 0;
            Rank = 0;
            CardHolyID = HolyID.None;
            IsSeasonCard = false;
            RankStat = 0.0f;
            _actor = null;
        }
        public BattleCard(IDeck actor)
        {
            Data = null;
            CardInfo = null;
            RankInfo = null;
            SeasonCardInfo = null;
            GeneralAttack = 0;
            Skill_01 = null;
            Skill_02 = null;
            Skill_03 = null;
            PassiveSkill = null;
            PassiveSkill2 = null;
            Hp = 0;
            Atk = 0;
            AddAtk = 0.0f;
            AddAtkRate = 0.0f;
            AddHp = 0.0f;
            AddHpRate = 0.0f;
            Idx = 0;
            Rank = 0;
            CardHolyID = HolyID.None;
            IsSeasonCard = false;
            RankStat = 0.0f;
            _actor = actor;
        }
        /// <summary>
        /// 数据
        /// </summary>
        public object Data { get; protected set; }
        /// <summary>
        /// 卡牌表的数据
        /// </summary>
        public CT_CardInfos.Row CardInfo { get; protected set; }
        /// <summary>
        /// 升级表
        /// </summary>
        public CT_CardRankInfos.Row RankInfo { get; protected set; }
        /// <summary>
        /// 季节卡表
        /// </summary>
        public CT_SeasonCardInfos.Row SeasonCardInfo { get; protected set; }
        /// <summary>
        /// 通常攻击
        /// </summary>
        public int GeneralAttack { get; protected set; }
        /// <summary>
        /// 技能1
        /// </summary>
        public BattleSkill Skill_01 { get; protected set; }
        /// <summary>
        /// 技能2
        /// </summary>
        public BattleSkill Skill_02 { get; protected set; }
        /// <summary>
        /// 技能3
        /// </summary>
        public BattleSkill Skill_03 { get; protected set; }
        /// <summary>
        /// 被动技能1
        /// </summary>
        public BattleSkill PassiveSkill { get; protected set; }
        /// <summary>
        /// 被动技能2
        /// </summary>
        public BattleSkill PassiveSkill2 { get; protected set; }
        /// <summary>
        /// 卡牌唯一ID
        /// </summary>
        public long Idx { get; protected set; }
        /// <summary>
        /// 等级
        /// </summary>
        public int Rank { get; protected set; }
        /// <summary>
        /// 圣柱
        /// </summary>
        public HolyID CardHolyID { get; protected set; }
        /// <summary>
        /// 是否为季节卡
        /// </summary>
        public bool IsSeasonCard { get; protected set; }
        /// <summary>
        /// 等级系数
        /// </summary>
        public float RankStat { get; protected set; }
        /// <summary>
        /// HP
        /// </summary>
        public int Hp { get; protected set; }
        /// <summary>
        /// ATK
        /// </summary>
        public int Atk { get; protected set; }
        /// <summary>
        /// 增加攻击HP[主动技能]
        /// </summary>
        public float AddHp { get; protected set; }
        /// <summary>
        /// 增加攻击数值[主动技能]
        /// </summary>
        public float AddAtk { get; protected set; }
        /// <summary>
        /// HP比例[主动技能]
        /// </summary>
        public float AddHpRate { get; protected set; }
        /// <summary>
        /// 攻击比例[主动技能]
        /// </summary>
        public float AddAtkRate { get; protected set; }
        /// <summary>
        /// 计算后HP [随着角色能力而变化，DMG时会使用]
        /// </summary>
        public int N_CHp
        {
            get
            {
                float eHa = _actor == null ? 0 : _actor.GetEHA();
                // Recomputed on every read: base HP, rank factor, deck EHA, AddHpRate and AddHp.
                return BattleCalculator.GetCardHp(this, eHa);
            }
        }
        /// <summary>
        /// 计算后ATK [随着角色能力而变化，ATK时会使用]
        /// </summary>
        public int N_CAtk
        {
            get
            {
                float eAa = _actor == null ? 0 : _actor.GetEAA();
                // Includes AtkUp buffs and the season multiplier, and changes whenever the deck's
                // EAA changes.
                return BattleCalculator.GetCardATK(this, eAa);
            }
        }
        /// <summary>
        /// 计算后HP for DOT[随着角色能力而变化，DMG时会使用]
        /// </summary>
        public int CardHp
        {
            get
            {
                float eHa = _actor == null ? 0 : _actor.GetEHA();
                // DOT values skip AddHp/AddHpRate, so buffs do not change them.
                return BattleCalculator.GetCardHpForDot(this, eHa);
            }
        }
        /// <summary>
        /// 计算后ATK for DOT[随着角色能力而变化，ATK时会使用]
        /// </summary>
        public int CardAtk
        {
            get
            {
                float eAa = _actor == null ? 0 : _actor.GetEAA();
                return BattleCalculator.GetCardATKForDot(this, eAa);
            }
        }

        #region 卡牌相关数值接口
        public List<BattleCard> GetLinkCards()
        {
            return listLinkCard;
        }

        public void SetLinkCards(List<BattleCard> list)
        {
            // The list itself is stored, so later changes to it by the caller show up in
            // GetLinkCards.
            listLinkCard = list;
        }

        /// <summary>
        /// 卡牌ATK UP
        /// </summary>
        /// <param name="value"></param>
        /// <param name="rate"></param>
        public void AtkUp(float value, float rate)
        {
            // Buffs accumulate and nothing here clears them; e.g. AtkUp(20, 0.1) twice gives
            // AddAtk 40 and AddAtkRate 0.2, which GetCardATK adds as a flat value and inside (1 +
            // EAA + rate).
            this.AddAtk += value;
            this.AddAtkRate += rate;
        }

        public int GetN_CAtk()
        {
            return N_CAtk;
        }

        public int GetHp()
        {
            return Hp;
        }
        public int GetAtk()
        {
            return Atk;
        }
        public int GetRank()
        {
            return Rank;
        }
        public float GetRankStat()
        {
            return RankStat;
        }
        public HolyID GetHoly()
        {
            return CardHolyID;
        }
        public float GetAddedAtk()
        {
            return AddAtk;
        }
        public float GetAddedAtkRate()
        {
            return AddAtkRate;
        }
        public float GetAddedHp()
        {
            return AddHp;
        }
        public float GetAddedHpRate()
        {
            return AddHpRate;
        }
        public float GetSeasonStat()
        {
            // IsSeasonCard is set true only when SeasonCardInfo was found, so the row is present
            // whenever it is read here.
            return IsSeasonCard ? SeasonCardInfo.SeasonMultiple : 1.0f;
        }
        #endregion //卡牌相关数值接口
    }

    public class BattleCard_Deck : BattleCard
    {
        public BattleCard_Deck(IDeck actor, InventoryData data)
            : base(actor)
        {
            // Each early return leaves a card with zero stats, HolyID.None and null tables rather
            // than throwing.
            if (data == null)
            {
                return;
            }
            // : 取得卡牌信息
            CT_CardInfos.Row cardInfo = data.GetCardInfo();
            if (cardInfo == null)
            {
                return;
            }
            // May be null; Hp and Atk then stay 0 while the rest of the card is still filled.
            CT_CardStatInfos.Row cardStatInfo = CT_CardStatInfos.I[data.CardID];
            // : 取得等级信息
            int rank = data.Rank;
            // Ranks outside RANK_MIN..RANK_MAX fall back to RANK_MIN, e.g. rank 7 uses row 0.
            if (rank < RANK_MIN || rank > RANK_MAX)
            {
                rank = RANK_MIN;
            }
            CT_CardRankInfos.Row rankInfo = CT_CardRankInfos.I[rank];
            if (rankInfo == null)
            {
                return;
            }
            // : 取得季节卡信息
            CT_SeasonCardInfos.Row seasonCardInfo = null;
            // The season row is looked up only when DB_CardMultiple reports a season card for this
            // ID.
            if (DB_CardMultiple.GetSeasonCard(data.CardID) != null)
            {
                seasonCardInfo = CT_SeasonCardInfos.I[data.CardID];
            }
            Data = data;
            CardInfo = cardInfo;
            RankInfo = rankInfo;
            SeasonCardInfo = seasonCardInfo;
            GeneralAttack = (int)cardInfo.GeneralAttack;
            // Deck cards get only the two passive skills here; Skill_01..Skill_03 stay null.
            PassiveSkill = BattleSkill.GetSkillInst((int)cardInfo.PassiveSkillID, false);
            PassiveSkill2 = BattleSkill.GetSkillInst((int)cardInfo.PassiveSkillID2, false);
            // Stats come from the level entry for the card's Lv.
            Hp = cardStatInfo != null ? (int)cardStatInfo.GetData(data.Lv).HP : 0;
            Atk = cardStatInfo != null ? (int)cardStatInfo.GetData(data.Lv).ATK : 0;
            Idx = data.Idx;
            Rank = (int)rankInfo.Rank;
            CardHolyID = (HolyID)cardInfo.HolyID;
            // Arena decks never get the season multiplier even when the season row exists.
            if (actor is BattleActor_Enemy_User_Arena || actor is BattleActor_Player_Arena)
            {
                IsSeasonCard = false; // : 数据表错误
            }
            else
            {
                IsSeasonCard = seasonCardInfo != null;
            }
            
            // StatAdd is the factor multiplied into HP and ATK in every BattleCalculator card
            // formula.
            RankStat = (float)rankInfo.StatAdd;
        }
    }

    /// <summary>
    /// 怪物卡
    /// </summary>
    public class BattleCard_Monster : BattleCard
    {
        public BattleCard_Monster(IDeck actor, MonsterData data)
            : base(actor)
        {
            if (data == null)
            {
                return;
            }
            // : 取得敌人信息
            CT_EnemyInfos.Row enemyInfo = CT_EnemyInfos.I[data.ID];
            // Early returns leave a monster with zero Hp, Atk and Dp.
            if (enemyInfo == null)
            {
                return;
            }
            CT_EnemyStatInfos.Data enemyStatInfo = CT_EnemyStatInfos.I.GetData(data.ID, data.Level);
            if (enemyStatInfo == null)
            {
                return;
            }
            // : 取得等级信息
            int rank = 0;
            if (rank < RANK_MIN || rank > RANK_MAX)
            {
                rank = RANK_MIN;
            }
            CT_CardRankInfos.Row rankInfo = CT_CardRankInfos.I[rank];
            if (rankInfo == null)
            {
                return;
            }
            // : 取得卡牌信息
            CT_CardInfos.Row cardInfo = CT_CardInfos.I[enemyInfo.CardID];
            Data = data;
            Idx = data.ID;
            // Monsters always have GeneralAttack 1, while deck cards read it from the card table.
            GeneralAttack = 1;
            CardInfo = cardInfo;
            RankInfo = rankInfo;
            Hp = (int)enemyStatInfo.HP;
            Atk = (int)enemyStatInfo.ATK;
            // DEF becomes Dp, which GetBattleTotalDp sums and which only monster cards have.
            Dp = (int)enemyStatInfo.DEF;
            Rank = (int)rankInfo.Rank;
            CardHolyID = (HolyID)cardInfo.HolyID;
            RankStat = (float)rankInfo.StatAdd;
            // Skills are cleared here; subclasses assign them after this constructor finishes.
            Skill_01 = null;
            Skill_02 = null;
            Skill_03 = null;
            PassiveSkill = null;
            PassiveSkill2 = null;
        }

        /// <summary>
        /// DP
        /// </summary>
        public int Dp { get; protected set; }
    }
    /// <summary>
    /// 普通的boss
    /// </summary>
    public class BattleCard_Monster_Normal : BattleCard_Monster
    {
        /// <summary>
        /// The base constructor runs first, setting stats and clearing skills, then this body
        /// reloads the enemy rows to attach skills.
        /// </summary>
        public BattleCard_Monster_Normal(IDeck actor, MonsterData data)
            : base(actor, data)
        {
            // : 取得敌人信息
            CT_EnemyInfos.Row enemyInfo = CT_EnemyInfos.I[data.ID];
            if (enemyInfo == null)
            {
                return;
            }
            // : 取得卡牌信息
            CT_CardInfos.Row cardInfo = CT_CardInfos.I[enemyInfo.CardID];
            if (cardInfo == null)
            {
                return;
            }
            List<CT_SkillListInfos.Row> rowsList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", enemyInfo.Skill_01);
            if (rowsList != null && rowsList.Count > 0)
            {
                // Each skill slot names a skill group, and only the first row of the group is
                // used; an empty group leaves the slot null.
                Skill_01 = BattleSkill.GetSkillInst((int)rowsList[0].SkillID, false);
            }
            rowsList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", enemyInfo.Skill_02);
            if (rowsList != null && rowsList.Count > 0)
            {
                Skill_02 = BattleSkill.GetSkillInst((int)rowsList[0].SkillID, false);
            }
            rowsList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", enemyInfo.Skill_03);
            if (rowsList != null && rowsList.Count > 0)
            {
                Skill_03 = BattleSkill.GetSkillInst((int)rowsList[0].SkillID, false);
            }
            // Only the first passive comes from the enemy row; PassiveSkill2 stays null.
            rowsList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", enemyInfo.PassiveSkillID);
            if (rowsList != null && rowsList.Count > 0)
            {
                PassiveSkill = BattleSkill.GetSkillInst((int)rowsList[0].SkillID, false);
            }
        }
    }

    public class BattleCard_Monster_RaidBoss : BattleCard_Monster
    {
        /// <summary>
        /// Base stats still come from the enemy tables via the BattleCard_Monster constructor; this
        /// body reads the raid boss row with the same ID for resistances and skills.
        /// </summary>
        public BattleCard_Monster_RaidBoss(IDeck actor, MonsterData data)
            : base(actor, data)
        {
            // : 取得敌人信息
            CT_RaidBossInfos.Row enemyInfo = CT_RaidBossInfos.I[data.ID];
            if (enemyInfo == null)
            {
                return;
            }
            CT_RaidResistInfos.Row resistInfo = CT_RaidResistInfos.I[enemyInfo.ResistID];
            if (resistInfo != null)
            {
                // Each resistance is 1.0 when the resist row names a resist skill for that status
                // and 0.0 otherwise; without a resist row all stay 0.
                this.ResBlind = resistInfo.BlindResSkillID > 0 ? 1.0f : 0.0f;
                this.ResChaos = resistInfo.ChaosResSkillID > 0 ? 1.0f : 0.0f;
                this.ResCharm = resistInfo.CharmResSkillID > 0 ? 1.0f : 0.0f;
                this.ResFrozen = resistInfo.FreezResSkillID > 0 ? 1.0f : 0.0f;
                this.ResSilence = resistInfo.SilenceResSkillID > 0 ? 1.0f : 0.0f;
            }
            // Unlike other cards, skills are created with the flag true, and a missing raid boss
            // row leaves them null.
            Skill_01 = BattleSkill.GetSkillInst((int)enemyInfo.Skill01, true);
            Skill_02 = BattleSkill.GetSkillInst((int)enemyInfo.Skill02, true);
            Skill_03 = BattleSkill.GetSkillInst((int)enemyInfo.Skill03, true);
        }
        /// <summary>
        /// 盲目抵抗力
        /// </summary>
        public float ResBlind { get; protected set; }
        /// <summary>
        /// 混沌抵抗力
        /// </summary>
        public float ResChaos { get; protected set; }
        /// <summary>
        /// 魅惑抵抗力
        /// </summary>
        public float ResCharm { get; protected set; }
        /// <summary>
        /// 霜冻抵抗力
        /// </summary>
        public float ResFrozen { get; protected set; }
        /// <summary>
        /// 沉默抵抗力
        /// </summary>
        public float ResSilence { get; protected set; }
    }
}
