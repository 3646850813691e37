using System;
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;
using Table;
using static Table.Enumerations;

namespace SSL.Battle
{
    /// <summary>
    /// Encounter actor.遭遇玩家相关
    /// </summary>
    public class EncounterActor : IDeck
    {
        /// <summary>
        /// The artifact cards. 自己压神器
        /// </summary>
        protected List<BattleCard> artifactCards = new List<BattleCard>();

        /// <summary>
        /// The elemental cards. 自己压元素
        /// </summary>
        protected List<BattleCard> elementalCards = new List<BattleCard>();

        /// <summary>
        /// 主卡
        /// </summary>
        protected List<BattleCard> mainCards = new List<BattleCard>();

        /// <summary>
        /// 辅卡
        /// </summary>
        protected List<BattleCard> supportCards = new List<BattleCard>();

        /// <summary>
        /// 援助卡
        /// </summary>
        protected List<BattleCard> assistCards = new List<BattleCard>();

        /// <summary>
        /// The friend artifact cards.
        /// 朋友借出来的神器
        /// </summary>
        protected List<BattleCard> friendArtifactCards = new List<BattleCard>();

        /// <summary>
        /// The friend elemental card.
        /// 朋友借出来的元素
        /// </summary>
        protected List<BattleCard> friendElementalCards = new List<BattleCard>();

        /// <summary>
        /// 连携卡
        /// </summary>
        protected List<BattleCard> linkCards = new List<BattleCard>();

        /// <summary>
        /// Kept for passive skills of this actor. Nothing shown here adds to it.
        /// </summary>
        protected List<BattleSkill_Passive> listPassiveSkill = new List<BattleSkill_Passive>();

        public EncounterActor()
        {

        }
	    /// <summary>
	    /// Name of this actor(user or npc or monster)
	    /// </summary>
	    /// <value>The name.</value>
	    public string Name
	    {
		    get;
		    protected set;
	    }
	
	    /// <summary>
	    /// Lv of this actor(user or npc or monster)
	    /// </summary>
	    /// <value>The lv.</value>
	    public int Lv
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 主团属性
		/// </summary>
		public HolyID ActorHolyID
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 分团属性
		/// </summary>
		/// <value>The actor house ID.</value>
		public HouseID ActorHouseID
	    {
		    get;
		    protected set;
	    }

	    #region attribute of actor

        /// <summary>
        /// 真实HP
        /// Gets the raw total hp.
        /// </summary>
        /// <value>The hp.</value>
	    public int Hp
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 真实Atk
		/// </summary>
		/// <value>The atk.</value>
		public int Atk
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The dp percentage. 百分比(0~100)
		/// </summary>
		/// <value>The dp percentage.</value>
		public int Dp
	    {
		    get; 
		    protected set;
	    }

		/// <summary>
		/// The cp.
		/// </summary>
		/// <value>The cp.</value>
		public float Cp
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// CiaPercentage百分比(0~100)
		/// </summary>
		/// <value>The cia percentage.</value>
		public float Cia
	    {
		    get; 
		    protected set;
	    }

		/// <summary>
		/// ResPercentage百分比(0~100)
		/// </summary>
		/// <value>The res percentage.</value>
		public float Res
	    {
		    get;
		    protected set;
	    }
        /// <summary>
        /// 受到特定伤害增减
        /// </summary>
        public int Dr
        {
            get;
            protected set;
        }

		/// <summary>
		/// 回避率,直接就是百分比(0~100) 和EVA不同
		/// </summary>
		/// <value>The eva.</value>
		public float Eva
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The sr.
		/// </summary>
		/// <value>The sr.</value>
		public float Sr
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 流失MMT概率
		/// </summary>
		/// <value>The eha.</value>
		public float Eha
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 消除DP概率
		/// </summary>
		/// <value>The eaa.</value>
		public float Eaa
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// HP务敵
		/// </summary>
		/// <value>The pvr.</value>
		public float Pvr
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 不明状态无效率,CIA-CP概率效果无效,百分比(0~100)
		/// </summary>
		/// <value>The res blind.</value>
		public float ResBlind
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 激昂状态无效率,无我夢中和混乱状态效果无效,比例
		/// </summary>
		/// <value>The res chaos.</value>
		public float ResChaos
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 鲜血状态无效率,自负状态无效,比例
		/// </summary>
		/// <value>The res charm.</value>
		public float ResCharm
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 沉默状态无效率
		/// </summary>
		/// <value>The res silence.</value>
		public float ResSilence
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 冻结状态无效率
		/// </summary>
		/// <value>The res frozen.</value>
		public float ResFrozen
	    {
		    get;
		    protected set;
	    }
        #endregion

        #region adds attr

		/// <summary>
		/// The add hp.
		/// </summary>
		/// <value>The add hp.</value>
		public float AddHp
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add atk.
		/// </summary>
		/// <value>The add atk.</value>
		public float AddAtk
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add dp.
		/// </summary>
		/// <value>The add dp.</value>
		public float AddDp
	    {
		    get; 
		    protected set;
	    }

		/// <summary>
		/// The add cp.
		/// </summary>
		/// <value>The add cp.</value>
		public float AddCp
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add cia.
		/// </summary>
		/// <value>The add cia.</value>
		public float AddCia
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res.
		/// </summary>
		/// <value>The add res.</value>
		public float AddRes
	    {
		    get; 
		    protected set;
	    }

		/// <summary>
		/// The add dr.
		/// </summary>
		/// <value>The add dr.</value>
		public float AddDr
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add eva.
		/// </summary>
		/// <value>The add eva.</value>
		public float AddEva
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add sr.
		/// </summary>
		/// <value>The add sr.</value>
		public float AddSr
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add pvr.
		/// </summary>
		/// <value>The add pvr.</value>
		public float AddPvr
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res blind.
		/// </summary>
		/// <value>The add res blind.</value>
		public float AddResBlind
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res chaos.
		/// </summary>
		/// <value>The add res chaos.</value>
		public float AddResChaos
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res charm.
		/// </summary>
		/// <value>The add res charm.</value>
		public float AddResCharm
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res silence.
		/// </summary>
		/// <value>The add res silence.</value>
		public float AddResSilence
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res frozen.
		/// </summary>
		/// <value>The add res frozen.</value>
		public float AddResFrozen
	    {
		    get;
		    protected set;
	    }

        #endregion

        #region adds attr percentage

		/// <summary>
		/// The add hp percentage. 百分比加成
		/// </summary>
		/// <value>The add hp percentage.</value>
		public float AddHpRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add atk percentage.
		/// </summary>
		/// <value>The add atk percentage.</value>
		public float AddAtkRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add dp percentage.
		/// </summary>
		/// <value>The add dp percentage.</value>
		public float AddDpRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add cp percentage.
		/// </summary>
		/// <value>The add cp percentage.</value>
		public float AddCpRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add cia percentage.
		/// </summary>
		/// <value>The add cia percentage.</value>
		public float AddCiaRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add res percentage.
		/// </summary>
		/// <value>The add res percentage.</value>
		public float AddResRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add dr.
		/// </summary>
		/// <value>The add dr.</value>
		public float AddDrRate
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// The add eva percentage.
		/// </summary>
		/// <value>The add eva percentage.</value>
		public float AddEvaRate
	    {
		    get;
		    protected set;
	    }
        
        /// <summary>
        /// The add sr.
        /// </summary>
        /// <value>The add sr.</value>
        public float AddSrRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add pvr.
        /// </summary>
        /// <value>The add pvr.</value>
        public float AddPvrRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add res blind.
        /// </summary>
        /// <value>The add res blind.</value>
        public float AddResBlindRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add res chaos.
        /// </summary>
        /// <value>The add res chaos.</value>
        public float AddResChaosRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add res charm.
        /// </summary>
        /// <value>The add res charm.</value>
        public float AddResCharmRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add res silence.
        /// </summary>
        /// <value>The add res silence.</value>
        public float AddResSilenceRate
        {
            get;
            protected set;
        }

        /// <summary>
        /// The add res frozen.
        /// </summary>
        /// <value>The add res frozen.</value>
        public float AddResFrozenRate
        {
            get;
            protected set;
        }

        #endregion

		/// <summary>
		/// 当前HP(计入添加)
		/// </summary>
		/// <value>The hp.</value>
		public int CurHp
	    {
		    get;
		    protected set;
	    }
        
        /// <summary>
        /// 当前MMT(计入添加)
        /// </summary>
        /// <value>The curMMT.</value>
	    public int CurMMT
	    {
		    get;
		    protected set;
	    }

		/// <summary>
		/// 当前最大MMT(计入添加)
		/// </summary>
		/// <value>The max M.</value>
		public int MaxMMT
	    {
		    get;
		    protected set;
	    }

        /// <summary>
        /// 21天卡总Cost
        /// </summary>
        public int Cost
        {
            get;
            protected set;
        }

        /// <summary>
        /// 当前主角的最大HP(计入添加)
        /// </summary>
        /// <value>The max hp.</value>
        public int MaxHp
	    {
		    // Max HP is recomputed from Hp, AddHpRate and AddHp on every read, so it follows any
		    // later change to those.
		    get
		    {
			    return (int)BattleCalculator.GetActorAttr(Hp, AddHpRate, AddHp);
		    }
	    }

		/// <summary>
		/// 当前主角ATK(计入添加)
		/// </summary>
		/// <value>The cur atk.</value>
		public int CurAtk
	    {
		    get
		    {
			    return (int)BattleCalculator.GetActorAttr(Atk, AddAtkRate, AddAtk);
		    }
	    }

		/// <summary>
		/// 当前主角的DP(计入添加)
		/// </summary>
		/// <value>The dp.</value>
		public int CurDp
	    {
		    get
		    {
			    return (int)BattleCalculator.GetActorAttr(Dp, AddDpRate, AddDp);
		    }
	    }

		/// <summary>
		/// 当前主角的CP(计入添加)
		/// </summary>
		/// <value>The cp.</value>
		public float CurCp
	    {
		    get
		    {
			    return BattleCalculator.GetActorAttr(Cp, AddCpRate, AddCp);
		    }
	    }

		/// <summary>
		/// 当前主角的CIA(计入添加)
		/// </summary>
		/// <value>The cia.</value>
		public float CurCia
	    {
		    get
		    {
			    return BattleCalculator.GetActorAttr(Cia, AddCiaRate, AddCia);
		    }
	    }

		/// <summary>
		/// 当前主角RES(计入添加)
		/// </summary>
		/// <value>The res.</value>
		public float CurRes
	    {
		    get
		    {
			    return BattleCalculator.GetActorAttr(Res, AddResRate, AddRes);
		    }
	    }

		/// <summary>
		/// 当前主角DR(计入添加)
		/// </summary>
		/// <value>The dr.</value>
		public int CurDr
	    {
		    get
		    {
			    return (int)BattleCalculator.GetActorAttr(Dr, AddDrRate, AddDr);
		    }
	    }

		/// <summary>
		/// 当前主角EVA(计入添加)
		/// </summary>
		/// <value>The eva.</value>
		public float CurEva
	    {
		    get
		    {
			    // Evasion is capped at 0.2 whatever the buffs, so a computed 0.35 reads as 0.2.
			    return Mathf.Min(0.2f, BattleCalculator.GetActorAttr(Eva, AddEvaRate, AddEva));
		    }
	    }

		/// <summary>
		/// 当前主角SR(计入添加)
		/// </summary>
		/// <value>The sr.</value>
		public float CurSr
	    {
		    get
		    {
			    return BattleCalculator.GetActorAttr(Sr, AddSrRate, AddSr);
		    }
	    }

		/// <summary>
		/// 设置符卡技能列表
		/// </summary>
		protected virtual void SetPassiveSkillList()
	    {
            //主卡
		    List<BattleCard> lst = GetMainDeck();
		    if (lst != null)
		    {
			    for (int i = 0; i < lst.Count; i++)
			    {
				    if (lst[i].PassiveSkill != null
				        && lst[i].PassiveSkill is BattleSkill_Passive)
				    {
					    ((BattleSkill_Passive)lst[i].PassiveSkill).Excute(this);
				    }
				
				    if (lst[i].PassiveSkill2 != null
				        && lst[i].PassiveSkill2 is BattleSkill_Passive)
				    {
					    ((BattleSkill_Passive)lst[i].PassiveSkill2).Excute(this);
				    }
			    }
		    }

            //辅卡
            lst = GetSupportDeck();
	        if (lst != null)
	        {
	            for (int i = 0; i < lst.Count; i++)
	            {
	                if (lst[i].PassiveSkill != null
	                    && lst[i].PassiveSkill is BattleSkill_Passive)
	                {
	                    ((BattleSkill_Passive) lst[i].PassiveSkill).Excute(this);
	                }

	                if (lst[i].PassiveSkill2 != null
	                    && lst[i].PassiveSkill2 is BattleSkill_Passive)
	                {
	                    ((BattleSkill_Passive) lst[i].PassiveSkill2).Excute(this);
	                }
	            }
	        }
        }

        /// <summary>
		/// Gets the new buff dic.
		/// </summary>
		/// <returns>The new buff dic.</returns>
		protected Dictionary<BuffType, float> GetNewBuffDic()
	    {
		    // Every BuffType from ADD_HP up to value 29 starts at zero, so a later += or an
		    // indexed read never meets a missing key.
		    Dictionary<BuffType, float> buffDic = new Dictionary<BuffType, float>();

		    for (BuffType type = BuffType.ADD_HP; (int)type < 30; type++)
		    {
			    buffDic.Add(type, 0);
		    }

		    return buffDic;
	    }

		/// <summary>
		/// Adds the buff to dic.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="value">Value.</param>
		/// <param name="dic">Dic.</param>
		protected void AddBuffToDic(BuffType type, float value, ref Dictionary<BuffType, float> dic)
	    {
		    if (dic == null)
		    {
			    dic = new Dictionary<BuffType, float>();

			    for (BuffType i = BuffType.ADD_HP; (int)i < 30; i++)
			    {
				    dic.Add(i, 0);
			    }
		    }
		
		    dic[type] += value;
	    }

		/// <summary>
		/// Adds the buff attr.
		/// </summary>
		/// <param name="dic">Dic.</param>
		/// <param name="to">To.</param>
		protected void AddBuffAttr(Dictionary<BuffType, float> dic, ref Dictionary<BuffType, float> to)
	    {
		    foreach (var item in dic)
		    {
			    if (to.ContainsKey(item.Key))
				    to[item.Key] += item.Value;
			    else
				    to.Add(item.Key, item.Value);
		    }
	    }

	    public List<BattleCard> GetMainDeck()
	    {
	        return mainCards;
	    }

	    public List<BattleCard> GetSupportDeck()
	    {
	        return supportCards;
	    }

        /// <summary>
        /// An encounter actor never has an assist card.
        /// </summary>
        public BattleCard GetAssistCard()
        {
            return null;
        }

	    /// <summary>
	    /// Only the first elemental card counts. Null is returned when there is none.
	    /// </summary>
	    public virtual BattleCard GetElementalCard()
	    {
	        if (elementalCards == null || elementalCards.Count == 0)
	            return null;
	        return elementalCards[0];
	    }

        public float GetEHA()
        {
            return Eha;
        }

        public float GetEAA()
        {
            return Eaa;
        }
        
        /// <summary>
        /// Changes the base value, not the Add fields, so the change also passes through the rate
        /// and flat bonuses in the Cur properties. DP and DR drop any fraction, so 2.7 adds 2. An
        /// attribute type not listed here is ignored.
        /// </summary>
        public virtual void AddAttrValue(AttrType attr, float value)
	    {
	        switch (attr)
	        {
                case AttrType.DP:
                    Dp += (int)value;
                    break;

                case AttrType.CP:
                    Cp += value;
                    break;

                case AttrType.CIA:
                    Cia += value;
                    break;

                case AttrType.RES:
                    Res += value;
                    break;

                case AttrType.DR:
                    Dr += (int)value;
                    break;

                case AttrType.EVA:
                    Eva += value;
                    break;

                case AttrType.SR:
                    Sr += value;
                    break;

                case AttrType.ResBlind:
                    ResBlind += value;
                    break;

                case AttrType.ResChaos:
                    ResChaos += value;
                    break;

                case AttrType.ResCharm:
                    ResCharm += value;
                    break;

                case AttrType.ResFrozen:
                    ResFrozen += value;
                    break;

                case AttrType.ResSlience:
                    ResSilence += value;
                    break;
	        }
        }

	    public int GetDamageReduce()
	    {
	        return CurDr;
	    }

	    public float GetRes()
	    {
	        return CurRes;
	    }
    }

    /// <summary>
    /// Encounter actor_monster. 遭遇怪物相关
    /// </summary>
    public class EncounterActor_Monster : EncounterActor
    {
        private MonsterData leaderData;

        public EncounterActor_Monster(BattleData data)
        {
            Dictionary<DeckSlotNum, MonsterData> cardList = data.Deck_EnemyMonster;

            if (cardList == null)
                return;

            foreach (KeyValuePair<DeckSlotNum, MonsterData> kv in cardList)
            {
                var card = kv.Value as MonsterData;
                if (card == null)
                    continue;

                // Leaders go to the main list. With more than one leader, only the first becomes
                // LeaderCard.
                if (card.IsLeader)
                {
                    SetBattleCard(card, mainCards);
                    continue;
                }

                SetBattleCard(card, supportCards);
            }

            // actor stat

            SetActorStat();
		    SetPassiveSkillList();
        }

        public BattleCard LeaderCard
        {
            get { return mainCards != null && mainCards.Count > 0 ? mainCards[0] : null; }
        }

        /// <summary>
        /// Without a leader no stats are set. Level falls back to 1 when the leader data is not
        /// MonsterData.
        /// </summary>
        private void SetActorStat()
	    {
		    if (LeaderCard == null)
			    return;

	        var md = LeaderCard.Data as MonsterData;
	        Lv = md != null ? md.Level : 1;

		    ActorHolyID = LeaderCard.CardHolyID;

		    // Stats come from balance row 200. If no row is found, reading Attribute would throw
		    // before the null check below.
		    DB_Balance.Row pBalance = DB_Balance.I.Find<DB_Balance.Row>("BalanceID", 200);
		    DB_Balance.Row.Attributes pAttri = pBalance.Attribute;

	        if (pAttri == null)
	        {
		        return;
	        }

		    Lv = Mathf.Min(Lv, pAttri.MaxLevelLimit.Value);
		    // Dp is computed after Lv is capped, since it is derived from this actor.
		    Dp = BattleCalculator.GetBattleTotalDp(this);
            Cp = pAttri.Critical.Value;
		    Cia = pAttri.CriticalDamage.Value;
		    Res = pAttri.Resistance.Value;
		    Dr = 0;
		    Eva = pAttri.EVA.Value;
		    Sr = pAttri.SkillRate.Value;
		    Eha = BattleCalculator.GetEHA(this);
		    Eaa = BattleCalculator.GetEAA(this);
            Pvr = 0;
		    Hp = BattleCalculator.GetBattleTotalHp(this);
		    Atk = BattleCalculator.GetBattleTotalATK(this);
            // The encounter starts at full health, and that includes the HP buffs.
            CurHp = MaxHp;
	    }

	    private void SetBattleCard(MonsterData deckCard, List<BattleCard> list)
	    {
		    if (deckCard == null)
			    return;

		    var card = new BattleCard_Monster(this, deckCard);
		    list.Add(card);
	    }

        /// <summary>
        /// A monster group has no elemental card, so the leader stands in for it.
        /// </summary>
        public override BattleCard GetElementalCard()
        {
            return LeaderCard;
        }
    }
}
