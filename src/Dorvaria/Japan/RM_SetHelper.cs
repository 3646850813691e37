/*
 * Sends a helper request for one MID and maps the successful result rows into local data.
 * CreateInstance registers two outputs on this component: a named MID value in OutObjects and
 * auto-keyed rows in OutObjectItems. SetParams reads the leader deck for the MID and, for EMPLOY,
 * also sends that deck's elemental and artifact card IDs and levels. OnResponseProcess maps only
 * rows whose SubError is SUCCESS.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Mosframe;

namespace Dorvaria.Japan
{
    /// <summary>
    /// Rows use RM_Data.Row directly; this class declares no Row type of its own.
    /// </summary>
    [xUnityObjectTableRow(typeof(RM_Data.Row))]
    public class RM_SetHelper : RM_Data {
        public static RM_SetHelper I;

        public long MID;
        
        public RM_SetHelper() {
        }

        protected override void Awake() {
            base.Awake();

            if (I == null)
                I = this;
        }

        public RM_SetHelper CreateInstance() {
            RM_SetHelper Instance = (RM_SetHelper)CreateBaseInstance();
            xRemoteMethod.OutObjectInfo MethodInfo = new xRemoteMethod.OutObjectInfo();
            MethodInfo.Object = Instance.gameObject;
            MethodInfo.Component = Instance.GetType().Name;
            MethodInfo.Name = "MID";
            MethodInfo.KeyName = "";
            MethodInfo.SubName = "";
            MethodInfo.ClearList = false;
            Instance.Method.OutObjects.Add(MethodInfo);
            xRemoteMethod.OutObjectInfo MethodInfo2 = new xRemoteMethod.OutObjectInfo();
            MethodInfo2.Object = Instance.gameObject;
            MethodInfo2.Component = Instance.GetType().Name;
            MethodInfo2.Name = "";
            MethodInfo2.AutoKey = true;
            MethodInfo2.SubName = "";
            MethodInfo2.ClearList = false;
            Instance.Method.OutObjectItems.Add(MethodInfo2);
            return Instance;
        }

		public class CATEGORY {
			public const int EMPLOY = 1; // 지원용병.
			public const int REWARD = 2; // 뽑기.
		}
        public RM_SetHelper SetParams(int Category, long MID)
        {
            Method.SetInParam("Category", Category, true);

			// The deck and cards are looked up before the category switch, so even REWARD calls
			// need RO_Deck.GetLeader to return a deck for this MID.
			RO_Deck CurrDeck = RO_Deck.GetLeader(MID);
			RO_Card ArtifectCard = CurrDeck.GetArtifectCard(MID);
			RO_Card ElementalCard = CurrDeck.GetElementalCard(MID);

			Method.SetInParam("HelperMID", MID, true);

			switch (Category)
			{
				// EMPLOY sends the elemental card as is but substitutes 0 for both artifact values
				// when GetArtifectCard returned null; REWARD sends only Category and HelperMID.
				// Example: with no artifact card, ArtifactID and ArtifactLevel are both sent as 0.
				case CATEGORY.EMPLOY:
					{
						Method.SetInParam("ElementalID", ElementalCard.CardID, true);
						Method.SetInParam("ElementalLevel", ElementalCard.Level, true);

						if (ArtifectCard != null)
						{
							Method.SetInParam("ArtifactID", ArtifectCard.CardID, true);
							Method.SetInParam("ArtifactLevel", ArtifectCard.Level, true);
						}
						else
						{
							Method.SetInParam("ArtifactID", 0, true);
							Method.SetInParam("ArtifactLevel", 0, true);
						}
					}
					break;
				case CATEGORY.REWARD:
					break;
			}


            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method) {
            if (base.OnResponseProcess(Method) == true) return true;

            switch (Method.ResultCode) {
                case (int)ErrorCode.SUCCESS:
                    break;

                case (int)ErrorCode.CONNECTION_INVALID:
                case (int)ErrorCode.AUTH_FAIL:
                case (int)ErrorCode.VERIFY_ERROR:
                // These codes return true before any row is read; any code not listed returns
                // false.
                case (int)ErrorCode.INVALID_INCREASE_VALUE:
                case (int)ErrorCode.CTABLE_MISMATCH:
                case (int)ErrorCode.CASH:
                    return true;

                default:
                    return false;
            }

            foreach (KeyValuePair<long, object> CurrRowItem in this) {
                Row CurrRow = (Row)CurrRowItem.Value;

                // A row whose SubError is anything but SUCCESS is skipped without further
                // handling.
                switch (CurrRow.SubError) {
                    case (int)ErrorCode.SUCCESS:
                        DataMapping(DB_Account.I.MID, CurrRow);
                        break;
                }
            }

            return true;
        }
    }
}
