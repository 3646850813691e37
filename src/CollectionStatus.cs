/// <summary>
/// State of a card collection (CollectionData): no data yet, cards still missing, all cards
/// gathered with the reward waiting, or reward taken.
/// </summary>
public enum CollectionStatus
{
    None,
    Ing,
    HasReward,
    Complete,
}
