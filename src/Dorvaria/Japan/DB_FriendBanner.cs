/*
 * Declares the friend banner table as a DB_Banner subclass whose rows add a ViewType and four
 * attribute strings. Those strings form type and value pairs for the friend source and for the
 * images. The nested constant classes give names to string values for view type, command, friend
 * source and image kind. The first instance through Awake becomes I, and the indexer casts base
 * lookups to this Row.
 */
using System;

using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(DB_FriendBanner.Row))]
    public class DB_FriendBanner : DB_Banner
    {
        //--------------------------------------------------
        public static DB_FriendBanner   I;
        //--------------------------------------------------
        // Override Method
        //--------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (DB_FriendBanner.I == null)
                DB_FriendBanner.I = this;
        }

        public class VIEW_TYPE
        {
            public const string FIRST = "Friend01";
            public const string SECOND = "Friend02";
            public const string THIRD = "Friend03";
           
        }

        public class COMMAND
        {
            public const string FRIEND = "Friends";
        }

        public class FRIEND_TYPE
        {
            public const string GAME = "Game";
            public const string KAKAO = "Kakao";
            public const string FACEBOOK = "Facebook";
            public const string DMM = "DMM";
        }

        public class IMAGE_TYPE
        {
            public const string LOCAL = "path";
            public const string URL = "url";
        }

        //--------------------------------------------------
        // Utility
        //--------------------------------------------------
        public DB_FriendBanner.Row this[long Key]
        {
            // This is a direct cast, so a stored value of another type throws
            // InvalidCastException.
            get { return (DB_FriendBanner.Row)base[Key]; }
        }

        //--------------------------------------------------
        // Class
        //--------------------------------------------------
        [Serializable]
        public class Row : DB_Banner.Row
        {
            /// <summary>
            /// ViewType is read from the Name column.
            /// </summary>
            [xFieldName("Name")]    
            public string ViewType = string.Empty;

            public DB_FriendBanner.Row.Attributes   Attribute = new DB_FriendBanner.Row.Attributes(string.Empty);
            [Serializable]
            public class Attributes : DB_Banner.Row.Attributes
            {
                /// <summary>
                /// The fields pair up: FriendType with FriendValue, ImagesType with ImagesValue.
                /// All four default to empty strings and have no xFieldName mapping.
                /// </summary>
                public string FriendType = string.Empty;
                public string FriendValue = string.Empty;
                public string ImagesType = string.Empty;
                public string ImagesValue = string.Empty;

                public Attributes(string JsonString) : base(JsonString)
                {
                }
                public Attributes(xJsonData JsonData) : base(JsonData)
                {
                }
            }
        }
    }
  
}
