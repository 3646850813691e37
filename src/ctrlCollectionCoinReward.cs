/*
 * Shows one collect-coin reward tier. Setting marks the tier as reached or not by tinting
 * spriteClears and shows the required CollectCount. It then names the tier's first reward
 * (OrderNum 1) through the card or item tables.
 */
using UnityEngine;
using Dorvaria.Japan;
using Table;
using LitJson;
using Mosframe;
using static Table.Enumerations;

/// <summary>
/// 컬렉션 보상
/// </summary>
public class ctrlCollectionCoinReward : sslControlUnit
{
  #region VARIABLES
  [SerializeField] UISprite spriteClears;
  [SerializeField] UILabel lblItemNames;
  [SerializeField] UILabel lblItemCounts;
  [SerializeField] UISprite spriteIcons;
  [HideInInspector] public UIDragScrollItemView dragScroll;
  #endregion

  #region PROPERTIES
  public UISprite CollectIcon
  {
    get { return spriteIcons; }
  }
  #endregion

  #region TERMINATORS
  #endregion

  #region COROUTINE FUNCTIONS
  #endregion

  #region COLLISION EVENTS
  #endregion

  #region MESSAGE EVENTS
  public void Setting(CT_CollectCoinRewardInfos.Row record, int clearedCount)
  {
    // A tier counts as reached once clearedCount is at least CollectCount, e.g. 10 cleared against
    // 10 required; a null record always takes the dimmed tint.
    if (null != record && record.CollectCount <= clearedCount)
    {
      spriteClears.color = new Color32(255, 255, 255, 255);
    }
    else
    {
      spriteClears.color = new Color32(184, 184, 184, 64);
    }

    if (null != record)
    {
      lblItemCounts.text = record.CollectCount.Value.ToString("N0");

      CT_RewardInfos.Row rewardRow = CT_RewardInfos.I.Find<CT_RewardInfos.Row>(new string[] { "RewardlID", "OrderNum" }, new object[] { record.RewardID, 1 });
      if (null == rewardRow)
        return;

      // Only card and item rewards write lblItemNames; any other reward type, or a missing card or
      // item row, leaves the label's previous text in place.
      if (RewardType.Card == rewardRow.RewardType)
      {
        CT_CardInfos.Row cardInfo = CT_CardInfos.I[rewardRow.RefID];
        if (null != cardInfo)
        {
          lblItemNames.text = string.Format(Localization.Get("PE0752"), cardInfo.Name, rewardRow.Value);
        }
      }
      else if (RewardType.Item == rewardRow.RewardType)
      {
        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[rewardRow.RefID];
        if (null != itemInfo)
        {
          lblItemNames.text = string.Format(Localization.Get("PE0753"), itemInfo.Name, rewardRow.Value);
        }
      }
    }
  }
  #endregion

  #region PRIVATE FUNCTIONS
  #endregion
}
