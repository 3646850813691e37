/*
 * Drives one row of the raid reward ranking list. ReadyMember sets the rank label and the resting
 * background, SetSelect switches between the highlight and that resting look, and SetIcon loads
 * the card thumbnail material from a bundle. Rows alternate bgNormal by index parity, so itemIndex
 * is kept to rebuild that stripe when a row is deselected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;


public class ctrlSocialRaidRewardMemberItem : sslControlUnit
{
    public UILabel lblRanking;
    public UILabel lblName;
    public UILabel lblDamage;
    public UILabel lblPer;
    public UITexture texIcon;

    public GameObject bgNormal;
    public GameObject bgSelect;
    public GameObject bgPoint;

    public GameObject sprGoal;
    private int itemIndex = 0;

	public void ReadyMember(int index)
    {
        itemIndex = index;
        // The rank label is one-based, so index 0 shows "1".
        lblRanking.text = (index+1).ToString();

        bgSelect.SetActive(false);
        sprGoal.SetActive(false);
        UISprite bgSprite = bgPoint.GetComponent<UISprite>();
        bgSprite.alpha = 0;

        // Even rows show bgNormal and odd rows hide it, which gives alternating stripes; index 3,
        // for example, hides it.
        if (index % 2 == 0)
        {
            bgNormal.SetActive(true);
        }
        else
        {
            bgNormal.SetActive(false);
        }
	}

    public void SetSelect(bool isSelect)
    {
        if (isSelect)
        {
            bgNormal.SetActive(false);
            bgSelect.SetActive(true);
            UISprite bgSprite = bgPoint.GetComponent<UISprite>();
            bgSprite.alpha = 1;
        }
        else
        {
            if (itemIndex % 2 == 0)
            {
                bgNormal.SetActive(true);
            }
            else
            {
                bgNormal.SetActive(false);
            }

            bgSelect.SetActive(false);
            UISprite bgSprite = bgPoint.GetComponent<UISprite>();
            bgSprite.alpha = 0;
        }
    }

    public IEnumerator SetIcon(CT_CardInfos.Row cardInfo)
    {
        // The material is only read after the bundle coroutine finishes; if it comes back null,
        // the icon keeps its previous texture.
        yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.IconThumbnail));
        Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.IconThumbnail);
        if(mat != null) {
            texIcon.material = mat;
            texIcon.mainTexture = mat.mainTexture;
        }
    }

}
