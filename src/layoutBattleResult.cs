/*
 * Builds and runs the post-battle result screen for both a win and a loss, against monsters or
 * another player. Initialize awaits InitialzeSync, which loads the dungeon background, sets up the
 * win or lose layers and runs one of four Setting* coroutines chosen by opponent type and outcome,
 * then loads the matinee effect; InitializeAsync then runs without being awaited for optional
 * popups. LayoutEnable later plays the result effect through the matinee instance stored during
 * setup. After a loss the player can retry with a chosen quick deck, open the assistant list or
 * pay to pass the node; the confirm button returns to the dungeon or adventure layout. Fields such
 * as _currMyDeckNum, _holyInfoMon and enemyCardInfoR carry state between these steps, and Shutdown
 * releases everything the setup created.
 */
using Dorvaria;
using Dorvaria.Japan;
using Mosframe;
using SSL;
using System;
using System.Collections;
using System.Collections.Generic;
using Table;
using static Table.Enumerations;
using UnityEngine;

public class layoutBattleResult : sslLayoutUnit
{
    /// <summary>
    /// Objects this layout instantiates itself (the player status widget and the matinee). Shutdown
    /// destroys each with DestroyImmediate, so anything added here must be owned only by this
    /// layout.
    /// </summary>
    private List<GameObject> InstObjs = new List<GameObject>();
    /// <summary>
    /// Reward slot instances created by the win setups. Shutdown awaits Release on each one and
    /// then sets the list to null, so no reward setup may run after Shutdown.
    /// </summary>
    private List<GameObject> rewardItemsList = new List<GameObject>();

    [SerializeField]
    private UITexture texEncounter;
    [SerializeField]
    private UISprite spriteWin;
    [SerializeField]
    private UISprite spriteLose;
    [SerializeField]
    private UILabel lblRestTime;
    [SerializeField]
    private UILabel lblEnemyName;
    [SerializeField]
    private UIProgressBar progEnemyRestHP;
    [SerializeField]
    private UILabel lblEnemyTitle;
    [SerializeField]
    private UILabel lblRewardExp;
    [SerializeField]
    private UILabel lblRewardKarma;
    [SerializeField]
    private GameObject variableRewardRoot;
    [SerializeField]
    private UILabel variableRewardName;
    [SerializeField]
    private UILabel variableRewardValue;
    [SerializeField]
    private UISprite variableRewardIcon;
    /// <summary>
    /// Fixed reward slots. Card rewards fill them from index 0, item rewards fill the slots that
    /// remain, and rewards beyond the slot count are not shown.
    /// </summary>
    [SerializeField]
    private GameObject[] rootRewardItem;
    [SerializeField]
    private GameObject prefRewardItem;
    [SerializeField]
    private UILabel lblRewardComment;
    [SerializeField]
    private GameObject buttonRetryBattle;
    [SerializeField]
    private GameObject buttonAssist;
    [SerializeField]
    private GameObject rootMatinee;
    /// <summary>
    /// Bundle asset name of the result matinee, loaded under ePathT.Matinee. If it is empty or
    /// rootMatinee is unassigned, SetResultFxAndBG loads nothing.
    /// </summary>
    [SerializeField]
    private string prefMatineeName;

    [SerializeField]
    private GameObject winRewardLayer;
    [SerializeField]
    private GameObject loseRewardLayer;

    [SerializeField]
    private GameObject layerResultInfo;
    [SerializeField]
    private GameObject layerMonsterInfo;
    [SerializeField]
    private UISprite inputHolyIcon;
    [SerializeField]
    private UILabel inputMonsterHoly;
    [SerializeField]
    private UILabel inputMonsterHP;
    [SerializeField]
    private UnityEngine.GameObject layer_Follower;
    [SerializeField]
    private UILabel inputMonsterFollower;
    [SerializeField]
    private UnityEngine.GameObject layer_Atk;
    [SerializeField]
    private UILabel inputMonsterAtk;

    [SerializeField]
    private UISprite sprHolyStatusColorPanel;
    [SerializeField]
    private UISprite sprPlayerHolyIcon;
    [SerializeField]
	private UILabel	lblHolyStatus;
    [SerializeField]
    private UILabel lblQuickDeckNum;
    [SerializeField]
    private UILabel lblQuickDeckCost;
    [SerializeField]
    private UnityEngine.GameObject buttonPass;
    [SerializeField]
    private UnityEngine.GameObject buttonQuickDeck;
    [SerializeField]
    private UnityEngine.GameObject buttonDeck;
    [SerializeField]
    private UnityEngine.GameObject holyStatusInfo;

    /// <summary>
    /// Receives the dungeon background material in InitialzeSync and is handed to the matinee's
    /// render-queue component in SetResultFxAndBG.
    /// </summary>
    public UITexture texBackground;
    /// <summary>
    /// Remaining-HP percentage label. The lose setups truncate the value and the win setups round
    /// it with F0, so the same ratio can show one percent apart.
    /// </summary>
    public UILabel inputHPPercentage;
    /// <summary>
    /// Parent for the player status widget, which is instantiated only after a loss.
    /// </summary>
    public UnityEngine.GameObject rootPlayerStatusKi;

    /// <summary>
    /// Card row of the displayed enemy. Initialize clears it, a Setting* coroutine fills it, and
    /// SetResultFxAndBG reads it afterwards to load the encounter image, so that order must be
    /// kept.
    /// </summary>
    private CT_CardInfos.Row enemyCardInfoR = null;
    /// <summary>
    /// Name passed to GetResPrefabControl for the status widget; when empty, no widget is created.
    /// </summary>
    public string prefPlayerStatusKiName = string.Empty;
  
    /// <summary>
    /// Set in SetResultFxAndBG and used by SetStartResultEffectForNormal to start the win or lose
    /// animation.
    /// </summary>
    private matineeBattleResult matineeResult;

    /// <summary>
    /// Component of the instantiated status widget; restored in InitialzeSync and released first in
    /// Shutdown.
    /// </summary>
    protected ctrlPlayerStatusKi scriptPSKi;

    /// <summary>
    /// True only when Awake found every checked serialized reference assigned; InitialzeSync does
    /// nothing while it is false.
    /// </summary>
    private bool isValid = false;

    /// <summary>
    /// Label color per HolyID, filled once in Awake. Every lookup checks ContainsKey first, so a
    /// HolyID without an entry keeps the label's current color.
    /// </summary>
    private Dictionary<HolyID, UnityEngine.Color> dicHolyLabelColors = new Dictionary<HolyID, UnityEngine.Color>();

    /// <summary>
    /// Number of card rewards placed by the last win setup; item rewards begin at this slot index.
    /// </summary>
    private int rewardLastIndex;

    /// <summary>
    /// Deck index offered for the retry. It stays -1 until a lose setup copies the leader deck's
    /// ID, and it is changed by the quick deck arrow and the quick deck dialog. The label shows it
    /// plus one.
    /// </summary>
    private int _currMyDeckNum = -1;
    /// <summary>
    /// Holy info of the defeated-by enemy, set by the lose setups and compared against the player's
    /// elemental card in UpdateHolyStatInfos. Null makes that comparison be skipped.
    /// </summary>
    private CT_HolyInfos.Row _holyInfoMon = null;

    /// <summary>
    /// Purchase-type names indexed by the numeric BuyType value in MsgBattlePass, so a BuyType
    /// whose value falls outside 0 to 6 would index past the array. The strings are localized once,
    /// when the instance is constructed.
    /// </summary>
    protected string[] strBuyType = new string[]
    {
        Localization.Get("unitDItemBuyPopup0"),
        Localization.Get("unitDItemBuyPopup1"),
        Localization.Get("unitDItemBuyPopup2"),
        Localization.Get("unitDItemBuyPopup3"),
        Localization.Get("unitDItemBuyPopup4"),
        Localization.Get("unitDItemBuyPopup5"),
        Localization.Get("unitDItemBuyPopup6")
    };

    public override IEnumerator Initialize()
    {
        // The base layout is initialized first, before this layout loads any bundles through it.
        yield return StartCoroutine(base.Initialize());

        enemyCardInfoR = null;

        // Awaited, so every label, layer and matinee is ready before the tutorial step and the
        // popups below.
        yield return StartCoroutine(InitialzeSync());

        // During a tutorial that is waiting for input, this sends WaitOK and reports progress as
        // the current step index plus one, for example index 3 is sent as 4.
        if (sslProcess.I.enableTutorial)
        {
            if (sslProcess.I.Tutorial.IsPlaying)
            {
                if (sslProcess.I.Tutorial.IsWaiting())
                {
                    StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));

                    RM.SetTutorial((int)11, (int)(sslProcess.I.Tutorial.CurrentProgress.Index + 1)).RequestSuccess(null, true);
                }
            }
        }

        // Not awaited, so Initialize finishes while the minigame and review popups are still being
        // shown.
        StartCoroutine(InitializeAsync());
    }

    public override IEnumerator Shutdown()
    {
        // The status widget is released before InstObjs is destroyed, because the widget's object
        // is one of those instances.
        if (scriptPSKi != null)
        {
            yield return StartCoroutine(scriptPSKi.Release());
        }

        for (int i = 0; i < InstObjs.Count; i++)
        {
            DestroyImmediate(InstObjs[i], true);
        }
        InstObjs.Clear();

        // Each reward item is released one after another, each awaited, before the list is dropped
        // and the base shutdown runs last.
        foreach( GameObject obj in rewardItemsList )
        {
            ctrlBattleResultRewardItem item = obj.GetComponent<ctrlBattleResultRewardItem>();
            if ( null != item )
            {
                yield return StartCoroutine(item.Release());
            }
        }
        rewardItemsList.Clear();
        rewardItemsList = null;

        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        base.LayoutEnable();

        // The background track is chosen by outcome, and the delayed result effect is started each
        // time the layout is enabled.
        if (sslProcess.I.dataLocal.IsWinLose)
        {
            sslProcess.I.Sound.Play_SoundBG(11);
        }
        else
        {
            sslProcess.I.Sound.Play_SoundBG(12);
        }

        StartCoroutine(SetStartResultEffectForNormal());
    }

    public override void LayoutDisable()
    {
        base.LayoutDisable();
    }

    protected override void Awake()
    {
        base.Awake();

        // Every listed serialized reference must be assigned for isValid to be set. A missing one
        // is only logged, and the rest of Awake still runs.
        if (null != texBackground
            && null != texEncounter
            && null != spriteWin
            && null != spriteLose
            && null != lblRestTime
            && null != lblEnemyName
            && null != progEnemyRestHP
            && null != lblEnemyTitle
            && null != lblRewardExp
            && null != lblRewardKarma
            && null != variableRewardRoot
            && null != variableRewardName
            && null != variableRewardValue
            && null != variableRewardIcon
            && null != rootRewardItem
            && null != prefRewardItem
            && null != lblRewardComment
            && null != buttonRetryBattle
            && null != rootMatinee
            && null != layerResultInfo
            && null != layerMonsterInfo
            && null != inputHolyIcon
            && null != inputMonsterHoly
            && null != inputMonsterHP
            && null != layer_Follower
            && null != inputMonsterFollower
            && null != layer_Atk
            && null != inputMonsterAtk
            && null != buttonAssist
            && null != sprHolyStatusColorPanel
            && null != sprPlayerHolyIcon
		    && null != lblHolyStatus
            && null != lblQuickDeckNum
            && null != lblQuickDeckCost
            && null != buttonPass
            && null != buttonQuickDeck
            && null != buttonDeck
            && null != holyStatusInfo
            )
        {
            isValid = true;
        }
        else
        {
            Debug.LogError("layoutBattleResult in not Valid");
        }

        // Dictionary.Add throws on a repeated key, so each HolyID may appear only once here.
        dicHolyLabelColors.Add(HolyID.Odius, new UnityEngine.Color(0.0f, 200.0f, 0.0f));
        dicHolyLabelColors.Add(HolyID.Tirsha, new UnityEngine.Color(255.0f, 0.0f, 0.0f));
        dicHolyLabelColors.Add(HolyID.Toninure, new UnityEngine.Color(255.0f, 200.0f, 0.0f));
        dicHolyLabelColors.Add(HolyID.Feisis, new UnityEngine.Color(0.0f, 90.0f, 255.0f));
        dicHolyLabelColors.Add(HolyID.Setinel, new UnityEngine.Color(200.0f, 0.0f, 255.0f));

        // 보상 획득 불가 시 "보상이 없습니다.'로 텍스트 변경
        lblRewardComment.text = Localization.Get("PE0115");
    }

    private bool IsTimeStamp = true;

    /// <summary>
    /// Runs every frame until IsTimeStamp is cleared, showing how long the encounter remains before
    /// it disappears.
    /// </summary>
    private void LateUpdate()
    {
        if( IsTimeStamp == false )
        {
            return;
        }

        // The battle is looked up by the current outcome; without battle data nothing is changed
        // this frame.
        BattleData BD = DB_Battle.GetBattle().GetBattleData(sslProcess.I.dataLocal.IsWinLose ? BattleStatus.Win : BattleStatus.Lose);
        if (BD == null)
        {
            return;
        }

        // 승리라면 타임스탬프 안보여주도록
        if (sslProcess.I.dataLocal.IsWinLose)
        {
            lblRestTime.gameObject.SetActive(false);
        }

        if (BD.IsDisappear)
        {
            TimeSpan t;

            // Example: 3725.6 seconds left becomes 3726.1 after adding 0.5, which truncates to
            // 3726 and shows as 01:02:06. The hh specifier shows only the hours component, so a
            // remainder of a day or more drops the days.
            TimeSpan tt = BD.DisappearDate - DB_Result.I.ServerTime;
            if (tt.TotalSeconds > 0)
            {
                t = TimeSpan.FromSeconds((int)((BD.DisappearDate - DB_Result.I.ServerTime).TotalSeconds + 0.5));

                lblRestTime.text = string.Format("{0:hh\\:mm\\:ss} ", t);
            }
            else
            {
                // Once the disappear time has passed, a fixed localized text replaces the
                // countdown.
                lblRestTime.text = Localization.Get("layoutBattleEncounter0");
            }
        }
        else
        {
            // Battles that never disappear hide the whole countdown group, not just the label.
            lblRestTime.transform.parent.gameObject.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Material and texture references are cleared on both textures after the base teardown so
        // the widgets no longer point at bundle assets.
        if (null != texEncounter)
        {
            texEncounter.material = null;
            texEncounter.mainTexture = null;
            texEncounter = null;
        }

        if (null != texBackground)
        {
            texBackground.material = null;
            texBackground.mainTexture = null;
            texBackground = null;
        }
    }

    IEnumerator InitialzeSync()
    {
        if (!isValid)
        {
            yield break;
        }

        // The background comes from the current dungeon's table row; it is loaded from its bundle
        // and then read back as a Material.
        CT_DungeonInfos.Row dungeonInfoR = CT_DungeonInfos.I[DB_Dungeon.I.InDungeon.DungeonID];
        if (null != dungeonInfoR)
        {
            yield return StartCoroutine( LoadBundle( ePathT.Tex2DDungeon, dungeonInfoR.BackGroundImage, true));
            Material matBack = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonInfoR.BackGroundImage);
            if (null != matBack)
            {
                texBackground.material = matBack;
                texBackground.mainTexture = matBack.mainTexture;

                ShaderImageBlurCode shaderBlur = texBackground.GetComponent<ShaderImageBlurCode>();
                if (shaderBlur != null)
                {
                    // The blur component, if present on the background, is given the values 0 and
                    // 0.1f.
                    shaderBlur.SetProcess(0, 0.1f);
                }
            }
        }

        // The player status widget is only created after a loss, so scriptPSKi stays null after a
        // win.
        if (sslProcess.I.dataLocal.IsWinLose == false)
        {
            if ( null != rootPlayerStatusKi
                && !string.IsNullOrEmpty(prefPlayerStatusKiName))
            {
                // 개인 능력치 로드
                GameObject controlPSKi = sslProcess.I.Resources.GetResPrefabControl(prefPlayerStatusKiName);
                if (null != controlPSKi)
                {
                    GameObject InstPSKi = NGUITools.AddChild(rootPlayerStatusKi, controlPSKi);
                    if (InstPSKi != null)
                    {
                        InstObjs.Add(InstPSKi);

                        scriptPSKi = InstPSKi.GetComponent<ctrlPlayerStatusKi>();
                        if (null != scriptPSKi)
                        {
                            yield return StartCoroutine(scriptPSKi.Restore());
                        }

                        // The TweenPosition is added disabled, so it doesn't move the widget until
                        // something enables it.
                        TweenPosition posStatusKi = scriptPSKi.gameObject.AddComponent<TweenPosition>();
                        if (null != posStatusKi)
                        {
                            posStatusKi.enabled = false;
                        }
                    }
                }
            }
        }

        // The encounter texture and both outcome sprites start hidden; the matinee takes over the
        // result display.
        texEncounter.gameObject.SetActive(false);
        spriteWin.gameObject.SetActive(false);
        spriteLose.gameObject.SetActive(false);

        // A win shows the reward layer and result info, and a loss shows the lose layer with the
        // enemy's info.
        if (sslProcess.I.dataLocal.IsWinLose) //Win
        {
            winRewardLayer.SetActive(true);
            loseRewardLayer.SetActive(false);

            layerResultInfo.SetActive(true);
            layerMonsterInfo.SetActive(false);
        }
        else
        {
            winRewardLayer.SetActive(false);
            loseRewardLayer.SetActive(true);

            layerResultInfo.SetActive(false);
            layerMonsterInfo.SetActive(true);
        }

        BattleStatus Status = sslProcess.I.dataLocal.IsWinLose ? BattleStatus.Win : BattleStatus.Lose;
        BattleData battleData = DB_Battle.GetBattle().GetBattleData(Status);

        // Opponents that are another player use the PvP setups, which read the opposing deck by
        // card and nickname. Every other monster type uses the general setups.
        if (battleData.MonsterType == MonsterType.AnotherPlayer)
        {
            if (sslProcess.I.dataLocal.IsWinLose) //Win
            {
                yield return StartCoroutine(SettingPvPWin());
            }
            else
            {
                yield return StartCoroutine(SettingPvPLose());
            }
        }
        else
        {
            if (sslProcess.I.dataLocal.IsWinLose) //Win
            {
                yield return StartCoroutine(SettingGeneralWin());
            }
            else
            {
                yield return StartCoroutine(SettingGeneralLose());
            }
        }

        // Must run after the Setting* coroutine, because it loads the image of the enemyCardInfoR
        // that coroutine chose.
        yield return StartCoroutine(SetResultFxAndBG());

        yield return null;
    }

    IEnumerator InitializeAsync()
    {
        // Row 1 of the macro defense table sets how many battles trigger the minigame dialog, and
        // 0 turns this off. For example, with a value of 10 the dialog opens when BattleCount
        // reaches 10, and the count resets to 0.
        int replayCount = (int)CT_MacroDefenseInfos.I[(int)1].RepalyCount;
        if (0 != replayCount)
        {
            if (sslProcess.I.dataLocal.BattleCount >= replayCount)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MiniGame, null));
                sslProcess.I.dataLocal.BattleCount = 0;
            }
        }

        if (sslProcess.I.dataLocal.IsWinLose == true)
        {
            BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Win);

            // After a win, a user not yet flagged as reviewed and at character level 5 or higher
            // gets the review confirm dialog.
            if (DB_User.I[DB_Account.I.MID].Attribute.IsReview == false && DB_Character.O.Level.Value >= 5)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutBattleResult01"), Localization.Get("PE0451"), Localization.Get("PE0041"), NetSendReview, NetSendReviewCancel, Localization.Get("layoutBattleResult02"), eNpcPopupT.NpcPopup_Tina)); // 리뷰
            }
        }

        yield return null;
    }

    /// <summary>
    /// Confirm callback of the review dialog; its body is empty.
    /// </summary>
    public void NetSendReview()
    {
    }

    /// <summary>
    /// Cancel callback of the review dialog; its body is empty.
    /// </summary>
    public void NetSendReviewCancel()
    {
    }

    IEnumerator SettingGeneralLose()
    {
        CT_EnemyInfos.Row monsterInfo = null;

        BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Lose);

        // The enemy at the leader slot supplies enemyCardInfoR, and so the encounter image. The
        // name, level and holy shown below come from the ElementalSlot entry instead.
        int enemyID = battleData.Deck_EnemyMonster[battleData.PVP_LeaderDeckSlotNum].ID;

        CT_EnemyInfos.Row monsterInfoR = CT_EnemyInfos.I[enemyID];
        if (null != monsterInfoR)
        {
            enemyCardInfoR = CT_CardInfos.I[monsterInfoR.CardID];
        }

        if (battleData != null)
        {
            // If the ElementalSlot enemy has no table row, the coroutine ends here and leaves the
            // monster panel unfilled.
            monsterInfo = CT_EnemyInfos.I[battleData.Deck_EnemyMonster[DeckSlotNum.ElementalSlot].ID];
            if (monsterInfo == null)
            {
                Debug.LogError("monsterInfo is null");
                yield break;
            }
        }
        else
        {
            Debug.LogError("battleData is null");
            yield break;
        }

        // 몬스터 정보 출력
        float restHpValue = 0.0f;
        if (null != enemyCardInfoR && null != battleData)
        {
            lblEnemyName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), battleData.Deck_EnemyMonster[DeckSlotNum.ElementalSlot].Level, enemyCardInfoR.Name);

            // A title of "0" in the card table means the enemy has no title.
            if (enemyCardInfoR.Title.Equals("0"))
            {
                lblEnemyTitle.text = string.Empty;
            }
            else
            {
                lblEnemyTitle.text = string.Format("{0}", enemyCardInfoR.Title);
            }

            // Example: 3000 of 12000 total HP gives 0.25, so the bar is set to 0.25 and the label
            // to 25%.
            restHpValue = (float)battleData.PVP_TotalMonsterHP/(float)battleData.PVP_TotalMonsterMaxHP;
        }

        layer_Atk.SetActive(false);
        layer_Follower.SetActive(true);

        // Every enemy deck entry but one is counted as a follower, so 4 entries show "3".
        inputMonsterFollower.text = string.Format("{0}", battleData.Deck_EnemyMonster.Count - 1);

        CT_CardInfos.Row cardR = CT_CardInfos.I[monsterInfo.CardID];
        // The enemy's holy comes from the ElementalSlot enemy's card and is kept for the
        // comparison in UpdateHolyStatInfos.
        _holyInfoMon = CT_HolyInfos.I[(int)cardR.HolyID];

        if ( null != _holyInfoMon )
        {
            inputMonsterHoly.text = _holyInfoMon.Name;

            UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
            if( null != iconAtlas )
            {
                inputHolyIcon.atlas = iconAtlas;
                inputHolyIcon.spriteName = _holyInfoMon.HolyMark;
            }

            if (dicHolyLabelColors.ContainsKey(cardR.HolyID))
            {
                inputMonsterHoly.color = dicHolyLabelColors[cardR.HolyID];
            }
        }

        // The N0 format adds group separators and no decimals, for example 1234567 becomes
        // "1,234,567" in an English culture.
        inputMonsterHP.text = string.Format("{0:N0}", battleData.PVP_TotalMonsterHP);

        if (null != progEnemyRestHP)
        {
            progEnemyRestHP.value = restHpValue;
        }

        if(null != inputHPPercentage)
        {
            // The cast truncates, so 0.257 shows as 25%.
            inputHPPercentage.text = string.Format("{0}%", (int)(restHpValue * 100));
        }

        // Boss battles never offer the pass button. This setup runs only after a loss, so the
        // other ternaries here evaluate to true.
        if (battleData.MonsterType == MonsterType.Boss)
        {
            buttonPass.SetActive(false);
        }
        else
        {
            buttonPass.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        }
        buttonQuickDeck.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        buttonDeck.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        holyStatusInfo.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);

        // The retry deck starts as the current leader deck, and the holy comparison and cost below
        // are shown for it.
        _currMyDeckNum = (int)RO_Deck.GetLeader(0).ID;

        if( false == sslProcess.I.dataLocal.IsWinLose )
        {
            StartCoroutine(UpdateHolyStatInfos());
        }

        yield return null;
    }

    IEnumerator SettingPvPLose()
    {
        // 패배 시에는 패배 화면의 타임 스탬프를 멈춘다.
        IsTimeStamp = false;

        BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Lose);

        // In PvP, the opposing player's leader-slot card is the displayed enemy.
        int enemyLeaderCardID = battleData.Deck_EnemyPlayer[battleData.PVP_LeaderDeckSlotNum].CardID;

        enemyCardInfoR = CT_CardInfos.I[enemyLeaderCardID];

        // 몬스터 정보 출력
        float restHpValue = 0.0f;
        if (null != enemyCardInfoR && null != battleData)
        {
            lblEnemyName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), battleData.PVP_Lv, battleData.PVP_NickName);

            lblEnemyTitle.text = string.Empty;

            // A maximum HP of 0 shows an empty bar instead of dividing by zero.
            if (0 != battleData.PVP_TotalMonsterMaxHP)
            {
                restHpValue = (float)battleData.PVP_TotalMonsterHP/(float)battleData.PVP_TotalMonsterMaxHP;
            }
            else
            {
                restHpValue = 0.0f;
            }
        }

        // Cleared first so a missing holy row leaves it null. UpdateHolyStatInfos then shows the
        // status panel without changing its text.
        _holyInfoMon = null;

        CT_HolyInfos.Row holyInfo = CT_HolyInfos.I[battleData.PVP_HolyID];
        if (null != holyInfo)
        {
            inputMonsterHoly.text = holyInfo.Name;

            UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
            if (null != iconAtlas)
            {
                inputHolyIcon.atlas = iconAtlas;
                inputHolyIcon.spriteName = holyInfo.HolyMark;
            }

            // The PvP holy is stored as an int and is cast to HolyID for the color lookup.
            if (dicHolyLabelColors.ContainsKey((HolyID)battleData.PVP_HolyID))
            {
                inputMonsterHoly.color = dicHolyLabelColors[(HolyID)battleData.PVP_HolyID];
            }

            _holyInfoMon = holyInfo;
        }

        inputMonsterHP.text = string.Format("{0:N0}", battleData.PVP_TotalMonsterHP);

        layer_Follower.SetActive(false);
        layer_Atk.SetActive(true);

        // The attack figure comes from the opposing deck's stats built by DeckUtil from the battle
        // data, not from a single card.
        DeckUtil.DeckStat enemyDeckStat = new DeckUtil.DeckStat();
        DeckUtil.GetDeckStatsByIDeck(ref enemyDeckStat, battleData);

        inputMonsterAtk.text = string.Format("{0:N0}", enemyDeckStat._ATK);

        if (null != progEnemyRestHP)
        {
            progEnemyRestHP.value = restHpValue;
        }

        if (null != inputHPPercentage)
        {
            inputHPPercentage.text = string.Format("{0}%", (int)(restHpValue * 100));
        }

        buttonPass.SetActive( sslProcess.I.dataLocal.IsWinLose ? false : true );
        buttonQuickDeck.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        buttonDeck.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        holyStatusInfo.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);

        _currMyDeckNum = (int)RO_Deck.GetLeader(0).ID;

        if (false == sslProcess.I.dataLocal.IsWinLose)
        {
            StartCoroutine(UpdateHolyStatInfos());
        }

        yield return null;
    }

    IEnumerator SettingPvPWin()
    {
        BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Win);

        // The opposing player's leader-slot card becomes enemyCardInfoR for the encounter image.
        int enemyLeaderCardID = battleData.Deck_EnemyPlayer[battleData.PVP_LeaderDeckSlotNum].CardID;

        enemyCardInfoR = CT_CardInfos.I[enemyLeaderCardID];

        // 몬스터 정보 출력
        float restHpValue = 0.0f;
        if (null != battleData)
        {
            lblEnemyName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), battleData.PVP_Lv, battleData.PVP_NickName);

            if (0 != battleData.PVP_TotalMonsterMaxHP)
            {
                restHpValue = (float)battleData.PVP_TotalMonsterHP/(float)battleData.PVP_TotalMonsterMaxHP;
            }
            else
            {
                restHpValue = 0.0f;
            }

            lblEnemyTitle.text = string.Empty;
        }

        progEnemyRestHP.value = restHpValue;
        // F0 rounds, so 0.257 shows as 26%.
        inputHPPercentage.text = string.Format("{0:F0}%", restHpValue * 100);

        // Rewards are read from the last end-battle response. The "##,###0" format always keeps at
        // least one digit, so 0 shows "0" and 12345 shows "12,345".
        lblRewardExp.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardExp().ToString("##,###0");
        lblRewardKarma.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardKarma().ToString("##,###0");


        // A non-zero fame reward is shown in the variable reward slot with its icon hidden;
        // otherwise the slot is hidden.
        if (((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardFame() != 0)
        {
            variableRewardRoot.SetActive(true);
            variableRewardIcon.gameObject.SetActive(false);
            variableRewardName.text = Localization.Get("layoutBattleResult03");
            variableRewardValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardFame().ToString("##,###0");
        }
        else
        {
            variableRewardRoot.SetActive(false);
        }

        // Cards fill slots from 0, and items continue from rewardLastIndex. Example: 5 slots, 2
        // cards and 4 items put the cards in slots 0 and 1 and the first three items in slots 2 to
        // 4; the fourth item is not shown. Each slot is filled and awaited in turn.
        if (rootRewardItem != null)
        {
            GameObject reward = null;
            ctrlBattleResultRewardItem rewardItem = null;

            List<InventoryData> listRewardCard = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardCards();

            rewardLastIndex = 0;
            for (int i = 0; i < rootRewardItem.Length; i++)
            {
                if (i < listRewardCard.Count)
                {
                    reward = NGUITools.AddChild(rootRewardItem[i], prefRewardItem);
                    rewardItem = reward.GetComponent<ctrlBattleResultRewardItem>();
                    if (null != rewardItem)
                    {
                        if (null != listRewardCard)
                        {
                            yield return StartCoroutine(rewardItem.SetRewardCard(listRewardCard[i]));
                            rewardItemsList.Add(reward);
                            rewardLastIndex++;
                        }
                    }
                }
            }

            List<ItemData> listRewardItem = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardItems();

            int rewardItemIndex = 0;
            // The item loop starts after the last card slot, and rewardItemIndex separately counts
            // items placed.
            for (int i = rewardLastIndex; i < rootRewardItem.Length; i++)
            {
                if (rewardItemIndex < listRewardItem.Count)
                {
                    reward = NGUITools.AddChild(rootRewardItem[i], prefRewardItem);
                    rewardItem = reward.GetComponent<ctrlBattleResultRewardItem>();
                    if (null != rewardItem)
                    {
                        if (null != listRewardCard)
                        {
                            yield return StartCoroutine(rewardItem.SetRewardItem(listRewardItem[rewardItemIndex]));
                            rewardItemsList.Add(reward);
                            rewardItemIndex++;
                        }
                    }
                }
            }
        }

        // With no reward instance created, the comment label switches from the text set in Awake
        // to a different localized key.
        if( 0 >= rewardItemsList.Count )
        {
            lblRewardComment.text = Localization.Get("layoutBattleResult0");
        }

        // This setup runs only after a win, so retry and assist are hidden.
        buttonRetryBattle.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        buttonAssist.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
    }

    public IEnumerator SettingGeneralWin()
    {
        BattleData battleData = DB_Battle.GetBattle().GetBattleData(BattleStatus.Win);

        // For monster wins, the ElementalSlot enemy supplies the card, name and level.
        int enemyID = battleData.Deck_EnemyMonster[DeckSlotNum.ElementalSlot].ID;

        CT_EnemyInfos.Row monsterInfoR = CT_EnemyInfos.I[enemyID];
        if (null != monsterInfoR)
        {
            enemyCardInfoR = CT_CardInfos.I[monsterInfoR.CardID];
        }

        // 몬스터 정보 출력
        float restHpValue = 0.0f;
        if (null != enemyCardInfoR && null != battleData)
        {
            
            lblEnemyName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), battleData.Deck_EnemyMonster[DeckSlotNum.ElementalSlot].Level, enemyCardInfoR.Name);

            if (enemyCardInfoR.Title.Equals("0"))
            {
                lblEnemyTitle.text = string.Empty;
            }
            else
            {
                lblEnemyTitle.text = string.Format("{0}", enemyCardInfoR.Title);
            }

            if (0 != battleData.PVP_TotalMonsterMaxHP)
            {
                restHpValue = (float)battleData.PVP_TotalMonsterHP/(float)battleData.PVP_TotalMonsterMaxHP;
            }
            else
            {
                restHpValue = 0.0f;
            }
        }

        progEnemyRestHP.value = restHpValue;
        inputHPPercentage.text = string.Format("{0:F0}%", restHpValue * 100);

        lblRewardExp.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardExp().ToString("##,###0");
        lblRewardKarma.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardKarma().ToString("##,###0");

        // A non-zero collect-coin reward shows in the variable slot with an icon. The icon's atlas
        // and sprite come from the coin of the active season event, and are left unchanged when
        // there is no active event or coin row.
        if (((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardCollectCoin() != 0)
        {
            variableRewardRoot.SetActive(true);
            variableRewardName.text = Localization.Get("layoutBattleResult04");
            variableRewardValue.text = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardCollectCoin().ToString("##,###0");
            
            var seasonInfo = DB_Season.I.GetActiveEvent<DB_Season.Row>();
            if( null != seasonInfo )
            {
                var collectCoinInfo = CT_CollectCoinInfos.I[seasonInfo.Attribute.CoinID];
                if( null != collectCoinInfo )
                {
                    // The coin atlas may live in its own bundle, so it is loaded before being read
                    // back.
                    yield return StartCoroutine(LoadBundle(ePathT.Atlas, collectCoinInfo.Atlas, true));
                    UIAtlas atlas = GetBundleAsset<UIAtlas>(ePathT.Atlas, collectCoinInfo.Atlas);
                    if( null != atlas )
                    {
                        variableRewardIcon.atlas = atlas;
                        variableRewardIcon.spriteName = collectCoinInfo.CollectionItemIcon;
                    }
                }
            }
        }
        else
        {
            variableRewardRoot.SetActive(false);
        }

        if (rootRewardItem != null)
        {
            GameObject reward = null;
            ctrlBattleResultRewardItem rewardItem = null;

            List<InventoryData> listRewardCard = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardCards();
            
            rewardLastIndex = 0;
            // Same slot filling as SettingPvPWin: cards from slot 0, then items from
            // rewardLastIndex.
            for (int i = 0; i < rootRewardItem.Length; i++)
            {
                if (i < listRewardCard.Count)
                {
                    reward = NGUITools.AddChild(rootRewardItem[i], prefRewardItem);
                    rewardItem = reward.GetComponent<ctrlBattleResultRewardItem>();
                    if (null != rewardItem)
                    {
                        if (null != listRewardCard)
                        {
                            yield return StartCoroutine(rewardItem.SetRewardCard(listRewardCard[i]));
                            rewardItemsList.Add(reward);
                            rewardLastIndex++;
                        }
                    }
                }
            }

            int rewardItemIndex = 0;
            List<ItemData> listRewardItem = ((RM_EndBattle)RM_EndBattle.I.LastRM).GetRewardItems();
            for (int i = rewardLastIndex; i < rootRewardItem.Length; i++)
            {
                if (rewardItemIndex < listRewardItem.Count)
                {
                    reward = NGUITools.AddChild(rootRewardItem[i], prefRewardItem);
                    rewardItem = reward.GetComponent<ctrlBattleResultRewardItem>();
                    if (null != rewardItem)
                    {
                        if (null != listRewardCard)
                        {
                            yield return StartCoroutine(rewardItem.SetRewardItem(listRewardItem[rewardItemIndex]));
                            rewardItemsList.Add(reward);
                            rewardItemIndex++;
                        }
                    }
                }
            }
        }

        if( 0 >= rewardItemsList.Count )
        {
            lblRewardComment.text = Localization.Get("layoutBattleResult0");
        }

        buttonRetryBattle.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
        buttonAssist.SetActive(sslProcess.I.dataLocal.IsWinLose ? false : true);
    }

    IEnumerator SetResultFxAndBG()
    {
        // The matinee is loaded from its bundle, instantiated under rootMatinee and tracked in
        // InstObjs so Shutdown destroys it.
        if (null != rootMatinee
            && !string.IsNullOrEmpty(prefMatineeName))
        {
            yield return StartCoroutine(LoadBundle(ePathT.Matinee, prefMatineeName, true));
            GameObject matinee = GetBundleAsset<GameObject>(ePathT.Matinee, prefMatineeName);
            if (null != matinee)
            {
                GameObject InstMatinee = NGUITools.AddChild(rootMatinee, matinee);
                if (null != InstMatinee)
                {
                    InstObjs.Add(InstMatinee);

                    matineeResult = InstMatinee.GetComponent<matineeBattleResult>();
                    if (null != matineeResult)
                    {
                        // The matinee receives this layout before its monster image and render
                        // queue are set.
                        matineeResult.Init(this);

                        if (null != matineeResult.MonsterImage)
                        {
                            MeshRenderer monsterMeshRenderer = matineeResult.MonsterImage.GetComponent<MeshRenderer>();
                            if (null != enemyCardInfoR && null != monsterMeshRenderer)
                            {
                                // The enemy's encounter image is loaded as a Material and its
                                // texture is applied to the monster mesh. Reading
                                // Renderer.material gives the renderer its own material instance,
                                // so the shared material is not changed.
                                yield return StartCoroutine(LoadBundle(ePathT.CardPng, enemyCardInfoR.EncounterImage, true));
                                Material monsterTex = GetBundleAsset<Material>(ePathT.CardPng, enemyCardInfoR.EncounterImage);
                                if (null != monsterTex)
                                {
                                    monsterMeshRenderer.material.SetTexture("_MainTex", monsterTex.mainTexture);
                                }
                            }
                        }

                        spriteWin.gameObject.SetActive(false);
                        spriteLose.gameObject.SetActive(false);

                        // When present, the matinee's render-queue component is given the
                        // background texture widget.
                        ctrlRenderQueuePack RQ = InstMatinee.GetComponent<ctrlRenderQueuePack>();
                        if (null != RQ)
                        {
                            RQ.SetWidget(texBackground);
                        }
                    }
                }
            }
        }
    }

    IEnumerator SetStartResultEffectForNormal()
    {
        // The one-second delay lets the layout appear before the result sound and animation start.
        // This relies on matineeResult having been set during Initialize.
        yield return new WaitForSeconds(1.0f);

        if (sslProcess.I.dataLocal.IsWinLose) //Win
        {
            sslProcess.I.Sound.Play_Sound(5003);
            matineeResult.WinStart();
        }
        else
        {
            sslProcess.I.Sound.Play_Sound(5004);
            // The lose animation is awaited, while the win animation is only started.
            yield return StartCoroutine(matineeResult.LoseStart());
        }
    }

    private IEnumerator OpenQuickDeckSelect()
    {
        // Input is locked with the network loading visual while the quick deck dialog is created
        // and filled.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.QuickDeckSelect, null, false));
        Guid dlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        unitDQuickDeckSelect dlgQDS = sslProcess.I.Layer.GetDialogAgent().Find(dlgID) as unitDQuickDeckSelect;

        if (null != dlgQDS)
        {
            // The dialog gets this object and the method name MsgCloseQuickDeckDlg as a string, so
            // renaming that method breaks the callback.
            yield return StartCoroutine(dlgQDS.SetQuickDeckSelectPopup(gameObject, "MsgCloseQuickDeckDlg"));
        }

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);
        // After unlocking, clicks are allowed again on the KEY_EVENT channel.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    private IEnumerator NoticeDialog(string text, string okText, System.Action method, string titleText = null, eNpcPopupT npcType = eNpcPopupT.NpcPopup_Tina)
    {
        // A null title falls back to the localized "common8" text.
        if (null == titleText)
        {
            titleText = Localization.Get("common8");
        }

        // OK
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(text, okText, method, titleText, npcType));

        // All clicks are allowed again once the notice dialog's coroutine finishes.
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    private IEnumerator UpdateHolyStatInfos()
    {
        // Reads the cards of deck _currMyDeckNum to compute its total cost and the holy of its
        // elemental card.
        Dictionary<DeckSlotNum, InventoryData> dicCurrentDeckCards = RO_Deck.GetDeck(_currMyDeckNum, 0).GetInventorys();
        CT_HolyInfos.Row myElemHolyInfosR = null;

        int totalCost = 0;
        if (null != dicCurrentDeckCards)
        {
            // Slots from ElementalSlot up to 9 inclusive are summed, and empty slots are skipped.
            // Example: costs 3, 5 and 4 in three filled slots show a total of 12.
            for (int i = (int)DeckSlotNum.ElementalSlot; i <= 9; i++)
            {
				if (dicCurrentDeckCards.ContainsKey((DeckSlotNum)i))
				{
					InventoryData invenData = RO_Card.GetInventory(dicCurrentDeckCards[(DeckSlotNum)i].Idx, DB_Account.I.MID);
					if (null != invenData)
						{
						CT_CardInfos.Row cardInfosR = CT_CardInfos.I[invenData.CardID];
						if (null != cardInfosR)
							{
							totalCost += cardInfosR.Cost;

							// Only the card in ElementalSlot decides the player's holy.
							if(i == (int)DeckSlotNum.ElementalSlot)
								{
								myElemHolyInfosR = CT_HolyInfos.I[(int)cardInfosR.HolyID];
								}
							}
						}
					}
                }
            }

        // holyIcon
        if( null != myElemHolyInfosR )
        {
            UIAtlas iconAtlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
            if( null != iconAtlas )
            {
                sprPlayerHolyIcon.atlas = iconAtlas;
                sprPlayerHolyIcon.spriteName = myElemHolyInfosR.HolyMark;
            }
        }
        else
        {
            // With no elemental card, the player holy icon is cleared instead of keeping the
            // previous deck's icon.
            sprPlayerHolyIcon.atlas = null;
            sprPlayerHolyIcon.spriteName = string.Empty;
        }

        // StatusInfo
        if( null != _holyInfoMon )
        {
            if( null != myElemHolyInfosR )
            {
                sprHolyStatusColorPanel.gameObject.SetActive(true);
                lblHolyStatus.gameObject.SetActive(true);

                // The player's elemental holy is checked against the enemy's HolyID: a match with
                // AddAtkAtom gives red and key 05, a match with SubAtkAtom gives blue and key 06,
                // and no match gives black and key 07.
                if (myElemHolyInfosR.AddAtkAtom == _holyInfoMon.HolyID)
                {
                    sprHolyStatusColorPanel.color = Color.red;
                    lblHolyStatus.text = Localization.Get("layoutBattleResult05");
                }
                else if(myElemHolyInfosR.SubAtkAtom == _holyInfoMon.HolyID)
                {
                    // Color components are given as fractions of 255, so this is RGB 0, 140, 255.
                    sprHolyStatusColorPanel.color = new Color(0f/255f, 140.0f/255f, 255f/255f);
                    lblHolyStatus.text = Localization.Get("layoutBattleResult06");
                }
                else
                {
                    sprHolyStatusColorPanel.color = Color.black;
                    lblHolyStatus.text = Localization.Get("layoutBattleResult07");
                }
            }
            else
            {
                sprHolyStatusColorPanel.gameObject.SetActive(false);
                lblHolyStatus.gameObject.SetActive(false);
            }
        }
        else
        {
			// With no enemy holy info, the panel and label are shown with whatever color and text
			// they already had.
			sprHolyStatusColorPanel.gameObject.SetActive(true);
			lblHolyStatus.gameObject.SetActive(true);
        }

        // Deck indexes are shown 1-based, so deck 0 shows "1". At -1 the label keeps its previous
        // text.
        if( -1 < _currMyDeckNum)
        {
            lblQuickDeckNum.text = string.Format("{0}", _currMyDeckNum+1);
        }

        lblQuickDeckCost.text = totalCost.ToString();

        yield return null;
    }

    private int GetNextValidDeck()
    {
        // The number of open decks comes from the character level's DeckSlot value, and stays 0 if
        // the level has no row.
        int currMaxDeckSlot = 0;

        CT_CharExpInfos.Row charExpInfoR = CT_CharExpInfos.I[DB_Character.O.Level.Value];
        if (null != charExpInfoR)
        {
            currMaxDeckSlot = charExpInfoR.DeckSlot;
        }

        // Searches decks after the current one, up to index 4. A deck counts as open if its index
        // is below DeckSlot, or if it is index 4 and DeckEx is positive, and the first open deck
        // that exists and has cards is returned.
        int retDeckNum = _currMyDeckNum + 1;
        for (; retDeckNum <= 4; retDeckNum++)
        {
            // 해당 덱이 오픈 상태이면
            if (currMaxDeckSlot > retDeckNum || ((0 < DB_Character.O.DeckEx.Value) && 4 == retDeckNum))
            {
                if (null == RO_Deck.GetDeck(retDeckNum, 0))
                {
                    continue;
                }

                Dictionary<DeckSlotNum, InventoryData> dicCurrentDeckCards = RO_Deck.GetDeck(retDeckNum, 0).GetInventorys();
                if (null != dicCurrentDeckCards && 0 < dicCurrentDeckCards.Count)
                {
                    return retDeckNum;
                }
            }
        }

        // 열려있는 최대 덱 숫자보다 더 크면
        if (currMaxDeckSlot < retDeckNum)
        {
            return 0;
        }

        // 마지막 장착한 덱이 없을때는 -1 리턴
        return -1;
    }

    private IEnumerator AssistantListPopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.AssistantPopup, null, true));

        Guid assistantID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        // The popup is looked up only when a dialog ID was produced; it gets CallBackFunc and the
        // chosen deck number.
        if (Guid.Empty != assistantID)
        {
            unitDAssistantPopup assistantPopup = sslProcess.I.Layer.GetDialogAgent().Find(assistantID) as unitDAssistantPopup;
            if (null != assistantPopup)
            {
                assistantPopup.SetAssistantPopup(CallBackFunc, _currMyDeckNum);
            }
        }
    }

    private bool IsEnoughKi()
    {
        // The Ki needed is the chosen deck's cost, multiplied by the elemental buff factor when
        // that factor is non-zero.
        int Cost = RO_Deck.GetDeck(_currMyDeckNum, 0).Attribute.Cost;
        float power = 0f;

        var KiDec = RO_Card.GetEleBuffKiDecCombat(RO_Deck.GetDeck(_currMyDeckNum, 0).Attribute.Elemental);
        if (KiDec != 0f)
        {
            power = Cost * KiDec;
        }
        else
        {
            power = Cost;
        }
        // Math.Round rounds halves to even. Example: cost 7 with factor 0.5 gives 3.5, so 4 Ki are
        // needed, while cost 5 gives 2.5, so 2 are needed.
        double useKi = System.Math.Round((double)power);

        if (DB_Character.O.Ki.Value >= useKi)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drives the result screen without a click. A win confirms, and a loss enters the next battle
    /// with the chosen deck, changing the leader deck first when it differs. This path does not run
    /// IsEnoughKi.
    /// </summary>
    public void AutoBattleResult()
    {
        if (sslProcess.I.dataLocal.IsWinLose)
        {
            MsgClickConfirm();
        }
        else
        {
            if( _currMyDeckNum == RO_Deck.GetLeader(0).ID)
            {
                NetSend_BattleEnter();
            }
            else
            {
                NetSend_DeckNumChange();
            }
        }
    }

    public void MsgClickConfirm()
    {
        sslProcess.I.Sound.Play_Sound(100);

        // Set before leaving so the next layout skips its adventure intro.
        sslProcess.I.dataLocal.AdventureIntroSkip = true;
        // The dungeon type for re-entry comes from the battle's Out data.
        BattleData bd = DB_Battle.GetBattle().GetBattleData(BattleStatus.Out);
        if( sslProcess.I.dataLocal.IsOut )
        {
            sslProcess.I.Layer.Change(eLayOutInst.Adventure);
        }
        else
        {
            // The dungeon is re-entered on the server before the layout changes.
            RM.InDungeon(bd.DungeonType, (int)DB_Dungeon.I.InDungeon.DungeonID, 0).RequestSuccess(rm =>
                {
                    if (sslProcess.I.enableTutorial)
                    {
                        if (sslProcess.I.Tutorial.IsPlaying)
                        {
                            // While a tutorial is playing, a waiting step only gets WaitOK, and no
                            // layout change happens here.
                            if (sslProcess.I.Tutorial.IsWaiting())
                            {
                                StartCoroutine(sslProcess.I.Tutorial.WaitSend(eTutWait.WaitOK));
                            }
                        }
                        else
                        {
                            // A win stops the countdown and removes the finished battle from the
                            // local battle store. A loss stops automatic exploration instead.
                            if( sslProcess.I.dataLocal.IsWinLose )
                            {
                                IsTimeStamp = false;

                                if( null != DB_Battle.GetBattle() )
                                {
                                    DB_Battle.I.Remove(DB_Battle.GetBattle().Idx);
                                }
                            }
                            else
                            {
                                AutoExplorationManager.I.AutoStop();
                            }
                            
                            sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
                        }
                    }
                    else
                    {
                        if (sslProcess.I.dataLocal.IsWinLose)
                        {
                            IsTimeStamp = false;

                            if (null != DB_Battle.GetBattle())
                            {
                                DB_Battle.I.Remove(DB_Battle.GetBattle().Idx);
                            }
                        }
                        else
                        {
                            AutoExplorationManager.I.AutoStop();
                        }

                        sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
                    }
                },true);
        }
    }

    public void MsgClickEditDeck()
    {
        sslProcess.I.Sound.Play_Sound(100);

        StartCoroutine(OpenQuickDeckSelect());
    }

    public void MsgCloseQuickDeckDlg()
    {
        // The quick deck dialog may have changed the leader, so the retry deck is reset to the
        // leader and its stats are refreshed.
        _currMyDeckNum = (int)RO_Deck.GetLeader(0).ID;

        StartCoroutine(UpdateHolyStatInfos());
    }

    public void MsgClickRetryBattle()
    {
        sslProcess.I.Sound.Play_Sound(101);

        // 기력이 충분한지 체크
        if (false == IsEnoughKi())
        {
            sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
        }
        else
        {
            // If the chosen deck is already the leader the battle starts directly; otherwise
            // NetSend_DeckNumChange makes it the leader first. Buttons are disabled in both cases
            // to block repeated taps.
            if (_currMyDeckNum == RO_Deck.GetLeader(0).ID)
            {
                ButtonDisable();
                NetSend_BattleEnter();
            }
            else
            {
                ButtonDisable();
                NetSend_DeckNumChange();
            }
        }
    }

    public void MsgClickAssistantUse()
    {
        StartCoroutine(AssistantListPopup());
    }

    public void MsgClickQuickDeckNumLeft()
    {
        int nextDeckNum = GetNextValidDeck();
        if( nextDeckNum != _currMyDeckNum )
        {
            _currMyDeckNum = nextDeckNum;
            StartCoroutine(UpdateHolyStatInfos());
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    public void MsgBattlePass()
    {
        sslProcess.I.Sound.Play_Sound(100);

        ButtonDisable();

        // 해당 노드 몇번째 스킵인지 가져오기
        DungeonData dungeonData = DB_Dungeon.I.InDungeon.GetDungeonData();
        // The node's pass count is clamped to 0..4, so 7 becomes 4.
        int avoidCount = Mathf.Clamp(dungeonData.AvoidCount, 0, 4);

        // 다음 스킵 해야될 정보 가져오기.
        CT_AvoidCountInfos.Row avoidCountInfoR = null;
        // The first row for the dungeon's AvoidCountID whose AvoidCount is above the clamped count
        // sets the price, in the order Finds returns them. Example: count 1 with rows 1, 2 and 3
        // picks row 2.
        List<CT_AvoidCountInfos.Row> list = CT_AvoidCountInfos.I.Finds<CT_AvoidCountInfos.Row>( "AvoidCountID" , sslProcess.I.dataLocal.current_Dungeon.AvoidCountID );
        foreach (CT_AvoidCountInfos.Row row in list)
        {
            if (row.AvoidCount > avoidCount)
            {
                avoidCountInfoR = row;
                break;
            }
        }

        // With no later row, passing is refused, and CancelPass re-enables the buttons.
        if (null == avoidCountInfoR)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0821"), Localization.Get("common0"), CancelPass));
            return;
        }
        
        int currResource = 0;
        // Cash counts charged plus free Dina. A BuyType not listed leaves the resource at 0, so
        // any positive price is refused.
        switch (avoidCountInfoR.BuyType)
        {
            case BuyType.Cash:
                currResource = (int)(DB_Character.O.ChargedDina.Value + DB_Character.O.FreeDina.Value);
                break;
            case BuyType.Karma:
                currResource = (int)(DB_Character.O.Karma.Value);
                break;
            case BuyType.Fame:
                currResource = (int)(DB_Character.O.Fame.Value);
                break;
        }
        
        // 돈이 있는지 검사
        if (avoidCountInfoR.Value > currResource)
        {
            // The refusal names the currency through strBuyType.
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("PE0846"), strBuyType[(int)avoidCountInfoR.BuyType]), Localization.Get("common0"), CancelPass));
            return;
        }

        // 최대 스킵 수량보다 큰 숫자이면 스킵 불가 메세지 출력
        if (list.Count < dungeonData.AvoidCount + 1)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0821"), Localization.Get("common0"), CancelPass));
            return;
        }        

        // The confirm dialog shows the price and currency; OK sends the pass, and cancel
        // re-enables the buttons.
        string msg = string.Format(Localization.Get("layoutBattleResult08"), avoidCountInfoR.Value, strBuyType[(int)avoidCountInfoR.BuyType]);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(msg, Localization.Get("common0"), Localization.Get("common1"), NetSend_BattlePass, MsgCancelPass, Localization.Get("PE0754"), eNpcPopupT.NpcPopup_Tina)); // 패스 구매시 확인
    }

    public void MsgCancelPass()
    {
        ButtonEnable();

        // Same as CancelPass: buttons are re-enabled and dialog-channel clicks are allowed.
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
    }

    public void NetSend_BattleEnter()
    {
        // The Ki sent is the leader deck's raw cost, and the elemental card's ID and level are
        // looked up through the deck's Elemental key in the character's cards.
        int UseKi = RO_Deck.GetLeader(0).Attribute.Cost;
        int ElementalID = DB_Character.O.Cards[RO_Deck.GetLeader(0).Attribute.Elemental].CardID;
        int ElementalLv = DB_Character.O.Cards[RO_Deck.GetLeader(0).Attribute.Elemental].Level;

        // The first request sends 0 as HP. Result code 10213 makes it fetch the battle, read its
        // total maximum HP, rebuild the leader values and send BattleStart again with that HP.
        // Code 0 goes straight to the battle layout, and other codes do nothing in this callback.
        RM.BattleStart(UseKi, 0, ElementalID, ElementalLv).RequestSuccess(rm =>
        {
            switch (rm.Method.ResultCode)
            {
                case 10213:
                    {
                        RM.GetBattle(0).RequestSuccess(rm1 =>
                        {
                            BattleData bd = DB_Battle.GetBattle().GetBattleData(BattleStatus.Ing);
                            int hp = bd.PVP_TotalMonsterMaxHP;

                            UseKi = RO_Deck.GetLeader(0).Attribute.Cost;
                            ElementalID = DB_Character.O.Cards[RO_Deck.GetLeader(0).Attribute.Elemental].CardID;
                            ElementalLv = DB_Character.O.Cards[RO_Deck.GetLeader(0).Attribute.Elemental].Level;

                            RM.BattleStart(UseKi, hp, ElementalID, ElementalLv).RequestSuccess(rm2 =>
                            {
                                // The battle loading lock is shown before the layout switches to
                                // the battle.
                                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle, true));

                                sslProcess.I.Layer.Change(eLayOutInst.NewBattle);
                            });
                        });
                        break;
                    }
                case 0:
                    {
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Battle, true));

                        sslProcess.I.Layer.Change(eLayOutInst.NewBattle);
                        break;
                    }
            }
        });
    }

    public void NetSend_BattlePass()
    {
        // After the server accepts the pass, the current dungeon is re-entered and the dungeon
        // layout is shown with its intro skipped.
        RM.BattleAvoid().RequestSuccess(rm =>
        {
            RM.InDungeon(DB_Dungeon.I.InDungeon.GetDungeonType(), (int)DB_Dungeon.I.InDungeon.DungeonID, 0).RequestSuccess(inDungeon =>
            {
                sslProcess.I.dataLocal.AdventureIntroSkip = true;
                sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
            });
        });
    }

    public void CancelPass()
    {
        // Undoes ButtonDisable from MsgBattlePass when the pass is refused or dismissed.
        ButtonEnable();

        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
    }

    public void NetSend_DeckNumChange()
    {
        // The leader must change on the server first, because NetSend_BattleEnter reads the leader
        // deck for the cost and the elemental card.
        RM.SetLeaderDeck(_currMyDeckNum).RequestSuccess(rm =>
            {
                NetSend_BattleEnter();
            });
    }

    public void CallBackFunc()
    {
        // Called by the assistant popup, so an assisted retry goes through the same Ki check and
        // deck switch as the retry button.
        MsgClickRetryBattle();
    }
}
