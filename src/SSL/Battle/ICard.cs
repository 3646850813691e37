namespace SSL.Battle
{
    /// <summary>
    /// A card's raw numbers, as BattleCalculator reads them. Implemented by BattleCard.
    /// </summary>
    public interface ICard
    {
        int GetHp();
        int GetAtk();
        float GetRankStat();
        float GetSeasonStat();

        float GetAddedHp();
        float GetAddedHpRate();
        float GetAddedAtk();
        float GetAddedAtkRate();
    }
}
