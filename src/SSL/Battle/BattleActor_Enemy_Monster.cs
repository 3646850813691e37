/*
 * Enemy actor built from one monster deck, driven through a turn by a state machine. The
 * constructor puts the leader monster in mainCards and the rest in supportCards. It then takes
 * level, element and stats from the leader card and a balance table row, and starts in Wait.
 * UpdateState picks the next stage and SetState runs that stage's action. A stage with nothing to
 * do calls UpdateState again at once. A stage that hands off to battleManager (ShowAttack,
 * ShowBuffAndDebuff, ShowMomentum) stops there, so the chain resumes only on the next UpdateState
 * call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Mosframe;
using static Table.Enumerations;
using Dorvaria.Japan;
using DB_Balance = Dorvaria.Japan.DB_Balance;

namespace SSL.Battle
{
	public class BattleActor_Enemy_Monster : BattleActor_Enemy
	{
		/// <summary>
		/// Monster flagged IsLeader, used by the boss subclass to find its pattern; if several are
		/// flagged, the last one enumerated is kept, while each still adds a main card.
		/// </summary>
		protected MonsterData leaderData;

		int curDamagedValue = default(int);

		/// <summary>
		/// With a null manager or data the constructor returns at once, leaving no cards, no stats
		/// and the state unset.
		/// </summary>
		public BattleActor_Enemy_Monster(BattleManager manager, BattleData data)
		{
			if(manager == null || data == null)
			{
				return;
			}

			battleManager = manager;


			Dictionary<DeckSlotNum, MonsterData> deckMonsters = data.Deck_EnemyMonster;

			if(deckMonsters == null)
			{
				return;
			}

			// LeaderCard is mainCards[0], so with several leaders the first one added becomes the
			// leader card even though leaderData holds the last.
			foreach(var pair in deckMonsters)
			{
				MonsterData monster = pair.Value;

				if(monster == null)
				{
					continue;
				}

				if(monster.IsLeader)
				{
					leaderData = monster;

					SetBattleCard(monster, mainCards);

				} else
				{
					SetBattleCard(monster, supportCards);
				}
			}

			// These calls read LeaderCard, so they must come after the cards are placed in the
			// loop above.
			SetMmtSkill();
			SetActorStat();

			SetPassiveSkillList();

			// The ForDot fields take the Add values as they stand after SetPassiveSkillList has
			// run.
			AddHpForDot = AddHp;
			AddAtkForDot = AddAtk;
			AddHpRateForDot = AddHpRate;
			AddAtkRateForDot = AddAtkRate;

			// HP starts at the smaller of MaxHp and the stored total; with MaxHp 5000, a stored
			// 3200 gives 3200, while -1 becomes -1 and then falls back to 5000; a stored 0 stays
			// 0.
			CurHp = (int)Mathf.Min(MaxHp, data.PVP_TotalMonsterHP);

			if(CurHp < 0)
			{
				CurHp = (int)MaxHp;
			}

			SetState(ActorState.Wait);
		}

		/// <summary>
		/// First main card, or null when there is none.
		/// </summary>
		public BattleCard LeaderCard
		{
			get { return (mainCards != null && mainCards.Count > 0) ? mainCards[0] : null; }
		}

		/// <summary>
		/// Advances one stage in the fixed order Wait, Ready, Buff, Debuff, Momentum, SupportSkill,
		/// Attack, UpdateSkillEffect, Finish, then back to Wait; a dead actor goes straight to Die.
		/// </summary>
		public override void UpdateState()
		{
			ClearSelectedCardAndSkill();

			if(!isAlive)
			{
				SetState(ActorState.Die);
				return;
			}

			switch(State)
			{
			case ActorState.Wait:
				SetState(ActorState.Ready);
				break;

			case ActorState.Ready:
				SetState(ActorState.Buff);
				break;

			case ActorState.Buff:
				SetState(ActorState.Debuff);
				break;

			case ActorState.Debuff:
				SetState(ActorState.Momentum);
				break;

			case ActorState.Momentum:
				// The flag is cleared before firing, so a later pass through Momentum does not
				// fire the skill again.
				if(battleManager.Flag)
				{
					battleManager.Flag = false;
					ExcuteMMT();
				} else
				{
					SetState(ActorState.SupportSkill);
				}
				break;

			case ActorState.SupportSkill:
				SetState(ActorState.Attack);
				break;

			case ActorState.Attack:
				SetState(ActorState.UpdateSkillEffect);
				break;

			case ActorState.UpdateSkillEffect:
				SetState(ActorState.Finish);
				break;

			case ActorState.Finish:
				SetState(ActorState.Wait);
				break;

			// SetState(preState) here records Attacked as the previous state, so the interrupted
			// stage is restored without rerunning its action, and UpdateState moves on from it;
			// for example, a hit taken during Attack goes Attacked, Attack (silent), then
			// UpdateSkillEffect.
			case ActorState.Attacked:
				SetState(preState);
				UpdateState();
				break;

			case ActorState.Die:
				break;
			}
		}

		/// <summary>
		/// Returns int.MinValue for a dead or evading actor and for absorbed hits; a reflected hit
		/// returns the amount dealt back to the player. HolyID.Max marks a plain attack, and any
		/// other value marks a skill of that element.
		/// </summary>
		public override int Attacked(float damage, HolyID targetHoly = HolyID.Max)
		{
			if(!isAlive)
			{
				return int.MinValue;
			}

			IsAvoid = CheckEva(null);

			if(IsAvoid)
			{
				return int.MinValue;
			}


			// dmg reflection
			if(!IsPass && IsReflect)
			{
				damage *= ReflectionRate;
				battleManager.Player.Heal(((int)damage) * -1);

				return (int)damage;
			}

			// dmg absorption
			if(!IsPass && IsAbsorb)
			{
				damage *= AbsorbRate;
				Heal(((int)damage));

				string colors = "FFFF00";
				string msg = string.Format("[{0}]{1}[-]", colors, (int)damage);
				string extra = string.Empty;

				BuffMsg buffMsg = new BuffMsg(msg, extra);

				BuffMsgQueue.Enqueue(buffMsg);

				return int.MinValue;
			}



			int actualDmg = 0;
			float lvA = BattleCalculator.GetLvA(battleManager.Player.Lv, Lv);
			int actordmg = BattleCalculator.GetActorBaseDamage(this, damage, (IsPass ? 0 : CurDp), lvA);

			// The base damage is floored at 1, so even a hit fully blocked by defense deals at
			// least 1 before the elemental step.
			actordmg = (actordmg <= 1) ? 1 : actordmg;

			HolyID targetActorHoly = battleManager.Player.ActorHolyID;

			if(targetHoly == HolyID.Max)
			{
				actualDmg = BattleCalculator.GetActorDamage(this, actordmg, targetActorHoly);
			} else
			{
				actualDmg = BattleCalculator.GetActorDamageBySkill(this, actordmg, targetActorHoly, targetHoly);
			}


			// Damage is applied as a negative heal.
			int finalDmg = Heal(-actualDmg);

			// Momentum grows from the damage taken, measured against the player's current HP.
			AddMMT(actualDmg, (int)battleManager.Player.CurHp);

			// Attacked runs no action; it only remembers the stage that was interrupted.
			SetState(ActorState.Attacked);


			return actualDmg;
		}

		/// <summary>
		/// The path for a confused actor hitting itself: no evasion, reflection, absorption or
		/// momentum gain, and its own element is used for the elemental step.
		/// </summary>
		public override int AttackedByChaos(float damage)
		{
			if(!isAlive)
			{
				return int.MinValue;
			}

			IsAvoid = false;


			float lvA = BattleCalculator.GetLvA(battleManager.Player.Lv, Lv);
			int actordmg = BattleCalculator.GetActorBaseDamage(this, damage, CurDp, lvA);

			actordmg = (actordmg <= 1) ? 1 : actordmg;


			int actualDmg = BattleCalculator.GetActorDamage(this, actordmg, ActorHolyID);


			int finalDmg = Heal(-actualDmg);

			SetState(ActorState.Attacked);


			return actualDmg;
		}

		/// <summary>
		/// Stats held as xXorFloat or xXorInt are rebuilt by casting the sum; DR truncates the
		/// added value, so 2.7 adds 2. Attributes not listed are ignored.
		/// </summary>
		public override void AddAttrValue(AttrType attr, float value)
		{
			switch(attr)
			{
			case AttrType.CP:			Cp = (xXorFloat)(Cp + value);	break;
			case AttrType.CIA:			Cia = (xXorFloat)(Cia + value); break;
			case AttrType.RES:			Res = (xXorFloat)(Res + value); break;
			case AttrType.DR:			Dr = (xXorInt)(Dr + (int)value); break;
			case AttrType.EVA:			Eva = (xXorFloat)(Eva + value); break;
			case AttrType.SR:			Sr = (xXorFloat)(Sr + value); break;

			case AttrType.ResBlind:		ResBlind += value; break;
			case AttrType.ResChaos:		ResChaos += value; break;
			case AttrType.ResCharm:		ResCharm += value; break;
			case AttrType.ResFrozen:	ResFrozen += value; break;
			case AttrType.ResSlience:	ResSilence += value; break;

			case AttrType.HP_RATE:		AddHpRate += value; break;
			case AttrType.ATK_RATE:		AddAtkRate += value; break;
			}
		}




		/// <summary>
		/// Setting the current state again does nothing. While returning from Attacked, every state
		/// except Die and Wait is only recorded and its action does not run.
		/// </summary>
		protected override void SetState(ActorState value)
		{                               
			if(state == value)
			{
				return;
			}

			preState = state;
			state = value;

			if(preState == ActorState.Attacked && state != ActorState.Die && state != ActorState.Wait)
			{
				return;
			}

			switch(state)
			{
			case ActorState.Wait:
				break;

			// Per-turn counters and the used-skill list are reset before the turn moves on.
			case ActorState.Ready:
				ResetCountAndFlags();
				InitUsedSkillList();
				UpdateState();
				break;

			case ActorState.Buff:
				// With no entries the stage is skipped; otherwise it executes them and stops until
				// the display step calls UpdateState again.
				if(listBuff.Count == 0)
				{
					UpdateState();
				} else
				{
					ExcuteBuffOrDebuff(listBuff);
					battleManager.ShowBuffAndDebuff(this);
				}
				break;

			case ActorState.Debuff:
				if(listDebuff.Count == 0)
				{
					UpdateState();
				} else
				{
					ExcuteBuffOrDebuff(listDebuff);
					battleManager.ShowBuffAndDebuff(this);
				}
				break;

			case ActorState.Momentum:

				// When momentum is full, the chain stops for the display, and the next UpdateState
				// uses battleManager.Flag to decide whether to fire.
				if(CheckMMT())
				{
					battleManager.ShowMomentum(this);
				} else
				{
					UpdateState();
				}
				break;

			case ActorState.SupportSkill:

				// Any of these four conditions skips the support skill for the turn.
				if(IsSilence || IsCharm || IsFrozen || IsChaos)
				{
					UpdateState();
					break;
				}

				IsCritical = CheckCritical();


				SelectedCard = GetCastingSupportCard();


				// Only a card whose Skill_01 is of Support type casts here; otherwise the stage is
				// skipped.
				if(SelectedCard != null && SelectedCard.Skill_01 != null && SelectedCard.Skill_01.Type == SkillType.Support)
				{
					int ret = ExcuteSkill(SelectedCard.Skill_01, this);

					SelectedSkill = SelectedCard.Skill_01;
					IsSkillAttack = true;

					battleManager.ShowAttack(this, ret);
				} else
				{
					UpdateState();
				}


				break;

			// Attack priority: charmed or frozen actors lose the attack; silenced or confused ones
			// make a basic attack with the elemental card. Otherwise a link card's Skill_02 is
			// used, then a main card's Skill_01, and last a basic attack.
			case ActorState.Attack:

				if(IsCharm || IsFrozen)
				{
					UpdateState();
					break;
				}


				if(IsSilence || IsChaos)
				{
					SelectedCard = GetElementalCard();

					ExcuteAttack(null);
					break;
				}


				SelectedCard = GetCastingLinkCard();

				if(SelectedCard != null)
				{
					ExcuteAttack(SelectedCard.Skill_02);
					break;
				}


				SelectedCard = GetCastingMainCard();

				if(SelectedCard != null)
				{
					ExcuteAttack(SelectedCard.Skill_01);
					break;
				}


				SelectedCard = GetElementalCard();

				ExcuteAttack(null);
				break;

			case ActorState.UpdateSkillEffect:


				// Each continuous effect checks its condition against the current turn, then the
				// icons are refreshed; the chain stops here.
				List<BattleSkill_Continuous> list = BuffAndDebuffList;

				for(int i = 0; i < list.Count; ++i)
				{
					list[i].CheckSkillCondition(battleManager.Turn);
				}

				battleManager.UpdateSkillIcon(this);
				break;

			case ActorState.Attacked:
				break;

			case ActorState.Finish:
				// A living actor first moves back to Wait and only then advances the turn count; a
				// dead one stays in Finish.
				if(isAlive)
				{
					UpdateState();
					battleManager.AddTurnCount();
				}
				break;

			case ActorState.Die:
				break;
			}
		}

		protected override void ResetCountAndFlags()
		{
			base.ResetCountAndFlags();
		}


		#region Attacked
		/// <summary>
		/// A confused actor hits itself; otherwise it hits the player and gains momentum from the
		/// damage, measured against the player's MaxHp.
		/// </summary>
		protected override void Attack()
		{
			float attackPoint = GetActorDmgNFinal();
			int damage = 0;

			if(IsChaos)
			{
				damage = AttackedByChaos(attackPoint);
			} else
			{
				damage = battleManager.Player.Attacked(attackPoint);
				AddMMT(damage, battleManager.Player.MaxHp);
			}


			battleManager.ShowAttack(this, damage);
		}

		#endregion




		#region Momentum
		/// <summary>
		/// Collects the leader's Skill_01 to Skill_03 in order and stops at the first one missing,
		/// so mmtCards holds the leader card once for each skill found.
		/// </summary>
		protected override void SetMmtSkill()
		{
			if(LeaderCard == null)
			{
				return;
			}

			BattleSkill[] skills = new BattleSkill[]{ LeaderCard.Skill_01, LeaderCard.Skill_02, LeaderCard.Skill_03 } ;

			for(int i = 0; i < skills.Length; ++i)
			{
				if(skills[i] == null || skills[i].SkillInfo == null)
				{
					break;
				}

				mmtCards.Add(LeaderCard);
				listMmtSkill.Add(skills[i].SkillInfo);
			}
		}

		/// <summary>
		/// Only the first entry's Skill_01 is fired. With no entries or no skill, it falls through
		/// to SupportSkill. A confused actor deals basic damage to itself instead. Momentum resets
		/// to 0 either way.
		/// </summary>
		protected override void ExcuteMMT()
		{
			if(mmtCards == null || mmtCards.Count == 0 || mmtCards[0] == null)
			{
				SetState(ActorState.SupportSkill);
				return;
			}

			BattleActor targetActor = battleManager.Player;

			SelectedSkill = mmtCards[0].Skill_01;

			if(SelectedSkill != null)
			{
				SelectedCard = mmtCards[0];

				IsCritical = CheckCritical();
				IsSkillAttack = true;

				int ret = default(int);

				if(IsChaos)
				{
					float attackPoint = GetActorDmgNFinal();
					ret = AttackedByChaos(attackPoint);
				} else
				{
					ret = SelectedSkill.Excute(battleManager.Turn, battleManager.CurActor, targetActor);
				}

				CurMMT = 0;
				battleManager.ShowAttack(this, ret);
			} else
			{
				SetState(ActorState.SupportSkill);
			}
		}
		#endregion

		#region Initialize
		/// <summary>
		/// Level comes from the leader's MonsterData, or 1 when the data is not MonsterData. The
		/// balance row with BalanceID 200 supplies rates and caps, and a missing row or attribute
		/// block falls back to SetDefaultAttr.
		/// </summary>
		void SetActorStat()
		{
			if(LeaderCard == null)
			{
				return;
			}

			MonsterData data = LeaderCard.Data as MonsterData;

			Lv = (data != null) ? data.Level : 1;
			ActorHolyID = LeaderCard.CardHolyID;


			// Get GameBalance
			DB_Balance.Row balanceRow = DB_Balance.I.Find("BalanceID", 200);

			if(balanceRow == null)
			{
				SetDefaultAttr();
				return;
			}

			DB_Balance.Row.Attributes attrs = balanceRow.Attribute;

			if(attrs == null)
			{
				SetDefaultAttr();
				return;
			}

			// Level is capped before the totals below, since they are computed from this actor.
			Lv = Mathf.Min(Lv, attrs.MaxLevelLimit.Value);

			Dp = BattleCalculator.GetBattleTotalDp(this);
			MaxDp = attrs.MaxDEF.Value;			

			Cp = attrs.Critical.Value;
			Cia = attrs.CriticalDamage.Value;
			Res = attrs.Resistance.Value;
			Dr = 0;
			Eva = attrs.EVA.Value;
			MaxEva = attrs.MaxEVA.Value;
			Sr = attrs.SkillRate.Value;
			Eha = 0.0f;
			Eaa = 0.0f;
			Pvr = 0.0f;

			// HP and ATK are computed last, after level and the other stats are set; the
			// constructor later overrides CurHp.
			Hp = BattleCalculator.GetBattleTotalHp(this);
			Atk = BattleCalculator.GetBattleTotalATK(this);

			CurHp = (int)MaxHp;
		}

		/// <summary>
		/// Fixed fallback stats; here the level is left uncapped.
		/// </summary>
		void SetDefaultAttr()
		{
			Dp = BattleCalculator.GetBattleTotalDp(this);
			MaxDp = 100000;

			Cp = 0.0f;
			Cia = 1.0f;
			Res = 0.0f;
			Dr = 0;
			Eva = 0.0f;
			MaxEva = 0.5f;
			Sr = 0.0f;
			Eha = 0.0f;
			Eaa = 0.0f;
			Pvr = 0.0f;

			Hp = BattleCalculator.GetBattleTotalHp(this);
			Atk = BattleCalculator.GetBattleTotalATK(this);
			CurHp = (int)MaxHp;
		}

		/// <summary>
		/// Wraps the monster in a BattleCard_Monster_Normal owned by this actor and appends it to
		/// the given list.
		/// </summary>
		void SetBattleCard(MonsterData deckCard, List<BattleCard> list)
		{
			if(deckCard == null)
			{
				return;
			}


			BattleCard battleCard = new BattleCard_Monster_Normal(this, deckCard);


			list.Add(battleCard);
		}


		#endregion



		/// <summary>
		/// The leader card also serves as the elemental card.
		/// </summary>
		public override BattleCard GetElementalCard()
		{
			return LeaderCard;
		}
	}
}
