/*
 * Sends a push lookup for a MID and accepts the reply. SetParams passes the MID as given, 0 by
 * default. OnResponseProcess returns true for OK and for the four listed error codes and false for
 * any other code, and changes no state itself.
 */
using System;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_GetPush
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetPush : RM_Base
    {
        static public RM_GetPush I = null;

        public xXorLong             MID = (xXorLong)0;
        public xXorString           PushID = (xXorString)string.Empty;
        public xXorString           PushKey = (xXorString)string.Empty;

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_GetPush CreateInstance()
        {
            RM_GetPush _RM_ = (RM_GetPush)CreateBaseInstance();
            // OutObject 등록( ObjectTable 에 이 아이템이 적용됨)
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, KeyName=string.Empty, SubName=string.Empty, ClearList=false});
            
            return _RM_;
        }

        /// <summary>
        /// Unlike RM_GetData, a MID of 0 is sent as 0 rather than replaced with the account MID.
        /// </summary>
        public RM_GetPush SetParams(long MID=0)
        {
            Method.SetInParam("MID", MID);
            return this;
        }

        /// <summary>
        /// The listed error codes and OK return true alike, so callers cannot tell them apart by
        /// the return value.
        /// </summary>
        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method))
            {
                return true;
            }

            switch(Method.ResultCode)
            {
                case    (int)TResult.OK : break;
                case    (int)TResult.DATA_UPDATED : 
                case    (int)TResult.ACCOUNT_NOT_EXIST : 
                case    (int)TResult.CHARACTER_NOT_EXIST : 
                case    (int)TResult.NOT_DUNGEON_STEP_INFO : 
                    return true;
                default : 
                    return false;
            }

            return true;
        }
    }
}
