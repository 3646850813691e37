/*
 * Shows a confirmation popup for one shop purchase or exchange. ShopSetting or ExchangeSetting
 * reads the chosen pay and product entries of a shop row, fills the name and price labels, stores
 * a callback and enables the dialog. Initialize starts loading the NPC portrait in the background
 * and routes the Android back button to MsgClickClose; Shutdown removes that binding. Confirm
 * closes the popup and invokes the stored callback while _exchangeID is zero. Cancel and close
 * only restore input and hide. A setting coroutine has to run before confirm for the callback to
 * exist; without it, confirm just closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using static Table.Enumerations;

public class unitDItemBuyPopup : sslDialogUnit
{
    #region Dialog Members
    /// <summary>
    /// Field initializers run when the instance is constructed, so these localized labels are
    /// looked up once, in the language active at that moment.
    /// </summary>
    protected string[] strSellType = new string[]
    {   Localization.Get("unitDItemBuyPopup0"),
        Localization.Get("unitDItemBuyPopup1"),
        Localization.Get("unitDItemBuyPopup2"),
        Localization.Get("unitDItemBuyPopup3"),
        Localization.Get("unitDItemBuyPopup6")
    };
    /// <summary>
    /// Holds the same keys as strSellType plus the entries ending in 4 and 5, so it has seven
    /// labels against five. Shutdown sets it to null.
    /// </summary>
    protected string[] strBuyType = new string[]
    {   Localization.Get("unitDItemBuyPopup0"),
        Localization.Get("unitDItemBuyPopup1"),
        Localization.Get("unitDItemBuyPopup2"),
        Localization.Get("unitDItemBuyPopup3"),
        Localization.Get("unitDItemBuyPopup4"),
        Localization.Get("unitDItemBuyPopup5"),
        Localization.Get("unitDItemBuyPopup6")
    };
    [SerializeField] UITexture texNPC = null;
    [SerializeField] UILabel lblItemName = null;
    [SerializeField] UILabel lblItemDescription = null;
    [SerializeField] string NpcName = string.Empty;

    /// <summary>
    /// Set by ShopSetting or ExchangeSetting and invoked by MsgClickConfirm after the popup has
    /// been hidden.
    /// </summary>
    Action _callback;
    int _exchangeID;
    int _payIndex;
    DB_Shop.Row.Attributes.PAYS_INFO _payInfo;
    int _productIndex;
    DB_Shop.Row.Attributes.PRODUCT_INFO _productInfo;
    long _productID;
    string _IAP = string.Empty;
    #endregion

    #region Default Methods
    public unitDItemBuyPopup()
    {

    }
    public override void GotoTop()
    {
        base.GotoTop();
    }
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());
        // InitializeAsync is started without being awaited, so Initialize completes while the NPC
        // portrait may still be loading.
        StartCoroutine(InitializeAsync());
        // Registered here and removed in Shutdown, so the back button acts as close only while
        // this dialog is alive.
        AndroidManager.I.SetBackButtonAction(MsgClickClose);
        yield return null;
    }
    public override IEnumerator Shutdown()
    {
        strBuyType = null;
        AndroidManager.I.RemoveBackButtonAction();
        yield return StartCoroutine(base.Shutdown());
    }
    protected override void Awake()
    {
        base.Awake();

        // A missing reference is only logged. Awake carries on, and the setting methods will still
        // write to these labels.
        if (null == texNPC || null == lblItemName || null == lblItemDescription) {
            Debug.LogError("some of dialogs in [ unitDItemBuyPopup ] are Not Valid");
            return;
        }
    }
    #endregion

    #region Event Methods
    /// <summary>
    /// Disables the dialog first and then asks the owning manager to hide it by its id.
    /// </summary>
    void ClosePopup() {
        DialogDisable();
        this.manager.Hide(id);
    }
    #endregion


    IEnumerator InitializeAsync()
    {
        if (null != texNPC && !string.IsNullOrEmpty(NpcName))
        {
            // The material comes from an asset bundle and must finish loading before
            // GetBundleAsset can return it.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, NpcName));
            Material matNpc = GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, NpcName);
            if (null != matNpc)
            {
                // A new TweenScale is added on every run, and ResetToBeginning makes the portrait
                // grow from zero to full size over 0.1 seconds.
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
    public IEnumerator ShopSetting(Action returnFunction ,DB_Shop.Row r) { 
        _callback = returnFunction;
        // DB_Shop picks which pay and product entry of the row apply. Only the entries at those
        // indices are cached for the labels.
        _payIndex = DB_Shop.GetPayIndex(r);
        _payInfo = r.Attribute.Pays[_payIndex];
        _productIndex = DB_Shop.GetProductIndex(r);
        _productInfo = r.Attribute.Product[_productIndex];
        _productID = DB_Data.GetDataID(_productInfo.ItemType,_productInfo.ItemName);

        if (null != r)
        {
            lblItemName.text = _productInfo.Name;
            long itemid = 0;
            // The pay item name is either a numeric ID or a name. For example, "1005" parses
            // straight to 1005, while a non-numeric name is resolved through DB_Data by type and
            // name.
            if(!long.TryParse(_payInfo.ItemName, out itemid))
            {
                //get it by item name
                itemid = DB_Data.GetDataID(_payInfo.ItemType,_payInfo.ItemName);
            }
            // An id of zero means there is no item table entry. The description is then the
            // pay-type text followed by the price in the unitDItemBuyPopup9 format. Otherwise, the
            // unitDItemBuyPopup8 format shows the price cast to long together with the paying
            // item's name.
            if (itemid == 0) {
                lblItemDescription.text = DB_Shop.GetPayType(_payInfo.ItemName);
                lblItemDescription.text += string.Format(Localization.Get("unitDItemBuyPopup9"),  _payInfo.Price);
            }
            else
            {
                CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[itemid];
                lblItemDescription.text = string.Format(Localization.Get("unitDItemBuyPopup8"), (long)_payInfo.Price,iteminfo.Name);
            }
        }
        else
        {
            lblItemName.text = string.Empty;
            lblItemDescription.text = string.Empty;
            
        }

        // Enabled only after the labels are filled, so the popup never appears with stale text.
        DialogEnable();

        yield return null;
    }
    /// <summary>
    /// Fills the labels and cached entries the same way ShopSetting does, and uses Int64.TryParse,
    /// which is the same call as long.TryParse.
    /// </summary>
    public IEnumerator ExchangeSetting(Action returnFunction, DB_Shop.Row r)
    {
        _callback = returnFunction;
        _payIndex = DB_Shop.GetPayIndex(r);
        _payInfo = r.Attribute.Pays[_payIndex];
        _productIndex = DB_Shop.GetProductIndex(r);
        _productInfo = r.Attribute.Product[_productIndex];
        _productID = DB_Data.GetDataID(_productInfo.ItemType, _productInfo.ItemName);

        switch (sslProcess.I.marketType)
        {
            case SSL.eMarketType.GooglePlay:
                break;
            case SSL.eMarketType.TStore:
                break;
            case SSL.eMarketType.OllehMarket:
                break;
            case SSL.eMarketType.OZStore:
                break;
        }
        if (r != null) { 
            lblItemName.text = _productInfo.Name;

            long itemid = 0;
            if(!Int64.TryParse(_payInfo.ItemName, out itemid))
            {
                //get it by item name
                itemid = DB_Data.GetDataID(_payInfo.ItemType,_payInfo.ItemName);
            }
            if (itemid == 0)
            {
                lblItemDescription.text = DB_Shop.GetPayType(_payInfo.ItemName);
                lblItemDescription.text += string.Format(Localization.Get("unitDItemBuyPopup9"), _payInfo.Price);
            }
            else
            {
                CT_ItemInfos.Row iteminfo = CT_ItemInfos.I[itemid];
                lblItemDescription.text = string.Format(Localization.Get("unitDItemBuyPopup8"), (long)_payInfo.Price, iteminfo.Name);
            }
        }
        else {
            lblItemName.text = string.Empty;
            lblItemDescription.text = string.Empty;
            
        }
        
        DialogEnable();
        yield return null;
    }
    //==============================================================================
    // Buttons
    //==============================================================================
    public void MsgClickConfirm()
    {
        sslProcess.I.Sound.Play_Sound(100);
        // A nonzero _exchangeID keeps the popup open: it shows a notice only when _IAP is
        // non-empty, and it never runs the callback.
        if (_exchangeID != 0) { 
            if (_IAP != String.Empty) { 
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDItemBuyPopup7"), Localization.Get("common0"), null,null,SSL.eNpcPopupT.NpcPopup_Tina));
            }
        }
        else { 
            // The popup is hidden before the callback runs, so the callback may open another
            // dialog without this one still covering it.
            ClosePopup();
            if(null != _callback)
                _callback();
        }
    }

    public void MsgClickCancel() {
        sslProcess.I.Sound.Play_Sound(101);
        // Re-enables all input before hiding, so clicks work again after the popup closes.
        sslProcess.I.GetInput.SetClickAllowAll();
        ClosePopup();
    }
    public void MsgClickClose() {
        sslProcess.I.Sound.Play_Sound(101);
        sslProcess.I.GetInput.SetClickAllowAll();
        ClosePopup();
    }
}
