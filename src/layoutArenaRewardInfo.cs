using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

/// <summary>
/// Arena rankings for season's rewards (a ranking reward info) layout.
/// </summary>
public class layoutArenaRewardInfo : sslLayoutUnit
{
    /// <summary> Maximum number of ranking that should be displayed on screen </summary>
    public const int MAX_RANKING = 6;

    /// <summary> Maximum number of reward items that are associated with each ranking element's column. </summary>
    public const int MAX_REWARD = 5;

#region UNITY_VALUE
    /// <summary> Load a background texture name from the resources via Unity3D property. </summary>
    public	string						texBackgroundName;
    /// <summary> This layout uses texBackground </summary>
    public	UITexture					texBackground;
#endregion // UNITY_VALUE

    /// <summary> A number control to display season number on the header of the screen. </summary>
    public ctrlNumber SeasonNum;

    /// <summary> Date information for the season that the player is on. </summary>
    public UILabel SeasonDate;

    /// <summary> Player's title name for the gold ranking. </summary>
    public UILabel TitleName;

    /// <summary> Player's title description for the gold ranking. </summary>
    public UILabel TitleInfo;

    /// <summary>
    /// Determine how rankings should be displayed on screen by using <c>RankingReward</c> which
    /// contains details of ranking information.
    /// </summary>
    private RankingReward[] RankingRewards = null;

    /// <summary>
    /// A ranking element with its label and the reward items of its column.
    /// </summary>
    public struct RankingReward
    {
        public GameObject go;
        public UILabel Ranking;
        public Reward[] Rewards;
    }

    /// <summary>
    /// A reward item with its thumbnail, count and name.
    /// </summary>
    public struct Reward
    {
        public GameObject go;
        public UITexture Thumbnail;
        public UILabel Count;
        public UILabel Name;
    }

    /// <summary>
    /// Find the related members when the layout is awaken and initialize them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        
        texBackground = transform.FindChild("UIRoot/Root/Background").GetComponent<UITexture>();
        SeasonNum = transform.FindChild("UIRoot/Root/AnchorCenter/SeasonNum").GetComponent<ctrlNumber>();
        SeasonNum.Init(sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_NUMBER), null);
        // Shows 0 until InitializeSync sets the real season number.
        SeasonNum.InputNumber = 0;

        SeasonDate = transform.FindChild("UIRoot/Root/AnchorCenter/lbl_SeasonDate").GetComponent<UILabel>();

        // Index 0 is Gold, 1 is Silver and 2 to 5 are the Etc groups, matching the order of
        // Rewards in the rank info.
        RankingRewards = new RankingReward[MAX_RANKING];

        RankingRewards[0].go = transform.FindChild("UIRoot/Root/AnchorCenter/Gold").gameObject;
        TitleName = RankingRewards[0].go.transform.FindChild("lbl_Title").GetComponent<UILabel>();
        TitleInfo = RankingRewards[0].go.transform.FindChild("lbl_TitleInfo").GetComponent<UILabel>();
        
        // The title labels stay hidden until a Title reward turns them on in SetRewardItem.
        TitleName.gameObject.SetActive(false);
        TitleInfo.gameObject.SetActive(false);

        RankingRewards[1].go = transform.FindChild("UIRoot/Root/AnchorCenter/Silver").gameObject;
        RankingRewards[2].go = transform.FindChild("UIRoot/Root/AnchorCenter/Etc/Group_0").gameObject;
        RankingRewards[3].go = transform.FindChild("UIRoot/Root/AnchorCenter/Etc/Group_1").gameObject;
        RankingRewards[4].go = transform.FindChild("UIRoot/Root/AnchorCenter/Etc/Group_2").gameObject;
        RankingRewards[5].go = transform.FindChild("UIRoot/Root/AnchorCenter/Etc/Group_3").gameObject;

        string name = string.Empty;

        for (int idx = 0; idx < MAX_RANKING; idx++)
        {
            RankingRewards[idx].Ranking = RankingRewards[idx].go.transform.FindChild("lbl_Ranking").GetComponent<UILabel>();
            RankingRewards[idx].Rewards = new Reward[MAX_REWARD];
            for (int rIdx = 0; rIdx < MAX_REWARD; rIdx++)
            {
                // Every ranking group must hold children Reward_0 to Reward_{MAX_REWARD-1} under
                // "Rewards", each with tex_Thumbnail, lbl_Count and lbl_Name; a missing child
                // makes FindChild return null and the chained call throws.
                name = string.Format("Rewards/Reward_{0}", rIdx);
                RankingRewards[idx].Rewards[rIdx].go = RankingRewards[idx].go.transform.FindChild(name).gameObject;
                RankingRewards[idx].Rewards[rIdx].Thumbnail = RankingRewards[idx].Rewards[rIdx].go.transform.FindChild("tex_Thumbnail").GetComponent<UITexture>();
                RankingRewards[idx].Rewards[rIdx].Count = RankingRewards[idx].Rewards[rIdx].go.transform.FindChild("lbl_Count").GetComponent<UILabel>();
                RankingRewards[idx].Rewards[rIdx].Name = RankingRewards[idx].Rewards[rIdx].go.transform.FindChild("lbl_Name").GetComponent<UILabel>();

                // Slots and groups start hidden and are only shown once the season data has been
                // bound.
                RankingRewards[idx].Rewards[rIdx].go.SetActive(false);
            }
        
            RankingRewards[idx].go.SetActive(false);
        }
    }

    /// <summary>
    /// Perform the routine operation when a layout is finished downloading.
    /// </summary>
    public override IEnumerator Initialize()
    {
        // The base must finish first because InitializeSync uses LoadBundle and GetBundleAsset
        // from it.
        yield return StartCoroutine(base.Initialize());
        
        // The back button closes this layout the same way the close button does.
        AndroidManager.I.SetBackButtonAction (MsgClickClose);

        // Sync with a database
        yield return StartCoroutine(InitializeSync());
    }

    /// <summary>
    /// Performs routine operation to destroy the layout
    /// </summary>
    /// <returns>The shutdown.</returns>
    public override IEnumerator Shutdown()
    {
        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// Plays the background sound when the layout is enabled.
    /// </summary>
    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(5, null, null);
        base.LayoutEnable();
    }

    /// <summary>
    /// Performs routine operation when the layout is disabled.
    /// </summary>
    public override void LayoutDisable()
    {
        base.LayoutDisable();
    }

    /// <summary>
    /// It allows to perform an initialization synchronously with arena database.
    /// This coroutine has to be yield until it finishes to start.
    /// </summary>
    /// <returns>The synchronize.</returns>
    private IEnumerator InitializeSync()
    {
        // The background is only loaded when a texture name is set in the inspector; otherwise the
        // texture keeps whatever it had in the scene.
        if (texBackground != null && false == string.IsNullOrEmpty(texBackgroundName))
        {
            yield return StartCoroutine(LoadBundle(ePathT.Tex2DBack, texBackgroundName));
            
            Material matBackground = GetBundleAsset<Material>(ePathT.Tex2DBack, texBackgroundName);
            // texBackground is checked again because the object may be destroyed while the bundle
            // loads across frames.
            if (matBackground != null && texBackground != null)
            {
                texBackground.material = matBackground;
                texBackground.mainTexture = matBackground.mainTexture;
            }
        }

        // Initialize season title description
        SeasonNum.InputNumber = (int)DB_Season.O.SeasonID;
        DB_RankInfo.Row rankInfoRow = DB_ArenaRankInfo.O;
        
        SeasonDate.text = rankInfoRow.Attribute.Attr.Date;

        for (int idx = 0; idx < MAX_RANKING; idx++)
        {
            RankingRewards[idx].go.SetActive(true);
            // Rewards is indexed by tier position 0 to MAX_RANKING - 1, so it needs at least
            // MAX_RANKING entries or this throws.
            RankingRewards[idx].Ranking.text = rankInfoRow.Attribute.Rewards[idx].Name;

            var listdata = DB_RankInfo.GetRewardData(rankInfoRow.Attribute.Rewards[idx]);
            var iter = listdata.GetEnumerator();
            int rIdx = 0;
            while(iter.MoveNext())
            {
                // Only the first MAX_REWARD entries from the enumerator are shown, in the order it
                // yields them; any further rewards for the tier are skipped. Slots past the reward
                // count stay hidden from Awake.
                if (rIdx >= MAX_REWARD)
                    break;

                RankingRewardData data = iter.Current.Value;

                // Each slot loads on its own coroutine without being awaited, so thumbnails may
                // appear after InitializeSync has returned, and in any order.
                StartCoroutine(SetRewardItem(data,idx,rIdx));

                rIdx++;
            }
        }
        yield return null;
    }

    /// <summary>
    /// A coroutine that binds and sets right elements into the ranking reward item's information such as thumbnail
    /// name, item name, and item count.
    /// </summary>
    /// <returns>The reward item.</returns>
    /// <param name="rewardData">Reward data.</param>
    /// <param name="rewardIdx">Reward index.</param>
    /// <param name="ItemIdx">Item index.</param>
    private IEnumerator SetRewardItem(RankingRewardData rewardData, int rewardIdx, int ItemIdx)
    {
        // Reward is a struct, so this is a copy; assigning its fields would not change the array,
        // but its go, Thumbnail, Count and Name are references to the same scene objects, so
        // setting them through the copy still updates the screen.
        Reward reward = RankingRewards[rewardIdx].Rewards[ItemIdx];
        switch(rewardData.eRewardType)
        {
            case Table.Enumerations.RewardType.Item:
                reward.go.SetActive(true);
                CT_ItemInfos.Row ItemInfo = CT_ItemInfos.I[rewardData.Id];
                if(ItemInfo != null)
                {
                    // The bundle must finish loading before GetBundleAsset can return the
                    // material; if it is null, the slot keeps its previous thumbnail.
                    yield return StartCoroutine(LoadBundle(ePathT.Item, ItemInfo.Normal));
                    Material mat = GetBundleAsset<Material>(ePathT.Item, ItemInfo.Normal);
                    if(mat != null)
                    {
                        reward.Thumbnail.material = mat;
                        reward.Thumbnail.mainTexture = mat.mainTexture;
                    }
                    reward.Name.text = ItemInfo.Name;
                }

                // Only Duration and EquipDuration items treat Count as a time; other items and
                // unknown ids show it as an amount such as x1,000.
                if(ItemInfo != null && (ItemInfo.DurationType == Table.Enumerations.DurationType.Duration ||
                    ItemInfo.DurationType == Table.Enumerations.DurationType.EquipDuration))
                {
                    // Count holds seconds for timed items. For example, 90000 seconds is 1 day 1
                    // hour and shows only the day count; 5400 shows 1 hour; only the largest whole
                    // unit is shown and the rest is dropped.
                    TimeSpan ts = new TimeSpan(0,0,rewardData.Count);
                    if(ts.TotalDays >= 1)
                        reward.Count.text = string.Format(Localization.Get("ctrlMessengerList_Item13"), ts.Days);
                    else if(ts.TotalHours >= 1)
                        reward.Count.text = string.Format(Localization.Get("ctrlMessengerList_Item14"), ts.Hours);
                    else if(ts.TotalMinutes >= 1)
                        reward.Count.text = string.Format(Localization.Get("ctrlMessengerList_Item15"), ts.Minutes);
                    else
                        reward.Count.text = string.Format(Localization.Get("ctrlMessengerList_Item16"), ts.Seconds);
                }
                else
                {
                 reward.Count.text = string.Format("x{0:N0}", rewardData.Count);
                }
                break;
            case Table.Enumerations.RewardType.Card:
                reward.go.SetActive(true);
                CT_CardInfos.Row CardInfo = CT_CardInfos.I[rewardData.Id];
                if(CardInfo != null)
                {
                    yield return StartCoroutine(LoadBundle(ePathT.CardPng, CardInfo.IconThumbnail));
                    Material mat = GetBundleAsset<Material>(ePathT.CardPng, CardInfo.IconThumbnail);
                    if(mat != null)
                    {
                        reward.Thumbnail.material = mat;
                        reward.Thumbnail.mainTexture = mat.mainTexture;
                    }
                    reward.Name.text = CardInfo.Name;
                }
                reward.Count.text = string.Format("x{0:N0}", rewardData.Count);
                break;
            case Table.Enumerations.RewardType.Title:
                // A title reward has no slot of its own. It hides this slot and fills the shared
                // TitleName and TitleInfo labels, which belong to the Gold group, so a title in
                // any tier writes there and the last one to run wins.
                reward.go.SetActive(false);
                TitleName.gameObject.SetActive(true);
                TitleInfo.gameObject.SetActive(true);
                CT_TitleInfos.Row title = CT_TitleInfos.I[rewardData.Id];
                if(title != null)
                {
                    TitleName.text = title.Name;
                    TitleInfo.text = title.Description;
                }
                // This sets the text of the hidden slot, so the value is not seen.
                reward.Count.text = string.Format("{0}", rewardData.Count);
                break;
        }
    }

    /// <summary>
    /// Close button action
    /// </summary>
    public void MsgClickClose()
    {
        sslProcess.I.Layer.ThrowBack ();
    }
}
