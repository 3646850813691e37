using System;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Base of the game's code tables (CT_*): rows loaded from the table file named after the
    /// table (see Mosframe/xUnityTable.cs), keyed by their first column, found by key
    /// (this[key]) or by field (Find, Finds).
    /// </summary>
    public class CT_Base : xUnityObjectTable
    {
        [Serializable]
        public class Row : xObject
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// A stat at Level on a straight line from Min (level 1) to Max (MaxLevel). At or below
        /// level 1, or when MaxLevel is 1 or less, it is Min.
        /// </summary>
        public static float GetStatus(float Min, float Max, float MaxLevel, float Level)
        {
            if (MaxLevel <= 1 || Level <= 1) return Min;
            if (Level > MaxLevel) Level = MaxLevel;
            return Min + (Max - Min) * (Level - 1) / (MaxLevel - 1);
        }
    }
}
