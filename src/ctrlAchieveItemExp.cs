/*
 * Extends the achievement row with a long description and a grid of reward entries. Restore
 * creates the reward grid from a named prefab before calling ResetAll, because ResetControls
 * clears the grid's items through that object. Each SetData override starts the base SetData
 * without waiting, sets the description and then fills the grid from the reward table.
 */
using UnityEngine;
using System.Collections;
using Dorvaria.Japan;

public class ctrlAchieveItemExp : ctrlAchieveItem
{
    [SerializeField]
    private UILabel lblAchievementDesc;

    [SerializeField]
    private GameObject rootGridReward;

    [SerializeField]
    private UIWidget baseWidget;

    /// <summary>
    /// Created in Restore, and stays null if the prefab is not found.
    /// </summary>
    private GameObject _rewardGridObject = null;

    [SerializeField]
    private string gridRewardName = string.Empty;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        GameObject rewardGridPref = sslProcess.I.Resources.GetResPrefabControl(gridRewardName);
        if (null != rewardGridPref)
        {
            _rewardGridObject = NGUITools.AddChild(rootGridReward, rewardGridPref);
            SSLUtil.AttachChild(rootGridReward, _rewardGridObject);
        }

        ResetAll();

        StartCoroutine(base.Restore(SetFunction));

        yield return null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Adds this class's three references to the base list of checks; a missing one logs this
        // class's error.
        if (null == sprStateMark ||
            null == lblState ||
            null == lblTitle ||
            null == lblDesc ||
            null == lblProgressCount ||
            null == progressbar ||
            null == btnReceive ||
            null == lblAchievementDesc ||
            null == rootGridReward ||
            null == baseWidget)
        {
            Debug.LogError("ctrlAchieveItemExp is not Valid");
            return;
        }

        isValid = true;
    }

    /// <summary>
    /// Clears this class's parts first, then the shared widgets in the base class.
    /// </summary>
    protected override void ResetControls()
    {
        lblAchievementDesc.text = string.Empty;
        rootGridReward.gameObject.SetActive(false);
        if (null != _rewardGridObject)
        {
            var ctrlRewardGrid = _rewardGridObject.GetComponent<ctrlRewardGrid>();
            if (null != ctrlRewardGrid)
                ctrlRewardGrid.ItemClear();
        }

        base.ResetControls();
    }

    public override IEnumerator SetData(AchievementManager.Data data)
    {
        if (data == null)
            yield break; ;

        StartCoroutine(base.SetData(data));

        lblAchievementDesc.text = data.Info.Purpose;

        StartCoroutine(SetReward(data));
    }

    /// <summary>
    /// A zero RewardID first requests event info using IDx less the fixed offset. The coroutine
    /// then polls each frame until the success callback clears the flag, and the reward rows are
    /// looked up by the RewardID held at that moment.
    /// </summary>
    IEnumerator SetReward(AchievementManager.Data data)
    {
        if (data.Info.RewardID == 0)
        {
            bool Requesting = true;
            RM.GetEventInfo(data.IDx - 100000000).RequestSuccess((rm) => {
                Requesting = false;
            });
            while (Requesting)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        var Rewards = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", data.Info.RewardID);

        ctrlRewardGrid RewardGrid = _rewardGridObject.GetComponent<ctrlRewardGrid>();
        // The grid is shown only when it has a ctrlRewardGrid and at least one reward. Entries are
        // added one at a time, and each addition is awaited.
        if (RewardGrid != null && Rewards.Count > 0)
        {
            rootGridReward.gameObject.SetActive(true);
            for (int i = 0; i < Rewards.Count; i++)
            {
                yield return StartCoroutine(RewardGrid.ItemAdd(Rewards[i], true));
            }
        }
    }

    public override IEnumerator SetData(CT_QuestInfos.Row data)
    {
        if (data == null)
            yield break; ;

        StartCoroutine(base.SetData(data));

        lblAchievementDesc.text = data.Description;

        StartCoroutine(SetReward(data));
    }

    /// <summary>
    /// Quest rewards need no server request; the grid is filled directly from the quest's RewardID.
    /// </summary>
    IEnumerator SetReward(CT_QuestInfos.Row data)
    {
        if (data == null)
            yield break;

        var Rewards = CT_RewardInfos.I.Finds<CT_RewardInfos.Row>("RewardlID", data.RewardID);

        ctrlRewardGrid RewardGrid = _rewardGridObject.GetComponent<ctrlRewardGrid>();
        if (RewardGrid != null && Rewards.Count > 0)
        {
            rootGridReward.gameObject.SetActive(true);
            for (int i = 0; i < Rewards.Count; i++)
            {
                yield return StartCoroutine(RewardGrid.ItemAdd(Rewards[i], true));
            }
        }
    }

    /// <summary>
    /// Unlike the base method, this forwards even when no data is set, but not while the row is
    /// inactive.
    /// </summary>
    public override void MsgClickReceive()
    {
        if (gameObject.activeSelf == false)
            return;

        if (null != _targetObject && false == string.IsNullOrEmpty(_clickRecvFunc))
        {
            _targetObject.SendMessage(_clickRecvFunc, this);
        }
    }
}
