using System;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Application settings: the ids sent with getapp/login, the values the getapp reply stores
    /// (RM_GetApp.OnResponseProcess), and the limits the game checks (mail, friends, soul stone,
    /// AP, rank page sizes). The limits are serialized settings of the scene object.
    /// </summary>
    public class DB_App : xMonoBehaviour
    {
        public static DB_App I;

        // Sent with getapp and login.
        public int AppID = 1;
        public string AppKey = string.Empty;

        // Stored from the getapp reply.
        public xXorInt AppVer = 0;
        public xXorInt AppIdx = 0;
        public ServerVersion ServerVer = "0.0.0";
        public xXorString PublicModulus = string.Empty;
        public xXorString PublicExponent = string.Empty;
        public string ResPatchURL = string.Empty;
        public string ResPatchVer = string.Empty;
        public string UpdateURL = string.Empty;
        public string AppURL = string.Empty;
        public string FAQURL = string.Empty;
        public string CSURL = string.Empty;
        public string TodayNoticeURL = string.Empty;
        public xXorInt TimeUnit = 0;
        public DateTime LastUpdateTime = DateTime.MinValue;

        // Limits.
        public xXorInt MaxFriends = 30;
        public xXorInt MaxRewardMails = 100;
        public xXorInt MaxUserMails = 100;
        public xXorInt MaxSoulStone = 5;
        public xXorInt MaxAP = 5;

        // Rank page sizes: the top list length and how many rows above and below the own rank.
        public xXorInt ArenaTopRanks = 50;
        public xXorInt ArenaMyAroundRanks = 5;
        public xXorInt CoinTopRanks = 50;
        public xXorInt CoinMyAroundRanks = 5;
        public xXorInt OutpostMyAroundRanks = 5;

        /// <summary>
        /// The server version as getapp sends it (text such as "0.9.0"), compared with versions
        /// made by xVersion.ToVersion: <c>DB_App.I.ServerVer &gt;= xVersion.ToVersion("0.9.0")</c>.
        /// </summary>
        [Serializable]
        public struct ServerVersion
        {
            public string Text;

            public static implicit operator ServerVersion(string text) { return new ServerVersion { Text = text }; }
            public static implicit operator string(ServerVersion version) { return version.Text; }
            public static implicit operator Version(ServerVersion version) { return xVersion.ToVersion(version.Text); }
            public override string ToString() { return Text; }
        }

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
    }
}
