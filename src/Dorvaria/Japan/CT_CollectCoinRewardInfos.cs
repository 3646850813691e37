/*
 * Reward table for collection coins. Each row ties a coin in CT_CollectCoinInfos and a collection
 * count to a reward in CT_RewardInfos, grouped by list tab.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CollectCoinRewardInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>コレクションコイン報酬1</T><T>コレクションコイン報酬1</T><T>IDX</T><T>int</T>
		// <T>2</T><T>コレクションコイン報酬2</T><T>コレクションコイン報酬2</T><T>コレクションコインID</T><T>CT_CollectCoinInfos.CollectCoinID</T>
		// <T>3</T><T>コレクションコイン報酬3</T><T>コレクションコイン報酬3</T><T>リストのタブ</T><T>int</T>
		// <T>4</T><T>コレクションコイン報酬4</T><T>コレクションコイン報酬4</T><T>コレクション数</T><T>int</T>
		// <T>5</T><T>コレクションコイン報酬5</T><T>コレクションコイン報酬5</T><T>報酬ID</T><T>CT_RewardInfos.RewardlID</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt IDX;
			[xTableLink(typeof(CT_CollectCoinInfos), "CollectCoinID")]
			public xXorInt CollectCoinID;
			/// <summary>
			/// Index is the list tab the row appears under, and CollectCount is the collection
			/// count (コレクション数) the reward is tied to.
			/// </summary>
			public xXorInt Index;
			public xXorInt CollectCount;
			/// <summary>
			/// Links to the key named RewardlID in CT_RewardInfos, spelled as it appears there.
			/// </summary>
			[xTableLink(typeof(CT_RewardInfos), "RewardlID")]
			public xXorInt RewardID;
		}

		// シングルトン化
		public static CT_CollectCoinRewardInfos I;
		public CT_CollectCoinRewardInfos(){}
		protected override void Awake ()
		{
			base.Awake ();
			if (I == null)
			{
				I = this;
			}
		}
		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
	}
}
