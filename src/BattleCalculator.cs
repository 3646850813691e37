/*
 * Computes battle numbers from static data tables, deck contents and card stats: holy-attribute
 * and level multipliers, holy-pillar bonuses, per-card and whole-team HP/ATK/DP, damage spread
 * over a deck, momentum, defence rate and raid effect damage. Every method is static, and the
 * class keeps no state of its own. Data flows one way: BattleCard's computed properties call
 * GetCardHp/GetCardATK with the owning deck's EHA/EAA, the team totals sum those properties, and
 * the damage methods combine GetAAA per card with the deck's flat reduction and resistance.
 */
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Table.Enumerations;

public class BattleCalculator
{
    public BattleCalculator()
    {
    }

    #region 属性相性
    /// <summary>
    /// 属性相性
    /// </summary>
    /// <param name="caster"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float GetAAA(HolyID caster, HolyID target)
    {
        // The row is indexed by the caster's holy ID, and 1.0 is the neutral multiplier returned
        // whenever no row or no matching relation exists.
        CT_HolyInfos.Row data = CT_HolyInfos.I[(int)caster];
        if (data == null)
        {
            return 1.0f;
        }
        // AddAtkAtom is checked first, so if a row lists the same holy as both AddAtkAtom and
        // SubAtkAtom, AAValue wins.
        if (data.AddAtkAtom == target)
        {
            return data.AAValue;
        }
        else if (data.SubAtkAtom == target)
        {
            return data.SAValue;
        }
        return 1.0f;
    }
    #endregion //属性相性

    #region LV相性
    /// <summary>
    /// LV相性
    /// </summary>
    public static float GetLvA(int caster, int target)
    {
        // The level difference is clamped to [-10, 10] before the lookup, so the table only needs
        // rows for those gaps; e.g. caster 25 vs target 12 gives 13, clamped to 10, and the row
        // with LevelGap 10 is used. A missing row yields the neutral 1.0.
        int gap = Mathf.Clamp(caster - target, -10, 10);
        CT_LevelAdvantageInfos.Row data = CT_LevelAdvantageInfos.I.Find<CT_LevelAdvantageInfos.Row>("LevelGap", gap);
        return data != null ? data.AttackAdvantage : 1.0f;
    }
    #endregion //LV相性

    #region PVP补正
    /// <summary>
    /// PVP补正
    /// </summary>
    public static float GetPvpRate(CT_SkillInfos.Row skill, float curPvr, bool isPvp = false)
    {
        // Outside PVP the correction is the neutral 1.0, whatever the skill or curPvr.
        if (!isPvp)
        {
            return 1.0f;
        }
        if (skill == null)
        {
            // A null skill falls back to the skill table row at index 1, so plain attacks still
            // get a revision value.
            skill = CT_SkillInfos.I[1];
        }
        // The correction is additive: the skill's revision plus the current PVP rate, not a
        // product.
        return skill.PvpValueRevision + curPvr;
    }
    #endregion //PVP补正

    #region 圣柱能力
    /// <summary>
    /// 圣柱能力 -- HP
    /// </summary>
    /// <param name="a"></param>
    /// <returns></returns>
    public static float GetEHA(IDeck a)
    {
        // Returns the HP bonus fraction that GetCardHp adds inside (1 + EHA + rate); 0 means no
        // bonus, including when the deck has no elemental card or its holy has no table row.
        BattleCard elementalCard = a.GetElementalCard();
        if (elementalCard == null)
        {
            return 0;
        }
        CT_HolyInfos.Row HolyInfo = CT_HolyInfos.I[(int)elementalCard.CardHolyID];
        if (HolyInfo == null)
        {
            return 0;
        }
        // Decks are copied into local lists so a null deck counts as empty; the elemental card
        // itself is counted only if it also appears in these lists, and the assist card never is.
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        // : 判断中卡相同圣柱数
        int sameNumMid = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (elementalCard.CardHolyID == listMid[i].CardHolyID)
            {
                ++sameNumMid;
            }
        }
        // : 判断辅助卡相同圣柱数
        int sameNumSub = 0;
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (elementalCard.CardHolyID == listSub[i].CardHolyID)
            {
                ++sameNumSub;
            }
        }
        float ability = 0;
        // : 辅助卡相同圣柱数是否满足要求
        if (sameNumSub >= HolyInfo.SupportCnt)
        {
            ability += HolyInfo.SupportValue;
        }
        // : 中卡 + 辅助卡相同圣柱数是否满足要求
        if (sameNumMid + sameNumSub >= HolyInfo.SameHolyCnt)
        {
            ability += HolyInfo.SameHolyValue;
        }
        return ability;
    }

    /// <summary>
    /// ATK counterpart of GetEHA: same counting, but the first bonus depends on matching main-deck
    /// cards reaching MainCnt instead of support-deck cards reaching SupportCnt.
    /// </summary>
    public static float GetEAA(IDeck a)
    {
        BattleCard elementalCard = a.GetElementalCard();
        if (elementalCard == null)
        {
            return 0;
        }
        CT_HolyInfos.Row HolyInfo = CT_HolyInfos.I[(int)elementalCard.CardHolyID];
        if (HolyInfo == null)
        {
            return 0;
        }
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        // : 判断中卡相同圣柱数
        int sameNumMid = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (elementalCard.CardHolyID == listMid[i].CardHolyID)
            {
                ++sameNumMid;
            }
        }
        // : 判断辅助卡相同圣柱数
        int sameNumSub = 0;
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (elementalCard.CardHolyID == listSub[i].CardHolyID)
            {
                ++sameNumSub;
            }
        }
        // As in GetEHA, the result is a fraction added to 1.0 in GetCardATK, not a multiplier on
        // its own.
        float ability = 0;
        // : 中卡相同圣柱数是否满足要求
        if (sameNumMid >= HolyInfo.MainCnt)
        {
            ability += HolyInfo.MainValue;
        }
        // : 中卡 + 辅助卡相同圣柱数是否满足要求
        if (sameNumMid + sameNumSub >= HolyInfo.SameHolyCnt)
        {
            ability += HolyInfo.SameHolyValue;
        }
        return ability;
    }
    #endregion //圣柱能力

    #region 卡牌数值
    /// <summary>
    /// 卡牌HP
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public static int GetCardHp(ICard card, float EHA)
    {
        // : CardHp * RankStatic + EHA * CardHp + Hp_Rate_Value * CardHp + Hp_Added_Value
        return (int)(card.GetHp() * card.GetRankStat() * (1.0f + EHA + card.GetAddedHpRate()) + card.GetAddedHp());
    }
    /// <summary>
    /// 卡牌ATK
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public static int GetCardATK(ICard card, float EAA)
    {
        // : CardAtk * RankStatic + EAA * CardAtk + Atk_Rate_Value * CardAtk + Atk_Added_Value
        float value = (card.GetAtk() * card.GetRankStat() * (1.0f + EAA + card.GetAddedAtkRate()) + card.GetAddedAtk()) * card.GetSeasonStat();
        // The cast truncates toward zero, so fractional ATK is dropped.
        return (int)value;
    }
    #endregion //卡牌数值

    #region 卡牌数值 -- DOT
    /// <summary>
    /// 卡牌HP
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public static int GetCardHpForDot(ICard card, float EHA)
    {
        // DOT variant: only base HP, rank factor and the holy bonus; skill-added rate and flat HP
        // are ignored, so buffs do not change DOT values.
        return (int)(card.GetHp() * card.GetRankStat() * (1.0f + EHA));
    }
    /// <summary>
    /// 卡牌ATK
    /// </summary>
    /// <param name="card"></param>
    /// <returns></returns>
    public static int GetCardATKForDot(ICard card, float EAA)
    {
        // DOT ATK likewise ignores AtkUp buffs but still applies the season multiplier.
        float value = card.GetAtk() * card.GetRankStat() * (1.0f + EAA) * card.GetSeasonStat();
        return (int)value;
    }
    #endregion //卡牌数值 -- DOT

    #region 战斗全队数值
    /// <summary>
    /// 战斗全队HP
    /// </summary>
    /// <returns></returns>
    public static int GetBattleTotalHp(IDeck a)
    {
        // Null entries inside a deck are skipped; a null deck list counts as empty. The assist
        // card is added once when present.
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        BattleCard ab = a.GetAssistCard();
        int value = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (listMid[i] == null)
            {
                continue;
            }
            // N_CHp is recomputed on each read through GetCardHp, so the total reflects current
            // buffs and the deck's current EHA.
            value += listMid[i].N_CHp;
        }
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (listSub[i] == null)
            {
                continue;
            }
            value += listSub[i].N_CHp;
        }
        if (ab != null)
        {
            value += ab.N_CHp;
        }
        return value;
    }
    /// <summary>
    /// 战斗全队ATK
    /// </summary>
    /// <returns></returns>
    public static int GetBattleTotalATK(IDeck a)
    {
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        BattleCard ab = a.GetAssistCard();
        int value = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (listMid[i] == null)
            {
                continue;
            }
            // Uses N_CAtk, which includes AtkUp buffs and the season multiplier.
            value += listMid[i].N_CAtk;
        }
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (listSub[i] == null)
            {
                continue;
            }
            value += listSub[i].N_CAtk;
        }
        if (ab != null)
        {
            value += ab.N_CAtk;
        }
        return value;
    }

    /// <summary>
    /// 战斗全队DP
    /// </summary>
    /// <returns></returns>
    public static int GetBattleTotalDp(IDeck a)
    {
        // Unlike the HP and ATK totals, the assist card is not included here.
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        int value = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (listMid[i] == null)
            {
                continue;
            }
            // Only monster cards carry DP; any other BattleCard in the deck contributes nothing.
            BattleCard_Monster card = listMid[i] as BattleCard_Monster;
            if (card != null)
            {
                value += card.Dp;
            }
        }
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (listSub[i] == null)
            {
                continue;
            }
            BattleCard_Monster card = listSub[i] as BattleCard_Monster;
            if (card != null)
            {
                value += card.Dp;
            }
        }
        return value;
    }
    #endregion //战斗全队数值

    #region 角色战斗计算
    /// <summary>
    /// 角色ATK by CIA
    /// </summary>
    /// <returns></returns>
    public static float GetActorAtkByCia(float atk, float cia, bool isCritical)
    {
        // Critical hits multiply by cia, otherwise ATK passes through; e.g. atk 200, cia 1.5 gives
        // 300 on a critical.
        return (isCritical ? atk * cia : atk);
    }
    /// <summary>
    /// SC技 基础伤害 by LV相性
    /// </summary>
    /// <param name="a"></param>
    /// <param name="damage"></param>
    /// <param name="dp"></param>
    /// <param name="lva">LV相性</param>
    /// <returns></returns>
    public static int GetActorBaseDamage(IDeck a, float damage, int dp, float lva)
    {
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        BattleCard ab = a.GetAssistCard();
        // Counts list slots, including null entries, plus the assist card; the floor of 1 keeps an
        // empty team from dividing by zero.
        int total = Mathf.Max(1, listMid.Count + listSub.Count + (ab == null ? 0 : 1));
        // Level advantage scales damage before DP is subtracted, and negative results become 0;
        // e.g. damage 1000, lva 1.2, dp 200 over 4 cards gives (1200 - 200) / 4 = 250.
        int value = (int)(Mathf.Max(0, damage * lva - dp) / total);
        return value;
    }
    /// <summary>
    /// 角色伤害 圣柱相性
    /// </summary>
    /// <param name="a"></param>
    /// <param name="damage"></param>
    /// <param name="casterHoly"></param>
    /// <returns></returns>
    public static int GetActorDamage(IDeck a, int damage, HolyID casterHoly)
    {
        // The same damage is applied to every card and scaled by that card's holy relation to the
        // caster, so the deck total depends on its holy mix.
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        BattleCard ab = a.GetAssistCard();
        float cur = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (listMid[i] == null)
            {
                continue;
            }
            // E.g. damage 100 on three cards where one card's holy is the caster's AddAtkAtom with
            // AAValue 1.5 sums to 100 + 100 + 150 = 350.
            cur += GetDamage(damage, casterHoly, listMid[i].CardHolyID);
        }
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (listSub[i] == null)
            {
                continue;
            }
            cur += GetDamage(damage, casterHoly, listSub[i].CardHolyID);
        }
        if (ab != null)
        {
            cur += GetDamage(damage, casterHoly, ab.CardHolyID);
        }
        // : 添加全体伤害免除
        cur = (cur - a.GetDamageReduce()) * ( 1 - a.GetRes());
        // Truncation happens before the floor, so any negative result becomes 0.
        int value = Mathf.Max(0, (int)cur);
        return value;
    }

    /// <summary>
    /// One card's share: base damage times GetAAA(caster holy, card holy), e.g. 100 with a 1.5
    /// relation gives 150.
    /// </summary>
    public static float GetDamage(int damage, HolyID holy, HolyID cardHoly)
    {
        float rate = GetAAA(holy, cardHoly);
        return damage * rate;
    }
    /// <summary>
    /// 技能对角色伤害
    /// </summary>
    /// <param name="a"></param>
    /// <param name="damage"></param>
    /// <returns></returns>
    public static int GetActorDamageBySkill(IDeck a, int damage, HolyID holy, HolyID battleTarget)
    {
        List<BattleCard> listMid = new List<BattleCard>();
        if (a.GetMainDeck() != null && a.GetMainDeck().Count > 0)
        {
            listMid.AddRange(a.GetMainDeck());
        }
        List<BattleCard> listSub = new List<BattleCard>();
        if (a.GetSupportDeck() != null && a.GetSupportDeck().Count > 0)
        {
            listSub.AddRange(a.GetSupportDeck());
        }
        BattleCard ab = a.GetAssistCard();
        float cur = 0;
        for (int i = 0; i < listMid.Count; ++i)
        {
            if (listMid[i] == null)
            {
                continue;
            }
            // HolyID.None means the skill hits every card; any other value limits the hit to cards
            // of that holy, so a deck with none of them can still end at 0.
            if (battleTarget == HolyID.None || battleTarget == listMid[i].CardHolyID)
            {
                cur += GetDamage(damage, holy, listMid[i].CardHolyID);
            }
        }
        for (int i = 0; i < listSub.Count; ++i)
        {
            if (listSub[i] == null)
            {
                continue;
            }
            if (battleTarget == HolyID.None || battleTarget == listSub[i].CardHolyID)
            {
                cur += GetDamage(damage, holy, listSub[i].CardHolyID);
            }
        }
        if (ab != null)
        {
            if (battleTarget == HolyID.None || battleTarget == ab.CardHolyID)
            {
                cur += GetDamage(damage, holy, ab.CardHolyID);
            }
        }
        // : 添加全体伤害免除
        cur = (cur - a.GetDamageReduce()) * (1 - a.GetRes());
        int value = Mathf.Max(0, (int)cur);
        return value;
    }

    /// <summary>
    /// 角色属性
    /// </summary>
    /// <param name="attr"></param>
    /// <param name="rateValue"></param>
    /// <param name="addValue"></param>
    /// <returns></returns>
    public static float GetActorAttr(float attr, float rateValue, float addValue)
    {
        // Rate is a fraction on top of 1, e.g. attr 100, rate 0.2, add 10 gives 130; the result
        // never goes below 0.
        return Mathf.Max(0, attr * (1 + rateValue) + addValue);
    }
    /// <summary>
    /// 角色属性 概率发动
    /// </summary>
    /// <param name="attr"></param>
    /// <param name="rateValue"></param>
    /// <param name="addValue"></param>
    /// <returns></returns>
    public static float GetActorAttrMulti(float attr, float rateValue, float addValue)
    {
        // A rate of 0 or less means the multiplier is skipped rather than zeroing the attribute; a
        // positive rate is a direct multiplier, e.g. attr 100, rate 1.5, add 10 gives 160.
        if (rateValue <= 0.0f)
        {
            return Mathf.Max(0, attr + addValue);
        }
        return Mathf.Max(0, attr * rateValue + addValue);
    }
    /// <summary>
    /// 角色气势值
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="baseHp"></param>
    /// <param name="isRaid"></param>
    /// <returns></returns>
    public static int GetMMT(int damage, int baseHp, bool isRaid)
    {
        // No damage gives no momentum; in raids any positive damage gives the fixed 100.
        if (damage > 0)
        {
            if (isRaid)
            {
                return 100;
            }
            // Damage as a percentage of base HP, truncated then clamped to 1..100 to index the
            // momentum table; e.g. 250 of 1000 gives row 25, 5 of 1000 gives 0 and is raised to
            // row 1, and overkill is capped at 100.
            int tempRate = (int)(damage * 100.0f / baseHp);
            tempRate = Mathf.Clamp(tempRate, 1, 100);
            CT_MomentumInfos.Row data = CT_MomentumInfos.I[tempRate];
            if (data != null)
            {
                return (int)data.HitPoint;
            }
        }
        return 0;
    }
    /// <summary>
    /// 减DMG率系数
    /// </summary>
    /// <param name="actor"></param>
    /// <returns></returns>
    public static float GetDefenceRate(BattleActor actor)
    {
        // : 到达一定DP，对方的Dmg会被完全消除
        if (actor.MaxDp == 0)
        {
            // With no DP capacity the defence factor is neutral, and the early return avoids
            // dividing by zero.
            return 1.0f;
        }
        // The fraction of DP already spent, e.g. MaxDp 200, CurDp 50 gives 0.75; it falls to 0
        // when CurDp reaches MaxDp, so incoming damage is fully removed at full DP, and CurDp
        // above MaxDp is also floored to 0.
        return Mathf.Max(0, (actor.MaxDp - actor.CurDp) / (float)actor.MaxDp);
    }
    #endregion //角色战斗计算

    #region RAID函数
    public static int GetDmgOfRaidHolyAttack(BattleManager_SocialRaid manager)
    {
        HolyID abilityHoly = manager.Player.ActorHolyID;
        HolyID curAttrHoly = manager.Enemy.ActorHolyID;
        List<RO_RaidMember> supportMembers = manager.SupportMembers;
        int supportCount = 0;
        // Counts support members whose holy has the enemy's holy as its AddAtkAtom; members whose
        // holy has no table row are skipped.
        for (int i = 0; i < supportMembers.Count; ++i)
        {
            CT_HolyInfos.Row HolyInfo = CT_HolyInfos.I[supportMembers[i].Attribute.HolyID];
            if (HolyInfo == null)
            {
                continue;
            }
            if (HolyInfo.AddAtkAtom == curAttrHoly)
            {
                ++supportCount;
            }
        }
        // Damage grows linearly with that count, e.g. base 100 and 3 members gives 300; zero
        // members gives 0 before clamping.
        float value = manager.BASE_HOLY_ATTACK_DAMAGE * supportCount;
        Table.Enumerations.SocialEffect effect = Table.Enumerations.SocialEffect.None;
        // The player's holy selects which Holy1..Holy5 effect row bounds the damage; any other
        // holy leaves SocialEffect.None.
        switch (abilityHoly)
        {
            case HolyID.Odius: effect = Table.Enumerations.SocialEffect.Holy1; break;
            case HolyID.Tirsha: effect = Table.Enumerations.SocialEffect.Holy2; break;
            case HolyID.Toninure: effect = Table.Enumerations.SocialEffect.Holy3; break;
            case HolyID.Feisis: effect = Table.Enumerations.SocialEffect.Holy4; break;
            case HolyID.Setinel: effect = Table.Enumerations.SocialEffect.Holy5; break;
        }
        if (RaidStaticData.CurRaidData != null && RaidStaticData.CurRaidData.Attribute != null)
        {
            CT_RaidEffectSettingInfos.Row data = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(
                                                       new string[] { "RaidID", "SocialEffect" },
                                                       new object[] { RaidStaticData.CurRaidData.Attribute.EnemyID, effect });
            if (data == null)
            {
                return 0;
            }
            // Clamped into the row's range, so e.g. 300 with MinDamage 500 becomes 500; with no
            // current raid or no row the result is 0.
            return Mathf.Clamp((int)value, (int)data.MinDamage, (int)data.MaxDamage);
        }
        return 0;
    }

    public static int GetDmgOfRaidSeasonStrike(BattleActor_Player_Raid player)
    {
        if (RaidStaticData.CurRaidData != null && RaidStaticData.CurRaidData.Attribute != null)
        {
            // Damage is the player's current ATK scaled by the raid's MemberCur value, then
            // bounded by the MixCard effect row.
            float value = player.CurAtk * RaidStaticData.CurRaidData.Attribute.MemberCur.Value;
            CT_RaidEffectSettingInfos.Row data = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(
                                                       new string[] { "RaidID", "SocialEffect" },
                                                       new object[] { RaidStaticData.CurRaidData.Attribute.EnemyID, Table.Enumerations.SocialEffect.MixCard });
            if (data == null)
            {
                return 0;
            }
            return Mathf.Clamp((int)value, (int)data.MinDamage, (int)data.MaxDamage);
        }
        return 0;
    }

    public static int GetDmgOfRaidBonusAttack(BattleManager_SocialRaid manager)
    {
        // Always treated as critical, so the base is Atk * Cia before clamping to the Bonus effect
        // row's range.
        float totalATK = GetActorAtkByCia(manager.Player.Atk, manager.Player.Cia, true);
        Table.Enumerations.SocialEffect effect = Table.Enumerations.SocialEffect.Bonus;
        CT_RaidEffectSettingInfos.Row data = CT_RaidEffectSettingInfos.I.Find<CT_RaidEffectSettingInfos.Row>(
                                                   new string[] { "RaidID", "SocialEffect" },
                                                   new object[] { RaidStaticData.CurRaidData.Attribute.EnemyID, effect });
        if (data == null)
        {
            return 0;
        }
        return Mathf.Clamp((int)totalATK, (int)data.MinDamage, (int)data.MaxDamage);
    }
    #endregion

    #region Raid boss相关函数
    /// <summary>
    /// Boos主动技使用时获取伤害or回复量值
    /// </summary>
    /// <param name="manager"></param>
    /// <param name="actor"></param>
    /// <param name="info"></param>
    /// <returns></returns>
    public static int GetRaidBossEventDmg(BattleManager_SocialRaid manager, BattleActor actor, Table.RaidPlayerEventInfos.Record info)
    {
        // The event total is split evenly across support members, e.g. TypeValue 900 with 3
        // members gives 300; Ab takes TypeValue as the amount, other value types scale the actor's
        // current ATK by it.
        float value = 0;
        switch (info.RaidEventType)
        {
            case Table.Enumerations.RaidEventType.Destroy:
                if (info.SkillValueType == Table.Enumerations.SkillValueType.Ab)
                {
                    value = info.TypeValue / manager.SupportMembers.Count;
                }
                else
                {
                    value = actor.CurAtk * info.TypeValue / manager.SupportMembers.Count;
                }
                break;
            case Table.Enumerations.RaidEventType.Heal:
                // Heal ignores SkillValueType and always splits TypeValue directly.
                value = info.TypeValue / manager.SupportMembers.Count;
                break;
        }
        // Event types other than Destroy and Heal yield 0.
        return (int)value;
    }
    #endregion
}
