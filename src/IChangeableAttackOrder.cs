using SSL.Battle;

/// <summary>
/// A battle whose first mover is not always the player (BattleManager_Arena).
/// </summary>
public interface IChangeableAttackOrder
{
    BattleActor GetFirstActor();
}
