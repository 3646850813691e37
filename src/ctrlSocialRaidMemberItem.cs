/*
 * Fills one member card in the raid ranking: a thumbnail of the member's portrait card, the name,
 * the rank and the damage percent, or, for the local player, the deck leader's thumbnail with
 * localized labels. SetUser highlights the rank and, unless first is set, shows an arrow angled by
 * the rank change, pulses it three times through TweenAlphaComplete, then hides it and narrows the
 * text gap. Active_ThumbnailEffect spawns the holy effect whose name ReadyDeck recorded.
 */
using System.Collections;
using System.Collections.Generic;
using SSL;
using SSL.Battle;
using UnityEngine;
using Dorvaria.Japan;

public class ctrlSocialRaidMemberItem : sslControlUnit  
{
    public GameObject prefBattleThumbnail;

    protected ctrlBattle_CardThumbnail leaderThumbnail;
    [SerializeField]
    GameObject thumbnailPos;
    [SerializeField]
    UILabel memberName;
    [SerializeField]
    UILabel memberRanking;
    [SerializeField]
    UILabel memberPer;
    [SerializeField]
    UISprite memberArrow;

    [SerializeField]
    UISprite textGap;

    /// <summary>
    /// Number of finished arrow pulses; it is never reset, so a later SetUser on the same item ends
    /// after a single pulse.
    /// </summary>
    int count = 0;

    /// <summary>
    /// Set from the member's holy info in ReadyDeck; when it is empty, Active_ThumbnailEffect does
    /// nothing.
    /// </summary>
    string thumbnailEffect;

    public IEnumerator ReadyDeck(RO_RaidMember user, int ranking, float per)
    {
        // Nothing is filled for a missing member or attribute, so the labels keep their previous
        // text.
        if (user == null || user.Attribute == null)
            yield break;

        var holyInfo = CT_HolyInfos.I[user.Attribute.HolyID];
        if(holyInfo !=null)
        {
            thumbnailEffect = holyInfo.ThumbnailEffect;
        }

        GameObject newThumbnail = NGUITools.AddChild(thumbnailPos, prefBattleThumbnail);

        if (newThumbnail != null)
        {
            newThumbnail.name = user.Attribute.Name;

            newThumbnail.transform.localPosition = Vector3.zero;
            leaderThumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
            if (leaderThumbnail != null)
            {
                var cardinfo = CT_CardInfos.I[user.Attribute.Portrait];
                if (cardinfo != null)
                {
                    yield return StartCoroutine(leaderThumbnail.ReadyThumbnail((int)cardinfo.CardID, cardinfo.ItemType));
                }
            }
        }

        // The [e0e0e0]…[-] markup colours the name light grey in NGUI labels.
        memberName.text = string.Format("[e0e0e0]{0}[-]", user.Attribute.Name);
        memberRanking.text = string.Format(Localization.Get("ctrlBattleList_RaidRank0"), ranking);


        // per is a fraction of the total damage; e.g. 0.1234 shows "12.34%", 0.5 shows "50%", and
        // anything above 1 shows "100%".
        per = Mathf.Clamp(per, 0, 1);
        memberPer.text = string.Format("{0:0.##}", per * 100) + "%";

        // The gap stays narrow because no arrow shows until SetUser.
        textGap.width = 3;
        memberArrow.gameObject.SetActive(false);
    }

    public IEnumerator Active_ThumbnailEffect()
    {
        if(!string.IsNullOrEmpty(thumbnailEffect))
        {
            GameObject refMatinee = GetBundleAsset<GameObject>(ePathT.Effect, thumbnailEffect);
            if (refMatinee != null)
            {
                NGUITools.AddChild(thumbnailPos.gameObject, refMatinee);

                yield return new WaitForSeconds(0.5f);
            }
        }

    }

    public void SetUser(int type, bool first)
    {
		// The rank text turns blue even when first is true.
		memberRanking.color = new Color (000f / 255f, 134f / 255f, 207f / 255f);

        if (first) return;

        // type is the old rank index minus the new one: a negative value (worse placing) rotates
        // the arrow 180°, zero gives 270°, and a rise keeps 0°.
        Quaternion rot = Quaternion.Euler(0, 0, 0);
        if (type < 0)
            rot = Quaternion.Euler(0, 0, 180);
        else if (type == 0)
            rot = Quaternion.Euler(0, 0, 270);

        memberArrow.gameObject.transform.localRotation = rot;
        memberArrow.gameObject.SetActive(true);

        textGap.width = 30;
        // Each pulse fades the arrow from full alpha to 0.4 over 0.4 s and calls
        // TweenAlphaComplete when it finishes.
        TweenAlpha tAlpha = UITweener.Begin<TweenAlpha>(memberArrow.gameObject, 0.4f);
        tAlpha.from = 1;
        tAlpha.to = 0.4f;
        tAlpha.method = UITweener.Method.EaseInOut;
        tAlpha.eventReceiver = gameObject;
        tAlpha.callWhenFinished = "TweenAlphaComplete";
    }

    void TweenAlphaComplete()
    {
        // count 0 and 1 start another pulse, so the arrow pulses three times before count 2 hides
        // it and narrows the gap from 30 back to 3.
        if (count < 2)
        {
            TweenAlpha tAlpha = UITweener.Begin<TweenAlpha>(memberArrow.gameObject, 0.4f);
            tAlpha.from = 1;
            tAlpha.to = 0.4f;
            tAlpha.method = UITweener.Method.EaseInOut;
            tAlpha.eventReceiver = gameObject;
            tAlpha.callWhenFinished = "TweenAlphaComplete";
        }
        else
        {
            memberArrow.gameObject.SetActive(false);

            TweenWidth tWidth = UITweener.Begin<TweenWidth>(textGap.gameObject, 0.2f);
            tWidth.from = 30;
            tWidth.to = 3;
            tWidth.method = UITweener.Method.EaseIn;
        }

        count++;
    }


    public IEnumerator ReadyDeck(sysBattlePlayer user)
    {
        // The leader comes from the party slot given by the current deck's leader card slot.
        sysBattleParty leader = user.partys[RO_Deck.GetLeader().GetLeaderCardSlot()];
        InventoryData leaderInven = leader.data as InventoryData;

        GameObject newThumbnail = NGUITools.AddChild(
            thumbnailPos.gameObject, prefBattleThumbnail);

        if (newThumbnail != null)
        {
            newThumbnail.name = leaderInven.CardID.ToString();

            newThumbnail.transform.localPosition = Vector3.zero;
            leaderThumbnail = newThumbnail.GetComponent<ctrlBattle_CardThumbnail>();
            if (leaderThumbnail != null)
            {
                yield return StartCoroutine(leaderThumbnail.ReadyThumbnail(leaderInven, leaderInven.GetItemType));
            }
        }

        // The level and nickname come from the local account, not from user.
        memberName.text = string.Format(Localization.Get("ctrlSocialRaidMemberItem2"), DB_Character.O.Level.Value, DB_User.O.NickName);
        memberRanking.text = Localization.Get("ctrlSocialRaidMemberItem1");
        memberPer.text = Localization.Get("ctrlSocialRaidMemberItem3");
    }

}
