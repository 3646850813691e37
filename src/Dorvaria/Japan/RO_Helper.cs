/*
 * Stores a borrowed friend helper: whose account it came from, when it was last set, and the IDs
 * and levels of the friend's elemental and artifact cards. RO_Deck.GetInventorys reads these
 * fields to fill the friend slots while the helper is still within its time window.
 */
using System;
using Mosframe;
using Table;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_Helper : DB_Base.Row
    {
        /// <summary>
        /// Nonzero means a helper is set; RO_Deck.GetInventorys skips the friend slots when this is
        /// 0.
        /// </summary>
        [xFieldName("Count")]
        public xXorLong HelperMID = 0;
        public string Name = string.Empty;
        public DateTime Created = DateTime.MinValue;
        public DateTime Modified = DateTime.MinValue;
        /// <summary>
        /// The four ID and level values here are cast to int and turned into the friend elemental
        /// and artifact inventory entries.
        /// </summary>
        public Attributes Attribute = new Attributes(string.Empty);

        public RO_Helper() { }

        [Serializable]
        public class Attributes : DB_Base.Row.Attributes
        {
            public xXorInt ArtifactID = 0;
            public xXorInt ArtifactLevel = 0;
            public xXorInt ElementalID = 0;
            public xXorInt ElementalLevel = 0;
            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }

        }

        public FriendCommonData GetFriendCommonData()
        {
            FriendCommonData ret = new FriendCommonData();

            return ret;
        }
    }
}
