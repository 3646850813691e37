/*
 * Builds and runs an enemy actor for a battle against another player, using the PvP data in
 * BattleData. The constructor sorts that player's deck cards into per-slot lists, then sets level,
 * holy and house IDs, base stats from balance row 100 and bonus attributes, and starts the actor
 * in Wait. UpdateState and SetState together form a turn state machine. UpdateState chooses the
 * next state, and SetState runs that state's entry action; that action often calls UpdateState
 * straight back, so one call can pass through several phases until one of them hands off to
 * battleManager. Attacked and AttackedByChaos apply incoming hits, and the arena subclass narrows
 * which bonus sources count.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

using static Table.Enumerations;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using BuffType = SSL.Battle.BuffType;

namespace PRIRORA.Battle
{
    public class BattleActor_Enemy_User : BattleActor_Enemy
    {
        // ==========================================
        // [Property]
        // ==========================================
        public string Nickname { get; protected set; }

        // ==========================================
        // [Constructor]
        // ==========================================
        public BattleActor_Enemy_User(BattleManager manager, BattleData data) : base()
        {
            // With a null argument the constructor returns at once, so battleManager, the cards
            // and all stats stay unset and SetState(Wait) is never reached.
            if (manager == null || data == null) return;

            this.battleManager = manager;
            this.Nickname = data.PVP_NickName;

            // 배틀 카드 설정
            Dictionary<DeckSlotNum, InventoryData> deck = data.Deck_EnemyPlayer;
            // A null deck also returns early, before link cards, stats and the starting state are
            // set.
            if (deck == null) return;

            foreach (KeyValuePair<DeckSlotNum, InventoryData> elem in deck)
            {
                InventoryData deckCard = elem.Value;
                if (deckCard == null) continue;

                // 기간제 카드 중 기간 지난 경우
                Dorvaria.Japan.CT_CardInfos.Row cardInfo = deckCard.GetCardInfo();
                // A card with a time limit is left out once its ExpireTime is earlier than the
                // current time. Cards without card info, or without a time limit, are always kept.
                if (cardInfo != null && cardInfo.DurationType == DurationType.Duration && deckCard.ExpireTime < sslProcess.I.CurrTime ) continue;
                // Each slot feeds one list: the four main slots go to mainCards and the four
                // support slots to supportCards. Each artefact or elemental slot, own or friend,
                // fills its own list. A slot key not named here is ignored.
                switch (elem.Key)
                {
                    case DeckSlotNum.MainSlot1:
                    case DeckSlotNum.MainSlot2:
                    case DeckSlotNum.MainSlot3:
                    case DeckSlotNum.MainSlot4:
                        this.SetBattleCard(deckCard, this.mainCards);
                        break;
                    case DeckSlotNum.SupportSlot1:
                    case DeckSlotNum.SupportSlot2:
                    case DeckSlotNum.SupportSlot3:
                    case DeckSlotNum.SupportSlot4:
                        this.SetBattleCard(deckCard, this.supportCards);
                        break;
                    case DeckSlotNum.ArtefactSlot:
                        this.SetBattleCard(deckCard, this.artifactCards);
                        break;
                    case DeckSlotNum.ElementalSlot:
                        this.SetBattleCard(deckCard, this.elementalCards);
                        break;
                    case DeckSlotNum.FriendArtefactSlot:
                        this.SetBattleCard(deckCard, this.friendArtifactCards);
                        break;
                    case DeckSlotNum.FriendElementalSlot:
                        this.SetBattleCard(deckCard, this.friendElementalCards);
                        break;
                }
            }

            // Link cards and the momentum skill are set up only after every card list is filled,
            // so that both can read the finished deck.
            this.SetLinkCard();
            this.SetMmtSkill();

            // SetActorStat also writes the bonus fields (AddHp, AddAtk and so on), so the ForDot
            // copies below must come after it to capture the final values.
            this.SetActorStat(data);
            
            // 패시브 스킬 리스트 등록
            this.SetPassiveSkillList();

            // The current bonus values are snapshotted into the ForDot fields, which other code
            // can read even if the live bonus fields change later in the battle.
            this.AddHpForDot = this.AddHp;
            this.AddAtkForDot = this.AddAtk;
            this.AddHpRateForDot = this.AddHpRate;
            this.AddAtkRateForDot = this.AddAtkRate;

            // 현재 체력값 설정
            this.CurHp = Mathf.Min(this.MaxHp, data.PVP_TotalMonsterHP);
            // A negative HP in the data, such as -1, gives min(5000, -1) = -1, which is then
            // replaced by full MaxHp.
            if (this.CurHp < 0) this.CurHp = this.MaxHp;

            this.SetState(ActorState.Wait);
        }

        // ==========================================
        // [public Method]
        // ==========================================
        public override void UpdateState()
        {
            // The selected card and skill are cleared on every call, before any state change, so
            // no state inherits a choice made by the one before it.
            this.ClearSelectedCardAndSkill();

            // A dead actor moves to Die from any state, and from then on each later call ends
            // here.
            if (this.isAlive == false)
            {
                this.SetState(ActorState.Die);
                return;
            }

            // Each case only names the following state; SetState runs that state's work. The order
            // is Wait, Ready, Buff, Debuff, Momentum, SupportSkill, Attack, UpdateSkillEffect,
            // Finish, and back to Wait.
            switch (this.State)
            {
                case ActorState.Wait:
                    this.SetState(ActorState.Ready);
                    break;
                case ActorState.Ready:
                    this.SetState(ActorState.Buff);
                    break;
                case ActorState.Buff:
                    this.SetState(ActorState.Debuff);
                    break;
                case ActorState.Debuff:
                    this.SetState(ActorState.Momentum);
                    break;
                case ActorState.Momentum:
                    // When battleManager.Flag is set, it is cleared first and the momentum skill
                    // runs, leaving the state on Momentum; a later call with the flag cleared
                    // moves on to SupportSkill.
                    if( battleManager.Flag )
                    {
                        battleManager.Flag = false;
                        ExcuteMMT();
                    }
                    else
                    {
                        this.SetState(ActorState.SupportSkill);
                    }
                    break;
                case ActorState.SupportSkill:
                    this.SetState(ActorState.Attack);
                    break;

                case ActorState.Attack:
                    this.SetState(ActorState.UpdateSkillEffect);
                    break;

                case ActorState.UpdateSkillEffect:
                    this.SetState(ActorState.Finish);
                    break;

                case ActorState.Finish:
                    this.SetState(ActorState.Wait);
                    break;

                // Attacked is a temporary state. The actor goes back to the state held before the
                // hit, and then advances one more step from there. If the hit was fatal, no state
                // is restored, and the recursive call finds isAlive false and sets Die.
                case ActorState.Attacked:
                    if (this.isAlive) this.SetState(this.preState);
                    this.UpdateState(); // 한프레임 안에 순서대로 진행하기 위해
                    break;

                case ActorState.Die:
                    break;
            }
        }

        /// <summary>
        /// Returns int.MinValue when no HP damage was done (dead, evaded or absorbed). A reflected
        /// hit returns the reflected amount, and a normal hit returns the HP damage dealt.
        /// targetHoly left at HolyID.Max marks a plain attack; any other value marks a skill
        /// attack.
        /// </summary>
        public override int Attacked(float damage, HolyID targetHoly = HolyID.Max)
        {
            if (this.isAlive == false) return int.MinValue;

            // Evasion is rolled first, and IsAvoid stays set, so callers can tell an evaded hit
            // from an absorbed one even though both return int.MinValue.
            this.IsAvoid = this.CheckEva();
            if (this.IsAvoid == true) return int.MinValue;

            // When reflecting, and IsPass is not set, the damage is scaled by ReflectionRate and
            // dealt to the player as a negative heal, while this actor loses no HP and keeps its
            // state.
            if (this.IsPass == false && this.IsReflect == true)
            {
                damage *= this.ReflectionRate;
                // The cast binds before the minus sign: damage 12.7 becomes 12 and the player gets
                // Heal(-12).
                this.battleManager.Player.Heal((int)damage * -1);

                return (int)damage;
            }

            // 소흡 시전 : 데미지 회복
            if (this.IsPass == false && this.IsAbsorb == true)
            {
                damage *= this.AbsorbRate;
                this.Heal((int)damage);

                // 데미지 스킬명 출력
                string opt = "FFFF00";
                string msg = string.Format("[{0}]{1}[-]", opt, (int)damage);
                string sfx = string.Empty;
                BuffMsg skillMsg = new BuffMsg(msg, sfx);

                this.BuffMsgQueue.Enqueue(skillMsg);

                return int.MinValue;
            }

            // 최종 레벨 보정
            int finalDamage = 0;
            // The level factor comes from the attacking player's level and this actor's level, and
            // is passed into the base damage formula.
            float lv_a = BattleCalculator.GetLvA(this.battleManager.Player.Lv, this.Lv);

            // 베이스 데미지 계산
            int baseDamage = BattleCalculator.GetActorBaseDamage(this, damage, this.IsPass == true ? 0 : this.CurDp, lv_a);
            baseDamage = baseDamage <= 1 ? 1 : baseDamage; // 데미지가 0보다 작은 경우 1이 되도록 처리

            // 스킬 공격인경우와 아닌 경우 분기
            HolyID baseHoly = this.battleManager.Player.ActorHolyID;
            if (targetHoly == HolyID.Max)
            {
                finalDamage = BattleCalculator.GetActorDamage(this, baseDamage, baseHoly);
            }
            else
            {
                finalDamage = BattleCalculator.GetActorDamageBySkill(this, baseDamage, baseHoly, targetHoly);
            }

            // Damage is applied as a negative heal.
            int damagedHp = this.Heal(-finalDamage);
            
            // Momentum is charged from the damage taken, measured against the attacking player's
            // current HP.
            this.AddMMT(finalDamage, (int)this.battleManager.Player.CurHp);
            // Moving to Attacked records the current state as preState, so UpdateState can later
            // return to it.
            this.SetState(ActorState.Attacked);

            return finalDamage;
        }

        /// <summary>
        /// Used when the actor hits itself under chaos (see Attack). It skips evasion, reflection
        /// and absorption, and always uses defence and this actor's own holy ID.
        /// </summary>
        public override int AttackedByChaos(float damage)
        {
            if (this.isAlive == false) return int.MinValue;

            // IsAvoid is cleared so that a value left over from an earlier evasion does not mark
            // this self-hit as evaded.
            this.IsAvoid = false;

            // 최종 레벨 보정
            float lv_a = BattleCalculator.GetLvA(this.battleManager.Player.Lv, this.Lv);

            // 베이스 데미지 계산
            int baseDamage = BattleCalculator.GetActorBaseDamage(this, damage, this.CurDp, lv_a);
            baseDamage = baseDamage <= 1 ? 1 : baseDamage; // 데미지가 0보다 작은 경우 1이 되도록 처리

            // Both the attacker and the target are this actor, so its own holy ID is passed as the
            // attacking element.
            int finalDamage = BattleCalculator.GetActorDamage(this, baseDamage, this.ActorHolyID);
            int damagedHp = this.Heal(-finalDamage);

            // No momentum is added here, unlike in Attacked.
            this.SetState(ActorState.Attacked);

            return finalDamage;
        }

        // ==========================================
        // [Private, Protected Method]
        // ==========================================
        protected override void SetState(ActorState value)
        {
            // Setting the state that is already current does nothing, so entry actions never run
            // twice in a row and preState is not overwritten.
            if (this.state == value) return;

            this.preState = this.state;
            this.state = value;

            // Leaving Attacked for any state other than Die or Wait only restores the state,
            // without re-running its entry action. This keeps a hit from repeating a buff, skill
            // or attack that had already started.
            if (this.preState == ActorState.Attacked && this.state != ActorState.Die && this.state != ActorState.Wait) return;

            switch (this.state)
            {
                case ActorState.Wait:
                    break;
                // Ready resets counters, flags and used skills, then goes straight on to Buff.
                // This chain goes on through the states until one of them hands work to
                // battleManager and returns without calling UpdateState.
                case ActorState.Ready:
                    this.ResetCountAndFlags();
                    this.InitUsedSkillList();
                    this.UpdateState();
                    break;
                case ActorState.Buff:
                    // With no buffs the phase is skipped at once; otherwise the buffs run and are
                    // handed to battleManager to display, and the chain stops there.
                    if (this.listBuff.Count == 0)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        this.ExcuteBuffOrDebuff(listBuff);
                        battleManager.ShowBuffAndDebuff(this);
                    }
                    break;
                case ActorState.Debuff:
                    if (this.listDebuff.Count == 0)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        this.ExcuteBuffOrDebuff(listDebuff);
                        battleManager.ShowBuffAndDebuff(this);
                    }
                    break;
                case ActorState.Momentum:
                    // Momentum is only shown when CheckMMT passes; otherwise the phase passes on
                    // to SupportSkill.
                    if (this.CheckMMT() == true)
                    {
                        battleManager.ShowMomentum(this);
                    }
                    else
                    {
                        this.UpdateState();
                    }
                    break;
                case ActorState.SupportSkill:
                    // Silence, charm, freeze or chaos each skip support skills completely.
                    if (this.IsSilence == true || this.IsCharm == true || this.IsFrozen == true || this.IsChaos == true)
                    {
                        this.UpdateState();
                    }
                    else
                    {
                        // The critical roll is made before the card is chosen, so it is in place
                        // when the skill is executed.
                        this.IsCritical = this.CheckCritical();
                        this.SelectedCard = this.GetCastingSupportCard();

                        if (this.SelectedCard != null)
                        {
                            // 스킬 시전하고 데미지 반환 (몬스터의 경우 몸치유 또는 폭발 공격이 들어감)
                            int damage = this.ExcuteSkill(this.SelectedCard.Skill_01, this);

                            this.SelectedSkill = this.SelectedCard.Skill_01;
                            this.IsSkillAttack = true;
                            this.battleManager.ShowAttack(this, damage);
                        }
                        else
                        {
                            this.UpdateState();
                        }
                    }

                    break;
                case ActorState.Attack:
                    // Charm or freeze skip the attack phase completely. Silence or chaos still
                    // allow a basic attack without a skill, using the elemental card as the
                    // selected card.
                    if (this.IsCharm == true || this.IsFrozen == true)
                    {
                        this.UpdateState();
                    }
                    else if (this.IsSilence == true || this.IsChaos == true)
                    {
                        this.SelectedCard = this.GetElementalCard();
                        this.ExcuteAttack();
                    }
                    else
                    {
                        // Priority is: the link card's second skill first, then a main card's
                        // first skill, and if neither can be cast, a basic attack with the
                        // elemental card.
                        this.SelectedCard = this.GetCastingLinkCard();

                        if (this.SelectedCard != null) 
                        {
                            this.ExcuteAttack(this.SelectedCard.Skill_02);
                        }
                        else
                        {
                            this.SelectedCard = this.GetCastingMainCard();

                            if (this.SelectedCard != null)
                            {
                                this.ExcuteAttack(this.SelectedCard.Skill_01);
                            }
                            else
                            {
                                this.SelectedCard = this.GetElementalCard();
                                this.ExcuteAttack();
                            }
                        }
                    }
                    
                    break;

                case ActorState.UpdateSkillEffect:
                    {
                        // Every continuous buff and debuff checks its condition against the
                        // current turn, and then the icons are refreshed. This state does not call
                        // UpdateState, so the chain pauses here.
                        List<BattleSkill_Continuous> skillList = this.BuffAndDebuffList;
                        for (int i = 0; i < skillList.Count; i++)
                        {
                            skillList[i].CheckSkillCondition(this.battleManager.Turn);
                        }

                        // 스킬 아이콘 업데이트
                        this.battleManager.UpdateSkillIcon(this);
                    }
                    break;

                case ActorState.Attacked:
                    break;

                case ActorState.Finish:
                    // A living actor moves on through Finish to Wait before the turn count is
                    // increased. A dead actor stays in Finish.
                    if (this.isAlive == true)
                    {
                        this.UpdateState();
                        this.battleManager.AddTurnCount();
                    }
                    break;

                case ActorState.Die:
                    break;
            }
        }

        /// <summary>
        /// Adds nothing to the base reset.
        /// </summary>
        protected override void ResetCountAndFlags()
        {
            base.ResetCountAndFlags();
        }

        protected override void Attack()
        {
            // The outgoing damage is computed once and used by both branches.
            float damage = this.GetActorDmgNFinal();
            int damagedHp = 0;

            // Under chaos the hit lands on this actor through AttackedByChaos, and no momentum is
            // gained.
            if (this.IsChaos == true)
            {
                damagedHp = this.AttackedByChaos(damage);
            }
            else
            {
                damagedHp = this.battleManager.Player.Attacked(damage);
                // Momentum here is charged from the damage dealt to the player, measured against
                // the player's MaxHp, unlike Attacked, which uses the player's CurHp.
                this.AddMMT(damagedHp, this.battleManager.Player.MaxHp);
            }

            // The result is shown whichever target took the hit.
            this.battleManager.ShowAttack(this, damagedHp);
        }

        #region setActorStat
        /// <summary>
        /// Stats are built in a fixed order. First come level and IDs, then base values from
        /// balance row 100, then values derived from them, then bonuses.
        /// </summary>
        private void SetActorStat(BattleData data)
        {
            // 레벨
            this.Lv = data.PVP_Lv; 

            // 속성
            this.ActorHolyID = (HolyID)data.PVP_HolyID;

            // 진영
            this.ActorHouseID = (HouseID)data.PVP_HouseID;

            // 밸런스 설정
            Dorvaria.Japan.DB_Balance.Row balance = Dorvaria.Japan.DB_Balance.I.Find<Dorvaria.Japan.DB_Balance.Row>("BalanceID", 100);
            // Without the balance row, defaults are used and the level is left uncapped, because
            // the return comes before the cap.
            if (balance == null)
            {
                this.SetDefaultAttr();
                return;
            }

            Dorvaria.Japan.DB_Balance.Row.Attributes battleBalance = balance.Attribute;
            // A missing Attributes block returns with every base stat left unset, and without the
            // bonus pass.
            if (battleBalance == null) return;

            // 최대 레벨 제한
            this.Lv = Mathf.Min(this.Lv, battleBalance.MaxLevelLimit);

            // 스탯 = 기본 밸런스 + 카드 강화값 + 무작위 스탯 + 삽입석 //몬스터는 무작위 스탯과 삽입석 없음 (v1.2.4)
            this.Dp = battleBalance.Defence;
            this.MaxDp = battleBalance.MaxDEF;
            this.Cp = battleBalance.Critical;
            this.Cia = battleBalance.CriticalDamage;

            this.Res = battleBalance.Resistance;
            this.Dr = 0;

            this.Eva = battleBalance.EVA;
            this.MaxEva = battleBalance.MaxEVA;
            this.Sr = battleBalance.SkillRate;

            // EHA and EAA are computed from this actor after the base stats above are set, so they
            // must stay below those assignments.
            this.Eha = BattleCalculator.GetEHA(this);
            this.Eaa = BattleCalculator.GetEAA(this);

            this.Pvr = 0.0f;

            this.Hp = BattleCalculator.GetBattleTotalHp(this);
            this.Atk = BattleCalculator.GetBattleTotalATK(this);
            
            // This call is virtual, so the arena subclass's override runs here, even while the
            // base constructor is still running.
            CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(data);

            // 기본 능력치 기록
            this.CurHp = this.MaxHp;
        }

        // 밸런스 데이터를 취득하지 못한 경우 기본 상수치 설정
        private void SetDefaultAttr()
        {
            // Fixed fallback values: no defence, crit or evasion, a 1.0 crit multiplier, and caps
            // of 100000 defence and 0.5 evasion.
            this.Dp = 0;
            this.MaxDp = 100000;
            this.Cp = 0;
            this.Cia = 1.0f;

            this.Res = 0;
            this.Dr = 0;

            this.Eva = 0;
            this.MaxEva = 0.5f;
            this.Sr = 0;

            this.Eha = BattleCalculator.GetEHA(this);
            this.Eaa = BattleCalculator.GetEAA(this);

            this.Pvr = 0.0f;

            this.Hp = BattleCalculator.GetBattleTotalHp(this);
            this.Atk = BattleCalculator.GetBattleTotalATK(this);
            
            // Passing null leaves out the title and trophy bonuses.
            CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(null);

            // 기본 능력치 기록
            this.CurHp = this.MaxHp;
        }

        /// <summary>
        /// Each kept deck card is wrapped as a BattleCard_User owned by this actor and added to the
        /// given slot list.
        /// </summary>
        private void SetBattleCard(InventoryData deckCard, List<BattleCard> list)
        {
            if (deckCard == null) return;

            BattleCard battleCard = new BattleCard_User(this, deckCard);
            list.Add(battleCard);
        }

        /// <summary>
        /// Starts from a fresh buff dictionary, adds each bonus source into it with AddBuffAttr,
        /// and then copies the flat bonuses and rate bonuses into the Add fields. Where a buff type
        /// is listed twice in that copy, the earlier source's value is added to, not replaced.
        /// </summary>
        protected virtual void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(BattleData data)
        {
            // 타입별 칭호, 트로피, 요새 보정치
            Dictionary<BuffType, float> increaseAttrDic = GetNewBuffDic();

            AddBuffAttr(GetElementalBuff(), ref increaseAttrDic);

            AddBuffAttr(GetTitleBuff(data), ref increaseAttrDic);
            AddBuffAttr(GetTrophyBuff(data), ref increaseAttrDic);

            AddBuffAttr(GetOutpostBuff(), ref increaseAttrDic);

            AddBuffAttr(GetArtifactBuff(), ref increaseAttrDic);

            AddBuffAttr(GetFriendElementalBuff(), ref increaseAttrDic);
            AddBuffAttr(GetFriendArtifactBuff(), ref increaseAttrDic);

            this.AddHp = increaseAttrDic[BuffType.ADD_HP];
            this.AddAtk = increaseAttrDic[BuffType.ADD_ATK];
            this.AddDp = increaseAttrDic[BuffType.ADD_DP];
            this.AddCp = increaseAttrDic[BuffType.ADD_CP];
            this.AddCia = increaseAttrDic[BuffType.ADD_CIA];
            this.AddEva = increaseAttrDic[BuffType.ADD_EVA];
            this.AddSr = increaseAttrDic[BuffType.ADD_SR];

            this.AddHpRate = increaseAttrDic[BuffType.ADD_HP_RATE];
            this.AddAtkRate = increaseAttrDic[BuffType.ADD_ATK_RATE];
            this.AddDpRate = increaseAttrDic[BuffType.ADD_DP_RATE];
            this.AddCpRate = increaseAttrDic[BuffType.ADD_CP_RATE];
            this.AddCiaRate = increaseAttrDic[BuffType.ADD_CIA_RATE];
            this.AddEvaRate = increaseAttrDic[BuffType.ADD_EVA_RATE];
            this.AddSrRate = increaseAttrDic[BuffType.ADD_SR_RATE];
        }

        // 속성 효과
        protected Dictionary<BuffType, float> GetElementalBuff()
        {
            // Only the first elemental card counts. With no card or no card info, the empty
            // dictionary is returned.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (this.elementalCards == null || this.elementalCards.Count == 0) return buffDic;

            Dorvaria.Japan.CT_CardInfos.Row cardInfo = this.elementalCards[0].CardInfo;
            if (cardInfo == null) return buffDic;

            // The card's general skill group leads to a skill row, and that row's SkillID leads to
            // the elemental skill row.
            Dorvaria.Japan.CT_SkillListInfos.Row skillInfo = Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);

            Dorvaria.Japan.CT_ElementalSkillInfos.Row elementalInfo = Dorvaria.Japan.CT_ElementalSkillInfos.I.Find<Dorvaria.Japan.CT_ElementalSkillInfos.Row>("ElementalSkillID", skillInfo.SkillID);
            if (elementalInfo == null) return buffDic;

            // AddSkillRate is read as a percentage, so a value of 15 becomes 0.15 on ADD_SR.
            this.AddBuffToDic(BuffType.ADD_SR, elementalInfo.AddSkillRate.Value * 0.01f, ref buffDic);

            return buffDic;
        }

        // 아티팩트 효과
        protected Dictionary<BuffType, float> GetArtifactBuff()
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            // Only the first artifact card is read.
            if (this.artifactCards == null || this.artifactCards.Count == 0) return buffDic;

            Dorvaria.Japan.CT_CardInfos.Row cardInfo = this.artifactCards[0].CardInfo;
            if (cardInfo == null) return buffDic;

            Dorvaria.Japan.CT_SkillListInfos.Row skillInfo = Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);

            Dorvaria.Japan.CT_ArtifactSkillInfos.Row artifactInfo = Dorvaria.Japan.CT_ArtifactSkillInfos.I.Find<Dorvaria.Japan.CT_ArtifactSkillInfos.Row>("ArtifactSkillID", skillInfo.SkillID);
            if (artifactInfo == null) return buffDic;

            // Ab values are added as flat bonuses and Per values as fractions of a percent, so Per
            // 20 becomes 0.2. Attack-increase and damage-decrease artifacts both feed the attack
            // bonuses.
            switch (artifactInfo.ArtifactSkillType)
            {
                case ArtifactSkillType.AttackIncrease:
                case ArtifactSkillType.DamageDecrease:
                    {
                        if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_ATK, artifactInfo.Value.Value, ref buffDic);
                        else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_ATK_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                        break;
                    }

                case ArtifactSkillType.HPIncrease:
                    {
                        if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_HP, artifactInfo.Value.Value, ref buffDic);
                        else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_HP_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                        break;
                    }

                case ArtifactSkillType.DEFIncrease:
                    {
                        if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_DP, artifactInfo.Value.Value, ref buffDic);
                        else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_DP_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                        break;
                    }

                case ArtifactSkillType.CPIncrease:
                    {
                        if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_CP, artifactInfo.Value.Value, ref buffDic);
                        else if (artifactInfo.SkillValueType == SkillValueType.Per)  this.AddBuffToDic(BuffType.ADD_CP, artifactInfo.Value.Value * 0.01f, ref buffDic);
                        break;
                    }

                case ArtifactSkillType.EVAIncrease:
                    {
                        if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_EVA, artifactInfo.Value.Value, ref buffDic);
                        else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_EVA, artifactInfo.Value.Value * 0.001f, ref buffDic);
                        break;
                    }
            }

            return buffDic;
        }

        // 칭호 효과
        protected Dictionary<BuffType, float> GetTitleBuff( BattleData data )
        {
            // Without data, as in the balance-row fallback, the dictionary stays empty.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();
            if (data == null) return buffDic;

            // Title values are added as they are, with no percentage scaling.
            this.AddBuffToDic(BuffType.ADD_HP_RATE,   (float)data.PVP_AddTitleHPFloat, ref buffDic );
            this.AddBuffToDic(BuffType.ADD_ATK_RATE,  (float)data.PVP_AddTitleATKFloat, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_HP,        (float)data.PVP_AddTitleHP, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_ATK,       (float)data.PVP_AddTitleATK, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_DP,        (float)data.PVP_AddTitleDEF, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_CP,        (float)data.PVP_AddTitleCPFloat, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_EVA,       (float)data.PVP_AddTitleEvaFloat, ref buffDic);

            return buffDic;
        }

        // 트로피 효과
        protected Dictionary<BuffType, float> GetTrophyBuff(BattleData data)
        {
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();
            if (data == null) return buffDic;

            // Trophy values, like title values, are added without scaling.
            this.AddBuffToDic(BuffType.ADD_HP_RATE, (float)data.PVP_AddTrophyHPFloat, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_ATK_RATE, (float)data.PVP_AddTrophyATKFloat, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_DP, (float)data.PVP_AddTrophyDEF, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_CP,  (float)data.PVP_AddTrophyCPFloat, ref buffDic);
            this.AddBuffToDic(BuffType.ADD_EVA,  (float)data.PVP_AddTrophyEVAFloat, ref buffDic);

            return buffDic;
        }

        // 요새 효과
        private Dictionary<BuffType, float> GetOutpostBuff()
        {
            // The outpost bonus is collected into its own dictionary, which the caller merges like
            // the others.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            List<OutpostData> outpostList = null;
            if (outpostList == null || outpostList.Count == 0) return buffDic;

            for (int i = 0; i < outpostList.Count; i++)
            {
                OutpostData outpost = outpostList[i];
                OutpostStatus status = sslProcess.I.dataSingle.GetOutpostStatus(outpost);
                
                if (outpost.Status != OutpostStatus.End) continue;
                if (outpost.WinHouseID != (int)this.ActorHouseID) continue;
                if (outpost.BuffEndDate < sslProcess.I.CurrTime) continue;

                // 요새에 올라가있는 거점 버프는 15인 것 * 0.01로 나눠야 함
                this.AddBuffToDic(BuffType.ADD_HP_RATE, (float)(outpost.AddHPFloat * 0.01f), ref buffDic);
                this.AddBuffToDic(BuffType.ADD_ATK_RATE, (float)(outpost.AddATKFloat * 0.01f), ref buffDic);
                this.AddBuffToDic(BuffType.ADD_DP, outpost.AddDEF, ref buffDic);
                this.AddBuffToDic(BuffType.ADD_CP, (float)(outpost.AddCPFloat * 0.01f), ref buffDic);
                this.AddBuffToDic(BuffType.ADD_EVA, outpost.AddEvaFloat * 0.01f, ref buffDic);
            }

            return buffDic;
        }

        // 서포트(아티팩트) 효과
        private Dictionary<BuffType, float> GetFriendArtifactBuff()
        {
            // Unlike the own-artifact bonus, the friend artifact reads every skill row in the
            // card's skill group, and adds up the bonus of each.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (this.friendArtifactCards == null || this.friendArtifactCards.Count == 0) return buffDic;

            Dorvaria.Japan.CT_CardInfos.Row cardInfo = this.friendArtifactCards[0].CardInfo;
            if (cardInfo == null) return buffDic;
            
            List<Dorvaria.Japan.CT_SkillListInfos.Row> skillInfoList = Dorvaria.Japan.CT_SkillListInfos.I.Finds<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);
            // No matching skill rows returns the empty dictionary.
            if (skillInfoList == null || 0 >= skillInfoList.Count) return buffDic;

            foreach (Dorvaria.Japan.CT_SkillListInfos.Row skillInfo in skillInfoList)
            {
                // Each skill's artifact row is fetched by SkillID through the table indexer, not
                // through Find.
                Dorvaria.Japan.CT_ArtifactSkillInfos.Row artifactInfo = Dorvaria.Japan.CT_ArtifactSkillInfos.I[skillInfo.SkillID];

                // The same Ab and Per mapping as the own artifact is used, with resistance handled
                // as well.
                switch (artifactInfo.ArtifactSkillType)
                {
                    case ArtifactSkillType.AttackIncrease:
                    case ArtifactSkillType.DamageDecrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) AddBuffToDic(BuffType.ADD_ATK, (float)artifactInfo.Value.Value, ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_ATK_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                            break;
                        }

                    case ArtifactSkillType.HPIncrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) AddBuffToDic(BuffType.ADD_HP, (float)artifactInfo.Value.Value, ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_HP_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                            break;
                        }

                    case ArtifactSkillType.DEFIncrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_DP, (float)artifactInfo.Value.Value, ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_DP_RATE, artifactInfo.Value.Value * 0.01f, ref buffDic);
                            break;
                        }

                    case ArtifactSkillType.CPIncrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_CP, (float)artifactInfo.Value.Value, ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per)  this.AddBuffToDic(BuffType.ADD_CP, artifactInfo.Value.Value * 0.01f, ref buffDic);
                            break;
                        }

                    case ArtifactSkillType.RESIncrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_RES, artifactInfo.Value + 0.0f, ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_RES_RATE, artifactInfo.Value * 0.01f, ref buffDic);
                            break;
                        }

                    case ArtifactSkillType.EVAIncrease:
                        {
                            if (artifactInfo.SkillValueType == SkillValueType.Ab) this.AddBuffToDic(BuffType.ADD_EVA, (artifactInfo.Value + 0.0f), ref buffDic);
                            else if (artifactInfo.SkillValueType == SkillValueType.Per) this.AddBuffToDic(BuffType.ADD_EVA, artifactInfo.Value.Value * 0.001f, ref buffDic);
                            break;
                        }
                }
            }

            return buffDic;
        }

        // 서포트(속성) 효과
        private Dictionary<BuffType, float> GetFriendElementalBuff()
        {
            // Mirrors GetElementalBuff, but reads the friend elemental slot; only its first card
            // counts.
            Dictionary<BuffType, float> buffDic = GetNewBuffDic();

            if (this.friendElementalCards == null || this.friendElementalCards.Count == 0) return buffDic;

            Dorvaria.Japan.CT_CardInfos.Row cardInfo = this.friendElementalCards[0].CardInfo;
            if (cardInfo == null) return buffDic;

            Dorvaria.Japan.CT_SkillListInfos.Row skillInfo = Dorvaria.Japan.CT_SkillListInfos.I.Find<Dorvaria.Japan.CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID);

            Dorvaria.Japan.CT_ElementalSkillInfos.Row elementalInfo = Dorvaria.Japan.CT_ElementalSkillInfos.I.Find<Dorvaria.Japan.CT_ElementalSkillInfos.Row>("ElementalSkillID", skillInfo.SkillID);
            if (elementalInfo == null) return buffDic;

            // A friend elemental AddSkillRate of 10 adds 0.1 to ADD_SR.
            this.AddBuffToDic(BuffType.ADD_SR, elementalInfo.AddSkillRate.Value * 0.01f, ref buffDic);

            return buffDic;
        }
        #endregion setActorStat
    }

    #region Arena
    /// <summary>
    /// Arena opponent: built exactly like the base user enemy, but with a narrower set of bonus
    /// sources.
    /// </summary>
    public class BattleActor_Enemy_User_Arena : BattleActor_Enemy_User
    {

        // ==========================================
        // [Property]
        // ==========================================
        public new string Nickname { get; protected set; }

        // ==========================================
        // [Constructor]
        // ==========================================
        public BattleActor_Enemy_User_Arena(BattleManager manager, BattleData data) : base(manager, data)
        {
        }
        /// <summary>
        /// Called from the base SetActorStat during construction. Only elemental, artifact, title
        /// and trophy bonuses count; outpost and friend-slot bonuses are left out, even though
        /// friend cards are still loaded into their lists.
        /// </summary>
        protected override void CorrectAttrByArtifactAndFriendAndTrophyAndTitleAndCharm(BattleData data)
        {
            // 타입별 칭호, 트로피 보정치
            Dictionary<BuffType, float> increaseAttrDic = GetNewBuffDic();

            AddBuffAttr(GetElementalBuff(), ref increaseAttrDic);
            
            AddBuffAttr(GetArtifactBuff(), ref increaseAttrDic);

            AddBuffAttr(GetTitleBuff(data), ref increaseAttrDic);
            AddBuffAttr(GetTrophyBuff(data), ref increaseAttrDic);

            this.AddHp = increaseAttrDic[BuffType.ADD_HP];
            this.AddAtk = increaseAttrDic[BuffType.ADD_ATK];
            this.AddDp = increaseAttrDic[BuffType.ADD_DP];
            this.AddCp = increaseAttrDic[BuffType.ADD_CP];
            this.AddCia = increaseAttrDic[BuffType.ADD_CIA];
            this.AddEva = increaseAttrDic[BuffType.ADD_EVA];
            this.AddSr = increaseAttrDic[BuffType.ADD_SR];

            this.AddHpRate = increaseAttrDic[BuffType.ADD_HP_RATE];
            this.AddAtkRate = increaseAttrDic[BuffType.ADD_ATK_RATE];
            this.AddDpRate = increaseAttrDic[BuffType.ADD_DP_RATE];
            this.AddCpRate = increaseAttrDic[BuffType.ADD_CP_RATE];
            this.AddCiaRate = increaseAttrDic[BuffType.ADD_CIA_RATE];
            this.AddEvaRate = increaseAttrDic[BuffType.ADD_EVA_RATE];
            this.AddSrRate = increaseAttrDic[BuffType.ADD_SR_RATE];
        }
    }
    #endregion Arena
}
