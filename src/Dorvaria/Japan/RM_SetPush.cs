/*
 * Sends a push ID for the account and accepts the reply without changing local state.
 * CreateInstance registers this component as an out target. OnResponseProcess returns true for OK
 * and for four listed error codes, and false for any other.
 */
using System;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_SetPush
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_SetPush : RM_Base
    {
        static public RM_SetPush I = null;

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_SetPush CreateInstance()
        {
            RM_SetPush _RM_ = (RM_SetPush)CreateBaseInstance();
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, KeyName=string.Empty, SubName=string.Empty, ClearList=false});
    
            return _RM_;
        }

        /// <summary>
        /// PushID is sent as given, with the true flag.
        /// </summary>
        public RM_SetPush SetParams(string PushID)
        {
            Method.SetInParam("PushID", PushID,true);

            return this;
        }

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
