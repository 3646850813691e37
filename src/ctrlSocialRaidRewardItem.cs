/*
 * Displays one lucky-box reward. Awake hides the thumbnail, name, name background and frame, and
 * Setting shows them for a card or item row, loading the icon from an asset bundle before applying
 * it. The frame appears only when Setting reaches its end, so a null row or an unknown card or
 * item ID leaves the whole reward hidden.
 */
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using SSL.Battle;
using static Table.Enumerations;
using UnityEngine;

public class ctrlSocialRaidRewardItem : sslControlUnit  
{
    [SerializeField]
    UITexture rewardThumbnail;
    [SerializeField]
    UILabel rewardItemName;
    [SerializeField]
    UISprite rewardItemNameBG;

    [SerializeField]
    UISprite itemFrame;

    protected override void Awake()
    {
        base.Awake();

        InitControls();
    }

    private void InitControls()
    {
        rewardThumbnail.gameObject.SetActive(false);
        rewardItemName.gameObject.SetActive(false);
        rewardItemNameBG.gameObject.SetActive(false);
        itemFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// Card rewards are looked up in the card table and all other types in the item table, both by
    /// RewardItemID.
    /// </summary>
    public IEnumerator Setting(CT_LuckyBoxInfos.Row data)
    {
        if (data == null)
            yield break;

        if (data.RewardType == RewardType.Card)
        {
            var cardInfo = CT_CardInfos.I[data.RewardItemID];
            if (cardInfo == null)
                yield break;

            rewardItemNameBG.gameObject.SetActive(true);
            rewardItemName.gameObject.SetActive(true);
            rewardItemName.text = cardInfo.Name;
            rewardThumbnail.gameObject.SetActive(true);

            // The bundle is loaded before the material is read from it. If no material comes back,
            // the thumbnail stays visible with whatever texture it already had.
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardInfo.IconThumbnail));
            Material matThumbnail = GetBundleAsset<Material>(ePathT.CardPng, cardInfo.IconThumbnail);

            if (matThumbnail != null)
            {
                rewardThumbnail.material = matThumbnail;
                rewardThumbnail.mainTexture = matThumbnail.mainTexture;
            }
        }
        else
        {
            var itemInfo = CT_ItemInfos.I[data.RewardItemID];
            if (itemInfo == null)
                yield break;

            rewardItemNameBG.gameObject.SetActive(true);
            rewardItemName.gameObject.SetActive(true);
            rewardThumbnail.gameObject.SetActive(true);

            yield return StartCoroutine(LoadBundle(ePathT.Item, itemInfo.Normal));
            Material mat = GetBundleAsset<Material>(ePathT.Item, itemInfo.Normal);

            if (mat != null)
            {
                rewardThumbnail.material = mat;
                rewardThumbnail.mainTexture = mat.mainTexture;
            }

            // Plain items show their name, and other non-card types show the value followed by the
            // description; e.g. a Value of 100 gives "100" directly followed by the description
            // text.
            if (data.RewardType == RewardType.Item)
                rewardItemName.text = string.Format("{0}", itemInfo.Name);
            else
                rewardItemName.text = string.Format("{0}{1}", data.Value, itemInfo.Description);
        }

        itemFrame.gameObject.SetActive(true);
    }



}
