/*
 * Maps trophy experience to levels from rows that give each level's TotalExp and NextExp. GetLevel
 * looks for the row whose range covers the experience and otherwise returns GetMaxLimitLevel,
 * which caches the highest TrophyLv in MaxLevel.
 */
using UnityEngine;
using Table;
using Mosframe;

namespace Dorvaria.Japan
{
	[Mosframe.xUnityObjectTableRow(typeof(CT_TrophyLevelInfos.Row))]
	public class CT_TrophyLevelInfos : CT_Base {
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt TrophyLv;
			public xXorInt TotalExp;
			public xXorInt NextExp;

			public TrophyLevelInfos.Record GetTrophyLevelInfo()
			{
				TrophyLevelInfos.Record Record = new TrophyLevelInfos.Record();
				Record.TrophyLv		= (int)TrophyLv;
				Record.TotalExp		= (int)TotalExp;
				Record.NextExp		= (int)NextExp;

				return Record;
			}
		}
		/// <summary>
		/// A value of 0 means the maximum is not yet computed, so an empty table, or one whose
		/// levels are all 0 or less, is rescanned on every call.
		/// </summary>
		public xXorInt MaxLevel = 0;
		public static CT_TrophyLevelInfos I;
		public CT_TrophyLevelInfos()
		{
		}
		protected override void Awake()
		{
			base.Awake ();
			if (I == null)
				I = this;
		}
		public new CT_TrophyLevelInfos.Row this[long Key]
		{
			get{ return (CT_TrophyLevelInfos.Row)base[Key]; }
		}
		public int GetMaxLimitLevel()
		{
			if(MaxLevel == 0)
			{
				foreach( var row in this)
				{
					CT_TrophyLevelInfos.Row d = (CT_TrophyLevelInfos.Row)(row.Value);
					if(MaxLevel<d.TrophyLv)
					{
						MaxLevel = d.TrophyLv;
					}
				}
			}
			return MaxLevel;
		}
		
		public int GetLevel(int Exp)
		{
			if(Exp<0)
				return 0;
			
			foreach( var row in this)
			{
				CT_TrophyLevelInfos.Row d = (CT_TrophyLevelInfos.Row)(row.Value);
				// The range is half-open: with TotalExp 100 and NextExp 50, Exp 100 to 149 gives
				// this row's level and 150 falls to the next row. Experience beyond every range
				// returns the maximum level.
				if(d.TotalExp <=Exp && Exp < d.TotalExp + d.NextExp)
				{
					return d.TrophyLv;
				}
			}
			return GetMaxLimitLevel();
		}
	}
}
