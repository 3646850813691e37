/*
 * Runs a level-up dialog: it loads five effect prefabs, builds hidden instances of them, fills the
 * stat labels from the character's level table rows, then plays an intro and an outro built from
 * tweens. Initialize loads the bundles, waits for InitializeSync to create the instances and cache
 * their tweens, then starts InitializeAsync, which fills the labels and starts LevelUpActive.
 * LevelUpActive slides the letterbox bars in and shows the effects. After three seconds it starts
 * LevelUpPasive, unless MsgClickClose has already started it; the shared isClick flag lets the
 * outro start only once. The outro ends in SendMessageFunc, which notifies the caller registered
 * through SetLevelUpPopup, releases the bottom pause set in Initialize and hides the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Dorvaria.Japan;

public class unitDLevelUp : sslDialogUnit
{
    /// <summary>
    /// Bundle names of the effect prefabs, set in the inspector; Initialize loads each one and
    /// InitializeSync looks it up again under the same name.
    /// </summary>
    [SerializeField] private string MatiLevelUpStart = string.Empty;
    [SerializeField] private string MatiLevelUpTopText = string.Empty;
    [SerializeField] private string MatiLevelUpBotText = string.Empty;
    [SerializeField] private string MatiLevelUpShield = string.Empty;
    [SerializeField] private string MatiLevelUpBox = string.Empty;
    /// <summary>
    /// Parent of every effect instance created in InitializeSync.
    /// </summary>
    [SerializeField] private GameObject rootLayerEffect;
    [SerializeField] private UILabel input_Ki;
    [SerializeField] private UILabel input_Cost;
    [SerializeField] private UILabel input_Slot;
    [SerializeField] private UISprite background;
    [SerializeField] private UILabel input_OpenDeckSlot;

    // effect obj
	GameObject levelUpBoxTop;
    GameObject levelUpBoxBot;
    GameObject levelUpShield;
    GameObject levelUpBotText;
    GameObject levelUpTopText;
    GameObject levelUpStart;

	/// <summary>
	/// Holds every instance created in InitializeSync so that Shutdown can destroy them all.
	/// </summary>
	List<GameObject> InstList = new List<GameObject>();
    ctrlNumber levelNumber;
	/// <summary>
	/// Set by SetLevelUpPopup; SendMessageFunc sends _func to _caller, passing this dialog's
	/// GameObject.
	/// </summary>
	string _func = string.Empty;
	GameObject _caller;

    /// <summary>
    /// The top text and the shield icon shrink from double size to normal size in the intro.
    /// </summary>
    Vector3 bigSize = new Vector3(2f, 2f, 2f);
    Vector3 nomalSize = new Vector3(1f, 1f, 1f);
    Vector3 startLevelUpText = new Vector3(0f, 10f, -1f);
    Vector3 endLevelUpText = new Vector3(0f, 420f, -1f);
    /// <summary>
    /// The bottom text slides from x -1020 to the centre in the intro, then on to x 1020 in the
    /// outro.
    /// </summary>
    Vector3 startStrongText = new Vector3(-1020f, -227f, 0f);
    Vector3 midStrongText = new Vector3(0f, -227f, 0f);
    Vector3 endStrongText = new Vector3(1020f, -227f, 0f);
    Vector3 startShieldBD = new Vector3(0f, 50f, -1f);
    Vector3 endShieldBD = new Vector3(0f, 500f, -1f);
    /// <summary>
    /// The top bar moves from y 470 down to 295 and the bottom bar from y -470 up to -295; the
    /// outro reverses both moves.
    /// </summary>
    Vector3 startLetterBoxH = new Vector3(0f, 470, 0f);
    Vector3 endLetterBoxH = new Vector3(0f, 295, 0f);
    Vector3 endLetterBoxL = new Vector3(0f, -295, 0f);
    Vector3 startLetterBoxL = new Vector3(0f, -470, 0f);

    /// <summary>
    /// Seconds to wait after starting the letterbox tweens before the next step.
    /// </summary>
    float LetterBoxTime = 0.4f;
    /// <summary>
    /// Becomes true once the outro has been started, either by the timer in LevelUpActive or by
    /// MsgClickClose.
    /// </summary>
    bool isClick = false;

    TweenScale twsLevelUpText;
    TweenPosition twpLevelUpText;
    TweenScale twsShieldIcon;
    TweenPosition twpShieldIcon;
    TweenScale twsStrongText;
    TweenPosition twpStrongText;
    TweenPosition twpLetterBoxH;
    TweenPosition twpLetterBoxL;

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        // Only with the Empty layout type does the dialog initialize itself, after a 5 second
        // wait; otherwise Start does no initialization.
        if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Empty)
        {
            yield return new WaitForSeconds(5f);
            yield return StartCoroutine(Initialize());
        }
        yield break;
    }

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Pauses the bottom notification while the dialog is up; SendMessageFunc releases the
        // pause.
        sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(true);

        //LevelUpText effect
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, MatiLevelUpStart, true));
        // Each load is awaited in turn, so GetBundleAsset in InitializeSync finds every prefab
        // already loaded.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, MatiLevelUpTopText, true));
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, MatiLevelUpBotText, true));
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, MatiLevelUpShield, true));
        yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, MatiLevelUpBox, true));

        // InitializeSync is awaited so that levelNumber and the tween fields exist before
        // InitializeAsync and LevelUpActive use them; InitializeAsync itself is not awaited.
        yield return StartCoroutine(InitializeSync());
        StartCoroutine(InitializeAsync());

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        if (InstList != null)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                // The second argument true allows the destroy even if the object is an asset.
                DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }
        yield return StartCoroutine(base.Shutdown());
    }

    IEnumerator InitializeSync()
    {
        // === Start ======================
        GameObject prefLevelUpStart = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatiLevelUpStart, true);
        // If a prefab is missing, its block is skipped and the matching fields stay null.
        if (prefLevelUpStart != null)
        {
            levelUpStart = NGUITools.AddChild(rootLayerEffect, prefLevelUpStart);
            InstList.Add(levelUpStart);
            ctrlRenderQueuePack RQPack = levelUpStart.GetComponent<ctrlRenderQueuePack>();
            // Passes the background sprite to the instance's render queue component, as is done
            // for every effect instance.
            RQPack.SetWidget(background);
            // Instances stay hidden until LevelUpActive activates them.
            levelUpStart.SetActive(false);
        }

        // === TopText ======================
        GameObject prefLevelUpTopText = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatiLevelUpTopText, true);
        if (prefLevelUpTopText != null)
        {
            levelUpTopText = NGUITools.AddChild(rootLayerEffect, prefLevelUpTopText);
            InstList.Add(levelUpTopText);
            ctrlRenderQueuePack RQPack = levelUpTopText.GetComponent<ctrlRenderQueuePack>();
            RQPack.SetWidget(background);
            twsLevelUpText = levelUpTopText.GetComponent<TweenScale>();
            twpLevelUpText = levelUpTopText.GetComponent<TweenPosition>();
            levelUpTopText.SetActive(false);
        }

        // === BottomText ======================
        GameObject prefLevelUpBotText = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatiLevelUpBotText, true);
        if (prefLevelUpBotText != null)
		{
            levelUpBotText = NGUITools.AddChild(rootLayerEffect, prefLevelUpBotText);
			InstList.Add(levelUpBotText);
            ctrlRenderQueuePack RQPack = levelUpBotText.GetComponent<ctrlRenderQueuePack>();
            RQPack.SetWidget(background);
            twpStrongText = levelUpBotText.GetComponent<TweenPosition>();
            levelUpBotText.SetActive(false);
        }

		// === Shield, Level ======================
        GameObject prefLevelUpShield = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatiLevelUpShield, true);
        if (prefLevelUpShield != null)
		{
            levelUpShield = NGUITools.AddChild(rootLayerEffect, prefLevelUpShield);
			InstList.Add(levelUpShield);
            ctrlRenderQueuePack RQPack = levelUpShield.GetComponent<ctrlRenderQueuePack>();
            RQPack.SetWidget(background);
            twsShieldIcon = levelUpShield.GetComponent<TweenScale>();
            twpShieldIcon = levelUpShield.GetComponent<TweenPosition>();

			levelNumber = levelUpShield.GetComponentInChildren<ctrlNumber>();
            // The number display inside the shield is set up with the number atlas;
            // InitializeAsync later gives it the level.
            levelNumber.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER, true), null);
            levelUpShield.SetActive(false);
        }

        // === LetterBox ======================
        GameObject prefLevelUpBox = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatiLevelUpBox, true);
        if (prefLevelUpBox != null)
        {
            // The same prefab is instantiated twice, once as the top bar and once as the bottom
            // bar, each placed at its starting position.
            levelUpBoxTop = NGUITools.AddChild(rootLayerEffect, prefLevelUpBox);
            InstList.Add(levelUpBoxTop);
            ctrlRenderQueuePack RQPack = levelUpBoxTop.GetComponent<ctrlRenderQueuePack>();
            RQPack.SetWidget(background);
            twpLetterBoxH = levelUpBoxTop.GetComponent<TweenPosition>();
            twpLetterBoxH.transform.localPosition = startLetterBoxH;

            levelUpBoxBot = NGUITools.AddChild(rootLayerEffect, prefLevelUpBox);
            InstList.Add(levelUpBoxBot);
            RQPack = levelUpBoxBot.GetComponent<ctrlRenderQueuePack>();
            RQPack.SetWidget(background);
            twpLetterBoxL = levelUpBoxBot.GetComponent<TweenPosition>();
            twpLetterBoxL.transform.localPosition = startLetterBoxL;
        }

        yield return null;
    }

    IEnumerator InitializeAsync()
    {
        // Stays 0 if either table row is missing.
        int slotGap = 0;

        // The stored level is already the new one, so the rows at current - 1 and current give the
        // before and after values. For example, at level 5 rows 4 and 5 are read, and CardInven
        // values of 55 and 60 give a slotGap of 5.
        var current = (int)DB_Character.O.Level.Value;
        var beforeCharExpInfo = CT_CharExpInfos.I[current - 1];
        var afterCharExpInfo = CT_CharExpInfos.I[current];

        if (beforeCharExpInfo != null && afterCharExpInfo != null)
        {
            slotGap = (int)afterCharExpInfo.CardInven - (int)beforeCharExpInfo.CardInven;

            // NGUI colour tags show the total in one colour and the increase, after the ▲ sign, in
            // another.
            input_Ki.text = string.Format("[B37707]{0}[-][FFFF00](▲{1})[-]", afterCharExpInfo.TotalKi, afterCharExpInfo.AddKi);
            input_Cost.text = string.Format("[B37707]{0}[-][FFFF00](▲{1})[-]", afterCharExpInfo.TotalCost, afterCharExpInfo.AddCost);
            // The slot total comes from the character's MaxCard value, not from the table row;
            // only the increase comes from the table.
            input_Slot.text = string.Format("[B37707]{0}[-][FFFF00](▲{1})[-]", DB_Character.O.MaxCard.Value, slotGap);

            // The deck slot message appears only when the level changes DeckSlot; otherwise its
            // label is hidden.
            if (beforeCharExpInfo.DeckSlot != afterCharExpInfo.DeckSlot)
            {
                input_OpenDeckSlot.text = string.Format(Localization.Get("unitDLevelUp1"), current, afterCharExpInfo.DeckSlot);
            }
            else
            {
                input_OpenDeckSlot.gameObject.SetActive(false);
            }
        }

        levelNumber.InputNumber = (int)DB_Character.O.Level.Value;

        // Sets the character's Ki to the new level's total.
        DB_Character.O.Ki.Value = afterCharExpInfo.TotalKi.Value;

        // Records the current level as the level before battle.
        sslProcess.I.dataLocal.LvBeforeBattle = (int)DB_Character.O.Level.Value;
        StartCoroutine(LevelUpActive());

        yield return null;
    }

    public IEnumerator LevelUpActive()
    {
        // Each tween gets its from, to and delay first, and ResetToBeginning then restarts it from
        // the new from value.
        twpLetterBoxH.from = startLetterBoxH;
        twpLetterBoxH.to = endLetterBoxH;
        twpLetterBoxH.delay = 0f;
        twpLetterBoxH.enabled = true;
        twpLetterBoxH.ResetToBeginning();
        twpLetterBoxL.from = startLetterBoxL;
        twpLetterBoxL.to = endLetterBoxL;
        twpLetterBoxL.delay = 0f;
        twpLetterBoxL.enabled = true;
        twpLetterBoxL.ResetToBeginning();
        // The effects are shown only after the bars have had time to slide in.
        yield return new WaitForSeconds(LetterBoxTime);

        levelUpTopText.SetActive(true);
        levelUpBotText.SetActive(true);
        levelUpStart.SetActive(true);
        levelUpShield.SetActive(true);

        // The position tweens of the text and the shield are not restarted in the intro, so their
        // start positions are set directly here.
        twpLevelUpText.transform.localPosition = startLevelUpText;
        twpShieldIcon.transform.localPosition = startShieldBD;
        twpStrongText.transform.localPosition = startStrongText;

        twsLevelUpText.from = bigSize;
        twsLevelUpText.to = nomalSize;
        twsLevelUpText.enabled = true;
        twsLevelUpText.ResetToBeginning();
        twsShieldIcon.from = bigSize;
        twsShieldIcon.to = nomalSize;
        twsShieldIcon.enabled = true;
        twsShieldIcon.ResetToBeginning();
        twpStrongText.from = startStrongText;
        twpStrongText.to = midStrongText;
        // The bottom text starts sliding in 1 second after the scale effects begin.
        twpStrongText.delay = 1f;
        twpStrongText.enabled = true;
        twpStrongText.ResetToBeginning();

        // The intro holds for 3 seconds; after that the outro starts unless a click has already
        // started it.
        yield return new WaitForSeconds(3f);
        if (isClick == false)
        {
            StartCoroutine(LevelUpPasive());
            isClick = true;
        }
    }

    private IEnumerator LevelUpPasive()
    {
        // In the outro the top text and the shield rise to their end positions and the bottom text
        // leaves to the right. After 0.4 seconds the bars slide back out, with a further 0.3
        // second delay.
        twpLevelUpText.from = startLevelUpText;
        twpLevelUpText.to = endLevelUpText;
        twpLevelUpText.enabled = true;
        twpLevelUpText.ResetToBeginning();
        twpShieldIcon.from = startShieldBD;
        twpShieldIcon.to = endShieldBD;
        twpShieldIcon.enabled = true;
        twpShieldIcon.ResetToBeginning();
        twpStrongText.from = midStrongText;
        twpStrongText.to = endStrongText;
        twpStrongText.delay = 0f;
        twpStrongText.enabled = true;
        twpStrongText.ResetToBeginning();

        yield return new WaitForSeconds(LetterBoxTime);
        twpLetterBoxH.from = endLetterBoxH;
        twpLetterBoxH.to = startLetterBoxH;
        twpLetterBoxH.delay = 0.3f;
        twpLetterBoxH.enabled = true;
        twpLetterBoxH.ResetToBeginning();
        twpLetterBoxL.from = endLetterBoxL;
        twpLetterBoxL.to = startLetterBoxL;
        twpLetterBoxL.delay = 0.3f;
        twpLetterBoxL.enabled = true;
        twpLetterBoxL.ResetToBeginning();

        // At the maximum level, a notice dialog is shown first and SendMessageFunc runs as its
        // callback; otherwise SendMessageFunc runs at once, without waiting for the bars.
        if (DB_Character.O.Level.Value == CT_CharExpInfos.I.GetMaxLimitLevel())
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDLevelUp0"), Localization.Get("PE0451"), SendMessageFunc, null, SSL.eNpcPopupT.NpcPopup_Tina));
        }
        else
        {
            SendMessageFunc();
        }
    }

    /// <summary>
    /// Registers the object and method name to notify when the dialog closes; with no caller,
    /// closing only unpauses and hides.
    /// </summary>
    public void SetLevelUpPopup(GameObject caller = null, string func = "")
    {
        _caller = caller;
        _func = func;
    }

    /// <summary>
    /// A click starts the outro early; later clicks and the 3 second timer are then ignored.
    /// </summary>
    public void MsgClickClose()
    {
        if (isClick == false)
        {
            StartCoroutine(LevelUpPasive());
            isClick = true;
        }
    }

    /// <summary>
    /// Does nothing on the caller side if none was registered; the pause release and Hide run in
    /// every case.
    /// </summary>
    public void SendMessageFunc()
    {
        if (_caller != null)
        {
            _caller.SendMessage(_func, gameObject);
        }

        sslProcess.I.Layer.GetDialogAgent().Noti.SetBottomPuase(false);
        Hide();
    }
}
