/*
 * Confirms the use of a single item. Setting shows the title, the item's name and description, a
 * localized prompt naming the item, and the item's image loaded from a bundle. OK calls
 * NetSend_ItemUse. For a potion, it first refuses the use when Ki is already at its total.
 * Otherwise it requests the use of one unit, and on success notifies the caller by method name and
 * hides. Close hides without notifying the caller, and the Android back button is routed to close.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using static Table.Enumerations;

public class unitDItemUsePopup : sslDialogUnit
{
    [SerializeField] UITexture texNPC = null;
    [SerializeField] UILabel lblTitle = null;
    [SerializeField] UILabel lblItemName = null;
    [SerializeField] UILabel lblItemDescription = null;
    [SerializeField] UILabel lblItemMessage = null;
    [SerializeField] UITexture texItem = null;
    [SerializeField] string NpcName = string.Empty;

    GameObject _caller;
    /// <summary>
    /// Name of the caller's method, invoked without arguments through SendMessage after a
    /// successful use.
    /// </summary>
    string _function;
    ItemData _ItemData;

    #region 기본 함수
    public override void GotoTop() {
        base.GotoTop();
    }
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        StartCoroutine(InitializeAsync());
        AndroidManager.I.SetBackButtonAction(OnCloseClick);
        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    #endregion

    IEnumerator InitializeAsync()
    {
        if (null != texNPC && !string.IsNullOrEmpty(NpcName))
        {
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcName));
            Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);
            if (null != matNpc)
            {
                TweenScale TScale = texNPC.gameObject.AddComponent<TweenScale>();
                TScale.enabled = true;
                TScale.duration = 0.1f;
                TScale.from = Vector3.zero;
                TScale.to = Vector3.one;
                TScale.ResetToBeginning();
                texNPC.material = matNpc;
                texNPC.mainTexture = matNpc.mainTexture;
            }

        }
        yield return null;
    }

	//==============================================================================
	// Setting
	//==============================================================================
	
    public IEnumerator Setting(GameObject caller , string function , string title, ItemData ItemData)
	{
        _caller = caller;
        _function = function;
        _ItemData = ItemData;

        lblTitle.text = title;

        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[ItemData.ItemID];

        if (null != itemInfo)
        {
            lblItemName.text = itemInfo.Name;
            lblItemDescription.text = itemInfo.Description;
            lblItemMessage.text = string.Format(Localization.Get("unitDItemUsePopup0"),itemInfo.Name);
            // The item image is a material stored in the Item bundle under the item's Normal name.
            // It is applied only if the material loads.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemInfo.Normal));

            Material matItem = GetBundleAsset<Material>(SSL.ePathT.Item, itemInfo.Normal);
            if (null != matItem)
            {
                texItem.material = matItem;
                texItem.mainTexture = matItem.mainTexture;
            }

			// Runs after the item is displayed, so achievement notices are rechecked each time
			// this popup is set up with a known item.
			AchievementManager.I.CheckNotice();
        }
        else
        {
            lblItemName.text = string.Empty;
            lblItemDescription.text = string.Empty;
            lblItemMessage.text = string.Empty;
        }
    }
   

    //==============================================================================
    // Buttons
    //==============================================================================
    public void OnOKClick()
    {
        sslProcess.I.Sound.Play_Sound(103);

        NetSend_ItemUse();
    }

    public void NetSend_ItemUse()
    {
        if (null == _ItemData)
            return;

        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[_ItemData.ItemID];

        if ((null != itemInfo) && (MaterialType.Potion == itemInfo.MaterialType))
        {
            // Ki is truncated to int and compared with the total. When they are equal, the notice
            // is shown, its callback restores all input, and no request is sent.
            if ((int)DB_Character.O.Ki.Value == DB_Character.O.GetTotalKi())
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi0"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, null, SSL.eNpcPopupT.NpcPopup_Tina));
                return;
            }
        }

		// Exactly one unit is used per confirmation, whatever the stack size.
		RM.UseItem(_ItemData.ItemIdx, 1).RequestSuccess((rm) => { 
			if (null != _caller  && !string.IsNullOrEmpty(_function))
			{
				_caller.SendMessage(_function);
			}
			
			// The caller is notified before the popup hides itself.
			this.Hide();

            // After a successful potion use, achievement notices are checked again.
            if ((null != itemInfo) && (MaterialType.Potion == itemInfo.MaterialType))
            {
                AchievementManager.I.CheckNotice();
            }
			return;
		});
    }

    public void OnCloseClick()
    {
        sslProcess.I.Sound.Play_Sound(103);

        // Closing hides the popup without calling the caller's method.
        Hide();
    }
}
