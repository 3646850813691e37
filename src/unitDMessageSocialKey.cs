/*
 * Confirmation dialog for using an item to open a social raid. Setting shows the item's title,
 * description, icon and owned count. OnOKClick checks that the item maps to raid data, locks the
 * screen with the battle loading overlay and asks the server to create a friend-policy raid. On
 * success the layout switches to the social raid encounter; on failure only the lock is lifted.
 * The NPC portrait loads separately from Initialize, and the Android back key is bound to
 * OnCloseClick until Shutdown.
 */
using UnityEngine;
using System.Collections;
using System;

using Dorvaria.Japan;


public class unitDMessageSocialKey : sslDialogUnit
{
	/// <summary>
	/// Asset name of the NPC portrait; when empty, no portrait is loaded.
	/// </summary>
	[SerializeField]	private string	NpcName	=	string.Empty;
    [SerializeField]    private UITexture texNPC = null;

    [SerializeField]    private UILabel lblTitle = null;

    [SerializeField]    private UILabel lblItemCount = null;
    [SerializeField]    private UILabel lblItemDescription = null;
    [SerializeField]    private UILabel lblItemMessage = null;
    [SerializeField]    private UITexture texItem = null;

    private GameObject _caller = null;
    private string _function = string.Empty;

    /// <summary>
    /// Item chosen in Setting; ProcItemUseComfirm uses it to look up raid data.
    /// </summary>
    private int _ItemID = 0;
    
    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Started without waiting, so Initialize can finish before the portrait has loaded.
        StartCoroutine(InitializeAsync());

        // Android 백키 이벤트 추가
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(OnCloseClick);

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        // Android 백키 이벤트 삭제
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();

        yield return StartCoroutine(base.Shutdown());
    }

    private IEnumerator InitializeAsync()
    {
        Material matNpc = null;
		
		if ( texNPC != null && !string.IsNullOrEmpty(NpcName) )
		{
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DNpc, NpcName) );
            matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);
		}    

        if (matNpc != null)
        {
            var TScale = texNPC.gameObject.AddComponent<TweenScale>();
            TScale.enabled = true;
            TScale.duration = 0.1f;
            TScale.from = Vector3.zero;
            TScale.to = Vector3.one;
            TScale.ResetToBeginning();

            texNPC.material = matNpc;
            texNPC.mainTexture = matNpc.mainTexture;
        }

        yield return null;
    }

    public IEnumerator Setting(GameObject caller, string function, string title, int ItemID)
    {
        _caller = caller;
        _function = function;
        _ItemID = ItemID;

        lblTitle.text = title;

        // When the item has no table row, all three labels are cleared and no icon is loaded.
        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[ItemID];
        if (itemInfo != null)
        {
            lblItemDescription.text = itemInfo.Description;
            lblItemMessage.text = Localization.Get("unitDMessageSocialKey0");


            // The owned count comes from the player's item data; an item the player does not hold
            // shows 0.
            if (RO_Item.GetItemFromID(ItemID) != null)
            {
                lblItemCount.text = RO_Item.GetItemFromID(ItemID).GetItemData().ItemCount.ToString();
            }
            else
            {
                lblItemCount.text = "0";
            }

            yield return StartCoroutine(LoadBundle(SSL.ePathT.Item,itemInfo.Normal));
            Material matItem = GetBundleAsset<Material>(SSL.ePathT.Item, itemInfo.Normal);

            if (matItem != null)
            {
                texItem.material = matItem;
                texItem.mainTexture = matItem.mainTexture;
            }
        }
        else
        {
            lblItemCount.text = string.Empty;
            lblItemDescription.text = string.Empty;
            lblItemMessage.text = string.Empty;
        }
    }

    public void OnOKClick()
    {
        sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_PUSH, null, null);

        StartCoroutine(ProcItemUseComfirm());
    }

    private IEnumerator ProcItemUseComfirm()
    {
        DB_RaidInfo.Row raidInfo = DB_RaidInfo.I.GetRaidInfo(_ItemID);
        // With no raid data for this item, a notice is shown, input is re-enabled and no request
        // is sent.
        if (raidInfo == null || raidInfo.Attribute == null)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDMessageSocialKey1"), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        RO_Deck                                 deckInfo    = RO_Deck.GetLeader(0);
        System.Collections.Generic.Dictionary<SSL.DeckSlotNum, InventoryData> Decks       = deckInfo.GetInventorys(0);
        InventoryData                           portraitInfo= Decks[deckInfo.Attribute.GetLeaderSlotNum()];
        DB_CardMultiple.Row                     seasonCards = DB_CardMultiple.GetSeasonCards("season");
        // The mix card list built from the season card set is what CreateRaid sends to the server.
        System.Collections.Generic.List<int>    mixCards    = RO_Deck.GetMixCardList(seasonCards.Attribute.Cards);

        // The battle loading lock starts before the request; only the failure branches in
        // CreateRaid release it, while success changes the layout instead.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Battle));
        CreateRaid(mixCards.ToArray());
    }

    private void CreateRaid(int[] mixCardArr)
    {
        // Two chained requests: the raid server is fetched first, then the raid is created inside
        // its success callback with the mix cards and the friend policy.
        RM.GetRaidServer().RequestSuccess(
        rm1 =>
        {
            RM.CreateRaid("social", mixCardArr, RM_CreateRaid.POLISY.FRIEND).Request(
                raid =>
                {
                    switch (raid.Method.ResultCode)
                    {
                        case 0:
                            {
                                // On result 0 the current raid is read from DB_Raid.InRaid at
                                // InRaidIdx, stored as static battle data and flagged as a first
                                // contact before the layout change.
                                DB_Raid.Row raidData = (DB_Raid.Row)DB_Raid.InRaid[DB_Raid.InRaidIdx];

                                SSL.Battle.RaidStaticData.SetRaidDate(raidData);
                                sslProcess.I.dataSingle.RaidFirstContect = true;
                                sslProcess.I.Layer.Change(SSL.eLayOutInst.SocialRaidEncounter, false);
                            }
                            break;

                        case 0x000027E7:
                            {
                                Debug.LogError("이미 레이드가 있음, 에러코드 : " + raid.Method.ResultCode);
                                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                            }
                            break;

                        // Any nonzero result, including the code handled separately above, only
                        // logs and removes the loading lock, leaving this dialog open.
                        default:
                            {
                                Debug.LogError("레이드 생성 중 에러 발생, 에러코드 : " + raid.Method.ResultCode);
                                sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Battle);
                            }
                            break;
                    }
                }
            );
        }
        );
    }

    public void OnCloseClick()
    {
        sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_POPUP_CLOSE, null, null);
        Hide();
    }
}
