/*
 * Builds and animates one player's card deck in the battle UI. Each ReadyDeck overload takes the
 * player's cards, from party slots or from a BattleActor's main, support and assist decks. It
 * creates one thumbnail per card under the matching parent, spaces the thumbnails along x, waits
 * for each to prepare, stores the thumbnail back on its card, and preloads every holy-table deck
 * effect bundle. Each Active_DeckStart overload then plays one action: it raises the acting card,
 * spawns an effect under EffectRoot, pulses every thumbnail, waits, lowers the card and destroys
 * the effects. The thumbnail lists are filled only by ReadyDeck, so it has to run before the
 * Active calls, and Release empties them together with InstEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Battle용 Player의 덱을 컨트롤한다고 할까....
/// <summary>
/// [DOC : 20151214]
/// -> Player의 데이터를 가지고 있는다.
/// -> Player의 덱(카드슬롯)에 CardThumbnail을 생성한다.
/// -> Player의 덱은 MAIN과 SUPPORT로 왼쪽, 오른쪽에 출력된다.
/// -> MAIN과 SUPPORT는 상황에 따라 MAIN,SUPPORT 모두 출력해 준다.
/// -> 사이즈가 커지면 이전 사이즈로 줄여준다.(Tween을 적절히 사용해서 보완해 줌)
/// </summary>
public class ctrlBattle_PlayerDeck : sslControlUnit
{
    /// <summary>
    /// Prefab created once per card, and Awake needs it to be set before any deck can be built.
    /// </summary>
    public GameObject prefBattleThumbnail;

    /// <summary>
    /// Parent for main-deck thumbnails; supportDeck and assistDeck below take support cards and
    /// assist-slot cards, and Awake does not check assistDeck.
    /// </summary>
    public GameObject mainDeck;
    public GameObject supportDeck;
    public GameObject assistDeck;

    /// <summary>
    /// Horizontal gap between thumbnails in one deck; the third thumbnail added to a list gets x +=
    /// 2 * 145 = 290 on top of the prefab's own local position.
    /// </summary>
    public float ThumbnailOffset = 145.0f;
    public float TurnOffset = 10.0f;
    public float DeckToggleDuring = 1.0f;

    /// <summary>
    /// Widget handed to the ctrlRenderQueuePack of each effect spawned by Active_DeckStart.
    /// </summary>
    public UISprite EffectWidget;
    public GameObject EffectRoot;
    /// <summary>
    /// Effects spawned during one Active_DeckStart call; they are destroyed and the list emptied at
    /// the end of that call, and Release empties it as well.
    /// </summary>
    public List<GameObject> InstEffect = new List<GameObject>();

    /// <summary>
    /// Set only in Awake; while false, both ReadyDeck overloads return at once and the thumbnail
    /// lists stay empty.
    /// </summary>
    private bool isValid = false;
    private Table.Enumerations.ItemType curTopDeck = Table.Enumerations.ItemType.Main;
    /// <summary>
    /// In both ReadyDeck overloads, assist-slot main cards are added here too, so they pulse and
    /// are released along with the main deck.
    /// </summary>
    private List<ctrlBattle_CardThumbnail> mainThumbnails = new List<ctrlBattle_CardThumbnail>();
    private List<ctrlBattle_CardThumbnail> supportThumbnails = new List<ctrlBattle_CardThumbnail>();    


    /// <summary>
    /// Each thumbnail's own Release is awaited before its GameObject is destroyed, one at a time.
    /// The lists are cleared only after the loops, because removing items inside a foreach would
    /// throw, and base.Release runs last.
    /// </summary>
    public override IEnumerator Release() {
        foreach (var mobj in mainThumbnails) {
            yield return StartCoroutine(mobj.Release());
            Destroy(mobj.gameObject);
        }
        foreach (var sobj in supportThumbnails) {
            yield return StartCoroutine(sobj.Release());
            Destroy(sobj.gameObject);
        }
        foreach (var eobj in InstEffect) {
            Destroy(eobj.gameObject);
        }
        mainThumbnails.Clear();
        supportThumbnails.Clear();
        InstEffect.Clear();

        yield return StartCoroutine(base.Release());
    }

    /// <summary>
    /// base.Awake runs first, then the deck is marked usable only when the prefab and both the main
    /// and support parents are assigned.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        if (prefBattleThumbnail != null &&
            mainDeck != null && supportDeck != null) {
            isValid = true;
        }
    }

    #region [ Battle Ready ]

    //Player 개체가 플레이어의 Deck의 주인이다.
    public IEnumerator ReadyDeck(sysBattlePlayer user) {
        if (isValid == false)
            yield break;

        //----------------------------------------
        mainThumbnails.Clear();
        // Emptying the lists restarts the offset count at zero, so the first new thumbnail sits at
        // the prefab's own position.
        supportThumbnails.Clear();

        //----------------------------------------
        //PartySlotData에서  info의 CardID와  info.GetItemType에 따라서 각각 CardData를 받아서 CardThumbnail을 만들어줌
        foreach (var party in user.partys) {
            // Slots whose data is not InventoryData get no thumbnail.
            InventoryData info = party.Value.data as InventoryData;
            if (info != null) {
                ctrlBattle_CardThumbnail thumbnail = null;

                // Item types other than Main and Support fall through the switch and create
                // nothing.
                switch (info.GetItemType) {
                case Table.Enumerations.ItemType.Main:
					{
						GameObject newThumbnail = null;

                        // Assist-slot cards go under assistDeck with no x offset, but they are
                        // still counted in mainThumbnails, so a later main card is pushed one
                        // extra step. For example, if the assist slot is enumerated first, the
                        // next main card gets x += 145. The order depends on how user.partys is
                        // enumerated.
                        if (party.Key == SSL.DeckSlotNum.AssistSlot) {
                            newThumbnail = NGUITools.AddChild(assistDeck.gameObject, prefBattleThumbnail);
                            newThumbnail.name = info.CardID.ToString();
                            thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                        }
                        else {
                            newThumbnail = NGUITools.AddChild(mainDeck.gameObject, prefBattleThumbnail);
                            if (newThumbnail != null) {
                                newThumbnail.name = info.CardID.ToString();

                                Vector3 pos = newThumbnail.transform.localPosition;
                                // The offset comes from the current list count. The first main
                                // card is at +0, the second at +145, and so on.
                                pos.x += (mainThumbnails.Count * ThumbnailOffset);
                                newThumbnail.transform.localPosition = pos;

                                thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                            }//if(newThumbnail)
                        }							
                    }

                    if (thumbnail != null) {
                        mainThumbnails.Add(thumbnail);

                        // Each thumbnail is fully prepared before the next one is created, so
                        // cards appear one after another.
                        yield return StartCoroutine(thumbnail.ReadyThumbnail(info, Table.Enumerations.ItemType.Main));
                        // This back-reference is what Active_DeckStart(BattleTurnContent) reads
                        // through partys[deckSlotNum].card2D to find the acting thumbnail.
                        party.Value.card2D = thumbnail;
                    }//if(thumbnail)

                    break;
                case Table.Enumerations.ItemType.Support:
					{
                        GameObject newThumbnail = null;

                        // Support cards in the assist slot follow the same rule as main ones,
                        // except that they are counted in supportThumbnails.
                        if (party.Key == SSL.DeckSlotNum.AssistSlot) {
                            newThumbnail = NGUITools.AddChild(assistDeck.gameObject, prefBattleThumbnail);

                            if (newThumbnail != null) {
                                newThumbnail.name = info.CardID.ToString();
                                thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                            }//if(newThumbnail)
                        }
                        else {
                            newThumbnail = NGUITools.AddChild(supportDeck.gameObject, prefBattleThumbnail);

                            if (newThumbnail != null) {
                                newThumbnail.name = info.CardID.ToString();

                                Vector3 pos = newThumbnail.transform.localPosition;
                                // Same offset rule as the main deck, counted separately, so main
                                // and support both start at +0 under their own parents.
                                pos.x += (supportThumbnails.Count * ThumbnailOffset);
                                newThumbnail.transform.localPosition = pos;

                                thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                            }//if(newThumbnail)
                        }
                    }

                    if (thumbnail != null) {
                        supportThumbnails.Add(thumbnail);

                        yield return StartCoroutine(thumbnail.ReadyThumbnail(info, Table.Enumerations.ItemType.Support));
                        party.Value.card2D = thumbnail;
                    }//if(thumbnail)
                    break;
                }//switch

            }//if
        }//foreach - paryt

        //----------------------------------------
        foreach (var data in Dorvaria.Japan.CT_HolyInfos.I) {
            var holyRecord = (Dorvaria.Japan.CT_HolyInfos.Row)data.Value;
            if (string.IsNullOrEmpty(holyRecord.DeckEffect) == false &&
                EffectRoot != null) {
                yield return StartCoroutine(
                    LoadBundle(SSL.ePathT.Effect, holyRecord.DeckEffect));
            }
        }
    }

    /// <summary>
    /// Builds the deck from a BattleActor, in order: main cards, then support cards, then the
    /// single assist card.
    /// </summary>
    public IEnumerator ReadyDeck(SSL.Battle.BattleActor player) {
        if (isValid == false) {
            yield break;
        }

        //----------------------------------------
        mainThumbnails.Clear();
        supportThumbnails.Clear();

        //----------------------------------------
        #region [ Main Deck]
        List<SSL.Battle.BattleCard> main = player.GetMainDeck();
        // An empty or missing main deck ends the whole coroutine, so support, assist and effect
        // preloading are skipped too.
        if (main == null || main.Count == 0) {
            yield break;
        }
        // The offset uses the thumbnail count, not i, so skipped cards leave no gap. If main[1]
        // has no InventoryData, main[2] lands at +145 instead of +290.
        for (int i = 0; i < main.Count; i++) {
            InventoryData data = main[i].Data as InventoryData;
            if (data == null) {
                continue;
            }
            {//ctrlBattle_CardThumbnail
                ctrlBattle_CardThumbnail thumbnail = null;

                GameObject newThumbnail = NGUITools.AddChild(mainDeck.gameObject, prefBattleThumbnail);
                if (newThumbnail != null) {
                    newThumbnail.name = data.CardID.ToString();

                    Vector3 pos = newThumbnail.transform.localPosition;
                    pos.x += (mainThumbnails.Count * ThumbnailOffset);
                    newThumbnail.transform.localPosition = pos;

                    thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                }//if(newThumbnail)
                
                if (thumbnail != null) {
                    mainThumbnails.Add(thumbnail);

                    yield return StartCoroutine(thumbnail.ReadyThumbnail(data, Table.Enumerations.ItemType.Main));
                    // Active_DeckStart(actor, card, ...) later reads this through card.Card2D.
                    main[i].Card2D = thumbnail;
                }//if(thumbnail)
            }//ctrlBattle_CardThumbnail
        }//for
        #endregion


        //----------------------------------------
        #region [ Support Deck]
        List<SSL.Battle.BattleCard> support = player.GetSupportDeck();
        // Unlike the main deck, a missing support deck does not stop the coroutine.
        if (support != null && support.Count > 0) {
            for (int i = 0; i < support.Count; i++) {
                InventoryData data = support[i].Data as InventoryData;
                if (data == null) {
                    continue;
                }
                {
                    ctrlBattle_CardThumbnail thumbnail = null;

                    GameObject newThumbnail = NGUITools.AddChild(supportDeck.gameObject, prefBattleThumbnail);

                    if (newThumbnail != null) {
                        newThumbnail.name = data.CardID.ToString();

                        Vector3 pos = newThumbnail.transform.localPosition;
                        pos.x += (supportThumbnails.Count * ThumbnailOffset);
                        newThumbnail.transform.localPosition = pos;

                        thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
                    }//if(newThumbnail)
                   

                    if (thumbnail != null) {
                        supportThumbnails.Add(thumbnail);

                        yield return StartCoroutine(thumbnail.ReadyThumbnail(data, Table.Enumerations.ItemType.Support));
                        support[i].Card2D = thumbnail;
                    }//if(thumbnail)
                }
            }//for
        }//if
        #endregion


        //----------------------------------------
        #region [ Assist Deck]
        SSL.Battle.BattleCard assist = player.GetAssistCard();
        // The assist card gets no x offset under assistDeck.
        if (assist != null && assist.Data != null) {
            InventoryData info = assist.Data as InventoryData;
            if (info != null) {
                ctrlBattle_CardThumbnail thumbnail = null;

                GameObject newThumbnail = NGUITools.AddChild(assistDeck.gameObject, prefBattleThumbnail);
                newThumbnail.name = info.CardID.ToString();

                thumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();

                if (thumbnail != null) {
                    // The assist thumbnail joins mainThumbnails after every main card, so it
                    // shifts no main offsets, and it is prepared as a Main item.
                    mainThumbnails.Add(thumbnail);

                    yield return StartCoroutine(thumbnail.ReadyThumbnail(info, Table.Enumerations.ItemType.Main));
                    assist.Card2D = thumbnail;
                }//if(thumbnail)
            }//if
        }//if
        #endregion

        //----------------------------------------
        foreach (var data in Dorvaria.Japan.CT_HolyInfos.I) {
            var holyRecord = (Dorvaria.Japan.CT_HolyInfos.Row)data.Value;
            if (string.IsNullOrEmpty(holyRecord.DeckEffect) == false &&
                EffectRoot != null) {
                yield return StartCoroutine(
                    LoadBundle(SSL.ePathT.Effect, holyRecord.DeckEffect));
            }
        }
    }
    #endregion



    /// <summary>
    /// Replays the action stored at the turn's current history index.
    /// </summary>
    public IEnumerator Active_DeckStart(BattleTurnContent turnData) {
        if (turnData == null) {
            yield break;
        }

        //Active가 일어난다면 이미 히스토리 상에서 데이터가 아주 조작된다.
        //Active은 데이터가 어떻든 기존 정보를 보여주기만 한다.

        var battledata = turnData.Historys[turnData.HistoryIndex];

        // Stays null when no skill card is chosen, and then the raise-up and lower-down steps are
        // skipped.
        ctrlBattle_CardThumbnail selectThumbnail = null;
        string selectDeckEffect = string.Empty;

        //기본 상단 효과.
        sslProcess.I.Sound.Play_Sound(5007);

        //상대방 Linker 공격
        if (battledata.ex_AttackR != null) {
            // An attack record takes the CardEffect field of the holy entry looked up with 0; no
            // thumbnail is raised.
            selectDeckEffect = Dorvaria.Japan.CT_HolyInfos.I[0].CardEffect;
        }
        //내 공격자(Male, Female)의 Skill 공격
        else if (battledata.ex_SkillR != null) {
            // The acting thumbnail comes from the turn owner's party slot named in the history
            // entry, wired up by ReadyDeck.
            selectThumbnail = turnData.turnOwner.partys[battledata.deckSlotNum].card2D;
            if (selectThumbnail != null) {
                sslProcess.I.Sound.Play_Sound(5116); //손짓소리

                //deckLinks에 카드가 들어있으면(효과 적용긍외 스킬이라면)
                //선택된 Thumb의 카드들도 올라가고, 그렇지 않은 카드도 올라간다.
                if (battledata.ex_DeckLinks.Count > 0)
                    yield return StartCoroutine(
                        selectThumbnail.Active_CardRaiseUp(turnData));
                else
                    yield return StartCoroutine(
                        selectThumbnail.Active_CardRaiseUp(turnData));

                // Only these direct-attack skill types pick the owner's holy DeckEffect; any other
                // type leaves the effect empty, so none is spawned. This list has no DAPoison,
                // unlike the other overload.
                switch (battledata.ex_SkillR.SkillType) {
                case Table.Enumerations.SkillAffectType.DA:
				case Table.Enumerations.SkillAffectType.DABlood:
				case Table.Enumerations.SkillAffectType.DABurns:
				case Table.Enumerations.SkillAffectType.DASucking:
				case Table.Enumerations.SkillAffectType.DAFrozen:
					if (turnData.turnOwner.figure.HolyR != null)
                        selectDeckEffect = turnData.turnOwner.figure.HolyR.DeckEffect;
                    break;
                }//switch
            }//if
        }//if - attack

        //그리고 효과가 출력되어야 함.
        if (string.IsNullOrEmpty(selectDeckEffect) == false) {
            // Relies on ReadyDeck having preloaded this bundle; a missing asset just means no
            // effect is spawned.
            GameObject refEffect = this.GetBundleAsset<GameObject>(SSL.ePathT.Effect, selectDeckEffect);
            if (refEffect != null) {
                GameObject instEffect = NGUITools.AddChild(EffectRoot, refEffect);
                if (instEffect != null) {
                    InstEffect.Add(instEffect);
                    // The spawned effect is tied to EffectWidget through its ctrlRenderQueuePack.
                    ctrlRenderQueuePack packRQ = instEffect.GetComponent<ctrlRenderQueuePack>();
                    packRQ.SetWidget(EffectWidget);
                }//if
            }//if
        }//if

        //Deck에 올라가 있는 카드들 전부에 대해서 작업을 수행함(하단에서 작업 종료로 따로 뺴야 함)
        foreach (var thumbnail in mainThumbnails)
            StartCoroutine(thumbnail.Active_CardSizePingPong());

        // Pulses for both decks are started without waiting, so they run in parallel. The
        // coroutine then waits twice the first thumbnail's ActionScaleDuring; if it is 0.25, that
        // is 0.5 seconds. The main list is checked before the support list, and with no thumbnails
        // at all there is no wait.
        foreach (var thumbnail in supportThumbnails)
            StartCoroutine(thumbnail.Active_CardSizePingPong());

        //Action Finish까지 기다림
        if (mainThumbnails.Count > 0)
            yield return new WaitForSeconds(mainThumbnails[0].ActionScaleDuring * 2.0f);
        else if (supportThumbnails.Count > 0)
            yield return new WaitForSeconds(supportThumbnails[0].ActionScaleDuring * 2.0f);

        //AssistSlot이 제어
        if (selectThumbnail != null) {
            // The raised card comes back down only after the pulse wait.
            yield return StartCoroutine(
                selectThumbnail.Active_CardRaiseDown());
        }
            
        //Create된 Effect 제거
        if (InstEffect.Count > 0) {
            // Effects are destroyed immediately, so they are gone before the coroutine returns.
            // Clearing the list keeps Release and later calls from touching destroyed objects.
            for (int i = 0; i < InstEffect.Count; i++) {
                DestroyImmediate(InstEffect[i].gameObject, true);
            }
            InstEffect.Clear();
        }
    }

    /// <summary>
    /// Same sequence as the history overload, but driven by the given actor, card and skill row.
    /// </summary>
    public IEnumerator Active_DeckStart(SSL.Battle.BattleActor actor,
        SSL.Battle.BattleCard card, Dorvaria.Japan.CT_SkillInfos.Row skillR, List<SSL.Battle.BattleCard> linkCards) {

        ctrlBattle_CardThumbnail selectThumbnail = null;
        string selectDeckEffect = string.Empty;

        //기본 상단 효과.
        sslProcess.I.Sound.Play_Sound(5007);

        //내 공격자(Male, Female)의 Skill 공격
        if (actor.IsSkillAttack == true) {
            // Card2D was set by ReadyDeck(BattleActor); a card never given a thumbnail skips the
            // raise and keeps the effect empty.
            selectThumbnail = card.Card2D;
            if (selectThumbnail != null) {
                sslProcess.I.Sound.Play_Sound(5116); //손짓소리

                //deckLinks에 카드가 들어있으면(효과 적용긍외 스킬이라면)
                //선택된 Thumb의 카드들도 올라가고, 그렇지 않은 카드도 올라간다.
                if (linkCards != null && linkCards.Count > 0) {
                    yield return StartCoroutine(
                        selectThumbnail.Active_CardRaiseUp(actor, skillR));
                }
                else {
                    yield return StartCoroutine(
                        selectThumbnail.Active_CardRaiseUp(actor, skillR));
                }

                switch (skillR.SkillType) {
                case Table.Enumerations.SkillAffectType.DA:
                case Table.Enumerations.SkillAffectType.DABlood:
                case Table.Enumerations.SkillAffectType.DABurns:
                case Table.Enumerations.SkillAffectType.DASucking:
                case Table.Enumerations.SkillAffectType.DAFrozen:
                case Table.Enumerations.SkillAffectType.DAPoison:
                    // HolyID.None means no holy effect. Otherwise the enum value, cast to long, is
                    // the table key.
                    if (actor.ActorHolyID != Table.Enumerations.HolyID.None) {
                        Dorvaria.Japan.CT_HolyInfos.Row holyR =
                            Dorvaria.Japan.CT_HolyInfos.I[(long)actor.ActorHolyID];

                        if (holyR != null)
                            selectDeckEffect = holyR.DeckEffect;
                    }
                    break;
                }//switch
            }//if
        }//if - attack
        else {
            // Non-skill actions use the DeckEffect field of the holy entry looked up with 0, which
            // is a different field from the CardEffect used by the history overload.
            selectDeckEffect = Dorvaria.Japan.CT_HolyInfos.I[0].DeckEffect;
        }//if - battleship effect

        //그리고 효과가 출력되어야 함.
        if (string.IsNullOrEmpty(selectDeckEffect) == false) {
            GameObject refEffect = this.GetBundleAsset<GameObject>(SSL.ePathT.Effect, selectDeckEffect);
            if (refEffect != null) {
                GameObject instEffect = NGUITools.AddChild(EffectRoot, refEffect);
                if (instEffect != null) {
                    InstEffect.Add(instEffect);
                    ctrlRenderQueuePack packRQ = instEffect.GetComponent<ctrlRenderQueuePack>();
                    packRQ.SetWidget(EffectWidget);
                }//if
            }//if
        }//if

        //Deck에 올라가 있는 카드들 전부에 대해서 작업을 수행함(하단에서 작업 종료로 따로 뺴야 함)
        foreach (var thumbnail in mainThumbnails)
            StartCoroutine(thumbnail.Active_CardSizePingPong());

        foreach (var thumbnail in supportThumbnails)
            StartCoroutine(thumbnail.Active_CardSizePingPong());

        //Action Finish까지 기다림
        if (mainThumbnails.Count > 0)
            yield return new WaitForSeconds(mainThumbnails[0].ActionScaleDuring * 2.0f);
        else if (supportThumbnails.Count > 0)
            yield return new WaitForSeconds(supportThumbnails[0].ActionScaleDuring * 2.0f);

        //AssistSlot이 제어
        if (selectThumbnail != null) {
            yield return StartCoroutine(
                selectThumbnail.Active_CardRaiseDown());
        }

        //Create된 Effect 제거
        if (InstEffect.Count > 0) {
            for (int i = 0; i < InstEffect.Count; i++) {
                DestroyImmediate(InstEffect[i].gameObject, true);
            }
            InstEffect.Clear();
        }
    }

    /// <summary>
    /// End animations for both decks are started in parallel. After one frame the coroutine ends,
    /// so the caller does not wait for them to finish.
    /// </summary>
    public IEnumerator Active_DeckEnd() {
        foreach (var thumbnail in mainThumbnails)
            StartCoroutine(thumbnail.Active_AttackEnd());

        foreach (var thumbnail in supportThumbnails)
            StartCoroutine(thumbnail.Active_AttackEnd());

        yield return null;
    }



    /// <summary>
    /// curTopDeck starts as Main, so asking for Main returns at once.
    /// </summary>
    public void DeckTurn(Table.Enumerations.ItemType topdeck) {
        if (curTopDeck == topdeck) {
            return;
        }
    }
}
