/*
 * Shows one reward entry either as a currency amount with an icon and number, or as a slot with a
 * card texture or an item or coin sprite and a count, plus a detail popup that starts hidden. The
 * two public Setting overloads route a reward by its type to one of the Set coroutines. Those
 * coroutines switch between valueLayer and slotLayer, load an atlas or card material from a bundle
 * and fill the popup labels. The item, coin and card coroutines remember the last row they drew
 * and stop early when given the same row again. SlotClick opens the card info dialog for active
 * cards at most once every two seconds, and PopupOpen and PopupClose toggle the popup.
 */
using UnityEngine;
using System.Collections;

public class ctrlRewardItem : sslControlUnit {

	[SerializeField] GameObject valueLayer;
	[SerializeField] UISprite valueIcon;
	[SerializeField] UILabel valueNumber;
	
	[SerializeField] GameObject slotLayer;
	[SerializeField] UITexture slotCard;
	[SerializeField] UISprite slotItem;
	[SerializeField] UILabel slotCount;

	[SerializeField] GameObject popupLayer;
	[SerializeField] GameObject popupAxis;
	[SerializeField] UILabel popupTitle;
	[SerializeField] UILabel popupName;
	[SerializeField] UILabel popupValue;
	[SerializeField] UISprite[] popupStar;
	[SerializeField] UISprite popupRange;

	/// <summary>
	/// Set by Awake only when the checked widgets are bound and there are exactly ten star sprites;
	/// both Setting overloads return at once while it is false.
	/// </summary>
	bool isValid = false;
	bool isCard = false;
    bool isItem = false;
	/// <summary>
	/// Only SetCard assigns this, so PopupOpen and the card dialog in SlotClick stay closed until a
	/// card has been set with active true.
	/// </summary>
	bool _active = false;

    /// <summary>
    /// Click throttle: isClick true means a click is accepted; SlotClick clears it and sets
    /// delayClick to two seconds, which Update counts down.
    /// </summary>
    float delayClick = 0;
    bool isClick = true;
    /// <summary>
    /// Card id and level handed to the card info dialog; CardLv stays 1 unless the message overload
    /// supplies m_Value2.
    /// </summary>
    int idCard = 0;
    int CardLv = 1;
    /// <summary>
    /// Last rows drawn by SetItem, SetCard and SetCollectionCoin, compared by reference so that a
    /// repeat call with the same row skips the bundle load and popup refill.
    /// </summary>
    Dorvaria.Japan.CT_ItemInfos.Row prevItemInfo;
    Dorvaria.Japan.CT_CardInfos.Row prevCardInfo;
	Dorvaria.Japan.CT_CollectCoinInfos.Row prevCoinInfo;

	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return StartCoroutine (base.Restore (SetFunction));
	}
	
	public override IEnumerator Release()
	{
		yield return StartCoroutine (base.Release ());
	}

	protected override void Awake()
	{
		base.Awake ();
		// The star array must hold exactly ten sprites.
		if (popupLayer != null && popupAxis != null && 
			valueIcon != null && valueNumber != null &&
			slotCard != null && 
			slotItem != null && slotCount != null && 
			popupTitle != null && popupName != null && popupValue != null && popupRange != null && popupStar.Length == 10) {
			isValid = true;
			popupLayer.gameObject.SetActive(false);
		} else {
			Debug.LogError("ctrlRewardItem in not Valid");
		}
	}

	/// <summary>
	/// Shows a plain amount; Dina uses the cash icon, while Card, Item and LuckyBox leave the value
	/// layer visible but exit before the number is written.
	/// </summary>
	IEnumerator SetValue(Table.Enumerations.RewardType type, int value)
	{
		slotLayer.SetActive (false);
		valueLayer.SetActive (true);

		switch (type) {
		    case Table.Enumerations.RewardType.Dina:
		    case Table.Enumerations.RewardType.Cash: valueIcon.spriteName = "Icon_Cash"; break;
		    case Table.Enumerations.RewardType.Karma: valueIcon.spriteName = "Icon_Karma"; break;
            case Table.Enumerations.RewardType.Fame: valueIcon.spriteName = "Icon_Fame"; break;
            case Table.Enumerations.RewardType.Exp: valueIcon.spriteName = "Icon_Exp"; break;
            case Table.Enumerations.RewardType.Card:
            case Table.Enumerations.RewardType.Item:
            case Table.Enumerations.RewardType.LuckyBox:
                yield break;
		}
		// Groups thousands, e.g. 1234567 becomes "1,234,567"; the final 0 placeholder makes a
		// value of 0 print as "0".
		valueNumber.text = value.ToString("##,###0");
        yield return null;
	}

    /// <summary>
    /// Shows an item thumbnail in the slot; a row missing for itemid is logged and the card texture
    /// is hidden.
    /// </summary>
    IEnumerator SetItem(int itemid, int count, bool active)
    {
        valueLayer.SetActive(false);
        slotLayer.SetActive(true);

        slotCard.gameObject.SetActive (false);
        slotItem.gameObject.SetActive(true);

        Dorvaria.Japan.CT_ItemInfos.Row iteminfo = Dorvaria.Japan.CT_ItemInfos.I[itemid];
        if (iteminfo != null)
        {
            // Same row as last time: the layers were already switched above, but the count, icon
            // and popup keep what the earlier call wrote.
            if (prevItemInfo == iteminfo) yield break;

            if (count != 0)
            {
                slotCount.gameObject.SetActive(true);
                // For timed items count is a duration, not a quantity, and only the largest unit
                // is printed: 1 day 5 hours shows the day string with 1, and any span under an
                // hour uses the minute string, so 45 seconds shows 0.
                if (iteminfo.DurationType == Table.Enumerations.DurationType.Duration || iteminfo.DurationType == Table.Enumerations.DurationType.EquipDuration)
                {
                    System.TimeSpan spanTime = Mosframe.xTime.SecondsToTimeSpan((long)count);

                    // 일
                    if (0 < spanTime.Days)
                        slotCount.text = string.Format(Localization.Get("ctrlMessengerList_Item13"), spanTime.Days);
                    // 시간
                    else if (0 < spanTime.Hours)
                        slotCount.text = string.Format(Localization.Get("ctrlMessengerList_Item14"), spanTime.Hours);
                    // 분
                    else if (0 <= spanTime.Minutes || 0 < spanTime.Seconds)
                        slotCount.text = string.Format(Localization.Get("ctrlMessengerList_Item15"), spanTime.Minutes);
                }
                else
                {
                    // Ordinary items show a quantity such as x3.
                    slotCount.text = string.Format("x{0}", count);
                }
            }
            else
            {
                slotCount.gameObject.SetActive(false);
            }

            isItem = true;
            this.gameObject.name = itemid.ToString();
            // The bundle must finish loading before GetBundleAsset can return the atlas, so this
            // step waits for it.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, iteminfo.Atlas, true));
            UIAtlas itemAtals = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, iteminfo.Atlas, true);
            if (itemAtals != null)
            {
                slotItem.atlas = itemAtals;
                slotItem.spriteName = iteminfo.Thumbnail;
            }
            else
            {
                Debug.LogError("ItemThumbnail is not Exist! > " + iteminfo.Thumbnail);
            }

            // Inactive rewards tint slotCard to 20% brightness, and active ones restore white.
            slotCard.color = (active == false ? new Color(0.2f, 0.2f, 0.2f, 1.0f) : new Color(1f, 1f, 1f, 1f));
            // Items have no title, stars or stats, so the popup is moved down 60 units, shrunk to
            // 250 by 80 and its value label hidden.
            popupTitle.text = string.Empty;
            popupName.text = iteminfo.Name;
            for (int iStar = 0; iStar < popupStar.Length; iStar++) popupStar[iStar].enabled = false;
            popupAxis.gameObject.transform.localPosition += new Vector3(0f, -60f, 0f);
            popupRange.width = 250;
            popupRange.height = 80;
            popupValue.gameObject.SetActive(false);
            prevItemInfo = iteminfo;
        }
        else
        {
            Debug.LogError("ItemInfo is not Exist! > " + itemid);
            slotCard.gameObject.SetActive(false);
        }
        yield return null;
    }

	/// <summary>
	/// Same flow as SetItem for a collection coin row, except that the count is always shown as a
	/// quantity and the sprite is the row's CollectionItemIcon.
	/// </summary>
	IEnumerator SetCollectionCoin(int coinid, int count, bool active)
	{
		valueLayer.SetActive(false);
		slotLayer.SetActive(true);

		slotCard.gameObject.SetActive (false);
		slotItem.gameObject.SetActive(true);

		Dorvaria.Japan.CT_CollectCoinInfos.Row coininfo = Dorvaria.Japan.CT_CollectCoinInfos.I[coinid];
		if (coininfo != null)
		{
			if (prevCoinInfo == coininfo) yield break;

			if (count != 0)
			{
				slotCount.gameObject.SetActive(true);
				slotCount.text = string.Format("x{0}", count);
			}
			else
			{
				slotCount.gameObject.SetActive(false);
			}
			
			isItem = true;
			this.gameObject.name = coinid.ToString();
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Atlas, coininfo.Atlas, true));
			UIAtlas coinAtals = GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, coininfo.Atlas, true);
			if (coinAtals != null)
			{
				slotItem.atlas = coinAtals;
				slotItem.spriteName = coininfo.CollectionItemIcon;
			}
			else
			{
				Debug.LogError("coinThumbnail is not Exist! > " + coininfo.CollectionItemIcon);
			}
			
			slotCard.color = (active == false ? new Color(0.2f, 0.2f, 0.2f, 1.0f) : new Color(1f, 1f, 1f, 1f));
			popupTitle.text = string.Empty;
			popupName.text = coininfo.Name;
			for (int iStar = 0; iStar < popupStar.Length; iStar++) popupStar[iStar].enabled = false;
			popupAxis.gameObject.transform.localPosition += new Vector3(0f, -60f, 0f);
			popupRange.width = 250;
			popupRange.height = 80;
			popupValue.gameObject.SetActive(false);
			prevCoinInfo = coininfo;
		}
		else
		{
			Debug.LogError("CoinInfo is not Exist! > " + coinid);
			slotCard.gameObject.SetActive(false);
		}
		yield return null;
	}

    /// <summary>
    /// Shows a card material in the slot and fills the popup with type, title, grade stars and
    /// level 1 stats; cardlv is only stored for the info dialog.
    /// </summary>
    IEnumerator SetCard(int cardid, int count, bool active, int cardlv = 1)
    {
        valueLayer.SetActive(false);
        slotLayer.SetActive(true);

        slotCard.gameObject.SetActive(true);
        slotItem.gameObject.SetActive (false);

        // Stored before the lookup, so an unknown or repeated card still decides whether the popup
        // and dialog can open.
        _active = active;

        if (count != 0)
        {
            slotCount.gameObject.SetActive(true);
            slotCount.text = string.Format("x{0}", count);
        }
        else
        {
            slotCount.gameObject.SetActive(false);
        }
		Dorvaria.Japan.CT_CardInfos.Row cardinfo = Dorvaria.Japan.CT_CardInfos.I[cardid];
        if (cardinfo != null)
        {
            // A repeated card row keeps the earlier texture and popup, and idCard and CardLv are
            // not updated either.
            if (prevCardInfo == cardinfo) yield break;

            isCard = true;
            idCard = cardid;
            CardLv = cardlv;
            this.gameObject.name = cardid.ToString();
            // The material comes from the CardPng bundle, and its main texture is copied onto the
            // UITexture so that both draw the same image.
            yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true));
            Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardinfo.IconThumbnail, true);
            if (mat != null)
            {
                slotCard.material = mat;
                slotCard.mainTexture = mat.mainTexture;
            }
            else
            {
                Debug.LogError("CardThumbnail is not Exist! > " + cardinfo.IconThumbnail);
            }

            if (active) slotCard.color = new Color(1f, 1f, 1f, 1f);
            else slotCard.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);

            // The type label comes from localization, and a non-empty Title is appended after a
            // slash.
            switch (cardinfo.ItemType)
            {
                case Table.Enumerations.ItemType.Main: popupTitle.text = Localization.Get("ctrlRewardItem0"); break;
                case Table.Enumerations.ItemType.Support: popupTitle.text = Localization.Get("ctrlRewardItem1"); break;
                case Table.Enumerations.ItemType.Elemental: popupTitle.text = Localization.Get("ctrlRewardItem2"); break;
                case Table.Enumerations.ItemType.Artifact: popupTitle.text = Localization.Get("ctrlRewardItem3"); break;
            }
			if(!string.IsNullOrEmpty(cardinfo.Title))
				popupTitle.text += "/" + cardinfo.Title;

		    popupName.text = cardinfo.Name;
            for (int iStar = 0; iStar < popupStar.Length; iStar++) popupStar[iStar].enabled = false;
            // Grade 3 enables stars 0 to 2; the bound check keeps grades above ten from indexing
            // past the array.
            for (int iStar = 0; iStar < cardinfo.Grade; iStar++) { if (iStar < popupStar.Length) popupStar[iStar].enabled = true; }
		    switch (cardinfo.ItemType)
		    {
                case Table.Enumerations.ItemType.Main:
                case Table.Enumerations.ItemType.Support:
                    {
                        // Main and Support cards show the level, HP and ATK of their level 1 stats
                        // row on three lines; if that row is missing, the previous value text
                        // stays.
                        Dorvaria.Japan.CT_CardStatInfos.Data cardStatR = Dorvaria.Japan.CT_CardStatInfos.I.GetData(cardid, 1);
                        if (cardStatR != null) popupValue.text = string.Format("{0}\n{1}\n{2}", cardStatR.Level, cardStatR.HP, cardStatR.ATK);
                    }
                    break;

                // Other card types have no stats, so the popup is moved and shrunk the same way as
                // the item popup.
                default:
		            popupAxis.gameObject.transform.localPosition += new Vector3(0f, -60f, 0f);
		            popupRange.width = 250;
		            popupRange.height = 80;
		            popupValue.gameObject.SetActive(false);
                    break;
		    }

			prevCardInfo = cardinfo;
        }
        else
        {
            Debug.LogError("CardInfo is not Exist! > " + cardid);
            slotCard.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Entry point for reward table rows: RefID selects the card, item or coin and Value is the
	/// amount, both cast to int. Dina has no case here and LuckyBox draws nothing, so either leaves
	/// the control as it was, and cards keep the default level 1.
	/// </summary>
	public IEnumerator Setting(Dorvaria.Japan.CT_RewardInfos.Row data, bool active = true)
	{
		if (isValid == false) yield break;
        
		switch (data.RewardType)
		{
			case Table.Enumerations.RewardType.Cash:
			case Table.Enumerations.RewardType.Karma:
			case Table.Enumerations.RewardType.Fame:
			case Table.Enumerations.RewardType.Exp:
			    yield return StartCoroutine (SetValue (data.RewardType, (int)data.Value));
			    break;
            case Table.Enumerations.RewardType.Card:
                yield return StartCoroutine(SetCard((int)data.RefID, (int)data.Value, active));
                break;
            case Table.Enumerations.RewardType.Item:
                yield return StartCoroutine(SetItem((int)data.RefID, (int)data.Value, active));
                break;
			case Table.Enumerations.RewardType.CollectCoin:
				yield return StartCoroutine(SetCollectionCoin((int)data.RefID, (int)data.Value, active));
				break;
			case Table.Enumerations.RewardType.LuckyBox:
				break;
		}

		yield return null;
	}

    /// <summary>
    /// Entry point for message rewards; unlike the table overload it handles Dina, skips references
    /// whose id is 0, and passes m_Value2 as the card level.
    /// </summary>
    public IEnumerator Setting(MessageRewardData data, bool active = true)
    {
        if (isValid == false) yield break;

        switch (data.m_RewardType)
        {
            case Table.Enumerations.RewardType.Cash:
            case Table.Enumerations.RewardType.Karma:
            case Table.Enumerations.RewardType.Fame:
            case Table.Enumerations.RewardType.Exp:
            case Table.Enumerations.RewardType.Dina:
                yield return StartCoroutine(SetValue(data.m_RewardType, data.m_Value));
                break;
            case Table.Enumerations.RewardType.Card:
                if (data.m_RefID != 0)
                    yield return StartCoroutine(SetCard(data.m_RefID, data.m_Value, active, data.m_Value2));
                break;
            case Table.Enumerations.RewardType.Item:
                if (data.m_RefID != 0)
                    yield return StartCoroutine(SetItem(data.m_RefID, data.m_Value, active));
                break;
			case Table.Enumerations.RewardType.CollectCoin:
                if (data.m_RefID != 0)
                    yield return StartCoroutine(SetCollectionCoin(data.m_RefID, data.m_Value, active));
				break;
            case Table.Enumerations.RewardType.LuckyBox:
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Counts the click delay down and accepts clicks again once it reaches zero; it does nothing
    /// while clicks are already allowed.
    /// </summary>
    void Update()
    {
        if (isClick == true) return;

        delayClick -= Time.deltaTime;

        if (delayClick <= 0f) isClick = true;
    }

    /// <summary>
    /// Every accepted click locks clicks for two seconds, whether or not anything opens; active
    /// cards play a sound and open the card info dialog, whose setup callback receives the new
    /// dialog's id.
    /// </summary>
    public void SlotClick()
    {
        if (isClick == false) return;
        isClick = false;
        delayClick = 2f;

        if (isCard && _active)
        {
            sslProcess.I.Sound.Play_Sound(100);
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CardInfoPopup, SetDialog_CollectionItemPopup));
        }
        else if(isItem)
        {
        }
    }

	/// <summary>
	/// Finds the shown dialog by its id and passes it the stored card id and level.
	/// </summary>
	protected void SetDialog_CollectionItemPopup(System.Guid id)
	{
		unitDCardInfoPopup comp = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDCardInfoPopup>();
		if (comp != null)
		{
			comp.Setting_BasicInfo(idCard, CardLv);
		}
	}

    /// <summary>
    /// Opens only for active rewards whose slot shows a card or item sprite, so value rewards never
    /// open it.
    /// </summary>
    public void PopupOpen()
    {
        if (_active)
        {
            if (slotCard.gameObject.activeSelf == true ||
                slotItem.gameObject.activeSelf == true)
            {
                sslProcess.I.Sound.Play_Sound(100);
                popupLayer.gameObject.SetActive(true);
            }
        }
    }
    public void PopupClose()
    {
        popupLayer.gameObject.SetActive(false);
    }
}
