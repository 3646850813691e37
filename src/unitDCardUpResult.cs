/*
 * Shows the result of a card enhancement or evolution as a dialog, with one layout for each
 * CallType. SetCardUpResult is the entry point: it stores the caller, the message names and the
 * before/after card data. It then loads the card, exp, rank and skill rows, fills the labels for
 * the chosen call type, and finally enables the dialog. For an enhancement, Update then animates
 * the exp bar from the old exp to the new one, stepping the level up as it goes, and fills in the
 * growth labels when it reaches the target. The close, double and event buttons notify the caller
 * through SendMessage and hide the dialog. Shutdown releases and destroys every card and star
 * object that was spawned and tracked in InstList.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;
using Mosframe;

public class unitDCardUpResult : sslDialogUnit
{
    /// <summary>
    /// Selects which layers SetCallTypeFrame enables and which branch of SetCardUpResult fills the
    /// labels. None and Max match no case in either switch, so for them only the title, card and
    /// card name are shown.
    /// </summary>
    public enum CallType
    {
        None,
        Enchant,
        EvolNormalCard,
        EvolEleCard,
        EvolArteCard,
        Max,
    }

    /// <summary>
    /// Card prefab that SetCardUpResult instantiates under layerCard; the instance goes into
    /// InstList so that Shutdown can release it.
    /// </summary>
    [SerializeField]
    GameObject prefCard;

    //========================================
    //カードレイヤー
    [SerializeField]
    GameObject layerCard;

    [SerializeField]
    GameObject layerGrade;
    //-------------------------
    //通常カード
    [SerializeField]
    GameObject frameNormalCard;

    [SerializeField]
    GameObject layerEnchant;
    [SerializeField]
    GameObject layerEvolution;
    //-------------------------
    //エレメントカード・アーティファクトカード
    [SerializeField]
    GameObject frameEleArte;
    [SerializeField]
    GameObject layerProbabilitySkill;
    [SerializeField]
    GameObject layerSkill1;
    [SerializeField]
    GameObject layerSkill2;
    //========================================
    //共通
    [SerializeField]
    UILabel input_TitleName;
    [SerializeField]
    UILabel input_CardTitle;

    [SerializeField]
    UILabel input_CardName;

    [SerializeField]
    UISprite spr_EroEvent;
    //-------------------------
    //通常カード
    #region NomalCard
    [SerializeField]
    UILabel input_Hp;
    [SerializeField]
    UILabel input_HpGrowth;
    [SerializeField]
    UILabel input_Atk;
    [SerializeField]
    UILabel input_AtkGrowth;

    [SerializeField]
    UILabel input_Exp;
    [SerializeField]
    UILabel input_Rank;
    [SerializeField]
    UIProgressBar progress_Exp;
    [SerializeField]
    UILabel input_ExpGauges;
    [SerializeField]
    UILabel input_ExpPercent;
    [SerializeField]
    UILabel input_ExpGrowth;

    [SerializeField]
    UILabel input_Lv;
    [SerializeField]
    UILabel input_LvGrowth;

    [SerializeField]
    GameObject static_Cash;

    [SerializeField]
    UILabel input_Cash;

    [SerializeField]
    UIButton btn_Double;

    [SerializeField]
    UILabel input_BtnText;

    [SerializeField]
    UILabel static_DoubleInfo;

    #endregion
    //-------------------------
    #region 進化結果

    [SerializeField]
    GameObject input_StartIcon;

    [SerializeField]
    UILabel input_SkillName;

    [SerializeField]
    UISprite input_SkillIcon;

    [SerializeField]
    UILabel input_Tier;

    [SerializeField]
    UILabel input_Skill;

    [SerializeField]
    UILabel input_SkillGrowth;

    [SerializeField]
    UILabel input_ProbabilitySkill;

    [SerializeField]
    UILabel input_ProbabilitySkillGrowth;

    [SerializeField]
    UILabel input_ResultDes;


    [SerializeField]
    UILabel input_Skill2;

    [SerializeField]
    UILabel input_SkillGrowth2;

    #endregion
    //========================================
    float spanExp;
    /// <summary>
    /// Fill fraction at the start of the animation, kept fixed so that Update can report the exp
    /// gain as final fraction minus this value.
    /// </summary>
    float spanExpPercent;
    /// <summary>
    /// Set only by the Enchant branch, and only when exp actually rose. While it is true, Update
    /// advances the animation every frame; Update clears it once the cursor passes the target exp.
    /// </summary>
    bool isExpUp;
    /// <summary>
    /// Latched as soon as the animation crosses at least one level; it chooses the level-growth
    /// label over the exp-growth label at the end.
    /// </summary>
    bool isLevelUp;

    /// <summary>
    /// Written by CheckEroEvent, which runs only for Enchant. It decides whether MsgBtnClose closes
    /// straight away or first asks about the event popup.
    /// </summary>
    bool _eroActive = false;

    /// <summary>
    /// SendMessage receiver: _func is sent on close and on hide, and _func2 after a confirmed
    /// double with enough cash. _func2 equal to "1" also disables the double button in the Enchant
    /// branch.
    /// </summary>
    GameObject _caller;
    string _func;
    string _func2;

    /// <summary>
    /// Card state before and after the upgrade. SetCardUpResult overwrites _afterData.Exp when the
    /// after level's row has NextExp 0.
    /// </summary>
    InventoryData _beforeData;
    InventoryData _afterData;

    /// <summary>
    /// Animation cursor. The row, exp and level start from the before data and walk upward in
    /// Update until the exp passes _afterData.Exp.
    /// </summary>
    CT_CardExpInfos.Row _beforeExpInfo;
    int _beforeExp;
    int _beforeLv;

    /// <summary>
    /// Holds every object this dialog spawns, namely the card instance and the star sprites from
    /// MakeStar; Shutdown destroys them all.
    /// </summary>
    List<GameObject> InstList = new List<GameObject>();

    /// <summary>
    /// Stays false until SetCardUpResult has instantiated the card. Until then, MsgBtnClose, the
    /// back button and MsgBtnDouble do nothing, and it stays false if loading stopped on a missing
    /// table row.
    /// </summary>
    bool bClickVaild;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    /// <summary>
    /// Hides every variant layer first, so SetCallTypeFrame only has to enable the layers for its
    /// call type. The growth labels stay hidden until Update reaches the target exp.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        sslProcess.I.Sound.Play_Sound(108);

        layerGrade.SetActive(false);

        frameNormalCard.SetActive(false);
        layerEnchant.SetActive(false);
        layerEvolution.SetActive(false);
        frameEleArte.SetActive(false);
        layerProbabilitySkill.SetActive(false);

        input_LvGrowth.gameObject.SetActive(false);
        input_ExpGrowth.gameObject.SetActive(false);

        layerSkill2.gameObject.SetActive(false);

        // The back button is routed to MsgBtnClose, so it obeys the same click gate; Shutdown
        // removes the action again.
        AndroidManager.I.SetBackButtonAction(MsgBtnClose);

        yield return null;
    }

    /// <summary>
    /// Each card instance is released through its ctrlCard coroutine before it is destroyed, while
    /// star sprites have no ctrlCard and are only destroyed. The releases are awaited one by one,
    /// and the list is cleared only after the loop ends.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        if (InstList.Count != 0)
        {
            for(int i = 0; i < InstList.Count; i++)
            {
                ctrlCard card = InstList[i].GetComponent<ctrlCard>();
                if(card != null)
                {
                    yield return StartCoroutine(card.Release());
                }
                UnityEngine.Object.Destroy(InstList[i]);
            }
            InstList.Clear();
        }
        AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Runs the exp animation one step per frame. While the cursor exp is at or below the target,
    /// it draws the bar for the current level and advances the cursor, bumping the level when the
    /// step crosses into the next level. Once the cursor passes the target, it writes the final
    /// gauge and growth labels and stops.
    /// </summary>
    void Update()
    {
        if (isExpUp)
        {
            float percent;


            if (_beforeExp <= _afterData.Exp)
            {
                // The progress bar is drawn only while the cursor lies inside the current level's
                // span. If the row is missing, or the cursor is already past NextExp, the else
                // branch bumps the level instead.
                if (_beforeExpInfo != null && _beforeExp - _beforeExpInfo.TotalExp <= _beforeExpInfo.NextExp)
                {
                    // Fraction of the current level that is filled. For example, TotalExp 1000,
                    // NextExp 400 and cursor 1100 give 100 / 400 = 0.25, shown as "100 / 400" and
                    // "25.0%".
                    spanExp = (_beforeExp - _beforeExpInfo.TotalExp) / (float)_beforeExpInfo.NextExp;
                    progress_Exp.value = spanExp;
                    input_ExpGauges.text = string.Format("{0} / {1}", _beforeExp - _beforeExpInfo.TotalExp, _beforeExpInfo.NextExp);
                    input_ExpPercent.text = string.Format("{0:F1}%", spanExp * 100);

                    // Step size is one plus one level's span scaled by frame time, so a level
                    // fills in about one second whatever its size. For example, NextExp 300 at
                    // deltaTime 0.02 gives 1 + 6 = 7 exp per frame. The extra 1 keeps the cursor
                    // moving when NextExp is 0 or small.
                    _beforeExp = _beforeExp + (1 + (int)((float)(_beforeExpInfo.NextExp) * Time.deltaTime));

                    // The step can overshoot the level's NextExp; the overshoot counts as a
                    // level-up only when the target exp also reaches the next level, and the next
                    // frame measures against the new level's TotalExp.
                    if (_beforeExp - _beforeExpInfo.TotalExp > _beforeExpInfo.NextExp &&
                        _afterData.Exp - _beforeExpInfo.TotalExp >= _beforeExpInfo.NextExp)
                    {
                        isLevelUp = true;
                        input_Lv.text = string.Format("{0}", _beforeLv = _beforeLv + 1);

                        // Re-reads the exp row for the new level, so that the next frame measures
                        // the cursor against that level's TotalExp and NextExp.
                        _beforeExpInfo = SetExpInfo((int)_beforeData.GetCardInfo().Grade, _beforeLv);
                        // A NextExp of 0 marks a level with no further span; there the bar stays
                        // as it is and the label reads 100%.
                        if (_beforeExpInfo.NextExp == 0)
                        {
                            input_ExpPercent.text = string.Format("{0:F1}%", 100f);
                        }
                        else
                        {
                            input_ExpPercent.text = string.Format("{0:F1}%", 0f);
                            progress_Exp.value = 0f;
                        }
                    }
                }
                else
                {
                    // Steps the level and re-reads its row without drawing. This lets the cursor
                    // catch up one level per frame when it is beyond the current row's span.
                    isLevelUp = true;
                    input_Lv.text = string.Format("{0}", _beforeLv = _beforeLv + 1);
                    _beforeExpInfo = SetExpInfo((int)_beforeData.GetCardInfo().Grade, _beforeLv);
                }
            }                
            else
            {
                // The final fraction uses the row the cursor ended on. For example, after exp 1300
                // on a row with TotalExp 1000 and NextExp 400 gives 0.75.
                percent = (_afterData.Exp - _beforeExpInfo.TotalExp.Value) / (float)_beforeExpInfo.NextExp.Value;

                if(isLevelUp)
                {
                    input_LvGrowth.gameObject.SetActive(true);
                    // Level growth compares the before and after data levels, not the animated
                    // cursor level.
                    input_LvGrowth.text = string.Format("{0}", SetRateOfChange(_beforeData.Lv, _afterData.Lv));
                }
                else
                {
                    input_ExpGrowth.gameObject.SetActive(true);
                    // Reports the gain as the difference of fractions within one level. A start of
                    // 0.25 and an end of 0.75 gives "▲50.0%" in an NGUI color tag.
                    input_ExpGrowth.text = string.Format("[01FBD4]▲{0:F1}%[-]", (percent - spanExpPercent) * 100);
                }

                if (_beforeExpInfo.NextExp != 0)
                {
                    input_ExpGauges.text = string.Format("{0} / {1}", _afterData.Exp - _beforeExpInfo.TotalExp, _beforeExpInfo.NextExp);
                    input_ExpPercent.text = string.Format("{0:F1}%", percent * 100);
                }
                else
                {
                    // At a level with no next span, the gauge shows a localized text instead of
                    // "exp / next".
                    input_ExpGauges.text = Localization.Get("ctrlTrophy_Item000");
                }

                isExpUp = false;
            }            
        }
    }

    /// <summary>
    /// Returns the exp row matching both grade and level, or whatever Find yields when no row
    /// matches; callers compare the result with null.
    /// </summary>
    CT_CardExpInfos.Row SetExpInfo(int Grade, int level)
    {
        CT_CardExpInfos.Row expInfo = CT_CardExpInfos.I.Find(new string[] { "Grade", "Level" }, new object[] { Grade, level });

        return expInfo;
    }

    /// <summary>
    /// Only enables layers and never disables any, so it relies on Initialize having hidden all of
    /// them. Enchant is the only type that shows no grade layer.
    /// </summary>
    void SetCallTypeFrame(CallType type)
    {
        switch (type)
        {
            case CallType.Enchant:
                {
                    frameNormalCard.SetActive(true);
                    layerEnchant.SetActive(true);
                }
                break;
                
            case CallType.EvolNormalCard:
                {
                    layerGrade.SetActive(true);
                    frameNormalCard.SetActive(true);
                    layerEvolution.SetActive(true);
                }
                break;

            case CallType.EvolEleCard:
                {
                    layerGrade.SetActive(true);
                    frameEleArte.SetActive(true);
                    layerProbabilitySkill.SetActive(true);
                }
                break;

            case CallType.EvolArteCard:
                {
                    layerGrade.SetActive(true);
                    frameEleArte.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Coroutine entry point, run after Initialize. It stores the context, enables the layout,
    /// loads table rows, instantiates the card, fills the labels for callType and finally enables
    /// the dialog. It ends early, without DialogEnable, when any of the four required rows is
    /// missing.
    /// </summary>
    public IEnumerator SetCardUpResult(GameObject caller, string func , string func2,
        InventoryData beforeData, InventoryData afterData, CallType callType)
    {
        _caller = caller;

        _func = func;
        _func2 = func2;

        _beforeData = beforeData;
        _afterData = afterData;

        SetCallTypeFrame(callType);

        CT_CardInfos.Row beforeCardinfo = CT_CardInfos.I[_beforeData.CardID];
        CT_CardInfos.Row afterCardinfo = CT_CardInfos.I[_afterData.CardID];
        // Exp rows are looked up by the card's grade and level, so the before and after rows
        // differ when either the grade or the level changed.
        _beforeExpInfo =
            CT_CardExpInfos.I.Find
                (new string[] { "Grade", "Level" }, new object[] { _beforeData.GetCardInfo().Grade, _beforeData.Lv });
        CT_CardExpInfos.Row afterExpInfo =
            CT_CardExpInfos.I.Find
                (new string[] { "Grade", "Level" }, new object[] { _afterData.GetCardInfo().Grade, _afterData.Lv });
        
        // For a level whose row has no next span, the after exp is pinned to that level's
        // TotalExp. The shown gain, the animation target and the double cost are then all measured
        // to that value. This runs before the null checks below.
        if (afterExpInfo != null && afterExpInfo.NextExp == 0)
        {
            _afterData.Exp = (int)afterExpInfo.TotalExp;
        }

        // Each missing row logs an error and stops here, before the card is created and before
        // bClickVaild is set. The buttons and back key therefore stay inert.
        if (beforeCardinfo == null)
        {
            xDebug.LogError(new object[] { "beforeCardinfo Loding is failed in unitDCardUpResult" });
            yield break;
        }

        if (afterCardinfo == null)
        {
            xDebug.LogError(new object[] { "afterCardinfo Loding is failed in unitDCardUpResult" });
            yield break;
        }

        if (_beforeExpInfo == null)
        {
            xDebug.LogError(new object[] { "_beforeExpInfo Loding is failed in unitDCardUpResult" });
            yield break;
        }

        if (afterExpInfo == null)
        {
            xDebug.LogError(new object[] { "afterExpInfo Loding is failed in unitDCardUpResult" });
            yield break;
        }

        if(callType == CallType.Enchant)
        {
            input_TitleName.text = Localization.Get("unitDCardUpResult0");
        }
        else
        {
            input_TitleName.text = Localization.Get("unitDCardUpResult1");
        }

        // The card is added to InstList before its setup coroutines run, so Shutdown can still
        // release it if setup is interrupted.
        GameObject InstObject = AddChild(layerCard, prefCard);
        ctrlCard Card = InstObject.GetComponent<ctrlCard>();

        if(Card != null)
        {
            InstList.Add(Card.gameObject);

            Card.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);

            // Restore runs before CardSetting, and the card is filled with the after data only.
            yield return StartCoroutine(Card.Restore());
            yield return StartCoroutine(Card.CardSetting(_afterData));

        }

        bClickVaild = true;

        input_CardTitle.text = afterCardinfo.Title;
        input_CardName.text = afterCardinfo.Name;

        // The cash label, double button and double info start hidden for every call type; the
        // Enchant branch then only sets the button's state and text.
        static_Cash.SetActive(false);
        btn_Double.gameObject.SetActive(false);
        static_DoubleInfo.gameObject.SetActive(false);

        switch (callType)
        {
            case CallType.Enchant:
                {                   
                    // Exp gained, shown with thousands separators, for example after 5300 and
                    // before 4000 gives "+ 1,300".
                    input_Exp.text = string.Format("+ {0:N0}", _afterData.Exp - _beforeData.Exp);

                    CT_CardRankInfos.Row BeforeRankInfo = CT_CardRankInfos.I[_beforeData.Rank];
                    CT_CardRankInfos.Row AfterRankInfo = CT_CardRankInfos.I[_afterData.Rank];

                    // When the rank is unchanged, the whole rank row is hidden through the label's
                    // parent. When it changed, both rank descriptions are shown with an arrow, but
                    // only if both rows exist.
                    if (_beforeData.Rank != _afterData.Rank)
                    {
                        if (BeforeRankInfo != null && AfterRankInfo != null)
                        {
                            input_Rank.text = string.Format("{0}  [01FBD4]▶  {1}[-]",
                                BeforeRankInfo.Descrption, AfterRankInfo.Descrption);
                        }
                    }
                    else
                    {
                        input_Rank.transform.parent.gameObject.SetActive(false);
                    }

                    // HP and ATK are shown scaled by each rank's StatAdd. For example, HP 1000 at
                    // StatAdd 1.2 displays 1,200, and growth compares the scaled before and after
                    // values after truncating to int.
                    input_Hp.text
                        = string.Format("{0:N0}", (int)((float)_afterData.GetHP * AfterRankInfo.StatAdd));
                    input_HpGrowth.text
                        = string.Format("{0:N0}",  
                        SetRateOfChange((int)((float)_beforeData.GetHP * BeforeRankInfo.StatAdd) , (int)((float)_afterData.GetHP * AfterRankInfo.StatAdd)));

                    input_Atk.text
                        = string.Format("{0:N0}", (int)((float)_afterData.GetATK * AfterRankInfo.StatAdd));
                    input_AtkGrowth.text 
                        = string.Format("{0:N0}",
                        SetRateOfChange((int)((float)_beforeData.GetATK * BeforeRankInfo.StatAdd), (int)((float)_afterData.GetATK * AfterRankInfo.StatAdd)));

                    // Starting fill fraction of the bar. A NextExp of 0 means the card is already
                    // at the top of its level range, so the bar starts full.
                    if (_beforeExpInfo.NextExp != 0)
                    {
                        spanExp = ((xXorInt)_beforeData.Exp - _beforeExpInfo.TotalExp) / (float)_beforeExpInfo.NextExp;
                    }
                    else
                    {
                        spanExp = 1f;
                    }

                    spanExpPercent = spanExp;

                    input_Lv.text = string.Format("{0}", _beforeData.Lv);
                    input_ExpPercent.text = string.Format("{0}%", (int)(spanExp * 100));                    
                    progress_Exp.value = spanExp;
                    input_ExpGauges.text 
                        = string.Format("{0} / {1}", _beforeData.Exp - _beforeExpInfo.TotalExp, _beforeExpInfo.NextExp);

                    // The animation is armed only when exp rose. Otherwise Update does nothing,
                    // and the growth labels stay hidden.
                    if (_beforeData.Exp < _afterData.Exp)
                    {
                        _beforeLv = _beforeData.Lv;
                        _beforeExp = _beforeData.Exp;

                        isExpUp = true;
                    }

                    // When _func2 is "1", the double option is shown as disabled with a zero cost
                    // and its own button text; any other value enables the button.
                    if (_func2 == "1")
                    {
                        input_Cash.text = string.Format("{0:N0}", 0);

                        btn_Double.enabled = false;
                        btn_Double.SetState(UIButtonColor.State.Disabled, true);

                        input_BtnText.text = Localization.Get("unitDCardUpResult2");
                    }
                    else
                    {
                        btn_Double.enabled = true;
                        btn_Double.SetState(UIButtonColor.State.Normal, true);

                        input_BtnText.text = Localization.Get("unitDCardUpResult3");
                    }

                    // Decides here, from the finished before/after data, whether closing should
                    // offer the event popup.
                    CheckEroEvent();
                }
                break;

            case CallType.EvolNormalCard:
                {
                    // Evolution shows the after HP and ATK with no rank scaling, and compares them
                    // with the before values as they are.
                    input_Hp.text 
                        = string.Format("{0:N0}", _afterData.GetHP);
                    input_HpGrowth.text
                        = string.Format("{0:N0}", 
                        SetRateOfChange(_beforeData.GetHP, _afterData.GetHP));

                    input_Atk.text
                        = string.Format("{0:N0}", _afterData.GetATK);
                    input_AtkGrowth.text
                        = string.Format("{0:N0}",
                        SetRateOfChange(_beforeData.GetATK, _afterData.GetATK));

                    // A missing skill list or skill row leaves skillInfo null, and the skill
                    // display is skipped.
                    CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", afterCardinfo.GeneralSkillID);
                    CT_SkillInfos.Row skillInfo =
                        skillListInfo != null ? CT_SkillInfos.I[skillListInfo.SkillID] : null;

                    CT_SkillEffectInfos.Row skillEffectInfo =
                            skillInfo != null ? CT_SkillEffectInfos.I[skillInfo.SkillEffectID] : null;

                    if (skillInfo != null)
                    {
                        input_SkillName.text = skillInfo.Name;
                        input_SkillIcon.atlas
                            = sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS);
                        input_SkillIcon.spriteName = skillEffectInfo.SkillIcon;
                    }

                    // Adds grade-minus-one extra star sprites next to input_StartIcon for the
                    // after card.
                    MakeStar(input_StartIcon, _afterData);               
                }
                break;
            case CallType.EvolEleCard:
                {
                    // Elemental skill rows are found through each card's skill group, taking the
                    // first skill-list row of that group.
                    CT_ElementalSkillInfos.Row beforeEleSkillInfo =
                            CT_ElementalSkillInfos.I.Find("ElementalSkillID", CT_SkillListInfos.I.Find("SkillGroupID", beforeCardinfo.GeneralSkillID).SkillID);

                    CT_ElementalSkillInfos.Row afterEleSkillInfo =
                        CT_ElementalSkillInfos.I.Find("ElementalSkillID", CT_SkillListInfos.I.Find("SkillGroupID", afterCardinfo.GeneralSkillID).SkillID);

                    if (beforeEleSkillInfo != null && afterEleSkillInfo != null)
                    {
                        input_Tier.text = string.Format(Localization.Get("unitDCardUpResult7"), afterData.GetCardInfo().Tier);
                        input_Skill.text = string.Format("{0}", afterEleSkillInfo.Description);
                        // Skill value and extra-skill rate changes are shown as "▲n%", "▼n%" or
                        // "(-)" through SetRateOfChange after truncating both values to int.
                        input_SkillGrowth.text = string.Format("{0}%", SetRateOfChange((int)beforeEleSkillInfo.Value, (int)afterEleSkillInfo.Value));

                        input_ProbabilitySkill.text = string.Format("{0}%", afterEleSkillInfo.AddSkillRate);
                        input_ProbabilitySkillGrowth.text 
                            = string.Format("{0}%", SetRateOfChange((int)beforeEleSkillInfo.AddSkillRate, (int)afterEleSkillInfo.AddSkillRate));
                    }

                    Vector3 pos = new Vector3(0f, -65f, 0f);


                    MakeStar(input_StartIcon, _afterData);
                    // Moves the grade layer down by 65 relative to where it is now; the offset is
                    // added on each call.
                    layerGrade.transform.localPosition = layerGrade.transform.localPosition + pos;

                    input_ResultDes.text = Localization.Get("unitDCardUpResult4");

                }
                break;
            case CallType.EvolArteCard:
                {
                    // Artifact cards may list several skills per group, so all rows of both groups
                    // are fetched and compared position by position.
                    List<CT_SkillListInfos.Row> beforeSkillListInfoRList =
                        CT_SkillListInfos.I.Finds("SkillGroupID", beforeCardinfo.GeneralSkillID);

                    List<CT_SkillListInfos.Row> afterSkillListInfoRList =
                        CT_SkillListInfos.I.Finds("SkillGroupID", afterCardinfo.GeneralSkillID);

                    if (beforeSkillListInfoRList != null && 0 < beforeSkillListInfoRList.Count
                        && afterSkillListInfoRList != null && 0 < afterSkillListInfoRList.Count)
                    {
                        input_Tier.text = string.Format(Localization.Get("unitDCardUpResult7"), afterData.GetCardInfo().Tier);

                        // At most two skills are shown. Row 0 fills the first skill layer and row
                        // 1 the second; the loop stops early when the after list has only one row.
                        for (int i = 0; i < 2; ++i)
                        { 
                            if (i < afterSkillListInfoRList.Count )
                            {
                                CT_ArtifactSkillInfos.Row beforeArtiSkillInfosR
                                    = i < beforeSkillListInfoRList.Count ? CT_ArtifactSkillInfos.I[beforeSkillListInfoRList[i].SkillID] : null;

                                CT_ArtifactSkillInfos.Row afterArtiSkillInfosR
                                    = CT_ArtifactSkillInfos.I[afterSkillListInfoRList[i].SkillID];

                                if (i == 0)
                                {
                                    input_Skill.text = string.Format("{0}", afterArtiSkillInfosR.Description);
                                    
                                    // A before list shorter than the index counts as a before
                                    // value of 0, so a new skill shows its full value as growth.
                                    int beforeValue = i >= beforeSkillListInfoRList.Count ? 0 : (int)beforeArtiSkillInfosR.Value;
                                    int afterValue = i >= afterSkillListInfoRList.Count ? 0 : (int)afterArtiSkillInfosR.Value;

                                    // EVA increases are shown in tenths with one decimal, DEF
                                    // increases as a plain number, and every other type as a
                                    // percent; the before row's type decides which.
                                    if (beforeArtiSkillInfosR.ArtifactSkillType == Table.Enumerations.ArtifactSkillType.EVAIncrease)
                                    {
                                        input_SkillGrowth.text = string.Format("{0}%", SetRateOfChangeEva(beforeValue, afterValue));
                                    }
                                    else if (beforeArtiSkillInfosR.ArtifactSkillType == Table.Enumerations.ArtifactSkillType.DEFIncrease)
                                    {
                                        input_SkillGrowth.text = string.Format("{0}", SetRateOfChange(beforeValue, afterValue));
                                    }
                                    else
                                    {
                                        input_SkillGrowth.text = string.Format("{0}%", SetRateOfChange(beforeValue, afterValue));
                                    }
                                }
                                else if (i == 1)
                                {
                                    // The second skill layer is shown only when the after list has
                                    // a second row, and the result text then moves down 32 to make
                                    // room.
                                    layerSkill2.gameObject.SetActive(true);

                                    input_Skill2.text = string.Format("{0}", afterArtiSkillInfosR.Description);
                                    int beforeValue = i >= beforeSkillListInfoRList.Count ? 0 : (int)beforeArtiSkillInfosR.Value;
                                    int afterValue = i >= afterSkillListInfoRList.Count ? 0 : (int)afterArtiSkillInfosR.Value;
                                    input_SkillGrowth2.text 
                                        = string.Format("{0}%", SetRateOfChange(beforeValue, afterValue));

                                    Vector3 pos = new Vector3(0f, -32f, 0f);
                                    input_ResultDes.transform.localPosition = input_ResultDes.transform.localPosition + pos;
                                }
                            }
                            else
                            {
                                // With only one after skill, the second layer stays hidden and the
                                // loop ends.
                                layerSkill2.gameObject.SetActive(false);
                                break;
                            }
                        }

                        // These shifts happen only when both lists are non-empty. The first skill
                        // layer moves down 65 and the grade layer up 65, both added to their
                        // current positions.
                        Vector3 pos0 = new Vector3(0f, -65f, 0f);
                        layerSkill1.transform.localPosition =layerSkill1.transform.localPosition +  pos0;

                        Vector3 pos1 = new Vector3(0f, 65f, 0f);

                        MakeStar(input_StartIcon, _afterData);
                        layerGrade.transform.localPosition = layerGrade.transform.localPosition + pos1;

                    }
                }
                break;
        }

        DialogEnable();
    }

    /// <summary>
    /// Clones the template sprite on obj (same atlas and sprite) into extra stars laid out
    /// leftward, one for each grade step above 1. For example, grade 4 adds three stars at x = -42,
    /// -84 and -126.
    /// </summary>
    void MakeStar(GameObject obj, InventoryData data)
    {
        int gradeLen = (int)data.GetCardInfo().Grade;
        // A grade above 7 is treated as 1, so the loop adds no stars.
        if (gradeLen > 7)
            gradeLen = 1;

        for (int i = 1; i < gradeLen; i++)
        {
            UISprite temp = NGUITools.AddWidget<UISprite>(obj);
            temp.atlas = obj.GetComponent<UISprite>().atlas;
            temp.spriteName = obj.GetComponent<UISprite>().spriteName;
            temp.pivot = UIWidget.Pivot.Center;
            temp.width = 42;
            temp.height = 41;
            temp.depth = 5;
            Vector3 pos = temp.gameObject.transform.localPosition;
            pos.x = -1 * i * 42;
            pos.y = 0;
            temp.gameObject.transform.localPosition = pos;
            // Stars go into InstList so that Shutdown destroys them together with the card.
            InstList.Add(temp.gameObject);
        }
    }

    /// <summary>
    /// Formats the difference of two ints as a colored up or down marker. For example, 120 to 150
    /// gives "▲30" and 150 to 120 gives "▼30", each in its NGUI color tag, while equal values give
    /// "(-)". The empty format spec prints the default integer text.
    /// </summary>
    string SetRateOfChange(int beforeValue, int afterValue)
    {
        int Value = 0;
        string percent = string.Empty;

        if (beforeValue < afterValue)
        {
            Value = afterValue - beforeValue;
            percent = string.Format("[01FBD4]▲{0:}[-]", Value);
        }
        else if (beforeValue > afterValue)
        {
            Value = beforeValue - afterValue;
            percent = string.Format("[FF0000]▼{0:}[-]", Value);
        }
        else
        {
            percent = string.Format("(-)");
        }

        return percent;
    }

    /// <summary>
    /// Like SetRateOfChange, but the values count in tenths. The difference is scaled by 0.1 and
    /// printed with one decimal and grouping, for example 100 to 115 gives "▲1.5" and a difference
    /// of 12345 gives "1,234.5".
    /// </summary>
    string SetRateOfChangeEva(int beforeValue, int afterValue)
    {
        float Value = 0;
        string percent = string.Empty;

        if (beforeValue < afterValue)
        {
            Value = (afterValue - beforeValue) * 0.1f;
            percent = string.Format("[01FBD4]▲{0:#,##0.0}[-]", Value);
        }
        else if (beforeValue > afterValue)
        {
            Value = (beforeValue - afterValue) * 0.1f;
            percent = string.Format("[FF0000]▼{0:#,##0.0}[-]", Value);
        }
        else
        {
            percent = string.Format("(-)");
        }

        return percent;
    }

    /// <summary>
    /// Close handler, also bound to the back button. Without an active event it closes at once.
    /// With one, it asks first: the confirm callback opens the event popup through OnEroEvent, and
    /// the cancel callback closes through OnClose.
    /// </summary>
    public void MsgBtnClose()
    {
        if (!bClickVaild)
        {
            return;
        }

        sslProcess.I.Sound.Play_Sound((int)Table.Enumerations.SoundIDEnum.SSL_SE100);

        if (!_eroActive)
        {
            OnClose();
        }
        else
        {
            sslDialogAgent dialogAgent = sslProcess.I.Layer.GetDialogAgent();

            dialogAgent.StartCoroutine(
                        dialogAgent.ConfirmDialog(
                        Localization.Get("EroeventPopup02"),
                        Localization.Get("common0"), Localization.Get("common1"),
                        OnEroEvent, OnClose,
                        Localization.Get("common8"),
                        SSL.eNpcPopupT.NpcPopup_Madam));            
        }
    }

    /// <summary>
    /// Sends _func to the caller and hides through the base class directly. This skips this class's
    /// Hide override, so the message is sent once and the close sound is not played.
    /// </summary>
    public void OnClose()
    {

        if (_caller != null && string.IsNullOrEmpty(_func) == false)
            _caller.SendMessage(_func);

        base.Hide();
    }

    /// <summary>
    /// Shows the event intro popup for the after card when the event is active; once that popup is
    /// created, the callback passes it the card ID. Otherwise it shows a notice.
    /// </summary>
    public void OnEroEvent()
    {
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();

        if (_eroActive)
        {
            agent.StartCoroutine(
                                    agent.Show(
                                        SSL.eDialogInst.EroIntroPopup,
                                        (x) =>
                                        {
                                            unitDEroIntroPopup dialog = agent.Find(x) as unitDEroIntroPopup;

                                            if (dialog != null)
                                            {
                                                dialog.StartCoroutine(dialog.InitData(_afterData.CardID));
                                            }
                                        }));
        }
        else
        {
            agent.StartCoroutine(agent.NoticeDialog(Localization.Get("EroPopup"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Tina));

        }

        // Hides through the base class without sending _func, so on this path the caller gets no
        // close message.
        base.Hide();
    }

    /// <summary>
    /// Plays the close sound, notifies the caller with _func and then hides. OnClose and OnEroEvent
    /// bypass this override.
    /// </summary>
    public override void Hide()
    {
        sslProcess.I.Sound.Play_Sound((int)Table.Enumerations.SoundIDEnum.SSL_SE101);

        if (_caller != null && string.IsNullOrEmpty(_func) == false)
            _caller.SendMessage(_func);

        base.Hide();
    }

    /// <summary>
    /// Asks the player to confirm doubling the gain. The cost is one unit of cash per 100 exp
    /// gained, rounded up, so a gain of 250 costs 3.
    /// </summary>
    public void MsgBtnDouble()
    {
        if (!bClickVaild)
        {
            return;
        }

        sslProcess.I.Sound.Play_Sound((int)Table.Enumerations.SoundIDEnum.SSL_SE100);

        // The confirm text quotes the same cost that CheckCash computes and checks.
        string noticeMsg = string.Format(Localization.Get("unitDCardUpResult8"), string.Format("{0:N0}", Mathf.CeilToInt((_afterData.Exp - _beforeData.Exp) / 100.0f)));

        // Confirming runs CheckCash, while cancelling passes null and leaves the dialog open.
        StartCoroutine(
            sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(
            noticeMsg, Localization.Get("common0"),
            Localization.Get("common1"), CheckCash
            , null, Localization.Get("common8")
            , SSL.eNpcPopupT.NpcPopup_Kami));
    }

    public void MsgBtnEroEvent()
    {
        sslProcess.I.Sound.Play_Sound((int)Table.Enumerations.SoundIDEnum.SSL_SE105);

        OnEroEvent();
    }

    /// <summary>
    /// Sets _eroActive from the card's rank and level event checks. The rank check takes precedence
    /// over the level check. If both report CountOver, the event is off. If neither matches any
    /// branch, the flag keeps its previous value.
    /// </summary>
    public void CheckEroEvent()
    {
        SSL.eEroValidType eroChk =
        CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.MaxRank, _afterData.CardID);

        SSL.eEroValidType lvChk = CT_CardInfos.I.GetEroEvent(SSL.eEroEventType.MaxLevel, _afterData.CardID);

        if (lvChk == SSL.eEroValidType.CountOver && eroChk == SSL.eEroValidType.CountOver)
        {
            _eroActive = false;
        }
        else if (eroChk == SSL.eEroValidType.Enable)
        {
            // The event fires only when this upgrade is what brings the card to rank 5, not when
            // it was already at rank 5.
            if (_beforeData.Rank != 5 && _afterData.Rank == 5)
            {
                _eroActive = true;
            }
            else
            {
                _eroActive = false;
            }
        }
        else if (lvChk == SSL.eEroValidType.Enable)
        {
            // Max level is read from the before card's info row. The event fires only when this
            // upgrade brings the level to that maximum.
            CT_CardInfos.Row CardInfo = CT_CardInfos.I[_beforeData.CardID];

            if (_beforeData.Lv != CardInfo.MaxLevel.Value &&
                _afterData.Lv == CardInfo.MaxLevel.Value)
            {
                _eroActive = true;
            }
            else
            {
                _eroActive = false;
            }
        }
    }

    /// <summary>
    /// Recomputes the same cost as MsgBtnDouble and checks it against the character's current cash.
    /// If there is not enough cash, it shows a notice whose confirm opens the shop, and the dialog
    /// stays open.
    /// </summary>
    public void CheckCash()
    {
        int needCash = Mathf.CeilToInt((_afterData.Exp - _beforeData.Exp) / 100.0f);

        CharacterRefMainData characterMainRef = DB_Character.O.GetCharacterRefMainData();
        if (needCash > characterMainRef.Cash)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                Localization.Get("unitDCardUpResult6"),
                Localization.Get("common0"),
                OpenShop,
                Localization.Get("common9"),
                SSL.eNpcPopupT.NpcPopup_Kami));

            return;
        }

        // With enough cash, the caller is sent _func2 and the dialog hides without sending _func.
        if (_caller != null && string.IsNullOrEmpty(_func2) == false)
            _caller.SendMessage(_func2);

        base.Hide();
    }

    public void OpenShop()
    {
        StartCoroutine(ShowShopPopup());
    }

    /// <summary>
    /// Holds a network loading lock while the shop popup is shown, then finds the popup by the
    /// agent's last ID. Every exit after the lock, including the two early breaks, removes the lock
    /// again.
    /// </summary>
    IEnumerator ShowShopPopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup,null,true));
        // A Guid.Empty ID, or an ID that does not resolve to a unitDShopPopup, ends the coroutine
        // without configuring the shop.
        Guid shopPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        if (Guid.Empty == shopPopupID)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
            yield break;
        }

        unitDShopPopup shopPopup = sslProcess.I.Layer.GetDialogAgent().Find(shopPopupID) as unitDShopPopup;
        if (null == shopPopup)
        {
            sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
            yield break;
        }

        // Brings the shop to the top view and enables the shop dialog before the loading lock is
        // removed.
        shopPopup.SetDinaToTop();
        shopPopup.DialogEnable();

        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
    }
}
