/*
 * Card master table. Each row holds display text, grade and level limits, cost, rank, skill and
 * evolution links, image names and three event IDs. GetEroEventID picks one of those event IDs by
 * event type. GetEroEvent then reduces that ID to None when it is zero and to Enable otherwise.
 */
using UnityEngine;
using Mosframe;
using static Table.Enumerations;
using SSL;

namespace Dorvaria.Japan
{
	[xUnityObjectTableRow(typeof(Row))]
	public class CT_CardInfos : CT_Base
	{
		[System.Serializable]
		public class Row : CT_Base.Row
		{
			public xXorInt CardID;
			[xLocalization]
			public string Title;
			[xLocalization]
			public string Name;
			public string AniName;
			public ItemType ItemType;
			public xXorInt Grade;
			public xXorInt MaxLevel;
			public bool MaxLevelFlag;
			public xXorInt Tier;
			public xXorInt Cost;
			public xXorInt MaxRank;
			public xXorInt AddRank;
			[xTableLink(typeof(CT_HolyInfos), "HolyID")]
			public HolyID HolyID;
			public bool SellFlag;
			public int  EvolutionFlag;
			/// <summary>
			/// EvolutionTarget links back into this same table, so an evolution result is another
			/// CardID here.
			/// </summary>
			[xTableLink(typeof(CT_CardInfos), "CardID")]
			public xXorInt EvolutionTarget;
			[xTableLink(typeof(CT_EvolutionInfos), "EvolutionID")]
			public xXorInt EvolutionID;
			[xTableLink(typeof(CT_SkillInfos), "SkillID")]
			public xXorInt GeneralAttack;
			/// <summary>
			/// The general, link, hidden and passive skill slots, plus PassiveSkillID2, point to
			/// skill groups in CT_SkillListInfos. GeneralAttack above points to a single skill in
			/// CT_SkillInfos.
			/// </summary>
			[xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
			public xXorInt GeneralSkillID;
			[xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
			public xXorInt LinkSkillID;
			[xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
			public xXorInt HiddenSkillID;
			[xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
			public xXorInt PassiveSkillID;
			public string IconThumbnail;
			public string EncounterImage;
			public string BigImage;
			public string NormalImage;
			public string CutImage;
			public string BattleThumbnail;
			public string BattleCircle;
			public string SocialRaid;
			[xLocalization]
			public string Description;
			[xTableLink(typeof(CT_CardStoryIdInfos), "CardStoryID")]
			public xXorInt CardStoryID;
			public DurationType DurationType;
			/// <summary>
			/// Flags and event IDs below are read directly by callers. GetEroEventID uses only the
			/// three event ID fields.
			/// </summary>
			public bool CollectionActivate; // カード図鑑で表示する場合はTRUE
			public bool RankUpCardFlag; // ランクアップで入手済みの場合お金3倍になるフラグ
			public string GroupName;
			public xXorInt GetEventID;
			public xXorInt MaxLvEventID;
			public xXorInt MaxRankEventID;
			[xTableLink(typeof(CT_SkillListInfos), "SkillGroupID")]
			public xXorInt PassiveSkillID2;
		}
		// シングルトン化
		public static CT_CardInfos I;
		public CT_CardInfos(){}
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

		/// <summary>
		/// Looks the card up through the typed indexer on every call. Any type other than CardGet,
		/// MaxLevel or MaxRank returns 0.
		/// </summary>
		public int GetEroEventID(eEroEventType type, long cardID)
		{
			switch (type)
			{
			case eEroEventType.CardGet: return (int)this[cardID].GetEventID;
			case eEroEventType.MaxLevel: return (int)this[cardID].MaxLvEventID;
			case eEroEventType.MaxRank: return (int)this[cardID].MaxRankEventID;
			}
			return 0;
		}
		/// <summary>
		/// For example, a card whose MaxRankEventID is 0 yields None for MaxRank. Any nonzero ID,
		/// such as 12, yields Enable.
		/// </summary>
		public SSL.eEroValidType GetEroEvent(eEroEventType type, long cardID)
		{
			int ero = GetEroEventID(type, cardID);
			switch (ero)
			{
			case 0:
				return eEroValidType.None;
			}
			return eEroValidType.Enable;
		}
	}
}
