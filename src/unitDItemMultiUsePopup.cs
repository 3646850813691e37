/*
 * Lets the player pick how many units of an owned item to use and then reports that count to a
 * caller. Setting stores a caller object and a method name, loads the item's name, description and
 * icon, and sets the starting count to the smaller of itemDefaultCount and the owned quantity.
 * Left and right buttons move the count between 1 and the owned quantity, never above
 * itemDefaultCount. The isLock flag stops button handlers from overlapping. When the right button
 * hits a limit, a notice opens and the lock stays set until that notice calls OnLockCheck. Confirm
 * sends the count to the caller by name through SendMessage.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;
using static Table.Enumerations;

public class unitDItemMultiUsePopup : sslDialogUnit
{
	#region 다이얼로그 멤버
    [SerializeField] UITexture texNPC = null;
    [SerializeField] UILabel lblItemName = null;
	[SerializeField] UILabel lblItemDescription = null;
    [SerializeField] UILabel lblItemCount = null;
    [SerializeField] UISprite sprItem = null;
    [SerializeField] UIButton btnLeft = null;
    [SerializeField] UIButton btnRight = null;
    [SerializeField] string NpcName = string.Empty;

    /// <summary>
    /// Serves both as the starting count and as the largest count the right button allows. Its
    /// default is 10.
    /// </summary>
    [SerializeField] int itemDefaultCount = 10;

    GameObject _caller;
    string _functionConfirm = string.Empty;
    RO_Item _Item = null;
	
    int _ItemCount = 1;
    /// <summary>
    /// Set at the start of each left or right click. It is cleared at every normal exit, but the
    /// limit-notice paths leave it set for OnLockCheck to clear.
    /// </summary>
    bool isLock;
    #endregion
	#region 기본 함수
    
    public override void GotoTop() {
        base.GotoTop();
    }
	
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        StartCoroutine(InitializeAsync());
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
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
        if ( null == texNPC || null == lblItemName || null== lblItemDescription || null == lblItemCount || null == sprItem ) {
			Debug.LogError("some of dialogs in [ unitDItemMultiUsePopup ] are Not Valid");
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
        // Re-allows clicks for the event-dialog input key only after the portrait step has
        // finished.
        sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENTDIALOG);
        yield return null;
    }





    //==============================================================================
    // Setting
    //==============================================================================
    public IEnumerator Setting(GameObject caller, string confirmFunction ,RO_Item Item)
    {
        _caller = caller;
        _functionConfirm = confirmFunction;
        _Item = Item;

        CT_ItemInfos.Row itemInfo = CT_ItemInfos.I[(long)Item.ID];
        
        if (null != itemInfo)
        {
            lblItemName.text = itemInfo.Name;
            lblItemDescription.text = itemInfo.Description;
            int itemCount = 0;
            // The owned quantity comes from the item found by ItemlID. If that item or its data is
            // missing, the count stays 0.
            if(null != RO_Item.GetItemFromID((int)itemInfo.ItemlID))
            {
                ItemData itemData = RO_Item.GetItemFromID((int)itemInfo.ItemlID).GetItemData();
                if (null != itemData)
                {
                    itemCount = itemData.ItemCount;
                }
            }
            // Examples: with itemDefaultCount 10, owning 25 starts at 10, owning 4 starts at 4,
            // and owning 0 starts at 0.
            if(itemDefaultCount <= itemCount) { 
                _ItemCount = itemDefaultCount;
            }else {
                _ItemCount = itemCount;
            }
            lblItemCount.text = _ItemCount.ToString();
            NGUITools.SetActive(sprItem.gameObject, true);
            // The atlas bundle has to be loaded before the sprite can be given its atlas and
            // thumbnail name.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, itemInfo.Atlas));
            sprItem.atlas = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, itemInfo.Atlas);
			sprItem.spriteName = itemInfo.Thumbnail;
        }
        else
        {
            lblItemName.text = string.Empty;
            lblItemDescription.text = string.Empty;
            lblItemCount.text = "0";
            NGUITools.SetActive(sprItem.gameObject, false);
        }
		SetCountButtons();
        DialogEnable();


        yield return null;
    }
    //==============================================================================
    // Buttons
    //==============================================================================
   
	public void MsgClickLeft()
	{
        if (isLock) return;
        isLock = true;
		sslProcess.I.Sound.Play_Sound(100);
        
        // The count never goes below 1. The lock is released before this early return so later
        // clicks still work.
        if (1 >= _ItemCount)
        {
            isLock = false;
            return;
        }

        _ItemCount--;
        lblItemCount.text = _ItemCount.ToString();
		SetCountButtons();
        isLock = false;
	}

	public void MsgClickRight()
	{
        if (isLock) return;
        isLock = true;
		sslProcess.I.Sound.Play_Sound(100);

        if (null != _Item)
        {
            // With 3 owned and the count already at 3, this shows the notice and returns with
            // isLock still true until the notice invokes OnLockCheck.
            if (_ItemCount + 1 > _Item.GetItemData().ItemCount)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDItemSellPopup1"), Localization.Get("common0"), OnLockCheck, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Mei));
                return;
            }
            // The second limit caps one use at itemDefaultCount even when more units are owned.
            if (_ItemCount + 1 > itemDefaultCount)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDItemMultiUsePopup000"), Localization.Get("common0"), OnLockCheck, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Mei));
                return;
            }
            _ItemCount++;
            lblItemCount.text = _ItemCount.ToString();
            SetCountButtons();
        }
        // Also reached when _Item is null, in which case the count is left unchanged.
        isLock = false;
	}

	/// <summary>
	/// Shows the left button only above 1 and the right button only while _Item.Count is greater
	/// than the current count, which hides buttons that would have nothing to do.
	/// </summary>
	private void SetCountButtons()
	{
        if (null != _Item)
        {
            btnLeft.gameObject.SetActive(1 < _ItemCount);
            btnRight.gameObject.SetActive(_Item.Count > _ItemCount);
        }
        else
        {
            btnLeft.gameObject.SetActive(false);
            btnRight.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Passed as the notice dialog's callback, so closing a limit notice unlocks the buttons.
    /// </summary>
    public void OnLockCheck()
    {
        isLock = false;
    }
    //==============================================================================
    // Buttons
    //==============================================================================
    public void MsgClickConfirm()
    {
        sslProcess.I.Sound.Play_Sound(302);
        if (null != _caller && !string.IsNullOrEmpty(_functionConfirm))
        {
            // SendMessage passes the chosen count as its single argument, so the named method on
            // the caller must accept an int.
            _caller.SendMessage(_functionConfirm,_ItemCount);
            
        }
        DialogDisable();
		manager.Hide(id);
    }
    public void MsgClickClose()
    {
        sslProcess.I.Sound.Play_Sound(101);
        DialogDisable();
		// Closing without confirming restores input for all clicks before hiding.
		sslProcess.I.GetInput.SetClickAllowAll();
        manager.Hide(id);
    }
}
