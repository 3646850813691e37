/*
 * Builds a user's battle card from inventory data. It looks up the card, stat, rank and
 * season-card tables, takes the first skill of each of five skill groups, and sets HP and attack
 * for the card's level. Arena actors never count as season cards. Each early return leaves only
 * the state the base constructor set.
 */
using UnityEngine;

using Dorvaria.Japan;
using PRIRORA.Battle;

namespace SSL.Battle
{
	public class BattleCard_User : BattleCard
	{
		public BattleCard_User(IDeck actor, InventoryData data) : base(actor)
		{
			// Null data or an unknown card stops the constructor before any card field is set.
			if (null == data)
				return;

			var cardInfo = data.GetCardInfo();
			if (null == cardInfo)
				return;

			var statsInfo = CT_CardStatInfos.I[data.CardID];
			
			var lv = data.Rank;
			if (lv < RANK_MIN || lv > RANK_MAX)
			{
				lv = RANK_MIN;
			}

			// The rank row is looked up with the raw data.Rank. A missing row stops the
			// constructor before any card field is set.
			var rankInfo = CT_CardRankInfos.I[data.Rank];
			if (null == rankInfo)
				return;

			CT_SeasonCardInfos.Row seasonCardInfo = null;
			// The season card table is read only for cards that DB_CardMultiple lists as season
			// cards.
			var SSCard = DB_CardMultiple.GetSeasonCard(data.CardID);
			if (null != SSCard) // 시즌 카드라면..
				seasonCardInfo = CT_SeasonCardInfos.I[data.CardID];
			
			
			this.Data		= data;
			this.CardInfo	= cardInfo;
			this.RankInfo	= rankInfo;
			this.SeasonCardInfo	= seasonCardInfo;

			this.GeneralAttack = cardInfo.GeneralAttack;
			
			// -- 스킬
			var rows = CT_SkillListInfos.I.Finds("SkillGroupID", cardInfo.GeneralSkillID);
			if (null != rows && rows.Count > 0)
			{
				var row = rows[0];
				this.Skill_01 = BattleSkill.GetSkillInst(row.SkillID, false);
			}

			rows = CT_SkillListInfos.I.Finds("SkillGroupID", cardInfo.LinkSkillID);
			if (null != rows && rows.Count > 0)
			{
				var row = rows[0];
				this.Skill_02 = BattleSkill.GetSkillInst(row.SkillID, false);
			}

			rows = CT_SkillListInfos.I.Finds("SkillGroupID", cardInfo.HiddenSkillID);
			if (null != rows && rows.Count > 0)
			{
				var row = rows[0];
				this.Skill_03 = BattleSkill.GetSkillInst(row.SkillID, false);
			}

			rows = CT_SkillListInfos.I.Finds("SkillGroupID", cardInfo.PassiveSkillID);
			if (null != rows && rows.Count > 0)
			{
				var row = rows[0];
				this.PassiveSkill = BattleSkill.GetSkillInst(row.SkillID, false);
			}

			rows = CT_SkillListInfos.I.Finds("SkillGroupID", cardInfo.PassiveSkillID2);
			if (null != rows && rows.Count > 0)
			{
				var row = rows[0];
				this.PassiveSkill2 = BattleSkill.GetSkillInst(row.SkillID, false);
			}

			// HP and attack come from the stat row for the card's level, or 0 when the card has no
			// stat row.
			this.Hp 	= (null != statsInfo) ? statsInfo.GetData((int)data.Lv).HP : 0;
			this.Atk 	= (null != statsInfo) ? statsInfo.GetData((int)data.Lv).ATK : 0;
			this.Idx	= data.Idx;
			this.Rank   = rankInfo.Rank;
			this.CardHolyID = cardInfo.HolyID;

			// 아레나에선 시즌카드에 영향을 안 받음
			if (actor is BattleActor_Enemy_User_Arena || actor is BattleActor_Player_Arena) 
				this.IsSeasonCard = false;
			else
				this.IsSeasonCard = null != seasonCardInfo;

			this.RankStat = rankInfo.StatAdd;
		}

		/// <summary>
		/// GeneralSkill, LinkSkill and HiddenSkill are read-only names for Skill_01, Skill_02 and
		/// Skill_03.
		/// </summary>
		public BattleSkill GeneralSkill
		{
			get { return this.Skill_01; }
		}
		
		public BattleSkill LinkSkill
		{
			get { return this.Skill_02; }
		}
		
		public BattleSkill HiddenSkill
		{
			get { return this.Skill_03; }
		}
	}

}
