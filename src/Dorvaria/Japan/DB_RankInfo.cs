/*
 * Ranking definitions read from the RankInfo table. Each row holds a ranking type, schedule and
 * cache values, plus a JSON attribute block with reward lists. GetTypeTable routes a coin ranking
 * type to a row held by the matching collection-coin table. GetRewardData flattens one
 * REWARD_INFO's item list into rewards keyed by parsed ID. The nested attribute classes mirror the
 * JSON layout: Attributes holds Attr and REWARD_INFO entries, and each of those holds ITEM_INFO
 * entries.
 */
using System;
using System.Collections.Generic;
using Table;

// THIS FILE HAS BEEN GENERATED FROM TABLE: RankInfo

namespace Dorvaria.Japan
{
    using Mosframe;

    [xUnityObjectTableRowAttribute(typeof(DB_RankInfo.Row))]
    public class DB_RankInfo : DB_Base
    {
		/// <summary>
		/// Only the three coin types map. LEVEL, ARENA and any other string return null, so a
		/// caller that uses the result needs a null check.
		/// </summary>
		public static DB_RankInfo.Row GetTypeTable( string CoinType )
		{
			switch( CoinType )
			{
			case "COINALL":
				return DB_CollectionCoinAllRankInfo.O;
			case "COINFIRST":
				return DB_CollectionCoinFirstRankInfo.O;
			case "COINSECOND":
				return DB_CollectionCoinSecondRankInfo.O;
			}
			return null;
		}

		public static Dictionary<long, RankingRewardData> GetRewardData( DB_RankInfo.Row.Attributes.REWARD_INFO data )
		{
			Dictionary<long, RankingRewardData> rewardData = new Dictionary<long, RankingRewardData>();

			// data and its Items list are read directly, so neither may be null.
			foreach( DB_RankInfo.Row.Attributes.REWARD_INFO.ITEM_INFO tRewardItem in data.Items )
			{
				RankingRewardData cRankingRewardData = new RankingRewardData();

				// An ItemType other than item, card or title leaves the new object's fields
				// untouched, and it is still stored or merged under its current Id.
				switch( tRewardItem.ItemType )
				{
				case "item":
					cRankingRewardData.eRewardType = global::Table.Enumerations.RewardType.Item;
					// The reward ID comes from parsing the ItemName text, not from a numeric
					// field.
					cRankingRewardData.Id    = xConvert.ToInt64(tRewardItem.ItemName, 0);
					cRankingRewardData.Count = (int)tRewardItem.ItemCount;
					break;
				case "card":
					cRankingRewardData.eRewardType = global::Table.Enumerations.RewardType.Card;
					cRankingRewardData.Id    = xConvert.ToInt64(tRewardItem.ItemName, 0);;
					// Card rewards ignore ItemCount and add one to the new object's Count instead.
					cRankingRewardData.Count++;
					break;
				case "title":
					cRankingRewardData.eRewardType = global::Table.Enumerations.RewardType.Title;
					cRankingRewardData.Id    = xConvert.ToInt64(tRewardItem.ItemName, 0);
					cRankingRewardData.Count = (int)tRewardItem.ItemCount;
					break;
				}

				// Merging is by ID alone, so entries with the same parsed ID add into the first
				// one and keep its reward type. For example, item "500" x2, title "9" x1 and item
				// "500" x3 give {500: Count 5, 9: Count 1}.
				if( rewardData.ContainsKey( cRankingRewardData.Id ) == true )
				{
					rewardData[cRankingRewardData.Id].Count += cRankingRewardData.Count;
				}
				else
				{
					rewardData.Add( cRankingRewardData.Id, cRankingRewardData );
				}
			}

			return rewardData;
		}

		/// <summary>
		/// Known values for Row.Type; GetTypeTable handles only the three COIN entries.
		/// </summary>
		public class TYPE
		{
			public const string LEVEL = "LEVEL";
			public const string COINALL = "COINALL";
			public const string COINFIRST = "COINFIRST";
			public const string COINSECOND = "COINSECOND";
			public const string ARENA = "ARENA";
		}

        [Serializable]
        public class Row : DB_Base.Row
        {
			public string Type = string.Empty;
			public string Name = string.Empty;
			public xXorInt Sort = 0;
			public xXorInt Number = 0;
			public xXorInt State = 0;
			public xXorInt RepeatType = 0;
			public xXorLong Date_Start = 0;
			public xXorLong Date_End = 0;
			public xXorLong Cache_Refresh = 0;
			public xXorInt Cache_Initdata = 0;
			public Attributes Attribute = new Attributes(string.Empty);
			public xXorLong LinkIdx = 0;
			public DateTime Created = DateTime.MinValue;
			public DateTime Modified = DateTime.MinValue;
            
            [Serializable]
			public class Attributes : DB_Base.Row.Attributes
			{
				/// <summary>
				/// These are the parsed children of the row's JSON attribute. Each Rewards entry is
				/// a suitable input for GetRewardData.
				/// </summary>
				public ATTR_INFO Attr = new ATTR_INFO(string.Empty);
				public List<global::Dorvaria.Japan.DB_RankInfo.Row.Attributes.REWARD_INFO> Rewards = new List<global::Dorvaria.Japan.DB_RankInfo.Row.Attributes.REWARD_INFO>();
				
				public Attributes(string JsonString)
				: base(JsonString)
				{

				}
				
				public Attributes(xJsonData JsonData)
				: base(JsonData)
				{

				}
                
                [Serializable]
                public class ATTR_INFO : xRemoteAttributes
                {
					public xXorInt RewardCount = 0;
					public string Name = string.Empty;
					public string Date = string.Empty;

					public ATTR_INFO(string JsonString)
					: base(JsonString)
					{
					}

					public ATTR_INFO(xJsonData JsonData)
					: base(JsonData)
					{
					}
                }
                
                [Serializable]
                public class REWARD_INFO : xRemoteAttributes
                {
					public string Name = string.Empty;
					public List<global::Dorvaria.Japan.DB_RankInfo.Row.Attributes.REWARD_INFO.ITEM_INFO> Items = new List<global::Dorvaria.Japan.DB_RankInfo.Row.Attributes.REWARD_INFO.ITEM_INFO>();

					public REWARD_INFO(string JsonString)
					: base(JsonString)
					{
					}

					public REWARD_INFO(xJsonData JsonData)
					: base(JsonData)
					{
					}
                    
                    [Serializable]
                    public class ITEM_INFO : xRemoteAttributes
                    {
						/// <summary>
						/// ItemType selects the branch in GetRewardData, ItemName holds the ID text
						/// it parses, and ItemCount counts only for item and title rewards.
						/// </summary>
						public string ItemType = string.Empty;
						public string ItemName = string.Empty;
						public xXorInt ItemCount = 0;

						public ITEM_INFO(string JsonString)
						: base(JsonString)
						{
						}

						public ITEM_INFO(xJsonData JsonData)
						: base(JsonData)
						{
						}
                    }
                }
			}
		}
    }
}
