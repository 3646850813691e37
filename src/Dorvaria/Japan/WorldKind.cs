namespace Dorvaria.Japan
{
    /// <summary>
    /// World ids (CT_WorldInfos.WORLD_ID) under the names the world-clear quests use
    /// (DB_IntegratedData): each kind counts the clears of one integrated-data row.
    /// </summary>
    public static class WorldKind
    {
        public const int Dungeon = CT_WorldInfos.WORLD_ID.Main;             // DungeonClearCount
        public const int ArrivalGate = CT_WorldInfos.WORLD_ID.EdenFell;     // ArrvialClearCount
        public const int Normal = CT_WorldInfos.WORLD_ID.General;           // NormalClearCount
        public const int ElementDungeon = CT_WorldInfos.WORLD_ID.WeekDaily; // DayClearCount
        public const int Event = CT_WorldInfos.WORLD_ID.Event;              // EventClearCount
        public const int Guillria = CT_WorldInfos.WORLD_ID.Guerrilla;       // GuillriaClearCount
        public const int Arena = CT_WorldInfos.WORLD_ID.Arena;              // ArenaClearCount
        public const int Raid = CT_WorldInfos.WORLD_ID.SocialRaid;          // SocialraidClearCount
        public const int OuttownElement = CT_WorldInfos.WORLD_ID.Outpost;   // OutpostClearCount
    }
}
