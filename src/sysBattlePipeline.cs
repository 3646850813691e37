/*
 * Builds both sides of a battle and then resolves it turn by turn, keeping all per-side state in a
 * sysBattleInfo component that Awake adds to the same GameObject. MakePlayer fills its Player side
 * from the local character, the leader deck and an optional assist mercenary. MakeEnemy fills the
 * Enemy side from BattleData, using either an enemy user deck or a monster deck. Each turn,
 * BattleTurn_Make flips runStat_Turn to pick the acting side, and BattleTurn_Generate draws
 * actions from that side's skill pools into Historys. For each history entry,
 * BattleTurn_CalculateAction applies the skill's buff, runs the owner's buffs and then computes
 * damage and momentum; BattleTurn_CalculateDot then ticks buff durations and sets isGameOver. The
 * skill pools, their backups, the recharge flag and the applyBuff lists carry over between turns,
 * so each step relies on what the earlier ones left behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SSL;
using Table;
using static Table.Enumerations;
using Mosframe;
using Dorvaria.Japan;


/// <summary>
/// SSL의 모든 전투에 입장하기 전에 준비사항을 진행하는 파이프라인. 전투 관련 데이터를 총괄하고, 
/// 전투 데이터가 로딩 되는 시점까지 진행한다. 데이터는 battleUser에서 저장하며, 전투에 필요한 유저의 정보(로컬 인벤토리를 복사한 것)를 시작한다. 
/// </summary>
public class sysBattlePipeline : MonoBehaviour
{
    /// <summary>
    /// 전투가 종료되었다는 신호를 보내는 명령문
    /// </summary>
    public bool                 runStat_BattleFinish;

    public bool                 runStat_BattleFast;

    /// <summary>
    /// Side whose turn is in progress. None means no turn has been made yet, and each
    /// BattleTurn_Make call moves it from None to a first side and then alternates Player and
    /// Enemy.
    /// </summary>
    public eBattleFormationT    runStat_Turn;

    /// <summary>
    /// Assigned only by Init; nothing here reads it.
    /// </summary>
    public sslLayoutUnit        scriptBattle;


    /// <summary>
    /// Created in Awake, so Users, Player and Enemy must not be read before Awake has run; Player
    /// and Enemy dereference it directly.
    /// </summary>
    private sysBattleInfo       battleUser;


    public sysBattleInfo        Users
    {
        get { return battleUser; }
    }
    public sysBattlePlayer      Player
    {
        get { return battleUser.Player; }
    }
    public sysBattlePlayer      Enemy
    {
        get { return battleUser.Enemy; }
    }


    public void Init(sslLayoutUnit parent)
    {
        scriptBattle                = parent;
    }

    /// <summary>
    /// AddComponent attaches a new sysBattleInfo each time this runs, and battleUser keeps only the
    /// newest one.
    /// </summary>
    public void Awake()
    {
        battleUser                  = gameObject.AddComponent<sysBattleInfo>();
    }
    
    /// <summary>
    /// Releases the Player side first and then the Enemy side; each yield waits for the inner
    /// coroutine to finish before the next one starts.
    /// </summary>
    public IEnumerator Clear()
    {
        // 데이터 해제
        yield return StartCoroutine(Player.DataRelease());
        yield return StartCoroutine(Enemy.DataRelease());
    }

    /// <summary>
    /// Loads the Player side to completion before the Enemy side starts, the same order that Clear
    /// uses.
    /// </summary>
    public IEnumerator DataLoading()
    {
        yield return StartCoroutine(battleUser.Player.DataLoading());
        yield return StartCoroutine(battleUser.Enemy.DataLoading());
    }

    /// <summary>
    /// Rebuilds the Player side from scratch: it releases the old data, tags the side as a user in
    /// Player formation, builds the figure and then creates one party per usable deck slot. It does
    /// nothing when DB_Character.O is null, so the side keeps whatever it held before.
    /// </summary>
    public IEnumerator MakePlayer()
    {
        // 유저정보가 없으면 리턴
        if (DB_Character.O == null)
            yield break;

        // 유저 정보 선언
        sysBattlePlayer     user            = battleUser.Player;
        
        // 유저의 데이터를 해제
        yield return StartCoroutine(user.DataRelease());

        // 파디션이 주어짐
        user.formationT = eBattleFormationT.Player;

        // 플레이어 타입이 주어짐
        user.playerT = eBattlePlayerT.User;

        // 피규어 캐릭터 설정 (장착 용병 포함)
        user.figure.MakePlayer();

        // Dictionary.Add below throws if AssistSlot is already a key here, so the leader deck's
        // inventory map is expected not to contain that slot.
        Dictionary<DeckSlotNum, InventoryData>      Decks   = RO_Deck.GetLeader().GetInventorys();

        // The assist card is added only when both a current mercenary and its friend data exist;
        // its ID, level and rank come from the friend's leader card.
        if (RO_Mercenary.currMercenary != null)
        {
            FriendCommonData AssistInfoData = RO_Mercenary.currMercenary.GetFriendCommonData();

            if (AssistInfoData != null)
                Decks.Add(DeckSlotNum.AssistSlot, new InventoryData(AssistInfoData.FriendLeaderCardID,
                                                                    AssistInfoData.FriendLeaderCardLv,
                                                                    AssistInfoData.FriendLeaderCardRank,
                                                                    true));
        }

        // Null slot values are skipped, and any item type other than the four card types creates
        // no party. A slot that already has a party keeps it and is not overwritten.
        foreach (KeyValuePair<DeckSlotNum, InventoryData> Inven in Decks)
        {
            if (Inven.Value == null)         continue;

            // 4. 인벤토리에서 덱으로 파체를 구성한다
            ItemType cardType = Inven.Value.GetItemType;
            switch (cardType)
            {
                case ItemType.Main:
                case ItemType.Support:
                case ItemType.Elemental:
                case ItemType.Artifact:
                    if (user.partys.ContainsKey(Inven.Key) == false)
                    {
                        sysBattleParty Party = new sysBattleParty();

                        Party._userType = eBattlePlayerT.User;
                        Party._cardInfo = CT_CardInfos.I[Inven.Value.CardID];
                        Party._cardStatInfo = CT_CardStatInfos.I.GetData(Inven.Value.CardID, Inven.Value.Lv);
                        Party._RankInfo = CT_CardRankInfos.I[Inven.Value.Rank];

						// The season row is looked up only when DB_CardMultiple reports a season
						// card for this ID; otherwise _SeasonInfo is set to null.
						CT_SeasonCardInfos.Row seasonCardInfoR = null;
						if (DB_CardMultiple.GetSeasonCard(Inven.Value.CardID) != null)
							seasonCardInfoR = CT_SeasonCardInfos.I[Inven.Value.CardID];

						Party._SeasonInfo = seasonCardInfoR;
						
                        Party.data = Inven.Value;

                        user.partys[Inven.Key] = Party;
                    }
                    break;
            }
        }

        // Runs only after every party is in place, so anything it derives sees the full deck,
        // including the assist slot.
        user.GenerateBattleInfo();

        // During a playing tutorial the starting momentum is fixed at 900. Otherwise it is the
        // character's Momentum value truncated to int.
        if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying)
            user.figure.statPlay.MMT                = 900;
        else
            user.figure.statPlay.MMT                = (int)DB_Character.O.Momentum.Value;
    }

    /// <summary>
    /// Rebuilds the Enemy side from battle data and returns without changes when battledata is
    /// null. An enemy player deck with at least one entry makes this a user side built from
    /// inventory cards, and an empty one makes it a monster side built from Deck_EnemyMonster.
    /// </summary>
    public IEnumerator MakeEnemy(BattleData battledata)
    {
        // 유저정보가 없으면 리턴
        if (battledata == null)
            yield break;

        // 유저 정보 선언
        sysBattlePlayer     enemy            = battleUser.Enemy;

        // 유저의 데이터를 해제
        yield return StartCoroutine(enemy.DataRelease());

        // 파디션이 주어짐
        enemy.formationT = eBattleFormationT.Enemy;

        // 플레이어 타입이 주어짐
        enemy.playerT = battledata.Deck_EnemyPlayer.Count <= 0 ? eBattlePlayerT.Monster : eBattlePlayerT.User;

        // 피규어 캐릭터 설정 (장착 용병 포함)
        enemy.figure.MakeEnemy(battledata);

        switch (enemy.playerT)
        {
            case eBattlePlayerT.User:
                // The None slot is skipped. Card parties are built the same way as in MakePlayer,
                // but the value is cast with 'as', so a null or non-InventoryData value adds no
                // party.
                foreach (KeyValuePair<DeckSlotNum, InventoryData> Inventory in battledata.Deck_EnemyPlayer)
                {
                    if (Inventory.Key == DeckSlotNum.None)         continue;

                    ItemType cardType = Inventory.Value.GetItemType;
                    switch (cardType)
                    {
                        case ItemType.Main:
                        case ItemType.Support:
                        case ItemType.Elemental:
                        case ItemType.Artifact:
                            if (enemy.partys.ContainsKey(Inventory.Key) == false)
                            {
                                InventoryData Inven = Inventory.Value as InventoryData;

                                if (Inven != null)
                                {
                                    sysBattleParty Party = new sysBattleParty();

                                    Party._userType = eBattlePlayerT.User;
                                    Party._cardInfo = CT_CardInfos.I[Inven.CardID];
                                    Party._cardStatInfo = CT_CardStatInfos.I.GetData(Inven.CardID, Inven.Lv);
                                    Party._RankInfo = CT_CardRankInfos.I[Inven.Rank];

									CT_SeasonCardInfos.Row seasonCardInfoR = null;
									if (DB_CardMultiple.GetSeasonCard(Inven.CardID) != null)
										seasonCardInfoR = CT_SeasonCardInfos.I[Inven.CardID];

									Party._SeasonInfo = seasonCardInfoR;
									
                                    Party.data = Inven;

                                    enemy.partys[Inventory.Key] = Party;
                                }
                            }
                            break;
                    }
                }
                break;

            // A monster party gets its stats from the enemy tables by monster ID and level. Its
            // card info and season row come from the CardID stored on the monster's enemy row.
            case eBattlePlayerT.Monster:
                foreach (KeyValuePair<DeckSlotNum, MonsterData> Monster in battledata.Deck_EnemyMonster)
                {
                    if (Monster.Key == DeckSlotNum.None)         continue;

                    if (enemy.partys.ContainsKey(Monster.Key) == false)
                    {
                        MonsterData MonsterData = Monster.Value as MonsterData;

                        if (MonsterData != null)
                        {
                            sysBattleParty Party = new sysBattleParty();

                            Party._monsterInfo = CT_EnemyInfos.I[MonsterData.ID];
                            Party._monsterStatInfo = CT_EnemyStatInfos.I.GetData(MonsterData.ID, MonsterData.Level);
                            Party._userType = eBattlePlayerT.Monster;
                            Party._cardInfo = CT_CardInfos.I[Party._monsterInfo.CardID];

							CT_SeasonCardInfos.Row seasonCardInfoR = null;
							if (DB_CardMultiple.GetSeasonCard((int)Party._monsterInfo.CardID) != null)
								seasonCardInfoR = CT_SeasonCardInfos.I[Party._monsterInfo.CardID];

							Party._SeasonInfo = seasonCardInfoR;
							
                            Party.data = MonsterData;

                            enemy.partys[Monster.Key] = Party;
                        }
                    }
                }
                break;
        }

        enemy.GenerateBattleInfo();

        // A nonzero PVP_TotalMonsterHP replaces the HP produced by GenerateBattleInfo. Zero keeps
        // the generated value.
        if (battledata.PVP_TotalMonsterHP != 0)                 enemy.figure.statPlay.HP     = battledata.PVP_TotalMonsterHP;

        // The enemy always starts with zero momentum, while the player's start is set in
        // MakePlayer.
        enemy.figure.statPlay.MMT               = 0;
    }
    #region BATTLE_ACTION

    /// <summary>
    /// Turns the side's pending bossFirstSkill into a BattleHistory and returns null when there is
    /// no pending skill or its skill row is missing. When the skill's UseType is neither Main nor
    /// Support, turnT keeps its default value.
    /// </summary>
    protected BattleHistory GetFirstSkillAction(sysBattlePlayer user)
    {
        if (user == null || user.bossFirstSkill == null)  return null;

        CT_SkillInfos.Row               skillR  = CT_SkillInfos.I[user.bossFirstSkill.skillID];

        if (skillR == null)                     return null;

        BattleHistory                   result  = new BattleHistory();

        result.playerT              = user.playerT;
        result.formationT           = user.formationT;
        
        if (skillR.UseType == SkillType.Main)                      result.turnT = eBattleTurnT.Main;
        else if (skillR.UseType == SkillType.Support)              result.turnT = eBattleTurnT.Support;
        result.deckSlotNum          = user.bossFirstSkill.deckIndex;
        // A skill ID of 0 marks a plain normal attack with no skill rows. A nonzero ID sets Skill
        // or LinkSkill depending on isLink.
        if (user.bossFirstSkill.skillID != 0)
        {
            result.id_AttackSkill   = user.bossFirstSkill.skillID;
            result.ex_SkillR        = CT_SkillInfos.I[user.bossFirstSkill.skillID];
            result.attackT          = (user.bossFirstSkill.isLink == false ? eBattleAttackT.Skill : eBattleAttackT.LinkSkill);
            result.ex_SkillER       = CT_SkillEffectInfos.I[result.ex_SkillR.SkillEffectID];
        }
        else
        {
            result.id_AttackSkill   = 0;
            result.ex_SkillR        = null;
            result.attackT          = eBattleAttackT.Normal;
            result.ex_SkillER       = null;
        }

        // The support pool is searched before the main pool. bossFirstSkill is cleared on the
        // first match, which makes every later comparison fail, so at most one pool entry is
        // removed. If neither pool holds the skill, bossFirstSkill stays set.
        for(int i=0;i<user.collectSkillSupport.Count;i++)
        {
            if(user.bossFirstSkill!= null&& user.collectSkillSupport[i].skillID==user.bossFirstSkill.skillID)
            {
                user.collectSkillSupport.Remove(user.collectSkillSupport[i]);
                user.bossFirstSkill=null;
            }
        }

        for (int i = 0; i < user.collectSkillMain.Count;i++)
        {
            if (user.bossFirstSkill != null && user.collectSkillMain[i].skillID == user.bossFirstSkill.skillID)
            {
                user.collectSkillMain.Remove(user.collectSkillMain[i]);
                user.bossFirstSkill=null;
            }
        }
            

        return result;
    }

    /// <summary>
    /// Picks at most one main skill by rolling each pooled skill in priority order. The first one
    /// that succeeds is removed from the pool and returned, and null means every roll failed or the
    /// pool was empty.
    /// </summary>
    protected BattleHistory GetMainAction(sysBattlePlayer user)
    {
        if (user == null)               return null;

        // rechargeSkillCollect is set by GetSupportAction when both pools run dry. Since support
        // is asked first in BattleTurn_Generate, the main pool is refilled from its backup in the
        // same turn.
        if(user.rechargeSkillCollect&&user.backUpSkillMain.Count>0)
        {
            user.collectSkillMain.AddRange(user.backUpSkillMain);
            user.rechargeSkillCollect=false;
        }
        
        // Negating CompareTo sorts by descending skillPriority, so higher-priority skills are
        // rolled first.
        user.collectSkillMain.Sort((sysSkillInfo s1, sysSkillInfo s2) => { return -s1.skillPriority.CompareTo(s2.skillPriority); });

        foreach (sysSkillInfo List in user.collectSkillMain)
        {
            float prob  = 0f;

            // Success chance is the side's SR plus skillProbe as a percentage. For example, SR 0.1
            // with skillProbe 20 gives 0.3.
            prob = user.figure.statPlay.SR + (List.skillProbe * 0.01f);

            // buffing check
            for (int i = 0; i < user.applyBuff.Count; i++)
            {
                // These are buffs on the acting side. Silence or chaos forces the chance to 0.
                // DeBuffSP scales it down by BuffValue, so 0.3 with BuffValue 0.5 becomes 0.15,
                // and a BuffValue above 1 would go negative before the clamp below.
                switch (user.applyBuff[i].skillR.SkillType)
                {
                    case SkillAffectType.DASilence:
                    case SkillAffectType.CASilence:
                    case SkillAffectType.DAChaos:
                    case SkillAffectType.CAChaos:
                        prob = 0f;
                        break;

                    case SkillAffectType.DeBuffSP:
                        prob -= prob * user.applyBuff[i].skillR.BuffValue;
                        break;
                }
            }

            if (prob < 0f)          prob = 0f;

            // compare probability
            float rand              = UnityEngine.Random.Range(0f, 1f);
            // The foreach is left through return right after Remove, so the enumerator never
            // advances over the modified list.
            if (rand < prob)
            {
                BattleHistory result    = new BattleHistory();

                result.playerT              = user.playerT;
                result.formationT           = user.formationT;
                result.turnT                = eBattleTurnT.Main;
                result.deckSlotNum          = List.deckIndex;
                if (List.skillID != 0)
                {
                    result.id_AttackSkill   = List.skillID;
                    result.ex_SkillR        = CT_SkillInfos.I[List.skillID];
                    result.ex_SkillER       = CT_SkillEffectInfos.I[result.ex_SkillR.SkillEffectID];
                    result.attackT          = (List.isLink == false ? eBattleAttackT.Skill : eBattleAttackT.LinkSkill);
                }
                else
                {
                    result.id_AttackSkill   = 0;
                    result.ex_SkillR        = null;
                    result.ex_SkillER       = null;
                    result.attackT          = eBattleAttackT.Normal;
                }

                user.collectSkillMain.Remove(List);
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Same roll-and-remove selection as GetMainAction but over the support pool, producing a
    /// Support turn entry.
    /// </summary>
    protected BattleHistory GetSupportAction(sysBattlePlayer user)
    {
        if (user == null)               return null;
        // When both pools are empty, only the support pool is refilled here, and the flag lets the
        // next GetMainAction call refill the main pool. For example, with both empty at the start
        // of a turn, this call refills support and the main call that follows refills main.
        if(user.collectSkillSupport.Count==0 &&user.collectSkillMain.Count==0)
        {
            user.collectSkillSupport.AddRange(user.backUpSkillSupport);
            user.rechargeSkillCollect=true;
        }

        user.collectSkillSupport.Sort((sysSkillInfo s1, sysSkillInfo s2) => { return -s1.skillPriority.CompareTo(s2.skillPriority); });

        foreach (sysSkillInfo List in user.collectSkillSupport)
        {
            float prob  = 0f;

            prob = user.figure.statPlay.SR + (List.skillProbe * 0.01f);

            // buffing check
            for (int i = 0; i < user.applyBuff.Count; i++)
            {
                switch (user.applyBuff[i].skillR.SkillType)
                {
                    case SkillAffectType.DASilence:
                    case SkillAffectType.CASilence:
                    case SkillAffectType.DAChaos:
                    case SkillAffectType.CAChaos:
                        prob = 0f;
                        break;

                    case SkillAffectType.DeBuffSP:
                        prob -= prob * user.applyBuff[i].skillR.BuffValue;
                        break;
                }
            }

            if (prob < 0f)          prob = 0f;

            // compare probability
            float rand              = UnityEngine.Random.Range(0f, 1f);
            if (rand < prob)
            {
                BattleHistory result    = new BattleHistory();

                result.playerT              = user.playerT;
                result.formationT           = user.formationT;
                result.turnT                = eBattleTurnT.Support;
                result.deckSlotNum          = List.deckIndex;
                if (List.skillID != 0)
                {
                    result.id_AttackSkill   = List.skillID;
                    result.ex_SkillR        = CT_SkillInfos.I[List.skillID];
                    result.attackT          = (List.isLink == false ? eBattleAttackT.Skill : eBattleAttackT.LinkSkill);
                    result.ex_SkillER       = CT_SkillEffectInfos.I[result.ex_SkillR.SkillEffectID];
                }
                else
                {
                    result.id_AttackSkill   = 0;
                    result.ex_SkillR        = null;
                    result.attackT          = eBattleAttackT.Normal;
                    result.ex_SkillER       = null;
                }

                user.collectSkillSupport.Remove(List);
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Builds a Momentum entry from the chosen momentum skill. It returns null when the index is
    /// past the end of the list. The chosen skill is not removed from collectSkillMomentum.
    /// </summary>
    protected BattleHistory GetMomentumAction(sysBattlePlayer user, int SelectIndex)
    {
        if (user == null || (SelectIndex >= user.collectSkillMomentum.Count))           return null;

        sysSkillInfo        List    = user.collectSkillMomentum[SelectIndex];

        BattleHistory       result  = new BattleHistory();

        result.playerT              = user.playerT;
        result.formationT           = user.formationT;
        result.turnT                = eBattleTurnT.Momentum;
        result.deckSlotNum          = List.deckIndex;
        if (List.skillID != 0)
        {
            result.id_AttackSkill   = List.skillID;
            result.ex_SkillR        = CT_SkillInfos.I[List.skillID];
            result.attackT          = (List.isLink == false ? eBattleAttackT.Skill : eBattleAttackT.LinkSkill);
            result.ex_SkillER       = CT_SkillEffectInfos.I[result.ex_SkillR.SkillEffectID];
        }
        else
        {
            result.id_AttackSkill   = 0;
            result.ex_SkillR        = null;
            result.attackT          = eBattleAttackT.Normal;
            result.ex_SkillER       = null;
        }
        
        return result;
    }

    /// <summary>
    /// Fallback normal attack, always attributed to the ElementalSlot party. It fills ex_AttackR
    /// rather than ex_SkillR, which BattleCalculate checks first for the PVP revision, and which
    /// BattleCollectionCheck skips because ex_SkillR is null.
    /// </summary>
    protected BattleHistory GetDefaultAction(sysBattlePlayer user)
    {
        BattleHistory   result  = new BattleHistory();

        result.deckSlotNum              = DeckSlotNum.ElementalSlot;
        result.playerT                  = user.playerT;
        result.formationT               = user.formationT;
        
        result.turnT                    = eBattleTurnT.Main;
        result.attackT                  = eBattleAttackT.Normal;

        sysBattleParty      party           = user.partys[DeckSlotNum.ElementalSlot];

        // A user party attacks with its card's GeneralAttack skill, while a monster party always
        // uses skill row 1.
        switch (party._userType)
        {
            case eBattlePlayerT.User:
                CT_CardInfos.Row Character       = party._cardInfo;

                result.id_AttackNormal = (int)Character.GeneralAttack;

                if (Character != null)
                {
                    result.ex_AttackR       = CT_SkillInfos.I[Character.GeneralAttack];
                    result.ex_AttackER      = CT_SkillEffectInfos.I[result.ex_AttackR.SkillEffectID];
                }
                break;

            case eBattlePlayerT.Monster:
                CT_EnemyInfos.Row Monster        = party._monsterInfo;

                result.id_AttackNormal = 1;

                if (Monster != null)
                {
                    result.ex_AttackR       = CT_SkillInfos.I[1];
                    result.ex_AttackER      = CT_SkillEffectInfos.I[result.ex_AttackR.SkillEffectID];
                }
                break;
        }

        return result;
    }

    #endregion

    #region BATTLE_TURN

    // 행동 결정
    private bool IsExistSkillAction()
    {
        // Returns false only when the main and support pools of both sides are all empty.
        if (Player.collectSkillMain.Count == 0      && Player.collectSkillSupport.Count == 0 &&
            Enemy.collectSkillMain.Count == 0       && Enemy.collectSkillSupport.Count == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Starts a new turn: it decides who acts, refreshes that side's play stats from its base stats
    /// and fills in the turn owner and opponent. isPVP is true whenever the enemy side was built
    /// from a user deck.
    /// </summary>
    public BattleTurnContent BattleTurn_Make()
    {
        BattleTurnContent   result      = new BattleTurnContent();

        result.isPVP                    = Enemy.playerT == eBattlePlayerT.User;

        switch (runStat_Turn)
        {
            // On the first turn of a non-PVP boss dungeon the enemy acts first. Every other battle
            // opens with the player.
            case eBattleFormationT.None:
                if (sslProcess.I.dataLocal.current_Dungeon.DungeonSubType == DungeonSubType.Boss     && 
                       result.isPVP == false)
                    runStat_Turn        = eBattleFormationT.Enemy;
                else
                    runStat_Turn        = eBattleFormationT.Player;
                break;

            case eBattleFormationT.Player:
                runStat_Turn            = eBattleFormationT.Enemy;
                break;

            case eBattleFormationT.Enemy:
                runStat_Turn            = eBattleFormationT.Player;
                break;
        }

        result.Turn                     = runStat_Turn;

        // Only the acting side's statPlay is refreshed through CopyTurn; the opponent's play stats
        // carry over unchanged.
        switch (runStat_Turn)
        {
            case eBattleFormationT.Player:
                Player.figure.statPlay.CopyTurn(Player.figure.statBase);
                result.turnOwner        = Player;
                result.turnEnemy        = Enemy;
                break;

            case eBattleFormationT.Enemy:
                Enemy.figure.statPlay.CopyTurn(Enemy.figure.statBase);
                result.turnOwner        = Enemy;
                result.turnEnemy        = Player;
                break;
        }

        return result;
    }

    /// <summary>
    /// Spends one pending skip from the acting side's statTurnSkip. A count of 2 marks that side's
    /// next two turns as skipped. It only sets isTurnSkip and leaves the rest of the turn flow
    /// unchanged.
    /// </summary>
    public void BattleTurn_TurnSkip(BattleTurnContent turnData)
    {
        if (turnData == null)           return;

        // skip turn
        if (turnData.turnOwner.figure.statTurnSkip > 0)
        {
            turnData.turnOwner.figure.statTurnSkip--;
            turnData.isTurnSkip         = true;
        }
    }

    /// <summary>
    /// Re-runs every buff held by the acting side with the flag false. BattleCollectionCheck makes
    /// the same call with true when a buff is first applied.
    /// </summary>
    public void BattleCalculateBuff(BattleTurnContent turnData)
    {
        if (turnData == null)           return;

        for (int i = 0; i < turnData.turnOwner.applyBuff.Count; i++)
        {
            sysBuffInfo     buff    = turnData.turnOwner.applyBuff[i];

            buff.CalculateBuff(turnData, false);
        }
    }

    /// <summary>
    /// Fills Historys for the acting side. The player gets an optional momentum entry, then a
    /// support entry if one is rolled, then a main entry that falls back to a default attack, so
    /// the main slot is always filled.
    /// </summary>
    public void BattleTurn_Generate(BattleTurnContent turnData)
    {
        if (turnData == null)           return;

        switch (turnData.Turn)
        {
            case eBattleFormationT.Player:
                // 열정 체크
                if (turnData.Momentum_On == true && turnData.Momentum_Choose != int.MinValue)
                {
                    BattleHistory    momentumAction  = GetMomentumAction(Player, turnData.Momentum_Choose);

                    if (momentumAction == null)        momentumAction = GetDefaultAction(Player);
                    else
                    {
                        turnData.Historys.Add(momentumAction);
                    }
                }

                // 서포트 체크
                {
                    BattleHistory    supportAction   = GetSupportAction(Player);

                    if (supportAction != null)      turnData.Historys.Add(supportAction);
                }

                // 메인 체크
                {
                    BattleHistory    mainAction      = GetMainAction(Player);
                    if (mainAction != null) 
                    {
                        
                        turnData.Historys.Add(mainAction);
                    }
                    else                            turnData.Historys.Add(GetDefaultAction(Player));
                    
                }
                break;
             
            case eBattleFormationT.Enemy:
                // 열정 체크
                if (turnData.Momentum_On == true && turnData.Momentum_Choose != int.MinValue)
                {
                    BattleHistory    momentumAction  = GetMomentumAction(Enemy, turnData.Momentum_Choose);

                    if (momentumAction == null)        momentumAction = GetDefaultAction(Enemy);
                    else                    turnData.Historys.Add(momentumAction);
                }
                // A pending boss opening skill replaces the enemy's support and main rolls for
                // this turn. The early return leaves Historys with at most the momentum entry and
                // the opening skill.
                if (turnData.turnOwner.bossFirstSkill!=null)
                {
                    BattleHistory    mainAction_First     = GetFirstSkillAction(Enemy);

                    if (mainAction_First != null) 
                        turnData.Historys.Add(mainAction_First);
                    return;
                }



                // 서포트 체크
                {
                    BattleHistory    supportAction   = GetSupportAction(Enemy);

                    if (supportAction != null)      turnData.Historys.Add(supportAction);
                }

                // 메인 체크
                {
                    BattleHistory    mainAction      = GetMainAction(Enemy);
                    
                    if (mainAction != null)         turnData.Historys.Add(mainAction);
                    else                            turnData.Historys.Add(GetDefaultAction(Enemy));
                }

                break;
        }
    }

    /// <summary>
    /// Applies the skill effect of the history entry at HistoryIndex, which must be a valid index.
    /// passiveSkillOn is reset first so that a passive from an earlier entry does not carry over.
    /// </summary>
    public void BattleCollectionCheck(BattleTurnContent turnData)
    {
        if (turnData == null)       return;
        
        turnData.passiveSkillOn         = null;

        BattleHistory   history = turnData.Historys[turnData.HistoryIndex];
        
        // 링크 스킬이면 한번더 체크한다
        if (history.attackT == eBattleAttackT.LinkSkill)
        {
            // For link skills, collectionLinkParty fills ex_DeckLinks on the history entry through
            // ref, for the side that made the action.
            switch (history.formationT)
            {
                case eBattleFormationT.Player:
                    battleUser.Player.collectionLinkParty(history.deckSlotNum, history.ex_SkillR, ref history.ex_DeckLinks);
                    break;

                case eBattleFormationT.Enemy:
                    battleUser.Enemy.collectionLinkParty(history.deckSlotNum, history.ex_SkillR, ref history.ex_DeckLinks);
                    break;
            }
        }
        if (history.ex_SkillR != null)          // 스킬 적용
        {
            // The new buff lasts for the skill's Duration, truncated to int. self and enemy start
            // out as the acting side and its opponent, which is what CalculateBuff sees on its
            // first run below.
            sysBuffInfo     currBuff    = new sysBuffInfo();
            {
                currBuff.skillR         = history.ex_SkillR;
                currBuff.skillER        = history.ex_SkillER;
                currBuff.remainTurn     = (int)history.ex_SkillR.Duration;
                currBuff.deckIdxSelf    = history.deckSlotNum;
                currBuff.self           = turnData.turnOwner;
                currBuff.deckIdxEnemy   = DeckSlotNum.None;
                currBuff.enemy          = turnData.turnEnemy;
            }

            if (currBuff != null)
            {
                switch (sysBuffInfo.ApplyBuffTarget(history.ex_SkillR.SkillType))
                {
                    // 버프효과
                    case eBattleFormationT.Player:
                        // Self-buffs are calculated once and then stored on the acting side, with
                        // the opponent's ElementalSlot as the enemy slot.
                        currBuff.CalculateBuff(turnData, true);

                        currBuff.deckIdxSelf    = history.deckSlotNum;
                        currBuff.self           = turnData.turnOwner;
                        currBuff.deckIdxEnemy   = DeckSlotNum.ElementalSlot;
                        currBuff.enemy          = turnData.turnEnemy;

                        turnData.turnOwner.applyBuff.Add(currBuff);
                        break;

                    // 디버프효과
                    case eBattleFormationT.Enemy:
                        // The defender's passive check runs first. When a passive answers the
                        // debuff, the passive is recorded on the turn and, of all debuff types,
                        // only frozen is still attached to the defender.
                        CT_SkillInfos.Row    passiveSkillR   = turnData.turnEnemy.PassiveSkillCheck(currBuff.skillR);
                        if (passiveSkillR != null)
                        {
                            CT_SkillEffectInfos.Row     passiveSkillER  = CT_SkillEffectInfos.I[passiveSkillR.SkillEffectID];

                            turnData.passiveSkillOn = passiveSkillR;
                            turnData.passiveSkillE = passiveSkillER;
                            
                            currBuff.CalculateBuff(turnData, true);

                            if (currBuff.skillR.SkillType == SkillAffectType.DAFrozen || 
                                currBuff.skillR.SkillType == SkillAffectType.CAFrozen)
                            {
                                currBuff.deckIdxSelf = DeckSlotNum.ElementalSlot;
                                currBuff.self = turnData.turnEnemy;
                                currBuff.deckIdxEnemy = history.deckSlotNum;
                                currBuff.enemy = turnData.turnOwner;

                                turnData.turnEnemy.applyBuff.Add(currBuff);
                            }
                        }
                        else
                        {
                            // CalculateBuff runs before the swap, while self is still the
                            // attacker. The swap then makes self the defender, which holds the
                            // buff, and enemy the attacker's acting slot.
                            currBuff.CalculateBuff(turnData, true);

                            currBuff.deckIdxSelf = DeckSlotNum.ElementalSlot;
                            currBuff.self = turnData.turnEnemy;
                            currBuff.deckIdxEnemy = history.deckSlotNum;
                            currBuff.enemy = turnData.turnOwner;

                            turnData.turnEnemy.applyBuff.Add(currBuff);
                        }
                        break;

                    // 버프/디버프 효과가 아닐 경우 게임에 적용 안함
                    case eBattleFormationT.None:
                        // Effects that are neither buff nor debuff are calculated once and never
                        // stored, so they do not tick in later turns.
                        currBuff.CalculateBuff(turnData, true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Resolves damage for the current history entry. It returns early for support actions, whether
    /// a Support turn or a Momentum skill whose UseType is Support, so those never deal damage or
    /// gain momentum.
    /// </summary>
    public void BattleCalculate(BattleTurnContent turnData)
    {
        if (turnData == null)       return;

        BattleHistory   history = turnData.Historys[turnData.HistoryIndex];

        CT_LevelAdvantageInfos.Row  levelAdvantageR = null;

        // 서포터일 경우 없음. 데미지가 아닌것도 없음.
        bool isSupporter = false;
        if (history.turnT == eBattleTurnT.Support)      isSupporter = true;
        if (history.turnT == eBattleTurnT.Momentum && history.ex_SkillR != null && history.ex_SkillR.UseType == SkillType.Support)          
            isSupporter = true;
        if (isSupporter)    return;

        // attack point
        {
            // attackPoint_normal records the base ATK, and the working value is then replaced by
            // the play ATK below. Both sides' play HP is capped at their base HP first.
            history.attackPoint = history.attackPoint_normal = turnData.turnOwner.figure.statBase.ATK;
            if (turnData.turnOwner.figure.statPlay.HP > turnData.turnOwner.figure.statBase.HP)
                turnData.turnOwner.figure.statPlay.HP = turnData.turnOwner.figure.statBase.HP;

            if (turnData.turnEnemy.figure.statPlay.HP > turnData.turnEnemy.figure.statBase.HP)
                turnData.turnEnemy.figure.statPlay.HP = turnData.turnEnemy.figure.statBase.HP;

            history.attackPoint = history.attackPoint_skill = turnData.turnOwner.figure.statPlay.ATK;

            // pvp check
            if (turnData.isPVP == true)
            {
                // In PVP the attack is scaled by the normal attack's PvpValueRevision, or by the
                // skill's when there is no normal attack row.
                if (history.ex_AttackR != null)
                    history.attackPoint = history.attackPoint*history.ex_AttackR.PvpValueRevision;
                else if (history.ex_SkillR != null)
                    history.attackPoint = history.attackPoint * history.ex_SkillR.PvpValueRevision;
            }

            // holy buff
            CT_HolyInfos.Row    holyRecord      = null;
            SkillAffectType     attackType      = SkillAffectType.None;

            if (history.ex_AttackR != null)             attackType = history.ex_AttackR.SkillType;
            else if (history.ex_SkillR != null)         attackType = history.ex_SkillR.SkillType;

            holyRecord  = turnData.turnOwner.figure.HolyR;

            // The holy bonus applies only when both sides have a holy row. Matching AddAtkAtom
            // scales by AAValue and matching SubAtkAtom by SAValue. For example, AAValue 1.2 turns
            // 100 into 120 and records 120 as the percent.
            if (holyRecord != null && turnData.turnEnemy.figure.HolyR != null)
            {
                history.holyRecord      = holyRecord;
                float        holyAdjust  = 0f;

                if (holyRecord.AddAtkAtom == turnData.turnEnemy.figure.HolyR.HolyID)
                {
                    history.attackPoint         = history.attackPoint_holy  = history.attackPoint * holyRecord.AAValue;
                    holyAdjust                  = holyRecord.AAValue * 100;
                    history.attackPercent_holy  = (int)holyAdjust;
                }
                else if (holyRecord.SubAtkAtom == turnData.turnEnemy.figure.HolyR.HolyID)
                {
                    history.attackPoint         = history.attackPoint_holy  = history.attackPoint * holyRecord.SAValue;
                    holyAdjust                  = holyRecord.SAValue * 100;
                    history.attackPercent_holy  = (int)holyAdjust;
                }
            }

            // critical
            float isCritical = UnityEngine.Random.Range(0f, 1f);
            // A roll below CP makes the hit critical and scales it by CIA. For example, CIA 1.5
            // turns 120 into 180 and records 150 as the percent.
            if (isCritical < turnData.turnOwner.figure.statPlay.CP)
                history.isCritical      = true;

            if (history.isCritical == true)
            {
                history.attackPoint     = history.attackPoint_critical = history.attackPoint * turnData.turnOwner.figure.statPlay.CIA;
                history.attackPercent_critical = (int)(turnData.turnOwner.figure.statPlay.CIA * 100);
            }
            else
            {
                history.attackPoint_critical = history.attackPoint;
            }
            // level advantage
            int levelAdventage  = turnData.turnOwner.figure.Level - turnData.turnEnemy.figure.Level;
            levelAdvantageR     = CT_LevelAdvantageInfos.I.Find<CT_LevelAdvantageInfos.Row>("LevelGap", levelAdventage);
            if (levelAdvantageR != null)
            {
                history.attackPoint = history.attackPoint_adventage = history.attackPoint * levelAdvantageR.AttackAdvantage;

                float     levelAdjust         = levelAdvantageR.AttackAdvantage * 100;
                history.attackPercent_adventage = (int)levelAdjust;
            }
        }

        // damaged point
        {
            history.damagePoint         = history.damagePoint_normal = history.attackPoint;

            // RES removes a fraction of the damage, and that reduction is capped at the damage
            // itself. For example, 200 with RES 0.25 drops to 150, and a RES above 1 drops it to 0
            // instead of below.
            float dmg = history.damagePoint * turnData.turnEnemy.figure.statPlay.RES;
            if (history.damagePoint < dmg)
                dmg = history.damagePoint;

            history.damagePoint    = history.damagePoint_reg       = history.damagePoint - dmg;

            // When the damage is below the defender's DEF, the defender's play DEF is itself
            // lowered to the damage, so the subtraction gives 0. For example, 30 against DEF 40
            // sets DEF to 30. Damage 150 against DEF 40 leaves 110.
            if (history.damagePoint < turnData.turnEnemy.figure.statPlay.DEF)
                turnData.turnEnemy.figure.statPlay.DEF  = (int)history.damagePoint;

            history.damagePoint    = history.damagePoint_def       = history.damagePoint - turnData.turnEnemy.figure.statPlay.DEF;

            // level advantage
            int levelAdventage  = turnData.turnEnemy.figure.Level - turnData.turnOwner.figure.Level;
            levelAdvantageR     = CT_LevelAdvantageInfos.I.Find<CT_LevelAdvantageInfos.Row>("LevelGap", levelAdventage);
            if (levelAdvantageR != null)
            {
                history.damagePoint = history.damagePoint_adventage = history.damagePoint * levelAdvantageR.DamageAdvantage;
            }
        }

        // momentum calculate
        if (history.turnT != eBattleTurnT.Momentum)
        {
            // Both values are damage as a percent of the defender's HP: pointMe uses its base HP
            // and pointEnemy its current HP before this hit. Each is clamped to 1..100. For
            // example, 110 damage against 1000 base and 500 current gives 11 and 22.
            int pointMe     = (int)(history.damagePoint / turnData.turnEnemy.figure.statBase.HP * 100);
            int pointEnemy  = (int)(history.damagePoint / turnData.turnEnemy.figure.statPlay.HP * 100);

            pointMe     = Mathf.Max(1, Mathf.Min(pointMe, 100));
            pointEnemy  = Mathf.Max(1, Mathf.Min(pointEnemy, 100));

            CT_MomentumInfos.Row    meRecord    = CT_MomentumInfos.I[pointMe];
            CT_MomentumInfos.Row    eRecord     = CT_MomentumInfos.I[pointEnemy];

            // The attacker gains the HitPoint of the row for pointMe and the defender gains that
            // of the row for pointEnemy, each capped at its base MMT. Momentum turns themselves
            // gain nothing.
            if (meRecord != null && eRecord != null)
            {
                turnData.turnOwner.figure.statPlay.MMT    += meRecord.HitPoint;
                turnData.turnEnemy.figure.statPlay.MMT    += eRecord.HitPoint;

                if (turnData.turnOwner.figure.statPlay.MMT >= turnData.turnOwner.figure.statBase.MMT)
                    turnData.turnOwner.figure.statPlay.MMT = turnData.turnOwner.figure.statBase.MMT;

                if (turnData.turnEnemy.figure.statPlay.MMT >= turnData.turnEnemy.figure.statBase.MMT)
                    turnData.turnEnemy.figure.statPlay.MMT = turnData.turnEnemy.figure.statBase.MMT;
            }
        }
        // minimum
        if (history.damagePoint < 0f)               history.damagePoint = 0f;

        // 최대 데미지 값
        int maxDamage   = 0;
        // A nonzero DDMaxDmg caps the final damage, and this cap is applied inside each branch
        // below after the buff multiplier.
        if (history.ex_SkillR != null && history.ex_SkillR.DDMaxDmg != 0)
            maxDamage = (int)history.ex_SkillR.DDMaxDmg;

        // buff

        sysBuffInfo     currBuffEnemy   = turnData.IsEnemyBuffReflect();
        sysBuffInfo     currBuffEnemyAS = turnData.IsEnemyBuffAbsorbShield();
        sysBuffInfo     currBuffOwner = turnData.IsOwnerBuffChaos();

        //혼란
        if (currBuffOwner != null)
        {
            history.damagePoint *= currBuffOwner.skillR.BuffValue;

            if (maxDamage != 0 && maxDamage < (int)history.damagePoint)
                history.damagePoint = maxDamage;

            turnData.turnOwner.figure.statPlay.HP -= (int)history.damagePoint;
            if (turnData.turnOwner.figure.statPlay.HP < 0)          turnData.turnOwner.figure.statPlay.HP = 0;
        }
        // reflection
        else if (currBuffEnemy != null)
        {
            history.damagePoint *= currBuffEnemy.skillR.BuffValue;

            if (maxDamage != 0 && maxDamage < (int)history.damagePoint)
                history.damagePoint = maxDamage;
                
            turnData.turnOwner.figure.statPlay.HP -= (int)history.damagePoint;
            if (turnData.turnOwner.figure.statPlay.HP < 0)          turnData.turnOwner.figure.statPlay.HP = 0;
        }
        // absorb shield
        else if (currBuffEnemyAS != null)
        {
            history.damagePoint *= currBuffEnemyAS.skillR.BuffValue;

            if (maxDamage != 0 && maxDamage < (int)history.damagePoint)
                history.damagePoint = maxDamage;

            // Absorbed damage heals the defender, capped at its missing HP. For example, 150
            // absorbed at 900 of 1000 HP becomes 100, which backSkill records along with the
            // shield's skill ID.
            if (turnData.turnEnemy.figure.statPlay.HP + (int)history.damagePoint > turnData.turnEnemy.figure.statBase.HP)
            {
                history.damagePoint = turnData.turnEnemy.figure.statBase.HP - turnData.turnEnemy.figure.statPlay.HP;
            }

            
            turnData.turnEnemy.figure.statPlay.HP += (int)history.damagePoint;

            turnData.backSkill.Set((int)currBuffEnemyAS.skillR.SkillID, (int)history.damagePoint);


            history.damagePoint = 0.01f;
        }
        else
        {
            if (maxDamage != 0 && maxDamage < (int)history.damagePoint)
                history.damagePoint = maxDamage;

            turnData.turnEnemy.figure.statPlay.HP -= (int)history.damagePoint;
            if (turnData.turnEnemy.figure.statPlay.HP < 0)          turnData.turnEnemy.figure.statPlay.HP = 0;
        }

        // The game ends when either side's play HP has reached 0, whichever side took the damage.
        turnData.isGameOver = (turnData.turnOwner.figure.statPlay.HP <= 0 || 
                                turnData.turnEnemy.figure.statPlay.HP <= 0);
    }

    /// <summary>
    /// The order matters. The action's new buff is attached first, so if it lands on the acting
    /// side, BattleCalculateBuff already runs it before damage is computed.
    /// </summary>
    public void BattleTurn_CalculateAction(BattleTurnContent turnData)
    {
        if (turnData == null)       return;

        BattleCollectionCheck(turnData);    // 버프 조건 체크.
        BattleCalculateBuff(turnData);      // 버프의 종류에 따라 수치적 값을 계산함.        
        BattleCalculate(turnData);          // 모든 버프를 적용한 수치에 타입의 유형 적용
    }

    /// <summary>
    /// Runs each of the acting side's buffs for damage over time, then counts buffs down and
    /// removes those that have expired. Afterwards it clamps both sides' HP at 0 and recomputes
    /// isGameOver.
    /// </summary>
    public void BattleTurn_CalculateDot(BattleTurnContent turnData)
    {
        if (turnData == null)       return;

        // 0. DOT 개산
        for (int i = 0; i < turnData.turnOwner.applyBuff.Count; i++)
        {
            sysBuffInfo     buff    = turnData.turnOwner.applyBuff[i];

            buff.CalculateDot(turnData);
        }

        // 버프 턴수 갱신, 턴이 죽을 경우 버프 제거
        // 공격자
        for (int i = turnData.turnOwner.applyBuff.Count - 1; i >= 0; i--)
        {
            sysBuffInfo     currBuff    = turnData.turnOwner.applyBuff[i];

            if (currBuff.IsDot())       currBuff.remainTurn--;

            if (currBuff.remainTurn <= 0)
            {
                // Expired control effects (blind, charm, silence, chaos, frozen) are also queued
                // in listRemoveBuff before being dropped. Other expired buffs are only removed.
                switch (currBuff.skillR.SkillType)
                {
                    case SkillAffectType.DABlind:
                    case SkillAffectType.CABlind:
                    case SkillAffectType.DACharm:
                    case SkillAffectType.CACharm:
                    case SkillAffectType.DASilence:
                    case SkillAffectType.CASilence:
                    case SkillAffectType.DAChaos:
                    case SkillAffectType.CAChaos:
                    case SkillAffectType.DAFrozen:
                    case SkillAffectType.CAFrozen:
                        turnData.turnOwner.listRemoveBuff.Add(currBuff);
                        break;
                }

                turnData.turnOwner.applyBuff.Remove(currBuff);
            }
        }

        // 반대자 
        for (int i = turnData.turnEnemy.applyBuff.Count - 1; i >= 0; i--)
        {
            sysBuffInfo     currBuff    = turnData.turnEnemy.applyBuff[i];

            // On the opponent's side the test is inverted, so its DoT buffs do not count down here
            // and tick only on its own turn.
            if (currBuff.IsDot() == false)      currBuff.remainTurn--;

            if (currBuff.remainTurn <= 0)
            {
                switch (currBuff.skillR.SkillType)
                {
                    case SkillAffectType.DABlind:
                    case SkillAffectType.CABlind:
                    case SkillAffectType.DACharm:
                    case SkillAffectType.CACharm:
                    case SkillAffectType.DASilence:
                    case SkillAffectType.CASilence:
                    case SkillAffectType.DAChaos:
                    case SkillAffectType.CAChaos:
                    case SkillAffectType.DAFrozen:
                    case SkillAffectType.CAFrozen:
                        turnData.turnEnemy.listRemoveBuff.Add(currBuff);
                        break;
                }

                turnData.turnEnemy.applyBuff.Remove(currBuff);
            }
        }

        if (turnData.turnOwner.figure.statPlay.HP < 0)      turnData.turnOwner.figure.statPlay.HP = 0;
        if (turnData.turnEnemy.figure.statPlay.HP < 0)      turnData.turnEnemy.figure.statPlay.HP = 0;

        turnData.isGameOver = (turnData.turnOwner.figure.statPlay.HP <= 0 || 
                                turnData.turnEnemy.figure.statPlay.HP <= 0);
    }
    #endregion
}
