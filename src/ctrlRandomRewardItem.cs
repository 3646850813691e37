/*
 * Shows a single lucky-box reward. SetRandRewardItem fills a title, value text and icon for
 * experience, karma, cash and item rewards, or a card image and name for card rewards, loading
 * atlases or materials from bundles as needed. Awake only logs an error when a serialized
 * reference is missing and sets no flag, and Start hides the new badge.
 */
using System.Collections;
using UnityEngine;
using Dorvaria.Japan;

using RewardType = Table.Enumerations.RewardType;
using ePathT = SSL.ePathT;

public class ctrlRandomRewardItem : sslControlUnit
{
	[SerializeField]
	private GameObject rewardCard;		//카드 보여질 GamoObj

	[SerializeField]	//보여질 카드
	private UITexture sprCard;

	[SerializeField]
	private UISprite sprItem;				//보여질 이미지
	
	[SerializeField]
	private UISprite sprGet;				// "new"이미지

	[SerializeField]
	private UILabel inputItemTitle;			// 아이템 종류

	[SerializeField]
	private UILabel inputItemValue;			//보여질 텍스트

	[SerializeField]
	private UILabel inputCardName;				// 보여질 카드 네임

	public GameObject layerCard;			//카드 NGUI

	// 빌드된 리소스 로드
	public override IEnumerator Restore( System.Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ) );
	}
	
	// 메모리 해제
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release() );
	}

	protected override void Awake()
	{
		base.Awake();
		
		// 참조 에셋 확인
		if( rewardCard != null 
		   && sprCard != null
		   && sprItem != null
		   && sprGet != null
		   && inputItemTitle != null
		   && inputItemValue != null
		   && inputCardName != null 
		   )
		{

		}
		else Debug.LogError( "ctrlRandomRewardItem in not Valid" );
	}

	/// <summary>
	/// The new badge is hidden only after the base Start coroutine has finished.
	/// </summary>
	protected	 override IEnumerator Start()
	{
		yield return StartCoroutine( base.Start() );
		
		// new 표시 가려짐.
		sprGet.gameObject.SetActive(false);
	}

	public IEnumerator SetRandRewardItem( GameObject caller, CT_LuckyBoxInfos.Row data )
	{	
		// Exp
		if(data.RewardType == RewardType.Exp)
		{
			// Exp, Karma and Cash use fixed localization keys and fixed icon sprite names in
			// whatever atlas sprItem already has, and show the reward Value as plain text.
			inputItemTitle.text = Localization.Get("ctrlRandomRewardItem000");
			inputItemValue.text = string.Format("{0}",data.Value);
			sprItem.spriteName = "Icon_Exp";			
			rewardCard.gameObject.SetActive(false);
		}
		
		// 친밀도
		else if(data.RewardType == RewardType.Karma)
		{
			inputItemTitle.text = Localization.Get("ctrlRandomRewardItem001");
			inputItemValue.text = string.Format("{0}",data.Value);
			sprItem.spriteName = "Icon_Karma";			
			rewardCard.gameObject.SetActive(false);
		}
		
		// 캐쉬
		else if(data.RewardType == RewardType.Cash)
		{
			inputItemTitle.text = Localization.Get("ctrlRandomRewardItem002");
			inputItemValue.text = string.Format("{0}",data.Value);
			sprItem.spriteName = "Icon_Cash";			
			rewardCard.gameObject.SetActive(false);
		}

		// Item
		else if( data.RewardType == RewardType.Item )
		{		

			CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[(long)data.RewardItemID];
			if( itemInfo != null )
			{
				inputItemTitle.text = itemInfo.Description;
				inputItemValue.text = itemInfo.Name;			
				rewardCard.gameObject.SetActive(false);

				// The item's atlas is loaded from its bundle before the thumbnail can be picked by
				// name; if the atlas is not found, sprItem keeps its previous atlas and sprite.
				yield return StartCoroutine( LoadBundle( ePathT.Atlas, itemInfo.Atlas, true ) );
				UIAtlas atlas = GetBundleAsset<UIAtlas>( ePathT.Atlas, itemInfo.Atlas, true );
				// 섬네일 불러오기
				if( atlas != null )
				{
					sprItem.atlas = atlas;
					sprItem.spriteName = itemInfo.Thumbnail;
				}
			}			
		}
		
		// Card
		else if( data.RewardType == RewardType.Card )
		{
			// Card rewards hide both text labels and show the card through sprCard instead.
			inputItemTitle.gameObject.SetActive(false);				
			inputItemValue.gameObject.SetActive(false);
			
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[(long)data.RewardItemID];
			
			if( cardInfo != null )
			{		
				
				yield return StartCoroutine( LoadBundle( ePathT.CardPng, cardInfo.NormalImage, true ) );
				Material mat = GetBundleAsset<Material>( ePathT.CardPng, cardInfo.NormalImage, true );
				if( mat != null )
				{
					sprCard.material = mat;
					sprCard.mainTexture = mat.mainTexture;
					// The card name is set only when the card's material loads, so a missing image
					// also leaves the name unchanged.
					inputCardName.text = cardInfo.Name;
				}
			}
		}
	}
}
