/*
 * Base row widget for a list that shows either a quest row or an achievement record and forwards
 * clicks to an owner object. The owner calls Setting to register itself and two method names, then
 * one of the SetData overloads fills the labels. MsgClickInfo and MsgClickReceive pass the row
 * itself to those methods through SendMessage. ResetAll clears both data fields, and the click
 * handlers treat that empty state as a reason to stop early.
 */
using UnityEngine;
using Dorvaria.Japan;
using System.Collections;

public class ctrlAchieveItem : sslControlUnit
{
    [SerializeField]
    protected UISprite sprStateMark;
    [SerializeField]
    protected UILabel lblState;
    [SerializeField]
    protected UILabel lblTitle;
    [SerializeField]
    protected UILabel lblDesc;
    [SerializeField]
    protected UILabel lblProgressCount;
    [SerializeField]
    protected UIProgressBar progressbar;

    [SerializeField]
    protected GameObject btnReceive;

    [SerializeField]
    protected UITexture tex_thumbnail;
    [SerializeField]
    protected GameObject goClear;
    [SerializeField]
    protected GameObject goStory;

    /// <summary>
    /// Set only when every widget reference checked in Awake is assigned.
    /// </summary>
    protected bool isValid = false;

    protected GameObject _targetObject = null;
    protected AchievementManager.Data _achieveData = null;
    protected CT_QuestInfos.Row _questData = null;

    /// <summary>
    /// Names of methods called on _targetObject through SendMessage; an empty name turns that
    /// forward off.
    /// </summary>
    protected string _clickInfoFunc = string.Empty;
    protected string _clickRecvFunc = string.Empty;

    /// <summary>
    /// Clears data and widgets first, then starts the base restore without waiting for it.
    /// </summary>
    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        ResetAll();

        StartCoroutine(base.Restore(SetFunction));

        yield return null;
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());

        yield return null;
    }

    public AchievementManager.Data AchieveData
    {
        get { return _achieveData; }
    }

    public CT_QuestInfos.Row QuestData
    {
        get { return _questData; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Any missing reference logs an error and returns before isValid is set. goClear, goStory
        // and tex_thumbnail are not part of this check.
        if (    null == sprStateMark ||
                null == lblState ||
                null == lblTitle ||
                null == lblDesc ||
                null == lblProgressCount ||
                null == progressbar ||
                null == btnReceive)
        {
            Debug.LogError("ctrlAchieveItem in not Valid");
            return;
        }

        isValid = true;
    }

    protected virtual void ResetControls()
    {
        // Hides or blanks the shared widgets; goClear, goStory and the thumbnail are left as they
        // are.
        sprStateMark.gameObject.SetActive(false);
        lblState.text = string.Empty;
        lblTitle.text = string.Empty;
        lblDesc.text = string.Empty;
        lblProgressCount.text = string.Empty;
        progressbar.gameObject.SetActive(false);
        btnReceive.gameObject.SetActive(false);
    }

    protected virtual void ResetInfos()
    {
        _achieveData = null;
        _questData = null;
    }
    
    public void Setting(GameObject targetObject_, string clickInfoFunc_, string clickRecvFunc_)
    {
        _targetObject = targetObject_;
        _clickInfoFunc = clickInfoFunc_;
        _clickRecvFunc = clickRecvFunc_;
    }

    public void ResetAll()
    {
        ResetInfos();
        ResetControls();
    }

    /// <summary>
    /// Quest rows show a title, a description, a clear marker and a story button, with no progress
    /// bar or state label.
    /// </summary>
    public virtual IEnumerator SetData(CT_QuestInfos.Row data)
    {
        if (data == null)
            yield break; ;

        _questData = data;

        lblState.gameObject.SetActive(false);
        // The title is limited to 30 and the description to 60 by SSLUtil.GetLimitedSize. Line
        // breaks are turned into spaces before the limit is applied.
        lblTitle.text = SSLUtil.GetLimitedSize(data.Name, 30);
        string desc = data.Explaination.Replace("\n", " ");
        lblDesc.text = SSLUtil.GetLimitedSize(desc, 60);
        lblProgressCount.gameObject.SetActive(false);
        progressbar.gameObject.SetActive(false);
        goClear.SetActive(DB_ClearQuestLog.I.IsComplete((int)data.QuestID));
        goStory.SetActive(true);
        btnReceive.SetActive(false);

        string thumbnail = string.Empty;
        // Marie quests use the quest thumbnail and Tina quests the mission thumbnail; the name
        // selects the material in the card bundle.
        switch (data.QuestCategory)
        {
            case Table.Enumerations.QuestCategory.Marie:
                {
                    thumbnail = "Thumbnail_Quest";
                }
                break;

            case Table.Enumerations.QuestCategory.Tina:
                {
                    thumbnail = "Thumbnail_Mission";
                }
                break;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, thumbnail, true));
        Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, thumbnail, true);
        if (null != mat)
        {
            tex_thumbnail.material = mat;
            tex_thumbnail.mainTexture = mat.mainTexture;
        }
        else
        {
            Debug.LogError("CardThumbnail is not Exist! > " + thumbnail);
        }
        // The thumbnail is shown even when no material was found, after the error has been logged.
        tex_thumbnail.gameObject.SetActive(true);
        sprStateMark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Achievement rows show the state sprite and keyword instead of a thumbnail, with the count as
    /// text and as a bar; a count of 7 of 20 gives 7/20 and 0.35.
    /// </summary>
    public virtual IEnumerator SetData(AchievementManager.Data data)
    {
        if (data == null)
            yield break; ;

        _achieveData = data;

        sprStateMark.spriteName = data.Info.Image;
        sprStateMark.gameObject.SetActive(true);
        tex_thumbnail.gameObject.SetActive(false);
        lblState.text = data.Info.Keyword;
        lblState.gameObject.SetActive(true);
        lblTitle.text = SSLUtil.GetLimitedSize(data.Info.Name, 30);
        lblDesc.text = SSLUtil.GetLimitedSize(data.Info.Purpose, 60);
        lblProgressCount.text = string.Format("{0}/{1}", data.Count, data.Info.Counter);
        lblProgressCount.gameObject.SetActive(true);
        progressbar.value = (float)data.Count / (float)data.Info.Counter;
        progressbar.gameObject.SetActive(true);
        goClear.SetActive(false);
        goStory.SetActive(false);
        btnReceive.SetActive(false);
    }

    /// <summary>
    /// A click on an empty row only restores key-event click input; otherwise it behaves like
    /// MsgClickInfo.
    /// </summary>
    public virtual void MsgClickItem()
    {
        if (null == _achieveData && null ==_questData)
        {
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            return;
        }
        MsgClickInfo();
    }

    public virtual void MsgClickReceive()
    {
        if (null == _achieveData && null == _questData)
            return;

        // Both a target and a method name are needed; otherwise the click is dropped.
        if (null != _targetObject && false == string.IsNullOrEmpty(_clickRecvFunc))
        {
            _targetObject.SendMessage(_clickRecvFunc, this);
        }
    }

    public virtual void MsgClickInfo()
    {
        if (null == _achieveData && null == _questData)
        {
            sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
            return;
        }

        if (null != _targetObject && false == string.IsNullOrEmpty(_clickInfoFunc))
        {
            _targetObject.SendMessage(_clickInfoFunc, this);
        }
    }

    public virtual void MsgClickStory()
    {
        sslProcess.I.Sound.Play_Sound(100);
        StartCoroutine(StoryPopupOpen());
    }

    /// <summary>
    /// Opens the story popup for the quest's StoryID. If that row is missing, it falls back to the
    /// first dungeon of the active event's landmark and that dungeon's QuestStoryID. Each exit
    /// calls SetClickAllowAll, so input is re-enabled whether or not the popup opens.
    /// </summary>
    IEnumerator StoryPopupOpen()
    {
        CT_QuestStoryInfos.Row questStroyInfo = CT_QuestStoryInfos.I[_questData.StoryID];
        if (null == questStroyInfo)
        {
            var listDungeonR = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>().LandMarkID);
            if (listDungeonR.Count <= 0)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                yield break;
            }

            questStroyInfo = CT_QuestStoryInfos.I[listDungeonR[0].QuestStoryID];
            if (null == questStroyInfo)
            {
                sslProcess.I.GetInput.SetClickAllowAll();
                yield break;
            }
        }

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup));

        // The popup is found by the last ID the dialog agent handed out, right after Show
        // finishes. It is set up only if it is a unitDStoryPopup.
        var storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        var storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;
        if (null != storyPopup)
        {
            storyPopup.Setting((int)questStroyInfo.QuestStoryID, (int)questStroyInfo.SceneNo1);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }
}
