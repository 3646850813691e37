/*
 * Shows one dungeon entry in a dungeon list and forwards clicks to its parent layout. Setting
 * stores the layout, the step index and the dungeon row. It then loads the row's list image from a
 * bundle, fills the step, Ki and level labels, and shows or hides the limits group. Whether the
 * entry is open depends on character level, on the clear archive and, for Soul dungeons, on
 * outpost status. A click passes the stored step index back through SelectDungeon.
 */
using Dorvaria.Japan;
using Mosframe;
using System.Collections;
using Table;
using static Table.Enumerations;
using UnityEngine;

public class ctrlHighDungeon_Item : sslControlUnit
{
    // Image
    [SerializeField]
    UITexture background;

    // Text
    [SerializeField]
    UILabel input_Ki;

    [SerializeField]
    UILabel input_Step;
    // Limits Group
    [SerializeField]
    GameObject root_Limits;

    [SerializeField]
    UILabel input_limit_lv;

    [SerializeField]
    UILabel input_is_open;
    
    private CT_DungeonInfos.Row dungeonInfo;
    private layoutHighDungeon parentLayout;
    /// <summary>
    /// Stays at int.MinValue until Setting assigns the step.
    /// </summary>
    private int idx = int.MinValue;
    private float timer = float.MinValue;

    public override IEnumerator Restore(System.Action SetFunction = null)
    {
        yield return StartCoroutine(base.Restore(SetFunction));
    }

    public override IEnumerator Release()
    {
        yield return StartCoroutine(base.Release());
    }

    public CT_DungeonInfos.Row DungeonInfo
    {
        get { return dungeonInfo; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Missing references are only logged, and execution continues.
        if (null == background || null == input_Ki || null == input_Step || null == root_Limits || null == input_limit_lv)
        {
            Debug.LogError("HighDungeon_Item is not Valid");
        }
    }

    /// <summary>
    /// 던전 아이템의 정보 설정
    /// </summary>
    public IEnumerator Setting(CT_DungeonInfos.Row data, int step, layoutHighDungeon layout)
    {
        parentLayout = layout;

        idx = step;

        this.dungeonInfo = data;

        // With null data, the layout and step are still stored but labels are left untouched.
        // MsgClickItem then takes its null branch.
        if (null == this.dungeonInfo)
        {
            yield break;
        }

        yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.DungeonListImage));

        Material matDungeon = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonInfo.DungeonListImage);

        // If the material is missing, the method stops here, so labels and the lock state keep
        // whatever values they had before.
        if (null == matDungeon)
            yield break;

        background.material = matDungeon;
        background.mainTexture = matDungeon.mainTexture;

        // The step is zero-based, so step 0 is shown as 1.
        input_Step.text = string.Format(Localization.Get("ctrlDailyDungeon_Item3"), step + 1);
        input_Ki.text = string.Format(Localization.Get("ctrlDailyDungeon_Item0"), data.SpendKi);


        // Soul dungeons show no level requirement and hide the input_is_open object.
        if (dungeonInfo.DungeonSubType == DungeonSubType.Soul)
        {
            input_limit_lv.text = string.Empty;
            input_is_open.gameObject.SetActive(false);
        }
        else
        {
            input_limit_lv.text = string.Format(Localization.Get("ctrlDailyDungeon_Item4"), data.LimitLevel);
            input_is_open.gameObject.SetActive(true);
        }

        // A locked dungeon always shows the limits group. For an open Soul dungeon, outpost status
        // decides instead.
        if (!CheckOpenDungeon(this.dungeonInfo))
        {
            root_Limits.SetActive(true);
        }
        else
        {
            if (dungeonInfo.DungeonSubType == DungeonSubType.Soul)
            {
                SetOutpostIdAndLockIcon();
            }
            else
            {
                root_Limits.SetActive(false);
            }
        }
    }

    // 영혼 던전에서 잠금 해제 
    private void SetOutpostIdAndLockIcon()
    {
        // LandMarkID is cast to int to look up the outpost. The limits group is hidden only while
        // its status is Ing.
        OutpostData outpostInstData = sslProcess.I.dataSingle.GetOutpostData((int)DungeonInfo.LandMarkID);
        SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostInstData);

        if (SSL.OutpostStatus.Ing == outpostStatus)
        {
            root_Limits.SetActive(false);
        }
        else
        {
            root_Limits.SetActive(true);
        }
    }

    private IEnumerator ShowLevelLimitNotice(int limitLv)
    {
        // The network lock is held for as long as the notice is open and released after it closes.
        // The message shows the stored row's LimitLevel.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network,true));
        yield return StartCoroutine(
            sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
            string.Format(Localization.Get("ctrlDailyDungeon_Item1"), dungeonInfo.LimitLevel),
            Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
    }

    /// <summary>
    /// 진입할수 있는 던전인지 체크
    /// </summary>
    public bool CheckOpenDungeon(CT_DungeonInfos.Row dungeonInfoR)
    {
        // Example: with LimitLevel 30 and character level 25 this returns false. At level 30 the
        // check passes.
        if (dungeonInfoR.LimitLevel > (int)DB_Character.O.Level.Value)
            return false;


        // A PreviousDC of 0 skips the archive lookups entirely.
        if (dungeonInfoR.PreviousDC == 0)
            return true;

        // Otherwise a dungeon already in the clear archive stays open; else the previous one must
        // appear there, and a missing row for it locks this one.
        DB_ClearDungeonArchive.Row rowO = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID", dungeonInfoR.DungeonID);

        if (null != rowO)
            return true;

        DB_ClearDungeonArchive.Row rowP = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID", dungeonInfoR.PreviousDC);

        if (null == rowP)
            return false;

        return true;
    }

    public void MsgClickItem()
    {
        sslProcess.I.Sound.Play_Sound(100);
        // The button is disabled before branching. Only the non-null branch enables it again,
        // while the null branch just restores click input.
        ButtonDisable();
        if (null == this.dungeonInfo)
        {
            sslProcess.I.GetInput.SetClickAllow(true,sslInputManager.KEY_EVENT);
        }
        else
        {
            // idx is the step passed to Setting.
            parentLayout.SelectDungeon(idx);
            ButtonEnable();
        }
    }
}
