/*
 * Shop table component; the first instance to run Awake becomes I, and any later instance is
 * ignored.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Shop.Row))]
    public class DB_CashShop : DB_Shop
    {
        /* Static Instance **************************************************/
        public static DB_CashShop I;

        /* Unity Callback ***************************************************/
        protected override void Awake()
        {
            base.Awake();
            if (I == null) { I = this; }
        }
        /// <summary>
        /// Hides the base indexer; the as cast returns null when the entry is not a shop row.
        /// </summary>
        public new Row this[long Key] { get { return base[Key] as Row; } }
    }
}
