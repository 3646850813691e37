/*
 * Sends the device type and attribute data to the server. CreateInstance registers no out targets
 * on the new instance. OnResponseProcess only sorts result codes, returning true for OK and the
 * four listed errors and false for any other code.
 */
using System;
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_SetDevice
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_SetDevice : RM_Base
    {
        static public RM_SetDevice I = null;

        public class CATEGORY
        {
            public const int CASH     = 1;
            public const int POINT    = 2;

        }
        /// <summary>
        /// Platform strings for the Type parameter.
        /// </summary>
        public class TYPE
        {
            public const string ANDROID     = "android";
            public const string IOS         = "ios";
            public const string WEB         = "web";
        }
        

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_SetDevice CreateInstance()
        {
            RM_SetDevice _RM_ = (RM_SetDevice)CreateBaseInstance();

            return _RM_;
        }

        /// <summary>
        /// Type and Attribute are sent as given, each with the same true flag that RM_SetPush
        /// passes for PushID.
        /// </summary>
        public RM_SetDevice SetParams(object Type,object Attribute)
        {
            Method.SetInParam("Type", Type,true);
            Method.SetInParam("Attribute", Attribute,true);

            return this;
        }

        /// <summary>
        /// Leaves all local state as it was, whatever the code.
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



            foreach(var _Pair_ in this)
            {

            }
            return true;
        }
    }
}
