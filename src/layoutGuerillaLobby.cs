/*
 * Builds the lobby screen for the active guerrilla event. Initialize preloads the coin and
 * main-menu dialogs hidden and gathers the event's dungeon rows into currBattleList. It also
 * counts the cleared dungeons and takes boss monster IDs from the first dungeon, then
 * InitializeSync loads the background and encounter art and binds the scrolling list. LayoutEnable
 * and LayoutDisable toggle the two preloaded dialogs before the base layout does its own toggling.
 * A tapped list item reports through ProcMsgNormalReceive, which confirms the choice or checks the
 * ticket limit before EnterBattle asks the server for entry and switches to the dungeon layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.Linq;
using Dorvaria.Japan;

public class layoutGuerillaLobby : sslLayoutUnit
{
	protected unitDMainMenu dialogMainMenu;
	protected unitDCoinCollection dialogCoin;
	
	[SerializeField] private UITexture texBackground;
	[SerializeField] private UITexture textureEncounter;
	[SerializeField] private UILabel   inputEventTitle;
	
	[SerializeField] private string texBackgroundName = string.Empty;
	
	[SerializeField] private UIDraggablePanel2 _draggable;
	[SerializeField] private string guideImageName;
	[SerializeField] private GameObject layerNormalList;
    [SerializeField] private UILabel Timer;
    [SerializeField] private UILabel clearCount;
    private List<GameObject> ActiveTabList = new List<GameObject>();
    /// <summary>
    /// Shutdown releases and destroys each entry here, then sets the list to null.
    /// </summary>
    private List<GameObject> InstNormalLists = new List<GameObject>();
    [SerializeField] private UILabel maxClearCount;

    [SerializeField] private GameObject btnStory;

    /// <summary>
    /// Initialize fills this from the event's dungeon rows and skips nulls; its positions are the
    /// indexes handed to the scroll panel's callbacks.
    /// </summary>
    List<CT_DungeonInfos.Row> currBattleList = new List<CT_DungeonInfos.Row>();
	/// <summary>
	/// ProcMsgNormalReceive sets this and EnterBattle reads it, possibly later, from the confirm
	/// dialog's callback.
	/// </summary>
	CT_DungeonInfos.Row enterBattleData;
	private int m_ItemCount;

	/// <summary>
	/// Holds the enemy ID of the last entry in the first dungeon's BM enemy list (m_SMonsterID does
	/// the same for the GM list). Zero means no ID was found, and the matching info popup then
	/// stays empty.
	/// </summary>
	private int m_MonsterID;
    private int m_SMonsterID;
    /// <summary>
    /// Counts the event dungeons with at least one recorded clear; SetScrollItemPos uses it as a
    /// scroll offset and may lower it.
    /// </summary>
    private int ClearedCount = 0;
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		
		// DIALOG 오브젝트를 호출해둔다.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection,
			delegate(System.Guid createGuid)
		{
			// 여기서는 내가 이전에 어디서 다이알로그를 열어두었는지 알지 못한다. 그러므로
			// 연결을 하는 과정이 여기에서 이루어져야한다.
			this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
			
			// 만약 다이얼로그가 생성이 되었다면 디스에이블티를 해야한다.
			// (로딩이 되자마자 렌더러가 비활성화가 되면 나중에 쉐이더 오류가 생긴다.)
			// (렌더러를 비활성화 하기 전에는 오브젝트가 로딩이 되어도 쉐이더 오류가 발생하지 않는다.)
			if(null != this.dialogCoin)
			{
				this.dialogCoin.DialogDisable();
			}
		}
		));
		
		// DIALOG 오브젝트를 호출해둔다.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu,
			delegate(System.Guid createGuid)
		{
			// 여기서는 내가 이전에 어디서 다이알로그를 열어두었는지 알지 못한다. 그러므로
			// 연결을 하는 과정이 여기에서 이루어져야한다.
			this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;

			// 만약 다이얼로그가 생성이 되었다면 디스에이블티를 해야한다.
			// (로딩이 되자마자 렌더러가 비활성화가 되면 나중에 쉐이더 오류가 생긴다.)
			// (렌더러를 비활성화 하기 전에는 오브젝트가 로딩이 되어도 쉐이더 오류가 발생하지 않는다.)
			if(null != this.dialogMainMenu)
			{
				this.dialogMainMenu.DialogDisable();
			}
		}
		));
		
        // Cleared before refilling so rows are not added twice.
        currBattleList.Clear();

        var listDungeonR = DB_GuerillaDungeon.I.GetDungeonInfos();
        // With no dungeons, Initialize stops here, so InitializeSync never runs and the list, art
        // and labels stay unset.
        if (listDungeonR == null || listDungeonR.Count == 0)
            yield break;

        foreach (var dungeonR in listDungeonR)
        {
            if (dungeonR != null)
            {
                currBattleList.Add(dungeonR);
                // A dungeon counts as cleared when its archive row exists with Count of 1 or more;
                // for example, 3 archived rows with Count at least 1 out of 8 dungeons gives
                // ClearedCount 3.
                DB_ClearDungeonArchive.Row clearedDungeon = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID", dungeonR.DungeonID);
                if (clearedDungeon != null && clearedDungeon.Count >= 1)
                    ClearedCount++;
            }
        }

        // Boss data comes only from the first dungeon in the list: its BM and GM groups each point
        // to a general enemy list, and the last entry of each list supplies the monster ID.
        CT_EnemyGroupInfos.Row enemyBMGroup = CT_EnemyGroupInfos.I[(long)listDungeonR[0].BMGroupID];

        List<CT_EnemyListInfos.Row> enemyBMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyBMGroup.GeneralListID);
        if (enemyBMList != null)
        {
            var groupR = enemyBMList.Last();
            m_MonsterID = (int)groupR.EnemyID;
        }

        CT_EnemyGroupInfos.Row enemyGMGroup = CT_EnemyGroupInfos.I[(long)listDungeonR[0].GMGroupID];

        List<CT_EnemyListInfos.Row> enemyGMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyGMGroup.GeneralListID);
        if (enemyGMList != null)
        {
            var groupR = enemyGMList.Last();
            m_SMonsterID = (int)groupR.EnemyID;
        }
        // Stores the first dungeon's landmark in shared local data; SetScrollItemPos later reads
        // its DungeonType, and the title label shows its localized Name.
        sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[(long)listDungeonR[0].LandMarkID];
        // A QuestStoryID of 0 hides the story button; otherwise the button keeps its current
        // state.
        if (listDungeonR[0].QuestStoryID.Value == 0)
            btnStory.SetActive(false);
		inputEventTitle.text = Localization.Get(sslProcess.I.dataLocal.current_LandMark.Name);

        yield return StartCoroutine(InitializeSync());
    }
	
	//############################################################################################
	// 활성화된 리소스들을 전부 환원 시킨다. 로딩패널 화면등의 상황에서 호출이 필요할 수 있다.
	//############################################################################################
	// 동적 할당된 자원을 해소 시킨다. (호출되고 나면 Initialize로 새로 시작해야한다.)
	//############################################################################################
	public override IEnumerator Shutdown()
	{
		// 할당 되었던 다이얼로그를 껏다 켜고 있으니까 (다이얼로그관리 책임이 레이아웃) 숨겨놨다가 나중에 푼다.
		// 다이얼로그의 관리가 레이아웃으로 되어있는 것은 각 레이아웃 프로세스는 다이얼로그의 출처가 어딘지 모르기 때문이다.
		// 각 레이아웃은 DIALOG가 자기 레이어의 내용작을 다음에 쓰기 때문에 이전 작업물을 다이얼로그 닫아준다고는 보지 않는다.
		// 예를 들어 DIALOG로 작업중일때 ALERT을 띄워서 DIALOG보다 더 깊은 곳에서 OPEN함수를 실행했다고 치면 OPEN의 오브젝트
		// 작업쌍은 ALERT에서 들어간 작업쌍이 된다. 이럴경우 OPEN함수에 마지막에 IDISPOSABLE해버린다. 그러므로 OPEN함수는 ALERT가
		// 이어서 쓰는 작업쌍이 된다. 여기서 DIALOG 띄운 작업은 없어지는 것이다. 그리고 이것은 레이아웃에서 GetDialogAgent로 외부에서 
		// 들고온 정본의 리스트만을 가지고 정리를 한다. DIALOG형식이 아니던, DIALOG안에 다이얼로그가 있는 것이든(있을수 없음), ALERT형식
		// OPEN이든, ALERT에 포함된 ALERT(있을수 없음). ALERT에 나온 OPEN(첨에 다이얼로그 내장형은 있을 수 없음), OPEN에 나온 ALERT
		// (첨에 ALERT에 나오는 OPEN은 있을수 없음) 등 다양한 호출의 절차에 의한 다이얼로그의 호출을, 당대의 레이아웃의 라이프사이클을
		// 기준으로 모든 다이얼로그 관리하고 종료시키땐 모든 다이얼로그를 셧다운 시킨다.
		if(null != this.dialogMainMenu){ this.dialogMainMenu.Hide(); }
		if(null != this.dialogCoin){ this.dialogCoin.Hide(); }
		
        if( 0 != InstNormalLists.Count)
        {
            for(int i=0; i < InstNormalLists.Count; i++ )
            {
                ctrlEventDungeonListItem battleListItem = InstNormalLists[i].GetComponent<ctrlEventDungeonListItem>();
                if(null != battleListItem){ yield return StartCoroutine(battleListItem.Release()); }
                // Each item's Release coroutine finishes before its GameObject is destroyed;
                // passing true to DestroyImmediate also permits destroying assets.
                DestroyImmediate(InstNormalLists[i], true);
            }
        }
        InstNormalLists.Clear(); InstNormalLists = null;

        currBattleList.Clear();
        currBattleList = null;
		
		// 로컬에서 관리되는 것들이 정리된 다음에 베이스에서 자기가 관리하던 것들을 정리한다. (레이차일드, 컴포넌트)
		yield return StartCoroutine(base.Shutdown());
	}
	
	public override void LayoutEnable()
	{
		// Starts the battle-map background music every time the layout is enabled.
		sslProcess.I.Sound.Play_SoundBG((int)SoundBG.Battle_Map);
		
		// ENABLE하기 전에 DISABLE된 다이얼로그를 활성화 시킨다.
		if(null != this.dialogMainMenu){ this.dialogMainMenu.DialogEnable(); }
		if(null != this.dialogCoin){ this.dialogCoin.DialogEnable(); }
		
		// 부모 객체의 ENABLE을 마지막 작업으로 사용한다.
		base.LayoutEnable();
	}
	public override void LayoutDisable()
	{
		// DISABLE 하기 전에 다이얼로그를 일단 무조건 비활성화 시킨다.
		if(null != this.dialogMainMenu){ this.dialogMainMenu.DialogDisable(); }
		if(null != this.dialogCoin){ this.dialogCoin.DialogDisable(); }
		
		// 부모 객체의 DISABLE을 마지막 작업으로 사용한다.
		base.LayoutDisable();
	}
	#region BASIC_CALLBACK
	// 생성시 호출
	protected override void Awake()
	{
		base.Awake();
	}
    /// <summary>
    /// Refreshes the remaining-time label every frame while the event instance exists.
    /// </summary>
    void LateUpdate()
    {
        if(DB_GuerillaDungeon.I != null)
            Timer.text = DB_GuerillaDungeon.I.GetRamainTimeString();
    }
	IEnumerator InitializeSync()
	{
        // The background comes from the event row at index 0: its LandMarkID finds the first
        // dungeon info with that landmark, and that row's BackGroundImage names the bundle.
        DB_GuerillaDungeon.Row Row = (DB_GuerillaDungeon.I.GetValueByIndex(0) as DB_GuerillaDungeon.Row);
        // 배경화면 텍스쳐 설정.
        if (Row != null)
        {
            CT_DungeonInfos.Row dungeon = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("LandMarkID", Row.LandMarkID);
            if (dungeon != null)
                texBackgroundName = dungeon.BackGroundImage;
        }
        if (null != texBackground && false == string.IsNullOrEmpty(texBackgroundName))
		{
			yield return StartCoroutine(this.LoadBundle(SSL.ePathT.Tex2DDungeon, texBackgroundName));
			// The bundle holds a Material, but only its main texture is used, placed on a new
			// material built with the Unlit/Transparent Colored shader.
			Material matBackground = this.GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, texBackgroundName);
			if(null != matBackground && null != texBackground)
			{
				texBackground.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}

        // A missing monster or card row ends the coroutine here, which also skips the list
        // binding, coin count, clear labels and scroll positioning below.
        var monsterR = CT_EnemyInfos.I[m_MonsterID];
        if (monsterR == null)
            yield break;

        var cardR = CT_CardInfos.I[(long)monsterR.CardID];
        if (cardR == null)
            yield break;

        yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, cardR.EncounterImage));
        Material matEncounter = this.GetBundleAsset<Material>(SSL.ePathT.CardPng, cardR.EncounterImage);
        if (null != matEncounter)
        {
            textureEncounter.material = matEncounter;
            textureEncounter.mainTexture = matEncounter.mainTexture;
        }
        textureEncounter.gameObject.SetActive(true);

        // Init receives the row count and a callback that fills a cell's ctrlEventDungeonListItem
        // with the row at the cell's index.
        this._draggable.Init(currBattleList.Count, (item, index) =>
        {
            ctrlEventDungeonListItem targetScript = item.Target.GetComponent<ctrlEventDungeonListItem>();
            StartCoroutine(targetScript.SetEventDungeonListItem(currBattleList[index], index));
        });
        // Each cell is wired to report taps to this object by method name, so the string must stay
        // the same as ProcMsgNormalReceive's name.
        this._draggable.NotRefreshData((item, index) =>
        {
            ctrlEventDungeonListItem targetScript = item.Target.GetComponent<ctrlEventDungeonListItem>();
            StartCoroutine(targetScript.Init(this.gameObject, "ProcMsgNormalReceive",Table.Enumerations.DungeonType.Guerrilla));
        });
		CharacterRefMainData charMainData = DB_Character.O.GetCharacterRefMainData();
		m_ItemCount = charMainData.CollectCoin;

        // Puts the list layer at z 0; passing false would push it back to z 2000.
        SetPanelPos(true, layerNormalList);
        DB_GuerillaDungeon.Row Guerilla = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
        // State is the event's clear count, shown against TicketCount; ProcMsgNormalReceive
        // compares the same two values.
        clearCount.text = Guerilla.State.Value.ToString();

        // A TicketCount of 999999 or more shows the localized PE0931 text instead of a number.
        if (Guerilla.TicketCount >= 999999)
            maxClearCount.text = Localization.Get("PE0931");
        else
            maxClearCount.text = (string)Guerilla.TicketCount;

        // Scroll positioning is delayed 0.3 seconds through Invoke by method name, so renaming
        // SetScrollItemPos breaks this call.
        Invoke("SetScrollItemPos", 0.3f);
        yield return null;
	}
	void SetScrollItemPos()
    {
        _draggable.ResetPosition();
        // If saved dungeon data exists for the current landmark's dungeon type, the list scrolls
        // to that dungeon's row; otherwise it scrolls by ClearedCount.
        if (DB_Dungeon.I.GetDungeonData().ContainsKey(sslProcess.I.dataLocal.current_LandMark.DungeonType))
        {
            DungeonData data = DB_Dungeon.I.GetDungeonData()[sslProcess.I.dataLocal.current_LandMark.DungeonType];
            for (int i = 0; i < currBattleList.Count; i++)
            {
                if (data.DungeonID == currBattleList[i].DungeonID)
                {
                    // The offset is capped at Count minus 5 so the list does not scroll past its
                    // last rows; for example, with 12 dungeons and a match at index 10, i becomes
                    // 7 and the panel moves 7 cell heights.
                    if (i >= currBattleList.Count - 5)
                        i = currBattleList.Count - 5;

                    _draggable.MoveRelative(new Vector3(0, i * _draggable.CellHeight, 0));
                    break;
                }
            }
        }
        else
        {
            // The fallback uses the same cap: 4 cleared out of 6 dungeons becomes 1.
            if (ClearedCount >= currBattleList.Count - 5)
                ClearedCount = currBattleList.Count - 5;

            _draggable.MoveRelative(new Vector3(0, ClearedCount * _draggable.CellHeight, 0));
        }
    }
    private void SetPanelPos(bool isFront, GameObject panelObj)
    {
        if (isFront)
            panelObj.transform.localPosition = new Vector3(0, 0, 0);
        else
            panelObj.transform.localPosition = new Vector3(0, 0, 2000);
    }
    public void ProcMsgNormalReceive(CT_DungeonInfos.Row data)
    {
        enterBattleData = data;

        // A dungeon that CheckDungeonLast rejects gets a confirm dialog, where OK runs EnterBattle
        // and cancel restores input; otherwise the active event's ticket limit is checked first.
        if (!DB_Dungeon.I.CheckDungeonLast((int)enterBattleData.DungeonID, Table.Enumerations.DungeonType.Guerrilla))
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutAdventure2"), Localization.Get("common0"), Localization.Get("common1"),
                                                                              EnterBattle, () => { sslProcess.I.GetInput.SetClickAllowAll(); }, null, SSL.eNpcPopupT.NpcPopup_Tina));
        }
        else
        {
            DB_GuerillaDungeon.Row Event = DB_GuerillaDungeon.I.GetActiveEvent<DB_GuerillaDungeon.Row>();
            // When State has reached TicketCount, for example 5 of 5, a notice is shown and entry
            // is refused; below the limit, entry goes ahead directly.
            if (Event.TicketCount.Value <= Event.State.Value)
            {
                StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("T13C00I0501"), Localization.Get("common0"), () => { sslProcess.I.GetInput.SetClickAllowAll(); }, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena));
             }
            else
            {
                EnterBattle();
            }
        }
    }
    public void Cancel_EnterDungeon()
    {
        sslProcess.I.GetInput.SetClickAllowAll();
    }
	public void EnterBattle()
	{
        if (null != enterBattleData)
        {
            // Only when the server accepts the Guerrilla entry are the battle flags reset and the
            // landmark and dungeon stored. ReturnStage is also recorded so that leaving the
            // dungeon layout comes back to this lobby.
            RM.InDungeon(Table.Enumerations.DungeonType.Guerrilla, (int)enterBattleData.DungeonID, 0).RequestSuccess((rm) =>
            {
                sslProcess.I.dataLocal.AdventureIntroSkip = false;
                sslProcess.I.dataLocal.IsClear = false;
                sslProcess.I.dataLocal.IsOut = false;
                sslProcess.I.dataLocal.IsWinLose = false;

                sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[(long)enterBattleData.LandMarkID];
                sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[(long)enterBattleData.DungeonID];

                sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.GuerillaLobby;
                sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, true);
            });
        }
        else
        {
            // 진입 실패로 인해 UI 방어 해제
            sslProcess.I.GetInput.SetClickAllowAll();
        }
    }
    #endregion
    #region INFOPOPUP
    private void SetInfoPopup(System.Guid id)
    {
        // Returns without filling the popup when no BM monster ID was found.
        if (m_MonsterID == 0)
            return;

        // Finds the created dialog by its Guid and shows the BM monster's details in it.
        var popup = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();
        if (null != popup)
        {
            sslProcess.I.Sound.Play_Sound((int)SoundEffect.System_Window);
            popup.SettingByMonster(m_MonsterID);
        }
        sslProcess.I.GetInput.SetClickAllowAll();
    }

    private void SetSpecialInfoPopup(System.Guid id)
    {
        // Works like SetInfoPopup but fills the popup with the GM monster instead.
        if (m_SMonsterID == 0)
            return;

        var popup = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();
        if (null != popup)
        {
            sslProcess.I.Sound.Play_Sound((int)SoundEffect.System_Window);
            popup.SettingByMonster(m_SMonsterID);
        }
    }
    #endregion

    #region SELECTTAB
    /// <summary>
    /// Mirrors the background horizontally or restores it; MsgInfoPopup sets it to flipped.
    /// </summary>
    public void SetBackgroundHFlip(bool flip)
    {
        if (flip)
            texBackground.flip = UIBasicSprite.Flip.Horizontally;
        else
            texBackground.flip = UIBasicSprite.Flip.Nothing;
    }

    public void MsgSelectedTab(GameObject sender)
    {
        ActiveTabList.Clear();

        // Plays the window sound only for the tab named category_normal; input is re-enabled for
        // every tab.
        if (sender.name == "category_normal")
            sslProcess.I.Sound.Play_Sound((int)SoundEffect.System_Window);

        sslProcess.I.GetInput.SetClickAllowAll();
    }
    #endregion
    #region GUIDEPOPUP
    public void MsgClickGuidePopup()
    {
        sslProcess.I.GetInput.SetClickAllowAll();
    }
    /// <summary>
    /// Opens the image popup, takes the newest dialog ID and loads the one guide image into it;
    /// input is re-enabled on every exit path.
    /// </summary>
    IEnumerator OpenGuidePopup()
    {
        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ImagePopup, null, true));

        System.Guid guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
        if (guideDialogID == System.Guid.Empty)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        unitDImagePopup GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;

        if (null != GuidePopup)
        {
            List<string> imageList = new List<string>();
            imageList.Add(guideImageName);

            yield return StartCoroutine(GuidePopup.SetLossyImage(SSL.ePathT.Tex2DBack, imageList, null));
        }

        sslProcess.I.GetInput.SetClickAllowAll();
        yield return null;
    }
    #endregion

    public void MsgInfoPopup()
    {
        sslProcess.I.Sound.Play_Sound((int)SoundEffect.System_Window);
        // SetInfoPopup runs as the creation callback and receives the new dialog's Guid.
        StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.DailyDungeonInfo, SetInfoPopup, true)); ;
        SetBackgroundHFlip(true);
    }

    public void MsgStoryPopup()
    {
        sslProcess.I.Sound.Play_Sound((int)SoundEffect.System_Window);
        StartCoroutine(StoryPopupOpen());
    }

    IEnumerator StoryPopupOpen()
    {
        var listDungeonR = DB_GuerillaDungeon.I.GetDungeonInfos();
        // Story data comes from the first event dungeon; an empty list or a missing story row ends
        // early with input restored.
        if (listDungeonR.Count <= 0)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        CT_QuestStoryInfos.Row questStroyInfo = CT_QuestStoryInfos.I[(long)listDungeonR[0].QuestStoryID];
        if (questStroyInfo == null)
        {
            sslProcess.I.GetInput.SetClickAllowAll();
            yield break;
        }

        yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup, null, true));
        System.Guid storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();

        unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;
        if (null != storyPopup)
            storyPopup.Setting((int)questStroyInfo.QuestStoryID, (int)questStroyInfo.SceneNo1, null, string.Empty);

        sslProcess.I.GetInput.SetClickAllowAll();
    }
}
