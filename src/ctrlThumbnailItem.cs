/*
 * Shows one item or card thumbnail with a count and a frame that marks selection. SetThumbnailData
 * fills it from a table row. It loads either a card material or an item atlas from an asset
 * bundle, chosen by the row's actual type, and sets whether the slot can be clicked. A click runs
 * the callback given to Init and then marks the slot selected.
 */
using UnityEngine;
using System.Collections;
using SSL;
using Dorvaria.Japan;

public class ctrlThumbnailItem : sslControlUnit 
{
    public enum ItemState
    {
        selected,
        Unselected,
    }

    [SerializeField]
    UISprite frame;
    [SerializeField]
    UISprite itemThumbnail;
    [SerializeField]
    UITexture cardThumbnail;
    [SerializeField]
    UILabel itemCount;

    System.Action action;
    eThumbnailType eType;
    ItemState _state = ItemState.Unselected;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }


    public ItemState State
    {
        get { return _state; }
        set 
        {
            _state = value;
            // Only Selectable thumbnails show the selected frame. eType comes from
            // SetThumbnailData, so setting State before that call uses whatever type was stored
            // earlier.
            if (value == ItemState.selected && eType == eThumbnailType.Selectable)
            {
                frame.spriteName = "Select_01";
            }
            else
            {
                frame.spriteName = "Select";
            }
        }
    }

    public void Init(System.Action action)
    {
        this.action = action;
    
    }

    public IEnumerator SetThumbnailData(Dorvaria.Japan.CT_Base.Row data, int count, eThumbnailType eType)
    {
        this.eType = eType;
        itemCount.text = count.ToString();
        // The collider only takes clicks for Selectable thumbnails, so other types never reach
        // MsgClick_Item.
        gameObject.GetComponent<BoxCollider>().enabled = eType == eThumbnailType.Selectable ? true : false;
        // The row is tried as both a card row and an item row; whichever cast succeeds decides
        // which bundle is loaded.
        CT_CardInfos.Row cardData = data as CT_CardInfos.Row;
        if (cardData != null)
        {
            yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardData.IconThumbnail, true));
            Material mat = GetBundleAsset<Material>(ePathT.CardPng, cardData.IconThumbnail, true);
            if (mat != null)
            {
                cardThumbnail.material = mat;
                cardThumbnail.mainTexture = mat.mainTexture;
            }
        }

        CT_ItemInfos.Row itemData = data as CT_ItemInfos.Row;
        if (itemData != null)
        {
            yield return StartCoroutine(LoadBundle(ePathT.Atlas, itemData.Atlas, true));
            UIAtlas mat = GetBundleAsset<UIAtlas>(ePathT.Atlas, itemData.Atlas, true);
            if (mat != null)
            {
                itemThumbnail.atlas = mat;
                itemThumbnail.spriteName = itemData.Thumbnail;
            }
        }
    }

    public void MsgClick_Item()
    {
        if (action != null)
        {
            action();
        }

        // Clicking never deselects; returning to Unselected is left to whoever sets State.
        if (State == ItemState.Unselected)
        {
            State = ItemState.selected;
        }
    }
}
