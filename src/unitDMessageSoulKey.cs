using UnityEngine;
using System.Collections;
using System;

using Dorvaria.Japan;


/// <summary>
/// Dialog that buys a soul-stone key from the first soul-stone shop entry, showing the pay item's
/// icon and price.
/// </summary>
public class unitDMessageSoulKey : sslDialogUnit
{
	[SerializeField]    private string	NpcName	=	string.Empty;
    [SerializeField]    private UITexture texNPC = null;

    [SerializeField]    private UILabel lblItemCount = null;
    [SerializeField]    private UITexture texItem = null;

    private DB_Shop.Row _shopData = null;
    private Action _actionOK = null;
    private Action _actionCancel = null;

    public override void GotoTop()
    {
        base.GotoTop();
    }

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        
        Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(OnCloseClick);

        yield return null;
    }

    public override IEnumerator Shutdown()
    {
        Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();     
        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// The callbacks are stored before any loading, so OK and Cancel use them even if the bundles
    /// are still loading.
    /// </summary>
    public IEnumerator SetData(Action actionOK, Action actionCancel)
    {
        _actionOK = actionOK;
        _actionCancel = actionCancel;
        
		if ( texNPC != null && !string.IsNullOrEmpty(NpcName) )
		{
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DNpc, NpcName) );
            Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);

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
        }

        // Only index 0 of the soul-stone shop is used, and the first pay entry gives both the icon
        // and the price.
        _shopData = DB_SoulstoneShop.I.GetValueByIndex(0) as DB_Shop.Row;
        if (_shopData.Attribute.Product[0] != null)
        {
            long index = DB_Data.GetDataID(_shopData.Attribute.Pays[0].ItemType, _shopData.Attribute.Pays[0].ItemName);
            CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[index];

            yield return StartCoroutine(LoadBundle(SSL.ePathT.Item,itemInfo.Normal));
            Material matItem = GetBundleAsset<Material>(SSL.ePathT.Item, itemInfo.Normal);

            if (matItem != null)
            {
                texItem.material = matItem;
                texItem.mainTexture = matItem.mainTexture;
            }
        }

        if (_shopData.Attribute.Pays[0] != null)
        {
            // The price is shown with thousands separators, e.g. 12500 shows as "12,500".
            lblItemCount.text = string.Format("{0:#,##0}", _shopData.Attribute.Pays[0].Price);
        }
    }

    public void OnOKClick()
    {
        RM.BuyPointItem(RM_BuyShop.I.GetShops(_shopData), _shopData.Idx).Request
        (
        buy =>
        {
            // Only result 0 and 0x27E8 show a notice that runs actionOK; any other code just
            // reopens input and hides the dialog without calling either callback.
            switch (buy.Method.ResultCode)
            {
                case 0:
                    {
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0997"), Localization.Get("common0"), _actionOK, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
                    }
                    break;
                case 0x000027E8:
                    {
                        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0787"), Localization.Get("common0"), _actionOK, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
                    }
                    break;
            }
            sslProcess.I.GetInput.SetClickAllowAll();
            Hide();
        },
        true
        );
    }

    public void OnCloseClick()
    {
        sslProcess.I.Sound.Play_Sound((int)SSL.eSpecialEvent.BTN_POPUP_CLOSE, null, null);
        sslProcess.I.GetInput.SetClickAllowAll();

        // Cancel runs before Hide, so the caller is told about the cancel while the dialog is
        // still shown.
        if (_actionCancel != null)
        {
            _actionCancel.Invoke();
        }
        Hide();
    }


}
