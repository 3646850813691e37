/*
 * Holds inspector references for one main-skill entry: an icon, contents and description labels,
 * and an add-rate group with its own title and description labels. All are exposed through
 * read/write properties, while ContentHeight is read-only and set in the inspector.
 */
using UnityEngine;

public class ctrlCardInfoSkillItem : MonoBehaviour 
{
    #region Properties

    [SerializeField]
    UISprite skillIcon_Main;
    [SerializeField]
    UILabel skillMain_Contents = null;
    [SerializeField]
    UILabel skillMain_Desc = null;

    /// <summary>
    /// Awake hides the add-rate group, so code that fills TitleSkillAddRate and DescSkillAddRate
    /// has to activate SkillAddRateRoot itself for them to show.
    /// </summary>
    [SerializeField]
    GameObject skillAddRateRoot;
    [SerializeField]
    UILabel titleSkillAddRate = null;
    [SerializeField]
    UILabel descSkillAddRate = null;

    [SerializeField]
    float contentHeight = 0f;

    #endregion

    #region Getter & Setter

    public UISprite SkillIcon_Main
    {
        get { return skillIcon_Main; }
        set { skillIcon_Main = value; }
    }

    public UILabel SkillMain_Contents
    {
        get { return skillMain_Contents; }
        set { skillMain_Contents = value; }
    }

    public UILabel SkillMain_Desc
    {
        get { return skillMain_Desc; }
        set { skillMain_Desc = value; }
    }

    public GameObject SkillAddRateRoot
    {
        get { return skillAddRateRoot; }
        set { skillAddRateRoot = value; }
    }

    public UILabel TitleSkillAddRate
    {
        get { return titleSkillAddRate; }
        set { titleSkillAddRate = value; }
    }

    public UILabel DescSkillAddRate
    {
        get { return descSkillAddRate; }
        set { descSkillAddRate = value; }
    }

    public float ContentHeight
    {
        get { return contentHeight; }
    }

    #endregion

    #region Unity Default Functions

    /// <summary>
    /// The hide step runs only when all six references are assigned; if any is missing, Awake logs
    /// and returns before reaching it.
    /// </summary>
    void Awake()
    {
        if (null == skillIcon_Main || null == skillMain_Contents || null == skillMain_Desc ||
            null == skillAddRateRoot || null == titleSkillAddRate || null == descSkillAddRate)
        {
            Debug.LogError("ctrlCardInfoSkillItem in not Valid");
            return;
        }

        skillAddRateRoot.gameObject.SetActive(false);
    }

    #endregion
}
