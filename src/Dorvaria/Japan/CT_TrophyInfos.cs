/*
 * Stores trophy rows by TrophyID and TrophyLv, with a category, an image, stat columns and
 * localized text. The fixed trophy IDs are defined in TROPHY_ID, whose GetIDs returns them as a
 * list in a set order.
 */
using UnityEngine;
using System.Collections.Generic;
using static Table.Enumerations;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_TrophyInfos.Row))]
	public class CT_TrophyInfos : CT_Base {
		public class TROPHY_ID
		{
			public const int HELMET = 1;
			public const int SWORD =  101;
			public const int ARMOR = 201;
			public const int CROWN = 301;
			public const int AMULET = 401;
			/// <summary>
			/// Builds a new list on each call in the order HELMET, SWORD, ARMOR, CROWN, AMULET, so
			/// a caller may change it without affecting other callers.
			/// </summary>
			public static List<int> GetIDs()
			{
				List<int> idList = new List<int>();
				idList.Add( TROPHY_ID.HELMET );
				idList.Add( TROPHY_ID.SWORD );
				idList.Add( TROPHY_ID.ARMOR );
				idList.Add( TROPHY_ID.CROWN );
				idList.Add( TROPHY_ID.AMULET );
				return idList;
			}
		}
		[System.Serializable]
		public class Row : CT_Base.Row {
			public xXorInt IDX;
			public xXorInt TrophyID;
			public xXorInt TrophyLv;
			[Mosframe.xLocalization]
			public string TrophyName;
			public TrophyCategory TrophyCategory;
			public string TrophyImage;
			public xXorFloat HP;
			public xXorFloat ATK;
			public xXorInt DEF;
			public xXorFloat CP;
			public xXorFloat EVA;
			[Mosframe.xLocalization]
			public string Description;
		}
		public static CT_TrophyInfos I;
		public CT_TrophyInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TrophyInfos.Row this[long Key]
		{
			get{ return (CT_TrophyInfos.Row)base[Key]; }
		}
	}
}
