/*
 * Fills one row of a ranking list with a user's level, name, count and rank, and a thumbnail of
 * that user's card. Init binds the row and draws it, caching thumbnail materials in a dictionary
 * that the caller shares across rows. MsgUserDetailInfo fetches the user's details through chained
 * requests and then opens a friend info dialog through OnDetailInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

public class ctrlCollectionCoinRanking : sslControlUnit
{
    [SerializeField] GameObject goMyRankingBack;
    [SerializeField] GameObject goMyRankingArrow;
    [SerializeField] UITexture tex_Thumbnail;
	[SerializeField] UISprite spr_Rank;
	[SerializeField] UILabel lbl_Level;
	[SerializeField] UILabel lbl_Name;
	[SerializeField] GameObject goRanking;
	[SerializeField] UILabel lbl_Ranking;
	[SerializeField] UILabel lbl_CoinCount;
	[SerializeField] UILabel lbl_Count;
	[SerializeField] GameObject gdUserInfo;
	
	public DB_Rank.Row RankInfo = null;
	
	public IEnumerator Init(DB_Rank.Row rankInfo, Dictionary<int, Material> dicThumb, bool coin)
	{
		StopAllCoroutines();
        RankInfo = rankInfo;
	    // Level, name and the thumbnail card all come from this user row, read by the rank entry's
	    // MID.
	    DB_User.Row UserInfo = DB_User.I[RankInfo.MID];
		
		lbl_Level.text = string.Format(Localization.Get("ctrlDailyDungeon_Item4"), UserInfo.Attribute.Level);

        lbl_Name.text = UserInfo.NickName;

		lbl_CoinCount.text = RankInfo.Count;

		// The caption under the count depends on whether the list ranks coins.
		if (coin)
			lbl_Count.text = Localization.Get("PE0527");
		else
			lbl_Count.text = Localization.Get("PE0987");
		
		// Ranks 1 to 3 use the 1st, 2nd and 3rd sprites and hide the number. Any other rank, such
		// as 7, shows the number followed by a localized suffix.
		switch (RankInfo.Rank.Value)
		{
			case 1:
			case 2:
			case 3:
				spr_Rank.gameObject.SetActive(true);
				spr_Rank.spriteName = (RankInfo.Rank.Value == 1) ? "1st" : ((RankInfo.Rank.Value == 2) ? "2nd" : "3rd");
				goRanking.SetActive(false);
				lbl_Ranking.gameObject.SetActive(false);
				break;
			default:
				spr_Rank.gameObject.SetActive(false);
				goRanking.SetActive(true);
				lbl_Ranking.gameObject.SetActive(true);
				lbl_Ranking.text = string.Format("{0} {1}", RankInfo.Rank, Localization.Get("PE0052"));
				break;
		}

		// The player's own row shows the arrow and hides the user info group. Its back plate shows
		// only below third place, so rank 3 hides it and rank 4 shows it.
		if (DB_Account.I.MID == RankInfo.MID)
		{
			goMyRankingBack.SetActive(RankInfo.Rank.Value > 3); //3등안에 있으면 뒷판 끄고, 외에는 켜고
			goMyRankingArrow.SetActive(true);
			gdUserInfo.SetActive(false);
		}
		else
		{
			goMyRankingBack.SetActive(false);
			goMyRankingArrow.SetActive(false);
			gdUserInfo.SetActive(true);
		}

        //썸네일 세팅
        CT_CardInfos.Row CardInfo = CT_CardInfos.I[UserInfo.Attribute.CardID];
        if (null != CardInfo && false == string.IsNullOrEmpty(CardInfo.IconThumbnail))
        {
            // A null entry means the material is not loaded yet. After a failed load, the entry
            // stays null and the thumbnail keeps its last material, but the texture is still
            // enabled.
            if (!dicThumb.ContainsKey(CardInfo.CardID))
                dicThumb.Add(CardInfo.CardID, null);

            if (null == dicThumb[CardInfo.CardID])
            {
                yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, CardInfo.IconThumbnail));

                var mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, CardInfo.IconThumbnail);
                if (null != mat)
                {
                    dicThumb[CardInfo.CardID] = mat;

                    tex_Thumbnail.material = mat;
                    tex_Thumbnail.mainTexture = mat.mainTexture;
                }
            }
            else
            {
                tex_Thumbnail.material = dicThumb[CardInfo.CardID];
                tex_Thumbnail.mainTexture = dicThumb[CardInfo.CardID].mainTexture;
            }

            tex_Thumbnail.enabled = true;
        }
        else
        {
            tex_Thumbnail.enabled = false;
        }
	}

    public void MsgUserDetailInfo()
    {
        // Each request starts only after the previous one succeeds, in this order: character,
        // titles, decks, then the cards of the leader deck. The dialog opens last, so a failed
        // step ends the chain without opening it.
        RM.GetCharacter(RankInfo.MID).RequestSuccess(rm1 =>
        {
            RM.GetTitleList(RankInfo.MID).RequestSuccess(rm2 =>
            {
                RM.GetDeckList(RankInfo.MID).RequestSuccess(rm3 =>
                {
                    RO_Deck leaderCard = RO_Deck.GetLeader(RankInfo.MID);

                    RM.GetCard(RankInfo.MID,
                            leaderCard.Attribute.Elemental,
                            leaderCard.Attribute.Artifact,
                            leaderCard.Attribute.Main1,
                            leaderCard.Attribute.Main2,
                            leaderCard.Attribute.Main3,
                            leaderCard.Attribute.Main4,
                            leaderCard.Attribute.Sub1,
                            leaderCard.Attribute.Sub2,
                            leaderCard.Attribute.Sub3,
                            leaderCard.Attribute.Sub4).RequestSuccess(rm4 =>
                            {
                                StartCoroutine(OnDetailInfo(DB_User.I[RankInfo.MID].GetFriendDetailData()));
                            });
                });

            });

        });
    }

    private IEnumerator OnDetailInfo(FriendDetailData Detail)
    {
        var agent = sslProcess.I.Layer.GetDialogAgent();
        // The dialog is filled, and clicks are re-allowed, only when the shown dialog is found as
        // a friend info dialog.
        yield return StartCoroutine(agent.Show(SSL.eDialogInst.FriendInfo, guid =>
        {
            var fInfo = agent.Find(guid) as unitDFriendInfo;
            if (null != fInfo)
            {
                StartCoroutine(fInfo.Setting(Detail));  //기존에 슬라이드 되있던거 때문에 여기서 처리됨 슬라이드 상태 초기화
                sslProcess.I.GetInput.SetClickAllowAll();
            }
        }));

    }
}
