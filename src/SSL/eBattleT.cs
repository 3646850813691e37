namespace SSL
{
    /// <summary>
    /// Result state of a battle record (BattleData.Status is stored as its int).
    /// </summary>
    public enum BattleStatus
    {
        None = 0,
        Ing,
        Win,
        Lose,
        EndBattleWin,
        EndBattleLose,
        Out,
    }

    /// <summary>
    /// Phase of the turn notice shown by ctrlBattle_GameStart.
    /// </summary>
    public enum BattleTurnStatus
    {
        Ready = 0,
        Complete,
    }

    /// <summary>
    /// Which part of a turn a history entry belongs to.
    /// </summary>
    public enum eBattleTurnT
    {
        None = 0,
        Main,
        Support,
        Momentum,
    }

    /// <summary>
    /// Kind of side taking part in a battle.
    /// </summary>
    public enum eBattlePlayerT
    {
        None = 0,
        User,
        Monster,
        RaidBoss,
        Max,
    }

    /// <summary>
    /// How a history entry attacked.
    /// </summary>
    public enum eBattleAttackT
    {
        None = 0,
        Normal,
        Skill,
        LinkSkill,
        ActiveSkill,
    }
}
