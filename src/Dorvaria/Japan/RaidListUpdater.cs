/*
 * Polls the raid list while the player is on the battle list screen and this component's DB_Raid
 * has focus. It fetches page 0 with 10 entries each time UpdateCycle has passed, and hands the
 * response, or null between fetches, once to OnAction. When AutoUpdate is off, focus is dropped on
 * the first eligible frame, so only one pass happens.
 */
using Mosframe;
using System;
using UnityEngine;

namespace Dorvaria.Japan
{
    //! @class RaidListUpdater
    public class RaidListUpdater : xMonoBehaviour
    {
        public int UpdateCycle = 5;

        public bool AutoUpdate;

        public double UpdateTime;
        public DB_Raid Raid;

        public Action<RM_Base> OnAction;

        protected override void Awake()
        {
            base.Awake();

            if(this.Raid == null)
                Raid = GetComponent<DB_Raid>();

            if(Raid == null)
                Error("Raid==null");
        }

        private void Update()
        {
            if(DB_Result.I == null || DB_Account.I.MID == 0 || Raid == null || Raid != DB_Raid.Focus)
                return;

            if(sslProcess.I.Layer.GetLayoutType() !=  SSL.eLayOutInst.BattleList)
                return;

            // Clearing focus here makes the checks above fail on later frames until something sets
            // DB_Raid.Focus again.
            if(!AutoUpdate)
                DB_Raid.Focus = null;

            var time = xTime.Now();
            // For example, with UpdateCycle 5, UpdateTime 100 and a current time of 103, the gap
            // is 3, so no fetch is made and OnAction is called with null.
            if((time - UpdateTime) >= UpdateCycle)
            {
                UpdateTime = time;

                GetRaid();
            }
            else
            {
                if(OnAction != null)
                {
                    OnAction(null);
                    OnAction = null;
                }
            }
        }

        private void GetRaid()
        {
            RM_GetRaid.I.CreateInstance().SetParams(Raid.RaidState, Raid.RaidType, PageIndex: 0, PageSize: 10)
                .RequestSuccess(rm =>
                {
                    if(OnAction != null)
                    {
                        OnAction(rm);
                        OnAction = null;
                    }
                });
        }
    }
}
