/*
 * Shows one collect-coin reward row: Setting displays the coin count the reward needs, shows the
 * cleared mark once clearedCount reaches it, and names the reward from its first reward entry as a
 * card or item.
 */
using UnityEngine;

using Dorvaria.Japan;
using Mosframe;


public class ctrlEventDungeonRewardItem : sslControlUnit
{
    #region Members

    [SerializeField]
	private GameObject						spriteClears			= null;

    [SerializeField]
    private UILabel                         lblItemNames            = null;
	[SerializeField]
	private UILabel                         lblItemCounts			= null;
	
    [SerializeField]
	private UISprite                        spriteIcons				= null;

    [HideInInspector]
    public  UIDragScrollItemView            dragScroll              = null;

    #endregion

	#region Properities

	public UISprite CollectIcon { get { return spriteIcons; } }

	#endregion

	#region Methods

	/// <summary>
	/// Setting the specified record.
	/// </summary>
	/// <param name="record">Record.</param>
	public void Setting( CT_CollectCoinRewardInfos.Row record , int clearedCount )
	{
		// For example, CollectCount 50 with clearedCount 50 shows the mark; a null record hides it
		// and leaves the labels unchanged.
		spriteClears.SetActive( null != record && record.CollectCount <= clearedCount );

		if( null != record )
		{
			// "N0" formats with digit grouping and no decimals.
			lblItemCounts.text = record.CollectCount.Value.ToString( "N0" );

			// Only the entry with OrderNum 1 is used; if none exists the name label keeps its
			// previous text.
			CT_RewardInfos.Row	reward = CT_RewardInfos.I.Find<CT_RewardInfos.Row>( new string[] { "RewardlID" , "OrderNum" } , new object[]{ record.RewardID , 1 } );
			if( null == reward )
			{
				return ;
			}

			// Reward types other than card and item leave the name label unchanged; both formats
			// take the name and the reward value.
			if( reward.RewardType == Table.Enumerations.RewardType.Card )
			{
				CT_CardInfos.Row cardInfo = CT_CardInfos.I[ (long)reward.RefID ];
				if( null != cardInfo )
				{
					lblItemNames.text = string.Format(Localization.Get("PE0752"), cardInfo.Name , reward.Value );
				}
			}
			else if( reward.RewardType == Table.Enumerations.RewardType.Item )
			{
				CT_ItemInfos.Row itemInfo =  CT_ItemInfos.I[ (long)reward.RefID ];
				if( null != itemInfo )
				{
					lblItemNames.text = string.Format(Localization.Get("PE0753"), itemInfo.Name , reward.Value );
				}
			}
		}
	}
	#endregion
}
