/*
 * Runs the event dungeon list screen. Initialize copies the event's dungeon rows into
 * currBattleList, counts how many have clear records, and reads two boss enemy IDs from the first
 * dungeon. It then opens the coin and main menu dialogs in a disabled state and runs
 * InitializeSync, which loads the artwork, binds the scrolling list to currBattleList, shows the
 * coin count and schedules the scroll position. Each list item gets this object and the method
 * name ProcMsgNormalReceive, so a row click comes back here and may go on to EnterBattle. Shutdown
 * hides the dialogs, releases and destroys items, then nulls the lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;    
using Mosframe;
using Mosframe.Linq;
using SSL;

public class layoutEventDungeonList : sslLayoutUnit
{
    /// <summary>
    /// Set by the Show callback in Initialize; the `as` cast can leave it null, so every use checks
    /// it first.
    /// </summary>
    protected unitDMainMenu dialogMainMenu;

    [SerializeField]
    private GameObject prefEventDungeonListItem;
    [SerializeField]
    private UITexture       texBackground;
    [SerializeField]
    private string          texBackgroundName           = string.Empty;
    [SerializeField]
    private string          guideImageName;
    [SerializeField]
    private GameObject      layerNormalList;
    [SerializeField]
    private UITexture       textureEncounter;
    [SerializeField]
    private UILabel         inputItemCount;
    [SerializeField]
    private GameObject      btnIcon;
    [SerializeField]
    private UISprite        inputIcon;
    [SerializeField]
    private UILabel         inputEventTitle;
    [SerializeField]
    private UIDraggablePanel2 _draggable;   

    #region Variable
    /// <summary>
    /// Row picked by the last ProcMsgNormalReceive call; EnterBattle reads it later, possibly from
    /// the confirm dialog's callback.
    /// </summary>
    private CT_DungeonInfos.Row enterBattleData = null;
    private List<GameObject> ActiveTabList      = new List<GameObject>();
    List<GameObject> InstNormalLists = new List<GameObject>();
    /// <summary>
    /// List position N in the scroll view shows currBattleList[N], and SetScrollItemPos looks rows
    /// up by the same index.
    /// </summary>
    public List<CT_DungeonInfos.Row> currBattleList = new List<CT_DungeonInfos.Row>();

    /// <summary>
    /// Coin count read in InitializeSync, shown with thousands separators and passed on to the icon
    /// info popup.
    /// </summary>
    int m_ItemCount;
    /// <summary>
    /// Stays 0 when no boss is found; the info popups return early on 0, and InitializeSync uses
    /// this ID to pick the encounter art.
    /// </summary>
    int m_MonsterID;
    int m_SMonsterID;
    protected unitDCoinCollection dialogCoin = null;
    /// <summary>
    /// Number of listed dungeons with a clear record; SetScrollItemPos uses it as the scroll row
    /// and may overwrite it with a clamped value.
    /// </summary>
    int ClearedCount = 0;
    #endregion

    public override IEnumerator Initialize()
    {
        yield return StartCoroutine(base.Initialize());

        // Emptied first so a second Initialize does not add the rows twice.
        currBattleList.Clear();
        
        List<CT_DungeonInfos.Row> listDungeonR =  DB_EventDungeon.I.GetDungeonInfos();

        // A null list ends Initialize here, so the dialogs and InitializeSync never run.
        if(listDungeonR == null)
        {        
            yield break;
        }
        
        foreach(CT_DungeonInfos.Row dungeonR in listDungeonR)
        {
            // Null rows are skipped, so currBattleList can be shorter than listDungeonR.
            if(dungeonR != null)
            {
                currBattleList.Add(dungeonR);

                // A dungeon counts as cleared when its archive row exists with Count of 1 or more;
                // rows with Count 0 are ignored.
                DB_ClearDungeonArchive.Row ClearedDungeon = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID",dungeonR.DungeonID);
                if (ClearedDungeon != null && ClearedDungeon.Count >= 1)
                {
                    ClearedCount++;
                }
            }
        }


        // Both boss lookups read listDungeonR[0], so they are skipped for an empty dungeon list;
        // only a null list stops above. The boss shown for the whole screen is the last enemy in the
        // first dungeon's BM group.
        if (listDungeonR.Count > 0)
        {
        CT_EnemyGroupInfos.Row enemyBMGroup = CT_EnemyGroupInfos.I[listDungeonR[0].BMGroupID];
        List<CT_EnemyListInfos.Row> enemyBMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyBMGroup.GeneralListID);
        if (enemyBMList != null)
        {
            CT_EnemyListInfos.Row groupR = enemyBMList.Last();

            m_MonsterID = (int)groupR.EnemyID;
        }
        // The GM group is handled the same way; its last enemy goes to m_SMonsterID, which
        // SetSpecialInfoPopup reads.
        CT_EnemyGroupInfos.Row enemyGMGroup = CT_EnemyGroupInfos.I[listDungeonR[0].GMGroupID];
        List<CT_EnemyListInfos.Row> enemyGMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyGMGroup.GeneralListID);
        if (enemyGMList != null)
        {
            CT_EnemyListInfos.Row groupR = enemyGMList.Last();

            m_SMonsterID = (int)groupR.EnemyID;
        }
        }

        // Each dialog is found through the Guid passed to the callback and disabled right away;
        // LayoutEnable turns it on later.
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CoinCollection, (Guid createGuid) =>
        {
            dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
            if(dialogCoin != null)
                dialogCoin.DialogDisable();
        }));

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.MainMenu, (Guid createGuid) =>
        {
            dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
            if (dialogMainMenu != null)
                dialogMainMenu.DialogDisable();
        }));

        // Runs only after both dialogs exist, so the screen is fully built when it finishes.
        yield return StartCoroutine(InitializeSync());
    }

    /// <summary>
    /// Order matters: hide the dialogs, release each item before destroying it, clear and null the
    /// lists, and call base.Shutdown last. Code that runs after this must not touch the nulled
    /// lists.
    /// </summary>
    public override IEnumerator Shutdown()
    {
        if (dialogMainMenu != null)
        {
            dialogMainMenu.Hide();
        }

        if (dialogCoin != null)
        {
            dialogCoin.Hide();
        }
        
        if (InstNormalLists.Count != 0)
        {
            for (int i = 0; i < InstNormalLists.Count; ++i)
            {
                ctrlEventDungeonListItem battleListItem = InstNormalLists[i].GetComponent<ctrlEventDungeonListItem>();
                if (battleListItem != null)
                {
                    // Each item's Release finishes before the item is destroyed, so items are torn
                    // down one at a time.
                    yield return StartCoroutine(battleListItem.Release());
                }

                DestroyImmediate(InstNormalLists[i], true);
            }
        }
        InstNormalLists.Clear();
        InstNormalLists = null;

        prefEventDungeonListItem = null;

        currBattleList.Clear();
        currBattleList = null;

        yield return StartCoroutine(base.Shutdown());
    }

    /// <summary>
    /// 활성화 시점의 호출.
    /// </summary>
    public override void LayoutEnable()
    {
        sslProcess.I.Sound.Play_SoundBG(21, null, null);

        if (dialogMainMenu != null)
            dialogMainMenu.DialogEnable();

        if(dialogCoin != null)
            dialogCoin.DialogEnable();

        base.LayoutEnable();
    }

    /// <summary>
    /// 비활성화 시점의 호출.
    /// </summary>
    public override void LayoutDisable()
    {
        if (dialogMainMenu != null)
            dialogMainMenu.DialogDisable();

        if (dialogCoin != null)
            dialogCoin.DialogDisable();

        // Turns click input back on when the layout goes inactive, as the message handlers do on
        // their exit paths.
        sslProcess.I.GetInput.SetClickAllowAll();

        base.LayoutDisable();
    }

    protected override void Awake()
    {
        base.Awake();

        // Checks that the serialized references are set. When any is missing it only logs an
        // error, and start-up continues.
        if (prefEventDungeonListItem != null
                && inputItemCount != null
                && btnIcon != null
                && inputIcon != null
                && textureEncounter != null
                && !string.IsNullOrEmpty(texBackgroundName)
                && texBackground != null
                && inputEventTitle != null
            )
        {
            return;
        }

        Debug.LogError("layoutEventDungeonList in not Valid");
    }

    IEnumerator InitializeSync()
    {
        // The background comes from the dungeon whose LandMarkID matches the first event row; if
        // there is no match, the serialized name is kept.
        DB_EventDungeon.Row eventR = DB_EventDungeon.I.GetValueByIndex(0) as DB_EventDungeon.Row;
        if (eventR != null)
        {
            CT_DungeonInfos.Row dungeonR = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("LandMarkID",eventR.LandMarkID);
            if (dungeonR != null)
            {
                texBackgroundName = dungeonR.BackGroundImage;
            }
        }

        if (texBackground != null && !string.IsNullOrEmpty(texBackgroundName))
        {
            // The bundle must be loaded before GetBundleAsset can return the material.
            yield return StartCoroutine(base.LoadBundle(ePathT.Tex2DDungeon, texBackgroundName));

            Material matBackground = base.GetBundleAsset<Material>(ePathT.Tex2DDungeon, texBackgroundName);
            if (matBackground != null && texBackground != null)
            {
                // A new material with the named shader is made each time, and only the texture is
                // taken from the bundle material.
                texBackground.material      = new Material(Shader.Find("Unlit/Transparent Colored"));
                texBackground.mainTexture   = matBackground.mainTexture;
            }
        }

        // If the boss enemy or its card is missing, every later step is skipped: encounter art,
        // list binding, coin count, icon, title and scroll position.
        CT_EnemyInfos.Row monsterR = CT_EnemyInfos.I[m_MonsterID];
        if (monsterR == null)
            yield break;

        CT_CardInfos.Row cardR = CT_CardInfos.I[monsterR.CardID];
        if (cardR == null)
            yield break;
        
        yield return StartCoroutine(base.LoadBundle(ePathT.CardPng, cardR.EncounterImage));

        Material matEncounter = base.GetBundleAsset<Material>(ePathT.CardPng, cardR.EncounterImage);

        if (matEncounter != null)
        {
            textureEncounter.material       = matEncounter;
            textureEncounter.mainTexture    = matEncounter.mainTexture;
        }

        // Made active even when no material was found, keeping whatever texture it had before.
        textureEncounter.gameObject.SetActive(true);        

        // Sets the row count to currBattleList.Count; for a row at index 3, the callback fills it
        // from currBattleList[3].
        _draggable.Init(currBattleList.Count, (item, index) => {
            ctrlEventDungeonListItem script = item.Target.GetComponent<ctrlEventDungeonListItem>();
            StartCoroutine(script.SetEventDungeonListItem(currBattleList[index], index));
        });

        // Passes this GameObject and the handler name to each item, with DungeonType.Event;
        // renaming ProcMsgNormalReceive breaks row clicks.
        _draggable.NotRefreshData((item, index) => {
            ctrlEventDungeonListItem script = item.Target.GetComponent<ctrlEventDungeonListItem>();
            StartCoroutine(script.Init(gameObject, "ProcMsgNormalReceive", Table.Enumerations.DungeonType.Event));
        });
        
        CharacterRefMainData charMainData = DB_Character.O.GetCharacterRefMainData();

        m_ItemCount = charMainData.CollectCoin;

        // The N0 format adds group separators with no decimals, so 12345 shows as 12,345 (the
        // separator depends on culture).
        inputItemCount.text = string.Format("{0:N0}", m_ItemCount);

        // True puts layerNormalList at local z 0; false would push it back to z 2000.
        SetPanelPos(true, layerNormalList);

        StartCoroutine(UpdateList(true));


        // Icon and title are set only when an active season and its coin info exist; otherwise the
        // prefab's values stay.
        DB_Season.Row collectCoinSeasonInfo = DB_Season.I.GetActiveEvent<DB_Season.Row>();
        if(collectCoinSeasonInfo != null)
        {
            CT_CollectCoinInfos.Row collectCoinInfo = CT_CollectCoinInfos.I[collectCoinSeasonInfo.Attribute.CoinID];
            if(collectCoinInfo != null)
            {
                yield return StartCoroutine(LoadBundle(ePathT.Atlas, collectCoinInfo.Atlas));

                UIAtlas atlas = base.GetBundleAsset<UIAtlas>(ePathT.Atlas, collectCoinInfo.Atlas);

                if(atlas != null)
                {
                    inputIcon.atlas = atlas;
                    inputIcon.spriteName = collectCoinInfo.CollectionItemIcon;
                }

                inputEventTitle.text = Localization.Get(collectCoinInfo.EventDungeonName);
            }
        }

        // Called by name after 0.3 seconds, so renaming SetScrollItemPos stops it with no compile
        // error.
        Invoke("SetScrollItemPos",0.3f);

        yield return null;
    }

    /// <summary>
    /// Resets the scroll, then moves it by whole cell heights so the wanted row is near the top.
    /// The move is clamped to Count - 5 so the last rows fill the view: with 12 dungeons and the
    /// current one at index 9, the view moves 7 rows.
    /// </summary>
    void SetScrollItemPos()
    { 
         _draggable.ResetPosition();

         // Uses the current landmark's dungeon type to find the dungeon last entered; if that
         // DungeonID is not in currBattleList, the view stays at its reset position.
         if(DB_Dungeon.I.GetDungeonData().ContainsKey(sslProcess.I.dataLocal.current_LandMark.DungeonType))
         {
             DungeonData currentStageData = DB_Dungeon.I.GetDungeonData()[sslProcess.I.dataLocal.current_LandMark.DungeonType];

             for(int i=0; i<currBattleList.Count; i++)
             {
                 if(currentStageData.DungeonID == currBattleList[i].DungeonID)
                 {
                 	if(i >= currBattleList.Count - 5)
                 	{
                 		// Changing the loop index here is harmless because the loop breaks right
                 		// after the move.
                 		i = currBattleList.Count - 5;
                 	}
                 	
                    _draggable.MoveRelative(new Vector3(0, i * _draggable.CellHeight , 0));
                 	break;
                 }
             }
         }
         else
         {
         	// With no dungeon data, it scrolls to the cleared count instead: 10 dungeons and 7
         	// cleared gives 5 rows, and the field keeps the clamped value.
         	if(ClearedCount >= currBattleList.Count - 5)
         	{
         		ClearedCount = currBattleList.Count - 5;
         	}
         	
         	_draggable.MoveRelative(new Vector3(0, ClearedCount * _draggable.CellHeight , 0));
         }
         	
    }

    private void SetPanelPos(bool isFront, GameObject panelObj)
    {
        if (isFront)
            panelObj.transform.localPosition = new Vector3(0, 0, 0);
        else
            panelObj.transform.localPosition = new Vector3(0, 0, 2000);
    }

    public IEnumerator UpdateList(bool first = false)
    {
        yield return null;
    }

    /// <summary>
    /// Stores the row, then checks it with CheckDungeonLast. When that returns false, a confirm
    /// dialog opens with EnterBattle as confirm and SetClickAllowAll as cancel; otherwise it enters
    /// the dungeon straight away.
    /// </summary>
    public void ProcMsgNormalReceive(CT_DungeonInfos.Row data)
    {
        enterBattleData = data;

        if (!DB_Dungeon.I.CheckDungeonLast((int)enterBattleData.DungeonID,Table.Enumerations.DungeonType.Event))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutAdventure2"), Localization.Get("common0"), Localization.Get("common1"), EnterBattle, sslProcess.I.GetInput.SetClickAllowAll, null, eNpcPopupT.NpcPopup_Tina,false));
        }
        else
        {
            EnterBattle();
        }
    }

    public void Cancel_EnterDungeon()
    {
            sslProcess.I.GetInput.SetClickAllowAll();
    }
    
    /// <summary>
    /// Only after the server request succeeds does it reset the local result flags and set the
    /// landmark, the dungeon, and the return stage to this screen. Then it changes to the dungeon
    /// layout. With no row stored, it only turns clicks back on.
    /// </summary>
    public void EnterBattle()
    {
        if (enterBattleData != null)
        {
            RM.InEventDungeon((int)enterBattleData.DungeonID).RequestSuccess((rm) =>
            {
                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear = false;
                sslProcess.I.dataLocal.IsOut = false;
                sslProcess.I.dataLocal.IsWinLose = false;
                sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[enterBattleData.LandMarkID];
                sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[enterBattleData.DungeonID];
                sslProcess.I.dataLocal.ReturnStage = eLayOutInst.EventDungeonList;
                sslProcess.I.Layer.Change(eLayOutInst.Dungeon);
            });
        }
        else
        {
            sslProcess.I.GetInput.SetClickAllowAll();
        }
    }

    /// <summary>
    /// Show callback from MsgInfoPopup; when m_MonsterID is 0 it returns before the click-allow
    /// call at the end.
    /// </summary>
    private void SetInfoPopup(System.Guid id)
    {
        if(m_MonsterID == 0)
        {
            return;
        }

        unitDDailyDungeonInfo script = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();

        if (script != null)
        {
            sslProcess.I.Sound.Play_Sound(100, null, null);
            script.SettingByMonster(m_MonsterID);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Same as SetInfoPopup but uses the GM boss ID, and it never calls SetClickAllowAll.
    /// </summary>
    private void SetSpecialInfoPopup(System.Guid id)
    {
        if(m_SMonsterID == 0)
        {
            return;
        }

        unitDDailyDungeonInfo script = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();

        if (script != null)
        {
            sslProcess.I.Sound.Play_Sound(100, null, null);
            script.SettingByMonster(m_SMonsterID);
        }
    }

    /// <summary>
    /// Gives the icon info dialog the coin count read during InitializeSync.
    /// </summary>
    private void SetIconInfoPopup(System.Guid id)
    {
        unitDEventDungeonIconInfo script = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDEventDungeonIconInfo>();
        if (script != null)
        {
            sslProcess.I.Sound.Play_Sound(100, null, null);
            script.Setting(m_ItemCount);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    public void SetBackgroundHFlip(bool flip)
    {
        if (flip)
            texBackground.flip = UIBasicSprite.Flip.Horizontally;
        else
            texBackground.flip = UIBasicSprite.Flip.Nothing;
    }

    public void OnMsg_ItemPosChange()
    {
        StartCoroutine(UpdateList());
    }

    /// <summary>
    /// Empties ActiveTabList on every tab message; the sound plays only for the tab named
    /// category_normal.
    /// </summary>
    public void MsgSelectedTab(GameObject sender)
    {
        ActiveTabList.Clear();

        if (sender.name == "category_normal")
            sslProcess.I.Sound.Play_Sound(100, null, null);
  
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    public void MsgClickGuidePopup()
    {
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Show does not return the new dialog's id, so GetLastID is read right after it; an empty Guid
    /// means no dialog, so clicks are allowed again and it stops.
    /// </summary>
    IEnumerator OpenGuidePopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ImagePopup, null,true));
        Guid guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        if (guideDialogID == Guid.Empty)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        unitDImagePopup GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;
        if (GuidePopup != null)
        {
            List<string> imageList = new List<string>();
            imageList.Add(guideImageName);

            yield return StartCoroutine(GuidePopup.SetLossyImage(ePathT.Tex2DBack, imageList, null));
        }
        sslProcess.I.GetInput.SetClickAllowAll();
        yield return null;
    }

    /// <summary>
    /// Show is started without waiting, and the background flips horizontally in the same frame the
    /// popup opens.
    /// </summary>
    public void MsgInfoPopup()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.DailyDungeonInfo, (Guid id) => SetInfoPopup(id),true));
        SetBackgroundHFlip(true);
    }

    public void MsgEventInfoPopup()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(OpenEventInfo());
    }

    /// <summary>
    /// Same steps as OpenGuidePopup, but the image is loaded from the active event row's URL; with
    /// no active event the popup stays empty.
    /// </summary>
    IEnumerator OpenEventInfo()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.ImagePopup, null,true));
        Guid guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        if (guideDialogID == Guid.Empty)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        unitDImagePopup GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;
        if (GuidePopup != null)
        {
            DB_EventDungeon.Row eventInfo = DB_EventDungeon.I.GetActiveEvent<DB_EventDungeon.Row>(); 
            if(eventInfo != null)
            {
                yield return StartCoroutine(GuidePopup.LoadTexture(eventInfo.URL));
            }
        }
        sslProcess.I.GetInput.SetClickAllowAll();
        yield return null;
    }

    public void MsgStoryPopup()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        StartCoroutine(StoryPopupOpen());
    }

    /// <summary>
    /// Uses the first event dungeon's QuestStoryID; each exit path calls SetClickAllowAll.
    /// </summary>
    IEnumerator StoryPopupOpen()
    {
        List<CT_DungeonInfos.Row> listDungeonR =  DB_EventDungeon.I.GetDungeonInfos();

        if(listDungeonR.Count <= 0)
        {        
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        CT_QuestStoryInfos.Row questStroyInfo = CT_QuestStoryInfos.I[listDungeonR[0].QuestStoryID];

        if(questStroyInfo == null)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.StoryPopup,null,true));

        Guid storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;

        if(storyPopup != null)
        {
            // Opens the story at the story row's SceneNo1, with no GameObject passed in.
            storyPopup.Setting((int)questStroyInfo.QuestStoryID, (int)questStroyInfo.SceneNo1, (GameObject)null);
        }

        sslProcess.I.GetInput.SetClickAllowAll();
    }

    /// <summary>
    /// Leaves this screen for the coin ranking layout instead of opening a dialog.
    /// </summary>
    public void MsgIconCountPopup()
    {
        sslProcess.I.Sound.Play_Sound(100, null, null);
        sslProcess.I.Layer.Change(eLayOutInst.CollectionCoinRank);
    }
}
