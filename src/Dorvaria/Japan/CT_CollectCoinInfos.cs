/*
 * Collection coin table. Each row holds a localized name and event information, plus asset names
 * for the collection item, its atlas, its icon, the target event dungeons and an effect.
 */
using UnityEngine;
using System;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CollectCoinInfos : CT_Base
	{
		// ============================================================
		// <T>1</T><T>コレクションコイン1</T><T>コレクションコイン1</T><T>コレクションコインID</T><T>int</T>
		// <T>2</T><T>コレクションコイン2</T><T>コレクションコイン2</T><T>名前</T><T>Local</T>
		// <T>3</T><T>コレクションコイン3</T><T>コレクションコイン3</T><T>コレクションアイテム</T><T>STR</T>
		// <T>4</T><T>コレクションコイン4</T><T>コレクションコイン4</T><T>アトラス</T><T>STR</T>
		// <T>5</T><T>コレクションコイン5</T><T>コレクションコイン5</T><T>コレクションアイテムアイコン</T><T>STR</T>
		// <T>6</T><T>コレクションコイン6</T><T>コレクションコイン6</T><T>対象ｲﾍﾞﾝﾄﾀﾞﾝｼﾞｮﾝ未取得</T><T>STR</T>
		// <T>7</T><T>コレクションコイン7</T><T>コレクションコイン7</T><T>対象ｲﾍﾞﾝﾄﾀﾞﾝｼﾞｮﾝ討伐済み</T><T>STR</T>
		// <T>8</T><T>コレクションコイン8</T><T>コレクションコイン8</T><T>対象ｲﾍﾞﾝﾄﾀﾞﾝｼﾞｮﾝ</T><T>STR</T>
		// <T>9</T><T>コレクションコイン9</T><T>コレクションコイン9</T><T>イベント情報</T><T>Local</T>
		// <T>10</T><T>コレクションコイン10</T><T>(vd)コレクションエフェクト</T><T>コレクションエフェクト</T><T>STR</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt CollectCoinID;
			[xLocalization]
			public string Name;
			public string CollectionItem;
			public string Atlas;
			public string CollectionItemIcon;
			/// <summary>
			/// Per the header, these three strings cover the target event dungeon: before it is
			/// obtained, after it is defeated, and the dungeon itself.
			/// </summary>
			public string EventDungeonList;
			public string EventDungeonListClear;
			public string EventDungeonName;
			[xLocalization]
			public string EventInformation;
			/// <summary>
			/// The header marks this effect column with a (vd) prefix, and the value is kept as a
			/// plain string.
			/// </summary>
			public string CollectionEffect;
		}

		// シングルトン化
		public static CT_CollectCoinInfos I;
		public CT_CollectCoinInfos(){}
		/// <summary>
		/// Calls the base setup, then keeps only the first instance that wakes in I.
		/// </summary>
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
