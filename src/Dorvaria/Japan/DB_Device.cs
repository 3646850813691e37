/*
 * Holds device records tied to an account index, with a type string and push-notification settings
 * read from JSON attributes; the first instance to wake becomes the static I.
 */
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_Base.Row))]
    public class DB_Device : DB_Base
    {
        public static DB_Device I;

        [System.Serializable]
        public class Attributes : Row.Attributes
        {
            /// <summary>
            /// Both push settings are kept as strings, with "1" as the field's initial value.
            /// </summary>
            public string PushFriend = "1";
            public string PushAdmin = "1";

            public Attributes(string JsonString)
                : base(JsonString)
            { }

            public Attributes(xJsonData JsonData)
                : base(JsonData)
            { }
        }

        public xXorLong MID = 0;    // 계정 idx(DB_Account)
        public string Type = string.Empty;
        public Attributes Attribute = new Attributes(string.Empty);

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
    }
}
