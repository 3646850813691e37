/*
 * Base table for the remote data tables, with helpers that fetch or create rows by key and copy
 * fields into them. The key-only helpers work on the inherited Table store, and the other
 * overloads on an xIndexDictionary that the caller supplies. Each SetRow first gets or creates its
 * target through the matching GetRow, then copies fields in with xObject.Mapping. Awake resets
 * Rows and LastUpdateTime.
 */
using Mosframe;
using System;
using System.Collections.Generic;

namespace Dorvaria.Japan
{
    //! @class DB_Base
    public class DB_Base : xRemoteObjectTable
    {
        #region class Attributes
        [Serializable]
        public class Attributes : xRemoteAttributes
        {
            public Attributes(string JsonString) : base(JsonString) { }
            public Attributes(xJsonData JsonData) : base(JsonData) { }
        }
        #endregion

        #region class Row
        [Serializable]
        public class Row : xObject
        {
            public long Idx;

            /// <summary>
            /// Checks the whole row against TableManager's code tables and opens error message 200
            /// when the check fails; DB_AchievEvent.Row overrides this to check its attributes as
            /// well.
            /// </summary>
            public virtual void Validate(RM_Base rm)
            {
                if (!xUnityObjectTable.ValidateObject(this, TableManager.I.CodeTables))
                    rm.OpenErrorMessage(200);
            }

            //?Class Attributes
            [Serializable]
            public class Attributes : xRemoteAttributes
            {

                public Attributes(string JsonString) : base(JsonString) { }
                public Attributes(xJsonData JsonData) : base(JsonData) { }
            }   //End of class Attributes
        }
        #endregion

        public xRemoteStringTable Rows;
        public DateTime LastUpdateTime;

        protected override void Awake()
        {
            base.Awake();

            Rows = new xRemoteStringTable();

            LastUpdateTime = DateTime.MinValue;
        }

        //? 캐싱데이터로 stl_map에서 값이 없으면 == Return Value default
        public T GetRow<T>(long Key, bool IsCreate)
        {
            object value;
            // When the key is missing and IsCreate is true, a new T is built with its
            // parameterless constructor and stored under the key. When IsCreate is false, value
            // stays null and is returned cast to T.
            if (!Table.TryGetValue(Key, out value))
            {
                if (IsCreate)
                {
                    value = Activator.CreateInstance<T>();
                    SetValue(Key, value);
                }
            }

            return (T)value;
        }

        public T SetRow<T>(long Key, Row AddRow, bool IsCreate = true)
        {
            var row = GetRow<T>(Key, IsCreate);
            // With IsCreate false and no stored row, nothing is copied, and the missing result is
            // returned as it is.
            if (row != null)
            {
                xObject.Mapping(AddRow, row);
            }

            return row;
        }

        //? 로컬 데이터로 stl_map에서 값이 없으면 == Return Value default
        public T GetRow<T>(xIndexDictionary<long, T> Dic, long Key, bool IsCreate)
        {
            T value;
            // Follows the same get-or-create rule as the Table form, but on the given dictionary;
            // a missing key without IsCreate returns default(T).
            if (!Dic.TryGetValue(Key, out value))
            {
                if (IsCreate)
                {
                    value = Activator.CreateInstance<T>();
                    Dic[Key] = value;
                }
            }

            return value;
        }

        public T SetRow<T>(xIndexDictionary<long, T> Dic, long Key, T AddRow, bool IsCreate)
        {
            var row = GetRow<T>(Dic, Key, IsCreate);
            if (row != null)
            {
                xObject.Mapping(AddRow, row);
            }

            return row;
        }

        public T SetRow<T>(xIndexDictionary<long, T> Dic, long Key, Row AddRow, bool IsCreate)
        {
            var row = GetRow<T>(Dic, Key, IsCreate);
            if (row != null)
            {
                xObject.Mapping(AddRow, row);
            }

            return row;
        }

        /// <summary>
        /// Builds a new empty dictionary and returns it on each call.
        /// </summary>
        public static Dictionary<int, OutpostDungeonData> GetOutpostDungeonData()
        {
            Dictionary<int, OutpostDungeonData> dic = new Dictionary<int, OutpostDungeonData>();
            return dic;
        }

    }   //End of class DB_Base
}
