using UnityEngine;
using System;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_AchievementInfos : CT_Base
	{
		public class ACHIEVEMENT_ID_BASE
		{
			public const int FIXED = 0;
			public const int EVENT = 100000000;
		}

		// ============================================================
		// <T>1</T><T>アチ1</T><T>アチ1</T><T>達成ID</T><T>long</T>
		// <T>2</T><T>アチ2</T><T>アチ2</T><T>達成名</T><T>Local</T>
		// <T>3</T><T>アチ3</T><T>アチ3</T><T>タイプ</T><T>ENUM</T>
		// <T>4</T><T>アチ4</T><T>アチ4</T><T>追加要素</T><T>CT_CharExpInfos.Lv</T>
		// <T>5</T><T>アチ5</T><T>アチ5</T><T>追加要素</T><T>CT_AchievementInfos.AchievementID</T>
		// <T>6</T><T>アチ6</T><T>アチ6</T><T>画像ファイル名</T><T>STR</T>
		// <T>7</T><T>アチ7</T><T>アチ7</T><T>キーワード</T><T>Local</T>
		// <T>8</T><T>アチ8</T><T>アチ8</T><T>区分</T><T>ENUM</T>
		// <T>9</T><T>アチ9</T><T>アチ9</T><T>目的</T><T>Local</T>
		// <T>10</T><T>アチ10</T><T>アチ10</T><T>説明文</T><T>Local</T>
		// <T>11</T><T>アチ11</T><T>アチ11</T><T>称号ID</T><T>CT_TitleInfos.TitleID</T>
		// <T>12</T><T>アチ12</T><T>アチ12</T><T>報酬ID</T><T>CT_RewardInfos.RewardlID</T>
		// <T>13</T><T>アチ13</T><T>アチ13</T><T>開放タイミング</T><T>ENUM</T>
		// <T>14</T><T>アチ14</T><T>アチ14</T><T>ID</T><T>CT_CardInfos.CardID|CT_DungeonInfos.DungeonID|CT_EnemyInfos.EnemyID</T>
		// <T>15</T><T>アチ15</T><T>アチ15</T><T>カウンター</T><T>int</T>
		// <T>16</T><T>アチ16</T><T>アチ16</T><T>ターゲットタイプ</T><T>STR</T>
		// ============================================================
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			/// <summary>
			/// This is the achievement's own key, and AddValue below may link back to it from rows
			/// of this same table.
			/// </summary>
			public xXorLong AchievementID;
			[xLocalization]
			public string Name;
			public AchievementAddType AchievementAddType;
			/// <summary>
			/// The field carries two link attributes, so its value may be read as a level in
			/// CT_CharExpInfos or as an AchievementID in this table. Nothing here picks between
			/// them.
			/// </summary>
			[xTableLink(typeof(CT_CharExpInfos), "Lv")]
			[xTableLink(typeof(CT_AchievementInfos), "AchievementID")]
			public xXorInt AddValue;
			public string Image;
			[xLocalization]
			public string Keyword;
			public AchievementCategory AchievementCategory;
			[xLocalization]
			public string Purpose;
			[xLocalization]
			public string Description;
			[xTableLink(typeof(CT_TitleInfos), "TitleID")]
			public xXorInt TitleID;
			[xTableLink(typeof(CT_RewardInfos), "RewardlID")]
			public xXorInt RewardID;
			/// <summary>
			/// Both validation switches branch on this value, and a value listed in neither makes
			/// Validate return false.
			/// </summary>
			public AchievementFieldType AchievementFieldType;
			/// <summary>
			/// ID may name a card, a dungeon or an enemy. ValidateFieldType requires it to be above
			/// zero only for CardCount, DungeonID and EnemyCount, so zero is accepted for every
			/// other field type.
			/// </summary>
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			[xTableLink(typeof(CT_DungeonInfos), "DungeonID")]
			[xTableLink(typeof(CT_EnemyInfos), "EnemyID")]
			public xXorInt ID;
			public xXorInt Counter;
			/// <summary>
			/// TargetType must be non-empty when the field type is RandBoxCount, ShopCount,
			/// CharacterTypeCount or ItemTypeCount. Other field types ignore it.
			/// </summary>
			public string TargetType;
			/// <summary>
			/// Runs the category check first and stops at the first failure. For example, a
			/// RandBoxCount row with category Ordinary fails ValidateCategory, so its TargetType is
			/// never examined. The same row marked Daily with an empty TargetType passes the first
			/// check and fails the second.
			/// </summary>
			public bool Validate ()
			{
				if (!ValidateCategory ())
				{
					return false;
				}
				if (!ValidateFieldType ())
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Although it switches on AchievementFieldType, this check decides whether the row's
			/// AchievementCategory is allowed for that field type. A case that returns true accepts
			/// any category, and every other case accepts only the categories it names.
			/// </summary>
			private bool ValidateCategory ()
			{
				switch (AchievementFieldType)
				{
				case AchievementFieldType.DungeonClearCount:	return true;// ダンジョンクリア
				case AchievementFieldType.ArenaClearCount:		return true;// アリーナクリア
				case AchievementFieldType.DayClearCount:		return true;// デイクリア
				case AchievementFieldType.EventClearCount:		return true;// イベントクリア
				case AchievementFieldType.GuillriaClearCount:	return true;// ギルドリアクリア
				case AchievementFieldType.OutpostClearCount:	return true;// 偵察クリア
				// From here on, some field types accept only Ordinary rows, so a Daily or Season
				// row with such a type fails validation.
				case AchievementFieldType.ArrvialClearCount:	return (AchievementCategory == AchievementCategory.Ordinary);	// アライバルクリア
				case AchievementFieldType.SocialraidClearCount:	return (AchievementCategory == AchievementCategory.Ordinary);	// ソーシャルレイドクリア
				case AchievementFieldType.CollectionCount:		return (AchievementCategory == AchievementCategory.Ordinary);	// コレクションクリア
				case AchievementFieldType.ArenaTotalWin:		return true; // アリーナ通算勝利数
				case AchievementFieldType.ArenaTotalLose:		return true; // アリーナ通算敗北数
				case AchievementFieldType.ElixirCount:			return true; // エリクサー使用回数
				case AchievementFieldType.EnchantCount:			return true; // エンチャント使用回数
				case AchievementFieldType.EvolutionCount:		return true; // 進化使用回数
				// Gacha counts are the reverse of the Ordinary-only cases: they accept Daily or
				// Season rows only.
				case AchievementFieldType.RandBoxCount:			return (AchievementCategory == AchievementCategory.Daily || AchievementCategory == AchievementCategory.Season); // ガチャ使用回数
				case AchievementFieldType.QuestCount:			return (AchievementCategory == AchievementCategory.Ordinary); // クエスト
				case AchievementFieldType.SellCardCount:		return true; // カード売却枚数
				case AchievementFieldType.CardCount:			return true; // カード所持枚数
				case AchievementFieldType.DailyAchievementCount:return true; // デイリーアチ達成数
				// Ordinary or Season passes, so only a Daily row is rejected.
				case AchievementFieldType.SeasonAchievementCount:return (AchievementCategory == AchievementCategory.Ordinary || AchievementCategory == AchievementCategory.Season); // シーズンアチ達成数
				case AchievementFieldType.ExchangeMoneyCount:	return true; // Gem交換
				case AchievementFieldType.ShopCount:			return (AchievementCategory == AchievementCategory.Daily || AchievementCategory == AchievementCategory.Season); // ショップ購入
				case AchievementFieldType.OrdinaryAchievementCount:return (AchievementCategory == AchievementCategory.Ordinary); // 通常アチ
				case AchievementFieldType.DungeonID:			return true; // ダンジョンID
				case AchievementFieldType.PlayerLevel:			return (AchievementCategory == AchievementCategory.Ordinary || AchievementCategory == AchievementCategory.Season);	// プレイヤーレベル
				case AchievementFieldType.FriendCount:			return (AchievementCategory == AchievementCategory.Ordinary); // フレンド
				case AchievementFieldType.AccrueCardCount:		return true; // 合成数
				case AchievementFieldType.EnemyCount:			return true; // 対戦
				case AchievementFieldType.NormalClearCount:		return true; // ノーマルクリア
				case AchievementFieldType.FriendHelper:			return true; // 助っ人として借りた数
				case AchievementFieldType.PVEBattleCount:		return true; // PVEバトル参加数
				case AchievementFieldType.PVPBattleCount:		return true; // PVPバトル参加数
				case AchievementFieldType.CollectionCoinCount:	return (AchievementCategory == AchievementCategory.Daily || AchievementCategory == AchievementCategory.Season); // コレクションコイン数
				case AchievementFieldType.AllCoin1:				return (AchievementCategory == AchievementCategory.Ordinary);	// 1属性コレクションコイン数
				case AchievementFieldType.AllCoin2:				return (AchievementCategory == AchievementCategory.Ordinary);	// 2属性コレクションコイン数
				case AchievementFieldType.AllCoin3:				return (AchievementCategory == AchievementCategory.Ordinary);	// 3属性コレクションコイン数
				case AchievementFieldType.Arena1:				return (AchievementCategory == AchievementCategory.Ordinary);	// ランクごとアリーナ勝利数
				case AchievementFieldType.FrinendMercenary:		return true; // 傭兵として貸し出し
				case AchievementFieldType.CharacterTypeCount:	return (AchievementCategory == AchievementCategory.Daily || AchievementCategory == AchievementCategory.Season); // キャラクタータイプごと所持数
				case AchievementFieldType.ItemTypeCount:		return (AchievementCategory == AchievementCategory.Daily || AchievementCategory == AchievementCategory.Season); // アイテムタイプごと所持数
				case AchievementFieldType.CraftCount:			return true; // クラフト
				case AchievementFieldType.CraftID:				return true; // クラフトID
				// Any field type not listed, including enum members added later, fails the
				// category check.
				default: return false;
				}
			}

			/// <summary>
			/// This check is public, so callers can run it without the category check. It confirms
			/// that the data the field type depends on is present: a non-empty TargetType for the
			/// four per-type counters, and a positive ID for the card, dungeon and enemy cases.
			/// Every other listed type passes.
			/// </summary>
			public bool ValidateFieldType ()
			{
				switch (AchievementFieldType)
				{
				case AchievementFieldType.DungeonClearCount:	return true;// ダンジョンクリア
				case AchievementFieldType.ArenaClearCount:		return true;// アリーナクリア
				case AchievementFieldType.DayClearCount:		return true;// デイクリア
				case AchievementFieldType.EventClearCount:		return true;// イベントクリア
				case AchievementFieldType.GuillriaClearCount:	return true;// ギルドリアクリア
				case AchievementFieldType.OutpostClearCount:	return true;// 偵察クリア
				case AchievementFieldType.ArrvialClearCount:	return true;// アライバルクリア
				case AchievementFieldType.SocialraidClearCount:	return true;// ソーシャルレイドクリア
				case AchievementFieldType.CollectionCount:		return true;// コレクションクリア
				case AchievementFieldType.ArenaTotalWin:		return true; // アリーナ通算勝利数
				case AchievementFieldType.ArenaTotalLose:		return true; // アリーナ通算敗北数
				case AchievementFieldType.ElixirCount:			return true; // エリクサー使用回数
				case AchievementFieldType.EnchantCount:			return true; // エンチャント使用回数
				case AchievementFieldType.EvolutionCount:		return true; // 進化使用回数
				// With a null or empty TargetType the row is invalid, even if its category passed.
				case AchievementFieldType.RandBoxCount:			return !string.IsNullOrEmpty(TargetType); // ガチャ使用回数
				case AchievementFieldType.QuestCount:			return true; // クエスト
				case AchievementFieldType.SellCardCount:		return true; // カード売却枚数
				// A zero or negative linked ID makes the row invalid.
				case AchievementFieldType.CardCount:			return ID > 0; // カード所持枚数
				case AchievementFieldType.DailyAchievementCount:return true; // デイリーアチ達成数
				case AchievementFieldType.SeasonAchievementCount:return true; // シーズンアチ達成数
				case AchievementFieldType.ExchangeMoneyCount:	return true; // Gem交換
				case AchievementFieldType.ShopCount:			return !string.IsNullOrEmpty(TargetType); // ショップ購入
				case AchievementFieldType.OrdinaryAchievementCount:return true; // 通常アチ
				case AchievementFieldType.DungeonID:			return ID > 0; // ダンジョンID
				case AchievementFieldType.PlayerLevel:			return true;	// プレイヤーレベル
				case AchievementFieldType.FriendCount:			return true; // フレンド
				case AchievementFieldType.AccrueCardCount:		return true; // 合成数
				case AchievementFieldType.EnemyCount:			return ID > 0; // 対戦
				case AchievementFieldType.NormalClearCount:		return true; // ノーマルクリア
				case AchievementFieldType.FriendHelper:			return true; // 助っ人として借りた数
				case AchievementFieldType.PVEBattleCount:		return true; // PVEバトル参加数
				case AchievementFieldType.PVPBattleCount:		return true; // PVPバトル参加数
				case AchievementFieldType.CollectionCoinCount:	return true; // コレクションコイン数
				case AchievementFieldType.AllCoin1:				return true;	// 1属性コレクションコイン数
				case AchievementFieldType.AllCoin2:				return true;	// 2属性コレクションコイン数
				case AchievementFieldType.AllCoin3:				return true;	// 3属性コレクションコイン数
				case AchievementFieldType.Arena1:				return true;	// ランクごとアリーナ勝利数
				case AchievementFieldType.FrinendMercenary:		return true; // 傭兵として貸し出し
				case AchievementFieldType.CharacterTypeCount:	return !string.IsNullOrEmpty (TargetType); // キャラクタータイプごと所持数
				case AchievementFieldType.ItemTypeCount:		return !string.IsNullOrEmpty (TargetType); // アイテムタイプごと所持数
				case AchievementFieldType.CraftCount:			return true; // クラフト
				case AchievementFieldType.CraftID:				return true; // クラフトID
				// Unlisted field types fail here as well.
				default: return false;
				}
			}
		}

		// シングルトン化
		public static CT_AchievementInfos I;
		public CT_AchievementInfos(){}
		protected override void Awake ()
		{
			base.Awake ();
			if (I == null)
			{
				I = this;
			}
		}
		/// <summary>
		/// Hides the base indexer and casts the stored value to Row. A value of another type would
		/// throw InvalidCastException.
		/// </summary>
		public new Row this[long Key]
		{
			get { return (Row)base[Key]; }
		}
	}
}
