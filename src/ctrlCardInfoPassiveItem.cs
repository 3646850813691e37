/*
 * Holds inspector references for one passive-skill entry: contents, description and name labels
 * plus an icon. Other code fills them through read/write properties, and ContentHeight is
 * read-only, taken from the inspector.
 */
using UnityEngine;

public class ctrlCardInfoPassiveItem : MonoBehaviour 
{
    #region Properties

    [SerializeField]
    UILabel skillPassive_Contents = null;
    [SerializeField]
    UILabel skillPassive_Desc = null;
    [SerializeField]
    UILabel skillPassive_Name = null;
    [SerializeField]
    UISprite skillIcon_Passive = null;
    [SerializeField]
    float contentHeight = 0f;

    #endregion

    #region Getter & Setter

    public UILabel SkillPassive_Contents
    {
        get { return skillPassive_Contents; }
        set { skillPassive_Contents = value; }
    }

    public UILabel SkillPassive_Desc
    {
        get { return skillPassive_Desc; }
        set { skillPassive_Desc = value; }
    }

    public UILabel SkillPassive_Name {
        get { return skillPassive_Name; }
        set { skillPassive_Name = value; }
    }

    public UISprite SkillIcon_Passive
    {
        get { return skillIcon_Passive; }
        set { skillIcon_Passive = value; }
    }

    public float ContentHeight
    {
        get { return contentHeight; }
    }
    #endregion

    #region Unity Default Functions

    /// <summary>
    /// Logs an error if any of the four references is unassigned and otherwise does nothing; the
    /// component stays active either way.
    /// </summary>
    void Awake()
    {
        if (null == skillPassive_Contents || null == skillPassive_Desc || null == skillPassive_Name || null == skillIcon_Passive)
        {
            Debug.LogError("ctrlCardInfoPassiveItem in not Valid");
            return;
        }
    }

    #endregion
}
