/*
 * Lets the player choose how many units of an owned item to sell and shows the total price.
 * Setting stores the caller, the names of its confirm and cancel methods, and the item data. It
 * then starts the count at the full owned quantity and fills the labels and icon. Left and right
 * clicks keep the count between 1 and the owned quantity and refresh the count and price. OK sends
 * a sell request, and only a successful reply notifies the caller and hides the popup. Close sends
 * the cancel method name instead.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using static Table.Enumerations;

public class unitDItemSellPopup : sslDialogUnit
{
    [SerializeField] UITexture texNPC = null;
    [SerializeField] UILabel lblTitle = null;
    [SerializeField] UILabel lblItemName = null;
    [SerializeField] UILabel lblItemDescription = null;
    [SerializeField] UILabel lblItemCount = null;
    [SerializeField] UILabel lblItemPrice = null;
    [SerializeField] UISprite sprItem = null;
    [SerializeField] UIButton btnLeft = null;
    [SerializeField] UIButton btnRight = null;
    [SerializeField] string NpcName = string.Empty;

    GameObject _caller;
    string _functionSellConfirm = string.Empty;
    string _functionCancel = string.Empty;
    ItemData _ItemData;

    /// <summary>
    /// The quantity to sell. Setting overwrites it with the owned count, or with 0 when no item
    /// data is given.
    /// </summary>
    int _ItemCount = 1;
    /// <summary>
    /// The sell price of one unit from the item table. Every price label is this value multiplied
    /// by _ItemCount.
    /// </summary>
    int _ItemSellAmount;
    bool isLock;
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

    protected override void Awake()
	{
		base.Awake();
        // A missing reference is only logged, and the popup still goes on to use these fields.
        if ((null == texNPC || null == lblTitle || null == lblItemName ||null == lblItemDescription || null == lblItemCount || null == lblItemPrice ||  null == sprItem ||  null == btnLeft || null== btnRight) ) {
            Debug.LogError("some of dialogs in [ unitDItemSellPopup ] are Not Valid");
            return;
        }
        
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
    
    public IEnumerator Setting(GameObject caller , string confirmFunction ,string cancelFunction, string title,  ItemData ItemData)
	{
        _caller = caller;
        _functionSellConfirm = confirmFunction;
        _functionCancel = cancelFunction;
        _ItemData = ItemData;
        if (null != ItemData)
        {
            _ItemCount = ItemData.ItemCount;
        }
        else
        {
            _ItemCount = 0;
        }
        lblTitle.text = title;

        // With no item data the lookup is skipped, so the else branch clears the labels and hides
        // the icon.
        CT_ItemInfos.Row itemInfo = (null != ItemData) ? CT_ItemInfos.I[ItemData.ItemID] : null;

        if (null != itemInfo)
        {
            _ItemSellAmount = (int)itemInfo.SellAmount;
            lblItemName.text = itemInfo.Name;
            lblItemDescription.text = itemInfo.Description;
			lblItemCount.text = string.Format("{0}",_ItemCount);
			// For example, a unit price of 150 and a count of 12 give 1800, which the "##,###"
			// format shows as "1,800".
			lblItemPrice.text = (_ItemSellAmount * _ItemCount).ToString("##,###");
            NGUITools.SetActive(sprItem.gameObject, true);
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, itemInfo.Atlas));
            sprItem.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, itemInfo.Atlas);
			sprItem.spriteName = itemInfo.Thumbnail;
        }
        else
        {
            _ItemSellAmount = 0;
            lblItemName.text = string.Empty;
            lblItemDescription.text = string.Empty;
			lblItemCount.text = string.Format("{0}",_ItemCount);
			lblItemPrice.text = "0";
            NGUITools.SetActive(sprItem.gameObject, false);
        }
		SetCountButtons();
        DialogEnable();


        yield return null;
    }



	/// <summary>
	/// The left button is shown only while the count is above 1, and the right button only while it
	/// is below the owned quantity. With no item data, both are hidden.
	/// </summary>
	private void SetCountButtons()
	{
        if (null != _ItemData)
        {
            btnLeft.gameObject.SetActive(1 < _ItemCount);
            btnRight.gameObject.SetActive(_ItemData.ItemCount > _ItemCount);
        }
        else
        {
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(false);
        }
	}
    
    //==============================================================================
    // Buttons
    //==============================================================================
    
    public void OnLeftClick() {
        if (isLock) return;

        isLock = true;
		sslProcess.I.Sound.Play_Sound(100);

        // The count is decremented first and then clamped, so a click at 1 goes to 0 and returns
        // to 1.
        _ItemCount--;

        if (1 >= _ItemCount)
        {
            _ItemCount = 1;
        }

        SetCountButtons();
		lblItemCount.text = string.Format("{0}",_ItemCount);
		lblItemPrice.text = (_ItemSellAmount * _ItemCount).ToString("##,###");
        isLock = false;
    }

    public void OnRightClick() {
        if (isLock) return;

        isLock = true;
		sslProcess.I.Sound.Play_Sound(100);

        // The count is incremented first and then clamped to the owned quantity. For example, with
        // 5 owned, a count of 5 goes to 6 and returns to 5.
        _ItemCount++;

        if (_ItemData.ItemCount <= _ItemCount)
        {
            _ItemCount = _ItemData.ItemCount;
        }

        SetCountButtons();
		lblItemCount.text = string.Format("{0}",_ItemCount);
		lblItemPrice.text = (_ItemSellAmount * _ItemCount).ToString("##,###");
        isLock = false;
    }
    public void OnLockCheck()
    {
        isLock = false;
    }

    public void OnOKClick()
    {
        sslProcess.I.Sound.Play_Sound(302);

        NetSend_ItemSell();
    }
    
    public void NetSend_ItemSell()
    {
        if (null == _ItemData)
            return;

        // The popup stays open until the server reports success. Only then is the caller's confirm
        // method sent, with no argument, and the dialog hidden.
        RM.SellItem(_ItemData.ItemIdx, _ItemCount).RequestSuccess((rm) => {
            if (null != _caller)
            {
                _caller.SendMessage(_functionSellConfirm);
            }
            DialogDisable();
			manager.Hide(id);
            return;
        });
        
    }

    public void OnCloseClick()
    {
        sslProcess.I.Sound.Play_Sound(101);
        if (null != _caller)
        {
            // The caller learns of a cancel through the method name given to Setting.
            _caller.SendMessage(_functionCancel);
        }

        DialogDisable();
		manager.Hide(id);
    }
}
