/*
 * Shows one crafting material slot. SetDataCraftItem fills in the name, description, thumbnail and
 * the owned and needed counts. It takes these from a card row, from an item row, or, when data is
 * null, from the craft entry itself, and turns the counts red when the player owns too few. A card
 * picked in the card-select dialog comes back by message to MsgInsertCard. That method redraws the
 * slot and passes the craft index and inventory index to the callback given to Init. MsgClick_Item
 * opens the card-select dialog while _IsSelectable is set, which only SetDefault does; otherwise
 * it opens a detail dialog for the stored item row.
 */
using System;
using System.Collections;
using Dorvaria.Japan;
using SSL;
using UnityEngine;

public class ctrlCraftMaterials_Item : sslControlUnit
{
    [SerializeField]
    private UILabel     lbl_name;
    [SerializeField]
    private UILabel     lbl_desc;
    [SerializeField]
    private UILabel     lbl_possessCount;
    [SerializeField]
    private UILabel     lbl_needCount;
    [SerializeField]
    private UILabel     lbl_divide;
    [SerializeField]
    private UITexture   tex_thumbCard;
    [SerializeField]
    private UISprite    spr_thumbItem;
    [SerializeField]
    private GameObject  spr_lack;
    [SerializeField]
    private GameObject spr_lackframe;
    [SerializeField]
    private GameObject  spr_add;

    /// <summary>
    /// While false, a click shows item details instead of card selection; only SetDefault sets it
    /// true.
    /// </summary>
    private bool                _IsSelectable;
    /// <summary>
    /// Index into CT_CraftInfos, kept so MsgInsertCard and both dialogs refer back to the same
    /// craft entry.
    /// </summary>
    private int                 _craftIndex;
    private Action<long, long>  _action;
    /// <summary>
    /// Last item row drawn by SetDataCraftItem; the detail dialog shows this row.
    /// </summary>
    private CT_ItemInfos.Row    _itemInfo;
    private unitDCardSelect     _cardSelectDialog;

    public override IEnumerator Restore(Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public void Init(Action<long, long> action)
    {
        _action = action;
    }

    /// <summary>
    /// A card counts as one owned copy, an item's count comes from RO_Item, and the needed count is
    /// always craftData.Value. Example: 3 items held and 5 needed shows "3" and "5" in red, with
    /// lack marks and a dimmed icon.
    /// </summary>
    public IEnumerator SetDataCraftItem(CT_Base.Row data, int craftIndex)
    {
        _craftIndex = craftIndex;
        int possessCount    = 0;
        int needCount       = 0;
        CT_CraftInfos.Row craftData = CT_CraftInfos.I[craftIndex];
        // With no data the slot shows the craft entry's own text and no lack marks; possessCount
        // stays 0, so any positive need is still coloured red below.
        if (data == null) {
            tex_thumbCard.gameObject.SetActive(true);
            lbl_name.text = craftData.Name;
            lbl_desc.text = craftData.Description;
            spr_lack.SetActive(false);
            spr_lackframe.SetActive(false);
        }
        CT_CardInfos.Row cardData = data as CT_CardInfos.Row;
        if (cardData != null)
        {
            tex_thumbCard.gameObject.SetActive(true);
            spr_thumbItem.gameObject.SetActive(false);
            // The bundle must finish loading before GetBundleAsset can return the material; a null
            // material leaves the previous texture in place.
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardData.IconThumbnail));
            Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardData.IconThumbnail);
            if (mat != null)
            {
                tex_thumbCard.material          = mat;
                tex_thumbCard.mainTexture       = mat.mainTexture;
            }
            lbl_name.text       = cardData.Name;
            lbl_desc.text       = cardData.Description;
            possessCount        = 1;
        }

        CT_ItemInfos.Row itemData = data as CT_ItemInfos.Row;
        if (itemData != null)
        {
            _itemInfo = itemData;
            tex_thumbCard.gameObject.SetActive(false);
            spr_thumbItem.gameObject.SetActive(true);
            spr_add.SetActive(false);
            yield return StartCoroutine(LoadBundle(ePathT.Atlas, itemData.Atlas));
            UIAtlas mat = GetBundleAsset<UIAtlas>(ePathT.Atlas, itemData.Atlas);
            if (mat != null)
            {
                spr_thumbItem.atlas     = mat;
                spr_thumbItem.spriteName = itemData.Thumbnail;
            }
            lbl_name.text       = itemData.Name;
            lbl_desc.text       = itemData.Description;
            // The item id is cast to int for the inventory lookup.
            possessCount = RO_Item.GetItemCount((int)itemData.ItemlID);
        }

        needCount               = (int)craftData.Value;
        lbl_needCount.text      = needCount.ToString();
        // Only the label is capped, e.g. 1500 shows "+999"; the comparison below still uses the
        // real count.
        if (possessCount > 999)
            lbl_possessCount.text   = "+999";
        else
            lbl_possessCount.text   = possessCount.ToString();

        if (possessCount < needCount)
        {
            lbl_needCount.color = Color.red;
            lbl_possessCount.color = Color.red;
            lbl_divide.color = Color.red;
            // Lack marks and the dimmed icon appear only for a real material; a slot with null
            // data stays plain white even when short.
            if (data != null)
            {
                spr_lack.SetActive(true);
                spr_lackframe.SetActive(true);
                spr_thumbItem.color = new Color(0.47f, 0.47f, 0.47f);
            }
            else
            {
                spr_lack.SetActive(false);
                spr_lackframe.SetActive(false);
                spr_thumbItem.color = Color.white;
            }
        }
        else
        {
            // Enough material turns the counts gold and hides the lack marks.
            lbl_needCount.color = new Color(0.88f, 0.7f, 0);
            lbl_possessCount.color = new Color(0.88f, 0.7f, 0);
            lbl_divide.color = new Color(0.88f, 0.7f, 0);
            spr_lack.SetActive(false);
            spr_lackframe.SetActive(false);
        }
    }

    public void SetDefault()
    {
        _IsSelectable               = true;
        spr_add.SetActive(true);
        spr_lack.SetActive(false);
        spr_lackframe.SetActive(false);
        lbl_name.text               = string.Empty;
        lbl_desc.text               = string.Empty;
        lbl_possessCount.text       = string.Empty;
        lbl_needCount.text          = string.Empty;
        tex_thumbCard.gameObject.SetActive(false);
    }

    public void MsgInsertCard(long Idx)
    {
        // int.MinValue means no card was chosen, so nothing is redrawn or reported.
        if (Idx == int.MinValue) {
            return;
        }
        InventoryData inventoryInfo = RO_Card.GetInventory(Idx, DB_Account.I.MID);
        // The redraw runs as a coroutine and may still be loading the thumbnail when the callback
        // below fires.
        StartCoroutine(SetDataCraftItem(inventoryInfo.GetCardInfo(), _craftIndex));
        // 재료에 카드 등록 시 콜백
        if (_action != null)
            _action(_craftIndex, Idx);
    }

    public void MsgClick_Item()
    {
        sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
        if (_IsSelectable)
        {
            // An open card-select dialog is reused and brought to the top; otherwise a new one is
            // shown and set up once it exists. Either way it is told to send the chosen card back
            // to MsgInsertCard on this object.
            _cardSelectDialog = agent.FindType(eDialogInst.CardSelect) as unitDCardSelect;
            if (_cardSelectDialog != null)
            {
                _cardSelectDialog.GotoTop();
                _cardSelectDialog.SetDialog_CardSelect(DeckSlotNum.None, 0, null, unitDCardSelect.SelectType.Craft, eLayOutInst.Craft, this.gameObject, "MsgInsertCard", unitDCardSelect.UseType.Material, 0, (int)_craftIndex);
            }
            else
            {
                StartCoroutine(agent.Show(eDialogInst.CardSelect, delegate(Guid dialogID)
                {
                    _cardSelectDialog = agent.Find(dialogID) as unitDCardSelect;
                    _cardSelectDialog.SetDialog_CardSelect(DeckSlotNum.None, 0, null, unitDCardSelect.SelectType.Craft, eLayOutInst.Craft, this.gameObject, "MsgInsertCard", unitDCardSelect.UseType.Material, 0, _craftIndex);
                }, true));
            }
        }
        else
        {
            // 선택하지 못하는 재료는 상세보기를 보여줌
            StartCoroutine(agent.Show(eDialogInst.CraftMatMoreInfo, delegate(Guid dialogID)
            {
                unitDCraftMatMoreInfo pop = agent.Find(dialogID) as unitDCraftMatMoreInfo;
                StartCoroutine(pop.SetMatMoreInfo(_itemInfo, _craftIndex));
            }, true));
        }
    }
}
