using System.Diagnostics.CodeAnalysis;

using UnityEngine;

using Dorvaria.Japan;

/// <summary>
/// Class ctrlInventoryTab.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class ctrlInventoryTab : sslControlUnit
{
    /// <summary>
    /// The tab item type
    /// </summary>
    public Table.Enumerations.ItemType tabItemType;
    /// <summary>
    /// The tab journal category
    /// </summary>
    public Table.Enumerations.AchievementCategory tabJournalCategory;

    private BoxCollider mBoxCollider;

    /// <summary>
    /// The label name
    /// </summary>
    public UILabel labelName;
    /// <summary>
    /// The label count
    /// </summary>
    public UILabel labelCount;

    //--------------------------------
    //--Futures for wrapping button...
    /// <summary>
    /// The color press
    /// </summary>
    public Color colorPress;
    /// <summary>
    /// The color release
    /// </summary>
    public Color colorRelease;

    /// <summary>
    /// The sprite tab press
    /// </summary>
    public UISprite spriteTabPress;
    /// <summary>
    /// The sprite tab release
    /// </summary>
    public UISprite spriteTabRelease;

    private int itemCount;
    /// <summary>
    /// Default cap of 9 until Make or ItemCountMax sets another.
    /// </summary>
    private int itemCountMax = 9;

    private bool isToggle;
    /// <summary>
    /// Gets or sets the item count.
    /// </summary>
    /// <value>The item count.</value>
    public int ItemCount
    {
        get 
        {
            return itemCount;
        }
        set 
        {
            itemCount = value;
            // Both setters write the label as "count/max", e.g. 3 of 9 shows "3/9".
            if (labelCount != null) labelCount.text = string.Format("{0}/{1}", itemCount, itemCountMax);
        }
    }
    /// <summary>
    /// Gets or sets the item count maximum.
    /// </summary>
    /// <value>The item count maximum.</value>
    public int ItemCountMax
    {
        get
        {
            return itemCountMax;
        }
        set
        {
            itemCountMax = value;
            if (labelCount != null) labelCount.text = string.Format("{0}/{1}", itemCount, itemCountMax);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is toggle.
    /// </summary>
    /// <value><c>true</c> if this instance is toggle; otherwise, <c>false</c>.</value>
    public bool IsToggle
    {
        get { return isToggle; }
        set { SetToggle(value); }
    }

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if ((mBoxCollider == null)) mBoxCollider = GetComponent<BoxCollider>();

        // Starts untoggled only when all visuals are wired, because SetToggle dereferences them
        // without null checks.
        if (labelName != null && labelCount != null && spriteTabPress != null && spriteTabRelease != null)
        {
            SetToggle(false);
        }
    }

    /// <summary>
    /// Makes 'ctrlInventoryTab'
    /// </summary>
    /// <param name="toggle">if set to <c>true</c> [toggle].</param>
    /// <param name="tabname">The tabname.</param>
    /// <param name="itemcount">The itemcount.</param>
    /// <param name="itemcountmax">The itemcountmax.</param>
    public void Make(bool toggle, string tabname, int itemcount, int itemcountmax)
    {
        // Assigns the fields directly and writes the label once, where the properties would write
        // it twice.
        itemCount = itemcount;
        itemCountMax = itemcountmax;

        labelName.text = tabname;
        labelCount.text = string.Format("{0}/{1}", itemCount, itemCountMax);

        SetToggle(toggle);
    }

    /// <summary>
    /// Swaps the pressed and released sprites and the label colors; all four references must be
    /// set.
    /// </summary>
    private void SetToggle(bool toggle)
    {
        isToggle = toggle;

        if (isToggle == true)
        {
            spriteTabPress.gameObject.SetActive(true);
            spriteTabRelease.gameObject.SetActive(false);
            labelName.color = colorPress;
            labelCount.color = colorPress;
        }
        else
        {
            spriteTabPress.gameObject.SetActive(false);
            spriteTabRelease.gameObject.SetActive(true);
            labelName.color = colorRelease;
            labelCount.color = colorRelease;
        }
    }
} // end of public class ctrlInventoryTab
