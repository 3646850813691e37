/*
 * Drives a raid player actor through a fixed per-turn state cycle, and decides once at
 * construction whether its deck qualifies for the season strike and skill guard bonuses.
 * UpdateState picks the next state and SetState runs that state's action. Actions with nothing to
 * show call UpdateState again, so several states can pass in one call, while actions that hand
 * something to the battle manager for display stop the chain until UpdateState is next called.
 * Retry reverts effects and restores full HP to restart the cycle from Wait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

namespace SSL.Battle
{
    ///<summary>
    ///プレイヤーのバトルアクタークラス
    ///</summary>
    public class BattleActor_Player_Raid : BattleActor_Player
    {
        /// <summary>
        /// Null when the manager given to the constructor is not a BattleManager_SocialRaid, since
        /// the cast uses as; the SeasonStrike and RaidHolyAttack steps dereference it, so this
        /// actor must be built with a raid manager.
        /// </summary>
        private BattleManager_SocialRaid raidManager;

        /// <summary>
        /// Filled only by CheckCondSkillGuard with the IDs of qualifying season cards; an ID
        /// appearing twice in the deck is added twice, and early exits leave it empty.
        /// </summary>
        private List<int> skillGuardCards = new List<int>();

        ///<summary>
        ///コンストラクタ
        ///</summary>
        public BattleActor_Player_Raid(BattleManager manager, Dictionary<DeckSlotNum, InventoryData> deck) : base(manager, deck, null)
        {
            raidManager = manager as BattleManager_SocialRaid;
            // Both checks read mainCards and supportCards, so those must be non-null here; the
            // results stay fixed for the actor's life, since Retry does not recompute them.
            SeasonStrikeCondition = CheckCondSeasonStrike();
            SkillGuardCondition = CheckCondSkillGuard();
        }

        public bool SeasonStrikeCondition { get; protected set; }

        public bool SkillGuardCondition { get; protected set; }

        /// <summary>
        /// Set only when CheckCondSeasonStrike reaches its counting loop; otherwise it keeps the
        /// default 0.
        /// </summary>
        public int SeasonCardCount{ get; protected set; }

        /// <summary>
        /// ステート更新
        /// </summary>
        public override void UpdateState()
        {
            //選択されたカードを初期化
            ClearSelectedCardAndSkill();
            // A dead actor goes to Die and still adds a turn; because SetState ignores a repeated
            // Die, each later call while dead only adds another turn.
            if (!isAlive)
            {
                SetState(ActorState.Die);
                battleManager.AddTurnCount();
                return;
            }
            switch (State)
            {
                case ActorState.Wait:
                    SetState(ActorState.Ready);
                    break;
                case ActorState.Ready:
                    isRetry = false;
                    SetState(ActorState.Buff);
                    break;
                case ActorState.Buff:
                    SetState(ActorState.Debuff);
                    break;
                case ActorState.Debuff:
                    SetState(ActorState.Momentum);
                    break;
                case ActorState.Momentum:
                    //トルネードの攻撃後のモーメント判定
                    if(battleManager.Flag){
                        battleManager.Flag = false;
                        ExcuteMMT();
                        break;
                    }
                    SetState(ActorState.SupportSkill);
                    break;
                case ActorState.SupportSkill:
                    SetState(ActorState.Attack);
                    break;
                case ActorState.Attack:
                    SetState(ActorState.UpdateSkillEffect);
                    break;
                case ActorState.UpdateSkillEffect:
                    SetState(ActorState.SeasonStrike);
                    break;
                case ActorState.SeasonStrike:
                    SetState(ActorState.RaidHolyAttack);
                    break;
                case ActorState.RaidHolyAttack:
                    SetState(ActorState.Finish);
                    break;
                case ActorState.Finish:
                    SetState(ActorState.Wait);
                    break;
                // Goes back to the state active before the interruption; SetState skips that
                // state's action because the previous state is Attacked, and the recursive
                // UpdateState then advances normally. Example: interrupted during Attack, it
                // restores Attack without attacking again and moves on to UpdateSkillEffect.
                case ActorState.Attacked://スキル22(活路)用
                    SetState(preState);
                    UpdateState();
                    break;
                case ActorState.Die:
                    break;
            }
        }

        /// <summary>
        /// やり直し
        /// </summary>
        public void Retry()
        {
            // Integer division halves the turn before the modulo, e.g. Turn 7 gives 3, then 3 %
            // USED_SKILL_LIST_CLEAR_TURN.
            UsedSkillListClearComparer = battleManager.Turn / 2 % USED_SKILL_LIST_CLEAR_TURN;

            // Effects already marked deleted are skipped; emptying listBuff and listDebuff
            // afterwards leaves the Buff and Debuff steps nothing to apply.
            foreach (var skillBuff in BuffList)
            {
                if (!skillBuff.IsDelete)skillBuff.Revert();
            }
            foreach (var skillDebuff in DebuffList)
            {
                if (!skillDebuff.IsDelete)skillDebuff.Revert();
            }
            listBuff.Clear();
            listDebuff.Clear();
            CurHp = MaxHp;
            ResetCountAndFlags();
            SetState(ActorState.Wait);
            // Stays true until UpdateState leaves Ready, which resets it to false.
            isRetry = true;
        }

        /// <summary>
        /// Returns the actor's own list, not a copy, so changes made by callers show up here.
        /// </summary>
        public List<int> GetSkillGuardCardList()
        {
            return skillGuardCards;
        }

        /// <summary>
        /// State設定
        /// </summary>
        /// <param name="value">設定値</param>
        protected override void SetState(ActorState value)
        {
            //stateが同値の場合は処理しない
            if (state == value)
                return;

            // Setting the same state again is ignored, so preState keeps the earlier one;
            // recording preState here lets the Attacked branch of UpdateState return to it.
            preState = state;
            // Right after an Attacked interruption, only Die and Wait run their actions; any other
            // restored state is set without repeating its action.
            state = value;

            //リトライの時に無行動ターンを挟んだ場合は実行しない
            if (preState == ActorState.Attacked && state != ActorState.Die && state != ActorState.Wait)
                return;

            //状態毎の処理
            switch (state)
            {
                case ActorState.Wait:
                    break;
                // Ready shows nothing: it resets per-turn counters, clears the used-skill list and
                // advances to Buff within the same call.
                case ActorState.Ready://フラグ、カウント系初期化、使用済みスキルリスト初期化
                    ResetCountAndFlags();
                    InitUsedSkillList();
                    UpdateState();
                    break;
                case ActorState.Buff://バフスキルの効果を表示
                    // An empty buff list passes straight on to Debuff; otherwise the buffs are
                    // applied and shown, and the cycle waits here until UpdateState is called
                    // again.
                    if (listBuff.Count == 0)
                    {
                        UpdateState();
                    }
                    else
                    {
                        ExcuteBuffOrDebuff(listBuff);
                        battleManager.ShowBuffAndDebuff(this);
                    }
                    break;
                case ActorState.Debuff://デバフスキルの効果を表示
                    // Same rule as Buff: empty passes on to Momentum, otherwise apply, show and
                    // wait.
                    if (listDebuff.Count == 0)
                    {
                        UpdateState();
                    }
                    else
                    {
                        ExcuteBuffOrDebuff(listDebuff);
                        battleManager.ShowBuffAndDebuff(this);
                    }
                    break;
                case ActorState.Momentum:
                    // Momentum is shown only when CheckMMT succeeds; otherwise the step passes on
                    // to SupportSkill.
                    if (CheckMMT())
                    {
                        battleManager.ShowMomentum(this);
                    }
                    else
                    {
                        UpdateState();
                    }
                    break;
                case ActorState.SupportSkill:
                    //サポートアタックをスキップ
                    if (IsSilence || IsCharm || IsFrozen || IsChaos)
                    {
                        UpdateState();
                    }
                    //サポートアタック
                    else
                    {
                        IsCritical = CheckCritical();
                        SelectedCard = GetCastingSupportCard();
                        // A null card means no support skill triggered, so the step passes on to
                        // Attack.
                        if (SelectedCard != null)
                        {
                            var damage = ExcuteSkill(SelectedCard.Skill_01, this);
                            SelectedSkill = SelectedCard.Skill_01;
                            IsSkillAttack = true;
                            battleManager.ShowAttack(this, damage);
                        }
                        else
                        {
                            //サポートの発動がなければスルー
                            UpdateState();
                        }
                    }
                    break;
                case ActorState.Attack://通常攻撃orスキル発動orギルマスの効果表示
                    //All Confuse or Freeze
                    if (IsCharm || IsFrozen)
                    {
                        // Charm or freeze skips the attack entirely.
                        UpdateState();
                    }
                    //Silence or Chaos
                    else if (IsSilence || IsChaos)
                    {
                        // Silence or chaos blocks skills but still allows a plain attack with the
                        // elemental card.
                        SelectedCard = GetElementalCard();
                        ExcuteAttack();
                    }
                    else
                    {
                        //リンクが発動しても効果音代えないので新メソッドにしない
                        SelectedCard = GetCastingLinkCard();
                        if (SelectedCard != null)
                        {
                            ExcuteAttack(SelectedCard.Skill_02);
                            break;
                        }
                        //Lv差で確定発動
                        SelectedCard = GetCastingMainCard();
                        if (SelectedCard != null)
                        {
                            ExcuteAttack(SelectedCard.Skill_01);
                            break;
                        }
                        //属性で攻撃
                        SelectedCard = GetElementalCard();
                        ExcuteAttack();
                    }
                    break;
                case ActorState.UpdateSkillEffect://継続型スキルの残りターンを更新する
                    // The property is read once into a local; each effect checks its remaining
                    // turns against the current turn. This step does not call UpdateState, so it
                    // waits for the next call.
                    var buffAndDebuffList = BuffAndDebuffList;
                    for (var i = 0; i < buffAndDebuffList.Count; i++)
                    {
                        buffAndDebuffList[i].CheckSkillCondition(battleManager.Turn);
                    }

                    battleManager.UpdateSkillIcon(this);
                    break;
                case ActorState.SeasonStrike://レイドシーズンストラグ
                {
                    //仕様：主軸カードを貼っていれば適用、サポート＋サポートでは適用されない
                    bool isOwnCard = false;
                        //判定：レイドイベントで主軸カードとサポートカードを使用する場合に適用
                    if (RaidStaticData.CurRaidData != null && RaidStaticData.CurRaidData.Attribute != null
                        && RaidStaticData.CurRaidData.Attribute.MixCard == 1)
                    {
                        // Counts as allowed only when the current raid data and its attribute both
                        // exist and MixCard equals 1.
                        isOwnCard = true;
                    }

                    // All three must hold: the raid manager reports a season strike, mixed cards
                    // are allowed, and the deck met the premium-card rule at construction;
                    // otherwise the step passes to RaidHolyAttack.
                    if (raidManager.IsSeasonStrike() && isOwnCard && SeasonStrikeCondition)
                    {
                        int damage = BattleCalculator.GetDmgOfRaidSeasonStrike(this);
                        // Damage is applied as a negative heal on the raid enemy, then shown as a
                        // support-skill attack, which ends this call.
                        var result = raidManager.Enemy.Heal(-damage);
                        raidManager.ShowSupportAttack(SupportAttackInfo.supportAttackType.SUPPORT_SKILL, damage);
                    }
                    else
                    {
                        UpdateState();
                    }
                }
                    break;
                case ActorState.RaidHolyAttack:
                    if (raidManager.IsHolyAttack())
                    {
                        // Holy attack damage is computed from the raid manager rather than this
                        // actor and applied the same way; without a holy attack the step passes to
                        // Finish.
                        int damage = BattleCalculator.GetDmgOfRaidHolyAttack(raidManager);
                        var result = raidManager.Enemy.Heal(-damage);

                        raidManager.ShowSupportAttack(SupportAttackInfo.supportAttackType.HOLY_ATTACK, damage);
                    }
                    else
                    {
                        UpdateState();
                    }
                    break;
                case ActorState.Attacked://スキル22(活路)用、ギルマス戦ではスキルなし
                    break;
                case ActorState.Finish:
                    // A living actor returns to Wait first and only then adds the turn; a dead one
                    // moves to Die, with no turn added in this branch.
                    if (isAlive)
                    {
                        UpdateState();
                        battleManager.AddTurnCount();
                    }
                    else
                    {
                        SetState(ActorState.Die);
                    }
                    break;
                case ActorState.Die:
                    break;
            }
        }

        /// <summary>
        /// やり直し初期化
        /// </summary>
        protected override void ResetCountAndFlags()
        {
            base.ResetCountAndFlags();
        }

        /// <summary>
        /// モーメント設定
        /// </summary>
        protected override void SetMMT(bool isTutorial)
        {
            // Raid momentum always starts at zero; isTutorial is not read.
            CurMMT = 0;
        }
        /// <summary>
        /// シーズンストライク条件チェック
        /// </summary>

        #region チェック系
        private bool CheckCondSeasonStrike()
        {
            // Any missing piece (no active season event, no season card set, or an empty ID list)
            // returns false before SeasonCardCount is set.
            var eventData = DB_Season.I.GetActiveEvent<DB_Season.Row>();
            if (eventData == null || eventData.Attribute == null)
                return false;

            var seasonCards = DB_CardMultiple.GetSeasonCards("season");
            if (seasonCards == null || seasonCards.Attribute == null)
                return false;

            var IDlist = RO_Deck.GetMixCardList(seasonCards.Attribute.Cards);
            if (IDlist == null || IDlist.Count == 0)
                return false;

            // Main and support cards are counted together, so an ID present in both counts twice;
            // cards without info or with an ID below 1 are skipped.
            var allCards = new List<BattleCard>();
            allCards.AddRange(mainCards);
            allCards.AddRange(supportCards);
            int normalCount = 0;
            int premiumCount = 0;
            for(int i = 0; i < allCards.Count; i++)
            {
                if (allCards[i].CardInfo == null || allCards[i].CardInfo.CardID < 1)
                    continue;

                if (IDlist.Contains((int)allCards[i].CardInfo.CardID))
                {
                    var cardData = DB_CardMultiple.GetSeasonCard((int)allCards[i].CardInfo.CardID);
                    if (cardData.IsPremium)
                        premiumCount++;
                    else
                        normalCount++;
                }

            }
            // Only a premium card makes the condition true. Example: 2 normal and 1 premium season
            // cards give SeasonCardCount 3 and true; 3 normal and no premium give 3 and false.
            SeasonCardCount = normalCount+premiumCount;
            return premiumCount > 0;
        }

        private bool CheckCondSkillGuard()
        {
            // Needs current raid info as well as the same season data as CheckCondSeasonStrike;
            // any missing piece returns false with skillGuardCards left empty.
            if (RaidStaticData.CurRaidInfoData == null
                || RaidStaticData.CurRaidInfoData.Attribute == null)
                return false;

            var eventData = DB_Season.I.GetActiveEvent<DB_Season.Row>();
            if (eventData == null || eventData.Attribute == null)
                return false;

            var seasonCards = DB_CardMultiple.GetSeasonCards("season");
            if (seasonCards == null || seasonCards.Attribute == null)
                return false;

            var IDlist = RO_Deck.GetMixCardList(seasonCards.Attribute.Cards);
            if (IDlist == null || IDlist.Count == 0)
                return false;
            
            var allCards = new List<BattleCard>();
            allCards.AddRange(mainCards);
            allCards.AddRange(supportCards);
            int normalCount = 0;
            int premiumCount = 0;
            for (int i = 0; i < allCards.Count; i++)
            {
                if (allCards[i].CardInfo == null || allCards[i].CardInfo.CardID < 1)
                    continue;

                // The raid's ExceptCaid card is left out of both the count and skillGuardCards,
                // even when it is a season card.
                if (RaidStaticData.CurRaidInfoData.Attribute.Skill.ExceptCaid != allCards[i].CardInfo.CardID
                    && IDlist.Contains((int)allCards[i].CardInfo.CardID))
                {
                    skillGuardCards.Add((int)allCards[i].CardInfo.CardID);
                    var cardData = DB_CardMultiple.GetSeasonCard((int)allCards[i].CardInfo.CardID);
                    if (cardData.IsPremium)
                        premiumCount++;
                    else
                        normalCount++;
                }

            }
            // Both the total and at least one premium card are required. Example: GuardCount 3
            // with 2 normal and 1 premium gives 3 >= 3 and true; 4 normal gives false because none
            // is premium.
            return (normalCount + premiumCount) >= RaidStaticData.CurRaidInfoData.Attribute.Skill.GuardCount
                && premiumCount > 0;
        }
        #endregion
    }
}
