/*
 * Sends a data change request and applies each sub-result that succeeded. SetParams puts the
 * Operation code on the current in-item under the key "Operration" and passes the remaining values
 * to the base SetParams. Once the base handler declines, OnResponseProcess logs each returned
 * row's SubError, yellow for OK and red otherwise, and maps only OK rows into local data under the
 * account MID.
 */
using System;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_SetData
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Data.Row))]
    public class RM_SetData : RM_Data
    {
        static public RM_SetData I = null;

        /// <summary>
        /// 설정 변경
        /// </summary>
        public class OPERATION
        {
            /// <summary>
            /// The ALL values are 1, 2 and 4, the COUNT values 11 to 13 and ATTRIBUTE_SET 21; MODE
            /// below reuses 11 to 13.
            /// </summary>
            public const int ALL_SET    = 1;     // 타입     Type = SET
            public const int ALL_ADD    = 2;     // 타입     Type = ADD
            public const int ALL_DEL    = 4;     // 타입     Type = DEL

            public const int COUNT_SET  = 11;    // 유물===================
            public const int COUNT_ADD  = 12;
            public const int COUNT_SUB  = 13;

            public const int ATTRIBUTE_SET  = 21; // 캐릭터===================
        }
        /// <summary>
        /// 설정 변경 Mode
        /// </summary>
        public class MODE
        {
            public const int SET     = 11;     // 유물        Mode = SET
            public const int ADD     = 12;     // 유물        Mode = ADD
            public const int SUB     = 13;     // 유물        Mode = SUB
        }

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_SetData CreateInstance()
        {
            RM_SetData _RM_ = (RM_SetData)CreateBaseInstance();

            // OutObject 등록( ObjectTable 에 이 아이템이 적용됨)
            _RM_.Method.OutObjectItems.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, AutoKey =true, SubName=string.Empty, ClearList=false});
            
            return _RM_;
        }

        /// <summary>
        /// Operation takes an OPERATION value; Type, Name, Idx, Value and Attrib go through the
        /// base overload.
        /// </summary>
        public RM_SetData SetParams(object Operation, object Type, object Name, object Idx, object Value, DB_Base.Row.Attributes Attrib = null)
        {
            Method.SetInItem(InItemIndex, "Operration", Operation); 
            base.SetParams(Type, Name, Idx, Value, Attrib);
            return this;
        }

        /// <summary>
        /// Never reads Method.ResultCode itself and returns true after the loop whatever the
        /// sub-results.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method))
            {
                return true;
            }

            //
            // Sub Table 처리 ~~~~~~~~~~~~~~~
            //

            foreach(var _Pair_ in this)
            {
                Row _SubRow = (Row)_Pair_.Value;
                // 결과가 나온다.
                if(_SubRow.SubError == (int)TResult.OK) 
                {
                    this.Log("[RESULT.SUB : " + xUnityTag.FontColor(this.GetResultMessage(_SubRow.SubError), "#ffff00ff") + "]");
                }
                else
                {
                    // 결과가 나온다.
                    this.Log("[RESULT.SUB : " + xUnityTag.FontColor(this.GetResultMessage(_SubRow.SubError), "#ff0000ff") + "]");
                }
                // The listed codes end the switch; any other code, OK included, reaches default,
                // where only OK calls DataMapping. For example a row with SubError NOT_BALANCE is
                // logged in red and not mapped.
                switch(_SubRow.SubError)
                {
                    case (int)TResult.NOT_STAGE_INFO : 
                    case (int)TResult.NOT_MONSTER_CATEGORY : 
                    case (int)TResult.NOT_BALANCE : 
                    case (int)TResult.EXCEPTION : 
                    case (int)TResult.SERVER_ERROR : 
                    case (int)TResult.BATTLE_CARD_COUNT_NOT_EXIST : 
                    {
                        break;
                    }
                    default : 
                    {
                        switch(_SubRow.SubError)
                        {
                            case    (int)TResult.OK : DataMapping((long)DB_Account.I.MID, _SubRow); break; // 만약 정보 변경에 성공했다면 MID에 대한 Attributes를 그대로 저장해준다.
                        }
                        continue;
                    }
                }
            }
            return true;
        }
    }
}
