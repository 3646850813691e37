/*
 * Holds inspector references for one hidden-skill entry and exposes them through properties, so
 * other code can fill the labels and icon. ContentHeight is read-only and comes from the inspector
 * value. Awake only logs an error when a label or the icon is unassigned; it changes nothing.
 */
using UnityEngine;

public class ctrlCardInfoHiddenItem : MonoBehaviour 
{
    #region Properties

    [SerializeField]
    UILabel skillHidden_Contents = null;
    [SerializeField]
    UILabel skillHidden_Desc = null;
    [SerializeField]
    UISprite skillIcon_Hidden = null;
    [SerializeField]
    float contentHeight = 0f;
    #endregion

    #region Getter & Setter

    public UILabel SkillHidden_Contents
    {
        get { return skillHidden_Contents; }
        set { skillHidden_Contents = value; }
    }

    public UILabel SkillHidden_Desc
    {
        get { return skillHidden_Desc; }
        set { skillHidden_Desc = value; }
    }

    public UISprite SkillIcon_Hidden
    {
        get { return skillIcon_Hidden; }
        set { skillIcon_Hidden = value; }
    }

    public float ContentHeight
    {
        get { return contentHeight; }
    }

    #endregion

    #region Unity Default Functions

    void Awake()
    {
        if (null == skillHidden_Contents || null == skillHidden_Desc || null == skillIcon_Hidden)
        {
            Debug.LogError("ctrlCardInfoHiddenItem in not Valid");
            return;
        }
    }

    #endregion
}
