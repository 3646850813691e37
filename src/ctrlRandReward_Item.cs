/*
 * Fills a lucky-box reward panel. SetRandRewardItem chooses by reward type between an item or coin
 * image with a name and count, or a card built from a dialog card prefab, then sets the dice
 * sprite and hides the info layer. The caller shows that layer with SetLoadState(Complete) once
 * ready, and Release frees any card instance created here.
 */
using System.Collections;
using UnityEngine;
using Dorvaria.Japan;

using RewardType = Table.Enumerations.RewardType;
using ePathT = SSL.ePathT;

public class ctrlRandReward_Item : sslControlUnit
{
	public enum LoadState
	{
		Loading,
		Complete,
	}

	[SerializeField]
	private GameObject layerInfo;
	
	[SerializeField]
	private UILabel input_ItemName;

	[SerializeField]
	private UITexture input_texItem;

	[SerializeField]
	private GameObject prefDialogCard;		//다이얼로그 프리팹
	
	[SerializeField]
	private GameObject rootDialogCard;		//다이얼코 창 가져오기
	
	[SerializeField]
	private GameObject layerItem;	
	
	[SerializeField]
	private UISprite input_diceNumber;

	[SerializeField]
	private UILabel input_ItemCount;

	// 슬롯머신 이펙트.
	public UISprite rqPackOffset;

	/// <summary>
	/// Card instance made by the Card branch of SetRandRewardItem; Release releases and destroys
	/// it.
	/// </summary>
	private GameObject InstCard;
	private GameObject _caller;

	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}
	
	// 메모리 해제
	public override IEnumerator Release()
	{
		if(InstCard != null)
		{
			ctrlCard Card = InstCard.GetComponent<ctrlCard>();
			if(Card != null)
			{
				yield return StartCoroutine( Card.Release() );
			}
			// Destroyed only after its ctrlCard component, if any, has finished its Release
			// coroutine.
			DestroyImmediate(InstCard, true);
		}

		yield return StartCoroutine( base.Release() );
	}

	// 로딩 -> 로딩완료시 출력
	public void SetLoadState( LoadState state )
	{
		switch(state)
		{
			case LoadState.Loading:
				// Loading hides the info layer; SetRandRewardItem always ends in this state, so
				// the layer stays hidden until Complete is set.
				layerInfo.SetActive(false);				
				break;
				
			case LoadState.Complete:
				layerInfo.SetActive(true);
				break;
		}
	}

	// 번개수라 이벤트 함수.
	public IEnumerator SetRandRewardItem( GameObject caller, CT_LuckyBoxInfos.Row data, int diceNumber )
	{
		_caller = caller;
		// Hidden up front so that only the Item branch shows a count.
		input_ItemCount.gameObject.SetActive(false);
		if( data.RewardType == RewardType.Item || data.RewardType == RewardType.Cash || data.RewardType == RewardType.Karma || data.RewardType == RewardType.Fame )
		{
			CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[(long)data.RewardItemID];
			if( itemInfo != null )
			{			
				
				yield return StartCoroutine(  LoadBundle( ePathT.Item, itemInfo.Normal, true ) );
				Material mat = GetBundleAsset<Material>( ePathT.Item, itemInfo.Normal, true );
				if( mat != null )
				{
					input_texItem.material = mat;
					input_texItem.mainTexture = mat.mainTexture;
				}

				// Item rewards show the name plus a count such as x3 for Value 3; Cash, Karma and
				// Fame put Value directly before the description text instead.
				if( data.RewardType == RewardType.Item )
				{

					input_ItemCount.gameObject.SetActive(true);

					input_ItemName.text = string.Format("{0}", itemInfo.Name);
					input_ItemCount.text = string.Format("x{0}", data.Value);

				}

				else
				{
					input_ItemCount.gameObject.SetActive(false);
					input_ItemName.text = string.Format("{0}{1}", data.Value, itemInfo.Description);
				}
			}
		}

		else if( data.RewardType == RewardType.CollectCoin )
		{
			DB_Season.Row collectCoinSeason = DB_Season.I.GetActiveEvent<DB_Season.Row>();			

			if( collectCoinSeason != null )
			{		
				// The coin shown comes from the currently active season event; with no active
				// event or no matching coin row, the image and name are left unchanged.
				CT_CollectCoinInfos.Row collectCoinInfo = CT_CollectCoinInfos.I[(long)collectCoinSeason.Attribute.CoinID];
				if(collectCoinInfo != null )
				{
					yield return StartCoroutine(  LoadBundle( ePathT.Item, collectCoinInfo.CollectionItem, true ) );
					Material matItem = GetBundleAsset<Material>( ePathT.Item, collectCoinInfo.CollectionItem, true );
					if( matItem != null )
					{
						input_texItem.material = matItem;
						input_texItem.mainTexture = matItem.mainTexture;
					}

					input_ItemName.text = string.Format("{0}{1}", data.Value, collectCoinInfo.Name);				
				}
			}
		}		

		// 카드박스는 카드 이미지로 보여줌
		else if( data.RewardType == RewardType.Card )
		{
			layerItem.gameObject.SetActive(false);
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[(long)data.RewardItemID];
			if( cardInfo != null )
			{
				InventoryData cardData = new InventoryData((int)cardInfo.CardID, 1);

				InstCard = NGUITools.AddChild( rootDialogCard, prefDialogCard );
				// 스킨 프리팹이 있으면 보여준다.		
				if( InstCard != null )
				{
					InstCard.transform.localScale = new Vector3(0.45f, 0.47f, 1f);

					ctrlCard Card = InstCard.GetComponent<ctrlCard>();

					
					// Each panel in the card is shifted by the depth of the caller's first child
					// panel, e.g. depths 1 and 2 under a caller panel at 10 become 11 and 12, so
					// the card draws above the caller.
					UIPanel[] panel = Card.GetComponentsInChildren<UIPanel>();					

					for(int i = 0; i < panel.Length; ++i)
					{
						panel[i].depth += _caller.GetComponentInChildren<UIPanel>().depth;
					}

					// Restore is awaited before CardSetting on the new card, so the card is set up
					// before its data is filled in.
					yield return StartCoroutine( Card.Restore() );
					yield return StartCoroutine( Card.CardSetting(cardData) );
				}
				input_ItemName.text = cardInfo.Name;
			}
		}
		
		// diceNumber is zero-based here: 0 selects sprite FD1 and 3 selects FD4.
		input_diceNumber.spriteName = string.Format("FD{0}", (diceNumber+1));
		SetLoadState(LoadState.Loading);

		yield return null;
	}
}
