/*
 * Plays the summon reveal: one of three intro animations, then each dropped card in turn.
 * AcquisitionCardSetting resets _index, picks the book, bottle or card intro from the box data,
 * and each intro ends by starting GetCardFixed. GetCardFixed may play a voice for a rare card,
 * fills a shared ctrlCard with the current drop, unlocks input and then waits for a click or a
 * timeout. GetCardEnd returns the scene to idle and calls CehckCardIndex, which either shows the
 * next drop or sends _func to _caller and destroys the card. The flags isLock, isClick, isWait and
 * isFirst carry state between these coroutines and callbacks, and SkipEffect can end the whole run
 * at any point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SSL;
using Dorvaria.Japan;

public class matineeGacha : sslControlUnit
{
    /// <summary>
    /// The Idle objects are visible between runs; each intro hides its own, and GetCardEnd and
    /// SkipEffect show all four again.
    /// </summary>
    public GameObject BookIdle = null;
    public GameObject BottleIdle = null;
    public GameObject CardIdle = null;
    public GameObject BallIdle = null;
    public GameObject RotateCard = null;
    /// <summary>
    /// Stage objects for the book, bottle and card intros, suffixes 0 to 2; Start and SkipEffect
    /// hide every one of them.
    /// </summary>
    public GameObject BookSqu0 = null;
    public GameObject BookSqu1 = null;
    public GameObject BookSqu2 = null;
    public GameObject BottleSqu0 = null;
    public GameObject BottleSqu1 = null;
    public GameObject BottleSqu2 = null;
    public GameObject CardSqu0 = null;
    public GameObject CardSqu1 = null;
    public GameObject CardSqu2 = null;
    /// <summary>
    /// MixSqu0 to MixSqu2 are shared by all three intros; MixSqu3 is shown with GetCardEffect when
    /// a card is revealed.
    /// </summary>
    public GameObject MixSqu0 = null;
    public GameObject MixSqu1 = null;
    public GameObject MixSqu2 = null;
    public GameObject MixSqu3 = null;
    public GameObject GetCard = null;
    /// <summary>
    /// Spawned once per intro, at the position of a scene object named tag_effect0, tag_effect1 or
    /// tag_effect2.
    /// </summary>
    public Transform EffectObject0 = null;
    public GameObject GetCardText0 = null;
    public GameObject GetCardText1 = null;
    public GameObject GetCardBlade = null;
    public ParticleSystem GetCardEffect = null;

    /// <summary>
    /// Resolved to prefCard in Restore; GetCardFixed instantiates prefCard only for the first card
    /// of a run.
    /// </summary>
    public string prefCardName = string.Empty;
    private GameObject prefCard = null;

    /// <summary>
    /// Set by AcquisitionCardSetting; when the run finishes or is skipped, _func is sent to _caller
    /// through SendMessage.
    /// </summary>
    private GameObject _caller = null;
    private string _func = null;
    /// <summary>
    /// Index into dropCardList of the card being revealed; GetCardFixed increments it once the card
    /// is filled in.
    /// </summary>
    private int _index = 0;
    /// <summary>
    /// Created for the first card, reused for later ones, and released and destroyed at the end of
    /// the run.
    /// </summary>
    private ctrlCard card = null;
    layoutGacha _scriptGacha = null;
    /// <summary>
    /// Set by GetCardEnd and SkipEffect so that the pending auto-advance check in GetCardFixed does
    /// nothing.
    /// </summary>
    bool isClick = false;
    /// <summary>
    /// While true, GetCardEnd ignores calls; GetCardFixed clears it one second after the card is
    /// shown.
    /// </summary>
    bool isLock = true;
    /// <summary>
    /// Holds GetCardFixed in its polling loop until the voice-complete callback clears it.
    /// </summary>
    bool isWait = false;
    /// <summary>
    /// True means the next GetCardFixed creates the card object; false means it reuses the existing
    /// one.
    /// </summary>
    bool isFirst = true;
    CT_SummonVoiceInfos.Row summonVoiceInfoR = null;

    public override IEnumerator Restore(Action SetFunction = null)
    {
        // Loads the prefab before the base restore so that prefCard is ready before any card is
        // revealed.
        prefCard = sslProcess.I.Resources.GetResPrefabControl(prefCardName);

        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        // Lets the card run its own release coroutine before the component is destroyed.
        if (card != null)
        {
            yield return StartCoroutine(card.Release());
        }
        Destroy(card);
        card = null;

        yield return StartCoroutine(base.Release());
    }
    protected override IEnumerator Start()
    {
        // Waits for the base Start, then hides every stage object so that only the idle objects
        // are visible.
        yield return StartCoroutine(base.Start());

        BookSqu0.SetActive(false);
        BookSqu1.SetActive(false);
        BookSqu2.SetActive(false);
        BottleSqu0.SetActive(false);
        BottleSqu1.SetActive(false);
        BottleSqu2.SetActive(false);
        CardSqu0.SetActive(false);
        CardSqu1.SetActive(false);
        CardSqu2.SetActive(false);
        MixSqu0.SetActive(false);
        MixSqu1.SetActive(false);
        MixSqu3.SetActive(false);
        MixSqu2.SetActive(false);
        GetCard.SetActive(false);
    }

    //----------------------------------------------------------------------------------------------
    // 召喚アニメ書籍
    //----------------------------------------------------------------------------------------------
    IEnumerator GachaBookStart(InventoryData data)
    {
        // Timeline: the waits of 0.4, 0.2, 0.45, 1.0 and 0.3 seconds add up to 2.35 seconds before
        // GetCardFixed starts.
        BookIdle.SetActive(false);
        BookSqu0.SetActive(true);
        sslProcess.I.Sound.Play_Sound(212);

        // Looks up the object named "Book", raises it from y -267 to -230 and tilts it 5 degrees
        // on z; ResetToBeginning restarts each tween from its from value.
        GameObject BookUp = GameObject.Find("Book");
        TweenPosition twBookUp = BookUp.GetComponent<TweenPosition>();
        if (null != twBookUp)
        {
            twBookUp.from = new Vector3(-21, -267, 100);
            twBookUp.to = new Vector3(-21, -230, 100);
            twBookUp.enabled = true;
            twBookUp.ResetToBeginning();
        }
        TweenRotation twBookRotate = BookUp.GetComponent<TweenRotation>();
        if (null != twBookRotate)
        {
            twBookRotate.from = new Vector3(0, 0, 0);
            twBookRotate.to = new Vector3(0, 0, 5);
            twBookRotate.enabled = true;
            twBookRotate.ResetToBeginning();
        }

        GameObject effect_p = GameObject.Find("tag_effect0");
        Instantiate(EffectObject0, effect_p.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(0.4f);
        BookSqu1.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        BookSqu0.SetActive(false);
        BookSqu2.SetActive(true);

        yield return new WaitForSeconds(0.45f);
        sslProcess.I.Sound.Play_Sound(201);

        // Shared mix phase: the rotating card and the ball are hidden and the mix stages take
        // over.
        RotateCard.SetActive(false);
        BookSqu1.SetActive(false);
        BookSqu2.SetActive(false);
        BallIdle.SetActive(false);
        MixSqu0.SetActive(true);
        MixSqu1.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        MixSqu1.SetActive(false);
        MixSqu2.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        MixSqu0.SetActive(false);

        // Starts without being yielded on, so this intro coroutine ends while GetCardFixed keeps
        // running.
        StartCoroutine(GetCardFixed(data));
    }

    //----------------------------------------------------------------------------------------------
    // 召喚アニメ瓶
    //----------------------------------------------------------------------------------------------
    IEnumerator GachaBottleStart(InventoryData data)
    {
        // Same timeline as GachaBookStart, using the "Bottle" object raised from y -307 to -283, a
        // -5 degree tilt and the tag_effect1 position.
        BottleIdle.SetActive(false);
        BottleSqu0.SetActive(true);
        sslProcess.I.Sound.Play_Sound(212);

        GameObject BottleUp = GameObject.Find("Bottle");
        TweenPosition twBottleUp = BottleUp.GetComponent<TweenPosition>();
        if (null != twBottleUp)
        {
            twBottleUp.from = new Vector3(315, -307, 100);
            twBottleUp.to = new Vector3(315, -283, 100);
            twBottleUp.enabled = true;
            twBottleUp.ResetToBeginning();
        }
        TweenRotation twBottleRotate = BottleUp.GetComponent<TweenRotation>();
        if (null != twBottleRotate)
        {
            twBottleRotate.from = new Vector3(0, 0, 0);
            twBottleRotate.to = new Vector3(0, 0, -5);
            twBottleRotate.enabled = true;
            twBottleRotate.ResetToBeginning();
        }

        GameObject effect_p = GameObject.Find("tag_effect1");
        Instantiate(EffectObject0, effect_p.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(0.4f);
        BottleSqu1.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        BottleSqu0.SetActive(false);
        BottleSqu2.SetActive(true);

        yield return new WaitForSeconds(0.45f);
        sslProcess.I.Sound.Play_Sound(201);

        RotateCard.SetActive(false);
        BottleSqu1.SetActive(false);
        BottleSqu2.SetActive(false);
        BallIdle.SetActive(false);
        MixSqu0.SetActive(true);
        MixSqu1.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        MixSqu1.SetActive(false);
        MixSqu2.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        MixSqu0.SetActive(false);

        StartCoroutine(GetCardFixed(data));
    }

    //----------------------------------------------------------------------------------------------
    // 召喚アニメ装備
    //----------------------------------------------------------------------------------------------
    IEnumerator GachaCardStart(InventoryData data)
    {
        // Same timeline as GachaBookStart, using the "Card" object raised from y 62 to 90, a -5
        // degree tilt and the tag_effect2 position.
        CardIdle.SetActive(false);
        CardSqu0.SetActive(true);
        sslProcess.I.Sound.Play_Sound(212);

        GameObject CardUp = GameObject.Find("Card");
        TweenPosition twCardUp = CardUp.GetComponent<TweenPosition>();
        if (null != twCardUp)
        {
            twCardUp.from = new Vector3(170, 62, 100);
            twCardUp.to = new Vector3(170, 90, 100);
            twCardUp.enabled = true;
            twCardUp.ResetToBeginning();
        }
        TweenRotation twCardRotate = CardUp.GetComponent<TweenRotation>();
        if (null != twCardRotate)
        {
            twCardRotate.from = new Vector3(0, 0, 0);
            twCardRotate.to = new Vector3(0, 0, -5);
            twCardRotate.enabled = true;
            twCardRotate.ResetToBeginning();
        }

        GameObject effect_p = GameObject.Find("tag_effect2");
        Instantiate(EffectObject0, effect_p.transform.position, Quaternion.identity);

        yield return new WaitForSeconds(0.4f);
        CardSqu1.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        CardSqu0.SetActive(false);
        CardSqu2.SetActive(true);

        yield return new WaitForSeconds(0.45f);
        sslProcess.I.Sound.Play_Sound(201);

        RotateCard.SetActive(false);
        CardSqu1.SetActive(false);
        CardSqu2.SetActive(false);
        BallIdle.SetActive(false);
        MixSqu0.SetActive(true);
        MixSqu1.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        MixSqu1.SetActive(false);
        MixSqu2.SetActive(true);

        yield return new WaitForSeconds(0.3f);

        MixSqu0.SetActive(false);

        StartCoroutine(GetCardFixed(data));
    }

    //------------------------------------------
    // CreateNpcSpeechPopup
    //------------------------------------------
    private IEnumerator CreateNpcSpeechPopup()
    {
        // Shows the NPC speech popup only when the dialog agent has none open, so repeated calls
        // do not stack popups.
        if (null == sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.NpcSpeechPopup))
        {
            yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.NpcSpeechPopup, null, true));

            Guid id = sslProcess.I.Layer.GetDialogAgent().GetLastID();
            if (Guid.Empty == id)
            {
                yield break;
            }
        }
    }

    //------------------------------------------
    // VOICE再生
    //------------------------------------------
    private void PlayVoiceClip(CT_SummonVoiceInfos.Row summonVoiceInfosR)
    {
        // Does nothing for a null row or a Sound of 0; otherwise passes both the load callback and
        // the completion callback.
        if (null == summonVoiceInfosR) return;

        if (0 != summonVoiceInfosR.Sound)
        {
            sslProcess.I.Sound.Play_Sound((int)summonVoiceInfosR.Sound, MsgSoundLoadedComplete, MsgCompleteVoiceClip);
        }
    }

    public void MsgSoundLoadedComplete(SOUNDDATA data)
    {
        // After the clip loads, the NPC layer plays the same row; with null data the completion is
        // forced at once so that isWait cannot stay true.
        ctrlLayerNpc ctrlNpc = _scriptGacha.layerDefaultNpc.GetComponent<ctrlLayerNpc>();
        if (null != ctrlNpc)
        {
            ctrlNpc.PlayVoiceClip(summonVoiceInfoR, false);

            if (null == data)
            {
                MsgCompleteVoiceClip(null);
            }
        }
    }

    public void MsgCompleteVoiceClip(SOUNDDATA data)
    {
        // Clearing isWait releases the polling loop in GetCardFixed.
        isWait = false;

        ctrlLayerNpc ctrlNpc = _scriptGacha.layerDefaultNpc.GetComponent<ctrlLayerNpc>();
        if (null != ctrlNpc)
        {
            ctrlNpc.MsgCompleteVoiceClip(null);
        }
    }

    //------------------------------------------------------------------------------------------
    // カード固定
    //------------------------------------------------------------------------------------------
    IEnumerator GetCardFixed(InventoryData data)
    {
        // Reset for every card so that the auto-advance check at the end applies to this card.
        isClick = false;

        // The voice branch runs only for cards after the first (_index not 0) whose GetRare is 5
        // or more.
        if (_index != 0 && _scriptGacha.dropCardList[_index].GetRare >= 5)
        {
            isWait = false;

            // Candidate voice rows are those with IsBefore false and Grade 5; isWait is set only
            // when a voice clip with a sound is actually played.
            List<CT_SummonVoiceInfos.Row> summonVoiceList = Dorvaria.Japan.CT_SummonVoiceInfos.I.Finds<CT_SummonVoiceInfos.Row>(new string[] { "IsBefore", "Grade" }, new object[] { false, 5 });
            if (0 < summonVoiceList.Count)
            {
                // Random.Range with int arguments excludes the maximum; with 3 candidates it
                // returns 0, 1 or 2.
                int randIndex = UnityEngine.Random.Range(0, summonVoiceList.Count);

                // Re-reads the chosen row from the table by its Index value.
                summonVoiceInfoR = Dorvaria.Japan.CT_SummonVoiceInfos.I[(long)summonVoiceList[randIndex].Index];
                if (null != summonVoiceInfoR)
                {
                    isWait = 0 != summonVoiceInfoR.Sound;
                    PlayVoiceClip(summonVoiceInfoR);

                    // バイブレーション
                    UnityEngine.Handheld.Vibrate();
                }
            }
        }

        // Polls every 0.1 seconds; if the voice branch was skipped, isWait is already false and
        // the loop is passed.
        while (isWait)
        {
            yield return new WaitForSeconds(0.1f);
        }

        sslProcess.I.Sound.Play_Sound(202);
        MixSqu3.SetActive(true);
        GetCardEffect.Play();

        // The summon NPC for the current drop must be set before the card panel appears.
        yield return StartCoroutine(_scriptGacha.SetSummonNpc(_scriptGacha.dropCardList[_index]));

        GetCard.SetActive(true);
        TweenPosition twCardText0 = GetCardText0.GetComponent<TweenPosition>();
        if (null != twCardText0)
        {
            // The first text slides across from x 930 to -930.
            twCardText0.from = new Vector3(930, 180, -50);
            twCardText0.to = new Vector3(-930, 180, -50);
            twCardText0.enabled = true;
            twCardText0.ResetToBeginning();
        }

        if (isFirst)
        {
            // The first card is instantiated under GetCard; later cards reuse it and only show its
            // loading UI.
            GameObject getCardObj = NGUITools.AddChild(GetCard, prefCard);
            card = getCardObj.GetComponent<ctrlCard>();
            if (null != card)
            {
                // レンダリングキューの更新
                ctrlRenderQueuePack packRQ = MixSqu3.GetComponent<ctrlRenderQueuePack>();
                if (null != packRQ)
                {
                    packRQ.SetWidget(card.textCardName);
                }

                card.ControlDisable();
                // A click on the card sends GetCardEnd to this object; the card stays disabled
                // until it is filled in.
                card.RegistryClickEvent(gameObject, "GetCardEnd");

                yield return StartCoroutine(card.Restore(null));
            }
        }
        else
        {
            // ローディングUIの表示
            card.visibleLoading.SetActive(true);
        }

        // Must read dropCardList[_index] before the increment below.
        yield return StartCoroutine(card.CardSetting(_scriptGacha.dropCardList[_index], null, string.Empty));

        // ローディングUIの非表示
        card.visibleLoading.SetActive(false);
        card.ControlEnable();
        // _index now points at the next drop, and CehckCardIndex compares it with the list count.
        _index += 1;
        // UIButtonHoldすり抜けを回避する。
        var scriptsHold = card.GetComponentsInChildren<UIButtonHold>();
        foreach (var hold in scriptsHold)
        {
            hold.enabled = false;
        }

        TweenPosition twCardText1 = GetCardText1.GetComponent<TweenPosition>();
        if (null != twCardText1)
        {
            // The second text slides in from x -780 to -71, while the blade sweeps from x 1518 to
            // -1518.
            twCardText1.from = new Vector3(-780, 284, -30);
            twCardText1.to = new Vector3(-71, 284, -30);
            twCardText1.enabled = true;
            twCardText1.ResetToBeginning();
        }

        TweenPosition twCardBlade = GetCardBlade.GetComponent<TweenPosition>();
        if (null != twCardBlade)
        {
            twCardBlade.from = new Vector3(1518, 177, -440);
            twCardBlade.to = new Vector3(-1518, 177, -440);
            twCardBlade.enabled = true;
            twCardBlade.ResetToBeginning();
        }

        MixSqu2.SetActive(false);

        // Input unlocks after 1 second; if there is still no click after 2 more seconds, the card
        // advances by itself, so an idle card leaves 3 seconds after it is filled in.
        yield return new WaitForSeconds(1.0f);
        isLock = false;

        if (false == isClick)
        {
            yield return new WaitForSeconds(2.0f);
            if ((false == isClick) && (false == isLock))
            {
                GetCardEnd();
            }
        }
    }

    //----------------------------------------------------------------------------------------------
    // コールバック：ガチャ終了
    //----------------------------------------------------------------------------------------------
    public void GetCardEnd()
    {
        // Calls made while locked are ignored; StopAllCoroutines cancels the pending auto-advance
        // so the card cannot end twice.
        if (!isLock)
        {
            StopAllCoroutines();

            // Locks again so that further clicks do nothing until the next card unlocks.
            isClick = true;
            isLock = true;

            sslProcess.I.Sound.Play_Sound(100);
            MixSqu3.SetActive(false);
            GetCardEffect.Stop();
            MixSqu1.SetActive(false);
            MixSqu2.SetActive(false);
            GetCard.SetActive(false);
            RotateCard.SetActive(true);
            BookIdle.SetActive(true);
            BallIdle.SetActive(true);
            BottleIdle.SetActive(true);
            CardIdle.SetActive(true);

            // Either reveals the next drop or finishes the run.
            CehckCardIndex(_index);
        }
    }

    //----------------------------------------------------------------------------------------------
    // BMG
    //----------------------------------------------------------------------------------------------
    public void AcquisitionCardSetting(GameObject caller, string func, layoutGacha scriptGacha)
    {
        _caller = caller;
        _func = func;

        // Restarts at the first drop for a new run.
        _index = 0;
        _scriptGacha = scriptGacha;

        // ItemName "karma" selects the card intro, a Count of 1 selects the book intro, and
        // anything else selects the bottle intro; each starts with drop 0.
        if (_scriptGacha.BoxData.ItemName == "karma")
        {
            StartCoroutine(GachaCardStart(_scriptGacha.dropCardList[_index]));
        }
        else if (_scriptGacha.BoxData.Count == 1)
        {
            StartCoroutine(GachaBookStart(_scriptGacha.dropCardList[_index]));
        }
        else
        {
            StartCoroutine(GachaBottleStart(_scriptGacha.dropCardList[_index]));
        }
    }

    //----------------------------------------------------------------------------------------------
    // ガチャ終了判定
    //----------------------------------------------------------------------------------------------
    private void CehckCardIndex(int index)
    {
        // With 3 drops, _index is 1 after the first card, so the next card is shown; after the
        // third card it is 3, which equals Count and finishes the run.
        if (_index != _scriptGacha.dropCardList.Count)
        {
            isFirst = false;
            StartCoroutine(GetCardFixed(_scriptGacha.dropCardList[_index]));
        }
        else
        {
            // 初期化
            isFirst = true;
            // Notifies the caller first, then reactivates GetCard before releasing and destroying
            // the card object.
            _caller.SendMessage(_func);
            GetCard.SetActive(true);

            StartCoroutine(card.Release());
            DestroyImmediate(card.gameObject, true);
        }
    }

    //----------------------------------------------------------------------------------------------
    // スキップ
    //----------------------------------------------------------------------------------------------
    public void SkipEffect()
    {
        // Ends the run from any point: stops every coroutine, locks input, returns all objects to
        // the idle state and finishes the same way as CehckCardIndex.
        StopAllCoroutines();

        isClick = true;
        isLock = true;
        sslProcess.I.Sound.Play_Sound(100);
        GetCardEffect.Stop();
        RotateCard.SetActive(true);
        BookIdle.SetActive(true);
        BallIdle.SetActive(true);
        BottleIdle.SetActive(true);
        CardIdle.SetActive(true);

        BookSqu0.SetActive(false);
        BookSqu1.SetActive(false);
        BookSqu2.SetActive(false);
        BottleSqu0.SetActive(false);
        BottleSqu1.SetActive(false);
        BottleSqu2.SetActive(false);
        CardSqu0.SetActive(false);
        CardSqu1.SetActive(false);
        CardSqu2.SetActive(false);
        MixSqu0.SetActive(false);
        MixSqu1.SetActive(false);
        MixSqu3.SetActive(false);
        MixSqu2.SetActive(false);
        GetCard.SetActive(false);

        // 初期化
        isFirst = true;
        _caller.SendMessage(_func);
        GetCard.SetActive(true);

        // The card is null if the skip happens before the first card was created.
        if (card != null)
        {
            StartCoroutine(card.Release());
            DestroyImmediate(card.gameObject, true);
        }
    }
}
