/*
 * One trophy row: name, level, image, progress toward the next level, and an icon on the trophy
 * whose experience is active. SetTrophyItem fills everything from CT_TrophyInfos,
 * CT_TrophyLevelInfos and the character's trophy experience. UpdateItem only refreshes the active
 * icon. Clicks send the trophy ID to the caller's named method.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;

public class ctrlTrophy_Item : sslControlUnit
{
    [SerializeField]
    private GameObject Icon_up = null;
    [SerializeField]
    private UITexture inputTex_Trophy = null;
    [SerializeField]
    private UILabel input_BuffName = null;
    [SerializeField]
    private UILabel input_Exp = null;
    [SerializeField]
    private UILabel input_Lv = null;
    [SerializeField]
    private UISprite sprExpBar = null;

    private GameObject _caller = null;
    private int _TrophyID;
    private string _func = string.Empty;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public IEnumerator SetTrophyItem(GameObject caller, string func, int TrophyID, int TrophyLevel)
    {
        _caller = caller;
        _func = func;
        _TrophyID = TrophyID;

        // The row must match both ID and level. With no match, the labels and image stay as they
        // were and the level lookup is skipped.
        CT_TrophyInfos.Row TrophyInfo = CT_TrophyInfos.I.Find<CT_TrophyInfos.Row>(new string[] { "TrophyID", "TrophyLv" }, new object[] { TrophyID, TrophyLevel });

        if (TrophyInfo != null)
        {
            input_BuffName.text = TrophyInfo.TrophyName;
            input_Lv.text = string.Format(Localization.Get("layoutDeck13"), TrophyInfo.TrophyLv);
            // The image is fetched through the caller's layoutInformation component, so the caller
            // must carry one.
            layoutInformation infoLayout = caller.GetComponent<layoutInformation>();
            Material mat = infoLayout.GetBundleAsset<Material>(ePathT.CardPng, TrophyInfo.TrophyImage, true);

            if (mat != null)
            {
                inputTex_Trophy.material = mat;
                inputTex_Trophy.mainTexture = mat.mainTexture;
            }
        }

        CT_TrophyLevelInfos.Row trophyLvInfo = TrophyInfo != null ? CT_TrophyLevelInfos.I[TrophyInfo.TrophyLv] : null;
        if (trophyLvInfo != null)
        {
            // Experience earned within the current level: total trophy experience minus the
            // level's TotalExp, divided below by NextExp.
            float curTrophyExp = DB_Character.O.TrophyExp.GetExp(TrophyID) - trophyLvInfo.TotalExp;

            float expPerValue = 0.0f;
            if (trophyLvInfo.NextExp != 0)
            {
                expPerValue = curTrophyExp / trophyLvInfo.NextExp;
                // Maps progress 0..1 onto a fill of about 0.246..1.046; halfway (0.5) gives
                // 0.64599.
                sprExpBar.fillAmount = (expPerValue*0.8f) + 0.24599f;
                // Truncates to one decimal: 0.4567 becomes 456, then 45.6, shown as 45.6%.
                input_Exp.text = string.Format("{0:f1}%", (int)(expPerValue * 1000.0f) * 0.1f);
            }
            else
            {
                // A NextExp of 0 shows a localized message instead of a percentage and skips the
                // division.
                input_Exp.text = Localization.Get("ctrlTrophy_Item000");
            }
        }

        if (DB_Character.O.TrophyExp.ActiveID == TrophyID)
        {
            Icon_up.SetActive(true);
        }
        else
        {
            Icon_up.SetActive(false);
        }

        yield return null;
    }

    public void UpdateItem(int TrophyID)
    {
        _TrophyID = TrophyID;

        if (DB_Character.O.TrophyExp.ActiveID == TrophyID)
        {
            Icon_up.SetActive(true);
        }
        else
        {
            Icon_up.SetActive(false);
        }

    }

    public void ClickTrophyItem()
    {
        sslProcess.I.Sound.Play_Sound(100);
        _caller.SendMessage(_func, _TrophyID);
    }
}
