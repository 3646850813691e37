/*
 * Applies one skill-effect row to a pair of battle players and records the results in a
 * BattleTurnContent. ApplyBuffTarget maps an effect type to the side it lands on, CalculateBuff
 * makes the immediate stat changes, CalculateDot makes the per-tick HP loss or gain, and IsDot
 * classifies a type. Both calculation methods read skillR for the type and values, change mostly
 * self and sometimes enemy, and find party entries through deckIdxSelf and deckIdxEnemy. In PVP
 * both scale amounts by the row's PvpValueRevision, and both write into statPlay, the live stats
 * of each player's figure. CalculateBuff's turnPlay flag decides which effects run on a given
 * call.
 */
using SSL;
using LitJson;
using Mosframe;
using Table;
using static Table.Enumerations;
using Dorvaria.Japan;

/// <summary>
/// 계산된 스킬랩 정보를 가진다.
/// BattleSystem에서 호출되며, 상황에따라 적 또는 아군에게 적용된다.
/// SkillType이 추가될 때마다 관련된 코드를 정리해야 한다.
/// </summary>
public class sysBuffInfo
{
    /// <summary>
    /// Skill table row that drives every calculation here: SkillType selects the switch case, and
    /// SkillValue, BuffValue, PvpValueRevision, DotMaxDmg and SkillID supply the numbers.
    /// CalculateBuff and CalculateDot do nothing while it is null; IsDot reads it with no null
    /// check.
    /// </summary>
    public CT_SkillInfos.Row        skillR;
    public CT_SkillEffectInfos.Row  skillER;

    public int remainTurn;

    /// <summary>
    /// Key into self.partys. The card- and monster-based cases of CalculateBuff, and DotCardHeal in
    /// CalculateDot, read that party entry's stat, rank and season info.
    /// </summary>
    public DeckSlotNum      deckIdxSelf;
    /// <summary>
    /// Player whose figure.statPlay most cases change, and whose applyBuff list AffectClear,
    /// Cleansing, BuffReflect and AbsorbShield trim. It must be non-null for either calculation to
    /// run.
    /// </summary>
    public sysBattlePlayer  self;

    /// <summary>
    /// Key into enemy.partys. CalculateDot reads it to size the card-based damage over time, so it
    /// must point at a valid entry whenever a CA-style dot or a Dot type is ticked.
    /// </summary>
    public DeckSlotNum      deckIdxEnemy;
    /// <summary>
    /// Other side of the effect. Its ATK and party stats set dot damage in CalculateDot, it gains
    /// HP from the sucking and charm drains, and it loses DEF and RES or gains a skipped turn in
    /// some CalculateBuff cases.
    /// </summary>
    public sysBattlePlayer  enemy;

    /// <summary>
    /// Maps an effect type to the side it is applied to: Enemy for damage-over-time, debuffs and
    /// status effects, Player for buffs, heal-over-time and resistances, and None for instant
    /// attacks, heals and removals.
    /// </summary>
    public static eBattleFormationT ApplyBuffTarget(Table.Enumerations.SkillAffectType type)
    {
        // Any type not listed in the switch, including those added to the enumeration later, falls
        // through to None.
        eBattleFormationT target = eBattleFormationT.None;
        switch (type) { 
        case SkillAffectType.DA:
        case SkillAffectType.CA:
        case SkillAffectType.DeckHeal:
        case SkillAffectType.CardHeal:
        case SkillAffectType.AffectClear:
        case SkillAffectType.NormalAttack:
        case SkillAffectType.DeBuffSpell:
        case SkillAffectType.Cleansing:
        case SkillAffectType.DAPass:
        case SkillAffectType.CAPass:
            // Instant effects, whose work CalculateBuff finishes in a single call.
            target = eBattleFormationT.None;
            break;
        case SkillAffectType.DotBlood:
        case SkillAffectType.DotBurns:
        case SkillAffectType.DotSucking:
        case SkillAffectType.DotFrozen:
        case SkillAffectType.DotPoison:
        case SkillAffectType.DABlood:
        case SkillAffectType.DABurns:
        case SkillAffectType.DASucking:
        case SkillAffectType.DAFrozen:
        case SkillAffectType.DAPoison:
        case SkillAffectType.CABlood:
        case SkillAffectType.CABurns:
        case SkillAffectType.CASucking:
        case SkillAffectType.CAFrozen:
        case SkillAffectType.CAPoison:
        case SkillAffectType.DeBuffATK:
        case SkillAffectType.DeBuffDEF:
        case SkillAffectType.DeBuffCP:
        case SkillAffectType.DeBuffSP:
        case SkillAffectType.DADot:
        case SkillAffectType.CADot:
        case SkillAffectType.DABlind:
        case SkillAffectType.CABlind:
        case SkillAffectType.DACharm:
        case SkillAffectType.CACharm:
        case SkillAffectType.DASilence:
        case SkillAffectType.CASilence:
        case SkillAffectType.DAChaos:
        case SkillAffectType.CAChaos:
            // Effects placed on the opposing side.
            target = eBattleFormationT.Enemy;
            break;
        case SkillAffectType.DotDeckHeal:
        case SkillAffectType.DotCardHeal:
        case SkillAffectType.BuffATK:
        case SkillAffectType.BuffDEF:
        case SkillAffectType.BuffCP:
        case SkillAffectType.BuffAbsorb:
        case SkillAffectType.BuffDeckShield:
        case SkillAffectType.BuffCardShield:
        case SkillAffectType.BuffReflect:
        case SkillAffectType.PSFrozenRes:
        case SkillAffectType.PSBlindRes:
        case SkillAffectType.PSSilenceRes:
        case SkillAffectType.PSChaosRes:
        case SkillAffectType.PSCharmRes:
        case SkillAffectType.AbsorbShield:
        case SkillAffectType.BuffBlindRes:
        case SkillAffectType.BuffChaosRes:
        case SkillAffectType.BuffCharmRes:
        case SkillAffectType.BuffSilenceRes:
        case SkillAffectType.BuffFrozenRes:
            // Effects placed on the caster's own side.
            target = eBattleFormationT.Player;
            break;
        }
        return target;
    }

    /// <summary>
    /// Applies the skill's immediate effect. turnPlay true runs the attack-multiplier effects (DA,
    /// CA and their variants). turnPlay false runs the DeBuff and resistance-buff effects and the
    /// non-attack branch of DABlind and CABlind. Heals, removals and the ATK, DEF, CP, absorb and
    /// shield buffs run whatever the flag. Stats change in place and are not bounded, except where
    /// a case clamps them.
    /// </summary>
    public void CalculateBuff(BattleTurnContent turnData, bool turnPlay = false)
    {
        // Leaves stats and turnData unchanged when the row or either player is missing.
        if (skillR == null || self == null || enemy == null)
            return;

        var skillValue = (float)skillR.SkillValue;
        var buffValue = (float)skillR.BuffValue;
        // Outside PVP the revision is 1, so it changes nothing. In PVP it scales only the cases
        // that multiply by it.
        var revision = 1.0f;
        if(turnData.isPVP)
        {
            revision = (float)skillR.PvpValueRevision;
        }

        switch (skillR.SkillType)
        {
            // Scales the current play ATK by SkillValue, truncating: ATK 150 with SkillValue 1.5
            // gives 225.
            case SkillAffectType.DA: 
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                }
                break;
            // Rebuilds ATK from the party's own stats, not from the current play ATK. For example,
            // card ATK 100 plus the turn owner's addATK 20 gives 120; addRate_ATK 0.5 makes it
            // 180; SkillValue 1.2 makes 216; rank StatAdd 1.1 gives (int)237.6 = 237;
            // SeasonMultiple 1.0 keeps 237, which becomes the new play ATK.
            case SkillAffectType.CA: 
                if (turnPlay == true)
                {
                    // The flat and percentage bonuses come from turnData.turnOwner, not from self.
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    // A Monster party without _monsterStatInfo, or any playerT other than User and
                    // Monster, leaves dmg at 0, so play ATK ends up 0.
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                        break;
                    }
                    // Rank and season multipliers each truncate to an integer, so a fraction is
                    // dropped at each step.
                    if ( party._RankInfo != null )
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                }
                break;
            // These pure damage-over-time types change nothing at cast time; their damage comes
            // from CalculateDot.
            case SkillAffectType.DotBlood:
            case SkillAffectType.DotBurns:
            case SkillAffectType.DotSucking:
            case SkillAffectType.DotPoison:
            break;
            // Besides its tick damage in CalculateDot, frost adds one pending skipped turn to the
            // enemy on the acting turn.
            case SkillAffectType.DotFrozen:
                if (turnPlay == true)
                {
                    enemy.figure.statTurnSkip += 1;
                }
                break;
            // Same ATK multiplier as DA; any dot or silence part of these types is handled
            // elsewhere.
            case SkillAffectType.DABlood:
            case SkillAffectType.DABurns:
            case SkillAffectType.DASucking:
            case SkillAffectType.DAPoison:
            case SkillAffectType.DASilence:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                }
                break;
            // DA multiplier plus one skipped turn for the enemy, both only on the acting turn.
            case SkillAffectType.DAFrozen:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                    enemy.figure.statTurnSkip += 1;
                }
                break;
            // Same party-based ATK formula as CA.
            case SkillAffectType.CABlood:
            case SkillAffectType.CABurns:
            case SkillAffectType.CASucking:
            case SkillAffectType.CAPoison:
            case SkillAffectType.CASilence:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                        break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                }
                break;
            // CA formula plus one skipped turn added to the enemy.
            case SkillAffectType.CAFrozen:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                        break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                    enemy.figure.statTurnSkip += 1;
                }
                break;
            // Heals a share of base HP capped at base HP: base 1000, SkillValue 0.1 and revision 1
            // heal 100, so play HP 950 becomes 1000 after the clamp.
            case SkillAffectType.DeckHeal:
                {
                    var heal = self.figure.statBase.HP * skillValue * revision;
                    self.figure.statPlay.HP += (int)heal;
                    if (self.figure.statPlay.HP > self.figure.statBase.HP)
                        self.figure.statPlay.HP = self.figure.statBase.HP;

                    // The turn total records the full computed heal (100 in the example above),
                    // not the 50 actually restored after clamping.
                    turnData.buffOnceHP += heal;
                }
                break;
            // Heals from the party's HP plus the turn owner's flat and percentage HP bonuses,
            // scaled by SkillValue. A Monster party without _monsterStatInfo heals 0.
            case SkillAffectType.CardHeal:
                {
                    var party = self.partys[deckIdxSelf];
                    var heal = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            heal = (float)party._cardStatInfo.HP + turnData.turnOwner.figure.statBase.addHP;
                            heal = heal + (heal * turnData.turnOwner.figure.statBase.addRate_HP);
                            heal *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if(party._monsterStatInfo != null)
                            {
                                heal = (float)party._monsterStatInfo.HP + turnData.turnOwner.figure.statBase.addHP;
                                heal = heal + (heal * turnData.turnOwner.figure.statBase.addRate_HP);
                                heal *= skillValue;
                            }
                            break;
                    }
                    // Only the rank multiplier applies here. Season info is not used for heals.
                    if (party._RankInfo != null)
                    {
                        heal = (int)(heal * party._RankInfo.StatAdd);
                    }
                    // Revision scales the HP actually added, while buffOnceHP below gets the
                    // unscaled amount. The clamp keeps HP at or below base HP.
                    self.figure.statPlay.HP += (int)(heal * revision);
                    if (self.figure.statPlay.HP > self.figure.statBase.HP)
                        self.figure.statPlay.HP = self.figure.statBase.HP;

                    turnData.buffOnceHP += heal;
                }
                break;
            // Heal-over-time types do their work in CalculateDot.
            case SkillAffectType.DotDeckHeal:
            case SkillAffectType.DotCardHeal:
            break;
            // Removes up to (int)SkillValue entries from the front of self.applyBuff (2.7 removes
            // 2), stopping early once the list is empty.
            case SkillAffectType.AffectClear:
                {
                    var cnt = (int)skillValue;
                    for (var i = 0; i < cnt; ++i)
                    {
                        if (self.applyBuff.Count == 0)
                            break;
                        self.applyBuff.RemoveAt(0);
                    }
                }
                break;
            // Calls enemy.BuffRemove(true) up to (int)SkillValue times. The count check before
            // each call ends the loop as soon as the enemy has no entries left.
            case SkillAffectType.DeBuffSpell:
                {
                    var cnt = (int)skillValue;
                    for (var i = 0; i < cnt; ++i)
                    {
                        if (enemy.applyBuff.Count == 0)
                            break;
                        enemy.BuffRemove(true);
                    }
                }
                break;   
            // Raises ATK by a fraction of the current play ATK: ATK 200 with BuffValue 0.25 adds
            // 50.
            case SkillAffectType.BuffATK:
                {
                    var buff = self.figure.statPlay.ATK * buffValue;
                    self.figure.statPlay.ATK += (int)buff;
                    // The stat gets the unscaled amount, while the turn total gets it multiplied
                    // by revision.
                    turnData.buffATK += (buff * revision);
                }
                break;
            // A flat DEF bonus of BuffValue times revision, truncated when added to the stat.
            case SkillAffectType.BuffDEF:
                {
                    var buff = buffValue * revision;
                    self.figure.statPlay.DEF += (int)buff;
                    turnData.buffDEF += (buff);
                }
                break;
            // Raises CP by a fraction of its current play value, with no truncation and no
            // revision.
            case SkillAffectType.BuffCP:
                {
                    var buff = self.figure.statPlay.CP * buffValue;
                    self.figure.statPlay.CP += buff;
                    turnData.buffCP += (buff);
                }
                break;
            // Adds BuffValue to RES as a flat amount, with no revision.
            case SkillAffectType.BuffAbsorb:
                {
                    var buff = buffValue;
                    self.figure.statPlay.RES += buff;
                    turnData.buffRES += (buff);
                }
                break;
            // Adds a shield to DEF sized from base HP: base HP 2000, BuffValue 0.1 and revision 1
            // add 200.
            case SkillAffectType.BuffDeckShield:
                {
                    var buff = self.figure.statBase.HP * buffValue * revision;
                    self.figure.statPlay.DEF += (int)buff;
                    turnData.buffDEF += (buff);
                }
                break;
            // Adds a shield to DEF sized from party HP: HP 500 with no bonuses and BuffValue 0.2
            // gives 600; StatAdd 1.0 keeps 600; a PVP revision of 0.5 makes it 300.
            case SkillAffectType.BuffCardShield:
                {
                    var party = self.partys[deckIdxSelf];
                    var buff = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            buff = (float)party._cardStatInfo.HP + turnData.turnOwner.figure.statBase.addHP;
                            buff = buff + (buff * turnData.turnOwner.figure.statBase.addRate_HP);
                            // Grows the amount by BuffValue rather than replacing it, so the
                            // factor is 1 + BuffValue, unlike the heal above.
                            buff += (buff * buffValue);
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                buff = (float)party._monsterStatInfo.HP + turnData.turnOwner.figure.statBase.addHP;
                                buff = buff + (buff * turnData.turnOwner.figure.statBase.addRate_HP);
                                buff += (buff * buffValue);
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        buff = (int)(buff * party._RankInfo.StatAdd);
                    }
                    // Revision applies after the rank multiplier, and there is no season step.
                    buff = buff * revision;
                    self.figure.statPlay.DEF += (int)buff;
                    turnData.buffDEF += (buff);
                }
                break;
            // Lowers ATK by a share of base ATK, never below 0: base 200 with BuffValue 0.3 gives
            // 60, and play ATK 40 caps the cut at 40, leaving 0.
            case SkillAffectType.DeBuffATK:
                if (turnPlay == false)
                {
                    var buff = self.figure.statBase.ATK * buffValue;
                    // Caps the cut at the current play ATK so the stat does not go negative.
                    if (self.figure.statPlay.ATK < (int)buff)
                        buff = self.figure.statPlay.ATK;

                    self.figure.statPlay.ATK -= (int)buff;
                    // The turn total gets the capped amount times revision, while the stat loses
                    // the unscaled amount.
                    turnData.buffATK -= (buff * revision);
                }
                break;
            // A flat DEF cut of BuffValue times revision, capped at the current play DEF so DEF
            // stops at 0.
            case SkillAffectType.DeBuffDEF:
                if (turnPlay == false)
                {
                    var buff = buffValue * revision;
                    if (self.figure.statPlay.DEF < (int)buff)
                        buff = self.figure.statPlay.DEF;

                    self.figure.statPlay.DEF -= (int)buff;
                    turnData.buffDEF -= (buff);
                }
                break;
            // Lowers CP by a share of base CP, capped at the current play CP.
            case SkillAffectType.DeBuffCP:
                if (turnPlay == false)
                {
                    var buff = self.figure.statBase.CP * buffValue;
                    if (self.figure.statPlay.CP < buff)
                        buff = self.figure.statPlay.CP;

                    self.figure.statPlay.CP -= buff;
                    turnData.buffCP -= (buff);
                }
                break;
            // Lowers SR by a share of base SR, capped at the current SR; the total goes to
            // turnData.buffSR.
            case SkillAffectType.DeBuffSP:
                if (turnPlay == false)
                {
                    var buff = self.figure.statBase.SR * buffValue;
                    if (self.figure.statPlay.SR < buff)
                        buff = self.figure.statPlay.SR;

                    self.figure.statPlay.SR -= buff;
                    turnData.buffSR -= (buff);
                }
                break;
            // On the acting turn, ATK is forced to 1 whatever its previous value.
            case SkillAffectType.DADot:
            case SkillAffectType.CADot:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = 1;
                }
                break;
            // Removes every AbsorbShield entry from self.applyBuff, so the two shield types do not
            // stay on the same player together; the AbsorbShield case does the reverse.
            case SkillAffectType.BuffReflect:
                if (turnPlay == true)
                {
                    // Walks from the end so removing an entry does not shift the indexes still to
                    // be visited.
                    for (var i = self.applyBuff.Count-1; i >=0; i--)
                    {
                        if (self.applyBuff[i].skillR.SkillType== SkillAffectType.AbsorbShield)
                        {
                            var buff = self.applyBuff[i];
                            self.applyBuff.Remove(buff);
                        }                        
                    }                                         
                }
                break;   
            // On the acting turn, ATK is multiplied by SkillValue. On the other pass, ATK drops to
            // 1% and the turn's ATK buff total is reset.
            case SkillAffectType.DABlind:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                }
                else
                {
                    // Truncates to 1%: ATK 250 becomes 2, and any ATK under 100 becomes 0.
                    var buff = self.figure.statPlay.ATK *0.01f;
                    self.figure.statPlay.ATK = (int)buff;
                    turnData.buffATK = 0;
                }
                break;
            // On the acting turn, ATK is rebuilt with the CA formula. On the other pass, ATK is
            // reduced to 1% as in DABlind.
            case SkillAffectType.CABlind:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                }
                else
                {
                    // Same 1% truncation as DABlind; turnData.buffATK is overwritten with 0, not
                    // reduced.
                    var buff = self.figure.statPlay.ATK * 0.01f;
                    self.figure.statPlay.ATK = (int)buff;
                    turnData.buffATK = 0;
                }
                break;
            // The resistance buffs multiply the resistance by BuffValue, so a value below 1 lowers
            // it and 0 clears it. They run only when turnPlay is false.
            case SkillAffectType.BuffBlindRes:
                if (turnPlay == false)
                {
                    self.figure.statPlay.BLINDRES *= buffValue;
                }
                break;
            case SkillAffectType.BuffChaosRes:
                if (turnPlay == false)
                {
                    self.figure.statPlay.CHAOSRES *= buffValue;
                }
                break;
            case SkillAffectType.BuffCharmRes:
                if (turnPlay == false)
                {
                    self.figure.statPlay.CHARMRES *= buffValue;
                }
                break;
            case SkillAffectType.BuffFrozenRes:
                if (turnPlay == false)
                {
                    self.figure.statPlay.FREEZRES *= buffValue;
                }
                break;
            case SkillAffectType.BuffSilenceRes:
                if (turnPlay == false)
                {
                    self.figure.statPlay.SILENCERES *= buffValue;
                }
                break;
            // A normal attack changes no stats here.
            case SkillAffectType.NormalAttack:
            break;  
            // Calls self.BuffRemove(false) up to (int)SkillValue times, stopping when
            // self.applyBuff is empty.
            case SkillAffectType.Cleansing:
            {
                var cnt = (int)skillValue;
                for (var i = 0; i < cnt; ++i)
                {
                    if (self.applyBuff.Count == 0)
                        break;
                    self.BuffRemove(false);
                }
            }
            break;
            // DA multiplier plus the enemy's DEF and RES set to 0 on the acting turn.
            case SkillAffectType.DAPass:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                    enemy.figure.statPlay.DEF = 0;
                    enemy.figure.statPlay.RES = 0;
                }
                break;
            // CA formula plus the enemy's DEF and RES set to 0.
            case SkillAffectType.CAPass:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                        break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                    enemy.figure.statPlay.DEF = 0;
                    enemy.figure.statPlay.RES = 0;
                }
                break;
            // DA multiplier plus one skipped turn for the enemy. The HP drain itself happens in
            // CalculateDot.
            case SkillAffectType.DACharm:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                    enemy.figure.statTurnSkip += 1;
                }
                break;
            // CA formula plus one skipped turn for the enemy.
            case SkillAffectType.CACharm:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                        break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg += dmg * turnData.turnOwner.figure.statBase.addRate_ATK;
                                dmg *= skillValue;
                            }
                        break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                    enemy.figure.statTurnSkip += 1;
                }
                break;
            // Only the ATK multiplier applies here; CalculateDot does nothing for this type.
            case SkillAffectType.DAChaos:
                if (turnPlay == true)
                {
                    self.figure.statPlay.ATK = (int)(self.figure.statPlay.ATK * skillValue);
                }
                break;
            // Only the CA ATK formula applies here.
            case SkillAffectType.CAChaos:
                if (turnPlay == true)
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                            dmg *= skillValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnOwner.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnOwner.figure.statBase.addRate_ATK);
                                dmg *= skillValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    self.figure.statPlay.ATK = (int)dmg;
                }
                break;
            // Removes every BuffReflect entry from self.applyBuff, walking backward for the same
            // index reason as the BuffReflect case.
            case SkillAffectType.AbsorbShield:
                if (turnPlay == true)
                {
                    for (var i = self.applyBuff.Count - 1; i >= 0; i--)
                    {
                        if (self.applyBuff[i].skillR.SkillType == SkillAffectType.BuffReflect)
                        {
                            var buff = self.applyBuff[i];
                            self.applyBuff.Remove(buff);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Applies one tick of an over-time effect. Damage cases size the amount from the enemy's
    /// stats, take it from self's HP and floor HP at 0. Heal cases add to self's HP and cap it at
    /// base HP. Every amount is capped by DotMaxDmg when that is non-zero. Types that only act at
    /// cast time fall into empty cases.
    /// </summary>
    public void CalculateDot(BattleTurnContent turnData)
    {
        // Without a row or both players the tick does nothing, and the turn counters stay
        // unchanged.
        if (skillR == null || self == null || enemy == null)
            return;

        var buffValue = (float)skillR.BuffValue;
        var revision = 1.0f;
        if(turnData.isPVP)
        {
            revision = (float)skillR.PvpValueRevision;
        }
        switch (skillR.SkillType)
        {
            // The instant attacks have no per-tick part.
            case SkillAffectType.DA: break;
            case SkillAffectType.CA: break;
            // Blood damage scales with the enemy party's ATK and the turn enemy's ATK bonuses.
            case SkillAffectType.DotBlood:
            case SkillAffectType.CABlood:
                {
                    // Reads the enemy's party, not self's. A Monster entry without
                    // _monsterStatInfo gives 0 damage.
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            // Grows the amount by BuffValue: 100 ATK with BuffValue 0.5 gives 150,
                            // not 50.
                            dmg = dmg + (dmg * buffValue);
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                                dmg = dmg + (dmg * buffValue);
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);

                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    // Revision applies after the rank and season multipliers.
                    dmg = dmg * revision;
                    // A DotMaxDmg of 0 means no cap. With a cap of 300, a computed 500 deals 300.
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    // The turn counter for each dot kind goes down by the damage dealt, so it
                    // builds up as a negative total. HP is floored at 0 after the subtraction.
                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBlood -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Burn damage uses the same formula, cap and HP floor as blood, but records into
            // dotBurns.
            case SkillAffectType.DotBurns:
            case SkillAffectType.CABurns:
                {
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            dmg = dmg + (dmg * buffValue);
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                                dmg = dmg + (dmg * buffValue);
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBurns -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Drains HP from self to the enemy and records the amount against the skill's ID in
            // turnData.backSkill.
            case SkillAffectType.DotSucking:
            case SkillAffectType.CASucking:
                {
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            // Unlike blood and burns, this sets the amount to a fraction of the
                            // ATK: 100 ATK with BuffValue 0.5 gives 50.
                            dmg *= buffValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                                dmg *= buffValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    // The subtractions use the full amount, even if self has less HP left than
                    // that.
                    turnData.dotSucking -= (int)dmg;
                    turnData.backSkill.Set((int)skillR.SkillID, (int)dmg);
                    self.figure.statPlay.HP -= (int)dmg;
                    // The enemy's gain is capped at its base HP, so part of the drained amount can
                    // be lost.
                    enemy.figure.statPlay.HP += (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                    if (enemy.figure.statPlay.HP > enemy.figure.statBase.HP)
                        enemy.figure.statPlay.HP = enemy.figure.statBase.HP;
                }
                break;
            // Frost tick damage uses the fraction formula, recorded into dotFrozen; its skipped
            // turn is added in CalculateBuff.
            case SkillAffectType.DotFrozen:
            case SkillAffectType.CAFrozen:
                {
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            dmg *= buffValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                                dmg *= buffValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotFrozen -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Poison tick damage uses the fraction formula, recorded into dotPoison.
            case SkillAffectType.DotPoison:
            case SkillAffectType.CAPoison:
                {
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            dmg *= buffValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                                dmg *= buffValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotPoison -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Direct-attack variant: BuffValue times the enemy's base ATK, times revision, with no
            // party, rank or season factors. Base ATK 300 with BuffValue 0.1 deals 30.
            case SkillAffectType.DABlood:
                {
                    var dmg = (enemy.figure.statBase.ATK * buffValue);
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBlood -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Same base-ATK formula as DABlood, recorded into dotBurns.
            case SkillAffectType.DABurns:
                {
                    var dmg = (enemy.figure.statBase.ATK * buffValue);
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBurns -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Same base-ATK formula, drained into the enemy's HP capped at its base HP, and
            // recorded in backSkill under the skill's ID.
            case SkillAffectType.DASucking:
                {
                    var dmg =(enemy.figure.statBase.ATK * buffValue);
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    enemy.figure.statPlay.HP += (int)dmg;
                    turnData.dotSucking -= (int)dmg;
                    turnData.backSkill.Set((int)skillR.SkillID, (int)dmg);
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                    if (enemy.figure.statPlay.HP > enemy.figure.statBase.HP)
                        enemy.figure.statPlay.HP = enemy.figure.statBase.HP;
                }
                break;
            // Same base-ATK formula, recorded into dotFrozen.
            case SkillAffectType.DAFrozen:
                {
                    var dmg = (enemy.figure.statBase.ATK * buffValue);
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotFrozen -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Same base-ATK formula, recorded into dotPoison.
            case SkillAffectType.DAPoison:
                {
                    var dmg = enemy.figure.statBase.ATK * buffValue;
                    dmg = dmg * revision;

                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotPoison -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // Instant heals were fully applied in CalculateBuff.
            case SkillAffectType.DeckHeal:
            case SkillAffectType.CardHeal:
                break;
            // Heals a share of self's base HP each tick: base 1000, BuffValue 0.05 and revision 1
            // heal 50, capped by DotMaxDmg and then by base HP.
            case SkillAffectType.DotDeckHeal:
                {
                    var dmg = self.figure.statBase.HP * buffValue;
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP += (int)dmg;
                    turnData.dotHP += (int)dmg;
                    if (self.figure.statPlay.HP > self.figure.statBase.HP)
                        self.figure.statPlay.HP = self.figure.statBase.HP;
                }
                break;
            // Heals from self's party HP. The flat and percentage HP bonuses here come from
            // turnData.turnEnemy.
            case SkillAffectType.DotCardHeal:
                {
                    var party = self.partys[deckIdxSelf];
                    var dmg = 0f;
                    switch (self.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.HP + turnData.turnEnemy.figure.statBase.addHP;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_HP);
                            dmg = dmg * buffValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if(party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.HP + turnData.turnEnemy.figure.statBase.addHP;
                                dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_HP);
                                dmg = dmg * buffValue;
                            }
                            break;
                    }

                    // Here revision applies before the rank multiplier, and there is no season
                    // step.
                    dmg = dmg * revision;
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP += (int)dmg;
                    turnData.dotHP += (int)dmg;
                    if (self.figure.statPlay.HP > self.figure.statBase.HP)
                        self.figure.statPlay.HP = self.figure.statBase.HP;
                }
                break;
            // These types have no per-tick effect; their changes were made in CalculateBuff.
            case SkillAffectType.AffectClear:
                break;
            case SkillAffectType.BuffATK:
                break;
            case SkillAffectType.BuffDEF:
                break;
            case SkillAffectType.BuffCP:
                break;
            case SkillAffectType.BuffAbsorb:
                break;
            case SkillAffectType.BuffDeckShield:
                break;
            case SkillAffectType.BuffCardShield:
                break;
            case SkillAffectType.DeBuffATK:
                break;
            case SkillAffectType.DeBuffDEF:
                break;
            case SkillAffectType.DeBuffCP:
                break;
            case SkillAffectType.DeBuffSP:
                break;
            case SkillAffectType.NormalAttack:
                break;
            case SkillAffectType.DeBuffSpell:
                break;
            // Same base-ATK formula as the DA dots, but recorded into dotBlood.
            case SkillAffectType.DADot:
                {
                    var dmg = (enemy.figure.statBase.ATK * buffValue);
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBlood -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            // CA-style fraction formula from the enemy party with rank and season multipliers,
            // also recorded into dotBlood.
            case SkillAffectType.CADot:
                {
                    var party = enemy.partys[deckIdxEnemy];
                    var dmg = 0f;
                    switch (enemy.playerT)
                    {
                        case eBattlePlayerT.User:
                            dmg = (float)party._cardStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                            dmg = dmg + (dmg * turnData.turnEnemy.figure.statBase.addRate_ATK);
                            dmg *= buffValue;
                            break;
                        case eBattlePlayerT.Monster:
                            if (party._monsterStatInfo != null)
                            {
                                dmg = (float)party._monsterStatInfo.ATK + turnData.turnEnemy.figure.statBase.addATK;
                                dmg += dmg * turnData.turnEnemy.figure.statBase.addRate_ATK;
                                dmg *= buffValue;
                            }
                            break;
                    }
                    if (party._RankInfo != null)
                    {
                        dmg = (int)(dmg * party._RankInfo.StatAdd);
                    }
                    if( party._SeasonInfo != null )
                    {
                        dmg = (int)(dmg * party._SeasonInfo.SeasonMultiple);
                    }
                    dmg = dmg * revision;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.dotBlood -= (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                }
                break;
            case SkillAffectType.BuffReflect:
                break;
            case SkillAffectType.DABlind:
                break;
            case SkillAffectType.CABlind:
                break;
            // Drains a share of self's own base HP to the enemy: base 1200 with BuffValue 0.05
            // moves 60, capped by DotMaxDmg, and is recorded into dotCharm and backSkill.
            case SkillAffectType.DACharm:
            case SkillAffectType.CACharm:
                {
                    var dmg = 0f;

                    // No PVP revision applies to the charm drain.
                    dmg = self.figure.statBase.HP * buffValue;
                    if (skillR.DotMaxDmg != 0 && dmg > (float)skillR.DotMaxDmg)
                    {
                        dmg = (float)skillR.DotMaxDmg;
                    }

                    turnData.dotCharm -= (int)dmg;
                    self.figure.statPlay.HP -= (int)dmg;
                    turnData.backSkill.Set((int)skillR.SkillID, (int)dmg);
                    enemy.figure.statPlay.HP += (int)dmg;
                    if (self.figure.statPlay.HP < 0)
                        self.figure.statPlay.HP = 0;
                    if (enemy.figure.statPlay.HP > enemy.figure.statBase.HP)
                        enemy.figure.statPlay.HP = enemy.figure.statBase.HP;
                }
                break;
            // Cleansing, the passive resistances and chaos have no per-tick effect.
            case SkillAffectType.Cleansing:
                break;
            case SkillAffectType.PSFrozenRes:
                break;
            case SkillAffectType.PSBlindRes:
                break;
            case SkillAffectType.PSSilenceRes:
                break;
            case SkillAffectType.PSChaosRes:
                break;
            case SkillAffectType.PSCharmRes:
                break;
            case SkillAffectType.DAChaos:
                break;
            case SkillAffectType.CAChaos:
                break;
        }
    }

    /// <summary>
    /// Reports whether the effect counts as over-time. This includes the dot-carrying attacks,
    /// heal-over-time, ATK and CP buffs, and all debuffs and status effects, while shields, DEF and
    /// absorb buffs and the resistances return false. skillR must be set, since it is read without
    /// a check.
    /// </summary>
    public bool IsDot()
    {
        switch(skillR.SkillType)
        {
            case SkillAffectType.BuffDEF:           return false;
            case SkillAffectType.BuffAbsorb:        return false;
            case SkillAffectType.BuffDeckShield:    return false;
            case SkillAffectType.BuffCardShield:    return false;
            case SkillAffectType.BuffReflect:       return false;
            case SkillAffectType.PSFrozenRes:       return false;
            case SkillAffectType.PSBlindRes:        return false;
            case SkillAffectType.PSSilenceRes:      return false;
            case SkillAffectType.PSChaosRes:        return false;
            case SkillAffectType.PSCharmRes:        return false;
            case SkillAffectType.AbsorbShield:      return false;
            case SkillAffectType.BuffBlindRes:      return false;
            case SkillAffectType.BuffChaosRes:      return false;
            case SkillAffectType.BuffCharmRes:      return false;
            case SkillAffectType.BuffSilenceRes:    return false;
            case SkillAffectType.BuffFrozenRes:     return false;


            // The types below return true.
            case SkillAffectType.DABlood:           return true;
            case SkillAffectType.DABurns:           return true;
            case SkillAffectType.DASucking:         return true;
            case SkillAffectType.DAFrozen:          return true;
            case SkillAffectType.DAPoison:          return true;
            case SkillAffectType.CABlood:           return true;
            case SkillAffectType.CABurns:           return true;
            case SkillAffectType.CASucking:         return true;
            case SkillAffectType.CAFrozen:          return true;
            case SkillAffectType.CAPoison:          return true;
            case SkillAffectType.DotDeckHeal:       return true;
            case SkillAffectType.DotCardHeal:       return true;
            case SkillAffectType.BuffATK:           return true;
            case SkillAffectType.BuffCP:            return true;
            case SkillAffectType.DeBuffATK:         return true;
            case SkillAffectType.DeBuffDEF:         return true;
            case SkillAffectType.DeBuffCP:          return true;
            case SkillAffectType.DeBuffSP:          return true;
            case SkillAffectType.DADot:             return true;
            case SkillAffectType.CADot:             return true;
            case SkillAffectType.DABlind:           return true;
            case SkillAffectType.CABlind:           return true;
            case SkillAffectType.DACharm:           return true;
            case SkillAffectType.CACharm:           return true;
            case SkillAffectType.DASilence:         return true;
            case SkillAffectType.CASilence:         return true;
            case SkillAffectType.DAChaos:           return true;
            case SkillAffectType.CAChaos:           return true;
        }
        // Types not listed return false; this covers DA, CA, the instant heals, removals, normal
        // attack, the pass attacks, and the pure DotBlood, DotBurns, DotSucking, DotFrozen and
        // DotPoison types.
        return false;
    }

};
