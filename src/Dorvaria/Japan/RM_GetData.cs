/*
 * Fetches data rows for a character and maps them into local tables. SetParams turns a MID of 0
 * into the account MID, sends it as a top-level parameter, puts Category on the current in-item
 * and hands the rest to the base SetParams. On an OK reply OnResponseProcess makes sure
 * DB_Character holds a row for the MID field, then passes every returned row to DataMapping under
 * it.
 */
using System;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_GetData
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Data.Row))]
    public class RM_GetData : RM_Data
    {
        static public RM_GetData I = null;
        /// <summary>
        /// Bound by name in CreateInstance; OnResponseProcess keys DB_Character and DataMapping by
        /// this reply value, not by the MID given to SetParams.
        /// </summary>
        [xReadOnly]
        public long              MID;     // out

        /// <summary>
        /// 정보 조회
        /// </summary>
        public class CATEGORY
        {
            public const int MID      = 1;   // MID
            public const int MID_TYPE = 2;   // 타입 MID_TYPE
            public const int MID_TYPE_NAME = 3; // 이름 MID_TYPE_NAME
            public const int MID_IDX  = 4;   // IDX MID_IDX
        }

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_GetData CreateInstance()
        {
            RM_GetData _RM_ = (RM_GetData)CreateBaseInstance();

            // OutObject 등록( ObjectTable 에 이 아이템이 적용됨)
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name="MID", KeyName=string.Empty, SubName=string.Empty, ClearList=false});
            _RM_.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, AutoKey =true, SubName=string.Empty, ClearList=false});

            return _RM_;
        }

        /// <summary>
        /// Passing 0 means the logged-in account, so SetParams(0, ...) sends DB_Account.I.MID.
        /// Category goes onto the in-item at InItemIndex before the base overload receives Type,
        /// Name, Idx, Value and Attrib.
        /// </summary>
        public RM_GetData SetParams(long MID, object Category, object Type, object Name, object Idx, object Value = null, DB_Base.Row.Attributes Attrib = null)
        {
            if(MID == 0L) 
            { 
                MID = (long)DB_Account.I.MID; 
            }
            
            Method.SetInParam("MID", MID); 

            Method.SetInItem(InItemIndex, "Category", Category); 
            SetParams(Type, Name, Idx, Value, Attrib);
            return this;
        }

        /// <summary>
        /// On OK the rows are mapped; BATTLE_CARD_COUNT_NOT_EXIST returns true with nothing mapped;
        /// any other code returns false.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) { return true; }
            switch(Method.ResultCode)
            {
                case    (int)TResult.OK : break;
                case    (int)TResult.BATTLE_CARD_COUNT_NOT_EXIST : 
                    return true;
                default : 
                    return false;
            }

            // Adds a new DB_Character.Row for MID when none is stored yet, before any row is
            // mapped.
            if(DB_Character.I.ContainsKey(MID) == false) 
            {
                DB_Character.I[MID] = (DB_Character.Row)new DB_Character.Row(MID);
            }

            foreach(var _Val_ in this)
            {
                DataMapping(MID, (Row)_Val_.Value); // 통신을 통해서 받아온 데이터를 DB에 전달한다. 
            }
            return false;
        }
    }
}
