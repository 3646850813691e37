/*
 * Holds the weekly daily buff events and applies them. GetBuff finds the row for a buff type,
 * GetEnchantExp adds the enchant buff to an experience value, and GetDailyBuffIcon maps a buff
 * type to an icon name. The string constants are compared against the stored BuffType and
 * BuffValueType values. All static methods read through I, so Awake must have run.
 */
using System;
using Mosframe.Linq;
using UnityEngine;
using Mosframe;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class DB_WeekDailyBuff : DB_Event
	{
		public static DB_WeekDailyBuff I = null;

		public class BUFF_TYPE
		{
			public const string ADVENTURE_EXP    = "AdventureExp";
			public const string ADVENTURE_KI     = "AdventureKi";
			public const string TOTAL_FAME       = "TotalFame";
			public const string ADVENTURE_KARMA  = "AdventureKarma";
			public const string ENCHANT_EXP  	 = "EnchantBonus";
		}

		public class VALUE_TYPE
		{
			public const string PERCENT		     = "per";
			public const string ABSOLUTE         = "ab";
		}

		public class ICON_TYPE
		{
			public const string ADVENTURE_EXP    = "ExpupIcon";
			public const string ADVENTURE_KI     = "KiupIcon";
			public const string TOTAL_FAME       = "FameupIcon";
			public const string ADVENTURE_KARMA  = "KarmaupIcon";
			public const string ENCHANT_EXP  	 = "CardexpupIcon";
		}

		[Serializable]
		public class Row : DB_Event.Row
		{
			[xFieldName("Name")] 		  public string BuffType = string.Empty;
			[xFieldName("ContentType")]   public string BuffValueType = string.Empty;
			[xFieldName("Content")]       public xXorInt BuffValue = 0;
			[xFieldName("State")]         public xXorInt State = 0;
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

		public static Row GetBuff(string BuffType)
		{
			// Returns the first row with that type in table order, or null when none matches.
			return I.Table.Where(row => ((Row)row.Value).BuffType == BuffType).Select(row => (Row)row.Value).FirstOrDefault();
		}

		public static int GetEnchantExp(int BaseExp)
		{
			var args = GetBuff(BUFF_TYPE.ENCHANT_EXP);

			if(args != null)
			{
				var valType = args.BuffValueType;
				switch(valType)
				{
					// Percent adds BuffValue per cent and then truncates. For example, 200 exp
					// with 15 gives 200 + 200 × 0.15 = 230, and 7 exp with 15 gives 8.05, which
					// becomes 8.
					case VALUE_TYPE.PERCENT:
						BaseExp = (int)(BaseExp + (float)BaseExp * ((float)args.BuffValue * 0.01f));
						break;
					case VALUE_TYPE.ABSOLUTE:
						BaseExp += args.BuffValue;
						break;
					// An unknown value type leaves the experience unchanged.
					default:

						break;
				}
			}

			return BaseExp;
		}

		public static string GetDailyBuffIcon(string BuffType)
		{
			var args = GetBuff(BuffType);
			if(args != null)
			{
				// An empty string is returned when no row exists or the type has no icon.
				switch(args.BuffType)
				{ 
					case BUFF_TYPE.ADVENTURE_EXP:
						return ICON_TYPE.ADVENTURE_EXP;
					case BUFF_TYPE.ADVENTURE_KI:
						return ICON_TYPE.ADVENTURE_KI;
					case BUFF_TYPE.TOTAL_FAME:
						return ICON_TYPE.TOTAL_FAME;
					case BUFF_TYPE.ADVENTURE_KARMA:
						return ICON_TYPE.ADVENTURE_KARMA;
					case BUFF_TYPE.ENCHANT_EXP:
						return ICON_TYPE.ENCHANT_EXP;
					default :
						
						break;
				}
			}

			return string.Empty;
		}
	}
}
