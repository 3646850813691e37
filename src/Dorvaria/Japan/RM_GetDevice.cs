/*
 * Reads the device record for the logged-in account and applies it to DB_Device and the push
 * preferences. SetParams sends the account MID as a string. On an OK reply the MID, Type and
 * Attribute fields are copied into DB_Device, Attribute is parsed into DB_Device.Attributes, and
 * the PushAdmin and PushFriend flags are stored inverted in sslConfigPref.
 */
using System;
using Mosframe;
using System.Xml.Linq;
using UnityEngine;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Description : RM_GetDevice
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Base.Row))]
    public class RM_GetDevice : RM_Base
    {
        static public RM_GetDevice I = null;

        /// <summary>
        /// Copied into DB_Device.I on an OK reply.
        /// </summary>
        public xXorLong             MID;          // out
        
        public  string              Type;
        /// <summary>
        /// Raw attribute text, parsed by the DB_Device.Attributes constructor.
        /// </summary>
        public  string              Attribute;

        protected override void Awake()
        {
            base.Awake();
            if(I == null) { I = this; }
        }

        public RM_GetDevice CreateInstance()
        {
            RM_GetDevice _RM_ = (RM_GetDevice)CreateBaseInstance();
            // OutObject 등록( ObjectTable 에 이 아이템이 적용됨)
            _RM_.Method.OutObjects.Add(new xRemoteMethod.OutObjectInfo() { Object=_RM_.gameObject, Component=_RM_.GetType().Name, Name=string.Empty, KeyName=string.Empty, SubName=string.Empty, ClearList=false});
            
            return _RM_;
        }

        public RM_GetDevice SetParams()
        {
            Method.SetInParam("MID", DB_Account.I.MID.ToString());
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

            DB_Device.I.MID             = MID;
            DB_Device.I.Type            = Type;
            DB_Device.I.Attribute       = new DB_Device.Attributes(Attribute);

            // int.Parse throws if PushAdmin is not an integer string. The stored option is 1 minus
            // the flag: 0 becomes 1 and 1 becomes 0, while a flag of 2 would store -1.
            int Admin = int.Parse(DB_Device.I.Attribute.PushAdmin);
            Admin = 1 - Admin;           //역으로 넣어준다.
            sslConfigPref.Set(SSL.eConfigOption.Opt_Push_Message.ToString(),Admin);
           

            // Same inversion for PushFriend, written to the Opt_Push_Event option.
            int Friend = int.Parse(DB_Device.I.Attribute.PushFriend);
            Friend = 1 - Friend;           //역으로 넣어준다.
            sslConfigPref.Set(SSL.eConfigOption.Opt_Push_Event.ToString(),Friend);

            return true;
        }
    }
}
