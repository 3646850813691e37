using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// The signed-in account: the login reply is mapped onto its fields (RM_Login), the admin flag
    /// comes from RM_GetAdmin, and MID keys every per-player table.
    /// </summary>
    public class DB_Account : xMonoBehaviour
    {
        public static DB_Account I;

        /// <summary>
        /// How the account signs in; stored locally as an int (LocalDataManager.SetAccountType) and
        /// sent to the server as an int, so the zero member is the default of an unset value.
        /// </summary>
        public enum ACCOUNT_TYPE
        {
            Samurai = 0,    // device / guest account
            Google = 1,
            Apple = 2,
        }

        public enum ADMIN_TYPE
        {
            None = 0,
            Admin = 1,
        }

        /// <summary>Account (member) id; 0 until a login reply sets it.</summary>
        public long MID = 0;
        public ACCOUNT_TYPE AccountType = ACCOUNT_TYPE.Samurai;
        public ADMIN_TYPE AdminType = ADMIN_TYPE.None;

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
    }
}
