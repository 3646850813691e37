/*
 * Displays the selected card's details beside a card instance: a card prefab is instantiated under
 * layerCard, and labels show its name, type, level, experience progress and a row of grade stars.
 * SetSeletedCardInfo must run first, because it stores the caller and the InventoryData that
 * SetAfterExpInfo reads. SetAfterExpInfo then previews the level, experience and rank image after
 * experience is added. Created card and star objects are tracked in InstList, and Release destroys
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ctrlSelected_CardInfo : sslControlUnit
{
    /// <summary>
    /// Caller and card data kept from SetSeletedCardInfo for the later SetAfterExpInfo preview.
    /// </summary>
    private GameObject _caller;
    private InventoryData _data;
	
    [SerializeField] private GameObject layerCard;
    [SerializeField] private string controlCardName = string.Empty;
    [SerializeField] private UILabel input_CardExp;
    [SerializeField] private UILabel input_CardExpPercent;
    [SerializeField] private UILabel input_CardName;
    [SerializeField] private UILabel input_CardType;
    [SerializeField] private UILabel input_CardLv;
    [SerializeField] private UIProgressBar progress_Exp;
    [SerializeField] private UISprite icon_Star;

    [SerializeField] private UILabel input_afterCardLv;
    [SerializeField] private UILabel input_afterCardExp;
    [SerializeField] private UILabel input_afterCardExpPercent;
    [SerializeField] private UIProgressBar progress_afterExp;

    [SerializeField] private GameObject layerAfterInfo;

    /// <summary>
    /// Objects this control created, the card instance and the star sprites, which Release releases
    /// and destroys.
    /// </summary>
    private List<GameObject> InstList = new List<GameObject>();

    [SerializeField]private GameObject laerRankUp;
    [SerializeField]private UISprite input_rank;
    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    /// <summary>
    /// Each tracked object with a ctrlCard is released before it is destroyed, while star sprites
    /// are only destroyed; clearing the list lets a later setup start empty.
    /// </summary>
    public override IEnumerator Release()
    {
        if (InstList.Count != 0)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                ctrlCard card = InstList[i].GetComponent<ctrlCard>();
                if (card != null)
                {
                    yield return StartCoroutine(card.Release());
                }
                DestroyImmediate(InstList[i], true);
            }
            InstList.Clear();
        }
        yield return StartCoroutine(base.Release());
    }

    protected override void Awake()
    {
        base.Awake();

        // Labels are cleared only when every checked widget is bound; otherwise the error is
        // logged and nothing is reset.
        if (layerCard != null && controlCardName != null && 
            input_CardExp != null && input_CardExpPercent != null && input_CardName != null && input_CardType != null && progress_Exp != null && icon_Star != null &&
            input_afterCardLv != null && input_afterCardExp != null && input_afterCardExpPercent != null && progress_afterExp != null && input_CardLv != null && 
            input_rank != null)
        {
            input_CardExp.text = string.Empty;
            input_CardExpPercent.text = string.Empty;
            input_CardName.text = string.Empty;
            input_CardType.text = string.Empty;
            input_CardLv.text = string.Empty;
            icon_Star.spriteName = string.Empty;

            input_afterCardLv.text = string.Empty;
            input_afterCardExp.text = string.Empty;
            input_afterCardExpPercent.text = string.Empty;
            input_rank.spriteName = string.Empty;
        }
        else
        {
            Debug.LogError("ctrlSelected_CardInfo in not Valid");
        }
    }

    #region [Set]
    /// <summary>
    /// func is registered together with caller as the card instance's click event.
    /// </summary>
    public IEnumerator SetSeletedCardInfo(GameObject caller, string func, InventoryData data)
    {
        _caller = caller;
        _data = data;

        layerAfterInfo.SetActive(false);

        // Experience row for the card's current grade and level: TotalExp is the experience at the
        // start of this level and NextExp is what the next level needs.
        Dorvaria.Japan.CT_CardExpInfos.Row cardExpInfo = Dorvaria.Japan.CT_CardExpInfos.I.Find<Dorvaria.Japan.CT_CardExpInfos.Row>(
													new string[] { "Grade", "Level" }, 
													new object[] { _data.GetCardInfo().Grade, _data.Lv });

        if (controlCardName != null)
        {
		    // The prefab is looked up by name; if it or the instantiated child is missing, the
		    // coroutine ends before any label is filled.
		    GameObject prefCard = sslProcess.I.Resources.GetResPrefabControl(controlCardName);
            if (prefCard == null)
                yield break;

		    GameObject InstObject = NGUITools.AddChild(layerCard, prefCard);
            if (InstObject == null)
                yield break;
            ctrlCard scriptCard = InstObject.GetComponent<ctrlCard>();

            if (scriptCard != null)
            {
                if (scriptCard.priorityPanel != null)
                {
                    InstList.Add(scriptCard.gameObject);
                    foreach (UIPanel cardPanel in scriptCard.priorityPanel)
                    {
                        // Each priority panel of the new card is raised one depth step above the
                        // value it came with.
                        cardPanel.depth += 1;
                    }
                }
                
                // The card is shown at 84% size, and Restore must finish before CardSetting fills
                // it from the data.
                scriptCard.transform.localScale = new Vector3(0.84f, 0.84f, 1f);
                scriptCard.RegistryClickEvent(caller, func);
                yield return StartCoroutine(scriptCard.Restore());
                yield return StartCoroutine(scriptCard.CardSetting(_data));
            }
        }
        else
        {
		    Debug.LogError("ctrlSelected_CardInfo is not find prefCard");
        }

		input_CardName.text = _data.GetCardInfo().Name;

        string cardType = string.Empty;
        switch (_data.GetCardInfo().ItemType)
        {
            case Table.Enumerations.ItemType.Elemental:
                cardType = Localization.Get("ctrlSelected_CardInfo0");
                break;
            case Table.Enumerations.ItemType.Artifact:
                cardType = Localization.Get("ctrlSelected_CardInfo1");
                break;
            case Table.Enumerations.ItemType.Main:
                cardType = Localization.Get("ctrlSelected_CardInfo2");
                break;
            case Table.Enumerations.ItemType.Support:
                cardType = Localization.Get("ctrlSelected_CardInfo3");
                break;
        }
        input_CardType.text = cardType;

        input_CardLv.text = string.Format(Localization.Get("ctrlSelected_CardItem000"), _data.Lv, _data.GetCardInfo().MaxLevel);

        float expRate = 0.0f;
        // Only Main and Support cards track experience: Exp 1500 with TotalExp 1200 and NextExp
        // 600 gives "300 / 600" and a rate of 0.5, shown as "50.0%". NextExp 0 marks the last row
        // and fills the bar.
        if (_data.GetCardInfo().ItemType == Table.Enumerations.ItemType.Main || _data.GetCardInfo().ItemType == Table.Enumerations.ItemType.Support)
        {
            if (cardExpInfo.NextExp != 0)
            {
                expRate = (((float)_data.Exp - (float)cardExpInfo.TotalExp) / (float)cardExpInfo.NextExp);
            }
            else
            {
                expRate = 1.0f; 
            }
            // At max level or on the last row, the localized max label replaces the numbers.
            if (_data.Lv >= _data.GetCardInfo().MaxLevel || cardExpInfo.NextExp == 0)
            {
                input_CardExp.text = Localization.Get("ctrlSelected_CardInfo4");
            }
            else
            {
                input_CardExp.text = string.Format("{0} / {1}", (_data.Exp - cardExpInfo.TotalExp), cardExpInfo.NextExp);
            }                                                                                                          
        }
        else
        {
            // Other card types have no experience and always show a full bar.
            expRate = 1.0f;
            input_CardExp.text = Localization.Get("ctrlSelected_CardInfo4");
        }

        input_CardExpPercent.text = string.Format("{0:F1}%", expRate * 100.0f);
        progress_Exp.value = expRate;

        // Grade sets the star count, but grades above 7 show a single star.
        int limitCount = (int)_data.GetCardInfo().Grade;
        if (_data.GetCardInfo().Grade > 7)
        {
            limitCount = 1;
        }

        // Each star is a new 30 by 30 child sprite of icon_Star that copies its atlas and sprite
        // name, placed 25 units apart from x 0, so grade 3 puts stars at 0, 25 and 50.
        for(int i = 0; i < limitCount; i++)
        {
            UISprite sprite = NGUITools.AddWidget<UISprite>(icon_Star.gameObject);

            sprite.atlas = icon_Star.atlas;
            sprite.spriteName = icon_Star.spriteName;
           

            sprite.pivot = UIWidget.Pivot.Center;
            sprite.width = 30;
            sprite.height = 30;

            sprite.depth = 5;

            Vector3 pos = sprite.gameObject.transform.localPosition;
            pos.x = i * 25;
            pos.y = 0f;
            sprite.gameObject.transform.localPosition = pos;


            InstList.Add(sprite.gameObject);
        }
    }

    /// <summary>
    /// Previews the result of adding addExp using _caller and _data from SetSeletedCardInfo; an
    /// addExp of 0 hides the preview layer.
    /// </summary>
    public void SetAfterExpInfo(int addExp, int rankUpCount)
    {
        if (addExp != 0)
        {
            layerAfterInfo.SetActive(true);

            // When the caller carries a layoutEnchant, the added amount is first passed through
            // DB_WeekDailyBuff.GetEnchantExp.
            layoutEnchant script = _caller.GetComponent<layoutEnchant>();
            if(script != null)
            {
                addExp = Dorvaria.Japan.DB_WeekDailyBuff.GetEnchantExp(addExp);
            }

            float expRate = 0.0f;
            // Row that the new total falls in; when none is found, the after labels keep their
            // previous values.
            Dorvaria.Japan.CT_CardExpInfos.Row cardExpInfo = GetByExp((int)_data.GetCardInfo().Grade, _data.Exp + addExp);
            if (cardExpInfo != null)
            {
                if (cardExpInfo.NextExp != 0)
                {
                    expRate = (((float)(_data.Exp + addExp) - (float)cardExpInfo.TotalExp) / (float)cardExpInfo.NextExp);
                    // When the experience gained within the row exactly equals NextExp, the bar is
                    // shown empty instead of full.
                    if ((Mosframe.xXorInt)(float)(_data.Exp + addExp - cardExpInfo.TotalExp) == cardExpInfo.NextExp)
                        expRate = 0.0f;
                }
                else
                {
                    expRate = 1.0f;
                }

                if (_data.Lv >= _data.GetCardInfo().MaxLevel || cardExpInfo.NextExp == 0)
                {
                    input_afterCardExp.text = Localization.Get("ctrlSelected_CardInfo4");
                }
                else
                {
                    input_afterCardExp.text = string.Format("{0} / {1}", (_data.Exp + addExp) - cardExpInfo.TotalExp, cardExpInfo.NextExp);
                }

                // The level after the addition comes from the found row, while the max-label check
                // above still uses the current level.
                input_afterCardLv.text = string.Format(Localization.Get("ctrlSelected_CardItem000"), cardExpInfo.Level, _data.GetCardInfo().MaxLevel);
                input_afterCardExpPercent.text = string.Format("{0:F1}%", expRate * 100.0f);
                progress_afterExp.value = expRate;
            }

            if (rankUpCount != 0)
            {
                laerRankUp.SetActive(true);

                // rankUpCount is used directly as the key into the rank table.
                int ResultTable = rankUpCount;
                Dorvaria.Japan.CT_CardRankInfos.Row info = Dorvaria.Japan.CT_CardRankInfos.I[ResultTable];
                if (info != null)
                {
                    // Rarity 1 to 2, 3 to 4 and 5 to 6 select the grade 1, 3 and 5 images; any
                    // other rarity keeps the previous sprite.
                    switch (_data.GetRare)
                    {
                        case 1:
                        case 2:
                            input_rank.spriteName = info.Image_Grade_1;
                            break;
                        case 3:
                        case 4:
                            input_rank.spriteName = info.Image_Grade_3;
                            break;
                        case 5:
                        case 6:
                            input_rank.spriteName = info.Image_Grade_5;
                            break;
                            
                    }
                }
                
            }
            else
            {
                laerRankUp.SetActive(false);
            }
        }
        else
        {
            layerAfterInfo.SetActive(false);
        }
    }
    #endregion
   
    /// <summary>
    /// Returns the first row of the grade, in the table's enumeration order, whose TotalExp plus
    /// NextExp exceeds sumExp; with rows 0+100 and 100+200, a sumExp of 250 gives the second row.
    /// If no row qualifies, the highest-Level row of that grade is returned, or null when the grade
    /// has no rows.
    /// </summary>
    private Dorvaria.Japan.CT_CardExpInfos.Row GetByExp(int grade, int sumExp)
    {
        Dorvaria.Japan.CT_CardExpInfos.Row returnInfo = null;
        Dorvaria.Japan.CT_CardExpInfos.Row defaultInfo = null;

        foreach (KeyValuePair<long, object> cid in Dorvaria.Japan.CT_CardExpInfos.I)
        {
            Dorvaria.Japan.CT_CardExpInfos.Row cardExp = (Dorvaria.Japan.CT_CardExpInfos.Row)cid.Value;
            if (defaultInfo == null || cardExp.Level > defaultInfo.Level)
            {
                if (cardExp.Grade == grade)
                {
                    defaultInfo = cardExp;
                }
            }

            if (cardExp.Grade != grade)
                continue;
            if ((cardExp.TotalExp + cardExp.NextExp) > sumExp)
            {
                returnInfo = cardExp;
                break;
            }
        }
        if (returnInfo == null)
        {
            returnInfo = defaultInfo;
        }
        return returnInfo;
    }

    #region [Call MEssageFunction]
    public void MsgCardClick()
    {
        
    }
    #endregion
}
