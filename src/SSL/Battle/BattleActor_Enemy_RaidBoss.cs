/* 
 * 레이드 보스 전투 행동 클래스
 * 
 * Render Queue
 * 0.     Ready    : CurActor.Ready
 * 1.     Buff     : CurActor.Buff
 * 2.     Debuff   : CurActor.Debuff
 * 3.     Momentum : CurActor.Momentum
 * 4.     Support  : CurActor.SupportSkill
 * 5.     Attack   : CurActor.Attack
 * 6.     Update   : CurActor.UpdateSkillEffect
 * 7.     Fisish   : CurActor.Finish
 * 8.     Die      : CurActor.Die
 * */

using Dorvaria.Japan;
using Table;
using static Table.Enumerations;
using Mosframe;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SSL.Battle
{
    /// <summary>
    /// Runs a raid boss through a turn-by-turn state machine: UpdateState picks the next state, and
    /// SetState does that state's work, then either calls UpdateState again at once or hands off to
    /// a battleManager Show call and returns. The constructor builds one leader card from the boss
    /// table row, sets stats from a balance row (or fixed defaults), and starts HP from the stored
    /// raid HP. Each Ready step checks the boss condition again, using turn, HP ratio, remaining
    /// time and supporter count. Changing BossCond picks a pattern row and refills a queue of
    /// scripted turn actions, each with its speech line. In the Attack state an event comes before
    /// a queued pattern, which comes before a plain attack, and the player's skill guard can cancel
    /// the chosen action so the display gets int.MinValue.
    /// </summary>
    public class BattleActor_Enemy_RaidBoss : BattleActor_Enemy
    {
        /// <summary>
        /// One scripted turn: the action to take and the speech line shown with it.
        /// </summary>
        public struct RaidPattern
        {
            public readonly TurnType Type;
            public readonly string Gossip;

            public RaidPattern(TurnType type, string gossip)
            {
                Type = type;
                Gossip = gossip;
            }
        }

        #region BATTLE_VAR
        /// <summary>
        /// Set from the dequeued pattern in ExcutePattern; plain attacks and momentum skills do not
        /// change it.
        /// </summary>
        public string Gossip { get; set; }
        public string FailResistGossip { get; set; }
        /// <summary>
        /// Starts as TurnType.Max with empty speech, meaning no pattern has run yet; ExcutePattern
        /// and the plain-attack branch of SetState overwrite it.
        /// </summary>
        public RaidPattern CurPattern = new RaidPattern(TurnType.Max, string.Empty);
        /// <summary>
        /// Built in the constructor with the boss table's RaidBossID and the raid's EnemyLevel,
        /// then wrapped into the single leader card.
        /// </summary>
        protected MonsterData leaderData;

        /// <summary>
        /// Its Attribute supplies EnemyID, EnemyLevel and EnemyCurHP in the constructor;
        /// CheckSkillGuard reads EnemyID again on every action.
        /// </summary>
        protected DB_Raid.Row raidData;
        protected DB_RaidInfo.Row raidInfoData;
        /// <summary>
        /// Cleared on every Ready by ResetCountAndFlags and again at the start of IsEvent; while it
        /// is non-null, CheckSkillGuard returns false.
        /// </summary>
        public RaidPlayerEventInfos.Record CurEvent { get; protected set; }
        #endregion

        /// <summary>
        /// Computed again before each action; when true the action is cancelled and ShowAttack
        /// receives int.MinValue instead of damage.
        /// </summary>
        public bool IsSkillGuard { get; protected set; }
        /// <summary>
        /// The pattern row in use; SetPatternQueue reads its turn columns and IsPattern reads its
        /// Loop value.
        /// </summary>
        private CT_PatternInfos.Row patternR;
        /// <summary>
        /// Taken from the boss row's BossPatternID in the constructor and used with a condition as
        /// the key for rule lookups.
        /// </summary>
        private int patternRuleId;
        /// <summary>
        /// Turns still to play from patternR; ExcutePattern takes one turn off the front for each
        /// pattern attack.
        /// </summary>
        private Queue<RaidPattern> patternQueue = new Queue<RaidPattern>();
        private List<RaidPlayerEventInfos.Record> eventList = new List<RaidPlayerEventInfos.Record>();
        /// <summary>
        /// Set from the leader card's boss row in SetMmtSkill; picks which of the three skills
        /// ExcuteMMT fires.
        /// </summary>
        private RaidBossMMT raidMmtMode;
        private SocialRaidRuleType bossCond;
        /// <summary>
        /// HP fractions for GetBossCond: with MaxHp 10000, HpHalf applies below 5000 and HpSome
        /// below 1000.
        /// </summary>
        private readonly float HP_HALF = 0.5f;
        private readonly float HP_SOME = 0.1f;
        /// <summary>
        /// The setter does nothing if the value is unchanged. Otherwise it stores the value and
        /// asks GetPatternInfo for a pattern, which can be a random pick among several ids. If
        /// there is no pattern, patternR becomes null, the queue stays empty and IsPattern returns
        /// false.
        /// </summary>
        public SocialRaidRuleType BossCond
        {
            get { return bossCond; }
            protected set
            {
                if (bossCond == value)
                    return;

                bossCond = value;
                var info = GetPatternInfo(value);
                // If the same pattern id comes back, the queue is kept, so a sequence that is
                // partly played goes on where it stopped; the new condition is stored anyway.
                if (patternR != null && info != null && patternR.PatternID == info.PatternID)
                    return;

                patternR = info;
                // The queue must be cleared first, because SetPatternQueue will not refill a queue
                // that still holds entries.
                patternQueue.Clear();
                SetPatternQueue();
            }
        }
        /// <summary>
        /// The first main card, or null before SetBattleCard has added one; SetMmtSkill and
        /// SetActorStat return early while it is null.
        /// </summary>
        public BattleCard LeaderCard
        {
            get
            {
                return (this.mainCards == null || this.mainCards.Count == 0) ? null : this.mainCards[0];
            }
        }
        #region Gossip
        /// <summary>
        /// Looks up the pattern for the first-contact condition, then the message row keyed by that
        /// PatternID, and returns only its first-turn line. It returns empty if either row is
        /// missing. GetPatternInfo may pick at random, so two reads can give different lines.
        /// </summary>
        public string FstGossip
        {
            get
            {
                var info = GetPatternInfo(SocialRaidRuleType.FirstContect);
                if (info == null)
                    return string.Empty;

                var gossip = CT_RaidPatternMessageInfos.I.Find<CT_RaidPatternMessageInfos.Row>("BattleMessageID", info.PatternID);
                if (gossip != null)
                    return gossip.Turn01;

                return string.Empty;
            }
        }
        /// <summary>
        /// Same lookup as FstGossip, for the Win condition.
        /// </summary>
        public string WinGossip
        {
            get
            {
                var info = GetPatternInfo(SocialRaidRuleType.Win);
                if (info == null)
                    return string.Empty;

                var gossip = CT_RaidPatternMessageInfos.I.Find<CT_RaidPatternMessageInfos.Row>("BattleMessageID", info.PatternID);
                if (gossip != null)
                    return gossip.Turn01;

                return string.Empty;
            }
        }
        /// <summary>
        /// Same lookup as FstGossip, for the Lose condition.
        /// </summary>
        public string LoseGossip
        {
            get
            {
                var info = GetPatternInfo(SocialRaidRuleType.Lose);
                if (info == null)
                    return string.Empty;

                var gossip = CT_RaidPatternMessageInfos.I.Find<CT_RaidPatternMessageInfos.Row>("BattleMessageID", info.PatternID);
                if (gossip != null)
                    return gossip.Turn01;

                return string.Empty;
            }
        }
        /// <summary>
        /// Same lookup as FstGossip, but keyed by the Escape condition.
        /// </summary>
        public string TimeOutGossip
        {
            get
            {
                var info = GetPatternInfo(SocialRaidRuleType.Escape);
                if (info == null)
                    return string.Empty;

                var gossip = CT_RaidPatternMessageInfos.I.Find<CT_RaidPatternMessageInfos.Row>("BattleMessageID", info.PatternID);
                if (gossip != null)
                    return gossip.Turn01;

                return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// A null manager leaves the actor with no data at all; a missing boss row leaves it with
        /// the manager and raid rows but no card, no stats and no state. The card must be added
        /// before SetMmtSkill and SetActorStat, because both return early without a leader card.
        /// </summary>
        public BattleActor_Enemy_RaidBoss(BattleManager manager, DB_Raid.Row raid, DB_RaidInfo.Row raidInfo)
        {
            if (manager == null)
                return;

            this.battleManager = manager;
            raidData = raid;
            raidInfoData = raidInfo;

            // EnemyID picks the boss row here, while SetMmtSkill looks the same table up by the
            // leader card's Idx.
            var csvData = CT_RaidBossInfos.I[(long)raidData.Attribute.EnemyID];
            if (csvData == null)
            {
                return;
            }
            patternRuleId = (int)csvData.BossPatternID;

            this.leaderData = new MonsterData()
            {
                IsLeader = true,
                ID = (int)csvData.RaidBossID,
                Level = (int)raidData.Attribute.EnemyLevel
            };

            SetBattleCard(this.leaderData, mainCards);

            this.SetMmtSkill();
            this.SetActorStat();
            this.SetPassiveSkillList();

            // Copies the current bonus values into the ForDot fields after the stat setup above
            // has run.
            this.AddHpForDot = this.AddHp;
            this.AddAtkForDot = this.AddAtk;
            this.AddHpRateForDot = this.AddHpRate;
            this.AddAtkRateForDot = this.AddAtkRate;
            // SetActorStat left CurHp at MaxHp; here it is replaced by the stored raid HP, capped
            // at MaxHp. For example, with MaxHp 50000, a stored 80000 gives 50000 and a stored
            // 12000 gives 12000.
            this.CurHp = Mathf.Min(MaxHp, (int)raidData.Attribute.EnemyCurHP);

            // Only a negative stored value means full HP; a stored 0 stays 0, so the boss starts
            // dead.
            if(CurHp < 0)
            {
                CurHp = MaxHp;
            }

            this.SetState(ActorState.Wait);
        }

        #region STATE
        /// <summary>
        /// Moves one step along Wait, Ready, Buff, Debuff, Momentum, SupportSkill, Attack,
        /// UpdateSkillEffect, Finish and back to Wait. A dead actor goes to Die whatever its state.
        /// Many SetState cases call UpdateState again, so one call can pass through several states
        /// on the same call stack until one stops at a Show call.
        /// </summary>
        public override void UpdateState()
        {
            ClearSelectedCardAndSkill();

            if (!this.isAlive)
            {
                this.SetState(ActorState.Die);
                return;
            }

            switch (this.State)
            {
                case ActorState.Wait:
                    {
                        this.SetState(ActorState.Ready);

                    }
                    break;

                case ActorState.Ready:
                    {
                        this.SetState(ActorState.Buff);
                    }
                    break;

                case ActorState.Buff:
                    {
                        this.SetState(ActorState.Debuff);
                    }
                    break;

                case ActorState.Debuff:
                    {
                        this.SetState(ActorState.Momentum);
                    }
                    break;

                case ActorState.Momentum:
                    {
                        // The manager's Flag means momentum is ready to fire. It is consumed here
                        // so the skill fires only once. After ExcuteMMT shows its attack the state
                        // stays Momentum, so the next call, with the flag now false, moves on to
                        // SupportSkill.
                        if (this.battleManager.Flag)
                        {
                            this.battleManager.Flag = false;
                            this.ExcuteMMT();
                        }
                        else
                            this.SetState(ActorState.SupportSkill);

                    }
                    break;
                    
                case ActorState.SupportSkill:
                    {
                        this.SetState(ActorState.Attack);
                    }
                    break;

                case ActorState.Attack:
                    {
                        this.SetState(ActorState.UpdateSkillEffect);
                    }
                    break;

                case ActorState.UpdateSkillEffect:
                    {
                        this.SetState(ActorState.Finish);
                    }
                    break;

                case ActorState.Finish:
                    {
                        this.SetState(ActorState.Wait);
                    }
                    break;

				//아직 죽지 않은 Actor가 공격 당했을때
                case ActorState.Attacked:
                    {
						//바로 전 상태를 보내서 SetState에서 Attacked 상태를 처리할줄 알도록 함
                        this.SetState(this.preState);
                        // SetState records Attacked as the previous state and returns early, so
                        // the state being returned to does not run its work twice. UpdateState
                        // then moves on from it. For example, if the boss is hit during Attack, it
                        // goes back to Attack quietly and then moves to UpdateSkillEffect.
                        this.UpdateState();
                    }
                    break;

                case ActorState.Die:
                    {
                    }
                    break;
            }
        }
        #endregion

        #region FUNCTION
        /// <summary>
        /// Checks each buff and debuff's condition again for the current turn, then returns to Wait
        /// so the next UpdateState starts a new turn from Ready. If the state is already Wait,
        /// SetState ignores the call.
        /// </summary>
        public void Retry()
        {
            var buffOrDebuff = this.BuffAndDebuffList;
            for (int i = 0; i < buffOrDebuff.Count; ++i)
            {
                buffOrDebuff[i].CheckSkillCondition(this.battleManager.Turn);
            }

            SetState(ActorState.Wait);
        }

        /// <summary>
        /// While isRetry is set, HP is left as it is and int.MinValue is returned. Otherwise the
        /// signed value is added and HP is clamped to 0..MaxHp. The requested value is returned,
        /// not the change actually applied: CurHp 900, MaxHp 1000 and value 300 give CurHp 1000 but
        /// return 300.
        /// </summary>
        public int HealRaidBoss(int value)
        {
            if (isRetry)
                return int.MinValue;

            // 낮음 높음 관계 없이 값 hp최종 증감
            CurHp = Mathf.Clamp(CurHp + value, 0, MaxHp);

            return value;
        }

        /// <summary>
        /// Checks in this order: evasion, reflect, absorb, then normal damage. Evasion and absorb
        /// return int.MinValue. Reflect returns the reflected amount and leaves the boss's HP
        /// unchanged. IsPass skips both reflect and absorb and also ignores defense.
        /// </summary>
        public override int Attacked(float damage, HolyID targetHoly = HolyID.Max)
        {
            if (!this.isAlive)
            {
                return int.MinValue;
            }

            this.IsAvoid = this.CheckEva(null);
            if (this.IsAvoid)
            {
                return int.MinValue;
            }

			//반사 or 흡수 확인
			//반사
            if (!this.IsPass && this.IsReflect)
            {
                // The incoming damage is scaled by ReflectionRate and sent to the player as a
                // negative heal: 1000 damage at rate 0.3 takes 300 from the player and returns
                // 300.
                damage *= this.ReflectionRate;
                this.battleManager.Player.Heal((int)damage * -1);

                return (int)damage;
            }

			//흡수
            if (!this.IsPass && this.IsAbsorb)
            {
                // The scaled damage restores the boss's HP instead of lowering it. The amount is
                // queued as a yellow buff message, and int.MinValue is returned so no damage
                // figure is shown.
                damage *= this.AbsorbRate;
                this.Heal((int)damage);
                
                var color = "FFFF00";
                var value = string.Format("[{0}]{1}[-]", color, (int)damage);
                var icon = string.Empty;
                var msgData = new BuffMsg(value, icon);
                this.BuffMsgQueue.Enqueue(msgData);
                
                return int.MinValue;
            }

            int totalDamage = 0;

            // Base damage uses the level gap to the player and the boss's defense (0 when IsPass),
            // with a floor of 1. A targetHoly of Max selects the normal holy calculation; any
            // other value uses the skill version.
            var lvA = BattleCalculator.GetLvA(this.battleManager.Player.Lv, this.Lv);
            var baseDmg = BattleCalculator.GetActorBaseDamage(this, damage, this.IsPass == false ? this.CurDp : 0, lvA);
            baseDmg = baseDmg <= 1 ? 1 : baseDmg;

            var attackHoly = this.battleManager.Player.ActorHolyID;
            if (targetHoly == HolyID.Max)
            {
                totalDamage = BattleCalculator.GetActorDamage(this, baseDmg, attackHoly);
            }
            else
            {
                totalDamage = BattleCalculator.GetActorDamageBySkill(this, baseDmg, attackHoly, targetHoly); // 패시브 스킬 홀리 적용
            }

            // Damage is applied as a negative heal. Momentum is then fed with the damage taken and
            // the player's current HP.
            var healAmount = Heal(-(int)totalDamage);

            this.AddMMT((int)totalDamage, (int)battleManager.Player.CurHp);
            // Entering Attacked records the interrupted state as preState, so UpdateState can
            // return to it later.
            SetState(ActorState.Attacked);

            return (int)totalDamage;
        }

        /// <summary>
        /// Called from Attack when the boss is under chaos and hits itself. It has no evasion,
        /// reflect or absorb step, uses CurDp whatever IsPass is, uses the boss's own holy ID, and
        /// adds no momentum.
        /// </summary>
        public override int AttackedByChaos(float damage)
		{
			if (!this.isAlive)
			{
				return int.MinValue;
			}

			this.IsAvoid = false;

			var lvA = BattleCalculator.GetLvA(this.battleManager.Player.Lv, this.Lv);
			var baseDmg = BattleCalculator.GetActorBaseDamage(this, damage, this.CurDp, lvA);
			baseDmg = baseDmg <= 1 ? 1 : baseDmg;

			var totalDamage = BattleCalculator.GetActorDamage(this, baseDmg, this.ActorHolyID);
			var healAmount = this.Heal(-(int)totalDamage);

			this.SetState(BattleActor.ActorState.Attacked);

			return (int)totalDamage;
		}
		
        /// <summary>
        /// Adds the value to the matching stat; DR is cut to an integer (2.7 adds 2), and types not
        /// listed are ignored.
        /// </summary>
        public override void AddAttrValue(AttrType attr, float value)
        {
            switch (attr)
            {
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
                case AttrType.HP_RATE:
                    AddHpRate += value;
                    break;
                case AttrType.ATK_RATE:
                    AddAtkRate += value;
                    break;
            }
        }

        /// <summary>
        /// Setting the current state again does nothing. After an Attacked state, any state other
        /// than Die or Wait is only recorded, not run. States with nothing to show call UpdateState
        /// at once; states that show something return and wait for a later UpdateState.
        /// </summary>
        protected override void SetState(BattleActor.ActorState value)
        {
            if (this.state == value)
                return;

            this.preState = this.state;
            this.state = value;
            //---------------------------------------------------------------------------
            //피해를 입었는데 아직 죽지 않았다면 피해를 입은 뒤 상태값으로 들어간다
			//하지만 피해를 입고 죽어 버릴 수도 있기 때문에 그럴때는 본상태 상지 유지
            if (this.preState == ActorState.Attacked && this.state != ActorState.Die && this.state != ActorState.Wait)
            {
                return;
            }
            //---------------------------------------------------------------------------
            switch (this.state)
            {

                case ActorState.Wait:
                    {

                    }
                    break;

                case ActorState.Ready:
                {
                        // Flags and used skills are reset first, then the boss condition is
                        // checked again, which may swap the pattern queue before this turn's
                        // Attack reads it.
                        ResetCountAndFlags();
                        InitUsedSkillList();
                        
                        BossCond = GetBossCond();
                        UpdateState();
                    }
                    break;

                case ActorState.Buff:
                    {
                        // An empty buff list goes straight to the next state; otherwise the buffs
                        // run and the display takes over.
                        if (this.listBuff.Count == 0)
                        {
                            this.UpdateState();
                        }
                        else
                        {
                            this.ExcuteBuffOrDebuff(this.listBuff);
                            this.battleManager.ShowBuffAndDebuff(this);
                        }
                    }
                    break;

                case ActorState.Debuff:
                    {
						if (this.listDebuff.Count == 0)
						{
							this.UpdateState();
						}
						else
						{
							this.ExcuteBuffOrDebuff(this.listDebuff);
							this.battleManager.ShowBuffAndDebuff(this);
						}
					}
                    break;

                case ActorState.Momentum:
                    {
						// Only shows the momentum effect here; the skill itself fires later, from
						// UpdateState, once the manager sets Flag.
						if(this.CheckMMT())
                        {
							this.battleManager.ShowMomentum(this);
        			    }
                        else
                        {
                            this.UpdateState();
                        }
                    }
                    break;

                case ActorState.SupportSkill:
                    {
                        this.UpdateState();
                    }
                    break;

                case ActorState.Attack:
                    {
						// 매혹 및 빙결 일 경우 공격 생략
						if (this.IsCharm || this.IsFrozen)
							{
								this.UpdateState();
							}
							else
							{
                            // Charm or frozen skip this whole block, so no event is checked and no
                            // pattern is taken off the queue that turn. Otherwise an event comes
                            // first, then a queued pattern, then a plain attack.
                            if (IsEvent())
                            {
                                ExcuteEvent();
                            }
                            else if (IsPattern())
                            {
                                //해당 패턴이 우선순위
                                ExcutePattern();
                            }
                            else if (battleManager.Turn == 0) //이벤트나 패턴이 없는 첫턴
                            {
                                // Turn 0 with no event and no pattern passes without an attack.
                                UpdateState();
                            }
                            else
                            { 
                                // A plain attack uses the leader card and is checked against the
                                // guard as an Attack-type turn.
                                SelectedCard = GetElementalCard();
                                CurPattern = new RaidPattern(TurnType.Attack, string.Empty);
                                IsSkillGuard = CheckSkillGuard(CurPattern.Type);

                                if (IsSkillGuard)
                                {
                                    battleManager.ShowAttack(this, int.MinValue);
                                }
                                else
                                    this.ExcuteAttack(null);
                            }
                        }
                    }
                    break;

                case ActorState.UpdateSkillEffect:
                    {
                        // Checks every buff and debuff's condition for this turn, then refreshes
                        // the icons; this state does not advance by itself.
                        var passiveList = this.BuffAndDebuffList;
                        for (int i = 0; i < passiveList.Count; ++i)
                        {
                            passiveList[i].CheckSkillCondition(this.battleManager.Turn);
                        }

                        this.battleManager.UpdateSkillIcon(this);
                    }
                    break;

                case ActorState.Attacked:
                    {
                    }
                    break;

                case ActorState.Finish:
                    {
                        // A dead actor stops here. Otherwise the state returns to Wait first, and
                        // only then is the manager's turn count raised.
                        if (isAlive)
                        {
                            this.UpdateState();
                            battleManager.AddTurnCount();
                        }
                    }
                    break;

                case ActorState.Die:
                    {

					}
                    break;
            }
        }
        #endregion

        #region ATTACK
        protected override void Attack()
        {
            // Under chaos the boss damages itself and gains no momentum; otherwise the player
            // takes the hit and momentum is fed with the damage dealt and the player's MaxHp.
            var dmg = this.GetActorDmgNFinal();
            var anonDmg = 0;

            if (IsChaos)
            {
                anonDmg = AttackedByChaos(dmg);
            }
            else
            {
                anonDmg = this.battleManager.Player.Attacked(dmg);
                AddMMT(anonDmg, (int)battleManager.Player.MaxHp);
            }

            this.battleManager.ShowAttack(this, anonDmg);
        }
        #endregion

        #region MMT
        /// <summary>
        /// Adds the leader card and a skill info for each skill slot in order, stopping at the
        /// first empty slot. With Skill_01 and Skill_03 set but Skill_02 null, only one entry is
        /// added. mmtCards can therefore hold the same leader card up to three times.
        /// </summary>
        protected override void SetMmtSkill()
        {
            if (this.LeaderCard == null)
            {
                return;
            }

            // csv데이터는 카드 인덱스를 기준으로 찾아 사용한다
            var csvData = CT_RaidBossInfos.I[this.LeaderCard.Idx];
            if (csvData != null)
            {
                raidMmtMode = csvData.RaidBossMMT;
            }

            var s_01 = this.LeaderCard.Skill_01;
            var s_02 = this.LeaderCard.Skill_02;
            var s_03 = this.LeaderCard.Skill_03;

            var skillArr = new BattleSkill[] { s_01, s_02, s_03 };

            for (int i = 0; i < skillArr.Length; ++i)
            {
                if (skillArr[i] == null || skillArr[i].SkillInfo == null)
                {
                    break;
                }

                this.mmtCards.Add(this.LeaderCard); // bossCard만 넣으면 됨
                this.listMmtSkill.Add(skillArr[i].SkillInfo);
            }
        }

        /// <summary>
        /// With no momentum card the boss goes straight to SupportSkill. Otherwise raidMmtMode
        /// picks the skill. Random draws an index below listMmtSkill.Count, so with two entries
        /// only Skill_01 or Skill_02 can come up. Any mode not listed falls back to Skill_01.
        /// </summary>
        protected override void ExcuteMMT()
        {
            if (this.mmtCards == null || this.mmtCards.Count == 0 || this.mmtCards[0] == null)
            {
                this.SetState(ActorState.SupportSkill);
                return;
            }

            var enemy = battleManager.Player;
            var type = TurnType.None;
            
            switch (raidMmtMode)
            {
                case RaidBossMMT.Skill1 :
                    SelectedSkill = mmtCards[0].Skill_01;
                    type = TurnType.Skill1;
                    break;
                case RaidBossMMT.Skill2 :
                    SelectedSkill = mmtCards[0].Skill_02;
                    type = TurnType.Skill2;
                    break;
                case RaidBossMMT.Skill3 :
                    SelectedSkill = mmtCards[0].Skill_03;
                    type = TurnType.Skill3;
                    break;
                case RaidBossMMT.Random :
                    int rand = UnityEngine.Random.Range(0, listMmtSkill.Count);
                    switch (rand)
                    {
                        case 0:
                            SelectedSkill = mmtCards[0].Skill_01;
                            type = TurnType.Skill1;
                            break;
                        case 1:
                            SelectedSkill = mmtCards[0].Skill_02;
                            type = TurnType.Skill2;
                            break;
                        default:
                            SelectedSkill = mmtCards[0].Skill_03;
                            type = TurnType.Skill3;
                            break;
                    }
                    break;
                //MANUAL CASE의 경우도 어쩔수 없이 SKILL1으로
                default :
                    SelectedSkill = mmtCards[0].Skill_01;
                    type = TurnType.Skill1;
                    break;
            }

            // A missing skill moves on without attacking. Otherwise a guarded skill shows
            // int.MinValue instead of running. CurMMT is set to 0 whether the skill ran or was
            // guarded.
            if (SelectedSkill == null)
            {
                SetState(ActorState.SupportSkill);
            }
            else
            {
                this.SelectedCard = mmtCards[0];
                this.IsCritical = this.CheckCritical();
                this.IsSkillAttack = true;
                this.IsSkillGuard = CheckSkillGuard(type);

                var anonDmg = IsSkillGuard ? int.MinValue : this.SelectedSkill.Excute(this.battleManager.Turn, this.battleManager.CurActor, enemy);

                this.CurMMT = 0;
                
                battleManager.ShowAttack(this, anonDmg);
            }
        }
        #endregion

        #region PRIVATE
        protected override void ResetCountAndFlags()
        {
            // Also clears the guard and the current event, so neither carries over into the next
            // Ready.
            base.ResetCountAndFlags();
            IsSkillGuard = false;
            CurEvent = null;
        }

        /// <summary>
        /// The level comes from the monster data (1 if there is none) and is capped by the balance
        /// row's MaxLevelLimit. The calculator calls take this actor, so they run after Lv and the
        /// balance fields above them are set; moving them up could change what they read. Status
        /// resistances from a raid boss card are added on top of the current values.
        /// </summary>
        private void SetActorStat()
        {
            if (this.LeaderCard == null)
            {
                return;
            }

            var mstData = this.LeaderCard.Data as MonsterData;
            this.Lv = mstData != null ? mstData.Level : 1;
            this.ActorHolyID = this.LeaderCard.CardHolyID;

            var balance = ((xUnityObjectTable)DB_Balance.I).Find<DB_Balance.Row>("BalanceID", 300); // 레이드 보스
            if (balance == null)
            {
                Debug.LogError("DB_Balance.Row가 null입니다. BALANCE_ID:RAIDBOSS");
                SetDefaultAttr();
                return;
            }

            var balanceAttr = balance.Attribute;
            if (balanceAttr == null)
            {
                SetDefaultAttr();
                return;
            }

			this.Lv = Mathf.Min(this.Lv, balanceAttr.MaxLevelLimit.Value); 
            this.Dp = BattleCalculator.GetBattleTotalDp(this);
            this.MaxDp = balanceAttr.MaxDEF.Value;
            this.Cp = balanceAttr.Critical.Value;
            this.Cia = balanceAttr.CriticalDamage.Value;
            this.Res = balanceAttr.Resistance.Value;
            this.Dr = 0;
            this.Eva = balanceAttr.EVA.Value;
            this.MaxEva = balanceAttr.MaxEVA.Value;
            this.Sr = balanceAttr.SkillRate.Value;
            this.Eha = BattleCalculator.GetEHA(this);
            this.Eaa = BattleCalculator.GetEAA(this);
            this.Pvr = 0f;
            this.Hp = BattleCalculator.GetBattleTotalHp(this);
            this.Atk = BattleCalculator.GetBattleTotalATK(this);
            this.CurHp = this.MaxHp;


            var leaderData = this.LeaderCard as BattleCard_Monster_RaidBoss;
            if (leaderData != null)
            {
                this.ResBlind += leaderData.ResBlind;
                this.ResChaos += leaderData.ResChaos;
                this.ResCharm += leaderData.ResCharm;
                this.ResFrozen += leaderData.ResFrozen;
                this.ResSilence += leaderData.ResSilence;
            }
        }

        /// <summary>
        /// Fallback when the balance row or its attributes are missing: fixed values such as Cia 1
        /// and MaxEva 0.5 are used, and the level is not capped.
        /// </summary>
        private void SetDefaultAttr()
        {
            this.Dp = BattleCalculator.GetBattleTotalDp(this);
            this.MaxDp = (int)100000;
            this.Cp = 0;
            this.Cia = 1;
            this.Res = 0;
            this.Dr = 0;
            this.Eva = 0;
            this.MaxEva = 0.5f;
            this.Sr = 0;
            this.Eha = BattleCalculator.GetEHA(this);
            this.Eaa = BattleCalculator.GetEAA(this);
            this.Pvr = 0f;
            this.Hp = BattleCalculator.GetBattleTotalHp(this);
            this.Atk = BattleCalculator.GetBattleTotalATK(this);
            this.CurHp = this.MaxHp;

            var leaderData = this.LeaderCard as BattleCard_Monster_RaidBoss;
            if (leaderData != null)
            {
                this.ResBlind += leaderData.ResBlind;
                this.ResChaos += leaderData.ResChaos;
                this.ResCharm += leaderData.ResCharm;
                this.ResFrozen += leaderData.ResFrozen;
                this.ResSilence += leaderData.ResSilence;
            }
        }

        /// <summary>
        /// A null deckCard adds nothing, leaving LeaderCard null.
        /// </summary>
        private void SetBattleCard(MonsterData deckCard, List<BattleCard> list)
        {
            if (deckCard == null)
                return;

            BattleCard card = new BattleCard_Monster_RaidBoss(this, deckCard);
            list.Add(card);
        }

        /// <summary>
        /// Non-social-raid managers get None. Otherwise the first match wins: turn 0, HP below 10%,
        /// less than 10 minutes left, HP below 50%, 20 or more supporters, 5 or more supporters.
        /// For example, turn 3 with HP at 40%, 8 minutes left and 25 supporters gives Tenminute,
        /// because the time check comes before the half-HP check.
        /// </summary>
        SocialRaidRuleType GetBossCond()
        {
            BattleManager_SocialRaid Rbm = battleManager as BattleManager_SocialRaid;

            //대결 레이드일 경우는 따로 연칙 해야함
            if (Rbm == null)
            {
                return SocialRaidRuleType.None;
            }
            //패턴의 중복 기준
            //첫 턴일 경우에는 첫 턴 패턴 우선.
            if (Rbm.Turn == 0)
            {
                return SocialRaidRuleType.FirstStrike;
            }
            //그외에는 HP가 10프로인 경우 최우선.
            else if (CurHp < MaxHp * HP_SOME)
             {
                return SocialRaidRuleType.HpSome;
            }
            // 남은시간이 10분 미만인 경우 두번째로 우선
            else if ( Rbm.RestTime.TotalMinutes < 10.0 )
            {
                return SocialRaidRuleType.Tenminute;
            }
            //그외에는 HP가 50프로 인 경우 최우선
            else if ( CurHp < MaxHp * HP_HALF)
            {
                return SocialRaidRuleType.HpHalf;
            }
            // 참여자 20인 이상
            else if(Rbm.SupportMembers.Count > 19)
            {
                return SocialRaidRuleType.UserTwenty;
            }
            // 참여자 5인 이상
            else if(Rbm.SupportMembers.Count > 4)
            {
                return SocialRaidRuleType.UserFive;
            }
            else
            {
                return SocialRaidRuleType.None;
            }
        }

        /// <summary>
        /// Does nothing while the queue holds entries or no pattern is selected. It fills ten turn
        /// and speech slots from the pattern and message rows, leaving speech empty if there is no
        /// message row, and enqueues the first EndTurn of them; EndTurn 4 enqueues Turn01 to
        /// Turn04.
        /// </summary>
        private void SetPatternQueue()
        {
            if (patternQueue.Count > 0)
                return;

            var turnArr = new TurnType[10];
            var gossipArr = new string[10] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            if (patternR == null)
                return;

            turnArr[0] = patternR.Turn01;
            turnArr[1] = patternR.Turn02;
            turnArr[2] = patternR.Turn03;
            turnArr[3] = patternR.Turn04;
            turnArr[4] = patternR.Turn05;
            turnArr[5] = patternR.Turn06;
            turnArr[6] = patternR.Turn07;
            turnArr[7] = patternR.Turn08;
            turnArr[8] = patternR.Turn09;
            turnArr[9] = patternR.Turn10;

            var message = CT_RaidPatternMessageInfos.I.Find<CT_RaidPatternMessageInfos.Row>("BattleMessageID", patternR.PatternID);
            if (message != null)
            {
                gossipArr[0] = message.Turn01;
                gossipArr[1] = message.Turn02;
                gossipArr[2] = message.Turn03;
                gossipArr[3] = message.Turn04;
                gossipArr[4] = message.Turn05;
                gossipArr[5] = message.Turn06;
                gossipArr[6] = message.Turn07;
                gossipArr[7] = message.Turn08;
                gossipArr[8] = message.Turn09;
                gossipArr[9] = message.Turn10;
            }

            for (int i = 0; i < patternR.EndTurn; ++i)
            {
                patternQueue.Enqueue(new RaidPattern(turnArr[i], gossipArr[i]));
            }
        }

        /// <summary>
        /// Gets the rule for this boss's rule id and condition, and keeps only the positive ids
        /// among its three slots. It then picks one of them with equal chance: ids 7 and 9 with a 0
        /// in between give 7 or 9, half the time each. It returns null when there is no rule or no
        /// positive id.
        /// </summary>
        private CT_PatternInfos.Row GetPatternInfo(SocialRaidRuleType cond)
        {
            var ruleInfo = CT_PatternRuleInfos.GetPatternRuleInfo(patternRuleId, cond);
            if (ruleInfo == null)
                return null;
    
            var ids = new List<int>();

            if (ruleInfo.FirstPatternID > 0) ids.Add((int)ruleInfo.FirstPatternID);
            if (ruleInfo.SecondPatternID > 0) ids.Add((int)ruleInfo.SecondPatternID);
            if (ruleInfo.ThirdPatternID > 0) ids.Add((int)ruleInfo.ThirdPatternID);

            if (ids.Count == 0)
                return null;

            int rnd = ids[UnityEngine.Random.Range(0, ids.Count)];
            var patternInfo = CT_PatternInfos.I.Find<CT_PatternInfos.Row>("PatternID", rnd);
            return patternInfo;
        }

        /// <summary>
        /// An empty queue is refilled when the pattern loops (Loop above 0); a pattern that does
        /// not loop stops producing turns once it is used up.
        /// </summary>
        private bool IsPattern()
        {
            if (patternR == null)
                return false;

            //패턴이 없을때, cnt=0이면 패턴이 없음 / cnt1이면 패턴이 사라짐
            if (patternQueue.Count == 0)
            {
                if (patternR.Loop > 0)
                {
                    //맞지막 패턴이면 0으로 리셋시키기
                    SetPatternQueue();
                }
                else
                {
                    //패턴이 1회성이면 False
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Callers check IsPattern first so the queue has an entry to take.
        /// </summary>
        RaidPattern GetPattern()
        {
            return patternQueue.Dequeue();
        }

        private void ExcutePattern()
        {
            // Patterns act with the leader card.
            SelectedCard = GetElementalCard();
            var totalDamage = 0;
            RaidPattern pattern = GetPattern();

            //침묵 / 혼란 일때는 스킬은 변경 후 발동 가능하도록
            if (IsSilence || IsChaos)
            {
                // Under silence or chaos, skill turns become plain attacks but keep their speech;
                // Skip and Empty turns stay as they are.
                if (pattern.Type != TurnType.Skip && pattern.Type != TurnType.Empty)
                {
                    pattern = new RaidPattern(TurnType.Attack, pattern.Gossip);
                }
            }

            CurPattern = pattern;
            Gossip = pattern.Gossip;
            // The guard is checked against the type after any change, so a skill changed into a
            // plain attack is guarded as an Attack.
            IsSkillGuard = CheckSkillGuard(CurPattern.Type);

            switch (pattern.Type)
            {
                case TurnType.Skill1:
                    SelectedSkill = SelectedCard.Skill_01;
                    IsSkillAttack = true;
                    totalDamage = IsSkillGuard ? int.MinValue : ExcuteSkill(SelectedCard.Skill_01, this);
                    battleManager.ShowAttack(this, totalDamage);
                    break;

                case TurnType.Skill2:
                    SelectedSkill = SelectedCard.Skill_02;
                    IsSkillAttack = true;
                    totalDamage = IsSkillGuard ? int.MinValue : ExcuteSkill(SelectedCard.Skill_02, this);
                    battleManager.ShowAttack(this, totalDamage);
                    break;

                case TurnType.Skill3:
                    SelectedSkill = SelectedCard.Skill_03;
                    IsSkillAttack = true;
                    totalDamage = IsSkillGuard ? int.MinValue : ExcuteSkill(SelectedCard.Skill_03, this);
                    battleManager.ShowAttack(this, totalDamage);
                    break;

                // Attack shows its own result, so no ShowAttack is needed here except when the
                // turn is guarded.
                case TurnType.Attack:
                    SelectedSkill = null;
                    IsSkillAttack = false;

                    if (IsSkillGuard)
                    {
                        battleManager.ShowAttack(this, int.MinValue);
                    }
                    else
                    {
                        Attack();
                    }
                    break;
                // 정해진 패턴 없음 또는 끝남
                default:
                    // Skip, Empty or any other type passes the turn without an attack; the speech
                    // line was still set above.
                    this.UpdateState();
                    break;
            }
        }
        
        public override BattleCard GetElementalCard()
        {
            return LeaderCard;
        }

        /// <summary>
        /// 툰레이드 이벤트 여부
        /// </summary>
        private bool IsEvent()
        {            
            // Clearing first keeps last turn's event from counting this turn.
            CurEvent = null;
            if ( RaidStaticData.CurRaidData == null || RaidStaticData.CurRaidData.EventIdx == 0)
            {
                return false;
            }
            
            RaidPlayerEventInfos.Record pickedEvent = null;
            if ( battleManager.Turn > 0 )
            {
                if ( pickedEvent == null )
                {
                    return false;
                }
                // Threshold HP is MaxHp × SetHP percent: MaxHp 20000 with SetHP 30 gives 6000, and
                // the event applies only once CurHp is at or below 6000.
                float HPpercent = MaxHp * pickedEvent.SetHP * 0.01f; //이벤트가 걸릴 HP 비율 계산
                if ( CurHp > HPpercent)
                {
                    return false;
                }
                CurEvent = pickedEvent;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 이벤트 동작
        /// </summary>
        private void ExcuteEvent()
        {
            // An event turn clears critical, guard and the player's evasion before the skill is
            // run.
            IsCritical = false;
            IsSkillGuard = false;
            battleManager.Player.IsAvoid = false;
            
            var raidBossCard = GetElementalCard() as BattleCard_Monster_RaidBoss;
            var skill =  null as BattleSkill ; // 스킬 없는 몬스터
            if (skill == null)
            {
                return;
            }

            var totalDamage = skill.Excute(battleManager.Turn, this, battleManager.Player);
            SelectedCard = raidBossCard;
            SelectedSkill = skill;
            IsSkillAttack = true;
            Gossip = CurEvent.RaidBossSpeech;
            battleManager.ShowAttack(this, totalDamage);
        }

        /// <summary>
        /// 보스 스킬 봉인 여부
        /// </summary>
        private bool CheckSkillGuard(TurnType type)
        {
            // Guarding needs a raid player with SkillGuardCondition set, current raid info, this
            // boss's table row and no active event. It then holds only when the turn type's
            // numeric value equals the row's SkillGuardTargetType.
            var player = battleManager.Player as BattleActor_Player_Raid;
            if (player == null || !player.SkillGuardCondition)
            {
                return false;
            }

            if (RaidStaticData.CurRaidInfoData == null)
            {
                return false;
            }

            var csvData = CT_RaidBossInfos.I[(long)raidData.Attribute.EnemyID];
            if (csvData == null)
            {
                return false;
            }

            if (CurEvent != null)
            {
                return false;
            }

            return (int)type == csvData.SkillGuardTargetType;
        }

        /// <summary>
        /// 테스트용 개발자 기능
        /// </summary>
        private bool TestSkillGuard()
        {
            return true;
        }
        #endregion
    }
}
