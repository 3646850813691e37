/*
 * Deletes old notices on a timer. UpdateNotice is a coroutine that waits UpdateCycle seconds
 * between passes. Each pass compares every notice's Created time with DB_Result's ServerTime, then
 * asks the server in one RM_SetMessage request to delete the notices that are at least DelayTime
 * seconds old.
 */
using Mosframe;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dorvaria.Japan
{
    //! @class NoticeUpdater
    public class NoticeUpdater : xMonoBehaviour
    {
        public long UpdateTime;
        public DB_Message DB;
        public int DelayTime = 5;
        public int UpdateCycle = 5;

        protected override void Awake()
        {
            base.Awake();

            if (DB == null) DB = GetComponent<DB_Message>();
        }

        public IEnumerator UpdateNotice()
        {
            while(true)
            {
                yield return new WaitForSeconds(UpdateCycle);

                RemoveNotice();
            }
        }

        private void RemoveNotice()
        {
            var ServerTime = DB_Result.I.ServerTime;
            var RemoveKeys = new List<long>();

            // Keys are gathered first so that one request can carry all the deletions; a notice
            // created at 10:00:00, checked at a ServerTime of 10:00:07, is 7 seconds old, which
            // meets a DelayTime of 5.
            foreach(var iter in DB)
            {
                var row = (DB_Notice.Row)iter.Value;

                var remain_time = ServerTime - row.Created;
                if(remain_time.TotalSeconds >= DelayTime)
                {
                    RemoveKeys.Add(iter.Key);
                }
            }

            // No request is sent when nothing has expired.
            if(RemoveKeys.Count > 0)
            {
                var rm = RM_SetMessage.I.CreateInstance();
                foreach(var key in RemoveKeys)
                {
                    rm.SetParams(RM_SetMessage.CATEGORY.DEL, key);
                }

                rm.RequestSuccess(null);
            }
        }
    }
}
