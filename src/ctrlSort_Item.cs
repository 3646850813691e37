/*
 * Drives one radio-style entry in a sort or filter list. One of three public Setting overloads
 * records which kind of entry it is (card type, holy type or sort order) and its value. Each then
 * calls the private Setting, which fills the labels, applies the starting selection look and wires
 * the button's click message. SetSelection switches the check sprite, label colors and scales,
 * bold title and background between the two serialized looks. A click passes this item to the
 * stored callback, which can read cardType, holyType or cardSort.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SSL;
using static Table.Enumerations;

public class ctrlSort_Item : sslControlUnit
{
    [SerializeField]
    private UISprite radioCheckSprite;
    [SerializeField]
    private UISprite backImage;
    [SerializeField]
    private UILabel radioTitleLabel;
    [SerializeField]
    private UILabel radioArrowLabel;
    [SerializeField]
    private Color colorSelectedBG = Color.white;
    [SerializeField]
    private Color colorNotSelectedBG = Color.white;
    [SerializeField]
    private Color colorSelectedTitle = Color.white;
    [SerializeField]
    private Color colorNotSelectedTitle = Color.gray;
    [SerializeField]
    private Vector3 scaleSelectedArrow = Vector3.one;
    [SerializeField]
    private Vector3 scaleNotSelectedArrow = Vector3.one;
    [SerializeField]
    private Vector3 scaleSelectedTitle = Vector3.one;
    [SerializeField]
    private Vector3 scaleNotSelectedTitle = Vector3.one;

    private Action<ctrlSort_Item> _targetAction;
    /// <summary>
    /// _cardType starts at 0, and _holyType and _cardSort start at Max; MsgClickItem treats these
    /// as unset and ignores clicks until a Setting overload stores a different value.
    /// </summary>
    private ItemType _cardType;
    private HolyID _holyType = HolyID.Max;
    private CardSort _cardSort = CardSort.Max;
    /// <summary>
    /// Plain title text; SetSelection rebuilds the label from it, wrapped in bold tags when
    /// selected.
    /// </summary>
    private string _titleText = string.Empty;
    private eSortItemType _itemType = eSortItemType.None;

    public ItemType cardType { get { return _cardType; } }
    public HolyID holyType { get { return _holyType; } }
    public CardSort cardSort { get { return _cardSort; } }

    public void Setting(Action<ctrlSort_Item> targetAction, ItemType cardType_, string titleText, bool activated = false)
    {
        _itemType = eSortItemType.CardType;
        _cardType = cardType_;
        Setting(targetAction, titleText, string.Empty, activated, Color.white);
    }

    public void Setting(Action<ctrlSort_Item> targetAction, HolyID holyType_, string titleText, bool activated = false)
    {
        _itemType = eSortItemType.HolyType;
        _holyType = holyType_;
        Color color_ = Color.white;
        // Picks the title font color for each holy value; unlisted values such as Max stay white,
        // and Setinel uses RGB (0.588, 0, 0.588).
        switch (_holyType)
        {
            case HolyID.None: color_ = Color.white; break;
            case HolyID.Odius: color_ = Color.green; break;
            case HolyID.Tirsha: color_ = Color.red; break;
            case HolyID.Toninure: color_ = Color.yellow; break;
            case HolyID.Feisis: color_ = Color.cyan; break;
            case HolyID.Setinel: color_ = new Color(0.588f, 0.0f, 0.588f, 1.0f); break;
        }
        Setting(targetAction, titleText, string.Empty, activated, color_);
    }

    public void Setting(Action<ctrlSort_Item> targetAction, CardSort cardSort_, string titleText, string arrowText, bool activated = false)
    {
        _itemType = eSortItemType.SortType;
        _cardSort = cardSort_;
        Setting(targetAction, titleText, arrowText, activated, Color.white);
    }

    public void SetSelection(bool bSelect)
    {
        SetSpriteActivation(radioCheckSprite, bSelect);
        // Holy-type entries keep their per-holy title color and plain text, which the selection
        // look would otherwise overwrite.
        if (_itemType != eSortItemType.HolyType)
        {
            SetSelectionLabel(radioTitleLabel, bSelect ? colorSelectedTitle : colorNotSelectedTitle, bSelect ? scaleSelectedTitle : scaleNotSelectedTitle, bSelect);
        }
        // The arrow label uses the title colors but its own scales, and it never gets bold text.
        SetSelectionLabel(radioArrowLabel, bSelect ? colorSelectedTitle : colorNotSelectedTitle, bSelect ? scaleSelectedArrow : scaleNotSelectedArrow);

        if (bSelect)
        {
            backImage.color = colorSelectedBG;
        }
        else
        {
            backImage.color = colorNotSelectedBG;
        }
    }

    private void Setting(Action<ctrlSort_Item> targetAction, string titleText, string arrowText, bool activated, Color fontColor)
    {
        _targetAction = targetAction;
        _titleText = titleText;
        // _titleText must be stored before SetSelection runs, because the title text is rebuilt
        // from it. For non-holy entries SetSelection also replaces fontColor with a selection
        // color, so fontColor only lasts on holy entries.
        radioTitleLabel.text = _titleText;
        radioTitleLabel.color = fontColor;
        radioArrowLabel.text = arrowText;
        SetSelection(activated);

        // The button calls the method by its name string, so renaming MsgClickItem stops clicks
        // from arriving. Without a UIButtonMessage the item still shows but never reports clicks.
        UIButtonMessage targetComponent = this.GetComponent<UIButtonMessage>();
        if (targetComponent != null)
        {
            targetComponent.target = gameObject;
            targetComponent.functionName = "MsgClickItem";
        }
    }

    private void SetSpriteActivation(UISprite targetSprite, bool bActivate)
    {
        if (null == targetSprite) return;
        targetSprite.enabled = bActivate;
    }

    private void SetSelectionLabel(UILabel targetLabel, Color targetColor, Vector3 targetScale)
    {
        if (null == targetLabel) return;
        targetLabel.color = targetColor;
        targetLabel.gameObject.transform.localScale = targetScale;
    }

    private void SetSelectionLabel(UILabel targetLabel, Color targetColor, Vector3 targetScale, bool bBold)
    {
        SetSelectionLabel(targetLabel, targetColor, targetScale);
        if (bBold)
        {
            // The text is always rebuilt from _titleText, so repeated selection never stacks bold
            // tags.
            targetLabel.text = string.Format("[b]{0}[/b]", _titleText);
        }
        else
        {
            targetLabel.text = _titleText;
        }
    }

    public void MsgClickItem()
    {
        if (_targetAction != null)
        {
            // Example: an item set with HolyID.Odius has _holyType != Max, so the callback runs.
            if (_cardType != 0 || _holyType != HolyID.Max || _cardSort != CardSort.Max)
            {
                _targetAction(this);
            }
        }
    }

    /// <summary>
    /// Records which Setting overload configured the item; only HolyType changes how SetSelection
    /// treats the title.
    /// </summary>
    private enum eSortItemType
    {
        None,
        CardType,
        HolyType,
        SortType,
    }
}
