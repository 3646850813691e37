/*
 * Fills one row of a raid ranking list with a player's name, one-based rank, damage total and up
 * to three reward icons with counts. For each reward, LoadRewardIcon first loads an asset bundle
 * chosen from the card or item table row, then GetMaterialForRewardIcon repeats the same choice to
 * fetch the material from that bundle. SetUITextureInRewardThumbnail applies the material to the
 * matching slot. The load must finish before the fetch, which is why the icon setup waits on each
 * load in turn.
 */
using UnityEngine;
using System.Collections;

public class ctrlBattleList_RaidRank : sslControlUnit
{
	[SerializeField] private UILabel input_Name;
	[SerializeField] private UILabel input_Rank;
	[SerializeField] private UILabel input_Damage;
	[SerializeField] private GameObject whiteLine;
	/// <summary>
	/// reward and rewardCount are parallel arrays: slot i of each shows reward i of the list.
	/// </summary>
	[SerializeField] private UITexture[] reward = new UITexture[3]; 
	[SerializeField] private UILabel[] rewardCount = new UILabel[3];

	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}

	public IEnumerator SetBattleListRaidRank(RaidResultPlayerData data, int rank, System.Collections.Generic.List<ctrlBattleList_RaidItem.RewordInfo> temRewarInfo)
	{
		input_Name.text = data.Name;
		// rank is zero-based here, so rank 0 is shown as 1 through the localized format string.
		input_Rank.text = string.Format(Localization.Get("ctrlBattleList_RaidRank0"), rank+1);
		// N0 groups digits and drops decimals; under an English culture 1234567 becomes 1,234,567.
		input_Damage.text = string.Format("{0:N0}", data.Dmg);

		// Capped at three to match the slot arrays; extra rewards are ignored, and an empty list
		// leaves every slot unchanged.
		int maxCount = (temRewarInfo.Count <= 3)? temRewarInfo.Count : 3;
		for( int i = 0; i < maxCount; i++)
		{
			// Waiting here makes sure the bundle is loaded before the material is looked up on the
			// next line.
			yield return StartCoroutine( LoadRewardIcon(temRewarInfo[i].type, temRewarInfo[i].id) );
			SetUITextureInRewardThumbnail(reward[i], temRewarInfo[i].type, temRewarInfo[i].id, rewardCount[i], temRewarInfo[i].count);
		}

		yield break;
	}

	/// <summary>
	/// Loads a card image bundle by name and applies its material to the given texture; nothing in
	/// this file calls it.
	/// </summary>
	public IEnumerator setCard( UITexture tex, string name)
	{
		yield return StartCoroutine( LoadBundle(SSL.ePathT.CardPng, name, true));
		Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, name, true);
		if(mat != null)
		{
			tex.material = mat;
			tex.mainTexture = mat.mainTexture; 
		}
	}

	/// <summary>
	/// Loads nothing for reward types outside the listed cases or when the table has no row for the
	/// ID.
	/// </summary>
	IEnumerator LoadRewardIcon( Table.Enumerations.RewardType _rewardType, int _rewardID)
	{
		Dorvaria.Japan.CT_CardInfos.Row cardinfo;
		Dorvaria.Japan.CT_ItemInfos.Row itemInfo;

		switch( _rewardType )
		{
			case Table.Enumerations.RewardType.Card:
			{
				// 報酬をCard
				cardinfo = Dorvaria.Japan.CT_CardInfos.I[_rewardID];
				if( cardinfo != null )
				{
					yield return StartCoroutine( LoadBundle( SSL.ePathT.CardPng, cardinfo.IconThumbnail, true));
				}
				break;		
			}
			case Table.Enumerations.RewardType.Cash:
			case Table.Enumerations.RewardType.Karma:
			case Table.Enumerations.RewardType.Fame:
			case Table.Enumerations.RewardType.Exp:
			case Table.Enumerations.RewardType.Item:
			case Table.Enumerations.RewardType.CollectCoin:
			{
				// 報酬をItem
				itemInfo = Dorvaria.Japan.CT_ItemInfos.I[_rewardID];
				
				if( itemInfo != null )
				{
					yield return StartCoroutine( LoadBundle( SSL.ePathT.Item, itemInfo.Normal, true));
				}
				break;	
			}
		}
	}

	/// <summary>
	/// Must pick the same bundle path and asset name as LoadRewardIcon, or it will look for an
	/// asset that was never loaded; returns null for unmatched types or missing rows.
	/// </summary>
	Material GetMaterialForRewardIcon( Table.Enumerations.RewardType _rewardType, int _rewardID)
	{
		Dorvaria.Japan.CT_CardInfos.Row cardinfo;
		Dorvaria.Japan.CT_ItemInfos.Row itemInfo;

		switch( _rewardType )
		{
			case Table.Enumerations.RewardType.Card:
			{
				// 報酬をCard
				cardinfo = Dorvaria.Japan.CT_CardInfos.I[_rewardID];
				if( cardinfo != null )
				{
					return GetBundleAsset<Material>( SSL.ePathT.CardPng, cardinfo.IconThumbnail, true);
				}
				break;		
			}
			case Table.Enumerations.RewardType.Cash:
			case Table.Enumerations.RewardType.Karma:
			case Table.Enumerations.RewardType.Fame:
			case Table.Enumerations.RewardType.Exp:
			case Table.Enumerations.RewardType.Item:
			case Table.Enumerations.RewardType.CollectCoin:
			{
				// 報酬をItem
				itemInfo = Dorvaria.Japan.CT_ItemInfos.I[_rewardID];
				
				if( itemInfo != null )
				{
					return GetBundleAsset<Material>( SSL.ePathT.Item, itemInfo.Normal, true);
				}
				break;	
			}
			default:
			{
				break;
			}
		}
		return null;
	}

	bool SetUITextureInRewardThumbnail( UITexture _texture, Table.Enumerations.RewardType _rewardType, int _rewardID, UILabel _Label, int _rewardCount)
	{
		Material material = GetMaterialForRewardIcon( _rewardType, _rewardID);
		if(material != null)
		{
			_texture.material = material;
			_texture.mainTexture = material.mainTexture; 
			// A zero count leaves the label's existing text in place.
			if( _Label != null && _rewardCount != 0)
			{
				_Label.text = string.Format("x{0}", _rewardCount);
			}
			// The result reports whether an icon was applied; the caller in this file ignores it.
			return true;
		}
		return false;
	}

	public void DisableWhiteLine()
	{
		whiteLine.gameObject.SetActive ( false );
	}
}
