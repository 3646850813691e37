using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// Where requests go: a list of named hosts ("host:port"), the one in use (HostID) and the
    /// session keys a login reply fills in (AuthKey, SecretKey). The environment variable
    /// GAME_SERVER ("host:port") replaces the "Local" host's address and selects it.
    /// </summary>
    public class xUnityHttpConnection : xMonoBehaviour
    {
        public static xUnityHttpConnection Instance;

        public List<xStringKeyPair> Hosts = new List<xStringKeyPair>();
        public int HostID;
        public string ConnectURL = string.Empty;
        public string AuthKey = string.Empty;
        public string SecretKey = string.Empty;
        public SecretManager SecretManager = new SecretManager();
        [Tooltip("Seconds a request may take before it fails with code 14")]
        public float Timeout = 30f;

        protected override void Reset()
        {
            base.Reset();
            Hosts.Clear();
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            if (Hosts.Count == 0) Reset();

            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                int local = Hosts.FindIndex(h => h.Key == "Local");
                if (local < 0) { Hosts.Add(new xStringKeyPair("Local", server)); local = Hosts.Count - 1; }
                Hosts[local].Value = server;
                HostID = local;
            }
            if (HostID >= 0 && HostID < Hosts.Count) ConnectURL = Hosts[HostID].Value;
        }

        /// <summary> http://{HostName or ConnectURL}/{Controller}/{Method} (no controller part when it is empty). </summary>
        public string GetURL(string HostName, string ControllerName, string MethodName)
        {
            var host = string.IsNullOrEmpty(HostName) ? ConnectURL : HostName;
            if (!host.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !host.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                host = "http://" + host;
            host = host.TrimEnd('/');
            return host + "/" + (string.IsNullOrEmpty(ControllerName) ? string.Empty : ControllerName + "/") + MethodName;
        }
    }
}
