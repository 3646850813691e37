/*
 * Registers the daily achievement table as a DB_AchievEvent subclass that reuses
 * DB_AchievEvent.Row unchanged. It adds a typed singleton I, set by the first instance through
 * Awake, and a casting indexer.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_AchievEvent.Row))]
    public class DB_DailyAchievement : DB_AchievEvent
    {
        //--------------------------------------------------
        public static DB_DailyAchievement    I;

        //--------------------------------------------------
        // Override
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (DB_DailyAchievement.I == null)
                DB_DailyAchievement.I = this;
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_AchievEvent.Row this[long Key]
        {
            // This is a direct cast, so any value that is not a DB_AchievEvent.Row throws
            // InvalidCastException.
            get { return (DB_AchievEvent.Row)base[Key]; }
        }
    }
}
