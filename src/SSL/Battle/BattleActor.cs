/*
 * Abstract base for one side of a turn-based card battle: it holds the actor's base stats, the
 * flat and rate bonuses stacked on them, status-effect counters, its card decks and its skill
 * bookkeeping, while subclasses supply UpdateState, SetState and Attack. Every Cur* stat is
 * derived on each read by passing the base value with its rate and flat bonus to BattleCalculator,
 * so changing a bonus takes effect at the next read. Deck setup builds linkCards with SetLinkCard
 * and then momentum cards with SetMmtSkill, which reads linkCards, so link cards only reach the
 * momentum list when SetLinkCard ran first. Skill picks roll Random.value against CurSr plus each
 * skill's rate, record the chosen skill id in listUsedSkillId to block repeats, and
 * InitUsedSkillList clears that record on a turn cycle. The shared battleManager supplies the turn
 * number, both actors and the selected momentum index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe;
using static Table.Enumerations;

namespace SSL.Battle
{
	/// <summary>
	/// Implements IDeck through the GetMainDeck, GetSupportDeck, GetAssistCard, GetElementalCard,
	/// GetEHA and GetEAA members near the end of the class.
	/// </summary>
	public abstract  class BattleActor : IDeck
	{
		/// <summary>
		/// Values that SetState and UpdateState move the actor through; in this class SetState is
		/// only called with SupportSkill, as the fallback when no momentum skill can run.
		/// </summary>
		public enum ActorState
		{
			None,
			Wait,
			Ready,
			Buff,
			Debuff,
			Momentum,
			SupportSkill,
			Attack,
			UpdateSkillEffect,
			SeasonStrike,
			RaidHolyAttack,
			Attacked,
			Finish,
			Die,
		}

		//기본적으로 필요한 Attr
		public    string 	Name 					{ get; protected set; }
		public 	  int 		Lv 						    { get; protected set; }

		public 	  HolyID 	ActorHolyID 						{ get; protected set; }
		public 	  HouseID	ActorHouseID 						{ get; protected set; }

		/// <summary>
		/// Base stats; the matching Cur* properties below combine each one with its Add*Rate and
		/// Add* bonus on every read.
		/// </summary>
		public    xXorInt 	Hp 						{ get; protected set; }
		public    xXorInt 	Atk						{ get; protected set; }
		public    xXorInt	Dp 						{ get; protected set; }
		public    xXorFloat	Cp 						{ get; protected set; }
		public    xXorFloat	Cia 					{ get; protected set; }
		public    xXorFloat	Res 					{ get; protected set; }
		public    xXorInt 	Dr 						{ get; protected set; }
		public    xXorFloat Eva						{ get; protected set; }
		public    xXorFloat Sr						{ get; protected set; }
		public    xXorFloat	Eha 					{ get; protected set; }
		public    xXorFloat	Eaa 					{ get; protected set; }
		public    float		Pvr 					{ get; protected set; }
		public    float 	ResBlind 				{ get; protected set; }
		public    float 	ResChaos				{ get; protected set; }
		public    float 	ResCharm				{ get; protected set; }
		public    float 	ResSilence				{ get; protected set; }
		public    float 	ResFrozen				{ get; protected set; }
		/// <summary>
		/// Flat bonuses, all zeroed in the constructor and raised or lowered by
		/// AddAttrValue(BuffType); repeated calls accumulate.
		/// </summary>
		public    float 	AddHp 					{ get; protected set; }
		public    float 	AddAtk 					{ get; protected set; }
		public    float 	AddDp 					{ get; protected set; }
		public    float 	AddCp 					{ get; protected set; }
		public    float 	AddCia 					{ get; protected set; }
		public    float 	AddRes 					{ get; protected set; }
		public    float 	AddDr 					{ get; protected set; }
		public    float 	AddEva 					{ get; protected set; }
		public    float 	AddSr 					{ get; protected set; }
		public    float 	AddPvr 					{ get; protected set; }
		public    float 	AddResBlind 			{ get; protected set; }
		public    float 	AddResChaos				{ get; protected set; }
		public    float 	AddResCharm				{ get; protected set; }
		public    float 	AddResSilence				{ get; protected set; }
		public    float 	AddResFrozen				{ get; protected set; }
		/// <summary>
		/// Rate bonuses, passed to BattleCalculator together with the flat bonus of the same stat.
		/// </summary>
		public    float 	AddHpRate 				{ get; protected set; }
		public    float 	AddAtkRate 				{ get; protected set; }
		public    float 	AddDpRate 				{ get; protected set; }
		public    float 	AddCpRate 				{ get; protected set; }
		public    float 	AddCiaRate 				{ get; protected set; }
		public    float 	AddResRate 				{ get; protected set; }
		public    float 	AddDrRate 				{ get; protected set; }
		public    float 	AddEvaRate 				{ get; protected set; }
		public    float 	AddSrRate 				{ get; protected set; }
		public    float 	AddPvrRate 				{ get; protected set; }
		public    float 	AddResBlindRate 		{ get; protected set; }
		public    float 	AddResChaosRate			{ get; protected set; }
		public    float 	AddResCharmRate			{ get; protected set; }
		public    float 	AddResSilenceRate		{ get; protected set; }
		public    float 	AddResFrozenRate			{ get; protected set; }
		/// <summary>
		/// CurMMT is the momentum gauge; Drain and AddMMT clamp it to the range 0 to MaxMMT.
		/// </summary>
		public    xXorInt	CurHp 					{ get; protected set; }
		public    xXorInt 	CurMMT 					{ get; protected set; }

		/// <summary>
		/// Set to 1000 in the constructor; CheckMMT reports the gauge full once CurMMT reaches this
		/// value.
		/// </summary>
		public 	  int	 	MaxMMT					{ get; protected set; }
		public 	  int	 	MaxDp					{ get; protected set; }	//기본 방어력 2500
		/// <summary>
		/// Upper limit applied to CurEva with Mathf.Min, set from DEFAULT_MAX_EVA.
		/// </summary>
		public 	  float 	MaxEva					{ get; protected set; }	//기본 회피율 20%
		public	  float 	AddHpForDot				{ get; protected set; } //콤보 도트 데미지용 Hp 상승치
		public	  float 	AddAtkForDot			{ get; protected set; } //콤보 도트 데미지용 Atk 상승치
		public	  float 	AddHpRateForDot			{ get; protected set; } //콤보 도트 데미지용 Hp rate 상승치
		public	  float 	AddAtkRateForDot		{ get; protected set; } //콤보 도트 데미지용 Atk rate 상승치

		/// <summary>
		/// Rerolled by CheckCritical before each basic attack, momentum skill and buff or debuff
		/// execution.
		/// </summary>
		public    bool IsCritical { get; set; }
		public    bool IsSkillAttack { get; protected set; }
		public    bool IsAvoid { get; set; }

		/// <summary>
		/// Per-effect counters; each Is* flag below is true while its counter is above zero, and
		/// ResetCountAndFlags sets every counter back to zero.
		/// </summary>
		public int AbsorbCount { get; set; }
		public int ReflectionCount { get; set; }
		public int BlindCount { get; set; }
		public int BloodCount { get; set; }
		public int BurnCount { get; set; }
		public int ChaosCount { get; set; }
		public int CharmCount { get; set; }
		public int SilenceCount { get; set; }
		public int FrozenCount { get; set; }
		public int PoisonCount { get; set; }
		public int SuckedCount { get; set; }
		public int SuckingCount { get; set; }
		public int PassCount { get; set; }

		public bool IsAbsorb	{ get { return AbsorbCount > 0; } }
		public bool IsReflect{ get { return ReflectionCount > 0; } }
		public bool IsBlind		{ get { return BlindCount > 0; } }
		public bool IsBlood		{ get { return BloodCount > 0; } }
		public bool IsBurn		{ get { return BurnCount > 0; } }
		public bool IsChaos		{ get { return ChaosCount > 0; } }
		public bool IsCharm 	{ get { return CharmCount > 0; } }
		public bool IsSilence	{ get { return SilenceCount > 0; } }
		public bool IsFrozen	{ get { return FrozenCount > 0; } }
		public bool IsPoison	{ get { return PoisonCount > 0; } }
		public bool IsSucked	{ get { return SuckedCount > 0; } }
		public bool IsSucking	{ get { return SuckingCount > 0; } }
		public bool IsPass		{ get { return PassCount > 0; } }

		public bool IsResist { get; set; }	//이번 턴에 저항 했는가(중첩 공격일 때 한번만 뜨도록 하기 위해서 사용)
		public bool IsCounter { get; set; }

		/// <summary>
		/// ResetCountAndFlags sets BlindRate to 1 so multiplying damage by it changes nothing until
		/// a blind effect sets a rate, and ChaosRate to 0, which GetActorDmgNFinal treats as no
		/// chaos multiplier.
		/// </summary>
		public float ReflectionRate	{ get; set; }
		public float BlindRate		{ get; set; }
		public float ChaosRate		{ get; set; }
		public float AbsorbRate		{ get; set; }

		public int CounterDmg			{ get; protected set; }

		public CT_SkillInfos.Row ReflectionSkill	{ get; set; }
		public CT_SkillInfos.Row AbsorbSkill { get; set; }
		public CT_SkillInfos.Row CounterSkill { get; set; }

		/// <summary>
		/// Reports the skill info of the most recently registered crowd-control skill, the last
		/// entry of listCCSkill, and null when the list is empty or that entry has no skill info.
		/// </summary>
		public CT_SkillInfos.Row CCSkill
		{
			get
			{
				if (listCCSkill == null) { return null; }

				int last = listCCSkill.Count - 1;
				if (last < 0 || listCCSkill[last] == null || listCCSkill[last].SkillInfo == null) 
				{ 
					return null;
				}
				return listCCSkill[last].SkillInfo;
			}
		}

		/// <summary>
		/// Reads CCCount from the same last entry as CCSkill, giving 0 in the cases where CCSkill
		/// gives null.
		/// </summary>
		public int CCCount
		{
			get
			{
				if (listCCSkill == null) { return 0; }

				int last = listCCSkill.Count - 1;
				if (last < 0 || listCCSkill [last] == null || listCCSkill [last].SkillInfo == null) {
					return 0;
				}
				return listCCSkill [last].CCCount;
			}
		}

		public BattleCard SelectedCard { get; protected set; }
		public BattleSkill SelectedSkill { get; protected set; }

		/// <summary>
		/// Source of Turn, Player, Enemy, CurActor and SelectedSkillIndex for the methods below; it
		/// is not assigned in this class, so a subclass must set it before any of them run.
		/// </summary>
		protected BattleManager battleManager;
		protected ActorState state;
		protected ActorState preState;
		/// <summary>
		/// While set, Heal and Drain refuse to change the actor and return int.MinValue.
		/// </summary>
		protected bool isRetry;
		public Queue<BuffMsg> BuffMsgQueue = new Queue<BuffMsg>();

		/// <summary>
		/// Card decks by role; GetCastingMainCard, GetCastingSupportCard, SetLinkCard and
		/// SetMmtSkill read mainCards, supportCards and assistCards.
		/// </summary>
		protected List<BattleCard> artifactCards = new List<BattleCard>();
		protected List<BattleCard> elementalCards = new List<BattleCard>();
		protected List<BattleCard> mainCards = new List<BattleCard>();
		protected List<BattleCard> supportCards = new List<BattleCard>();
		protected List<BattleCard> assistCards = new List<BattleCard>();
		protected List<BattleCard> friendArtifactCards = new List<BattleCard>();
		protected List<BattleCard> friendElementalCards = new List<BattleCard>();

		/// <summary>
		/// linkCards is filled by SetLinkCard; mmtCards and listMmtSkill are appended together in
		/// SetMmtSkill, so the skill info at index i belongs to the card at index i.
		/// </summary>
		protected List<BattleCard> linkCards = new List<BattleCard>();
		protected List<BattleCard> mmtCards = new List<BattleCard>();
		protected List<CT_SkillInfos.Row> listMmtSkill = new List<CT_SkillInfos.Row>();
		protected List<BattleSkill_Passive> listPassiveSkill = new List<BattleSkill_Passive>();

		/// <summary>
		/// Entries marked IsDelete stay in these lists until ExcuteBuffOrDebuff removes them, and
		/// BuffList and DebuffList skip them meanwhile.
		/// </summary>
		protected List<BattleSkill_Continuous> listBuff = new List<BattleSkill_Continuous>();
		protected List<BattleSkill_Continuous> listDebuff = new List<BattleSkill_Continuous>();
		/// <summary>
		/// RegCCSkill keeps this list free of duplicates; CCSkill and CCCount read its last entry.
		/// </summary>
		protected List<BattleSkill_Continuous> listCCSkill = new List<BattleSkill_Continuous>();

		/// <summary>
		/// Skill ids chosen by the casting selectors; any id in this list is skipped by later picks
		/// until InitUsedSkillList clears it.
		/// </summary>
		protected List<int> listUsedSkillId = new List<int>();
		/// <summary>
		/// Residue that InitUsedSkillList compares with the turn cycle; it is not set in this
		/// class, so it stays 0 unless a subclass assigns it.
		/// </summary>
		protected int UsedSkillListClearComparer;
		/// <summary>
		/// Length of the clearing cycle in InitUsedSkillList, counted in units of Turn / 2.
		/// </summary>
		protected readonly int USED_SKILL_LIST_CLEAR_TURN = 4;

		/// <summary>
		/// Builds a new list on each read, buffs first then debuffs, both without entries marked
		/// IsDelete.
		/// </summary>
		public List<BattleSkill_Continuous> BuffAndDebuffList
		{
			get
			{
				List<BattleSkill_Continuous> all = new List<BattleSkill_Continuous> ();
				all.AddRange (BuffList);
				all.AddRange (DebuffList);
				return all;
			}
		}

		/// <summary>
		/// Returns a fresh copy, so adding to or removing from the result does not change listBuff.
		/// </summary>
		public List<BattleSkill_Continuous> BuffList
		{
			get
			{
				List<BattleSkill_Continuous> list = new List<BattleSkill_Continuous> ();
				if (listBuff == null) { return list; }
				for (int i = 0; i < listBuff.Count; i++) 
				{
					if (listBuff[i].IsDelete) { continue; }
					list.Add (listBuff [i]);
				}
    
				return list;
			}
		}

		public List<BattleSkill_Continuous> DebuffList
		{
			get
			{
				List<BattleSkill_Continuous> list = new List<BattleSkill_Continuous> ();
				if (listDebuff == null) { return list; }
				for (int i = 0; i < listDebuff.Count; i++) 
				{
					if (listDebuff[i].IsDelete) { continue; }
					list.Add (listDebuff[i]);
				}
				return list;
			}
		}

		public bool isAlive { get { return CurHp > 0; } }

		/// <summary>
		/// Truncates the calculated value to int, as CurDp and CurDr also do.
		/// </summary>
		public int  MaxHp { get { return (int)BattleCalculator.GetActorAttr(Hp, AddHpRate, AddHp); } }
		/// <summary>
		/// Total attack comes from GetBattleTotalATK(this) first, and the rate and flat attack
		/// bonuses are applied on top of that total rather than on Atk.
		/// </summary>
		public int  CurAtk { 
			get { 
				int atk = BattleCalculator.GetBattleTotalATK (this);
				return (int)BattleCalculator.GetActorAttr(atk, AddAtkRate, AddAtk); } 
		}
		public int  CurDp { get { return (int)BattleCalculator.GetActorAttr(Dp, AddDpRate, AddDp); } }
		/// <summary>
		/// Critical chance and the status resistances below go through GetActorAttrMulti, while the
		/// other stats use GetActorAttr.
		/// </summary>
		public float  CurCp { get { return BattleCalculator.GetActorAttrMulti(Cp, AddCpRate, AddCp); } }
		public float  CurCia { get { return BattleCalculator.GetActorAttr(Cia, AddCiaRate, AddCia); } }
		public float  CurRes { get { return BattleCalculator.GetActorAttr(Res, AddResRate, AddRes); } }

		public int  CurDr { get { return (int)BattleCalculator.GetActorAttr(Dr, AddDrRate, AddDr); } }
		/// <summary>
		/// With MaxEva at 0.2, a calculated evasion of 0.35 reads as 0.2; lower values pass through
		/// unchanged.
		/// </summary>
		public float  CurEva { get { return Mathf.Min(MaxEva ,BattleCalculator.GetActorAttr(Eva, AddEvaRate, AddEva)); } }
		public float  CurSr { get { return BattleCalculator.GetActorAttr(Sr, AddSrRate, AddSr); } }

		public float  CurPvr { get { return BattleCalculator.GetActorAttr(Pvr, AddPvrRate, AddPvr); } }

		public float  CurResBlind { get { return BattleCalculator.GetActorAttrMulti(ResBlind, AddResBlindRate, AddResBlind); } }
		public float  CurResChaos { get { return BattleCalculator.GetActorAttrMulti(ResChaos, AddResChaosRate, AddResChaos); } }
		public float  CurResCharm { get { return BattleCalculator.GetActorAttrMulti(ResCharm, AddResCharmRate, AddResCharm); } }
		public float  CurResSilence { get { return BattleCalculator.GetActorAttrMulti(ResSilence, AddResSilenceRate, AddResSilence); } }
		public float  CurResFrozen { get { return BattleCalculator.GetActorAttrMulti(ResFrozen, AddResFrozenRate, AddResFrozen); } }

		/// <summary>
		/// Base versions return 0 and change nothing; subclasses override them to apply incoming
		/// damage.
		/// </summary>
		public virtual int Attacked(float damage, HolyID targetHoly = HolyID.Max){ return 0; }

		public virtual int AttackedByChaos(float damage){ return 0; }

		/// <summary>
		/// Skill types that CheckSkillAi blocks while battleManager.Turn is 0.
		/// </summary>
		private  readonly Table.Enumerations.SkillAffectType[] skillTypesCannotUseAtFirstTurn 	= new Table.Enumerations.SkillAffectType[]{ 
			Table.Enumerations.SkillAffectType.AffectClear,
			Table.Enumerations.SkillAffectType.CardHeal,
			Table.Enumerations.SkillAffectType.Cleansing,
			Table.Enumerations.SkillAffectType.DeBuffSpell,
			Table.Enumerations.SkillAffectType.DeckHeal,
		};
		/// <summary>
		/// Heal types that CheckSkillAi blocks while CurHp is above SKILL_AI_ENOUGH_RATE of MaxHp.
		/// </summary>
		private  readonly Table.Enumerations.SkillAffectType[] skillTypesCannotUseWhenHpIsEnough	= new Table.Enumerations.SkillAffectType[]{ 
			Table.Enumerations.SkillAffectType.CardHeal,
			Table.Enumerations.SkillAffectType.DeckHeal, 
		};
		/// <summary>
		/// The remove tables are checked in CheckSkillAi: DeBuffSpell needs the opponent to hold a
		/// live buff, Cleansing needs the actor to hold a live debuff, and AffectClear needs the
		/// actor to hold either.
		/// </summary>
		private readonly Table.Enumerations.SkillAffectType[] skillTypesToRemoveBuff 			= new Table.Enumerations.SkillAffectType[]{
			Table.Enumerations.SkillAffectType.DeBuffSpell
		};
		private readonly Table.Enumerations.SkillAffectType[] skillTypesToRemoveDebuff			=  new Table.Enumerations.SkillAffectType[]{
			Table.Enumerations.SkillAffectType.Cleansing
		};
		private readonly Table.Enumerations.SkillAffectType[] skillTypesToRemoveBuffAndDebuff 	= new Table.Enumerations.SkillAffectType[]{
			Table.Enumerations.SkillAffectType.AffectClear
		};

		private readonly int DEFAULT_MAX_DEF  = 2500;
		private readonly float DEFAULT_MAX_EVA = 0.2f;
		/// <summary>
		/// With MaxHp 1000, CheckSkillAi blocks heal skills at CurHp 901 and allows them at 900.
		/// </summary>
		private  readonly float SKILL_AI_ENOUGH_RATE = 0.9f;

		/// <summary>
		/// Sets the base stat defaults, including a critical chance of 0.01 and a Cia of 2.0, and
		/// zeroes every bonus. ResetCountAndFlags is virtual, so a subclass override runs here
		/// before that subclass's own constructor body.
		/// </summary>
		public BattleActor()
		{
			Name        = string.Empty;
			Lv          = 0;

			ActorHolyID = HolyID.None;
			ActorHouseID = HouseID.None;

			Hp 			= 0;         Atk           = 0;         Dp            = 0;          Cp          = 0.01f;
			Cia 		= 2.0f;         Res    	      = 0.0f;       Dr            = 0;          Eva         = 0.0f;          Sr            = 0.0f;          Pvr = 0.0f;
			Eha         = 0.0f;          Eaa           = 0.0f;

			AddHp      = AddAtk      = AddDp          = AddCp    = AddCia  = AddRes    = AddDr      = AddEva  = AddSr = AddPvr = AddResBlind = AddResChaos = AddResCharm = AddResSilence = AddResFrozen = 0.0f;
			AddHpRate  = AddAtkRate  = AddDpRate      = AddCpRate = AddCiaRate = AddResRate = AddDrRate  = AddEvaRate  = AddSrRate  = AddPvrRate  = AddResBlindRate = AddResChaosRate = AddResCharmRate = AddResSilenceRate = AddResFrozenRate = 0.0f;

			CurMMT      = 0;
			MaxMMT  	  = 1000;

			MaxDp 		= DEFAULT_MAX_DEF;
			CurHp 		= 0;
			MaxEva 		= DEFAULT_MAX_EVA;

			AddHpForDot = 0.0f;
			AddAtkForDot = 0.0f;
			AddHpRateForDot = 0.0f;
			AddAtkRateForDot = 0.0f;

			// Also clears listCCSkill, so every status counter and rate starts in its neutral
			// state.
			ResetCountAndFlags ();

			artifactCards.Clear ();
			elementalCards.Clear ();
			mainCards.Clear ();
			supportCards.Clear ();
			assistCards.Clear ();
			friendElementalCards.Clear ();
			listPassiveSkill.Clear ();
			listBuff.Clear ();
			listDebuff.Clear ();
			listUsedSkillId.Clear ();
			BuffMsgQueue.Clear ();
		}

		/// <summary>
		/// Adds the value to the one bonus field matching the buff type; types not listed leave
		/// every field unchanged.
		/// </summary>
		public void AddAttrValue(BuffType type, float value)
		{
			switch (type) 
			{
			case BuffType.ADD_HP: AddHp += value; 				break;
			case BuffType.ADD_HP_RATE: AddHpRate += value; 		break;
			case BuffType.ADD_ATK: AddAtk += value; 			break;
			case BuffType.ADD_ATK_RATE: AddAtkRate += value; 	break;
			case BuffType.ADD_DP: AddDp += value; 				break;
			case BuffType.ADD_DP_RATE: AddDpRate += value; 		break;
			case BuffType.ADD_CP: AddCp += value; 				break;
			case BuffType.ADD_CP_RATE: AddCpRate += value; 		break;
			case BuffType.ADD_CIA: AddCia += value;		 		break;
			case BuffType.ADD_CIA_RATE: AddCiaRate += value; 	break;
			case BuffType.ADD_RES: AddRes += value; 			break;
			case BuffType.ADD_RES_RATE: AddResRate += value; 	break;
			case BuffType.ADD_DR: AddDr += value; 				break;
			case BuffType.ADD_DR_RATE: AddDrRate += value; 		break;
			case BuffType.ADD_EVA: AddEva += value; 			break;
			case BuffType.ADD_EVA_RATE: AddEvaRate += value; 	break;
			case BuffType.ADD_SR: AddSr += value; 				break;
			case BuffType.ADD_SR_RATE: AddSrRate += value; 		break;
			case BuffType.ADD_PVR: AddPvr += value; 			break;
			case BuffType.ADD_PVR_RATE: AddPvrRate += value; 	break;
			case BuffType.ADD_RES_BLIND: AddResBlind += value; 			break;
			case BuffType.ADD_RES_BLIND_RATE: AddResBlindRate += value; 	break;
			case BuffType.ADD_RES_CHAOS: AddResChaos += value; 			break;
			case BuffType.ADD_RES_CHAOS_RATE: AddResChaosRate += value; 	break;
			case BuffType.ADD_RES_CHARM: AddResCharm += value; 			break;
			case BuffType.ADD_RES_CHARM_RATE: AddResCharmRate += value; 	break;
			case BuffType.ADD_RES_SILENCE: AddResSilence += value; 			break;
			case BuffType.ADD_RES_SILENCE_RATE: AddResSilenceRate += value; 	break;
			case BuffType.ADD_RES_FROZEN: AddResFrozen += value; 			break;
			case BuffType.ADD_RES_FROZEN_RATE: AddResFrozenRate += value; 	break;
			}
		}

		/// <summary>
		/// Returns the first friend elemental card, or null when there is none.
		/// </summary>
		public BattleCard GetFriendElementalCard()
		{
			if(friendElementalCards == null || friendElementalCards.Count == 0)
			{
				return null;
			}

			return friendElementalCards[0];
		}

		/// <summary>
		/// Returns the live list, so changes made by the caller also change this actor's momentum
		/// skill list.
		/// </summary>
		public List<CT_SkillInfos.Row> GetMmtSkillInfos()
		{
			return listMmtSkill;
		}

		/// <summary>
		/// Unlike RegCCSkill, RegBuff and RegDebuff do not check for duplicates, so registering the
		/// same skill twice gives two entries.
		/// </summary>
		public void RegBuff(BattleSkill_Continuous buff)
		{
			listBuff.Add (buff);
		}

		public void RegDebuff(BattleSkill_Continuous debuff)
		{
			listDebuff.Add (debuff);
		}

		/// <summary>
		/// Returns int.MinValue as a refusal when the actor is dead or isRetry is set; otherwise
		/// clamps CurHp to 0 to MaxHp and returns the requested amount rather than the amount
		/// applied, so at CurHp 950 and MaxHp 1000 a heal of 100 sets CurHp to 1000 and returns
		/// 100.
		/// </summary>
		public int Heal(int value)
		{
			if (!isAlive || isRetry ) { return int.MinValue; }
			CurHp = Mathf.Clamp (CurHp + value, 0, MaxHp);
			return value;
		}

		/// <summary>
		/// Returns the change actually made to the gauge: with CurMMT 900 and MaxMMT 1000, a value
		/// of 300 sets CurMMT to 1000 and returns 100, and a negative value can lower the gauge to
		/// no less than 0.
		/// </summary>
		public int Drain(int value)
		{
			if (!isAlive || isRetry) { return int.MinValue; }
			int tmpMMT = (int)CurMMT;
			CurMMT = Mathf.Clamp (CurMMT + value, 0, MaxMMT);
			return CurMMT - tmpMMT;

		}

		/// <summary>
		/// Momentum gain is calculated by BattleCalculator.GetMMT from the damage and HP values,
		/// with a separate flag for raid boss actors, then clamped to the gauge range.
		/// </summary>
		public void AddMMT(int damage, int hp)
		{
			int mmt = BattleCalculator.GetMMT (damage, hp, this is BattleActor_Enemy_RaidBoss);
			CurMMT = Mathf.Clamp (CurMMT + mmt, 0, MaxMMT);
		}

		public void RegCCSkill(BattleSkill_Continuous skill)
		{
			if (!listCCSkill.Contains (skill)) 
			{
				listCCSkill.Add (skill);
			}
		}

		public void RemoveCCSkill(BattleSkill_Continuous skill)
		{
			if (listCCSkill.Contains (skill)) 
			{
				listCCSkill.Remove (skill);
			}
		}

		/// <summary>
		/// Runs the momentum skill chosen through battleManager.SelectedSkillIndex, or index 0 when
		/// that is -1, against the opponent of battleManager.CurActor; when no card or skill fits
		/// it hands over to the SupportSkill state instead.
		/// </summary>
		protected virtual void ExcuteMMT()
		{
			int cmdIndex = battleManager.SelectedSkillIndex != -1 ? battleManager.SelectedSkillIndex : 0;
			if (mmtCards == null || mmtCards[0] == null || cmdIndex >= mmtCards.Count)
			{
				SetState (ActorState.SupportSkill);
				return;
			}

			// Resets the shared index so a later momentum use starts from slot 0 unless something
			// selects another slot.
			battleManager.SelectedSkillIndex = 0;
			BattleActor target = (battleManager.CurActor is BattleActor_Player) ? battleManager.Enemy : battleManager.Player;

			SelectedCard = null;
			SelectedSkill = null;

			// SetMmtSkill adds the first valid link card first, so when link cards exist, slot 0
			// is a link card and its link skill in Skill_02 is used instead of Skill_01.
			if (cmdIndex == 0 && linkCards != null && linkCards.Count > 0) 
			{
				SelectedSkill = mmtCards[cmdIndex].Skill_02;
			}
			else if(mmtCards[cmdIndex].Skill_01 != null)
			{
				SelectedSkill = mmtCards[cmdIndex].Skill_01;
			}

			if (SelectedSkill != null) 
			{
				SelectedCard = mmtCards [cmdIndex];
				IsCritical = CheckCritical ();
				IsSkillAttack = true;
				// Under chaos only a support skill still runs; any other skill spends the whole
				// gauge and falls back to a basic Attack.
				if (IsChaos && SelectedSkill.SkillInfo.UseType != Table.Enumerations.SkillType.Support) 
				{
					CurMMT = 0;
					Attack ();
					return;
				}

				// The gauge is emptied only after the skill has run, and the returned damage is
				// then passed to ShowAttack.
				int dmg = SelectedSkill.Excute(battleManager.Turn, battleManager.CurActor, target);
				CurMMT = 0;
				battleManager.ShowAttack (this, dmg);


			} else 
			{
				SetState (ActorState.SupportSkill);
			}
		}

		/// <summary>
		/// Returns every status counter, the per-turn flags, the effect rates and the reflection
		/// and absorb skills to their neutral values and empties listCCSkill.
		/// </summary>
		protected virtual void ResetCountAndFlags()
		{
			IsCritical = false;
			IsAvoid = false;
			IsResist = false;

			AbsorbCount = 0;
			ReflectionCount = 0;
			BlindCount = 0;
			BloodCount = 0;
			BurnCount = 0;
			ChaosCount = 0;
			CharmCount = 0;
			SilenceCount = 0;
			FrozenCount = 0;
			PoisonCount = 0;
			SuckedCount = 0;
			SuckingCount = 0;
			PassCount = 0;

			ReflectionRate = 0;
			AbsorbRate = 0;
			BlindRate = 1;
			ChaosRate = 0;
			ReflectionSkill = null;
			AbsorbSkill = null;
			listCCSkill.Clear ();

		}

		protected void ClearSelectedCardAndSkill ()
		{
			SelectedCard = null;
			SelectedSkill = null;
		}

		/// <summary>
		/// Drops entries marked IsDelete from the list passed in, then executes each remaining
		/// entry with the actor as caster and no target, rolling a new critical check before each
		/// one. The loop runs over a separate copy, so an Excute that changes skillList does not
		/// disturb the iteration.
		/// </summary>
		protected void ExcuteBuffOrDebuff(List<BattleSkill_Continuous> skillList)
		{
			List<BattleSkill_Continuous> list = new List<BattleSkill_Continuous> ();
			List<BattleSkill_Continuous> deleteList = new List<BattleSkill_Continuous> ();
			foreach (BattleSkill_Continuous skill in skillList) 
			{
				if (skill.IsDelete) 
				{
					deleteList.Add (skill);
				} 
				else 
				{
					list.Add (skill);        
				}
			}

			for (int i = 0; i < deleteList.Count; i++) 
			{
				skillList.Remove (deleteList [i]);
			}

			for(int i = 0; i < list.Count; i++)
			{
				IsCritical = CheckCritical ();
				list [i].Excute (battleManager.Turn, this, null);
			}
		}

		/// <summary>
		/// Returns int.MinValue when skill or caster is null; otherwise the target is chosen by the
		/// caster's type, the enemy for a player caster and the player for anything else.
		/// </summary>
		protected int ExcuteSkill(IBattleSkill skill, BattleActor caster)
		{
			if(skill == null || caster == null)
			{
				return int.MinValue;
			}

			BattleActor target = caster is BattleActor_Player ? battleManager.Enemy : battleManager.Player;
			int returnDmg = skill.Excute (battleManager.Turn, caster, target);
			return returnDmg;
		}

		protected BattleCard GetCastingLinkCard()
		{
			return SelectCardForLinkSkillCasting (linkCards);
		}

		/// <summary>
		/// A null skill means a basic attack with IsSkillAttack false; otherwise the skill runs
		/// against the opponent and its damage is shown through the battle manager.
		/// </summary>
		protected void ExcuteAttack (BattleSkill skill = null)
		{
			IsCritical = CheckCritical ();

			SelectedSkill = skill;

			if (skill == null) {
				IsSkillAttack = false;
				Attack ();
				return;
			}
			IsSkillAttack = true;
			int dmg = ExcuteSkill (skill, this);
			battleManager.ShowAttack (this, dmg);
		}

		/// <summary>
		/// Picks a card for its link skill in Skill_02 using the same roll as SelectCardForCasting,
		/// and records the chosen skill id so it cannot be picked again until the next clear.
		/// </summary>
		private BattleCard SelectCardForLinkSkillCasting(List<BattleCard> cards)
		{
			float r = Random.value;
			float start = CurSr;
			float end = 0.0f;

			List<BattleCard> list = new List<BattleCard> ();

			for(int i = 0; i < cards.Count; i++)
			{
				if (IsUseableSkill (cards[i].Skill_02, true)) 
				{
					list.Add (cards [i]);
				}
			}

			for(int i = 0; i < list.Count; i++)
			{
				if (list [i].Skill_02 == null) { continue; }

				if (listUsedSkillId.Contains (list[i].Skill_02.SkillID)) { continue; }

				end = start + list [i].Skill_02.SkillRate;

				if (r < end) 
				{
					listUsedSkillId.Add (list [i].Skill_02.SkillID);
					return list [i];
				}
				r -= end;
			}

			return null;
		}

		/// <summary>
		/// Candidates are the support cards and then the assist cards whose Skill_01 has the
		/// Support use type, so support cards are tested first in the roll.
		/// </summary>
		protected BattleCard GetCastingSupportCard()
		{
			List<BattleCard> cards = new List<BattleCard> ();

			if (supportCards != null) 
			{
				for(int i = 0; i < supportCards.Count; i++)
				{
					if (supportCards [i].Skill_01 != null && supportCards [i].Skill_01.SkillInfo != null && supportCards [i].Skill_01.SkillInfo.UseType == Table.Enumerations.SkillType.Support) 
					{
						cards.Add (supportCards [i]);
					}
				}
			}  
			if (assistCards != null && assistCards.Count > 0) 
			{
				for(int i = 0; i < assistCards.Count; i++)
				{
					if (assistCards [i].Skill_01 != null && assistCards [i].Skill_01.SkillInfo != null && assistCards[i].Skill_01.SkillInfo.UseType == Table.Enumerations.SkillType.Support) 
					{
						cards.Add (assistCards [i]);
					}
				}
			} 
			return SelectCardForCasting (cards);
		}

		/// <summary>
		/// Candidates are the main cards and then the assist cards whose Skill_01 has the Main use
		/// type, in that order.
		/// </summary>
		protected BattleCard GetCastingMainCard()
		{
			List<BattleCard> cards = new List<BattleCard> ();

			if (mainCards != null) 
			{
				for (int i = 0; i < mainCards.Count; i++) 
				{
					if (mainCards [i].Skill_01 != null && mainCards [i].Skill_01.SkillInfo != null && mainCards [i].Skill_01.SkillInfo.UseType == Table.Enumerations.SkillType.Main) 
					{
						cards.Add (mainCards [i]);
					}
				}
			}  
			if (assistCards != null && assistCards.Count > 0) 
			{
				for(int i = 0; i < assistCards.Count; i++)
				{
					if (assistCards [i].Skill_01 != null && assistCards [i].Skill_01.SkillInfo != null && assistCards[i].Skill_01.SkillInfo.UseType == Table.Enumerations.SkillType.Main) 
					{
						cards.Add (assistCards [i]);
					}
				}
			} 
			return SelectCardForCasting (cards);
		}

		/// <summary>
		/// Candidates are the elemental card, when one exists, followed by every support card, with
		/// no filtering by use type.
		/// </summary>
		protected BattleCard GetCastingMonsterCard()
		{
			List<BattleCard> cards = new List<BattleCard> ();

			// The elemental card is added only when one exists, since SelectCardForCasting reads
			// Skill_01 from every entry it is given.
			BattleCard elementalCard = GetElementalCard ();
			if (elementalCard != null) { cards.Add (elementalCard); }
			cards.AddRange (supportCards);

			return SelectCardForCasting (cards);
		}

		/// <summary>
		/// Clears the used-skill record when Turn / 2 modulo 4 equals UsedSkillListClearComparer;
		/// with the comparer at 1, Turn / 2 is 1 at turns 2 and 3 and 5 at turns 10 and 11, so the
		/// record clears at turns 2, 3, 10, 11 and so on.
		/// </summary>
		protected void InitUsedSkillList()
		{
			if (battleManager.Turn / 2 % USED_SKILL_LIST_CLEAR_TURN == UsedSkillListClearComparer) 
			{
				listUsedSkillId.Clear ();
			}
		}

		//파라미터로 들어온 카드 리스트에서 스킬 발동 가능한 카드를 골라 반환하는 함수
		private BattleCard SelectCardForCasting(List<BattleCard> cards)
		{
			// One roll r is shared by all candidates. Each usable skill gets a window ending at
			// CurSr plus its SkillRate, and a miss subtracts that end from r. With CurSr 0.1,
			// rates 0.2 and 0.3 and r 0.5, the first end is 0.3 and misses, leaving r at 0.2; the
			// second end is 0.4, so the second card is chosen. When every candidate misses, the
			// result is null.
			float r = Random.value;
			float start = CurSr;
			float end = 0.0f;

			List<BattleCard> list = new List<BattleCard> ();

			for(int i = 0; i < cards.Count; i++)
			{
				if (IsUseableSkill (cards[i].Skill_01, true)) 
				{
					list.Add (cards [i]);
				}
			}

			for(int i = 0; i < list.Count; i++)
			{
				if (list [i].Skill_01 == null) { continue; }

				if (listUsedSkillId.Contains (list[i].Skill_01.SkillID)) { continue; }

				end = start + list [i].Skill_01.SkillRate;

				if (r < end) 
				{
					listUsedSkillId.Add (list [i].Skill_01.SkillID);
					return list [i];
				}
				r -= end;
			}

			return null;
		}

		/// <summary>
		/// True when the roll is below CurSr, so a CurSr of 0.3 passes about three rolls in ten.
		/// </summary>
		private bool CheckSkillRate()
		{
			float r = Random.value;
			float start = CurSr;

			return r < start; 
		}


		/// <summary>
		/// A skill is usable when it and its skill info exist and its id has not been used since
		/// the last clear; with isAi set, CheckSkillAi's situational rules must also pass.
		/// </summary>
		private bool IsUseableSkill(BattleSkill skill, bool isAi)
		{
			if (skill == null) { return false; }
			if (skill.SkillInfo == null) { return false; }

			if (listUsedSkillId.Contains (skill.SkillID)) { return false; }

			if (isAi && !CheckSkillAi (skill.SkillInfo.SkillType)) { return false; }

			return true;
		}

		/// <summary>
		/// Applies the rule tables above in turn and returns false at the first rule that blocks
		/// the skill type, true when none does.
		/// </summary>
		private bool CheckSkillAi(Table.Enumerations.SkillAffectType type)
		{
			for (int i = 0; i < skillTypesCannotUseAtFirstTurn.Length; i++) 
			{
				if (battleManager.Turn == 0 && type == skillTypesCannotUseAtFirstTurn [i]) { return false; }	
			}

			for (int i = 0; i < skillTypesCannotUseWhenHpIsEnough.Length; i++) 
			{
				if (type == skillTypesCannotUseWhenHpIsEnough [i] && CurHp.Value > (float)MaxHp * SKILL_AI_ENOUGH_RATE) 
				{ return false; }	
			}

			for (int i = 0; i < skillTypesToRemoveBuffAndDebuff.Length; i++) 
			{
				if (type == skillTypesToRemoveBuffAndDebuff [i] && BuffList.Count == 0 && DebuffList.Count == 0) { return false; }	
			}

			for (int i = 0; i < skillTypesToRemoveDebuff.Length; i++) 
			{
				if (type == skillTypesToRemoveDebuff [i] && DebuffList.Count == 0) { return false; }	
			}

			// The opponent is chosen by comparing this actor with battleManager.Player, so any
			// actor that is not the player is treated as the enemy side's counterpart.
			BattleActor target = this != battleManager.Player ? battleManager.Player : battleManager.Enemy;
			for (int i = 0; i < skillTypesToRemoveBuff.Length; i++) 
			{
				if (type == skillTypesToRemoveBuff [i] && target.BuffList.Count == 0 ) { return false; }	
			}

			return true;
		}

		private List<BattleCard> SetSkillPriority(List<BattleCard> list, bool isLinkSkill)
		{
			BattleActor target = null;
			if (this is BattleActor_Player) 
			{
				target = battleManager.Enemy;
			} 
			else 
			{
				target = battleManager.Player;
			}

			return list;
		}

		/// <summary>
		/// Basic-attack damage: attack scaled by Cia and the critical flag, times the PvP rate from
		/// the general-attack skill row of SelectedCard, then times BlindRate while blinded and
		/// ChaosRate while in chaos with a positive rate. SelectedCard must be set before this is
		/// called.
		/// </summary>
		protected float GetActorDmgNFinal()
		{
			CT_SkillInfos.Row 	skill   = CT_SkillInfos.I[SelectedCard.GeneralAttack];

			float dmg = 0.0f;

			dmg = BattleCalculator.GetActorAtkByCia(CurAtk, CurCia, IsCritical) * BattleCalculator.GetPvpRate(skill, CurPvr, IsPvP);

			if (IsBlind)         
			{ dmg *= BlindRate; } 

			if (IsChaos && ChaosRate > 0.0f)        
			{ dmg *= ChaosRate; } 
			
			return dmg;
		}

		/// <summary>
		/// When the dictionary is null, it is first created with a zero entry for every BuffType
		/// from ADD_HP up to but not including MAX, so the indexer read below finds those keys; the
		/// ref parameter hands the new dictionary back to the caller.
		/// </summary>
		protected void AddBuffToDic(BuffType type, float value, ref Dictionary<BuffType, float> dic) 
		{
			if (dic == null) 
			{
				dic = new Dictionary<BuffType, float> ();
				for (BuffType buff = BuffType.ADD_HP; buff < BuffType.MAX; buff++) 
				{
					dic.Add (buff, 0.0f);
				}
			}

			dic [type] = dic [type] + value;
		}


		/// <summary>
		/// Prefills the same key range as AddBuffToDic, so the result can be passed straight to
		/// AddBuffToDic or AddBuffAttr.
		/// </summary>
		protected Dictionary<BuffType, float> GetNewBuffDic()
		{
			Dictionary<BuffType, float> dic = new Dictionary<BuffType, float> ();
			for (BuffType buff = BuffType.ADD_HP; buff < BuffType.MAX; buff++) 
			{
				dic.Add (buff, 0.0f);
			}
			return dic;
		}

		/// <summary>
		/// Adds each value into the target dictionary, adding keys it does not yet hold, so merging
		/// two prefilled dictionaries gives the sum for every buff type.
		/// </summary>
		protected void AddBuffAttr(Dictionary<BuffType, float> dic, ref Dictionary<BuffType, float> to)
		{
			foreach (KeyValuePair<BuffType, float> kv in dic) 
			{
				if (to.ContainsKey (kv.Key)) 
				{
					to [kv.Key] = to [kv.Key] + kv.Value; 
				} 
				else 
				{
					to.Add (kv.Key, kv.Value);
				}
			}
		}

		/// <summary>
		/// Appends to mmtCards and listMmtSkill without clearing them, in this order: the first
		/// valid link card, the first valid main card, the assist card while fewer than two cards
		/// were added, another main card not yet chosen while still fewer than two, and the first
		/// valid support card.
		/// </summary>
		protected virtual void SetMmtSkill()
		{
			int cardCount = 0;
			if (linkCards.Count > 0) 
			{
				for(int i = 0; i < linkCards.Count; i++) 
				{
					if (linkCards [i] == null || linkCards [i].Skill_02 == null || linkCards[i].Skill_02.SkillInfo == null) { continue; } 
					mmtCards.Add (linkCards [i]);
					listMmtSkill.Add (linkCards [i].Skill_02.SkillInfo);
					cardCount++;
					break;
				}
			}
			if (mainCards.Count > 0)  
			{
				for(int i = 0; i < mainCards.Count; i++) 
				{
					if (mainCards [i] == null || mainCards [i].Skill_01 == null || mainCards[i].Skill_01.SkillInfo == null) { continue; } 
					mmtCards.Add (mainCards [i]);
					listMmtSkill.Add (mainCards [i].Skill_01.SkillInfo);
					cardCount++;
					break;
				}
			}
			// With no link card and one main card, the assist card brings the count to two, so the
			// second-main step is skipped.
			if (cardCount < 2) 
			{  
				BattleCard assistCard = GetAssistCard ();  
				if (assistCard != null && assistCard.Skill_01 != null) 
				{
					mmtCards.Add (assistCard);
					listMmtSkill.Add (assistCard.Skill_01.SkillInfo);
					cardCount++; 
				}
			}
			if (cardCount < 2 && mainCards.Count > 1)  
			{
				for(int i = 0; i < mainCards.Count; i++) 
				{
					if (mainCards [i] == null || mainCards [i].Skill_01 == null || mainCards[i].Skill_01.SkillInfo == null) { continue; } 
					if (mmtCards.Contains (mainCards [i])) { continue; }
					mmtCards.Add (mainCards [i]);
					listMmtSkill.Add (mainCards [i].Skill_01.SkillInfo);
					cardCount++;
					break;
				}
			}
			if (supportCards.Count > 0) 
			{ 
				for(int i = 0; i < supportCards.Count; i++) 
				{
					if (supportCards [i] == null || supportCards [i].Skill_01 == null || supportCards[i].Skill_01.SkillInfo == null) { continue; } 
					mmtCards.Add (supportCards [i]);
					listMmtSkill.Add (supportCards [i].Skill_01.SkillInfo);
					cardCount++;
					break;
				}
			}
		}

		/// <summary>
		/// A main or assist card joins linkCards when every slot of its link list is satisfied.
		/// Each link row with OrderNum 1 to 3 names one slot, which holds when a card with the
		/// row's CardID is found in the main, support or assist deck and not yet claimed; rows
		/// outside that range are ignored.
		/// </summary>
		protected void SetLinkCard()
		{
			List<BattleCard> userCardList = new List<BattleCard> ();

			if (mainCards != null && mainCards.Count > 0) 
			{
				userCardList.AddRange (mainCards);
			}
			if (assistCards != null && assistCards.Count > 0) 
			{
				userCardList.AddRange (assistCards);
			}

			for(int k = 0; k < userCardList.Count; k++)
			{
				BattleCard_User card = userCardList[k] as BattleCard_User;
				if(card == null) { continue; }

				if(card.CardInfo == null) { continue; }
				if(card.LinkSkill == null) { continue; }

				CT_SkillInfos.Row skill = card.LinkSkill.SkillInfo;

				if (skill == null) { continue; }	//링크 스킬이 없으면 링크 성립 불가. 다음 루프로

				List<CT_LinkListInfos.Row> linkListRow = CT_LinkListInfos.I.Finds<CT_LinkListInfos.Row> ("LinkListID", skill.LinkListID);

				if (linkListRow == null || linkListRow.Count == 0) { continue; }	//데이터가 비어 있으면 오류. 다음 루프로

				// Slots start as matched, so a slot without any link row counts as satisfied: with
				// rows only for OrderNum 1 and 2, two matching cards are enough.
				int[] linkCardCond = new int[3];
				bool[] linkCardMatchResult = new[] { true, true, true };

				List<BattleCard> tmpList = new List<BattleCard>();

				for (int i = 0; i < linkListRow.Count; i++)
				{
					int listIndex = linkListRow[i].OrderNum - 1;
					if (listIndex < 0 || listIndex > 2) { continue; }

					if (linkListRow[i].CardID > 0)	//링크융합 가능
					{
						linkCardCond[listIndex] = (int)linkListRow[i].CardID;
						// The search order gives main cards precedence over support and then
						// assist cards, and the card holding the link skill is itself in mainCards
						// or assistCards, so it can fill a slot that names its own id.
						if(FindLinkCard(linkCardCond[listIndex], mainCards, ref tmpList)) { continue; }
						if(FindLinkCard(linkCardCond[listIndex], supportCards, ref tmpList)) { continue; }
						if(FindLinkCard(linkCardCond[listIndex], assistCards, ref tmpList)) { continue; }
					}
					linkCardMatchResult[listIndex] = false;
				}

				bool isLinkCardMatchSuccess = true;	//링크 스킬 성립 가능 여부

				for (int j = 0; j < linkCardMatchResult.Length; j++)
				{
					isLinkCardMatchSuccess &= linkCardMatchResult[j];
				}

				if (isLinkCardMatchSuccess)
				{
					// The cards matched for this link skill are handed to the card through
					// SetLinkCards.
					linkCards.Add (userCardList [k]);
					linkCards [linkCards.Count - 1].SetLinkCards (tmpList);
				}
			}
		}

		/// <summary>
		/// Returns true after appending the first card whose CardID equals idx and which is not
		/// already in refList; refList is both the exclusion set and the result list.
		/// </summary>
		private bool FindLinkCard(int idx, List<BattleCard> list, ref List<BattleCard> refList)
		{
			for(int i = 0; i < list.Count; i++)
			{
				// A card already in refList is skipped, so each slot keeps its own matched card.
				if(list[i].CardInfo != null && idx == list[i].CardInfo.CardID && !refList.Contains(list[i]))
				{
					refList.Add(list[i]);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Executes both passive skills of every main and support card when they are
		/// BattleSkill_Passive, using the current turn, this actor as caster and no target; assist
		/// and elemental cards are not scanned.
		/// </summary>
		protected virtual void SetPassiveSkillList()
		{
			//메인덱에서 찾는 과정 
			List<BattleCard> main = GetMainDeck ();
			if (main != null) 
			{
				for(int i = 0; i < main.Count; i++)
				{
					if (main [i].PassiveSkill != null && main [i].PassiveSkill is BattleSkill_Passive) 
					{
						main [i].PassiveSkill.Excute (battleManager.Turn, this, null);
					}
					if (main [i].PassiveSkill2 != null && main [i].PassiveSkill2 is BattleSkill_Passive) 
					{
						main [i].PassiveSkill2.Excute (battleManager.Turn, this, null);
					}
				}
			}

			//후방덱에서 찾는 과정
			main = GetSupportDeck ();
			if (main != null) 
			{
				for(int i = 0; i < main.Count; i++)
				{
					if (main [i].PassiveSkill != null && main [i].PassiveSkill is BattleSkill_Passive) 
					{
						main [i].PassiveSkill.Excute (battleManager.Turn, this, null);
					}
					if (main [i].PassiveSkill2 != null && main [i].PassiveSkill2 is BattleSkill_Passive) 
					{
						main [i].PassiveSkill2.Excute (battleManager.Turn, this, null);
					}
				}
			}

		}

		/// <summary>
		/// True when the roll does not exceed CurEva, so with the 0.2 cap an actor evades at most
		/// about one roll in five.
		/// </summary>
		protected bool CheckEva(BattleCard card = null)
		{
			float rand = Random.Range (0.0f, 1.0f);

			if (rand > CurEva) 
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// True when the roll is below CurCp, so the default Cp of 0.01 gives about one critical in
		/// a hundred before bonuses.
		/// </summary>
		protected bool CheckCritical()
		{
			float rand = Random.value;
			if (rand < CurCp) 
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Momentum can fire only with a full gauge and at least one momentum card set up by
		/// SetMmtSkill.
		/// </summary>
		protected bool CheckMMT()
		{
			return  CurMMT >= MaxMMT && mmtCards.Count > 0;
		}

		abstract public void UpdateState ();
		protected  abstract void SetState (ActorState value);
		protected  abstract void Attack ();

		#region IDeck
		public List<BattleCard> GetMainDeck() { return mainCards; }
		public List<BattleCard> GetSupportDeck() { return supportCards; }
		/// <summary>
		/// Returns the first assist card, or null when there is none.
		/// </summary>
		public BattleCard GetAssistCard() { return assistCards != null && assistCards.Count != 0 ? assistCards[0] : null; }

		public virtual BattleCard GetElementalCard() 
		{ 
			if (elementalCards == null || elementalCards.Count == 0) { return null; }
			return elementalCards [0]; 
		}

		public float GetEHA() { return Eha; }
		public float GetEAA() { return Eaa; }

		#endregion

		#region IBattleActor
		/// <summary>
		/// Changes base values rather than bonuses, except HP_RATE and ATK_RATE, which add to the
		/// rate bonuses. DP and DR truncate the value to int first, so 12.7 adds 12, and attribute
		/// types not listed leave every value unchanged.
		/// </summary>
		public virtual void AddAttrValue (AttrType attr, float value)
		{
			switch (attr) 
			{
			case AttrType.DP: Dp = (int)Dp + (int)value; break;
			case AttrType.CP: Cp = (float)Cp + value; break;
			case AttrType.CIA: Cia = (float)Cia + value; break;
			case AttrType.RES: Res = (float)Res + value; break;
			case AttrType.DR: Dr = (int)Dr + (int)value; break;
			case AttrType.EVA: Eva = (float)Eva + value; break;
			case AttrType.SR: Sr = (float)Sr + value; break;
			case AttrType.ResBlind: 	ResBlind   += value; break;
			case AttrType.ResChaos:	 	ResChaos   += value; break;
			case AttrType.ResCharm: 	ResCharm   += value; break;
			case AttrType.ResFrozen: 	ResFrozen  += value; break;
			case AttrType.ResSlience:	ResSilence += value; break;
			case AttrType.HP_RATE:		AddHpRate  += value; break;
			case AttrType.ATK_RATE:		AddAtkRate += value; break;
			}
		}
		/// <summary>
		/// The bonuses are passed in rate-then-flat order, like the other stats.
		/// </summary>
		public float GetPvpRate(float pvr) { return BattleCalculator.GetActorAttr(pvr, AddPvrRate, AddPvr); }
		public int GetDamageReduce() { return CurDr; }
		public float GetRes() { return CurRes; }
		#endregion

		/// <summary>
		/// Writes the actor's stats to the Unity log; Cp and Cia are logged as base values while
		/// the other combat stats are logged as calculated Cur* values.
		/// </summary>
		public void PrintBattleActorInfo()
		{
			Debug.Log (string.Format ("가문: {0}  신성:{1}  레벨:{2}", ActorHouseID, ActorHolyID, Lv));
			Debug.Log (string.Format ("A_CHP:{0}", MaxHp));
			Debug.Log (string.Format ("A_CATK:{0}", CurAtk));
			Debug.Log (string.Format ("DEF:{0}", CurDp));
			Debug.Log (string.Format ("MAX_DEF:{0}", MaxDp));
			Debug.Log (string.Format ("CP:{0}", Cp));
			Debug.Log (string.Format ("CIA:{0}", Cia));
			Debug.Log (string.Format ("RES:{0}", CurRes));
			Debug.Log (string.Format ("Dr:{0}", CurDr));
			Debug.Log (string.Format ("EVA:{0}", CurEva));
			Debug.Log (string.Format ("MaxEVA:{0}", MaxEva));
			Debug.Log (string.Format ("SR:{0}", CurSr));
			Debug.Log (string.Format ("SHA:{0}", Eha));
			Debug.Log (string.Format ("MAA:{0}", Eaa));

			Debug.Log (string.Format ("ResBlind:{0}", ResBlind));
			Debug.Log (string.Format ("ResChaos:{0}", ResChaos));
			Debug.Log (string.Format ("ResCharm:{0}", ResCharm));
			Debug.Log (string.Format ("ResFrozen:{0}", ResFrozen));
			Debug.Log (string.Format ("ResSilence:{0}", ResSilence));
		}

		public ActorState State { get { return state; } }
		/// <summary>
		/// Reads the flag from battleManager on each access, so battleManager must be set before it
		/// is read.
		/// </summary>
		public bool IsPvP 		{ get { return battleManager.IsPvP; } }
	}
}
