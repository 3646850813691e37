using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	//================================================
	// アウトポストレイド中
	//================================================
	[xUnityObjectTableRow(typeof (DB_Outpost.Row))]
	public class DB_Outpost : DB_Base
	{
		public static DB_Outpost I;
		
		// === UnityObjectTable == /
		protected override void Awake()
		{
			// A subclass instance that wakes first also claims DB_Outpost.I here, because this
			// check runs before the subclass sets its own I.
			base.Awake();
			if(I == null)
				I = this;
		}
		new public DB_Outpost.Row this[ long Key ] { get { return ( DB_Outpost.Row ) base[ Key ]; } }

		public List<OutpostData> GetOutpostData()
		{
			List<OutpostData> raidList = new List<OutpostData>();
			
			return raidList;
		}
				
		// ==== Row ===== /
		[Serializable]
		public class Row : DB_Base.Row
		{
			public xXorInt		RaidName  = 0;
			/// <summary>
			/// Ranks and FirstUsers start out as instances built from an empty JSON string, so they
			/// are non-null until data replaces them.
			/// </summary>
			public RANKING		Ranks	  = new RANKING(string.Empty);
			public RANKER		FirstUsers= new RANKER(string.Empty);
			public string		RankType  = string.Empty;
			public Row()
			{
			}
			[Serializable]
			public class RANKING : xRemoteAttributes
			{
				/// <summary>
				/// The field names "1", "2" and "3" tie the three ranking slots to numbered keys in
				/// the incoming data.
				/// </summary>
				[xFieldName("1")]
				public RANKINGINFO Ranking1 = new RANKINGINFO(string.Empty);

				[xFieldName("2")]
				public RANKINGINFO Ranking2 = new RANKINGINFO(string.Empty);

				[xFieldName("3")]
				public RANKINGINFO Ranking3 = new RANKINGINFO(string.Empty);

				/// <summary>
				/// Two constructors take either raw JSON text or already parsed xJsonData, and both
				/// hand it to xRemoteAttributes.
				/// </summary>
				public RANKING(string JsonString)
						: base(JsonString)
				{
				}

				public RANKING(xJsonData JsonData)
						: base(JsonData)
				{
				}
				
			
				
				[Serializable]
				public class RANKINGINFO : xRemoteAttributes
				{
					/// <summary>
					/// Each ranking slot pairs a house ID with its points and its raid count.
					/// </summary>
					public xXorInt HouseID	= 0;
					public xXorInt Point	= 0;
					public xXorInt RaidCount= 0;
					public RANKINGINFO(string JsonString) : base(JsonString)
					{
					}

					public RANKINGINFO(xJsonData JsonData) : base(JsonData)
					{
					}
				}
			}
			
			[Serializable]
			public class RANKER : xRemoteAttributes
			{
				/// <summary>
				/// The three ranker slots are tied to the numbered keys "1", "2" and "3" in the
				/// same way as the ranking slots.
				/// </summary>
				[xFieldName("1")]
				public RANKERINFO Verus = new RANKERINFO(string.Empty);
				[xFieldName("2")]
				public RANKERINFO Chester = new RANKERINFO(string.Empty);
				[xFieldName("3")]
				public RANKERINFO Konrad = new RANKERINFO(string.Empty);

				public RANKER(string JsonString): base(JsonString)
				{
				}

				public RANKER(xJsonData JsonData) : base(JsonData)
				{
				}
				
				[Serializable]
				public class RANKERINFO : xRemoteAttributes
				{
					/// <summary>
					/// Each ranker entry holds only a member ID, stored as xXorLong.
					/// </summary>
					public xXorLong MID	= 0;
					public RANKERINFO(string JsonString) : base(JsonString)
					{
					}

					public RANKERINFO(xJsonData JsonData) : base(JsonData)
					{
					}
				}
			}
		}
	}
}
