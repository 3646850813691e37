/*
 * Sends a raid sync request each time UpdateCycle has passed, but only while a raid is being
 * played and the account MID is non-zero; the response handler does nothing.
 */
using Mosframe;
using UnityEngine;

namespace Dorvaria.Japan
{
    //! @class RaidUpdater
    public class RaidUpdater : xMonoBehaviour
    {
        public int UpdateCycle = 5;

        public double UpdateTime;

        private void Update()
        {
            if(DB_Result.I == null || DB_Account.I.MID == 0 || !DB_Raid.IsPlayRaid)
                return;

            var time = xTime.Now();
            if((time - UpdateTime) >= UpdateCycle)
            {
                UpdateTime = time;

                SetRaid();
            }
        }

        private void SetRaid()
        {
            RM_SetRaid.I.CreateInstance().SetParams(RM_SetRaid.REQUEST_TYPE.SYNC).Request(rm => { });
        }
    }
}
