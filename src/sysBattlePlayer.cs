// 전투에 사용된 캐릭터의 몸체이면서 수치 계산을 담당하는 클래스
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Mosframe;
using Dorvaria.Japan;
using static Table.Enumerations;

// =====================================
// class : sysBattlePlayer
// =====================================
public class sysBattlePlayer : Mosframe.AssetBundle.xAssetBundleBehaviour
{
    /// <summary>
    /// Category argument taken by GenerateStatusInforamtion. Max comes after the three real
    /// categories.
    /// </summary>
    public enum CollectionType
    {
        PlayerInfo,
        FriendInfo,
        Deck,
        Max
    }

    /// <summary>
    /// Selects which builder GenerateBattleInfo runs: User builds user data and Monster builds
    /// monster data. The Max default matches neither case, so GenerateBattleInfo does nothing until
    /// playerT is set.
    /// </summary>
    public SSL.eBattlePlayerT playerT = SSL.eBattlePlayerT.Max;
    public SSL.eBattleFormationT formationT = SSL.eBattleFormationT.Max;

    /// <summary>
    /// Stat holder shared by all slots. Generation adds every card's numbers into figure.statBase,
    /// then copies the finished base into figure.statPlay, which PassiveSkillCheck rolls against.
    /// DataRelease clears it.
    /// </summary>
    public sysBattleFigure figure = new sysBattleFigure();
    /// <summary>
    /// One entry per deck slot. For a user each party's data is an InventoryData, and for a monster
    /// it is a MonsterData. Each generator skips entries whose data is of the other kind.
    /// </summary>
    public Dictionary<SSL.DeckSlotNum, sysBattleParty> partys = new Dictionary<SSL.DeckSlotNum, sysBattleParty>();
    /// <summary>
    /// Handed to the resource manager's DropStack as the last step of DataRelease.
    /// </summary>
    protected Stack<sslResourceManager.BundleStack> dataStack = new Stack<sslResourceManager.BundleStack>();

    //-- Skill 운용 리스트 
    public List<sysSkillInfo> collectSkillPassive = new List<sysSkillInfo>();
    /// <summary>
    /// Active main skills. GenerateUserInfo adds each Main card's general skill, and its link skill
    /// when complete. GenerateMonsterInfo adds ACTIVE skills whose UseType is Main. DataLoading
    /// loads effect bundles for every entry.
    /// </summary>
    public List<sysSkillInfo> collectSkillMain = new List<sysSkillInfo>();
    public List<sysSkillInfo> collectSkillSupport = new List<sysSkillInfo>();
    public List<sysSkillInfo> collectSkillMomentum = new List<sysSkillInfo>();
    /// <summary>
    /// Filled with AddRange at the end of each generator, so it holds the same sysSkillInfo objects
    /// collectSkillMain held then. Later adds or removes on collectSkillMain leave this list
    /// intact, but edits to a shared entry show in both lists.
    /// </summary>
    public List<sysSkillInfo> backUpSkillMain = new List<sysSkillInfo>();
    public List<sysSkillInfo> backUpSkillSupport = new List<sysSkillInfo>();
    /// <summary>
    /// Buffs and debuffs currently on this player. BuffRemove takes entries out and shieldBuffCount
    /// counts them by skill type.
    /// </summary>
    public List<sysBuffInfo> applyBuff = new List<sysBuffInfo>();
    /// <summary>
    /// Receives each frozen, blind, charm, silence or chaos debuff that BuffRemove takes out of
    /// applyBuff. BattleCacheClear does not empty it.
    /// </summary>
    public List<sysBuffInfo> listRemoveBuff = new List<sysBuffInfo>();

    /** Raid 몬스터 스킬셋 **/
    public List<CT_SkillInfos.Row> collectSkillRaidBoss = new List<CT_SkillInfos.Row>();
    /// <summary>
    /// Kept beside collectSkillRaidBoss, but only collectSkillRaidBoss is cleared by
    /// RaidBossCacheClear, so entries here survive BattleCacheClear.
    /// </summary>
    public List<CT_SkillEffectInfos.Row> collectSkillERaidBoss = new List<CT_SkillEffectInfos.Row>();

    /// <summary>
    /// Set by GenerateMonsterInfo to the first skill, in party enumeration order, with a non-empty
    /// CollectionNotice. BattleCacheClear does not reset it, so a later generation that finds no
    /// such skill leaves the earlier value in place.
    /// </summary>
    public sysSkillInfo bossFirstSkill;
    //--
    List<sysRaidTurnInfo> collectBossTurn = new List<sysRaidTurnInfo>();
    // 공격 패턴 진행상황
    public bool rechargeSkillCollect;
    /// <summary>
    /// Index of the turn PopRaidBossTurn hands out next. It grows on every pop, even past the end
    /// of collectBossTurn. Only RaidBossCacheClear or a rollback sets it back.
    /// </summary>
    private int curBossTurnIdx;
    bool isLoopPattern;
    public SocialRaidRuleType currentBossRuleType;

    // 싱글 모드에서 예약 행동 만들어 내기 위해 사용합니다.
    List<sysRaidTurnInfo> collectBossTurnBackup;
    /// <summary>
    /// Snapshot fields written by BackupCurrentPattern and read by RollbackCurrentPattern.
    /// collectBossTurnBackup stays null until the first backup, which tells RollbackCurrentPattern
    /// there is nothing to restore.
    /// </summary>
    int curBossTurnIdxBackup;
    SocialRaidRuleType currentBossRuleTypeBackup;
    bool isLoopPatternBackup;

    /// <summary>
    /// Counts the slots whose card info is a Main or Support item. Slots with no _cardInfo are not
    /// counted, and neither are Elemental or Artifact slots. For three Main cards, two Support
    /// cards and one Elemental card the result is 5.
    /// </summary>
    public int GetDeckCount()
    {
        int count = 0;
        foreach(KeyValuePair<SSL.DeckSlotNum, sysBattleParty> _pair in partys)
        {
            // Slots without card info are skipped before the ItemType switch.
            if(_pair.Value._cardInfo != null)
            {
                switch(_pair.Value._cardInfo.ItemType)
                {
                    case ItemType.Main:
                    case ItemType.Support:
                        {
                            ++count;
                        }
                        break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the status script of the first party, in the dictionary's enumeration order, whose
    /// 3D card exists and has a status object. Returns null when no party qualifies.
    /// </summary>
    public ctrlBattle_3DCardStatus GetInfoStatus()
    {
        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in partys)
        {
            if (pair.Value.card3D != null && pair.Value.card3D.GetStatusObj() != null)
            {
                return pair.Value.card3D.GetStatusScript();
            }
        }

        return null;
    }
    public void printPartyCard()
    {
    }
    //-- 보스몬스터 캐시 값 초기화
    void RaidBossCacheClear()
    {
        // Resets the raid-boss pattern state: the boss skill and turn lists are emptied, the turn
        // index goes back to 0 and the rule type becomes None. The backup fields are left as they
        // are.
        this.collectSkillRaidBoss.Clear();
        this.collectBossTurn.Clear();
        this.curBossTurnIdx = 0;
        this.isLoopPattern = false;
        this.currentBossRuleType = SocialRaidRuleType.None;
    }

    // --- 보스몬스터 캐시 값 초기화
    public void BattleCacheClear()
    {
        // Empties every skill list, both backups and applyBuff, then the raid-boss state. Both
        // generators call this first, so skill lists never carry over between generations. The
        // figure stats are not touched here.
        this.collectSkillPassive.Clear();
        this.collectSkillMain.Clear();
        this.collectSkillSupport.Clear();
        this.collectSkillMomentum.Clear();
        this.backUpSkillMain.Clear();
        this.backUpSkillSupport.Clear();
        this.applyBuff.Clear();

        // 보스몬스터 캐시 값 초기화
        RaidBossCacheClear();
    }

    //---
    public int shieldBuffCount(SkillAffectType skillType)
    {
        // Counts applyBuff entries whose skill row has exactly the given SkillType; any type may
        // be passed. For example, two BuffATK entries and one BuffDEF entry give 2 when asked for
        // BuffATK.
        int Count = 0;
        for (int i = 0; i < applyBuff.Count; i++)
        {
            if (applyBuff[i].skillR.SkillType == skillType)
            {
                Count++;
            }
        }

        return Count;
    }

    //---
    public void BuffRemove(bool IsBuff)
    {
        // Removes at most one entry: the first one in applyBuff, scanning from index 0, whose type
        // is in the requested group. IsBuff true targets the buff and resistance types listed
        // first; false targets the debuff types listed after. An empty list or no match leaves
        // everything unchanged.
        for (int i = 0; i < applyBuff.Count; i++)
        {
            if (IsBuff)
            {
                switch (applyBuff[i].skillR.SkillType)
                {
                    // 버프 해제류
                    case SkillAffectType.DotDeckHeal:       //<< 도트 덱 회복
                    case SkillAffectType.DotCardHeal:       //<< 도트 카드 회복
                    case SkillAffectType.BuffATK:           //<< 공격력 증가
                    case SkillAffectType.BuffDEF:           //<< 방어력 증가
                    case SkillAffectType.BuffCP:            //<< CP 회복  증가
                    case SkillAffectType.BuffAbsorb:        //<< 흡수 보호막
                    case SkillAffectType.BuffDeckShield:    //<< 덱 보호막
                    case SkillAffectType.BuffCardShield:    //<< 카드 보호막
                    case SkillAffectType.BuffReflect:       //<< 반격
                    case SkillAffectType.PSFrozenRes:       //<< 동결 저항
                    case SkillAffectType.PSBlindRes:        //<< 암흑 저항
                    case SkillAffectType.PSSilenceRes:      //<< 침묵 저항
                    case SkillAffectType.PSChaosRes:        //<< 혼미 저항
                    case SkillAffectType.PSCharmRes:        //<< 매혹 저항
                    case SkillAffectType.AbsorbShield:      //<< 흡수 보호막
                    case SkillAffectType.BuffBlindRes:      //<< 암흑 저항 버프
                    case SkillAffectType.BuffChaosRes:      //<< 혼미 저항 버프
                    case SkillAffectType.BuffCharmRes:      //<< 매혹 저항 버프
                    case SkillAffectType.BuffSilenceRes:    //<< 침묵 저항 버프
                    case SkillAffectType.BuffFrozenRes:     //<< 동결 저항버프
                        // The method returns straight after removing, so the loop never reads a
                        // shifted index. A second matching entry stays in the list until the next
                        // call.
                        applyBuff.Remove(applyBuff[i]);
                        return;
                }
            }
            else
            {
                // 디버프 해제류
                switch (applyBuff[i].skillR.SkillType)
                {
                    case SkillAffectType.DABlood:           //<< 출혈
                    case SkillAffectType.DABurns:           //<< 화상
                    case SkillAffectType.DASucking:         //<< 흡혈
                    case SkillAffectType.DAPoison:         //<< 중독
                    case SkillAffectType.CABlood:           //<< 출혈
                    case SkillAffectType.CABurns:           //<< 화상
                    case SkillAffectType.CASucking:         //<< 흡혈
                    case SkillAffectType.CAPoison:         //<< 중독
                    case SkillAffectType.DeBuffATK:         //<< 공격력 감소
                    case SkillAffectType.DeBuffDEF:         //<< 방어력 감소
                    case SkillAffectType.DeBuffCP:          //<< CP 회복
                    case SkillAffectType.DeBuffSP:          //<< SP 회복
                    case SkillAffectType.DADot:             //<< 도트 감소
                    case SkillAffectType.CADot:             //<< 도트 감소
                        applyBuff.Remove(applyBuff[i]);
                        return;

                    case SkillAffectType.DAFrozen:          //<< 동결
                    case SkillAffectType.CAFrozen:          //<< 동결
                    case SkillAffectType.DABlind:           //<< 암흑
                    case SkillAffectType.CABlind:           //<< 암흑
                    case SkillAffectType.DACharm:           //<< 매혹
                    case SkillAffectType.CACharm:           //<< 매혹
                    case SkillAffectType.DASilence:         //<< 침묵
                    case SkillAffectType.CASilence:         //<< 침묵
                    case SkillAffectType.DAChaos:           //<< 혼미
                    case SkillAffectType.CAChaos:           //<< 혼미
                        // The entry is added to listRemoveBuff before it is removed, because after
                        // Remove the index i would point at the next entry.
                        listRemoveBuff.Add(applyBuff[i]);
                        applyBuff.Remove(applyBuff[i]);
                        return;
                }
            }
        }
    }

    //---
    public CT_SkillInfos.Row PassiveSkillCheck(CT_SkillInfos.Row skillInfoR)
    {
        // 패시비브 스킬의 체크를 통하여 주요 스킬 발동시의 강제 스킬 발동을 체크합니다.
        // 이곳에서는 스킬 발동 전 조건값에 의한 강제 스킬 발동 조건 파악 및 카드에 대한 전체 스킬이 넘오게 됩니다.
        switch (skillInfoR.SkillType)
        {
            // Handles a skillInfoR of a blind, charm, silence, chaos or frozen type. It rolls
            // against this player's matching resistance and, on success, returns the passive skill
            // row that supplied that resistance in place of the given skill. Every other type, and
            // every failed roll, returns null.
            case SkillAffectType.DABlind:
            case SkillAffectType.CABlind:
                {
                    // The gate reads statBase while the roll reads statPlay; CopyAll at the end of
                    // generation fills both from the same value. Random.Range with two floats can
                    // return either bound. So with a resistance of 0.3, a roll of 0.25 succeeds
                    // and a roll of 0.3 fails.
                    if (0 != this.figure.statBase.BLINDRES)
                    {
                        float Chance = UnityEngine.Random.Range(0.0f, 1.0f);
                        if (Chance < this.figure.statPlay.BLINDRES)
                        {
                            return this.figure.statBase.BLINDSKILL;
                        }
                    }
                }
                break;
            // These types need no roll here and fall through to the null return.
            case SkillAffectType.Cleansing:         //<< 해주
                break;
            case SkillAffectType.PSFrozenRes:       //<< 동결 저항
                break;
            case SkillAffectType.PSBlindRes:        //<< 암흑 저항
                break;
            case SkillAffectType.PSSilenceRes:      //<< 침묵 저항
                break;
            case SkillAffectType.PSChaosRes:        //<< 혼미 저항
                break;
            case SkillAffectType.PSCharmRes:        //<< 매혹 저항
                break;
            case SkillAffectType.DAPass:            //<< 통과
            case SkillAffectType.CAPass:            //<< 통과
                break;
            case SkillAffectType.DACharm:           //<< 매혹
            case SkillAffectType.CACharm:           //<< 매혹
                {
                    if (0 != this.figure.statBase.CHARMRES)
                    {
                        float Chance = UnityEngine.Random.Range(0.0f, 1.0f);
                        if (Chance < this.figure.statPlay.CHARMRES)
                        {
                            // A successful charm resistance also lowers statTurnSkip by one. The
                            // frozen case below does the same; blind, silence and chaos do not.
                            this.figure.statTurnSkip -= 1;
                            return this.figure.statBase.CHARMSKILL;
                        }
                    }
                }
                break;
            case SkillAffectType.DASilence:         //<< 침묵
            case SkillAffectType.CASilence:         //<< 침묵
                {
                    if (0 != this.figure.statBase.SILENCERES)
                    {
                        float Chance = UnityEngine.Random.Range(0.0f, 1.0f);
                        if (Chance < this.figure.statPlay.SILENCERES)
                        {
                            return this.figure.statBase.SILENCESKILL;
                        }
                    }
                }
                break;
            case SkillAffectType.DAChaos:           //<< 혼미
            case SkillAffectType.CAChaos:           //<< 혼미
                {
                    if (0 != this.figure.statBase.CHAOSRES)
                    {
                        float Chance = Random.Range(0.0f, 1.0f);
                        if (Chance < this.figure.statPlay.CHAOSRES)
                        {
                            return this.figure.statBase.CHAOSSKILL;
                        }
                    }
                }
                break;
            case SkillAffectType.DAFrozen:          //<< 동결
            case SkillAffectType.CAFrozen:          //<< 동결
                {
                    if (0 != this.figure.statBase.FREEZRES)
                    {
                        float Chance = UnityEngine.Random.Range(0.0f, 1.0f);
                        if (Chance < this.figure.statPlay.FREEZRES)
                        {
                            this.figure.statTurnSkip -= 1;
                            return this.figure.statBase.FREEZSKILL;
                        }
                    }
                }
                break;
        } // end switch.

        // Null tells the caller that no resistance skill replaces the given one.
        return null;
    }

    // --- 전투 정보 구성
    public IEnumerator DataLoading()
    {
        // Loads effect bundles for every main skill, then support, then momentum. Each non-empty
        // EffectSpawn, EffectAction and EffectDamage name goes through LoadBundle and is awaited
        // before the next starts, so loads never overlap. Passive skills get no bundles. The lists
        // must be filled by GenerateBattleInfo first, or nothing loads.
        foreach (sysSkillInfo skill in this.collectSkillMain)
        {
            // Skills with no row are skipped. For every skill that has a row, the effect row found
            // through SkillEffectID must exist, since its fields are read directly.
            CT_SkillInfos.Row skillR = CT_SkillInfos.I[skill.skillID];
            if (null != skillR)
            {
                CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
                // A null or empty name means the skill has no such effect, so no bundle is
                // requested.
                if (!string.IsNullOrEmpty(skillEffectInfo.EffectSpawn))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectSpawn, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectAction))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectAction, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectDamage))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectDamage, true));
            }
        }

        // Same three-effect loading as above, for support skills.
        for (int i = 0; i < this.collectSkillSupport.Count; ++i)
        {
            CT_SkillInfos.Row skillR = CT_SkillInfos.I[this.collectSkillSupport[i].skillID];
            if (null != skillR)
            {
                CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
                if (!string.IsNullOrEmpty(skillEffectInfo.EffectSpawn))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectSpawn, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectAction))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectAction, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectDamage))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectDamage, true));
            }
        }

        // Same loading for momentum skills; this list is only filled for a User player.
        for (int i = 0; i < this.collectSkillMomentum.Count; ++i)
        {
            CT_SkillInfos.Row skillR = CT_SkillInfos.I[this.collectSkillMomentum[i].skillID];
            if (null != skillR)
            {
                CT_SkillEffectInfos.Row skillEffectInfo = CT_SkillEffectInfos.I[skillR.SkillEffectID];
                if (!string.IsNullOrEmpty(skillEffectInfo.EffectSpawn))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectSpawn, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectAction))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectAction, true));

                if (!string.IsNullOrEmpty(skillEffectInfo.EffectDamage))
                    yield return StartCoroutine(LoadBundle(SSL.ePathT.Effect, skillEffectInfo.EffectDamage, true));
            }
        }

        yield return null;
    }

    public void ApplyRT()
    {
        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> _pair in partys)
        {
            if (_pair.Key == SSL.DeckSlotNum.FriendElementalSlot)
            {
            }
        }
    }

    // --- 전투 정보 해제
    public IEnumerator DataRelease()
    {
        // Clears the skill caches first. It then tears down each party's 3D and 2D cards, empties
        // partys, clears figure and finally drops the resource stack. Cards are destroyed with
        // DestroyImmediate, so each is gone before the next party is handled.
        this.BattleCacheClear();

        foreach (sysBattleParty party in this.partys.Values)
        {
            if (null != party.card3D)
            {
                // The 3D card is switched on before its Release coroutine is awaited. It is
                // destroyed only after Release has finished.
                party.card3D.gameObject.SetActive(true);
                yield return StartCoroutine(party.card3D.Release());
                GameObject.DestroyImmediate(party.card3D.gameObject);
            }

            if (null != party.card2D)
            {
                GameObject.DestroyImmediate(party.card2D.gameObject);
            }

            // Clearing the references leaves no party pointing at destroyed objects.
            party.data = null;
            party.card3D = null;
            party.card2D = null;
        }

        // partys is cleared only after the loop, since a Dictionary cannot be changed while its
        // Values are being enumerated.
        this.partys.Clear();
        this.figure.Clear();
        sslProcess.I.Resources.DropStack(this.dataStack);
    }

    // --- 전투 정보 구성 요소 확보
    public void GenerateBattleInfo()
    {
        // Entry point for building battle data once partys is filled. A User gets skills and
        // stats, then momentum skills. A Monster gets only skills and stats. Any other playerT,
        // including the Max default, builds nothing.
        switch (playerT)
        {
            // 유저에 대한 정보 등록
            case SSL.eBattlePlayerT.User:
                GenerateUserInfo();
                GenerateMomentumInfo();
                break;

            // 몬스터에 대한 정보 등록
            case SSL.eBattlePlayerT.Monster:
                GenerateMonsterInfo();
                break;
        }
    }

    //---
    bool CheckLinkCard(SSL.DeckSlotNum ignore, int needCardID, out SSL.DeckSlotNum findDeckIndex)
    {
        // Finds the first slot other than ignore, in enumeration order, whose InventoryData is a
        // Main, Support, Elemental or Artifact card with CardID equal to needCardID. Monster
        // parties never match. On failure findDeckIndex is None and the result is false.
        findDeckIndex = SSL.DeckSlotNum.None;
        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in partys)
        {
            if (pair.Key == ignore) continue;

            InventoryData Data = pair.Value.data as InventoryData;
            if (null != Data)
            {
                switch (Data.GetItemType)
                {
                    case ItemType.Main:
                    case ItemType.Support:
                    case ItemType.Elemental:
                    case ItemType.Artifact:
                        {
                            if (Data.CardID == needCardID)
                            {
                                findDeckIndex = pair.Key;
                                return true;
                            }
                        }
                        break;
                }
            }
        }

        return false;
    }

    //---
    public void collectionLinkParty(
        SSL.DeckSlotNum ignoreDeck,
        CT_SkillInfos.Row skillR, 
        ref List<SSL.DeckSlotNum> decklist)
    {
        // Lists the slots holding the pieces named by skillR's link list, excluding ignoreDeck. A
        // null skillR returns before the Clear, so decklist keeps its old contents. A missing
        // piece does not stop the scan, and two rows naming the same card id add the same slot
        // twice.
        if (null == skillR)
            return;

        bool LinkCheck = false;
        SSL.DeckSlotNum FindDeckIndex = SSL.DeckSlotNum.None;
        decklist.Clear();

        List<CT_LinkListInfos.Row> LinkList =
            CT_LinkListInfos.I.Finds("LinkListID", skillR.LinkListID);
        for (int i = 0; i < LinkList.Count; i++)
        {
            // A CardID of 0 in a link row names no piece and is skipped.
            if (0 != LinkList[i].CardID)
            {
                LinkCheck = CheckLinkCard(ignoreDeck, (int)LinkList[i].CardID, out FindDeckIndex);
                if (LinkCheck)
                {
                    decklist.Add(FindDeckIndex);
                }
            }
        }
    }

    // --- 전투 정보 구성 요소 확보
    void GenerateUserInfo()
    {
        // Builds a user's skill lists and stats in passes. Main and Support cards supply skills,
        // ATK, HP and holy counts; holy bonuses follow. Elemental and Artifact cards then add
        // modifiers, and finally passive resistances are resolved. Stats are added with +=, so
        // figure must start cleared or hold only values meant to stay.
        this.BattleCacheClear();

        List<SSL.DeckSlotNum> ignoreList = new List<SSL.DeckSlotNum>();

        CT_CardInfos.Row CaradR = null;
        CT_CardStatInfos.Data CaradStatInfo = null;
        CT_SkillInfos.Row skillR = null;
        CT_SkillListInfos.Row StadyR = null;
        SSL.DeckSlotNum FindDeckIndex = SSL.DeckSlotNum.None;
        bool LinkCheck = false;

        // 홀리 체킹
        Table.Enumerations.HolyID CheckHolyID = Table.Enumerations.HolyID.None;
        // With no HolyR the check id stays None, so cards whose HolyID is None still raise the
        // counters. Every bonus below also requires HolyR, so none is applied in that case.
        int SameHolyCnt = 0;
        int MainCnt = 0;
        int SubCnt = 0;
        if (figure.HolyR != null)
            CheckHolyID = figure.HolyR.AddHpAtom;

        // Expired cards, matched by Idx, are skipped in this first pass only, so they add no
        // skills, stats or holy counts. The Elemental and Artifact pass further down does not
        // consult this set.
        var DayoffData = SSLUtil.GetExpiredCardsInventoryData();

        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in partys)
        {
            // 인벤토리 데이터
            InventoryData Data = pair.Value.data as InventoryData;

            if (null == Data)
                continue;

            if (DayoffData.ContainsKey(Data.Idx))
                continue;

            switch (Data.GetItemType)
            {
                case ItemType.Main:
                    {
                        CaradR = pair.Value._cardInfo;
                        CaradStatInfo = pair.Value._cardStatInfo;
                        // This continue leaves the switch and moves to the next party, so a card
                        // with missing info contributes nothing.
                        if (null == CaradR || null == CaradStatInfo)
                            continue;

                        // 1) 객체가 가지고 있는 일반 스킬의 체크
                        if (CaradR.GeneralSkillID != 0)
                        {
                            skillR = CT_SkillInfos.I[
                                (long)CT_SkillListInfos.I.Find("SkillGroupID", CaradR.GeneralSkillID).SkillID];
                            if (null == skillR) continue;

                            this.collectSkillMain.Add(new sysSkillInfo()
                            {
                                deckIndex = pair.Key,
                                skillID = (int)skillR.SkillID,
                                skillPriority = (int)skillR.Priority,
                                skillProbe = (int)skillR.Probe,
                            });
                        }

                        ignoreList.Clear();
                        // 2) 링크 스킬 체크
                        if (0 != CaradR.LinkSkillID)
                        {
                            StadyR = CT_SkillListInfos.I.Find("SkillGroupID", CaradR.LinkSkillID);
                            skillR = CT_SkillInfos.I[(long)StadyR.SkillID];
                            List<CT_LinkListInfos.Row> LinkList =
                                CT_LinkListInfos.I.Finds("LinkListID", skillR.LinkListID);
                            LinkCheck = false;
                            for (int i = 0; i < LinkList.Count; i++)
                            {
                                // 2-1) 덱에서 넘식별자 중에 카드 아이디 찾아서 비교, 있으면 스킬 리스트에 등록
                                if (0 != LinkList[i].CardID)
                                {
                                    LinkCheck = CheckLinkCard(pair.Key, (int)LinkList[i].CardID, out FindDeckIndex);
                                    if (LinkCheck)
                                    {
                                        ignoreList.Add(FindDeckIndex);
                                    }
                                    else break;
                                }
                            }

                            // 모든 조각이 충족되어 스킬 사용이 가능할경우 스킬 셋에 추가하게 됩니다.
                            if (LinkCheck)
                            {
                                this.collectSkillMain.Add(new sysSkillInfo()
                                {
                                    deckIndex = pair.Key,
                                    skillID = (int)skillR.SkillID,
                                    skillPriority = (int)skillR.Priority,
                                    skillProbe = (int)skillR.Probe,
                                    isLink = true,
                                });
                            }
                        }

                        // 3) 패시브 스킬
                        if (0 != CaradR.PassiveSkillID)
                        {
                            StadyR = CT_SkillListInfos.I.Find("SkillGroupID", CaradR.PassiveSkillID);
                            skillR = CT_SkillInfos.I[(long)StadyR.SkillID];
                            if (null != skillR)
                            {
                                this.collectSkillPassive.Add(new sysSkillInfo()
                                {
                                    deckIndex = pair.Key,
                                    skillID = (int)skillR.SkillID,
                                    skillPriority = (int)skillR.Priority,
                                    skillProbe = (int)skillR.Probe,
                                });
                            }
                        }

                        // 4) 카드의 스탯정보 설정
                        int AddATK = (int)CaradStatInfo.ATK;
                        int AddHP = (int)CaradStatInfo.HP;

                        // 컬렉션 보너스 : 초월 레벨에 의한 보정
                        if (pair.Value._RankInfo != null)
                        {
                            AddATK = (int)((float)AddATK * pair.Value._RankInfo.StatAdd);
                        }

                        // 이벤트 보너스
                        if (pair.Value._SeasonInfo != null)
                        {
                            AddATK = (int)((float)AddATK * pair.Value._SeasonInfo.SeasonMultiple);
                        }

                        // Main cards whose HolyID equals HolyR.AddHpAtom count toward both the
                        // same-holy total and MainCnt.
                        if (CheckHolyID == CaradR.HolyID)
                        {
                            SameHolyCnt++;
                            MainCnt++;
                        }

                        // 컬렉션 보너스 : 초월 레벨에 의한 보정
                        if (pair.Value._RankInfo != null)
                        {
                            AddHP = (int)((float)AddHP * pair.Value._RankInfo.StatAdd);
                        }

                        this.figure.statBase.ATK += AddATK;
                        this.figure.statBase.HP += AddHP;
                    }
                    break;

                // Mirrors the Main case, except that skills go to collectSkillSupport and holy
                // matches raise SubCnt.
                case ItemType.Support:
                    {
                        CaradR = pair.Value._cardInfo;
                        CaradStatInfo = pair.Value._cardStatInfo;
                        if (null == CaradR || null == CaradStatInfo)
                            continue;

                        // 1) 객체가 가지고 있는 일반 스킬의 체크
                        if (CaradR.GeneralSkillID != 0)
                        {
                            skillR = CT_SkillInfos.I[
                                (long)CT_SkillListInfos.I.Find("SkillGroupID", CaradR.GeneralSkillID).SkillID];
                            if (null == skillR) continue;

                            this.collectSkillSupport.Add(new sysSkillInfo()
                            {
                                deckIndex = pair.Key,
                                skillID = (int)skillR.SkillID,
                                skillPriority = (int)skillR.Priority,
                                skillProbe = (int)skillR.Probe,
                            });
                        }

                        ignoreList.Clear();
                        // 2) 링크 스킬 체크
                        if (0 != CaradR.LinkSkillID)
                        {
                            StadyR = CT_SkillListInfos.I.Find("SkillGroupID", CaradR.LinkSkillID);
                            skillR = CT_SkillInfos.I[(long)StadyR.SkillID];
                            List<CT_LinkListInfos.Row> LinkList =
                                CT_LinkListInfos.I.Finds("LinkListID", skillR.LinkListID);
                            LinkCheck = false;
                            for (int i = 0; i < LinkList.Count; i++)
                            {
                                // 2-1) 덱에서 넘식별자 중에 카드 아이디 찾아서 비교, 있으면 스킬 리스트에 등록
                                if (0 != LinkList[i].CardID)
                                {
                                    LinkCheck = CheckLinkCard(pair.Key, (int)LinkList[i].CardID, out FindDeckIndex);
                                    if (LinkCheck)
                                    {
                                        ignoreList.Add(FindDeckIndex);
                                    }
                                    else break;
                                }
                            }

                            // 모든 조각이 충족되어 스킬 사용이 가능할경우 스킬 셋에 추가하게 됩니다.
                            if (LinkCheck)
                            {
                                this.collectSkillSupport.Add(new sysSkillInfo()
                                {
                                    deckIndex = pair.Key,
                                    skillID = (int)skillR.SkillID,
                                    skillPriority = (int)skillR.Priority,
                                    skillProbe = (int)skillR.Probe,
                                    isLink = true,
                                });
                            }
                        }

                        // 3) 패시브 스킬
                        if (0 != CaradR.PassiveSkillID)
                        {
                            StadyR = CT_SkillListInfos.I.Find("SkillGroupID", CaradR.PassiveSkillID);
                            skillR = CT_SkillInfos.I[(long)StadyR.SkillID];
                            if (null != skillR)
                            {
                                this.collectSkillPassive.Add(new sysSkillInfo()
                                {
                                    deckIndex = pair.Key,
                                    skillID = (int)skillR.SkillID,
                                    skillPriority = (int)skillR.Priority,
                                    skillProbe = (int)skillR.Probe,
                                });
                            }
                        }

                        // 4) 카드의 스탯정보 설정
                        int AddATK = (int)CaradStatInfo.ATK;
                        int AddHP = (int)CaradStatInfo.HP;

                        // 컬렉션 보너스 : 초월 레벨에 의한 보정
                        if (pair.Value._RankInfo != null)
                        {
                            AddATK = (int)((float)AddATK * pair.Value._RankInfo.StatAdd);
                        }

                        // 이벤트 보너스
                        if (pair.Value._SeasonInfo != null)
                        {
                            AddATK = (int)((float)AddATK * pair.Value._SeasonInfo.SeasonMultiple);
                        }

                        if (CheckHolyID == CaradR.HolyID)
                        {
                            SameHolyCnt++;
                            SubCnt++;
                        }

                        // 컬렉션 보너스 : 초월 레벨에 의한 보정
                        if (pair.Value._RankInfo != null)
                        {
                            AddHP = (int)((float)AddHP * pair.Value._RankInfo.StatAdd);
                        }

                        this.figure.statBase.ATK += AddATK;
                        this.figure.statBase.HP += AddHP;
                    }
                    break;
            } // end switch.
        } // end foreach.

        // 홀리 체킹 마무리
        // 1) 같은 홀리ID 2개 이상 : 같은 홀리 보너스
        if (figure.HolyR != null && SameHolyCnt >= figure.HolyR.SameHolyCnt)
        {
            figure.statBase.addRate_ATK += figure.HolyR.SameHolyValue;
            figure.statBase.addRate_HP += figure.HolyR.SameHolyValue;
        }

        // 2) 용사 카드 중 같은 홀리ID 2개 이상 : 주속성 증폭
        if (figure.HolyR != null && MainCnt >= figure.HolyR.MainCnt)
        {
            figure.statBase.addRate_ATK += figure.HolyR.MainValue;
        }

        // 3) 수호신 카드 중 같은 홀리ID 2개 이상 : 부속성 증폭
        if (figure.HolyR != null && SubCnt >= figure.HolyR.SupportCnt)
        {
            figure.statBase.addRate_HP += figure.HolyR.SupportValue;
        }

        //---
        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in partys)
        {
            // 인벤토리 데이터
            InventoryData Data = pair.Value.data as InventoryData;

            if (null == Data)
                continue;

            switch (Data.GetItemType)
            {
                case ItemType.Elemental:
                    {
                        CaradR = pair.Value._cardInfo;
                        if (null == CaradR)
                        {
                            continue;
                        }
                        // The elemental's general skill group gives a SkillID, which is looked up
                        // in CT_ElementalSkillInfos; a missing row skips the card. AddSkillRate is
                        // scaled by 0.01 and summed, so two elementals with 20 and 15 add 0.35 to
                        // addSR.
                        CT_SkillListInfos.Row stadyR = CT_SkillListInfos.I.Find("SkillGroupID", CaradR.GeneralSkillID);
                        CT_ElementalSkillInfos.Row instanceR = CT_ElementalSkillInfos.I.Find("ElementalSkillID", stadyR.SkillID);
                        if (null == instanceR)
                        {
                            continue;
                        }

                        figure.statBase.addSR += (instanceR.AddSkillRate * 0.01f);
                    }
                    break;

                case ItemType.Artifact:
                    {
                        CaradR = pair.Value._cardInfo;
                        if (null == CaradR)
                        {
                            continue;
                        }

                        // An artifact's skill group may have several rows, and each row's artifact
                        // skill is applied. A null or empty group skips the card.
                        List<CT_SkillListInfos.Row> stadyR = CT_SkillListInfos.I.Finds("SkillGroupID", CaradR.GeneralSkillID);
                        if (null == stadyR || 0 >= stadyR.Count)
                        {
                            continue;
                        }

                        foreach (CT_SkillListInfos.Row item in stadyR)
                        {
                            CT_ArtifactSkillInfos.Row _artifact = CT_ArtifactSkillInfos.I[(long)item.SkillID];

                            switch (_artifact.ArtifactSkillType)
                            {
                                // AttackIncrease and DamageDecrease both feed the ATK modifiers.
                                // Ab adds Value as a flat bonus, while Per adds Value * 0.01 to
                                // the rate, so Per 10 adds 0.1. Any other value type adds nothing.
                                case ArtifactSkillType.AttackIncrease:
                                case ArtifactSkillType.DamageDecrease:
                                    {
                                        if (SkillValueType.Ab == _artifact.SkillValueType)
                                        {
                                            figure.statBase.addATK += _artifact.Value;
                                        }
                                        else if (SkillValueType.Per == _artifact.SkillValueType)
                                        {
                                            figure.statBase.addRate_ATK += _artifact.Value * 0.01f;
                                        }
                                    }
                                    break;
                                case ArtifactSkillType.HPIncrease:
                                    {
                                        if (SkillValueType.Ab == _artifact.SkillValueType)
                                        {
                                            figure.statBase.addHP += _artifact.Value;
                                        }
                                        else if (SkillValueType.Per == _artifact.SkillValueType)
                                        {
                                            figure.statBase.addRate_HP += _artifact.Value * 0.01f;
                                        }
                                    }
                                    break;
                                // DEF is always added flat, while CP and RES are always scaled by
                                // 0.01, whatever SkillValueType says.
                                case ArtifactSkillType.DEFIncrease:
                                    {
                                        figure.statBase.addDEF += _artifact.Value;
                                    }
                                    break;
                                case ArtifactSkillType.CPIncrease:
                                    {
                                        figure.statBase.addCP += _artifact.Value * 0.01f;
                                    }
                                    break;
                                case ArtifactSkillType.RESIncrease:
                                    {
                                        figure.statBase.addRES += _artifact.Value * 0.01f;
                                    }
                                    break;
                            } //<< end switch : SkillAffectType
                        } //<< end foreach.
                    }
                    break;
            } //<< end switch : ItemType.
        }

        //---
        // 패시브 스킬
        for (int i = 0; i < this.collectSkillPassive.Count; ++i)
        {
            skillR = CT_SkillInfos.I[this.collectSkillPassive[i].skillID];
            if (null != skillR)
            {
                switch (skillR.SkillType)
                {
                    case Table.Enumerations.SkillAffectType.PSBlindRes:     // 암흑 저항
                        {
                            if (this.figure.statBase.BLINDRES < skillR.SkillValue)
                            {
                                this.figure.statBase.BLINDRES = skillR.SkillValue;
                                this.figure.statBase.BLINDSKILL = skillR;
                            }
                        }
                        break;
                    case Table.Enumerations.SkillAffectType.PSChaosRes:     // 혼미 저항
                        {
                            if (this.figure.statBase.CHAOSRES < skillR.SkillValue)
                            {
                                this.figure.statBase.CHAOSRES = skillR.SkillValue;
                                this.figure.statBase.CHAOSSKILL = skillR;
                            }
                        }
                        break;
                    case Table.Enumerations.SkillAffectType.PSCharmRes:     // 매혹 저항
                        {
                            if (this.figure.statBase.CHARMRES < skillR.SkillValue)
                            {
                                this.figure.statBase.CHARMRES = skillR.SkillValue;
                                this.figure.statBase.CHARMSKILL = skillR;
                            }
                        }
                        break;
                    case Table.Enumerations.SkillAffectType.PSFrozenRes:    // 동결 저항
                        {
                            if (this.figure.statBase.FREEZRES < skillR.SkillValue)
                            {
                                this.figure.statBase.FREEZRES = skillR.SkillValue;
                                this.figure.statBase.FREEZSKILL = skillR;
                            }
                        }
                        break;
                    case Table.Enumerations.SkillAffectType.PSSilenceRes:   // 침묵 저항
                        {
                            if (this.figure.statBase.SILENCERES < skillR.SkillValue)
                            {
                                this.figure.statBase.SILENCERES = skillR.SkillValue;
                                this.figure.statBase.SILENCESKILL = skillR;
                            }
                        }
                        break;
                }
            }
        }

        // The backups are taken only after every skill has been collected.
        this.backUpSkillMain.AddRange(this.collectSkillMain);
        this.backUpSkillSupport.AddRange(this.collectSkillSupport);

        // ApplyStatusExtend runs on statBase before CopyAll, so statPlay starts as a copy of the
        // finished base stats.
        this.figure.statBase.ApplyStatusExtend();
        this.figure.statPlay.CopyAll(this.figure.statBase);
    }

    //---
    void GenerateMonsterInfo()
    {
        // Every MonsterData slot supplies skills from its skill group, plus HP, ATK, DEF and RES.
        // Holy bonuses and passive resistances follow, then the backups and the copy into
        // statPlay. Unlike the user path, there is no Elemental/Artifact pass and no expiry check.
        this.BattleCacheClear();

        // 홀리 체킹
        Table.Enumerations.HolyID CheckHolyID = Table.Enumerations.HolyID.None;
        int SameHolyCnt = 0;
        int MainCnt = 0;
        int SubCnt = 0;
        if (figure.HolyR != null)
            CheckHolyID = figure.HolyR.AddHpAtom;

        bool TrySetFirstSkillData = false;

        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in partys)
        {
            // 인벤토리 데이터
            MonsterData Data = pair.Value.data as MonsterData;
            if (null == Data) continue;

            CT_EnemyInfos.Row monsterR = pair.Value._monsterInfo;
            CT_EnemyStatInfos.Data monsterStatR = pair.Value._monsterStatInfo;
            // The monster's skill group may list any number of rows; each is sorted below by
            // BattleProcess and UseType.
            List<CT_SkillListInfos.Row> stady = CT_SkillListInfos.I.Finds("SkillGroupID", monsterR.SkillGroupID);

            // 보스몬스터는 0번째 슬롯에만 존재합니다.
            if (0 == (int)pair.Key)
            {
                figure.statBase.SR = monsterR.SkillRate * 0.01f;
            }

            // 1-1) 스킬 조각이 있는경우
            for (int i = 0; i < stady.Count; ++i)
            {
                CT_SkillInfos.Row skillR = CT_SkillInfos.I[stady[i].SkillID];

                // The flag keeps the first skill found from being replaced by later ones. The
                // skill is still sorted into the lists below as usual.
                if (false == string.IsNullOrEmpty(skillR.CollectionNotice)
                    && false == TrySetFirstSkillData)
                {
					bossFirstSkill = new sysSkillInfo () 
					{
						deckIndex = pair.Key,
						skillID = (int)skillR.SkillID,
						skillPriority = (int)skillR.Priority,
						skillProbe = (int)skillR.Probe,
					};

                    TrySetFirstSkillData = true;
                }

                //---
                if (stady[i].BattleProcess == CT_SkillListInfos.BATTLE_PROCESS.ACTIVE)
                {
                    if (skillR.UseType == SkillType.Main)
                    {
                        this.collectSkillMain.Add(new sysSkillInfo()
                        {
                            deckIndex = pair.Key,
                            skillID = (int)skillR.SkillID,
                            skillPriority = (int)skillR.Priority,
                            skillProbe = (int)skillR.Probe,
                        });
                    }
                    else if (skillR.UseType == SkillType.Support)
                    {
                        this.collectSkillSupport.Add(new sysSkillInfo()
                        {
                            deckIndex = pair.Key,
                            skillID = (int)skillR.SkillID,
                            skillPriority = (int)skillR.Priority,
                            skillProbe = (int)skillR.Probe,
                        });
                    }
                }
                else if (stady[i].BattleProcess == CT_SkillListInfos.BATTLE_PROCESS.PASSIVE)
                {
                    this.collectSkillPassive.Add(new sysSkillInfo()
                    {
                        deckIndex = pair.Key,
                        skillID = (int)skillR.SkillID,
                        skillPriority = (int)skillR.Priority,
                        skillProbe = (int)skillR.Probe,
                    });
                }
            } //<< end for skill list

            // 1-2) 카드의 스탯정보 설정
            // 홀리 체킹
            CT_CardInfos.Row cardR = CT_CardInfos.I[(long)monsterR.CardID];
            // The holy id comes from the card row linked by monsterR.CardID, while the
            // Main/Support split reads the party's _cardInfo.
            if (CheckHolyID == cardR.HolyID)
            {
                SameHolyCnt++;
                if (pair.Value._cardInfo.ItemType == Table.Enumerations.ItemType.Main)
                    MainCnt++;
                else if (pair.Value._cardInfo.ItemType == Table.Enumerations.ItemType.Support)
                    SubCnt++;
            }

            // 표기된 수치를 그대로 사용하므로.
            // 보정은 크리에이팅에서만 이루어져야 함
            int AddHP = (int)monsterStatR.HP;
            // As in the user path, the rank multiplier scales only this monster's stats before
            // they are added to the total.
            if (pair.Value._RankInfo != null)
            {
                AddHP = (int)((float)AddHP * (pair.Value._RankInfo.StatAdd));
            }
            // statBase.HP ends as the sum of every monster slot's truncated HP.
            figure.statBase.HP += AddHP;

            int AddATK = (int)monsterStatR.ATK;
            if (pair.Value._RankInfo != null)
            {
                AddATK = (int)((float)AddATK * (pair.Value._RankInfo.StatAdd));
            }

            // 몬스터에 대한 이벤트 보너스는 없으므로 우선 적용되있는 switch문 상태를 유지합니다.
            if (pair.Value._SeasonInfo != null)
            {
                // SeasonMultiple also scales this monster's ATK, after the rank multiplier.
                AddATK = (int)((float)AddATK * (pair.Value._SeasonInfo.SeasonMultiple));
            }
            figure.statBase.ATK += AddATK;

            // DEF and RES are taken as listed, with no multiplier, and summed over all monsters.
            figure.statBase.DEF += monsterStatR.DEF;
            figure.statBase.RES += monsterStatR.RES;
        }

        // 홀리 체킹 마무리
        // 1) 같은 홀리ID 2개 이상 : 같은 홀리 보너스
        if (null != figure.HolyR && SameHolyCnt >= figure.HolyR.SameHolyCnt)
        {
            figure.statBase.addRate_ATK += figure.HolyR.SameHolyValue;
            figure.statBase.addRate_HP += figure.HolyR.SameHolyValue;
        }

        // 2) 용사 카드 중 같은 홀리ID 2개 이상 : 주속성 증폭
        if (null != figure.HolyR && MainCnt >= figure.HolyR.MainCnt)
        {
            figure.statBase.addRate_ATK += figure.HolyR.MainValue;
        }

        // 3) 수호신 카드 중 같은 홀리ID 2개 이상 : 부속성 증폭
        if (null != figure.HolyR && SubCnt >= figure.HolyR.SupportCnt)
        {
            figure.statBase.addRate_HP += figure.HolyR.SupportValue;
        }

        // Same highest-value rule as the user path, but this side reads BuffValue where the user
        // side reads SkillValue.
        for (int i = 0; i < this.collectSkillPassive.Count; ++i)
        {
            CT_SkillInfos.Row skillR = CT_SkillInfos.I[this.collectSkillPassive[i].skillID];

            if (null != skillR)
            {
                switch (skillR.SkillType)
                {
                    case SkillAffectType.PSBlindRes:     // 암흑 저항
                        {
                            if (figure.statBase.BLINDRES < skillR.BuffValue)
                            {
                                figure.statBase.BLINDRES = skillR.BuffValue;
                                figure.statBase.BLINDSKILL = skillR;
                            }
                        }
                        break;
                    case SkillAffectType.PSChaosRes:     // 혼미 저항
                        {
                            if (figure.statBase.CHAOSRES < skillR.BuffValue)
                            {
                                figure.statBase.CHAOSRES = skillR.BuffValue;
                                figure.statBase.CHAOSSKILL = skillR;
                            }
                        }
                        break;
                    case SkillAffectType.PSCharmRes:     // 매혹 저항
                        {
                            if (figure.statBase.CHARMRES < skillR.BuffValue)
                            {
                                figure.statBase.CHARMRES = skillR.BuffValue;
                                figure.statBase.CHARMSKILL = skillR;
                            }
                        }
                        break;
                    case SkillAffectType.PSFrozenRes:    // 동결 저항
                        {
                            if (figure.statBase.FREEZRES < skillR.BuffValue)
                            {
                                figure.statBase.FREEZRES = skillR.BuffValue;
                                figure.statBase.FREEZSKILL = skillR;
                            }
                        }
                        break;
                    case SkillAffectType.PSSilenceRes:   // 침묵 저항
                        {
                            if (figure.statBase.SILENCERES < skillR.BuffValue)
                            {
                                figure.statBase.SILENCERES = skillR.BuffValue;
                                figure.statBase.SILENCESKILL = skillR;
                            }
                        }
                        break;
                }
            }
        } //<< end for skill passive list

        this.backUpSkillMain.AddRange(this.collectSkillMain);
        this.backUpSkillSupport.AddRange(this.collectSkillSupport);

        // Same finishing order as the user path: statBase is extended, then copied into statPlay.
        this.figure.statBase.ApplyStatusExtend();
        this.figure.statPlay.CopyAll(this.figure.statBase);
    }

    /// <summary>
    /// Saves the boss pattern position for RollbackCurrentPattern. The turn list is copied into a
    /// new List, so later Clear or AddRange calls on collectBossTurn leave the backup unchanged.
    /// </summary>
    public void BackupCurrentPattern()
    {
        this.collectBossTurnBackup = new List<sysRaidTurnInfo>(this.collectBossTurn);
        this.curBossTurnIdxBackup = this.curBossTurnIdx;
        this.currentBossRuleTypeBackup = this.currentBossRuleType;
        this.isLoopPatternBackup = this.isLoopPattern;
    }

    public void RollbackCurrentPattern()
    {
        // Without a prior backup nothing changes. The backup is not consumed, so rolling back
        // twice restores the same state both times.
        if(this.collectBossTurnBackup == null) return;

        // The live list is refilled in place instead of being replaced, so it stays a separate
        // object from the backup list.
        this.collectBossTurn.Clear();
        this.collectBossTurn.AddRange(this.collectBossTurnBackup);

        this.curBossTurnIdx = this.curBossTurnIdxBackup;
        this.currentBossRuleType = this.currentBossRuleTypeBackup;
        this.isLoopPattern = this.isLoopPatternBackup;
    }

    /// <summary>
    /// Total number of turns in the pattern, including those already handed out.
    /// </summary>
    public int RaidBossTurnCount
    {
        get { return this.collectBossTurn.Count; }
    }


    /// <summary>
    /// Reads the boss from the ElementalSlot party, which must exist and hold MonsterData, because
    /// the dictionary indexer throws on a missing key. Returns true only when the boss has a raid
    /// row and its pattern has a FirstStrike rule.
    /// </summary>
    public bool CheckHaveFirstStrike()
    {
        MonsterData monsterData = partys[SSL.DeckSlotNum.ElementalSlot].data as MonsterData;

        CT_RaidBossInfos.Row bossInfoR = CT_RaidBossInfos.I[monsterData.ID];

        if (bossInfoR == null)
        {
            return false;
        }

        // The rule is looked up on two columns at once: the boss's BossPatternID and the
        // FirstStrike rule type.
        CT_PatternRuleInfos.Row pattenrRuleR =
            CT_PatternRuleInfos.I.Find(new string[] { "PatternRuleID", "SocialRaidRuleType" },
                                              new object[] { bossInfoR.BossPatternID, SocialRaidRuleType.FirstStrike });
        if (pattenrRuleR == null)
        {
            return false;
        }

        return true;
    }

    // --- 
    public sysRaidTurnInfo PopRaidBossTurn()
    {
        // Hands out turns in order and always advances the index. Past the end it returns a new
        // turn of type Empty with an empty message. For example, with 3 turns the calls return
        // turns 0, 1 and 2, then Empty on every later call while the index goes on to 4, 5 and so
        // on.
        int curIdx = this.curBossTurnIdx;
        ++this.curBossTurnIdx;

        if (curIdx < this.collectBossTurn.Count)
        {
            return this.collectBossTurn[curIdx];
        }
        else
        {
            sysRaidTurnInfo Empty = new sysRaidTurnInfo();
            Empty.turnType = SocialRaidTurnType.Empty;
            Empty.turnMessage = string.Empty;
            return Empty;
        }
    }

    // --- 주도권 스킬의 확보
    // 주도권 스킬 우선순위 적용에 맞추어 수정
    void GenerateMomentumInfo()
    {
        // Picks up to three momentum skills. The first Main pick tries link, hidden, then active;
        // the second Main pick tries hidden, active, then link; the Support pick tries link,
        // hidden, then active. ChooseMomentumSkillHidden returns false, so each pick in practice
        // falls to its other two choices. A pick that finds nothing adds nothing, leaving zero to
        // three entries.
        this.collectSkillMomentum.Clear();

        List<SSL.DeckSlotNum> ignoreList = new List<SSL.DeckSlotNum>();
        List<SSL.DeckSlotNum> LinkList = new List<SSL.DeckSlotNum>();
        List<SSL.DeckSlotNum> CRIList = new List<SSL.DeckSlotNum>();

        ignoreList.Clear();
        LinkList.Clear();
        CRIList.Clear();

        //---
        sysSkillInfo skillInfoLink = new sysSkillInfo();
        // Each chooser skips the slots in the list passed to it, and the chosen slot is added to
        // that same list. The three lists are separate, so one slot can be chosen by two different
        // choosers. For example, a single Main card with a complete link and a general skill
        // yields its link skill first and its general skill second.
        if (this.ChooseMomentumSkillLink(ItemType.Main, ignoreList, ref skillInfoLink))
        {
            this.collectSkillMomentum.Add(skillInfoLink);
            ignoreList.Add(skillInfoLink.deckIndex);
        }
        else if (this.ChooseMomentumSkillHidden(ItemType.Main, LinkList, ref skillInfoLink))
        {
            this.collectSkillMomentum.Add(skillInfoLink);
            LinkList.Add(skillInfoLink.deckIndex);
        }
        else if (this.ChooseMomentumSkillActive(ItemType.Main, CRIList, ref skillInfoLink))
        {
            this.collectSkillMomentum.Add(skillInfoLink);
            CRIList.Add(skillInfoLink.deckIndex);
        }
        else
        {
            // Setting the local to null affects only this variable; nothing was added to the list
            // on this branch.
            skillInfoLink = null;
        }

        //---
        sysSkillInfo skillInfoHidden = new sysSkillInfo();
        if (this.ChooseMomentumSkillHidden(ItemType.Main, LinkList, ref skillInfoHidden))
        {
            this.collectSkillMomentum.Add(skillInfoHidden);
            LinkList.Add(skillInfoHidden.deckIndex);
        }
        else if (this.ChooseMomentumSkillActive(ItemType.Main, CRIList, ref skillInfoHidden))
        {
            this.collectSkillMomentum.Add(skillInfoHidden);
            CRIList.Add(skillInfoHidden.deckIndex);
        }
        else if (this.ChooseMomentumSkillLink(ItemType.Main, ignoreList, ref skillInfoHidden))
        {
            this.collectSkillMomentum.Add(skillInfoHidden);
            ignoreList.Add(skillInfoHidden.deckIndex);
        }
        else
        {
            skillInfoHidden = null;
        }

        //---
        sysSkillInfo skillSupport = new sysSkillInfo();
        // The Support pick uses the same lists, but those lists hold only Main slots, so they
        // never block a Support card.
        if (this.ChooseMomentumSkillLink(ItemType.Support, ignoreList, ref skillSupport))
        {
            this.collectSkillMomentum.Add(skillSupport);
            ignoreList.Add(skillSupport.deckIndex);
        }
        else if (this.ChooseMomentumSkillHidden(ItemType.Support, LinkList, ref skillSupport))
        {
            this.collectSkillMomentum.Add(skillSupport);
            LinkList.Add(skillSupport.deckIndex);
        }
        else if (this.ChooseMomentumSkillActive(ItemType.Support, CRIList, ref skillSupport))
        {
            this.collectSkillMomentum.Add(skillSupport);
            CRIList.Add(skillSupport.deckIndex);
        }
        else
        {
            skillSupport = null;
        }
    }

    /// <summary>
    /// Fills outSkill from the general skill of the first slot, in enumeration order, that meets
    /// three conditions: it is not in ignoreList, it holds an InventoryData card of findType, and
    /// its GeneralSkillID is nonzero. outSkill changes only on success, and a null ignoreList skips
    /// nothing.
    /// </summary>
    bool ChooseMomentumSkillActive(ItemType findType, List<SSL.DeckSlotNum> ignoreList, ref sysSkillInfo outSkill)
    {
        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in this.partys)
        {
            // 인벤토리 데이터
            if (ignoreList != null)
            {
                // Linear search of ignoreList; a match skips this slot.
                bool pass = false;
                foreach (SSL.DeckSlotNum _index in ignoreList)
                {
                    if (_index == pair.Key)
                    {
                        pass = true;
                        break;
                    }
                }

                if (pass) continue;
            }

            InventoryData Data = pair.Value.data as InventoryData;
            if (Data != null)
            {
                if (Data.GetItemType == findType)
                {
                    CT_CardInfos.Row CaradR = pair.Value._cardInfo;
                    if (null == CaradR) continue;

                    if (0 != CaradR.GeneralSkillID)
                    {
                        // Every nonzero GeneralSkillID reaching this point must resolve to a skill
                        // group row and a skill row, since both are read directly.
                        CT_SkillInfos.Row skillR = CT_SkillInfos.I[
                            (long)CT_SkillListInfos.I.Find("SkillGroupID", CaradR.GeneralSkillID).SkillID];

                        // Fields are overwritten in place on the caller's object; isLink is not
                        // touched here and keeps its current value.
                        outSkill.deckIndex = pair.Key;
                        outSkill.skillID = (int)skillR.SkillID;
                        outSkill.skillPriority = (int)skillR.Priority;
                        outSkill.skillProbe = (int)skillR.Probe;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns, with isLink set, the link skill of the first slot of findType, not in ignoreList,
    /// whose link pieces are all held by other slots. As in GenerateUserInfo, the first missing
    /// piece ends the check for that card, and the search moves on to the next slot.
    /// </summary>
    bool ChooseMomentumSkillLink(ItemType findType, List<SSL.DeckSlotNum> ignoreList, ref sysSkillInfo outSkill)
    {
        SSL.DeckSlotNum FindDeckIndex = SSL.DeckSlotNum.ElementalSlot;
        List<SSL.DeckSlotNum> LinkDeckList = new List<SSL.DeckSlotNum>();
        bool LinkCheck = false;
        CT_CardInfos.Row CaradR = null;
        CT_SkillInfos.Row skillR = null;

        foreach (KeyValuePair<SSL.DeckSlotNum, sysBattleParty> pair in this.partys)
        {
            // 인벤토리 데이터
            if (ignoreList != null)
            {
                bool pass = false;
                foreach (SSL.DeckSlotNum _index in ignoreList)
                {
                    if (_index == pair.Key)
                    {
                        pass = true;
                        break;
                    }
                }

                if (pass) continue;
            }

            InventoryData Data = pair.Value.data as InventoryData;
            if (Data != null)
            {
                if (Data.GetItemType == findType)
                {
                    // 인벤토리 데이터
                    CaradR = pair.Value._cardInfo;
                    if (null == CaradR) continue;

                    LinkDeckList.Clear();

                    // 1) 링크 스킬 체크
                    if (0 != CaradR.LinkSkillID)
                    {
                        skillR = CT_SkillInfos.I[
                            (long)CT_SkillListInfos.I.Find("SkillGroupID", CaradR.LinkSkillID).SkillID];

                        List<CT_LinkListInfos.Row> LinkList =
                            CT_LinkListInfos.I.Finds("LinkListID", skillR.LinkListID);
                        LinkCheck = false;
                        for (int i = 0; i < LinkList.Count; i++)
                        {
                            // 1-1) 덱에서 넘식별자 중에 카드 아이디 찾아서 비교, 있으면 스킬 리스트에 등록
                            if (0 != LinkList[i].CardID)
                            {
                                LinkCheck = CheckLinkCard(pair.Key, (int)LinkList[i].CardID, out FindDeckIndex);
                                if (LinkCheck)
                                {
                                    // 자신은 제외
                                    LinkDeckList.Add(FindDeckIndex);
                                }
                                else break;
                            }
                        }

                        // 모든 조각이 충족되어 스킬 사용이 가능할경우 스킬 셋에 추가하게 됩니다.
                        if (true == LinkCheck && null != skillR)
                        {
                            outSkill.deckIndex = pair.Key;
                            outSkill.skillID = (int)skillR.SkillID;
                            outSkill.skillPriority = (int)skillR.Priority;
                            outSkill.skillProbe = (int)skillR.Probe;
                            outSkill.isLink = true;
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    bool ChooseMomentumSkillHidden(ItemType findType, List<SSL.DeckSlotNum> ignoreList, ref sysSkillInfo outSkill)
    {
        return false;
    }

    public void GenerateStatusInforamtion(CollectionType type)
    {
    }
}
