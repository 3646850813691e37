/*
 * Builds the player's side of a battle and runs its turn as a state machine. The constructor sorts
 * deck cards into per-slot lists and leaves out expired timed cards. It then sets MMT, link cards,
 * stats and passives, and parks the actor in Wait. UpdateState picks the next state in a fixed
 * cycle, and SetState runs that state's action. An action either advances again at once when it
 * has nothing to do, or hands off to a battle-manager show call and stops until UpdateState is
 * called again. Incoming hits go through Attacked or AttackedByChaos. Starting stats come from a
 * balance row plus bonuses summed from several sources into one BuffType dictionary.
 */
namespace SSL.Battle
{
    using Dorvaria.Japan;
    using Mosframe;
    using System;
    using System.Collections.Generic;
    using static Table.Enumerations;
    using UnityEngine;

    /// <summary>
    /// Player-controlled actor; card lists, stat fields and the state fields it drives (state,
    /// preState) come from BattleActor.
    /// </summary>
    public class BattleActor_Player : BattleActor
    {
        private int curDamagedValue;

        /// <summary>
        /// The order of calls matters. The card lists are filled first because the stat pass reads
        /// the artifact and elemental lists for bonuses. The Add*ForDot fields are copied only
        /// after SetActorStat has filled AddHp/AddAtk/AddHpRate/AddAtkRate. CurHp is set from MaxHp
        /// only once stats exist.
        /// </summary>
        public BattleActor_Player(BattleManager manager, Dictionary<DeckSlotNum, InventoryData> deck, InventoryData assist)
        {
            this.battleManager = manager;
            foreach (KeyValuePair<DeckSlotNum, InventoryData> pair in deck)
            {
                InventoryData data = pair.Value;
                // An empty deck slot holds null and adds no card.
                if (data != null)
                {
                    CT_CardInfos.Row cardInfo = data.GetCardInfo();
                    // A card whose info is DurationType.Duration is left out once its ExpireTime
                    // is earlier than the current time. A card with no card info is never excluded
                    // here.
                    if ((cardInfo != null) && ((cardInfo.DurationType == DurationType.Duration) && (data.ExpireTime < sslProcess.I.CurrTime)))
                    {
                        continue;
                    }
                    // Each slot key routes to one card list. The four main and four support slots
                    // append to the same list in dictionary enumeration order, and a key not
                    // listed below is ignored.
                    switch (pair.Key)
                    {
                        case DeckSlotNum.MainSlot1:
                        case DeckSlotNum.MainSlot2:
                        case DeckSlotNum.MainSlot3:
                        case DeckSlotNum.MainSlot4:
                            this.SetBattleCard(data, this.mainCards);
                            break;

                        case DeckSlotNum.SupportSlot1:
                        case DeckSlotNum.SupportSlot2:
                        case DeckSlotNum.SupportSlot3:
                        case DeckSlotNum.SupportSlot4:
                            this.SetBattleCard(data, this.supportCards);
                            break;

                        case DeckSlotNum.ArtefactSlot:
                            this.SetBattleCard(data, this.artifactCards);
                            break;

                        case DeckSlotNum.ElementalSlot:
                            this.SetBattleCard(data, this.elementalCards);
                            break;

                        case DeckSlotNum.FriendArtefactSlot:
                            this.SetBattleCard(data, this.friendArtifactCards);
                            break;

                        case DeckSlotNum.FriendElementalSlot:
                            this.SetBattleCard(data, this.friendElementalCards);
                            break;
                    }
                }
            }
            // The assist card is added outside the deck loop. SetBattleCard drops it when it is
            // null, so assistCards may stay empty.
            this.SetBattleCard(assist, this.assistCards);
            // SetMMT gets true only when the tutorial is both enabled and currently playing.
            this.SetMMT(sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying);
            this.SetLinkCard();
            this.SetMmtSkill();
            this.SetActorStat();
            this.SetPassiveSkillList();
            // The four dot fields snapshot the flat and rate bonuses as they stand after the stat
            // pass. Later changes to AddHp and the others do not update these copies.
            this.AddHpForDot = this.AddHp;
            this.AddAtkForDot = this.AddAtk;
            this.AddHpRateForDot = this.AddHpRate;
            this.AddAtkRateForDot = this.AddAtkRate;
            this.CurHp = this.MaxHp;
            // The Wait branch of SetState does nothing, so construction ends idle until the first
            // UpdateState call.
            this.SetState(BattleActor.ActorState.Wait);
        }

        /// <summary>
        /// Moves the actor one step along Wait → Ready → Buff → Debuff → Momentum → SupportSkill →
        /// Attack → UpdateSkillEffect → Finish → Wait. Card and skill selection is cleared on every
        /// call. A dead actor, or a battle marked as a draw, is sent to Die whatever the current
        /// state.
        /// </summary>
        public override void UpdateState()
        {
            this.ClearSelectedCardAndSkill();
            if (!this.isAlive || this.battleManager.IsDraw)
            {
                this.SetState(BattleActor.ActorState.Die);
            }
            else
            {
                switch (this.State)
                {
                    case BattleActor.ActorState.Wait:
                        this.SetState(BattleActor.ActorState.Ready);
                        break;

                    case BattleActor.ActorState.Ready:
                        this.SetState(BattleActor.ActorState.Buff);
                        break;

                    case BattleActor.ActorState.Buff:
                        this.SetState(BattleActor.ActorState.Debuff);
                        break;

                    case BattleActor.ActorState.Debuff:
                        this.SetState(BattleActor.ActorState.Momentum);
                        break;

                    case BattleActor.ActorState.Momentum:
                        // While the manager's Flag is false, Momentum moves on to SupportSkill.
                        // When it is true, the flag is cleared and ExcuteMMT runs, but the state
                        // stays Momentum. The next call, now seeing false, then moves on.
                        if (!this.battleManager.Flag)
                        {
                            this.SetState(BattleActor.ActorState.SupportSkill);
                            break;
                        }
                        this.battleManager.Flag = false;
                        this.ExcuteMMT();
                        break;

                    case BattleActor.ActorState.SupportSkill:
                        this.SetState(BattleActor.ActorState.Attack);
                        break;

                    case BattleActor.ActorState.Attack:
                        this.SetState(BattleActor.ActorState.UpdateSkillEffect);
                        break;

                    case BattleActor.ActorState.UpdateSkillEffect:
                        this.SetState(BattleActor.ActorState.Finish);
                        break;

                    case BattleActor.ActorState.Finish:
                        this.SetState(BattleActor.ActorState.Wait);
                        break;

                    // Returns to the state that was interrupted by a hit, then advances from it.
                    // For example, with preState Attack, SetState(Attack) sets preState to
                    // Attacked and skips Attack's action because of the guard in SetState. The
                    // recursive UpdateState then moves to UpdateSkillEffect, so the interrupted
                    // attack is not repeated.
                    case BattleActor.ActorState.Attacked:
                        this.SetState(this.preState);
                        this.UpdateState();
                        break;

                    case BattleActor.ActorState.Die:
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves a hit on the player from the enemy. The checks run in a fixed order: dead,
        /// evade, reflect, absorb, and finally normal damage. Dead, evaded and absorbed hits return
        /// int.MinValue instead of a damage amount. Only the normal path lowers this actor's HP,
        /// adds MMT and enters Attacked.
        /// </summary>
        public override int Attacked(float damage, HolyID targetHoly = HolyID.Max)
        {
            if (!this.isAlive)
            {
                return -2147483648;
            }
            // IsAvoid is stored on the actor, so it still holds the result of the latest evasion
            // roll after this returns.
            this.IsAvoid = this.CheckEva(null);
            if (this.IsAvoid)
            {
                return -2147483648;
            }
            // A reflected hit is scaled by ReflectionRate and sent to the enemy as negative
            // healing; for example, 200 damage at rate 0.5 costs the enemy 100 HP. That scaled
            // amount is returned, and the player takes nothing and does not enter Attacked. IsPass
            // skips both reflect and absorb.
            if (!this.IsPass && this.IsReflect)
            {
                damage *= this.ReflectionRate;
                this.battleManager.Enemy.Heal((int) (damage * -1f));
                return (int) damage;
            }
            // An absorbed hit is scaled by AbsorbRate and heals the battle manager's Player by
            // that amount. A text message with the amount is queued for display, with an empty
            // icon path.
            if (!this.IsPass && this.IsAbsorb)
            {
                damage *= this.AbsorbRate;
                this.battleManager.Player.Heal((int) damage);
                string str = "FFFF00";
                string text = string.Format("[{0}]{1}[-]", str, (int) damage);
                string iconPath = string.Empty;
                UnityEngine.Debug.LogWarning("[TODO] 테이블에 필드가 없어서 임시 처리함. 반드시 수정 필요");
                BuffMsg msg = new BuffMsg(text, iconPath);
                BuffMsgQueue.Enqueue(msg);
                return -2147483648;
            }
            int dmg = 0;
            float lV = BattleCalculator.GetLvA(this.battleManager.Enemy.Lv, this.Lv);
            // IsPass also removes CurDp from the base-damage calculation, which is passed 0
            // instead. The level factor compares the enemy's Lv with this actor's Lv.
            int baseDamage = BattleCalculator.GetActorBaseDamage(this, damage, !this.IsPass ? this.CurDp : 0, lV);
            // Base damage never goes below 1. A calculation that returns 0 or a negative value
            // still deals at least 1 before the holy-type step.
            baseDamage = (baseDamage > 1) ? ((int) baseDamage) : 1;
            HolyID actorHolyID = this.battleManager.Enemy.ActorHolyID;
            // HolyID.Max is the default argument and selects the plain-attack damage path. Any
            // other value takes the skill path, which also receives the target holy type.
            if (targetHoly == HolyID.Max)
            {
                dmg = BattleCalculator.GetActorDamage(this, baseDamage, actorHolyID);
            }
            else
            {
                dmg = BattleCalculator.GetActorDamageBySkill(this, baseDamage, actorHolyID, targetHoly);
            }
            // Negative healing is how damage lowers HP. MMT is then added from the damage dealt
            // together with the enemy's current HP.
            this.Heal(-dmg);
            this.AddMMT(dmg, (int) this.battleManager.Enemy.CurHp);
            this.SetState(BattleActor.ActorState.Attacked);
            return dmg;
        }

        /// <summary>
        /// Self-inflicted hit used while the actor is under chaos, called from Attack with the
        /// player's own outgoing damage. It skips evasion, reflect and absorb, always counts the
        /// full CurDp, and uses the actor's own holy type instead of the enemy's. No MMT is added.
        /// </summary>
        public override int AttackedByChaos(float damage)
        {
            if (!this.isAlive)
            {
                return -2147483648;
            }
            this.IsAvoid = false;
            float lV = BattleCalculator.GetLvA(this.battleManager.Enemy.Lv, this.Lv);
            int baseDamage = BattleCalculator.GetActorBaseDamage(this, damage, this.CurDp, lV);
            baseDamage = (baseDamage > 1) ? ((int) baseDamage) : 1;
            int dmg = BattleCalculator.GetActorDamage(this, baseDamage, this.ActorHolyID);
            this.Heal(-dmg);
            this.SetState(BattleActor.ActorState.Attacked);
            return dmg;
        }

        /// <summary>
        /// Records the transition and runs the entry action for the new state. Setting the state it
        /// is already in does nothing, and preState is left unchanged.
        /// </summary>
        protected override void SetState(BattleActor.ActorState value)
        {
            if (this.state == value)
            {
                return;
            }
            this.preState = this.state;
            this.state = value;
            // Coming out of Attacked, only Die and Wait run their actions. Any other state is
            // restored silently, which lets UpdateState's Attacked branch resume without repeating
            // work.
            if ((this.preState == BattleActor.ActorState.Attacked) && (this.state != BattleActor.ActorState.Die) && (this.state != BattleActor.ActorState.Wait))
            {
                return;
            }
            switch (this.state)
            {
                case BattleActor.ActorState.Wait:
                    break;

                case BattleActor.ActorState.Ready:
                    // Ready resets per-turn counters and flags and the used-skill list, then
                    // immediately advances to Buff.
                    this.ResetCountAndFlags();
                    this.InitUsedSkillList();
                    this.UpdateState();
                    break;

                case BattleActor.ActorState.Buff:
                    // An empty buff list skips straight ahead to Debuff. Otherwise the buffs are
                    // applied and shown, and advancing is left to the next UpdateState call;
                    // Debuff below works the same way.
                    if (this.listBuff.Count == 0)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        this.ExcuteBuffOrDebuff(this.listBuff);
                        this.battleManager.ShowBuffAndDebuff(this);
                    }
                    break;

                case BattleActor.ActorState.Debuff:
                    if (this.listDebuff.Count == 0)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        this.ExcuteBuffOrDebuff(this.listDebuff);
                        this.battleManager.ShowBuffAndDebuff(this);
                    }
                    break;

                case BattleActor.ActorState.Momentum:
                    // When CheckMMT passes, the momentum display is shown and the actor waits.
                    // Otherwise it moves on at once.
                    if (this.CheckMMT())
                    {
                        this.battleManager.ShowMomentum(this);
                    }
                    else
                    {
                        this.UpdateState();
                    }
                    break;

                case BattleActor.ActorState.SupportSkill:
                    // Silence, charm, frozen and chaos each skip the support-skill step entirely.
                    if (this.IsSilence || this.IsCharm || this.IsFrozen || this.IsChaos)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        // Critical is rolled before a support card is chosen. The card's Skill_01
                        // is executed with this actor passed as the second argument, and its
                        // returned damage goes to ShowAttack. When no support card is ready, the
                        // step is skipped.
                        this.IsCritical = this.CheckCritical();
                        this.SelectedCard = this.GetCastingSupportCard();
                        if (this.SelectedCard != null)
                        {
                            int skillDamage = this.ExcuteSkill(this.SelectedCard.Skill_01, this);
                            this.SelectedSkill = this.SelectedCard.Skill_01;
                            this.IsSkillAttack = true;
                            this.battleManager.ShowAttack(this, skillDamage);
                        }
                        else
                        {
                            this.UpdateState();
                        }
                    }
                    break;

                case BattleActor.ActorState.Attack:
                    // Charm or frozen skips the attack. Silence or chaos forces a plain attack
                    // with the elemental card and no skill. Otherwise the priority is a ready link
                    // card's Skill_02, then a ready main card's Skill_01, then the plain elemental
                    // attack.
                    if (this.IsCharm || this.IsFrozen)
                    {
                        this.UpdateState();
                    }
                    else if (this.IsSilence || this.IsChaos)
                    {
                        this.SelectedCard = this.GetElementalCard();
                        this.ExcuteAttack(null);
                    }
                    else
                    {
                        this.SelectedCard = this.GetCastingLinkCard();
                        if (this.SelectedCard != null)
                        {
                            this.ExcuteAttack(this.SelectedCard.Skill_02);
                            break;
                        }
                        this.SelectedCard = this.GetCastingMainCard();
                        if (this.SelectedCard != null)
                        {
                            this.ExcuteAttack(this.SelectedCard.Skill_01);
                            break;
                        }
                        this.SelectedCard = this.GetElementalCard();
                        this.ExcuteAttack(null);
                    }
                    break;

                case BattleActor.ActorState.UpdateSkillEffect:
                    {
                        // Each active continuous effect checks its own condition against the
                        // current turn. Icons are refreshed afterwards, and UpdateState is not
                        // called here, so the actor waits in UpdateSkillEffect.
                        List<BattleSkill_Continuous> skills = this.BuffAndDebuffList;
                        for (int i = 0; i < skills.Count; i++)
                        {
                            skills[i].CheckSkillCondition(this.battleManager.Turn);
                        }
                        this.battleManager.UpdateSkillIcon(this);
                        break;
                    }

                case BattleActor.ActorState.Attacked:
                    break;

                case BattleActor.ActorState.Finish:
                    // A living actor moves to Wait first and only then increments the manager's
                    // turn count. A dead actor goes to Die instead.
                    if (this.isAlive)
                    {
                        this.UpdateState();
                        this.battleManager.AddTurnCount();
                    }
                    else
                    {
                        this.SetState(BattleActor.ActorState.Die);
                    }
                    break;

                case BattleActor.ActorState.Die:
                    break;
            }
        }

        /// <summary>
        /// Fills the base combat stats. Nothing is set when DB_Character.O is null. The Lv falls
        /// back to 1 when the character's main data is missing.
        /// </summary>
        private void SetActorStat()
        {
            DB_Character.Row o = DB_Character.O;
            if (o != null)
            {
                CharacterRefMainData characterRefMainData = DB_Character.O.GetCharacterRefMainData();
                this.Lv = (characterRefMainData != null) ? characterRefMainData.Lv : 1;
                // Social raids and ordinary battles take the holy type from deck leader 0. Only a
                // battle whose Type is "ARENA" uses arena deck 0 instead.
                if (this.battleManager is BattleManager_SocialRaid)
                {
                    this.ActorHolyID = (HolyID) RO_Deck.GetLeader(0L).GetHolyID();
                }
                else
                {
                    DB_Battle.Row battle = DB_Battle.GetBattle();
                    if ((battle != null) && (battle.Type == "ARENA"))
                    {
                        this.ActorHolyID = (HolyID) RO_Deck.GetArena(0L).GetHolyID();
                    }
                    else
                    {
                        this.ActorHolyID = (HolyID) RO_Deck.GetLeader(0L).GetHolyID();
                    }
                }
                this.ActorHouseID = (HouseID)(long)o.House.Value;
                // The player's attributes come from the balance row with BalanceID 100. A missing
                // row, or a row with no Attribute, falls back to SetDefaultAttr.
                DB_Balance.Row row2 = ((xUnityObjectTable) DB_Balance.I).Find<DB_Balance.Row>("BalanceID", 100);
                if (row2 == null)
                {
                    UnityEngine.Debug.LogError("DB_Balance.Row가 null입니다. BALANCE_ID:PLAYER");
                    this.SetDefaultAttr();
                }
                else
                {
                    DB_Balance.Row.Attributes attribute = row2.Attribute;
                    if (attribute == null)
                    {
                        this.SetDefaultAttr();
                    }
                    else
                    {
                        // Lv is capped by the balance limit; for example, Lv 80 with MaxLevelLimit
                        // 70 becomes 70.
                        this.Lv = Mathf.Min(this.Lv, attribute.MaxLevelLimit.Value);
                        this.Dp = attribute.Defence.Value;
                        this.MaxDp = attribute.MaxDEF.Value;
                        this.Cp = attribute.Critical.Value;
                        this.Cia = attribute.CriticalDamage.Value;
                        this.Res = attribute.Resistance.Value;
                        this.Dr = 0;
                        this.Eva = attribute.EVA.Value;
                        this.MaxEva = attribute.MaxEVA.Value;
                        this.Sr = attribute.SkillRate.Value;
                        // Eha and Eaa, then Hp and Atk, are computed after the base stats above
                        // because the calculator reads them from this actor. The Add* bonus fields
                        // are filled only afterwards, by the correction call.
                        this.Eha = BattleCalculator.GetEHA(this);
                        this.Eaa = BattleCalculator.GetEAA(this);
                        this.Pvr = 0f;
                        this.Hp = (xXorInt) BattleCalculator.GetBattleTotalHp(this);
                        this.Atk = (xXorInt) BattleCalculator.GetBattleTotalATK(this);
                        this.CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(attribute);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps an inventory entry as a BattleCard_User owned by this actor and appends it to the
        /// given list; a null entry is ignored.
        /// </summary>
        private void SetBattleCard(InventoryData deckCard, List<BattleCard> list)
        {
            if (deckCard != null)
            {
                BattleCard item = new BattleCard_User(this, deckCard);
                list.Add(item);
            }
        }

        /// <summary>
        /// After the base list is built, the passives of the elemental and assist cards run once,
        /// immediately, at the current turn with no target. Only skills that are
        /// BattleSkill_Passive instances run; each card can contribute two.
        /// </summary>
        protected override void SetPassiveSkillList()
        {
            base.SetPassiveSkillList();
            BattleCard elementalCard = this.GetElementalCard();
            if (((elementalCard != null) && (elementalCard.PassiveSkill != null)) && (elementalCard.PassiveSkill is BattleSkill_Passive))
            {
                elementalCard.PassiveSkill.Excute(this.battleManager.Turn, this, null);
            }
            if (((elementalCard != null) && (elementalCard.PassiveSkill2 != null)) && (elementalCard.PassiveSkill2 is BattleSkill_Passive))
            {
                elementalCard.PassiveSkill2.Excute(this.battleManager.Turn, this, null);
            }
            BattleCard assistCard = this.GetAssistCard();
            if (((assistCard != null) && (assistCard.PassiveSkill != null)) && (assistCard.PassiveSkill is BattleSkill_Passive))
            {
                assistCard.PassiveSkill.Excute(this.battleManager.Turn, this, null);
            }
            if (((assistCard != null) && (assistCard.PassiveSkill2 != null)) && (assistCard.PassiveSkill2 is BattleSkill_Passive))
            {
                assistCard.PassiveSkill2.Excute(this.battleManager.Turn, this, null);
            }
        }

        /// <summary>
        /// Fallback stats used when no balance attributes exist. The values are fixed: MaxDp
        /// 100000, Cia 1, MaxEva 0.5, and 0 for the rest. Lv is not capped on this path, and the
        /// correction call receives null.
        /// </summary>
        private void SetDefaultAttr()
        {
            this.Dp = 0;
            this.MaxDp = 0x186a0;
            this.Cp = 0f;
            this.Cia = 1f;
            this.Res = 0f;
            this.Dr = 0;
            this.Eva = 0f;
            this.MaxEva = 0.5f;
            this.Sr = 0f;
            this.Eha = BattleCalculator.GetEHA(this);
            this.Eaa = BattleCalculator.GetEAA(this);
            this.Pvr = 0f;
            this.Hp = (xXorInt) BattleCalculator.GetBattleTotalHp(this);
            this.Atk = (xXorInt) BattleCalculator.GetBattleTotalATK(this);
            this.CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(null);
        }

        /// <summary>
        /// In the tutorial MMT starts at 900. Otherwise the character's stored value is clamped to
        /// 0..MaxMMT; for example, 1500 with MaxMMT 1000 starts at 1000, and -5 starts at 0.
        /// </summary>
        protected virtual void SetMMT(bool isTutorial)
        {
            if (isTutorial)
            {
                this.CurMMT = 900;
            }
            else
            {
                this.CurMMT = Mathf.Clamp((int) DB_Character.O.Momentum.Value, 0, this.MaxMMT);
            }
        }

        protected override void ResetCountAndFlags()
        {
            base.ResetCountAndFlags();
        }

        /// <summary>
        /// Deals the actor's final damage. The test raid switch replaces it with a fixed test
        /// value. Under chaos the damage hits the player itself and no MMT is gained. Otherwise it
        /// goes to the enemy, and MMT is added from the result and the enemy's MaxHp.
        /// </summary>
        protected override void Attack()
        {
            float actorDmgNFinal = this.GetActorDmgNFinal();
            if (ProjectManager.I.Test_RaidBattle)
            {
                actorDmgNFinal = ProjectManager.I.Test_RaidDamage;
            }
            int targetHolyAttackDamage = 0;
            if (this.IsChaos)
            {
                targetHolyAttackDamage = this.AttackedByChaos(actorDmgNFinal);
            }
            else
            {
                targetHolyAttackDamage = this.battleManager.Enemy.Attacked(actorDmgNFinal, HolyID.Max);
                this.AddMMT(targetHolyAttackDamage, this.battleManager.Enemy.MaxHp);
            }
            // The result is shown on both paths, as whatever value the Attacked call returned.
            this.battleManager.ShowAttack(this, targetHolyAttackDamage);
        }

        /// <summary>
        /// Sums the bonuses from eight sources into one BuffType dictionary, then copies each total
        /// into its Add* field. In an arena battle the outpost source contributes nothing. The
        /// Attributes argument is not read in this body.
        /// </summary>
        protected virtual void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(DB_Balance.Row.Attributes playerR)
        {
            Dictionary<BuffType, float> outpostBuff = this.GetNewBuffDic();
            this.AddBuffAttr(this.GetElementalBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetArtifactBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetTitleBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetTrophyBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetOutpostBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetCharmBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetFriendElementalBuff(), ref outpostBuff);
            this.AddBuffAttr(this.GetFriendArtifactBuff(), ref outpostBuff);
            this.AddHp = outpostBuff[BuffType.ADD_HP];
            this.AddAtk = outpostBuff[BuffType.ADD_ATK];
            this.AddDp = outpostBuff[BuffType.ADD_DP];
            this.AddCp = outpostBuff[BuffType.ADD_CP];
            this.AddCia = outpostBuff[BuffType.ADD_CIA];
            this.AddEva = outpostBuff[BuffType.ADD_EVA];
            this.AddSr = outpostBuff[BuffType.ADD_SR];
            this.AddHpRate = outpostBuff[BuffType.ADD_HP_RATE];
            this.AddAtkRate = outpostBuff[BuffType.ADD_ATK_RATE];
            this.AddDpRate = outpostBuff[BuffType.ADD_DP_RATE];
            this.AddCpRate = outpostBuff[BuffType.ADD_CP_RATE];
            this.AddCiaRate = outpostBuff[BuffType.ADD_CIA_RATE];
            this.AddEvaRate = outpostBuff[BuffType.ADD_EVA_RATE];
            this.AddSrRate = outpostBuff[BuffType.ADD_SR_RATE];
        }

        /// <summary>
        /// Reads only the first artifact card. Its GeneralSkillID finds a skill-list row, whose
        /// SkillID finds the artifact skill row. An Ab value is added as is. A Per value is scaled
        /// by 0.01 into the rate key; for example, 15 becomes 0.15 ADD_ATK_RATE.
        /// </summary>
        protected Dictionary<BuffType, float> GetArtifactBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            if ((this.artifactCards != null) && (0 != this.artifactCards.Count))
            {
                CT_CardInfos.Row cardInfo = this.artifactCards[0].CardInfo;
                if (cardInfo != null)
                {
                    CT_SkillListInfos.Row row2 = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);
                    CT_ArtifactSkillInfos.Row row3 = CT_ArtifactSkillInfos.I.Find<CT_ArtifactSkillInfos.Row>("ArtifactSkillID", row2.SkillID);
                    if (row3 != null)
                    {
                        switch (row3.ArtifactSkillType)
                        {
                            // AttackIncrease and DamageDecrease both feed the attack bonus.
                            case ArtifactSkillType.AttackIncrease:
                            case ArtifactSkillType.DamageDecrease:
                                if (row3.SkillValueType == SkillValueType.Ab)
                                {
                                    this.AddBuffToDic(BuffType.ADD_ATK, row3.Value.Value, ref dictionary);
                                }
                                else if (row3.SkillValueType == SkillValueType.Per)
                                {
                                    this.AddBuffToDic(BuffType.ADD_ATK_RATE, row3.Value.Value * 0.01f, ref dictionary);
                                }
                                break;

                            case ArtifactSkillType.HPIncrease:
                                if (row3.SkillValueType == SkillValueType.Ab)
                                {
                                    this.AddBuffToDic(BuffType.ADD_HP, row3.Value.Value, ref dictionary);
                                }
                                else if (row3.SkillValueType == SkillValueType.Per)
                                {
                                    this.AddBuffToDic(BuffType.ADD_HP_RATE, row3.Value.Value * 0.01f, ref dictionary);
                                }
                                break;

                            case ArtifactSkillType.DEFIncrease:
                                if (row3.SkillValueType == SkillValueType.Ab)
                                {
                                    this.AddBuffToDic(BuffType.ADD_DP, row3.Value.Value, ref dictionary);
                                }
                                else if (row3.SkillValueType == SkillValueType.Per)
                                {
                                    this.AddBuffToDic(BuffType.ADD_DP_RATE, row3.Value.Value * 0.01f, ref dictionary);
                                }
                                break;

                            // For CP, both value types land on the flat ADD_CP key, with Per still
                            // scaled by 0.01.
                            case ArtifactSkillType.CPIncrease:
                                if (row3.SkillValueType == SkillValueType.Ab)
                                {
                                    this.AddBuffToDic(BuffType.ADD_CP, row3.Value.Value, ref dictionary);
                                }
                                else if (row3.SkillValueType == SkillValueType.Per)
                                {
                                    this.AddBuffToDic(BuffType.ADD_CP, row3.Value.Value * 0.01f, ref dictionary);
                                }
                                break;

                            // For EVA, both value types land on ADD_EVA, and Per is scaled by
                            // 0.001; for example, 50 becomes 0.05.
                            case ArtifactSkillType.EVAIncrease:
                                if (row3.SkillValueType == SkillValueType.Ab)
                                {
                                    this.AddBuffToDic(BuffType.ADD_EVA, row3.Value.Value, ref dictionary);
                                }
                                else if (row3.SkillValueType == SkillValueType.Per)
                                {
                                    this.AddBuffToDic(BuffType.ADD_EVA, row3.Value.Value * 0.001f, ref dictionary);
                                }
                                break;
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Reads only the first elemental card and turns its skill's AddSkillRate into ADD_SR at
        /// 0.01 scale; for example, 20 becomes 0.2. A missing card info or skill row leaves the
        /// dictionary at its initial values.
        /// </summary>
        protected Dictionary<BuffType, float> GetElementalBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            if ((this.elementalCards != null) && (0 != this.elementalCards.Count))
            {
                CT_CardInfos.Row cardInfo = this.elementalCards[0].CardInfo;
                if (cardInfo != null)
                {
                    CT_SkillListInfos.Row row2 = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);
                    CT_ElementalSkillInfos.Row row3 = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", row2.SkillID);
                    if (row3 != null)
                    {
                        this.AddBuffToDic(BuffType.ADD_SR, row3.AddSkillRate.Value * 0.01f, ref dictionary);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Unlike the player's own artifact, this uses Finds, so every skill-list row in the friend
        /// artifact's group adds its bonus. Each row's artifact skill is looked up by the indexer
        /// on SkillID, and the same type-to-key mapping and scales as GetArtifactBuff apply. A
        /// missing card info or an empty row list returns early.
        /// </summary>
        private Dictionary<BuffType, float> GetFriendArtifactBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            if ((this.friendArtifactCards != null) && (0 != this.friendArtifactCards.Count))
            {
                CT_CardInfos.Row cardInfo = this.friendArtifactCards[0].CardInfo;
                if (cardInfo == null)
                {
                    return dictionary;
                }
                List<CT_SkillListInfos.Row> list = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);
                if ((list == null) || (0 >= list.Count))
                {
                    return dictionary;
                }
                foreach (CT_SkillListInfos.Row row2 in list)
                {
                    CT_ArtifactSkillInfos.Row row3 = CT_ArtifactSkillInfos.I[(long) row2.SkillID];
                    switch (row3.ArtifactSkillType)
                    {
                        case ArtifactSkillType.AttackIncrease:
                        case ArtifactSkillType.DamageDecrease:
                            if (row3.SkillValueType == SkillValueType.Ab)
                            {
                                this.AddBuffToDic(BuffType.ADD_ATK, row3.Value.Value, ref dictionary);
                            }
                            else if (row3.SkillValueType == SkillValueType.Per)
                            {
                                this.AddBuffToDic(BuffType.ADD_ATK_RATE, row3.Value.Value * 0.01f, ref dictionary);
                            }
                            break;

                        case ArtifactSkillType.HPIncrease:
                            if (row3.SkillValueType == SkillValueType.Ab)
                            {
                                this.AddBuffToDic(BuffType.ADD_HP, row3.Value.Value, ref dictionary);
                            }
                            else if (row3.SkillValueType == SkillValueType.Per)
                            {
                                this.AddBuffToDic(BuffType.ADD_HP_RATE, row3.Value.Value * 0.01f, ref dictionary);
                            }
                            break;

                        case ArtifactSkillType.DEFIncrease:
                            if (row3.SkillValueType == SkillValueType.Ab)
                            {
                                this.AddBuffToDic(BuffType.ADD_DP, row3.Value.Value, ref dictionary);
                            }
                            else if (row3.SkillValueType == SkillValueType.Per)
                            {
                                this.AddBuffToDic(BuffType.ADD_DP_RATE, row3.Value.Value * 0.01f, ref dictionary);
                            }
                            break;

                        case ArtifactSkillType.CPIncrease:
                            if (row3.SkillValueType == SkillValueType.Ab)
                            {
                                this.AddBuffToDic(BuffType.ADD_CP, row3.Value.Value, ref dictionary);
                            }
                            else if (row3.SkillValueType == SkillValueType.Per)
                            {
                                this.AddBuffToDic(BuffType.ADD_CP, row3.Value.Value * 0.01f, ref dictionary);
                            }
                            break;

                        case ArtifactSkillType.EVAIncrease:
                            if (row3.SkillValueType == SkillValueType.Ab)
                            {
                                this.AddBuffToDic(BuffType.ADD_EVA, row3.Value.Value, ref dictionary);
                            }
                            else if (row3.SkillValueType == SkillValueType.Per)
                            {
                                this.AddBuffToDic(BuffType.ADD_EVA, row3.Value.Value * 0.001f, ref dictionary);
                            }
                            break;
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Same lookup and 0.01 scale as GetElementalBuff, applied to the first friend elemental
        /// card.
        /// </summary>
        private Dictionary<BuffType, float> GetFriendElementalBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            if ((this.friendElementalCards != null) && (0 != this.friendElementalCards.Count))
            {
                CT_CardInfos.Row cardInfo = this.friendElementalCards[0].CardInfo;
                if (cardInfo != null)
                {
                    CT_SkillListInfos.Row row2 = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);
                    CT_ElementalSkillInfos.Row row3 = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", row2.SkillID);
                    if (row3 != null)
                    {
                        this.AddBuffToDic(BuffType.ADD_SR, row3.AddSkillRate.Value * 0.01f, ref dictionary);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Title bonuses come from the character's stat data. The *Float fields go to the HP and
        /// ATK rate keys and to flat CP and EVA. The integer fields add flat HP, ATK and DEF.
        /// Missing stat data yields the initial dictionary.
        /// </summary>
        protected Dictionary<BuffType, float> GetTitleBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            CharacterRefStatData characterRefStatData = DB_Character.O.GetCharacterRefStatData();
            if (null == characterRefStatData)
            {
                return dictionary;
            }
            this.AddBuffToDic(BuffType.ADD_HP_RATE, (float) characterRefStatData.AddTitleHPFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_ATK_RATE, (float) characterRefStatData.AddTitleATKFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_HP, (float) characterRefStatData.AddTitleHP, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_ATK, (float) characterRefStatData.AddTitleATK, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_DP, (float) characterRefStatData.AddTitleDEF, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_CP, (float) characterRefStatData.AddTitleCPFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_EVA, (float) characterRefStatData.AddTitleEVAFloat, ref dictionary);
            return dictionary;
        }

        /// <summary>
        /// Trophy bonuses follow the same pattern as titles but add no flat HP or ATK.
        /// </summary>
        protected Dictionary<BuffType, float> GetTrophyBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            CharacterRefStatData characterRefStatData = DB_Character.O.GetCharacterRefStatData();
            if (null == characterRefStatData)
            {
                return dictionary;
            }
            this.AddBuffToDic(BuffType.ADD_HP_RATE, (float) characterRefStatData.AddTrophyHPFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_ATK_RATE, (float) characterRefStatData.AddTrophyATKFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_DP, (float) characterRefStatData.AddTrophyDEF, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_CP, (float) characterRefStatData.AddTrophyCPFloat, ref dictionary);
            this.AddBuffToDic(BuffType.ADD_EVA, (float) characterRefStatData.AddTrophyEVAFloat, ref dictionary);
            return dictionary;
        }

        /// <summary>
        /// Returns the initial dictionary in arena battles. Otherwise every row of the player's
        /// outpost-buff table is scanned, and each entry with Oper 1 is added as a rate at 0.01
        /// scale, for example 10 → 0.1. Entries with Oper 2 are added as a flat value, and entries
        /// with any other Oper are ignored.
        /// </summary>
        private Dictionary<BuffType, float> GetOutpostBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            if (this.battleManager is BattleManager_Arena)
            {
                return dictionary;
            }
            foreach (KeyValuePair<long, object> pair in (xUnityObjectTable) DB_OutpostMyBuff.I)
            {
                DB_OutpostMyBuff.Row row = pair.Value as DB_OutpostMyBuff.Row;
                if (row != null)
                {
                    List<DB_OutpostBuff.Row.Attributes.BUFFINFO> buffs = row.Attribute.Buffs;
                    for (int i = 0; i < buffs.Count; i++)
                    {
                        if (buffs[i].Oper == 1)
                        {
                            this.AddBuffToDic(this.GetOutpostBuffTypeRate((string) buffs[i].BuffID), buffs[i].Value * 0.01f, ref dictionary);
                        }
                        else if (buffs[i].Oper == 2)
                        {
                            this.AddBuffToDic(this.GetOutpostBuffTypeAdd((string) buffs[i].BuffID), (float) buffs[i].Value, ref dictionary);
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Maps a flat outpost buff ID string "1" through "6" to a flat BuffType. Any other ID
        /// gives BuffType.MAX, which is still passed on to AddBuffToDic.
        /// </summary>
        private BuffType GetOutpostBuffTypeAdd(string type)
        {
            switch (type)
            {
                case "1":
                    return BuffType.ADD_HP;

                case "2":
                    return BuffType.ADD_ATK;

                case "3":
                    return BuffType.ADD_DP;

                case "4":
                    return BuffType.ADD_CP;

                case "5":
                    return BuffType.ADD_SR;

                case "6":
                    return BuffType.ADD_EVA;
            }
            return BuffType.MAX;
        }

        /// <summary>
        /// Rate counterpart of the mapping above, with the same IDs and the same BuffType.MAX
        /// result for unknown IDs.
        /// </summary>
        private BuffType GetOutpostBuffTypeRate(string type)
        {
            switch (type)
            {
                case "1":
                    return BuffType.ADD_HP_RATE;

                case "2":
                    return BuffType.ADD_ATK_RATE;

                case "3":
                    return BuffType.ADD_DP_RATE;

                case "4":
                    return BuffType.ADD_CP_RATE;

                case "5":
                    return BuffType.ADD_SR_RATE;

                case "6":
                    return BuffType.ADD_EVA_RATE;
            }
            return BuffType.MAX;
        }

        /// <summary>
        /// Charm bonuses come from the items in slots 1 and 2 only, since the loop stops before 3.
        /// An item with no item row or no buff row adds nothing.
        /// </summary>
        private Dictionary<BuffType, float> GetCharmBuff()
        {
            Dictionary<BuffType, float> dictionary = this.GetNewBuffDic();
            Dictionary<ItemSlotNum, ItemData> slotItems = SSLUtil.GetSlotItems();
            if ((slotItems != null) && (0 != slotItems.Count))
            {
                for (int i = 1; i < 3; i++)
                {
                    if (slotItems.ContainsKey((ItemSlotNum) i))
                    {
                        CT_ItemInfos.Row row = CT_ItemInfos.I[slotItems[(ItemSlotNum) i].ItemID];
                        if (row != null)
                        {
                            CT_ItemBuffInfos.Row row2 = CT_ItemBuffInfos.I[(long) row.ItemBuffID];
                            if (row2 != null)
                            {
                                switch (row2.ItemBuffType)
                                {
                                    case ItemBuffType.BuffAddHP:
                                        // A Per value goes to the rate key at 0.01 scale, an Ab
                                        // value goes to the flat key, and any other value type
                                        // adds nothing; the other buff types below follow the same
                                        // pattern.
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_HP, row2.ItemBuffv1.Value, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_HP_RATE, row2.ItemBuffv1.Value * 0.01f, ref dictionary);
                                        break;

                                    case ItemBuffType.BuffAddATK:
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_ATK, row2.ItemBuffv1.Value, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_ATK_RATE, row2.ItemBuffv1.Value * 0.01f, ref dictionary);
                                        break;

                                    case ItemBuffType.BuffAddDEF:
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_DP, row2.ItemBuffv1.Value, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_DP_RATE, row2.ItemBuffv1.Value * 0.01f, ref dictionary);
                                        break;

                                    // For CP and SP (ADD_SR), a Per value still goes to the flat
                                    // key, scaled by 0.01.
                                    case ItemBuffType.BuffAddCP:
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_CP, row2.ItemBuffv1.Value, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_CP, row2.ItemBuffv1.Value * 0.01f, ref dictionary);
                                        break;

                                    case ItemBuffType.BuffAddEVA:
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_EVA, row2.ItemBuffv1 + 0f, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_EVA_RATE, row2.ItemBuffv1 * 0.01f, ref dictionary);
                                        break;

                                    case ItemBuffType.BuffAddSP:
                                        if (row2.ItemBuffValueType != ItemBuffValueType.Per)
                                        {
                                            if (row2.ItemBuffValueType == ItemBuffValueType.Ab)
                                            {
                                                this.AddBuffToDic(BuffType.ADD_SR, row2.ItemBuffv1.Value, ref dictionary);
                                            }
                                            break;
                                        }
                                        this.AddBuffToDic(BuffType.ADD_SR, row2.ItemBuffv1.Value * 0.01f, ref dictionary);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return dictionary;
        }
    }
}
