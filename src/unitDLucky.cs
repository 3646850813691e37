/*
 * Shows a timed "lucky" result dialog for a dice step. SetLuckyPopup(DiceData) resets state,
 * starts a 3-second auto-close timer and clears the effect layer. For ExpBonus and KarmaBonus it
 * loads a matinee prefab from a bundle, places it under rootLayerEffect, fills its labels and
 * enables the dialog. The DiceEndData overload handles CollectCoin by loading the active season's
 * coin material and handing it to ctrlLuckyEvent. Closing through the timer or MsgClickClose goes
 * through LevelUpPasive to CloseLuckyPopup, which notifies the caller, destroys the effect
 * children and hides the layers. isClick and _curStep limit that close to once per popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

public class unitDLucky : sslDialogUnit
{
    [SerializeField] private GameObject rootLayerEffect; // Box 나오는 레이어 부모
    [SerializeField] private GameObject rootLayerCollectCoin; // Box 나오는 레이어 부모
    [SerializeField] public UIButtonManaged btnClose; // 부모 버튼

    [SerializeField] public ctrlLuckyEvent scriptLuckyEvent;
    [SerializeField] public UIWidget _rootWidget;
    
    private GameObject levelUpBoxTop;   // 최상단 레드박스
    private GameObject levelUpBoxBot;   // 최하단 상자
    private GameObject levelUpShield;   // 방패
    
    private GameObject levelUpBotText;  // 하단 노란글씨
    private GameObject levelUpTopText;  // 상단 연출글씨
    private GameObject levelUpStart;    // 상단 좌우 별가루

    private ctrlNumber levelNumber;    // 상단 숫자
    /// <summary>
    /// Set once a close has been triggered so the timer and the button cannot both close; each
    /// SetLuckyPopup resets it.
    /// </summary>
    private bool isClick = false;
    /// <summary>
    /// Handle of the running timer, kept so a new popup stops the previous one before starting a
    /// fresh 3-second wait.
    /// </summary>
    private Coroutine _autoCloseRoutine = null;

    private GameObject _caller = null;
    /// <summary>
    /// Null after the DiceEndData overload, so neither the timer nor MsgClickClose closes that
    /// popup.
    /// </summary>
    private DiceData _curStep;

    private List<GameObject> InstList = new List<GameObject>();

    /// <summary>
    /// Last matinee instance created by PlayEffect.
    /// </summary>
    private GameObject _effectObject = null;

    string _func = string.Empty;

    private TweenScale twsLevelUpText;
    private TweenPosition twpLevelUpText;

    private TweenScale twsShieldIcon;
    private TweenPosition twpShieldIcon;

    private TweenScale twsStrongText;
    private TweenPosition twpStrongText;

    private TweenPosition twpLetterBoxH;
    private TweenPosition twpLetterBoxL;

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        // Initialize is called from Start only when the layer reports an Empty layout, and then
        // only after 5 seconds.
        if (SSL.eLayOutInst.Empty == sslProcess.I.Layer.GetLayoutType())
        {
            yield return new WaitForSeconds(5f);
            yield return StartCoroutine(Initialize());
        }
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        yield return StartCoroutine(InitializeSync());
        // Not awaited: Initialize finishes without waiting for InitializeAsync.
        StartCoroutine(InitializeAsync());

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        if (null != InstList)
        {
            for (int i = 0; i < InstList.Count; ++i)
            {
                // DestroyImmediate with allowDestroyingAssets set to true.
                DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }

        yield return StartCoroutine(base.Shutdown());
    }

    private IEnumerator InitializeSync()
    {
        yield return null;
    }

    private IEnumerator InitializeAsync()
    {

        // The coin layer stays hidden until the CollectCoin path turns it on.
        rootLayerCollectCoin.SetActive(false);

        yield return null;
    }

    // 레벨업 타이밍 설정
    public IEnumerator LevelUpActive()
    {
        // After 3 seconds the popup closes, but only for a DiceData popup that has not already
        // been closed.
        yield return new WaitForSeconds(3f);

        if (null != _curStep && false == isClick)
        {
            StartCoroutine(LevelUpPasive());
            isClick = true;
        }
    }

    // 레벨업 종료 타이밍 설정
    private IEnumerator LevelUpPasive()
    {
        CloseLuckyPopup();

        yield return null;
    }

    public void CloseLuckyPopup()
    {
        // The caller is notified before the effect children are destroyed and the layers hidden.
        SendMessageFunc();

        if (rootLayerEffect.transform.childCount > 0)
        {
            foreach (Transform child in rootLayerEffect.transform)
            {
                // Unity defers this destruction to the end of the frame, so the children remain in
                // place while the loop iterates.
                GameObject.DestroyObject(child.gameObject);
            }
        }

        btnClose.gameObject.SetActive(false);
        rootLayerEffect.SetActive(false);
        rootLayerCollectCoin.SetActive(false);

        DialogDisable();
    }

    // NGUI Mesh로띄우기
    public void SetLuckyPopup(DiceData curStep, GameObject caller = null, string func = "")
    {
        _curStep = curStep;
        _caller = caller;
        _func = func;
        isClick = false;

        // Stops the earlier popup's timer so it cannot close this one early.
        if (null != _autoCloseRoutine)
            StopCoroutine(_autoCloseRoutine);
        _autoCloseRoutine = StartCoroutine(LevelUpActive());
        if (rootLayerEffect.transform.childCount > 0)
        {
            foreach (Transform child in rootLayerEffect.transform)
            {
                GameObject.DestroyObject(child.gameObject);
            }
        }

        // The close button and effect layer are shown before the event type is checked, so Fame
        // returns with them visible and the timer running.
        btnClose.gameObject.SetActive(true);
        rootLayerEffect.SetActive(true);
        rootLayerCollectCoin.SetActive(false);

        // Each listed event type maps to a fixed item id; other types keep 0.
        int itemID = 0;
        switch (_curStep.eventType)
        {
            case Table.Enumerations.EventType.KiRecover:
                itemID = 1170001;
                break;
            case Table.Enumerations.EventType.KarmaBonus:
                itemID = 1160001;
                break;
            case Table.Enumerations.EventType.ExpBonus:
                itemID = 1190001;
                break;
            case Table.Enumerations.EventType.Fame:
                return;
            default:
                break;
        }
        StartCoroutine(LuckyPopInit(curStep, itemID));
    }

    private IEnumerator LuckyPopInit(DiceData curStep, int itemID)
    {
        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[itemID];
        CT_LuckyEventInfos.Row luckyInfo = null;

        // Only ExpBonus and KarmaBonus play an effect. KiRecover and other types leave the dialog
        // as SetLuckyPopup set it.
        switch (curStep.eventType)
        {
            case Table.Enumerations.EventType.ExpBonus:
                {
                    luckyInfo = CT_LuckyEventInfos.I[curStep.luckyEventID];

                    rootLayerCollectCoin.SetActive(false);
                    if (null != luckyInfo)
                    {
                        yield return StartCoroutine(PlayEffect(curStep, luckyInfo));
                    }
                }
                break;
            case Table.Enumerations.EventType.KarmaBonus:
                {
                    luckyInfo = CT_LuckyEventInfos.I[curStep.luckyEventID];

                    rootLayerCollectCoin.SetActive(false);
                    if (null != luckyInfo)
                    {
                        yield return StartCoroutine(PlayEffect(curStep, luckyInfo));
                    }
                }
                break;
        }
    }

    private IEnumerator PlayEffect(DiceData curStep, CT_LuckyEventInfos.Row luckyInfo)
    {
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, luckyInfo.Prefeb, true));

        GameObject matinee = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, luckyInfo.Prefeb, true);
        if (null != matinee)
        {
            // Parenting under rootLayerEffect lets CloseLuckyPopup and the next SetLuckyPopup
            // destroy the instance with the other children.
            _effectObject = NGUITools.AddChild(rootLayerEffect, matinee);
            if (null != _effectObject)
            {
                ctrlRenderQueuePack rq = _effectObject.GetComponent<ctrlRenderQueuePack>();
                if (null != rq)
                {
                    // Aligns the effect's render queue with the root widget so it draws with this
                    // dialog.
                    rq.SetWidget(_rootWidget);
                }

                matineeQuestIntro matineeScript = _effectObject.GetComponent<matineeQuestIntro>();
                if (null != matineeScript)
                {
                    // 인트로가 재생 완료했다는 응답 메시지
                    matineeScript.SetMatinee(rootLayerEffect, "MsgEndOfIntroMatinee");
                }

                matineeCollectItem_garage scriptMatinee = _effectObject.GetComponent<matineeCollectItem_garage>();
                if (scriptMatinee)
                {
                    scriptMatinee.ui.SetActive(true);
                    scriptMatinee.effect.SetActive(true);

                    // The reward tier picks the title key for label 0 and the matching comment for
                    // label 1; other tiers leave both labels unchanged.
                    switch (curStep.rewardType)
                    {
                        case Table.Enumerations.LuckyEventRewardType.Luck:
                            scriptMatinee.label[0].text = Localization.Get("ctrlLuckyEvent000");
                            scriptMatinee.label[1].text = luckyInfo.LuckyComment;
                            break;
                        case Table.Enumerations.LuckyEventRewardType.Big:
                            scriptMatinee.label[0].text = Localization.Get("ctrlLuckyEvent001");
                            scriptMatinee.label[1].text = luckyInfo.BigLuckyComment;
                            break;
                        case Table.Enumerations.LuckyEventRewardType.Huge:
                            scriptMatinee.label[0].text = Localization.Get("ctrlLuckyEvent002");
                            scriptMatinee.label[1].text = luckyInfo.HugeLuckyComment;
                            break;
                    }

                    scriptMatinee.label[2].text = string.Format("{0}", curStep.eventValue);

                    // The dialog is enabled only when the prefab has the garage script; otherwise
                    // the instance exists but DialogEnable is not called.
                    DialogEnable();
                }
            }
        }
    }
    #region 골목길
    // NGUI Mesh로띄우기
    public void SetLuckyPopup(DiceEndData curEndStep, GameObject caller = null, string func = "")
    {
        // Clearing _curStep disables both auto-close and the close button for this popup.
        _curStep = null;
        _caller = caller;
        _func = func;
        isClick = false;

        if (null != _autoCloseRoutine)
            StopCoroutine(_autoCloseRoutine);
        _autoCloseRoutine = StartCoroutine(LevelUpActive());
        if (rootLayerEffect.transform.childCount > 0)
        {
            foreach (Transform child in rootLayerEffect.transform)
            {
                GameObject.DestroyObject(child.gameObject);
            }
        }

        // Only the coin layer is shown on this path; the button and effect layer stay hidden.
        btnClose.gameObject.SetActive(false);
        rootLayerEffect.SetActive(false);
        
        switch( curEndStep.DiceEndType )
        {
            case Table.Enumerations.DiceEndType.CollectCoin:
                {
                    rootLayerCollectCoin.SetActive( true );
                    StartCoroutine( LuckyPopInitCollectCoin( curEndStep ));
                }
                break;
            default:
                break;
        }
    }

    /// 아이템 획득 연출을 위한 팝업 초기화
    private IEnumerator LuckyPopInitItem(DiceEndData curStep, int itemID)
    {
        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[itemID];
        if (null != itemInfo)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemInfo.Normal, true));
            Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, itemInfo.Normal, true);
            if (null != mat)
            {
                yield return StartCoroutine(scriptLuckyEvent.SetAddItemEvent(curStep, mat, itemInfo));
            }
        }
    }

    /// 컬렉트 코인 뽑기 연출을 위한 팝업 초기화
    private IEnumerator LuckyPopInitCollectCoin(DiceEndData curEndStep )
    {
        // The coin id comes from the active season event. Without such an event, or without a coin
        // row or material, the dialog is not enabled.
        DB_Season.Row collectCoinSeason = DB_Season.I.GetActiveEvent<DB_Season.Row>();
        if( null != collectCoinSeason )
        {
            CT_CollectCoinInfos.Row collectCoinInfo = CT_CollectCoinInfos.I[ (long)collectCoinSeason.Attribute.CoinID ];
            if( null != collectCoinInfo )
            {
                yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, collectCoinInfo.CollectionItem, true));
                Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, collectCoinInfo.CollectionItem, true);
                if(null != mat)
                {
                    yield return StartCoroutine(scriptLuckyEvent.SetCollectionEvent(curEndStep, mat, collectCoinInfo));
                    // Enabled only after ctrlLuckyEvent finishes setting up the collection event.
                    DialogEnable();
                }
            }
        }
    }
    #endregion

    // 버튼 입력에 대한 대응
    public void MsgClickClose()
    {
        // Same guard as the timer, so a click after auto-close, or on a collect-coin popup, does
        // nothing.
        if (null != _curStep && false == isClick)
        {
            StopCoroutine(LevelUpActive());
            StartCoroutine(LevelUpPasive());
            isClick = true;
        }
    }

    // 콜러에 넘기기
    private void SendMessageFunc()
    {
        if (null != _caller)
        {
            // Passes this dialog's GameObject as the message argument.
            _caller.SendMessage(_func, gameObject);
        }
    }
}
