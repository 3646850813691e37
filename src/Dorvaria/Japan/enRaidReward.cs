namespace Dorvaria.Japan
{
    /// <summary>
    /// Raid reward kinds as DB_ClosedRaid reads them from RO_RaidReward.RewardType
    /// (the same codes as RO_RaidReward.REWARD_TYPE): completion ranks 1-3, the opener,
    /// the finisher and a member's two clear rewards.
    /// </summary>
    public static class enRaidReward
    {
        public const int COMPLETE_FIRST  = RO_RaidReward.REWARD_TYPE.No1;
        public const int COMPLETE_SECOND = RO_RaidReward.REWARD_TYPE.No2;
        public const int COMPLETE_THIRD  = RO_RaidReward.REWARD_TYPE.No3;
        public const int OPEN            = RO_RaidReward.REWARD_TYPE.Opener;
        public const int KILL            = RO_RaidReward.REWARD_TYPE.Closer;
        public const int CLEAR_FIRST     = RO_RaidReward.REWARD_TYPE.Partner;
        public const int CLEAR_SECOND    = RO_RaidReward.REWARD_TYPE.Partner2;
    }
}
