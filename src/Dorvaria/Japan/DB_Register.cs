/*
 * Holds registration rows as a component table, reading each row's recommended family number from
 * the "Content" column and exposing the first instance to wake as the static I.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Register.Row))]
    public class DB_Register : DB_Event
    {
        [Serializable]
        new public class Row : DB_Event.Row
        {
            [xFieldName("Content")]
            public xXorInt RecommendedFamily = 0;

        }

        public static DB_Register I;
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
