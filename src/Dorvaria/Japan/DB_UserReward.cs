/*
 * Holds user reward rows whose attribute block carries event text and a reward map. The map is
 * turned into a list of item entries as it is assigned. GetUserReward returns the first row of the
 * static I, or null when the table is empty.
 */
using System.Collections.Generic;
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_UserReward.Row))]
    public class DB_UserReward : DB_Event
    {
        [Serializable]
        public new class Row : DB_Event.Row
        {
            public Attributes Attribute = new Attributes(string.Empty);
            /// <summary>
            /// addBufferDays comes from the "ContentType" column and rewardTermDays from the "Use"
            /// column.
            /// </summary>
            [xFieldName("ContentType")]
            public xXorInt addBufferDays = 0;
            [xFieldName("Use")]
            public xXorInt rewardTermDays = 0;

            [Serializable]
            public new class Attributes : DB_Base.Row.Attributes
            {

                public EVENT_INFO Attr = new EVENT_INFO(string.Empty);
                public List<ITEM_INFO> RewardList = new List<ITEM_INFO>();
                public xJsonData Rewards
                {
                    // Each assignment appends to RewardList rather than replacing it. Each map
                    // entry's value text is split on commas, so key "1" with text "gold,Coin,500"
                    // yields ItemType "gold", ItemName "Coin" and ItemCnt "500".
                    set
                    {
                        var list = (Dictionary<string, xJsonData>)value;
                        foreach (var item in list)
                        {
                            RewardList.Add(new ITEM_INFO(item.Key, item.Value.ToString().Split(',')));
                        }
                    }
                }

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
                [Serializable]
                public class EVENT_INFO : xRemoteAttributes
                {
                    public string Main = string.Empty;
                    public string Date = string.Empty;

                    public EVENT_INFO(string JsonString) : base(JsonString) { }
                    public EVENT_INFO(xJsonData JsonData) : base(JsonData) { }
                }

                [Serializable]
                public class ITEM_INFO
                {
                    public string ItemKey = string.Empty;
                    public string ItemType = string.Empty;
                    public string ItemName = string.Empty;
                    public string ItemCnt = string.Empty;

                    /// <summary>
                    /// Takes the first three parts as type, name and count, all kept as text; extra
                    /// parts are ignored, and fewer than three throws IndexOutOfRangeException.
                    /// </summary>
                    public ITEM_INFO(string Key, params string[] Params)
                    {
                        ItemKey = Key;
                        ItemType = Params[0];
                        ItemName = Params[1];
                        ItemCnt = Params[2];
                    }
                }
            }
        }
        public static DB_UserReward I;
        public new Row this[long Key]
        {
            get { return (Row)base[Key]; }
        }
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        public static Row GetUserReward()
        {
            // Checks Count first so an empty table returns null instead of reading index 0.
            if (I.Count == 0)
                return null;

            return (Row)I.GetValueByIndex(0);
        }
    }
}
