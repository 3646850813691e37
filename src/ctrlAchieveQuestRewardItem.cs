/*
 * Shows a single reward entry as either a card texture or an item sprite, with an xN count.
 * SetReward turns the container on and picks SetCard or SetItem by reward type. Those load the
 * needed asset bundle and hide the container again if the table row or the asset is missing. Awake
 * resets all widgets once the references check out.
 */
using UnityEngine;
using Dorvaria.Japan;
using System.Collections;

public class ctrlAchieveQuestRewardItem : sslControlUnit
{
    [SerializeField]
    private GameObject rootObject;   //보상 이미지 셋팅이 안되었을 경우 꺼야하기 때문에 container를 따로

    [SerializeField]
    private UITexture rewardTexture;
    [SerializeField]
    private UISprite rewardSprite;
    [SerializeField]
    private UILabel rewardCount;

    /// <summary>
    /// Set in Awake only when all four references exist; while it is false, SetReward does nothing.
    /// </summary>
    bool isValid = false;

    protected override void Awake()
    {
        base.Awake();

        // With a missing reference, Awake returns before ResetRewardItem, so the widgets keep
        // their scene state.
        if( null == rootObject ||
            null == rewardTexture ||
            null == rewardSprite ||
            null == rewardCount)
            return;

        isValid = true;

        ResetRewardItem();
    }

    /// <summary>
    /// Card rewards use the card's thumbnail material; a count of 3 shows x3, and a count of 0
    /// leaves the label untouched.
    /// </summary>
    IEnumerator SetCard(int cardid, int count)
    {
        CT_CardInfos.Row cardinfo = CT_CardInfos.I[cardid];
        if (cardinfo != null)
        {
            //card picture
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true));
            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true);
            if (mat != null)
            {
                rewardTexture.gameObject.SetActive(true);
                rewardTexture.material = mat;
                rewardTexture.mainTexture = mat.mainTexture;

                if (count != 0)
                {
                    rewardCount.gameObject.SetActive(true);
                    rewardCount.text = string.Format("x{0}", count);
                }
                yield break;
            }
        }

        rootObject.SetActive(false);
    }

    /// <summary>
    /// Item rewards draw the item's thumbnail sprite from its atlas. On success the method returns
    /// before the container is hidden.
    /// </summary>
    IEnumerator SetItem(int itemid, int count)
    {
        CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[itemid];
        if (iteminfo != null)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, iteminfo.Atlas, true));
            UIAtlas itemAtals = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, iteminfo.Atlas, true);
            if (itemAtals != null)
            {
                rewardSprite.gameObject.SetActive(true);
                rewardSprite.atlas = itemAtals;
                rewardSprite.spriteName = iteminfo.Thumbnail;
                if (count != 0)
                {
                    rewardCount.gameObject.SetActive(true);
                    rewardCount.text = string.Format("x{0}", count);
                }
                yield break;
            }
        }

        rootObject.SetActive(false);

        yield return null;
    }

    //초기 셋팅
    public void ResetRewardItem()
    {
        // SetCard and SetItem only switch widgets on, so call this before reusing the entry for
        // another reward.
        rootObject.SetActive(false);
        rewardTexture.gameObject.SetActive(false);
        rewardSprite.gameObject.SetActive(false);
        rewardCount.gameObject.SetActive(false);
    }

    //보상데이터 셋팅
    public IEnumerator SetReward(CT_RewardInfos.Row rewardInfoR)
    {
        if (false == isValid || null == rewardInfoR)
            yield break;

        rootObject.SetActive(true);
        // Cash, karma, fame, exp, item and lucky-box rewards are all looked up in the item table
        // by RefID, and Value becomes the shown count.
        switch (rewardInfoR.RewardType)
        {
            case Table.Enumerations.RewardType.Cash:
            case Table.Enumerations.RewardType.Karma:
            case Table.Enumerations.RewardType.Fame:
            case Table.Enumerations.RewardType.Exp:
            case Table.Enumerations.RewardType.Item:
            case Table.Enumerations.RewardType.LuckyBox:
                {
                    yield return StartCoroutine(SetItem((int)rewardInfoR.RefID, (int)rewardInfoR.Value));
                }
                break;

            case Table.Enumerations.RewardType.Card:
                {
                    yield return StartCoroutine(SetCard((int)rewardInfoR.RefID, (int)rewardInfoR.Value));
                }
                break;
        }

        yield return null;
    }
}
