/*
 * Builds per-turn battle data for a raid fight between the user and a raid boss. A turn is made
 * for one formation, which sets the turn owner and its opponent and refreshes the owner's play
 * stats from its base stats. Boss actions are looked up in the boss's table row, found through the
 * monster in its ElementalSlot, and become a BattleHistory. That history is added to a turn only
 * for attack and skill turns. Restarting the user's side rebuilds its figure and buffs but keeps
 * its MMT value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SSL;
using Table;
using static Table.Enumerations;
using Mosframe;
using Dorvaria;
using Dorvaria.Japan;

public class sysSocialRaidBattlePipeline : sysBattlePipeline
{
    public sysSocialRaidBattlePipeline()
        : base()
    {
    }

    public BattleTurnContent BattleTurn_Make(eBattleFormationT currentTurn)
    {
        BattleTurnContent turnData = new BattleTurnContent();

        // The turn is stored in runStat_Turn as well as on the returned content. Any value other
        // than Player or Enemy leaves turnOwner and turnEnemy unset.
        this.runStat_Turn = currentTurn;

        turnData.Turn = this.runStat_Turn;

        switch (this.runStat_Turn)
        {
            case eBattleFormationT.Player:
                {
                    // Only the turn owner gets CopyTurn from its base stats; the opponent's play
                    // stats stay as they are.
                    this.Player.figure.statPlay.CopyTurn(this.Player.figure.statBase);
                    turnData.turnOwner = this.Player;
                    turnData.turnEnemy = this.Enemy;
                }
                break;

            case eBattleFormationT.Enemy:
                {
                    this.Enemy.figure.statPlay.CopyTurn(this.Enemy.figure.statBase);
                    turnData.turnOwner = this.Enemy;
                    turnData.turnEnemy = this.Player;
                }
                break;
        }

        return turnData;
    }

    public IEnumerator MakePlayerRaidRestart()
    {
        sysBattlePlayer user = this.Users.Player;

        user.formationT = SSL.eBattleFormationT.Player;
        user.playerT = eBattlePlayerT.User;

        // MMT is saved before Clear, MakePlayer and GenerateBattleInfo rebuild the figure, and it
        // is written back only after them, so it survives the restart; restoring it any earlier
        // would let the rebuild overwrite it.
        int mmtBackup = user.figure.statPlay.MMT;
        user.applyBuff.Clear();

        user.figure.statTurnSkip = 0;

        user.figure.Clear();
        user.figure.MakePlayer();

        user.GenerateBattleInfo();
        user.figure.statPlay.MMT = mmtBackup;

        yield break;
    }

    /// <summary>
    /// Empty, Skip and any other turn type fall through to ExceptionTarget.None.
    /// </summary>
    private ExceptionTarget ConvertToExceptionTarget(SocialRaidTurnType type)
    {
        switch (type)
        {
            case SocialRaidTurnType.Attack:
                return ExceptionTarget.Attack;
            case SocialRaidTurnType.Skill1:
                return ExceptionTarget.GeneralSkill;
            case SocialRaidTurnType.Skill2:
                return ExceptionTarget.LinkSkill;
            case SocialRaidTurnType.Skill3:
                return ExceptionTarget.HiddenSkill;
            default:
                return ExceptionTarget.None;
        }
    }

    public string raidBossTurnMessage
    {
        get;
        set;
    }

    private BattleHistory GetRaidBossAction(sysBattlePlayer user, SocialRaidTurnType type)
    {
        BattleHistory history = new BattleHistory();
        history.raidBossTurnT = type;
        history.deckSlotNum = DeckSlotNum.ElementalSlot;
        history.playerT = user.playerT;
        history.formationT = user.formationT;
        history.turnT = eBattleTurnT.Main;
        history.attackT = eBattleAttackT.Normal;

        MonsterData monsterData = user.partys[DeckSlotNum.ElementalSlot].data as MonsterData;

        // If the ElementalSlot holds no MonsterData, or the boss table has no row for its ID, the
        // history is returned as a plain Normal main turn with no critical and no skill.
        if (null == monsterData)
        {
            return history;
        }

        CT_RaidBossInfos.Row raidBossInfo = CT_RaidBossInfos.I[monsterData.ID];

        if (null == raidBossInfo)
        {
            return history;
        }

        // Range with int bounds excludes the upper bound, so the roll is 1 to 99. CP is scaled by
        // 100: with CP 0.25 the limit is 25, and rolls of 1 to 25 crit, which is 25 of 99
        // outcomes.
        int randomCritical = UnityEngine.Random.Range(1, 100);

        if (randomCritical <= (user.figure.statBase.CP * 100))
        {
            history.isCritical = true;
        }

        // ActiveSkill is the default that Skill1 to Skill3 keep; Attack switches back to Normal,
        // and Empty and Skip switch to None.
        history.attackT = eBattleAttackT.ActiveSkill;

        switch (type)
        {
            case SocialRaidTurnType.Empty:
                {
                    history.attackT = eBattleAttackT.None;
                }
                break;
            case SocialRaidTurnType.Attack:
                {
                    history.ex_AttackR = CT_SkillInfos.I[raidBossInfo.GeneralAttack];
                    history.attackT = eBattleAttackT.Normal;
                }
                break;
            case SocialRaidTurnType.Skill1:
                {
                    history.id_AttackSkill = (int)raidBossInfo.Skill01;
                }
                break;
            case SocialRaidTurnType.Skill2:
                {
                    history.id_AttackSkill = (int)raidBossInfo.Skill02;
                }
                break;
            case SocialRaidTurnType.Skill3:
                {
                    history.id_AttackSkill = (int)raidBossInfo.Skill03;
                }
                break;
            case SocialRaidTurnType.Skip:
                {
                    history.attackT = eBattleAttackT.None;
                }
                break;
        }

        // In this method only Skill1 to Skill3 set id_AttackSkill; a skill whose UseType is
        // Support turns the history into a support turn.
        if (0 != history.id_AttackSkill)
        {
            history.ex_SkillR = CT_SkillInfos.I[history.id_AttackSkill];
            if (history.ex_SkillR.UseType == SkillType.Support)
            {
                history.turnT = eBattleTurnT.Support;
            }
        }

        return history;
    }

    public void SetRaidBossPattern(SocialRaidRuleType type)
    {
        MonsterData raidBossMonsterData = Enemy.partys[DeckSlotNum.ElementalSlot].data as MonsterData;
        CT_RaidBossInfos.Row raidBossInfo = CT_RaidBossInfos.I[raidBossMonsterData.ID];
    }

    private void RaidBossBattleTurn_Generate(BattleTurnContent turnData, BattleHistory battleHistory, sysRaidTurnInfo raidTurn)
    {
        // Empty and Skip turns add nothing to Historys.
        switch (raidTurn.turnType)
        {
            case SocialRaidTurnType.Attack:
            case SocialRaidTurnType.Skill1:
            case SocialRaidTurnType.Skill2:
            case SocialRaidTurnType.Skill3:
                {
                    turnData.Historys.Add(battleHistory);
                }
                break;
        }
    }

}
