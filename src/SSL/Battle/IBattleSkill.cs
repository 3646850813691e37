namespace SSL.Battle
{
    /// <summary>
    /// Something a battle actor can cast. Returns the damage dealt, or int.MinValue when it deals
    /// none. Implemented by BattleSkill.
    /// </summary>
    public interface IBattleSkill
    {
        int Excute(int turnCount, BattleActor caster, BattleActor target = null);
    }
}
