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
        public xVersion ServerVer = "0.0.0";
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

        protected override void Awake()
        {
            base.Awake();
            if (I == null)
                I = this;
        }
    }
}
