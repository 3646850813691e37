namespace SSL
{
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
