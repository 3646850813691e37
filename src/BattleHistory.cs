using System.Collections.Generic;

using SSL;
using SSLServer.Packet;
using Dorvaria.Japan;
using static Table.Enumerations;

/// <summary>
/// BattleHistory
/// 배틀 연출용 정보
/// </summary>
public class BattleHistory
{
    public DeckSlotNum deckSlotNum;	// 시전한 카드

    public eBattlePlayerT playerT;	// type of card user player (auto or user)
    public eBattleFormationT formationT;	// type of card formation (back or front)
    public eBattleTurnT turnT;		// type of card turn (1 or 2)
    public eBattleAttackT attackT;	// type of card attack

    // normal info
    public int id_AttackNormal;
    // skill info
    public CT_SkillInfos.Row ex_AttackR;
    public CT_SkillEffectInfos.Row ex_AttackER;
    public int id_AttackSkill;
    public CT_SkillInfos.Row ex_SkillR;
    public CT_SkillEffectInfos.Row ex_SkillER;

    // critical info
    public bool isCritical = false;
    // holy info
    public float attackPoint_normal = 0;
    public float attackPoint_skill = 0;
    public float attackPoint_holy = 0;
    public float attackPoint_critical = 0;
    public float attackPoint_adventage = 0;
    public float attackPoint = 0;
    public int attackPercent_skill = 0;
    public int attackPercent_holy = 0;
    public Dorvaria.Japan.CT_HolyInfos.Row holyRecord;
    public int attackPercent_critical = 0;
    public int attackPercent_adventage = 0;

    // links info
    public List<DeckSlotNum> ex_DeckLinks = new List<DeckSlotNum>();

    // for reaction chain info
    public float damagePoint_normal = 0;
    public float damagePoint_reg = 0;
    public float damagePoint_adventage = 0;
    public float damagePoint_def = 0;
    public float damagePoint = 0;
    public Table.Enumerations.SocialRaidTurnType raidBossTurnT;

    /// <summary>
    /// Resets only the slot, the four type fields and the two attack ids. Attack and damage points,
    /// percents, table rows, isCritical and ex_DeckLinks keep their previous values.
    /// </summary>
    public void Clear()
    {
        deckSlotNum = DeckSlotNum.ElementalSlot;
        playerT = eBattlePlayerT.None;
        formationT = eBattleFormationT.None;
        turnT = eBattleTurnT.None;
        attackT = eBattleAttackT.None;

        id_AttackNormal = 0;
        id_AttackSkill = 0;
    }

    /// <summary>
    /// Copies the fields Clear resets, plus damagePoint. Everything else on this instance,
    /// including ex_DeckLinks and the table rows, stays as it was. data must not be null.
    /// </summary>
    public void Copy(BattleHistory data)
    {
        deckSlotNum = data.deckSlotNum;
        playerT = data.playerT;
        formationT = data.formationT;
        turnT = data.turnT;
        attackT = data.attackT;

        id_AttackNormal = data.id_AttackNormal;
        id_AttackSkill = data.id_AttackSkill;

        damagePoint = data.damagePoint;
    }
}
