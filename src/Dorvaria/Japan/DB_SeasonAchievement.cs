/*
 * Exposes the season achievement table through the static I, reusing the achievement event row
 * type, so the indexer returns the base achievement rows under the same Row name.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_AchievEvent.Row))]
    public class DB_SeasonAchievement : DB_AchievEvent
    {
        public static DB_SeasonAchievement I;
        new public Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }

        protected override void Awake()
        {
            base.Awake();

            if (I == null)
                I = this;
        }
    }
}
