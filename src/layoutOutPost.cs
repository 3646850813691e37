/*
 * Builds the outpost screen for the player's current landmark. Initialize creates the coin and
 * main menu dialogs disabled, then waits for InitializeSync, which loads the landmark's dungeon
 * rows, sets the blurred background from the first row and spawns one grid item per row. It then
 * starts InitializeAsync without waiting for it; that coroutine loads the encounter image of the
 * first dungeon's lead enemy and creates the dungeon info popup. Clicking an item stores its row
 * through MsgOutpostDungeonIn and opens that popup, whose confirm callback
 * MsgOutpostDungeonConfirm checks the level requirement. Shutdown releases and destroys the items
 * and hides the dialogs.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using SSL;
using static Table.Enumerations;
using Dorvaria.Japan;

public class layoutOutPost : sslLayoutUnit {

    #region ===== Inspector Data =====
    [SerializeField] private GameObject layerGrid = null;
    [SerializeField] private GameObject prefOutpostItem = null;
    [SerializeField] private UITexture background = null;
    [SerializeField] private UITexture monsterTex = null;
    #endregion

    #region ===== Logical Data =====

    /// <summary>
    /// Card id of the monster shown in monsterTex, passed to the info popup by IEnumSetMyRankingOK.
    /// It stays 0 if InitializeAsync has not reached it yet or stopped because no enemy list row
    /// was found.
    /// </summary>
    private int monsterCardId;

    /// <summary>
    /// Grid items created by StartEnable. This layout owns them, and Shutdown releases and destroys
    /// them.
    /// </summary>
    private List<UnityEngine.GameObject> InstList = new List<UnityEngine.GameObject>();

    /// <summary>
    /// Dungeon rows for the current landmark. Index 0 supplies both the background and the monster,
    /// so the landmark must have at least one row.
    /// </summary>
    private List<CT_DungeonInfos.Row> dungeonInfo;
    /// <summary>
    /// Row chosen by the last item click. MsgOutpostDungeonConfirm reads it, so an item must have
    /// been clicked before the confirm callback runs.
    /// </summary>
    private CT_DungeonInfos.Row selectedDungeonInfo;

    protected unitDMainMenu dialogMainMenu = null;
    protected unitDCoinCollection dialogCoin = null;
    protected unitDOPDungeonInfoPopup dialogOPDungeonInfoPopup = null;

    protected Guid dialogRankingID = Guid.Empty;

    #endregion

    #region ===== MonoDevelop Methods =====

    /// <summary>
    /// The order matters: the coin and main menu dialogs must exist before LayoutEnable uses them,
    /// and the grid must be built before Initialize returns. The monster image and info popup may
    /// still be loading when it returns.
    /// </summary>
    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // The callback receives the new dialog's Guid and resolves it through Find. The dialog is
        // disabled at once and only enabled again by LayoutEnable.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection, (Guid createGuid) =>
        {
            this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection; 
            if (null != this.dialogCoin) 
                this.dialogCoin.DialogDisable();
        }, false));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu, (Guid createGuid) =>
        {
            dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
            if (null != dialogMainMenu) dialogMainMenu.DialogDisable();
        }, false));

        yield return StartCoroutine(this.InitializeSync());
        // This call is not yielded, so InitializeAsync runs alongside the rest of the layout's
        // start-up. This is why code touching dialogOPDungeonInfoPopup checks it for null.
        StartCoroutine(this.InitializeAsync());
    }

    public override IEnumerator Shutdown()
    {
        if (InstList.Count != 0)
        {
            for (int i = 0; i < InstList.Count; i++)
            {
                ctrlOutpost_Item opDItem = InstList[i].GetComponent<ctrlOutpost_Item>();
                if (null != opDItem)
                {
                    // Each item's Release coroutine finishes before its object is destroyed, so
                    // the item can tidy up while it still exists.
                    yield return StartCoroutine(opDItem.Release());
                }
                DestroyImmediate(InstList[i], true);
            }

            // Clearing the list means a repeated Shutdown finds no items to release.
            InstList.Clear();
        }

        // The main menu and coin dialogs must exist; the info popup is only created at the end of
        // InitializeAsync, so it may be missing.
        dialogMainMenu.Hide();
        dialogCoin.Hide();
        if (null != dialogOPDungeonInfoPopup)
            dialogOPDungeonInfoPopup.Hide();

        yield return StartCoroutine(base.Shutdown());
    }

    public override void LayoutEnable()
    {
        // No null checks here, so Initialize must already have completed both Show callbacks.
        dialogMainMenu.DialogEnable();
        dialogCoin.DialogEnable();

        // Plays the title background track whenever this layout is shown.
        sslProcess.I.Sound.Play_SoundBG((int)Table.Enumerations.Sound_Kind.Title_BG, null, null); 
        base.LayoutEnable();        
    }

    public override void LayoutDisable()
    {
        if (null != dialogMainMenu)
            dialogMainMenu.DialogDisable();
        if (null != dialogCoin)
            dialogCoin.DialogDisable();
        if (null != dialogOPDungeonInfoPopup)
            dialogOPDungeonInfoPopup.DialogDisable();

        base.LayoutDisable();
    }

    #endregion

    #region ===== Unity Life Cycle ===== 
    protected override void Awake()
    {
        base.Awake();

        if (null != layerGrid && null != prefOutpostItem && null != background && null != monsterTex)
        {
        }
    }

    #endregion

    #region ===== Private Methods =====

    private IEnumerator InitializeSync()
    {
        dungeonInfo = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", sslProcess.I.dataLocal.current_LandMark.LandMarkID);

        #region ===== Background =====
        // The bundle must be fully loaded before GetBundleAsset reads the same path and name on
        // the next line.
        yield return StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, dungeonInfo[0].BackGroundImage, true));
        Material matBack = GetBundleAsset<Material>(ePathT.Tex2DDungeon, dungeonInfo[0].BackGroundImage, true);
        if (null != matBack)
        {
            background.material = matBack;
            // The texture is copied from the material so that the UITexture draws it.
            background.mainTexture = matBack.mainTexture;
        }
        ShaderImageBlurCode shaderBlur = background.GetComponent<ShaderImageBlurCode>();
        if (null != shaderBlur)
        {
            shaderBlur.SetProcess(0f, 0.1f);
        }
        #endregion
        // Waited on so that every grid item exists before Initialize goes on.
        yield return StartCoroutine(StartEnable());
    }

    private IEnumerator InitializeAsync()
    {
        #region ===== Monster =====
        // Lookup chain: first dungeon's BMGroupID gives the enemy group row, its GeneralListID
        // with Num 1 gives the enemy list row, and its EnemyID gives the enemy row. For example,
        // CardID 1203 loads "Encounter_1203".
        CT_EnemyGroupInfos.Row enemyGroupInfoR = CT_EnemyGroupInfos.I[dungeonInfo[0].BMGroupID];
        CT_EnemyListInfos.Row enemyListInfoR = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new string[] { "EnemyListID", "Num" }, new System.Object[] { enemyGroupInfoR.GeneralListID, 1 });

        // If no list row matches, the coroutine ends here: no monster image appears, the info
        // popup is never created, and monsterCardId stays 0.
        if (null == enemyListInfoR)
            yield break;

        CT_EnemyInfos.Row monsterInfo = CT_EnemyInfos.I[enemyListInfoR.EnemyID];

        yield return StartCoroutine(LoadBundle(ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true));
        Material matMonster = GetBundleAsset<Material>(ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true);
        this.monsterCardId = (int)monsterInfo.CardID;

        if (null != matMonster)
        {
            // A new TweenScale is added from zero to one over 0.1 seconds. ResetToBeginning sets
            // the scale to zero, so the image grows in from nothing.
            TweenScale TScale = monsterTex.gameObject.AddComponent<TweenScale>();
            TScale.enabled = true;
            TScale.duration = 0.1f;
            TScale.from = Vector3.zero;
            TScale.to = Vector3.one;
            TScale.ResetToBeginning();

            monsterTex.material = matMonster;
            monsterTex.mainTexture = matMonster.mainTexture;
        }
        #endregion

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.OPDungeonInfoPopup, null, false));
        // The popup is found through GetLastID. This relies on no other dialog being shown between
        // Show and this call.
        Guid dialogOPDungeonInfoPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        dialogOPDungeonInfoPopup = sslProcess.I.Layer.GetDialogAgent().Find(dialogOPDungeonInfoPopupID) as unitDOPDungeonInfoPopup;
        if (null != dialogOPDungeonInfoPopup)
            dialogOPDungeonInfoPopup.DialogDisable();
        yield return null;
    }

    private IEnumerator StartEnable()
    {
        int step = 1;
        // Re-queries the same rows into a local list that hides the field, so the items follow the
        // query order.
        List<CT_DungeonInfos.Row> dungeonInfo = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", sslProcess.I.dataLocal.current_LandMark.LandMarkID);        

        foreach (CT_DungeonInfos.Row dungeonData in dungeonInfo)
        {
            GameObject objItem = NGUITools.AddChild(layerGrid, prefOutpostItem);
            // When AddChild returns null, the row is skipped, but step still advances, so item
            // names keep matching row positions ("opItem-1", "opItem-2", and so on).
            if (null != objItem)
            {
                InstList.Add(objItem);
                objItem.gameObject.name = string.Format("opItem-{0}", step);

                // A row missing from the outpost data stops the whole coroutine. Its item is
                // already in InstList but never set up, later rows get no item, and the grid is
                // not repositioned.
                if (!DB_Base.GetOutpostDungeonData().ContainsKey((int)dungeonData.DungeonID))
                    yield break;

                ctrlOutpost_Item opItem = objItem.GetComponent<ctrlOutpost_Item>();
                if (null != opItem)
                {
                    // The item gets this object and the callback name "MsgOutpostDungeonIn", and
                    // reports its row back through that callback.
                    yield return StartCoroutine(opItem.Setting(gameObject, "MsgOutpostDungeonIn", dungeonData, step, DB_Base.GetOutpostDungeonData()[(int)dungeonData.DungeonID]));
                }
            }
            step++;                
        }

        UIGrid grid = layerGrid.GetComponent<UIGrid>();
        // The grid lays out the new children on its next update.
        grid.repositionNow = true;
    }
    #endregion

    #region ===== Message Methods =====

    public void MsgInfoPopup()
    {
        sslProcess.I.Sound.Play_Sound((int)Sound_Grp_KindOfTable.Commons, null, null);
        // The network lock stays on until IEnumSetMyRankingOK has finished showing the popup.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(eLoadingVis.Network, true));
        StartCoroutine(IEnumSetMyRankingOK());
    }

    IEnumerator IEnumSetMyRankingOK()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.OPInfoPopup, null, true));
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(eLoadingVis.Network);

        Guid dialogInfoID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        unitDOPInfoPopup dialogInfo = sslProcess.I.Layer.GetDialogAgent().Find(dialogInfoID) as unitDOPInfoPopup;

        // The monster card id comes from InitializeAsync and is 0 if that coroutine has not set it
        // yet.
        if (null != dialogInfo)
            dialogInfo.Setting(monsterCardId);
    }

    public void MsgRankingPopup()
    {
        sslProcess.I.Sound.Play_Sound((int)Sound_Grp_KindOfTable.Commons, null, null);
    }

    IEnumerator ProcClickShowRanking()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.RankingPopup, null, false));
    }

    public void MsgOutpostDungeonIn(CT_DungeonInfos.Row dungeonData)
    {
        selectedDungeonInfo = dungeonData;
        // The one shared info popup is reused for every dungeon. Its confirm calls
        // MsgOutpostDungeonConfirm, and it requires InitializeAsync to have created it.
        StartCoroutine(dialogOPDungeonInfoPopup.Setting(gameObject, "MsgOutpostDungeonConfirm", Localization.Get("PE0601")));
    }

    public void MsgOutpostDungeonConfirm()
    {
        // Example: LimitLevel 30 and character level 25 shows the notice with 30 formatted into
        // the localized text, then returns.
        if (selectedDungeonInfo.LimitLevel > (int)DB_Character.O.Level.Value)
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
                    string.Format(Localization.Get("layoutOutPost0"), selectedDungeonInfo.LimitLevel), Localization.Get("PE0451"), null, Localization.Get("PE0580"),
                    eNpcPopupT.NpcPopup_Khali));
            return;
        }
    }

    private void DungeonInOK()
    {
        // Example: 100 cards with MaxCard 100 counts as full. It opens the item-use popup if
        // slot-extend items remain, otherwise the card slot extend popup.
        if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
        {
            if (SSLUtil.GetRestSlotExtendItemCount() > 0)
                sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
            else
                sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
        }
    }

    #endregion
}
