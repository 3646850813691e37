/*
 * Holds inspector references for one link-skill entry: two labels, an icon, a sub-info object with
 * its box collider, a second description object, and three object arrays for linked card slots,
 * slot backs and in-deck markers. Other code fills them through read/write properties.
 * ContentHeight here can also be set from outside.
 */
using UnityEngine;

public class ctrlCardInfoLinkItem : MonoBehaviour 
{
    #region Properties

    [SerializeField]
    UILabel skillLink_Contents = null;
    [SerializeField]
    UILabel skillLink_Desc = null;
    [SerializeField]
    UISprite skillIcon_Link = null;
    [SerializeField]
    GameObject subInfo_Link = null;
    [SerializeField]
    BoxCollider subInfo_LinkBox = null;
    [SerializeField]
    GameObject skillLink_Desc2 = null;
    /// <summary>
    /// The properties hand out the same array instances, so writing elements through them changes
    /// this component's arrays.
    /// </summary>
    [SerializeField]
    GameObject[] cardSlot_Linked = null;
    [SerializeField]
    GameObject[] skillLink_Slot_Back = null;
    [SerializeField]
    GameObject[] sprLinkCardInDeck = null;
    [SerializeField]
    float contentHeight = 0f;

    #endregion

    #region Getter & Setter

    public UILabel SkillLink_Contents
    {
        get { return skillLink_Contents; }
        set { skillLink_Contents = value; }
    }

    public UILabel SkillLink_Desc
    {
        get { return skillLink_Desc; }
        set { skillLink_Desc = value; }
    }

    public UISprite SkillIcon_Link
    {
        get { return skillIcon_Link; }
        set { skillIcon_Link = value; }
    }

    public GameObject SubInfo_Link
    {
        get { return subInfo_Link; }
        set { subInfo_Link = value; }
    }

    public BoxCollider SubInfo_LinkBox
    {
        get { return subInfo_LinkBox; }
        set { subInfo_LinkBox = value; }
    }

    public GameObject SkillLink_Desc2
    {
        get { return skillLink_Desc2; }
        set { skillLink_Desc2 = value; }
    }

    public GameObject[] CardSlot_Linked
    {
        get { return cardSlot_Linked; }
        set { cardSlot_Linked = value; }
    }

    public GameObject[] SkillLink_Slot_Back
    {
        get { return skillLink_Slot_Back; }
        set { skillLink_Slot_Back = value; }
    }

    public GameObject[] SprLinkCardInDeck
    {
        get { return sprLinkCardInDeck; }
        set { sprLinkCardInDeck = value; }
    }

    public float ContentHeight
    {
        get { return contentHeight; }
        set { contentHeight = value; }
    }

    #endregion

    #region Unity Default Functions

    /// <summary>
    /// Checks only that the two labels, the icon and the three arrays are assigned, not their
    /// lengths or elements; subInfo_Link, subInfo_LinkBox and skillLink_Desc2 are not checked. A
    /// failed check is only logged.
    /// </summary>
    void Awake()
    {
        if (null == skillLink_Contents || null == skillLink_Desc || null == skillIcon_Link ||
            null == cardSlot_Linked || null == skillLink_Slot_Back || null == sprLinkCardInDeck)
        {
            Debug.LogError("ctrlCardInfoLinkItem in not Valid");
            return;
        }
    }

    #endregion
}
