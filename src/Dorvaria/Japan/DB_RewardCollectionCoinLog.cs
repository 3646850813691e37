/*
 * Logs collection-coin rewards already granted and claims the next one the player's coin count has
 * reached. CheckCollectionCoinReward walks the reward tiers cycle by cycle and compares each
 * threshold with the player's rank count. For the first tier missing from the log, it requests the
 * reward and then a fresh log. It runs as a coroutine and calls the optional callback when it
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_RewardCollectionCoinLog : DB_Log
	{
		public const string LogType = TYPE.REWARD_COLLECTION_COIN;
		public static DB_RewardCollectionCoinLog I = null;

		[Serializable]
		public new class Row : DB_Log.Row
		{
			[xFieldName("Name")]			public long		ItemID = 0;
			[xFieldName("LParam")]			public long		Th = 0;
			[xFieldName("SParam")]			public long		RewardID = 0;

			// ----------------------------------------------------------------
			public new DateTime Created
			{
				set 
				{ 
					this._Created = value;
					if(this._Created > DB_RewardCollectionCoinLog.I.LastUpdateTime)
						DB_RewardCollectionCoinLog.I.LastUpdateTime = this._Created;
				} 
				get { return this._Created; } 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if(I == null) 
				I = this;
		}

		public new Row this[long Key]
		{
			get { return base[Key] as Row; }
		}

		/// <summary>
		/// 보상을 아직 받지않은 씨켓에 대한 보상을 받는다.
		/// </summary>
		/// <returns>The collection coin reward.</returns>
		/// <param name="callback">Callback.</param>
		public IEnumerator CheckCollectionCoinReward(Action callback = null)
		{
			List<string> logList = new List<string>();
			foreach(var log in this)
			{
				var args = log.Value as Row;
				// Keys join the cycle and the reward ID with zero padding; Th 1 and RewardID 3
				// give "00103".
				string key = string.Format("{0:000}{1:00}", args.Th, args.RewardID);
				logList.Add(key);
			}

			// The last reward row's CollectCount serves as the span of one cycle.
			var last = CT_CollectCoinRewardInfos.I.GetValueByIndex(CT_CollectCoinRewardInfos.I.Count - 1) as CT_CollectCoinRewardInfos.Row;
			int maxCnt = (int)last.CollectCount;
			int currCoin = 0;
			var rankInfo = DB_CollectionCoinRank.GetMyRankInfo();
			if(rankInfo == null)
			{
				if(callback != null) callback();
				yield break;
			}

			currCoin = (int)rankInfo.Count;
			int th = 0;
			bool loop = true;
			bool wait = false;
			while(loop)
			{
				// Index 0 is skipped, and each threshold grows by maxCnt per cycle. With maxCnt
				// 100, tiers 10, 50 and 100, and 130 coins, cycle 0 reaches all three tiers. Cycle
				// 1 then reaches 110 (key "00101") and stops at 150.
				for(int i = 1; i < CT_CollectCoinRewardInfos.I.Count; ++i)
				{
					int rewardCnt = th * maxCnt + CT_CollectCoinRewardInfos.I[i].CollectCount;
					if(currCoin < rewardCnt)
					{
						loop = false;
						break;
					}

					string key = string.Format("{0:000}{1:00}", th, i);
					if(logList.Contains(key) == false) 
					{
						// Only one missing reward is claimed per run. The coroutine polls on each
						// fixed update until the log reload clears wait.
						wait = true;
						Action<RM_Base> a = (set) =>
						{
							Action<RM_Base> b = (log) =>
							{
								wait = false;
							};

							RM.GetCollectionCoinLog().RequestSuccess(b, true);
						};
						RM.SetCollectionCoin(DB_Season.O.Attribute.CoinID).RequestSuccess(a, true);

						while(wait) { yield return new WaitForFixedUpdate(); }
						loop = false;
						break;
					}
				}
				th++;
			}

			if(callback != null) callback();
			yield return null;
		}
	}
}
