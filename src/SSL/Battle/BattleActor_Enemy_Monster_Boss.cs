/*
 * Boss version of the monster actor that plays a scripted turn pattern. After the base
 * constructor, it builds a queue from the pattern row tied to the leader's enemy entry. The queue
 * holds EndTurn entries taken from ten turn slots, each paired with a message from the message
 * table. SetState repeats the base stages but consults IsPattern. A pending entry skips the
 * support skill and replaces the normal attack with ExcutePattern, which dequeues one entry per
 * Attack stage. With Loop above 0, an empty queue is refilled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using static Table.Enumerations;
using Dorvaria.Japan;

namespace SSL.Battle
{
	public class BattleActor_Enemy_Monster_Boss : BattleActor_Enemy_Monster
	{
		/// <summary>
		/// Cached pattern row; while it is null the boss acts like a plain monster.
		/// </summary>
		CT_PatternInfos.Row patternR;

		/// <summary>
		/// Both are set by ExcutePattern to the entry just played; CurPattern starts as
		/// TurnType.Max with an empty message.
		/// </summary>
		public string Gossip = string.Empty;
		public BattleActor_Enemy_RaidBoss.RaidPattern CurPattern = new BattleActor_Enemy_RaidBoss.RaidPattern(TurnType.Max, string.Empty);

		Queue<BattleActor_Enemy_RaidBoss.RaidPattern> patternQueue = new Queue<BattleActor_Enemy_RaidBoss.RaidPattern>();

		public BattleActor_Enemy_Monster_Boss(BattleManager manager, BattleData data)
			: base(manager, data)
		{
			SetPatternQueue();
		}


		/// <summary>
		/// Same stages as the base class, plus the pattern checks in SupportSkill and Attack.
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

			case ActorState.Ready:
				ResetCountAndFlags();
				InitUsedSkillList();
				UpdateState();
				break;

			case ActorState.Buff:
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

				if(CheckMMT())
				{
					battleManager.ShowMomentum(this);
				} else
				{
					UpdateState();
				}
				break;

			case ActorState.SupportSkill:

				if(IsSilence || IsCharm || IsFrozen || IsChaos)
				{
					UpdateState();
					break;
				}

				// While a pattern entry is pending, the support skill is skipped, so a pattern
				// turn does not also cast support.
				if(IsPattern())
				{
					UpdateState();
					break;
				}

				IsCritical = CheckCritical();


				SelectedCard = GetCastingSupportCard();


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

			case ActorState.Attack:

				if(IsCharm || IsFrozen)
				{
					UpdateState();
					break;
				}

				// The pattern comes before the silence and chaos handling; a silenced boss facing
				// a skill entry gets false here and takes the normal silenced path, leaving that
				// entry queued.
				if(IsPattern())
				{
					ExcutePattern();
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




		#region Pattern
		/// <summary>
		/// Refills only when the queue is empty. Enemy rows with PatternID 0, or no matching
		/// pattern row, leave the queue empty.
		/// </summary>
		void SetPatternQueue()
		{
			if(patternQueue.Count > 0)
			{
				return;
			}

			if(patternR == null)
			{
				CT_EnemyInfos.Row monsterR = CT_EnemyInfos.I[leaderData.ID];

				if(monsterR == null)
				{
					return;
				}

				if(monsterR.PatternID == 0)
				{
					return;
				}


				patternR = CT_PatternInfos.I.Find("PatternID", monsterR.PatternID);

				if(patternR == null)
				{
					return;
				}
			}


			// With EndTurn 4, only Turn01 to Turn04 are queued.
			TurnType[] patterns = new TurnType[10];
			string[] gossips = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };


			patterns[0] = patternR.Turn01;
			patterns[1] = patternR.Turn02;
			patterns[2] = patternR.Turn03;
			patterns[3] = patternR.Turn04;
			patterns[4] = patternR.Turn05;
			patterns[5] = patternR.Turn06;
			patterns[6] = patternR.Turn07;
			patterns[7] = patternR.Turn08;
			patterns[8] = patternR.Turn09;
			patterns[9] = patternR.Turn10;


			// The message row shares its ID with the pattern; without one, every message stays
			// empty.
			CT_RaidPatternMessageInfos.Row gossipR = CT_RaidPatternMessageInfos.I.Find("BattleMessageID", patternR.PatternID);

			if(gossipR != null)
			{
				gossips[0] = gossipR.Turn01;
				gossips[1] = gossipR.Turn02;
				gossips[2] = gossipR.Turn03;
				gossips[3] = gossipR.Turn04;
				gossips[4] = gossipR.Turn05;
				gossips[5] = gossipR.Turn06;
				gossips[6] = gossipR.Turn07;
				gossips[7] = gossipR.Turn08;
				gossips[8] = gossipR.Turn09;
				gossips[9] = gossipR.Turn10;
			}


			for(int i = 0; i < patternR.EndTurn; ++i)
			{
				patternQueue.Enqueue(new BattleActor_Enemy_RaidBoss.RaidPattern(patterns[i], gossips[i]));
			}
		}

		/// <summary>
		/// Peeks without removing, so the entry is dequeued only by ExcutePattern. With Loop 0, the
		/// boss returns to normal behaviour after a single pass.
		/// </summary>
		bool IsPattern()
		{
			if(patternR == null)
			{
				return false;
			}


			if(patternQueue.Count == 0)
			{
				if(patternR.Loop > 0)
				{
					SetPatternQueue();
				} else
				{
					return false;
				}
			}


			BattleActor_Enemy_RaidBoss.RaidPattern raidPattern = patternQueue.Peek();
			TurnType pattern = raidPattern.Type;

			if(IsSilence)
			{
				if(pattern == TurnType.Skill1 || pattern == TurnType.Skill2 || pattern == TurnType.Skill3)
				{
					return false;
				}
			}

			return true;
		}

		BattleActor_Enemy_RaidBoss.RaidPattern GetPattern()
		{
			return patternQueue.Dequeue();
		}

		void ExcutePattern()
		{
			BattleActor_Enemy_RaidBoss.RaidPattern pattern = GetPattern();

			// When both silenced and confused, every entry except Skip and Empty becomes a plain
			// Attack that keeps its message.
			if(IsSilence && IsChaos)
			{
				if(pattern.Type != TurnType.Skip && pattern.Type != TurnType.Empty)
				{
					pattern = new BattleActor_Enemy_RaidBoss.RaidPattern(TurnType.Attack, pattern.Gossip);
				}
			}

			CurPattern = pattern;
			Gossip = pattern.Gossip;


			int damage = 0;
			IsCritical = CheckCritical();
			SelectedCard = GetElementalCard();

			// Skill entries use the leader card's matching skill. Attack calls Attack(), which
			// itself handles a confused self-hit. Skip and Empty both fall to the default case and
			// move straight on.
			switch(pattern.Type)
			{
			case TurnType.Skill1:																
				damage = ExcuteSkill(SelectedCard.Skill_01, this);
				SelectedSkill = SelectedCard.Skill_01;
				IsSkillAttack = true;

				battleManager.ShowAttack(this, damage);
				break;
				
			case TurnType.Skill2:
				damage = ExcuteSkill(SelectedCard.Skill_02, this);
				SelectedSkill = SelectedCard.Skill_02;
				IsSkillAttack = true;

				battleManager.ShowAttack(this, damage);
				break;
				
			case TurnType.Skill3:
				damage = ExcuteSkill(SelectedCard.Skill_03, this);
				SelectedSkill = SelectedCard.Skill_03;
				IsSkillAttack = true;

				battleManager.ShowAttack(this, damage);
				break;
				
			case TurnType.Attack:
				SelectedSkill = null;
				IsSkillAttack = false;

				Attack();
				break;
				
			case TurnType.Empty:
			default:
				UpdateState();
				break;
			}
		}
		#endregion
	}
}
