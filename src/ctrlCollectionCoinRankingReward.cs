/*
 * Fills one ranking reward row. Init looks up the reward entries for a REWARD_INFO through
 * DB_RankInfo.GetRewardData and shows its Name as the title. For each entry it turns on the next
 * go_Reward slot and starts SetRewardData for that slot index. SetRewardData loads the thumbnail
 * bundle and writes the count label for its own slot, and each slot's coroutine runs on its own.
 * SetBackgroundColor tints both background sprites.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Dorvaria.Japan;
using Table;
using Mosframe;
using LitJson;
using SSL;
using static Table.Enumerations;
using Debug = UnityEngine.Debug;

public class ctrlCollectionCoinRankingReward : sslControlUnit
{
  #region VARIABLES

  const int MAX_REWARD = 5;

  [SerializeField] UISprite   spr_LeftBackground;
  [SerializeField] UILabel    lbl_Title;
  [SerializeField] UISprite   spr_RightBackground;
  [SerializeField] GameObject[] go_Reward;
  [SerializeField] UITexture[] tex_Thumbnail;
  [SerializeField] UILabel[]   lbl_Coount;

  DB_RankInfo.Row.Attributes.REWARD_INFO RewardInfo;

  #endregion

  #region INIT TERMINATOR
  public ctrlCollectionCoinRankingReward()
  {
  }

  public IEnumerator Init(DB_RankInfo.Row.Attributes.REWARD_INFO rewardInfo)
  {
    // Entries go into slots in the dictionary's enumeration order. The slot index cnt starts at 0
    // and rises by one per entry, so go_Reward, tex_Thumbnail and lbl_Coount must each hold at
    // least as many elements as there are entries.
    Dictionary<long, RankingRewardData> listdata = DB_RankInfo.GetRewardData(rewardInfo);
    RewardInfo = rewardInfo;

    lbl_Title.text = RewardInfo.Name;

    int cnt = 0;
    foreach (KeyValuePair<long, RankingRewardData> item in listdata)
    {
      RankingRewardData rew = item.Value;

      go_Reward[cnt].SetActive(true);

      // Each slot's coroutine is started but not awaited, so thumbnails fill in as their bundles
      // load, while Init itself finishes after one frame.
      StartCoroutine(SetRewardData(rew, cnt));

      cnt += 1;
    }

    yield return null;
  }

  #endregion

  #region COROUTINE FUNCTIONS

  IEnumerator SetRewardData(RankingRewardData rewardData, int index)
  {
    switch (rewardData.eRewardType)
    {
    case RewardType.Item:
      // 아이템 정보를 얻어와서 썸네일을 매핑합니다.
      CT_ItemInfos.Row ItemInfo = CT_ItemInfos.I[rewardData.Id];
      if (null != ItemInfo)
      {
        yield return StartCoroutine(LoadBundle(ePathT.Item, ItemInfo.Normal, true));

        var mat = GetBundleAsset<Material>(ePathT.Item, ItemInfo.Normal, true);
        if (null != mat)
        {
          tex_Thumbnail[index].material = mat;
          tex_Thumbnail[index].mainTexture = mat.mainTexture;
        }

        // 기간제인 경우는 기간입니다.
        if (ItemInfo.DurationType == DurationType.Duration ||
            ItemInfo.DurationType == DurationType.EquipDuration)
        {
          // 기간제 정보가 들어있을때.
          TimeSpan ts = new TimeSpan(0, 0, rewardData.Count);

          // For duration items Count is a number of seconds, and only the largest whole unit is
          // shown: 90000 seconds is 1.04 days, so Days 1 goes into the day text; 5400 seconds is
          // 1.5 hours, so Hours 1 is shown.
          if (ts.TotalDays >= 1)
          {
            lbl_Coount[index].text = string.Format(Localization.Get("ctrlMessengerList_Item13"), ts.Days);
          }
          else if (ts.TotalHours >= 1)
          {
            lbl_Coount[index].text = string.Format(Localization.Get("ctrlMessengerList_Item14"), ts.Hours);
          }
          else if (ts.TotalMinutes >= 1)
          {
            lbl_Coount[index].text = string.Format(Localization.Get("ctrlMessengerList_Item15"), ts.Minutes);
          }
          else
          {
            lbl_Coount[index].text = string.Format(Localization.Get("ctrlMessengerList_Item16"), ts.Seconds);
          }
        }
        else
        {
          // Non-duration items show the quantity with group separators, e.g. 12000 as x12,000.
          lbl_Coount[index].text = string.Format("x{0:N0}", rewardData.Count);
        }
      }
      break;
    case RewardType.Card:
      CT_CardInfos.Row CardInfo = CT_CardInfos.I[rewardData.Id];

      if (null != CardInfo)
      {
        yield return StartCoroutine(LoadBundle(ePathT.CardPng, CardInfo.IconThumbnail, true));
        var mat = GetBundleAsset<Material>(ePathT.CardPng, CardInfo.IconThumbnail, true);
        if (null != mat)
        {
          tex_Thumbnail[index].material = mat;
          tex_Thumbnail[index].mainTexture = mat.mainTexture;
        }
      }

      // The card count label is written even when the card row is missing, unlike the item branch,
      // which leaves the label untouched in that case.
      lbl_Coount[index].text = string.Format("x{0:N0}", rewardData.Count);
      break;
    case RewardType.Title:
      lbl_Coount[index].text = string.Format("{0}", rewardData.Count);
      break;
    }

    yield return null;
  }

  #endregion

  public void SetBackgroundColor(int Black)
  {
    // Only the value 1 selects the darker translucent tint; any other value gets the lighter grey.
    if (Black == 1)
    {
      spr_LeftBackground.color  = new Color32(30, 30, 30, 80);
      spr_RightBackground.color = new Color32(30, 30, 30, 80);
    }
    else
    {
      spr_LeftBackground.color  = new Color32(150, 150, 150, 60);
      spr_RightBackground.color = new Color32(150, 150, 150, 60);
    }
  }
}
