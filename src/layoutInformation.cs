/*
 * Drives a profile screen with two pages, one for player info and one for trophy training, and
 * keeps its coin and main-menu dialogs in step with the layout. Initialize opens both dialogs and
 * keeps them disabled until LayoutEnable. It then waits for InitializeSync to fill the info page
 * and load its card and background images, and starts InitializeAsync to build the trophy items
 * without waiting for it. Trophy selection, training start/stop and the title, introduction and
 * charm popups each end by redrawing labels and calling ClickAllow, which turns click input back
 * on. Shutdown releases and destroys the trophy items before the base shutdown runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class layoutInformation : sslLayoutUnit
{

    /// <summary>
    /// Records which page SetPage last showed; PageChange reads it to decide which page to flip to.
    /// </summary>
    private PageState pState;

    /// <summary> [내정보] 쿠폰 </summary> 
    public UILabel     input_Cost;
    /// <summary> [내정보] 친구수 </summary> 
    public UILabel     input_Friend;
    /// <summary> [내정보] 기력 </summary> 
    public UILabel     input_Ki;
    /// <summary> [내정보] 마지막 접속일 </summary> 
    public UILabel     input_LastJoin;
    /// <summary> [내정보] 계정 레벨 </summary> 
    public UILabel     input_Lv;
    /// <summary> [내정보] 계정 명 </summary>
    public UILabel     input_NickName;
    /// <summary> [내정보] 계급 명 </summary>
    public UILabel     input_Title;
    /// <summary> [내정보] 가문 명 </summary>
    public UILabel     input_Family;

    /// <summary> [내정보] 계정 경험치게이지 </summary>
    public UIProgressBar layerExpBar;
    /// <summary> [내정보] 다음 레벨까지 필요 경험치 </summary>
    public UILabel       input_NextExp;
    
    /// <summary> [내정보] 내정보 화면 </summary> 
    public GameObject layerMyInfo;
    /// <summary> [내정보] 트로피 정보 화면 </summary> 
    public GameObject layerTrophyInfo;
    /// <summary> [공통  ] 배경 이미지 1개로 고정입니다. </summary> 
    public UITexture  texBackground;
    /// <summary> [공통  ] 원하시는 명칭 넣어주세요, 배경화면에 사용될 것입니다. </summary> 
    public string     texBackgroundName = string.Empty;

    /// <summary> 부적2종,코스튬갯수이므로 참고바람 </summary>
    [SerializeField]
    private UISprite[] inputSprCharms;
    /// <summary> 부적 설명 </summary>
    [SerializeField]
    private UILabel   inputCharmDesc;
    /// <summary> 부적 정보 페이드 효과 </summary>
    [SerializeField]
    private TweenAlpha[] taCharmInfos;

    /// <summary> [내정보] 유물 버프 내용 </summary>
    public UILabel    input_ArtiBuff;
    /// <summary> [내정보] 유물 명 </summary>
    public UILabel    input_ArtiName;
    /// <summary> [내정보] 원소카드 버프량 </summary>
    public UILabel    input_EleBuff;
    /// <summary> [내정보] 원소카드 명 </summary>
    public UILabel    input_EleName;
    /// <summary> [내정보] 소개글 </summary> 
    public UILabel    input_Introduce;
    /// <summary> [내정보] 유물사진 </summary> 
    public UITexture  texArtifact;
    /// <summary> [내정보] 원소사진 </summary> 
    public UITexture  texElemental;
    /// <summary> [내정보] 대표카드사진 </summary> 
    public UITexture  texLeaderCard;

    /// <summary> [내정보] 공격력 </summary>
    public UILabel    input_Atk;
    /// <summary> [내정보] 공격력 버프 </summary>
    public UILabel    input_AtkBuff;
    /// <summary> [내정보] 치명타 </summary>
    public UILabel    input_Cri;
    /// <summary> [내정보] 치명타 버프 </summary>
    public UILabel    input_CriBuff;
    /// <summary> [내정보] 방어력 </summary>
    public UILabel    input_Def;
    /// <summary> [내정보] 방어력 버프 </summary>
    public UILabel    input_DefBuff;
    /// <summary> [내정보] 체력 </summary>
    public UILabel    input_Hp;
    /// <summary> [내정보] 체력 버프 </summary>
    public UILabel    input_HpBuff;
    /// <summary> [내정보] 회피 </summary>
    public UILabel    input_Resi;
    /// <summary> [내정보] 회피 버프 </summary>
    public UILabel    input_ResiBuff;
    /// <summary> [내정보] 주술운 </summary>
    public UILabel    input_SR;
    /// <summary> [내정보] 주술운 </summary>
    public UILabel    input_SRBuff;
    /// <summary> [트로피] 이미지 </summary> 
    public UITexture  texTrophy;
    /// <summary> [트로피] 트로피 레벨 </summary>
    public UILabel    input_TrophyLv;
    /// <summary> [트로피] 트로피 명 </summary>
    public UILabel    input_TrophyName;
    /// <summary> [트로피] 현재 트로피 정보 </summary>
    public UILabel    input_BuffInfo;
    /// <summary> [트로피] 다음 트로피 정보 </summary>
    public UILabel    input_NextBuffInfo;

    /// <summary> [트로피] 트로피 상태 레이어 </summary>
    public GameObject layerstate;
    /// <summary> [트로피] 트로피 타입 버튼2종, [0]트로피 시작 [1]트로피 중지 </summary>
    public GameObject[] btnType;

    /// <summary>
    /// Maps each trophy ID to its instantiated item object. InitializeAsync fills it,
    /// ResponseTrainning refreshes every entry in it, and Shutdown releases, destroys and clears
    /// every entry.
    /// </summary>
    Dictionary<int,GameObject> trophyDic = new Dictionary<int, GameObject>();

    /// <summary> [트로피] 트로피 아이템 프리팹 </summary> 
    public GameObject prefTrophyItem;
    /// <summary> [트로피] 트로피 리스트 </summary> 
    public GameObject[] PosItem;

    /// <summary>
    /// Stays true unless InitializeAsync meets the server's active trophy; while true, that method
    /// ends by selecting _TrophyID.
    /// </summary>
    private bool isTrophyDefault = true;
    /// <summary>
    /// ID of the trophy shown on the trophy page and sent by NetSend_TrophyIsTraining. It starts at
    /// 1, so trophy 1 is shown when no trophy is active.
    /// </summary>
    private int _TrophyID = 1;
    /// <summary>
    /// Row for the selected trophy at its current level, set by SelectedTrophy; the start/stop
    /// confirmation texts read its TrophyName.
    /// </summary>
    private CT_TrophyInfos.Row trophyInfo = null;

    /// <summary>
    /// How many seconds LateUpdate keeps the charm description up after a hold before fading it
    /// out.
    /// </summary>
    [SerializeField]
    /// <summary> 부적 정보 표기 지속시간 </summary>
    private float charmInfoDislayTime = 3f;

    /// <summary>
    /// Both dialog references come from the dialog agent by GUID in Initialize. They are enabled
    /// and disabled with this layout and hidden in Shutdown.
    /// </summary>
    protected unitDMainMenu  dialogMainMenu;
    protected unitDCoinCollection dialogCoin;

    /// <summary> 친구수 제한수 </summary>
    public  int   friendMaxCount  = 30;

    #region initialize & shutdown

    /// <summary>
    /// The order matters: the base layout is set up first, then each dialog is shown and awaited in
    /// turn. Each callback looks its dialog up by the created GUID and disables it at once.
    /// InitializeSync is awaited, but InitializeAsync is only started, so Initialize can finish
    /// before any trophy item exists.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, delegate(Guid createGuid)
        {
            this.dialogCoin = (sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection);
            // The as-cast gives null when the found dialog is not a unitDCoinCollection; in that
            // case nothing is disabled and dialogCoin stays null.
            if (this.dialogCoin != null) this.dialogCoin.DialogDisable();                
            return;
        }));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, delegate(Guid createGuid)
        {
            this.dialogMainMenu = (sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu);
            if (this.dialogMainMenu != null) this.dialogMainMenu.DialogDisable();  
            return;
        }));

        yield return StartCoroutine(InitializeSync());
        StartCoroutine(InitializeAsync());
    }

    /// <summary>
    /// Hides the dialogs, then tears down the trophy items. The trophy layer is switched on before
    /// the loop, so the items under it are active while their Release coroutines run.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        this.dialogMainMenu.Hide();
        this.dialogCoin.Hide();

        if (null != trophyDic)
        {
            this.layerTrophyInfo.SetActive(true);
            
            // Items are released one at a time, each Release awaited before its object is
            // destroyed. The dictionary is cleared only after the loop, because changing it while
            // it is being enumerated would throw.
            foreach (KeyValuePair<int, GameObject> a in trophyDic)
            {
                var trophyItem = a.Value.GetComponent<ctrlTrophy_Item>();
                if (null != trophyItem)
                {
                    yield return StartCoroutine(trophyItem.Release());
                }
                DestroyObject(a.Value);
            }
            trophyDic.Clear();
        }
        this.prefTrophyItem = null;

        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// Starts background sound 3 and turns both dialogs back on before the base layout is enabled.
    /// </summary>
    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(3, null, null);

        dialogMainMenu.DialogEnable();
        this.dialogCoin.DialogEnable();
        base.LayoutEnable();
    }

    /// <summary>
    /// Each dialog is null-checked, so a dialog that was never found is skipped and the base
    /// disable still runs.
    /// </summary>
    public override void LayoutDisable()
    {
        if (null != dialogMainMenu)
        {
            dialogMainMenu.DialogDisable();
        }
        if (null != this.dialogCoin)
        {
            this.dialogCoin.DialogDisable();
        }
        base.LayoutDisable();
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Shows the info page and fills its labels first, then loads images one bundle at a time. The
    /// background loads only when both its texture and name are set. The leader portrait comes
    /// next, then the elemental and artifact slot cards. For each, a missing slot, unknown card or
    /// null material leaves that texture unchanged.
    /// </summary>
    IEnumerator InitializeSync()
    {
        this.SetPage(PageState.MyInfo);
        this.SetStaticInfo();

        if (null != this.texBackground && false == string.IsNullOrEmpty(this.texBackgroundName))
        {
            yield return StartCoroutine(this.LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName, true));

            if (true)
            {
                // The material is read back with the same path type and name passed to LoadBundle;
                // the texture takes both the material and its mainTexture.
                Material matBackground = this.GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
                if (null != matBackground && null != this.texBackground)
                {
                    this.texBackground.material = matBackground;
                    this.texBackground.mainTexture = matBackground.mainTexture;
                }
            }
        }

        // Inventory of leader deck 0, keyed by deck slot; only the elemental and artifact slots
        // are read from it below.
        var Decks = RO_Deck.GetLeader(0).GetInventorys(0);
        // The portrait uses the deck's Leader card through RO_Card, not through the inventory, so
        // it is drawn even when neither slot is filled.
        CT_CardInfos.Row cardInfo = CT_CardInfos.I[RO_Card.GetCard(RO_Deck.GetLeader(0).Attribute.Leader, 0).CardID];
        if (null != cardInfo)
        {
            yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, cardInfo.EncounterImage, true));
            if (true)
            {
                //초상화 출력
                Material mat = this.GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.EncounterImage);
                if (null != mat)
                {
                    this.texLeaderCard.material = mat;
                    this.texLeaderCard.mainTexture = mat.mainTexture;
                }
            }
        }

        // The elemental and artifact blocks repeat the portrait steps for their slot's card,
        // reusing cardInfo.
        if (Decks.ContainsKey(SSL.DeckSlotNum.ElementalSlot))
        {
            cardInfo = CT_CardInfos.I[Decks[SSL.DeckSlotNum.ElementalSlot].CardID];
            if (null != cardInfo)
            {
                yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, cardInfo.EncounterImage, true));
                if (true)
                {
                    Material mat = this.GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.EncounterImage);
                    if (null != mat)
                    {
                        this.texElemental.material = mat;
                        this.texElemental.mainTexture = mat.mainTexture;
                    }
                }
            }
        }

        if (Decks.ContainsKey(SSL.DeckSlotNum.ArtefactSlot))
        {
            cardInfo = CT_CardInfos.I[Decks[SSL.DeckSlotNum.ArtefactSlot].CardID];
            if (null != cardInfo)
            {
                yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, cardInfo.EncounterImage, true));
                if (true)
                {
                    Material mat = this.GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.EncounterImage);
                    if (null != mat)
                    {
                        this.texArtifact.material = mat;
                        this.texArtifact.mainTexture = mat.mainTexture;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the trophy IDs in table order. For each, it turns the stored exp into a level, finds
    /// the (ID, level) row, preloads that row's image bundle and adds an item under PosItem[Pos].
    /// Pos rises by one per trophy, so PosItem needs a slot for each ID.
    /// </summary>
    IEnumerator InitializeAsync()
    {
        int Pos = 0;
        foreach (var TrophyID in CT_TrophyInfos.TROPHY_ID.GetIDs())
        {
            int Exp = DB_Character.O.TrophyExp.GetExp(TrophyID);
            int Level = CT_TrophyLevelInfos.I.GetLevel(Exp);
            var TrophyInfo = CT_TrophyInfos.I .Find<CT_TrophyInfos.Row>(new string[2] { "TrophyID", "TrophyLv"}, new object[] { TrophyID, Level });
            
            // Preloading here lets SelectedTrophy fetch the trophy material at once, without a
            // coroutine.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, TrophyInfo.TrophyImage, true));
            

            GameObject ItemObj = NGUITools.AddChild(PosItem[Pos], this.prefTrophyItem);
            // UnityEngine.Object converts to false when null or destroyed. yield break then ends
            // the whole coroutine, so the default selection below is skipped too.
            if (false == ItemObj)
            {
                yield break;
            }

            // Adding a duplicate trophy ID would throw. ResponseTrainning later refreshes every
            // item registered in trophyDic.
            trophyDic.Add(TrophyID, ItemObj);

            var tropyItem = ItemObj.GetComponent<ctrlTrophy_Item>();
            if (null != tropyItem)
            {
                // The item receives this object and the name SelectedTrophy along with its ID and
                // level, and is awaited before the next trophy is loaded.
                yield return StartCoroutine(tropyItem.SetTrophyItem(this.gameObject, "SelectedTrophy", TrophyID, Level));
            }
            // The server's active trophy is selected as soon as its item exists and becomes
            // _TrophyID, which turns off the fallback below.
            if (TrophyID == DB_Character.O.TrophyExp.ActiveID)
            {
                this.isTrophyDefault = false;
                SelectedTrophy(TrophyID);
                _TrophyID = TrophyID;    
            }
            ++Pos;
        }
        // When no trophy was active, _TrophyID still holds its starting value 1.
        if (this.isTrophyDefault)
        {
            SelectedTrophy(this._TrophyID);
        }
        yield return null;
    }
    #endregion

    /// <summary>
    /// Shows one trophy on the trophy page. It looks up the rows for the current level and the next
    /// level. For example, exp that maps to level 3 shows level 3's description as current and
    /// level 4's as next. With no level 4 row, the localized key layoutInformation0 is shown
    /// instead.
    /// </summary>
    public void SelectedTrophy(int TrophyID)
    {
        this._TrophyID = TrophyID;
        int Exp = DB_Character.O.TrophyExp.GetExp(TrophyID);
        int CurLevel = CT_TrophyLevelInfos.I.GetLevel(Exp);

        trophyInfo = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(
            new string[2] { "TrophyID", "TrophyLv" },
            new object[] { TrophyID, CurLevel });

        CT_TrophyInfos.Row NextTrophyInfo = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(
            new string[2] { "TrophyID", "TrophyLv" },
            new object[] { TrophyID, CurLevel + 1 });
        /// 미리 불러오기한 트로피 아이템 텍스쳐를 사용. 
        Material TrophyTex = this.GetBundleAsset<Material>(SSL.ePathT.CardPng, trophyInfo.TrophyImage);
        if (null != TrophyTex)
        {
            this.texTrophy.material = TrophyTex;
            this.texTrophy.mainTexture = TrophyTex.mainTexture;
        }
        
        // Uses the same localized format key as the account level label, with the trophy level in
        // place of the account level.
        this.input_TrophyLv.text = string.Format(Localization.Get("ctrlDailyDungeon_Item4"), CurLevel);
        this.input_TrophyName.text = trophyInfo.TrophyName;
        this.input_BuffInfo.text = trophyInfo.Description;

        if (null != NextTrophyInfo)
        {
            this.input_NextBuffInfo.text = NextTrophyInfo.Description;
        }
        else
        {
            this.input_NextBuffInfo.text = Localization.Get("layoutInformation0");
        }

        // The active trophy shows the stop button (btnType[1]) and the state layer; any other
        // trophy shows the start button (btnType[0]) with the layer hidden.
        if (TrophyID == DB_Character.O.TrophyExp.ActiveID)
        {
            this.btnType[0].SetActive(false);
            this.btnType[1].SetActive(true);
            this.layerstate.SetActive(true);
        }
        else
        {
            this.btnType[0].SetActive(true);
            this.btnType[1].SetActive(false);
            this.layerstate.SetActive(false);
        }
    }

    /// <summary>
    /// 캐릭터 각종 스탯, 계정레벨, 계급, 쿠폰, 유저닉네임, 친구수,기력 설정
    /// </summary>
    private void SetStaticInfo()
    {
        // 캐릭터의 특성치 표시
        DeckUtil.DeckStat stat = default(DeckUtil.DeckStat);
        // GetDeckStats fills stat through ref, with null as its second argument. N0 adds digit
        // grouping with no decimals, so 12345 prints as "12,345" under an invariant culture.
        DeckUtil.GetDeckStats(ref stat, null);
        this.input_Hp.text = string.Format("{0:N0}", stat._HP);
        this.input_Atk.text = string.Format("{0:N0}", stat._ATK);
        this.input_Def.text = string.Format("{0:N0}", stat._DEF);
        // Crit, spell luck and evasion are held as fractions and scaled to percent with one
        // decimal: 0.125 prints "12.5%".
        this.input_Cri.text = string.Format("{0:F1}%", stat._CR * 100.0f);
        this.input_SR.text = string.Format("{0:F1}%", stat._SR * 100.0f);
        this.input_Resi.text = string.Format("{0:F1}%", stat._EVA * 100.0f);

        // SetLabelBuffInfo hides a buff label whose value is zero. Defense passes isInt, so its
        // buff shows as a flat value, not a percentage.
        SetLabelBuffInfo(input_HpBuff, stat._incHpRate);
        SetLabelBuffInfo(input_AtkBuff, stat._incAtkRate);
        SetLabelBuffInfo(input_DefBuff, stat._incDefValue,true);
        SetLabelBuffInfo(input_CriBuff, stat._incCrRate);
        SetLabelBuffInfo(input_ResiBuff, stat._incEvaRate);

        // Row for the current account level; its TotalCost and TotalKi are the maximums shown
        // after the slash below.
        CT_CharExpInfos.Row Exp = CT_CharExpInfos.I[DB_Character.O.Level.Value];

        this.input_Lv.text = string.Format(Localization.Get("ctrlDailyDungeon_Item4"), DB_Character.O.Level.Value);
        this.input_NickName.text = DB_User.O.NickName;

        CT_HouseInfos.Row hInfo = CT_HouseInfos.I[DB_Character.O.House.Value]; 
        this.input_Family.text = hInfo.Name;
        // Shows the leader deck's cost against the level's cap, for example "45/60".
        this.input_Cost.text = string.Format("{0}/{1}", RO_Deck.GetLeader(0).Attribute.Cost, Exp.TotalCost);
        this.input_LastJoin.text = DB_User.O.LastLogin.ToString("yyyy.MM.dd");
        this.input_Ki.text = string.Format("{0}/{1}", DB_Character.O.Ki.Value, Exp.TotalKi);

        // The cap is the inspector field friendMaxCount, not a table value.
        this.input_Friend.text = string.Format("{0}/{1}", DB_Friend.I.Count, this.friendMaxCount);

        // layerExpBar is already a UIProgressBar; GetComponent fetches the bar component on its
        // GameObject.
        UIProgressBar bar = this.layerExpBar.GetComponent<UIProgressBar>();

        Table.PlayerInfos.Record playerInfo = DB_Balance.GetPlayerInfo();
        // The bar only tracks progress below the max level MLL and when a next-level row exists.
        // Example: Exp 1500, current TotalExp 1200 and NextExp 600 give (1500-1200)/600 = 0.5 and
        // the text "300/600".
        if (null != bar && DB_Character.O.Level.Value < playerInfo.MLL)
        {
            CT_CharExpInfos.Row nextInfo = CT_CharExpInfos.I[DB_Character.O.Level.Value + 1];
            if (null != nextInfo)
            {
                CT_CharExpInfos.Row currInfo = DB_Character.GetCurrExpInfo();
                bar.value = (float)(DB_Character.O.Exp.Value - currInfo.TotalExp.Value) / (float)currInfo.NextExp.Value;
                this.input_NextExp.text = string.Format("{0}/{1}", DB_Character.O.Exp.Value - currInfo.TotalExp.Value, currInfo.NextExp.Value);
            }
        }
        else
        {
            // At max level the bar is shown full, and the label shows the localized key
            // ctrlTrophy_Item000 in place of numbers.
            bar.value = 1.0f;
            this.input_NextExp.text = Localization.Get("ctrlTrophy_Item000");//MaxLevel
        }

        // 유물, 원소 아이템 정보

        CT_CardInfos.Row cardR = null;
        RO_Deck deck = RO_Deck.GetLeader(0);
        // An Artifact value of 0 means none equipped; the artifact labels are then left as they
        // were.
        if (0 < deck.Attribute.Artifact)
        {
            RO_Card card = RO_Card.GetCard(deck.Attribute.Artifact, 0);
            cardR = CT_CardInfos.I[card.CardID];

            List<CT_SkillListInfos.Row> skillR = null;
            if (null != cardR)
            {
                this.input_ArtiName.text = cardR.Name;
                skillR = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", cardR.GeneralSkillID);
            }
            else
            {
                this.input_ArtiName.text = string.Empty;
            }

            // Joins at most two skill descriptions with a comma. With skills A, B and C, the first
            // pass gives "A" then "A,", and the second gives "A,B", reaches the count of 2 and
            // breaks. A single skill A leaves "A,".
            string effect = string.Empty;
            if (null != skillR && 0 < skillR.Count)
            {
                int artifactSkillCount = 0;
                foreach (CT_SkillListInfos.Row skill in skillR)
                {
                    CT_ArtifactSkillInfos.Row artiSkillR = CT_ArtifactSkillInfos.I[skill.SkillID];
                    effect = string.Format("{0}{1}", effect, artiSkillR.Description);
                    if (2 <= ++artifactSkillCount)
                    {
                        break;
                    }
                    effect = string.Format("{0},", effect);
                }
            }
            this.input_ArtiBuff.text = effect;
        }

        if (0 < deck.Attribute.Elemental)
        {
            RO_Card card = RO_Card.GetCard(deck.Attribute.Elemental, 0);
            cardR = CT_CardInfos.I[card.CardID];

            if (null != cardR)
            {
                this.input_EleName.text = cardR.Name;
            }
            else
            {
                this.input_EleName.text = string.Empty;
            }

            // Takes the first skill-list row of the card's skill group, then finds the elemental
            // skill row whose ElementalSkillID matches that row's SkillID.
            CT_ElementalSkillInfos.Row elemSkill = (null == cardR) ? null : CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardR.GeneralSkillID).SkillID);
            if (null != elemSkill)
            {
                this.input_EleBuff.text = elemSkill.RateDescription;
            }
            else
            {
                this.input_EleBuff.text = string.Empty;
            }
        }

        this.input_Introduce.text = DB_User.O.Attribute.Greeting;

        // A HelperMID of 0 means no helper, and the spell-luck buff label is hidden. Otherwise the
        // helper's elemental AddSkillRate is scaled by 0.01 and then by 100 in SetLabelBuffInfo,
        // so 15 shows "▲15.0%".
        RO_Helper helper = DB_Character.O.Helper;
        if (0 != helper.HelperMID)
        {
            CT_CardInfos.Row cardInfo = CT_CardInfos.I[helper.Attribute.ElementalID];
            if (null != cardInfo)
            {
                CT_ElementalSkillInfos.Row skillInfo = CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>("ElementalSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardInfo.GeneralSkillID).SkillID);
                if (null != skillInfo)
                {
                    SetLabelBuffInfo(input_SRBuff, skillInfo.AddSkillRate * 0.01f);
                }
            }
        }
        else
        {
            SetLabelBuffInfo(input_SRBuff, 0);
        }
        // Charm icons load in their own coroutine, so this method returns before they appear; the
        // title check runs last.
        StartCoroutine(SetCharmIcons());

        CheckTitleInfo();
    }

    /// <summary>
    /// A nonzero value is written as a one-decimal percent and the label is shown; zero hides it.
    /// Example: 0.05 shows "▲5.0%".
    /// </summary>
    private void SetLabelBuffInfo(UILabel label, float buffValue, bool isInt = false)
    {
        if (0 != buffValue)
        {
            label.text = string.Format("▲{0:F1}%", buffValue * 100.0f);
            label.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
        // When isInt is set, the percent text is overwritten with a whole-number form (12 shows
        // "▲12"). This happens even when the label was just hidden for zero.
        if (true == isInt)
        {
            label.text = string.Format("▲{0:N0}", buffValue);
        }

    }

    /// <summary>
    /// Shows exactly one of the two page layers and records the state; any other value changes
    /// nothing.
    /// </summary>
    private void SetPage(PageState state)
    {
        switch (state)
        {
            //텝 화면 출력 세팅
            case PageState.MyInfo:
                {
                    this.pState = PageState.MyInfo;
                    this.layerMyInfo.SetActive(true);
                    this.layerTrophyInfo.SetActive(false);
                    break;
                }
            case PageState.Trophy:
                {
                    this.pState = PageState.Trophy;
                    this.layerMyInfo.SetActive(false);
                    this.layerTrophyInfo.SetActive(true);
                    break;
                }
        }
    }

    /// <summary>
    /// Training is allowed only at the max account level MLL; below it, the layoutInformation2
    /// notice is shown and false returned. At max level, the trophy's level must be below Count-1.
    /// With Count 10, level 8 may train and level 9 gets the layoutInformation1 notice. A _TrophyID
    /// of 0 skips the trophy check and returns true. Each notice re-enables input through
    /// ClickAllow.
    /// </summary>
    private bool LevelCheck()
    {
        Table.PlayerInfos.Record playerInfo = DB_Balance.GetPlayerInfo();

        if(playerInfo.MLL == DB_Character.O.Level.Value)
        {
            if (_TrophyID!=0)
            {
                int Exp = DB_Character.O.TrophyExp.GetExp(_TrophyID);
                int CurLevel = CT_TrophyLevelInfos.I.GetLevel(Exp);
                if(CurLevel < CT_TrophyLevelInfos.I.Count-1)
                {
                    return true;
                }
                else
                {
                    StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutInformation1"), Localization.Get("PE0451"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
                    return false;
                }
            }
        }
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutInformation2"), Localization.Get("PE0451"), ClickAllow, null, SSL.eNpcPopupT.NpcPopup_Tina));
            return false;
        }

        return true;
    }

    /// <summary>
    /// 내정보와 트로피 화면 좌우 전환 버튼 이벤트
    /// </summary>
    public void PageChange()
    {
        // Any state other than MyInfo flips back to the info page.
        sslProcess.I.Sound.Play_Sound(102, null, null);
        switch (this.pState) 
        {
            case PageState.MyInfo:  this.SetPage(PageState.Trophy);  break;
            default:                this.SetPage(PageState.MyInfo);  break;
        }
    }

    /// <summary>
    /// Plays click sound 100. If LevelCheck passes, it asks for confirmation with the selected
    /// trophy's name; confirming calls NetSend_TrophyIsTraining.
    /// </summary>
    public void MsgClickTrainingStart()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);

            if (LevelCheck())
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("layoutInformation3"), this.trophyInfo.TrophyName), Localization.Get("PE0451"), NetSend_TrophyIsTraining, null, SSL.eNpcPopupT.NpcPopup_Tina));
            }
    }

    /// <summary> 트로피 훈련을 요청하는 메세지</summary>
    public void NetSend_TrophyIsTraining()
    {
        // Sends the selected trophy ID; the page is refreshed only from the success callback.
        RM.SetTrophy(this._TrophyID).RequestSuccess(delegate(RM_Base rm)
        {
            this.ResponseTrainning();
            return;
        });
    }

    /// <summary> 트로피 훈련 시작하는 이벤트 함수 </summary>
    private void ResponseTrainning()
    {
        sslProcess.I.Sound.Play_Sound(110, null, null);

        foreach (int TrophyID in CT_TrophyInfos.TROPHY_ID.GetIDs())
        {
            GameObject itemObj;
            if (false == trophyDic.TryGetValue(TrophyID, out itemObj))
            {
                continue;
            }
            var trophyItem = itemObj.GetComponent<ctrlTrophy_Item>();
            if (null != trophyItem)
            {
                trophyItem.UpdateItem(TrophyID);
            }
        }
        ClickAllow();

        this.SelectedTrophy(_TrophyID);
    }


    /// <summary>
    /// Asks for confirmation with the selected trophy's name before sending the stop request.
    /// </summary>
    public void MsgClickTrainingStop()
    {
        sslProcess.I.Sound.Play_Sound(101, null, null);

            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("layoutInformation4"), this.trophyInfo.TrophyName),Localization.Get("PE0451"), NetSend_TrophyIsTrainingStop, null, SSL.eNpcPopupT.NpcPopup_Tina));
    }


    /// <summary> 트로피 훈련을 중지하라는 메세지 </summary>
    public void NetSend_TrophyIsTrainingStop()
    {
        // Stopping sends 0 as the trophy ID and uses the same refresh as starting.
        RM.SetTrophy(0).RequestSuccess(delegate(RM_Base rm)
        {
            this.ResponseTrainning();
            return;
        });
    }

    /// <summary>
    /// Shows the title popup and picks it up as the dialog agent's last created dialog. It hands
    /// the popup this object and the name SetTitleName.
    /// </summary>
    private IEnumerator TitleInfoPopupOpen()
    {

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TitlePopup, null, true));

        Guid dialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDTitlePopup titlePopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogID) as unitDTitlePopup;
        if (null != titlePopup)
        {
            titlePopup.InitDTitlePopup(this.gameObject, "SetTitleName");
        }
        yield return null;
    }

    /// <summary>
    /// The equipped Title value is matched against the item table's ItemBuffID. If that item is
    /// duration-based and the owned copy has expired, the title is first unequipped on the server.
    /// Only after that succeeds is the item deleted on the server and locally, and the label
    /// refreshed. Every other path refreshes the label at once.
    /// </summary>
    private void CheckTitleInfo()
    {
        CT_ItemInfos.Row itemInfosR = CT_ItemInfos.I.Find<CT_ItemInfos.Row>("ItemBuffID", DB_Character.O.Title.Value);
        if (null != itemInfosR)
        {
            if (Table.Enumerations.DurationType.Duration == itemInfosR.DurationType)
            {
                RO_Item itemO = RO_Item.GetItemFromID(itemInfosR.ItemlID);
                if (null != itemO)
                {
                    ItemData item = itemO.GetItemData();
                    if (SSLUtil.IsExpiredItem(item))
                    {
                        RM.EquipTitle(0).RequestSuccess(delegate(RM_Base rm1)
                        {
                            RM.DelItem(item.ItemIdx).RequestSuccess(delegate(RM_Base rm2)
                            {
                                DB_Character.O.Items.Remove(item.ItemIdx);
                                this.SetTitleName();
                                return;
                            });
                            return;
                        });
                    }
                    else
                    {
                        SetTitleName();
                    }
                }
                else
                {
                    SetTitleName();
                }
            }
            else
            {
                SetTitleName();
            }
        }
        else
        {
            SetTitleName();
        }
    }

    /// <summary>
    /// Shows the title row's name, or the localized layoutInformation5 text when the Title value
    /// has no row, then re-enables input.
    /// </summary>
    public void SetTitleName()
    {
        CT_TitleInfos.Row titleR = CT_TitleInfos.I[DB_Character.O.Title.Value];
        if (null != titleR)
        {
            this.input_Title.text = string.Format("{0}", titleR.Name);
        }
        else
        {
            this.input_Title.text = string.Format(Localization.Get("layoutInformation5"));
        }
        this.ClickAllow();
    }

    public void MsgClickTitleInfo()
    {
        StartCoroutine(this.TitleInfoPopupOpen());
    }

    /// <summary>
    /// Opens the guide for the current layout type only while the inherited isInputSignal flag is
    /// set.
    /// </summary>
    public void MsgClickGuidePopup()
    {
        if (isInputSignal)
        {
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
        }
    }

    #region 소개글 수정
    
    public void MsgClickIntroduce()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(this.IntroductionPopupOpen());
    }

    /// <summary>
    /// Same pattern as the title popup: show, take the last created dialog, and hand it this object
    /// and the name SetIntroduce.
    /// </summary>
    private IEnumerator IntroductionPopupOpen()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.Introduce, null, true));

        Guid introducePopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDIntroducePopup introducePopup = sslProcess.I.Layer.GetDialogAgent().Find(introducePopupID) as unitDIntroducePopup;
        if (null != introducePopup)
        {
            introducePopup.SetIntroducePopup(this.gameObject, "SetIntroduce");
        }
    }

    /// <summary>
    /// Updates only the label with the greeting given by the popup; DB_User is not written here.
    /// </summary>
    public void SetIntroduce(string greeting)
    {
        this.input_Introduce.text = string.Format("{0}", greeting.ToString());
        this.ClickAllow();
    }
    #endregion

    /// <summary>
    /// Turns click input back on for KEY_EVENT; the dialog, network and popup callbacks in this
    /// class end by calling it.
    /// </summary>
    public void ClickAllow()
    {
        sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
    }

    #region 부적
    /// <summary>
    /// Opens the inventory popup on the Charms tab at index 0, with MsgUpdateCharmList as the
    /// method name it is handed.
    /// </summary>
    private IEnumerator ShowCharmListPopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.InventoryPopup, null, true));

        Guid invenDlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        unitDInventoryPopup dlgInvenPopup = sslProcess.I.Layer.GetDialogAgent().Find(invenDlgID) as unitDInventoryPopup;
        if (null != dlgInvenPopup)
        {
            dlgInvenPopup.SelectTabTo(unitDInventoryPopup.InvenItemType.Charms, 0, this.gameObject, "MsgUpdateCharmList");
        }
    }

    /// <summary>
    /// Item slots 1 and 2 map to sprite indices 0 and 1: num 0 casts to slot value 1 and fills
    /// inputSprCharms[0]. A sprite is shown only when the item row has both an atlas and a
    /// thumbnail and the atlas asset loads; otherwise it is hidden. A null equip dictionary leaves
    /// both sprites as they were.
    /// </summary>
    private IEnumerator SetCharmIcons()
    {
        Dictionary<SSL.ItemSlotNum, ItemData> dicCharmItems = RO_Charm.GetEquipItems();
        if(null != dicCharmItems)
        {
            CT_ItemInfos.Row itemInfosR = null;
            bool isSetted = false;
            for(int num = 0 ; num < 2 ; num++)
            {
                isSetted = false;
                if(dicCharmItems.ContainsKey((SSL.ItemSlotNum)num+1) && num + 1 <= this.inputSprCharms.Length)
                {
                    itemInfosR = CT_ItemInfos.I[dicCharmItems[(SSL.ItemSlotNum)num + 1].ItemID];
                    if(null != itemInfosR && false == string.IsNullOrEmpty(itemInfosR.Atlas) && false == string.IsNullOrEmpty(itemInfosR.Thumbnail))
                    {
                        yield return StartCoroutine(this.LoadBundle(SSL.ePathT.Atlas, itemInfosR.Atlas, true));
                        UIAtlas atlasData = this.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, itemInfosR.Atlas);
                        if(null != atlasData)
                        {
                            this.inputSprCharms[num].gameObject.SetActive(true);
                            this.inputSprCharms[num].atlas = atlasData;
                            this.inputSprCharms[num].spriteName = itemInfosR.Thumbnail;

                            isSetted = true;
                        }
                    }
                }
                if(false == isSetted)
                {
                    this.inputSprCharms[num].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Fills the description with the item's name and description, or clears it when no row is
    /// given. Each fade tween restarts from 0 to 1 when showing, or from 1 to 0 when hiding.
    /// Showing also rearms the LateUpdate timer.
    /// </summary>
    private void SetCharmInfo(bool isOn, CT_ItemInfos.Row itemInfosR = null)
    {
        if(null != itemInfosR)
        {
            this.inputCharmDesc.text = string.Format("{0}\n{1}", itemInfosR.Name, itemInfosR.Description);
        }
        else
        {
            this.inputCharmDesc.text = string.Empty;
        }

        foreach(TweenAlpha ta in this.taCharmInfos)
        {
            ta.enabled = true;
            ta.from = (false == isOn) ? 1.0f : 0.0f;
            ta.to = (false == isOn) ? 0.0f : 1.0f;
            ta.ResetToBeginning();
        }
        if (true == isOn)
        {
            this.charmInfoOffTime = this.charmInfoDislayTime;
        }
    }

    /// <summary>
    /// Seconds left before the charm description fades; 0 or less means no fade is pending.
    /// </summary>
    private float charmInfoOffTime;
    /// <summary>
    /// Counts the timer down each frame, and on the frame it reaches 0 fades the description out
    /// and resets the timer to 0. With the default 3 seconds at 60 frames per second, that takes
    /// about 180 frames; a new hold restarts the full time.
    /// </summary>
    private void LateUpdate()
    {
        if(0.0f >= this.charmInfoOffTime)
        {
            return;
        }
        this.charmInfoOffTime -= Time.deltaTime;
        if(0.0f >= charmInfoOffTime)
        {
            this.SetCharmInfo(false, null);
            this.charmInfoOffTime = 0.0f;
        }
    }

    /// <summary>
    /// An empty slot does nothing; the slot-2 handler below is the same for Slot2.
    /// </summary>
    public void MsgHoldCharmInfo_1()
    {
        ItemData item = SSLUtil.GetSlotItem(SSL.ItemSlotNum.Slot1);
        if(null == item)
        {
            return;
        }
        SetCharmInfo(true, CT_ItemInfos.I[item.ItemID]);
    }
    public void MsgHoldCharmInfo_2()
    {
        ItemData item = SSLUtil.GetSlotItem(SSL.ItemSlotNum.Slot2);
        if (null == item)
        {
            return;
        }
        SetCharmInfo(true, CT_ItemInfos.I[item.ItemID]);
    }
    public void MsgClickCharm()
    {
        StartCoroutine(this.ShowCharmListPopup());
    }

    /// <summary>
    /// Runs after the charm popup changes charms: it reloads the icons and redraws every info
    /// label.
    /// </summary>
    public void MsgUpdateCharmList()
    {
        StartCoroutine(this.SetCharmIcons());
        this.SetStaticInfo();   // 특성치 갱신
    }
    #endregion

    /// <summary>
    /// The two pages SetPage switches between.
    /// </summary>
    private enum PageState
    {
        MyInfo,
        Trophy,
    }
}
