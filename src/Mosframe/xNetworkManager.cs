using System.Collections.Generic;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// The network service: sees every request go out (PreRequest), keeps those that failed for
    /// want of a reply (codes 11 and 14) so Retry can send them again, and drops every pending
    /// request on Disconnect.
    /// </summary>
    public class xNetworkManager : xMonoBehaviour
    {
        public enum STATE
        {
            NONE    = 0,
            REQUEST = 1,
        }

        public static xNetworkManager Instance;

        public int AppIdx;

        readonly List<xRemoteMethod> pending = new List<xRemoteMethod>();
        readonly List<xRemoteMethod> failed = new List<xRemoteMethod>();
        int generation;

        public STATE State { get { pending.RemoveAll(m => m == null); return pending.Count > 0 ? STATE.REQUEST : STATE.NONE; } }

        public xUnityHttpConnection Connection
        {
            get
            {
                var c = GetComponent<xUnityHttpConnection>();
                return c != null ? c : xUnityHttpConnection.Instance;
            }
        }

        /// <summary> Counts up on each Disconnect; a reply to an older generation is dropped. </summary>
        public int Generation { get { return generation; } }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        /// <summary> Called just before a method is sent. </summary>
        protected virtual void PreRequest(xRemoteMethod Method)
        {
        }

        internal void OnRequest(xRemoteMethod Method)
        {
            failed.Remove(Method);
            if (!pending.Contains(Method)) pending.Add(Method);
            PreRequest(Method);
        }

        internal void OnResponse(xRemoteMethod Method)
        {
            pending.Remove(Method);
            if (Method.ResultCode == xErrorCode.ConnectFail || Method.ResultCode == xErrorCode.Timeout)
                if (!failed.Contains(Method)) failed.Add(Method);
        }

        /// <summary> Sends again every request that got no reply. </summary>
        public void Retry()
        {
            var list = new List<xRemoteMethod>(failed);
            failed.Clear();
            foreach (var m in list)
                if (m != null) m.Resend();
        }

        /// <summary> Forgets every pending and failed request; their replies are not handled. </summary>
        public void Disconnect()
        {
            generation++;
            pending.Clear();
            failed.Clear();
        }
    }
}
