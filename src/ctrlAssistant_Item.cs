/*
 * Fills one friend helper row and reports its use. SetAssistantItem stores the callback and friend
 * GID, shows level and nickname, loads the leader card thumbnail, and shows HP and ATK from the
 * card's level stats scaled by its rank. ClickAssistantUse passes the stored GID to the callback.
 */
using UnityEngine;
using System.Collections;

public class ctrlAssistant_Item : sslControlUnit
{
    [SerializeField] private UILabel input_Lv;
    [SerializeField] private UILabel input_Name;
    [SerializeField] private UITexture input_Thumbnail;
    [SerializeField] private UILabel input_HP;
    [SerializeField] private UILabel input_ATK;
    public UIDragScrollItemView dragScroll;

    private System.Action<long> _SendFunction;

    /// <summary>
    /// long.MinValue marks a row never filled, so a click does nothing until SetAssistantItem has
    /// run.
    /// </summary>
    private long AssistantGID = long.MinValue;


    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public IEnumerator SetAssistantItem(System.Action<long> SendFunction, FriendCommonData data)
    {
        // A null callback or data leaves everything from an earlier fill in place.
        if (SendFunction == null || data == null) yield break;

        _SendFunction = SendFunction;

        AssistantGID = data.FriendGID;
        input_Lv.text = string.Format("{0}", data.FriendLv);
        input_Name.text = data.FriendNickName;

        Dorvaria.Japan.CT_CardInfos.Row cardInfoR = Dorvaria.Japan.CT_CardInfos.I[data.FriendLeaderCardID];

        if (cardInfoR != null)
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfoR.IconThumbnail));
            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfoR.IconThumbnail);
            if (mat != null)
            {
                input_Thumbnail.material = mat;
                input_Thumbnail.mainTexture = mat.mainTexture;
            }
        }

        Dorvaria.Japan.CT_CardStatInfos.Data cardStatInfoR = Dorvaria.Japan.CT_CardStatInfos.I.GetData((int)cardInfoR.CardID, data.FriendLeaderCardLv);
        Dorvaria.Japan.CT_CardRankInfos.Row cardRankInfoR = Dorvaria.Japan.CT_CardRankInfos.I[data.FriendLeaderCardRank];

        if (cardStatInfoR != null && cardRankInfoR != null)
        {
            // The scaled stat is truncated to int, then N0 adds the culture's group separators: HP
            // 1234 with StatAdd 1.5 gives 1851, shown as HP : 1,851.
            input_HP.text = string.Format("HP : {0:N0}", (int)(cardStatInfoR.HP * cardRankInfoR.StatAdd));
            input_ATK.text = string.Format("ATK : {0:N0}", (int)(cardStatInfoR.ATK * cardRankInfoR.StatAdd));
        }
        yield return null;
    }

    public void ClickAssistantUse()
    {
        if (_SendFunction != null && AssistantGID != long.MinValue)
        {
            _SendFunction(AssistantGID);
        }
    }
}
