/*
 * Runs the lobby screen for an outpost dungeon. Initialize opens the coin and main-menu dialogs
 * hidden and loads the dungeon rows for the current outpost's landmark into currBattleList. It
 * counts cleared rows, picks two boss monster IDs and sets the shared current landmark, then
 * InitializeSync loads the art, binds the scrolling list, fills the clear counts from a server
 * request and scrolls the list later. List items report a chosen row through ProcMsgNormalReceive,
 * which leads to EnterBattle and a switch to the dungeon layout. Shutdown hides the dialogs and
 * releases the list state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Mosframe.Linq;
using Table;
using SSL;
using Dorvaria.Japan;

public class layoutOutpostDungeonLobby : sslLayoutUnit
{
	protected unitDMainMenu dialogMainMenu = null;
	protected unitDCoinCollection dialogCoin = null;
	[SerializeField]
	private UITexture texBackground = null;           /// <summary> 背景用テクスチャ。
	[SerializeField]
	private string texBackgroundName = string.Empty;  /// <summary> 背景に表示したいテクスチャのテクスチャ名。ここに名前を設定してください。
	[SerializeField]
	private string guideImageName = null;
	[SerializeField]
	private GameObject layerNormalList = null;
	[SerializeField]
	private UITexture textureEncounter = null;
	[SerializeField]
	private UILabel inputEventTitle = null;
	[SerializeField]
	private UIDraggablePanel2 _draggable = null;
	[SerializeField]
	private UILabel Timer = null;
	[SerializeField]
	private UILabel clearCount = null;
	[SerializeField]
	private UILabel maxClearCount = null;
	[SerializeField]
	private GameObject btnStory = null;

	List<GameObject> InstNormalLists = new List<GameObject>();
	List<CT_DungeonInfos.Row> currBattleList = new List<CT_DungeonInfos.Row>();
	List<GameObject> ActiveTabList = new List<GameObject>();

	CT_DungeonInfos.Row enterBattleData;
	int m_ItemCount;
	int m_MonsterID;
	int m_SMonsterID;
	int ClearedCount;


	public override IEnumerator Initialize()
	{
		yield return StartCoroutine (base.Initialize ());

		// Each dialog is created through a callback that receives its Guid and is disabled at
		// once, so it stays hidden until LayoutEnable turns it on.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, delegate(System.Guid createGuid)
		{
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;

			if(dialogCoin!=null)
				dialogCoin.DialogDisable();
		}));

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, delegate(System.Guid createGuid)
		{
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;

			if(dialogMainMenu!=null)
				dialogMainMenu.DialogDisable();
		}));

		currBattleList.Clear();
		var OutpostDungeon = DB_OutpostDungeon.I.CurrentOutpostDungeon;

		var listDungeonR = DB_OutpostDungeon.I.GetDungeonInfos((int)OutpostDungeon.LandMarkID);
		// A null or empty list ends Initialize before the title, the boss IDs and InitializeSync
		// are set up.
		if (listDungeonR == null || listDungeonR.Count == 0)
			yield break;
		// Null rows are skipped, so indexes in currBattleList can differ from listDungeonR.
		// ClearedCount counts rows whose archive entry has Count of at least 1, and
		// SetScrollItemPos uses it as a fallback scroll position.
		for (int i = 0; i < listDungeonR.Count; i++) {
			if(listDungeonR[i] != null)
			{
				currBattleList.Add(listDungeonR[i]);

				CT_DungeonInfos.Row dungeonR = listDungeonR[i];
				
				DB_ClearDungeonArchive.Row clearedDungeon = DB_ClearDungeonArchive.I.Find<DB_ClearDungeonArchive.Row>("DungeonID", dungeonR.DungeonID);
				
				if (clearedDungeon != null)
				{
					if(clearedDungeon.Count >= 1)
						ClearedCount++;
				}
			}
		}


		// Only the first row's boss groups are read, and each monster ID is the EnemyID of the
		// last entry of the group's general enemy list. When a list is null the ID stays 0, and
		// the info popups return early on 0.
		CT_EnemyGroupInfos.Row enemyBMGroup = CT_EnemyGroupInfos.I[(long)listDungeonR[0].BMGroupID];
		var enemyBMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyBMGroup.GeneralListID);
		if (enemyBMList != null) {
			CT_EnemyListInfos.Row groupR = enemyBMList.Last();
			m_MonsterID = (int)groupR.EnemyID;
		}

		CT_EnemyGroupInfos.Row enemyGMGroup = CT_EnemyGroupInfos.I[(long)listDungeonR[0].GMGroupID];
		var enemyGMList = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", enemyGMGroup.GeneralListID);

		if(enemyGMList != null)
		{
			CT_EnemyListInfos.Row groupR = enemyGMList.Last();
			m_SMonsterID = (int)groupR.EnemyID;
		}

		// InitializeSync, SetScrollItemPos, ProcMsgNormalReceive and StoryPopupOpen all read this
		// current landmark, so it has to be set before InitializeSync starts.
		sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[(long)listDungeonR[0].LandMarkID];

		// A story ID of 0 means there is no story, so the story button is hidden.
		if (listDungeonR [0].QuestStoryID.Value == 0)
			btnStory.SetActive (false);

		inputEventTitle.text = Localization.Get (sslProcess.I.dataLocal.current_LandMark.Name);

		yield return StartCoroutine (InitializeSync ());
	}

	public override IEnumerator Shutdown()
	{
		if (dialogMainMenu != null)
			dialogMainMenu.Hide();
		
		if (dialogCoin != null)
			dialogCoin.Hide();
		
		if (InstNormalLists.Count != 0)
		{
			// Each item's Release coroutine finishes before its object is destroyed, and the items
			// are handled one at a time in order.
			for (int i=0; i<InstNormalLists.Count; i++) 
			{
				ctrlEventDungeonListItem battleListItem = InstNormalLists[i].GetComponent<ctrlEventDungeonListItem>();
				if(battleListItem != null)
				{
					yield return StartCoroutine(battleListItem.Release());
				}

				GameObject.DestroyImmediate(InstNormalLists[i] ,true);
			}
		}

		// The lists are set to null after this, so the scroll callbacks and SetScrollItemPos
		// cannot run once Shutdown has passed this point.
		InstNormalLists.Clear();
		InstNormalLists = null;

		currBattleList.Clear();
		currBattleList = null;

		yield return StartCoroutine(base.Shutdown());
	}
	
	public override void LayoutEnable()
	{
		// Turns back on the dialogs that Initialize or LayoutDisable switched off.
		sslProcess.I.Sound.Play_SoundBG(21, null, null);
		
		if (dialogMainMenu != null)
			dialogMainMenu.DialogEnable();
		if (dialogCoin != null)
			dialogCoin.DialogEnable();
		
		base.LayoutEnable();
	}
	
	public override void LayoutDisable()
	{
		if (dialogMainMenu != null)
			dialogMainMenu.DialogDisable();
		
		if (dialogCoin != null)
			dialogCoin.DialogDisable();

		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();
	}

	void LateUpdate()
	{
		// Refreshes the remaining-time label every frame once the outpost data singleton exists.
		if(DB_OutpostDungeon.I != null)
			Timer.text = DB_OutpostDungeon.I.GetRamainTimeString();
	}

	IEnumerator InitializeSync()
	{
		#region 背景の切り替え
		// Takes the background name from the first dungeon row for the current landmark. If none
		// is found, the serialized texBackgroundName is kept.
		CT_DungeonInfos.Row dungeon = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("LandMarkID", sslProcess.I.dataLocal.current_LandMark.LandMarkID);
		if (dungeon != null)
			texBackgroundName = dungeon.BackGroundImage;

		// ダンジョンの背景を更新
		if (texBackground != null && !string.IsNullOrEmpty(texBackgroundName)) {
			yield return StartCoroutine(LoadBundle(ePathT.Tex2DDungeon, texBackgroundName));
			var matBackground = GetBundleAsset<Material>(ePathT.Tex2DDungeon, texBackgroundName);
			if (matBackground != null && texBackground != null) {
				// Only the texture comes from the bundle material. It is drawn with a new
				// Unlit/Transparent Colored material instead of the bundle's own material.
				texBackground.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}
		#endregion

		#region SP演出カードの表示

		// A missing monster or card row ends the coroutine here, so the list is never bound, the
		// clear counts are never requested and the scroll is never positioned.
		var monsterR = CT_EnemyInfos.I[m_MonsterID];
		if (monsterR == null)
			yield break;
		
		var cardR = CT_CardInfos.I[monsterR.CardID];
		if (cardR == null)
			yield break;
		
		yield return StartCoroutine( LoadBundle(ePathT.CardPng, cardR.EncounterImage) );
		var matEncounter = GetBundleAsset<Material>(ePathT.CardPng, cardR.EncounterImage);
		if (matEncounter != null)
		{
			textureEncounter.material = matEncounter;
			textureEncounter.mainTexture = matEncounter.mainTexture;
		}
		textureEncounter.gameObject.SetActive(true);
				
		#endregion

		// The first callback fills the item at an index with that index's currBattleList row. The
		// second wires each item to send its choice to ProcMsgNormalReceive on this object by
		// method name, so renaming that method breaks the link silently.
		_draggable.Init(currBattleList.Count, (item, index) => {
			ctrlEventDungeonListItem battleListItem = item.Target.GetComponent<ctrlEventDungeonListItem>();
			StartCoroutine( battleListItem.SetEventDungeonListItem(currBattleList[index], index) );
		});

		_draggable.NotRefreshData((item, index) => {
			ctrlEventDungeonListItem battleListItem = item.Target.GetComponent<ctrlEventDungeonListItem>();
			StartCoroutine( battleListItem.Init(this.gameObject, "ProcMsgNormalReceive" , Table.Enumerations.DungeonType.OutpostDungeon));
		});

		CharacterRefMainData charMainData = DB_Character.O.GetCharacterRefMainData();
		m_ItemCount = charMainData.CollectCoin;

		SetPanelPos(true, layerNormalList);

		// When the event list request succeeds, the clear count and the join limit are shown. A
		// limit of 999999 or more is shown as localized text rather than as a number.
		RM.GetEventList ("OutpostDungeon").RequestSuccess(rm => {
			var outpostDungeon = DB_OutpostDungeon.I.GetOutpostDungeonData((int)dungeon.LandMarkID);
			clearCount.text = outpostDungeon.ClearCount.Value.ToString();
			if(outpostDungeon.MaxJoinCount >= 999999)
				maxClearCount.text = Localization.Get("PE0931");
			else
				maxClearCount.text = outpostDungeon.MaxJoinCount.ToString();
		}, true, 0f);

		// Calls SetScrollItemPos by name 0.3 seconds later, after the list has been bound above.
		Invoke ("SetScrollItemPos", 0.3f);

		yield return null;
	}

	/// <summary>
	/// Scrolls to the dungeon recorded for this landmark's dungeon type, or else to the cleared
	/// count, by index times CellHeight. The index is clamped to Count - 5 so the last five rows
	/// fill the view: with 12 rows a match at index 10 scrolls 7 cells. With fewer than five rows
	/// the clamp gives a negative offset. The fallback writes the clamped value back into
	/// ClearedCount.
	/// </summary>
	private void SetScrollItemPos()
	{
		_draggable.ResetPosition ();

		if (DB_Dungeon.I.GetDungeonData().ContainsKey(sslProcess.I.dataLocal.current_LandMark.DungeonType)) {

			DungeonData getDungeon = DB_Dungeon.I.GetDungeonData()[sslProcess.I.dataLocal.current_LandMark.DungeonType];
			
			for(int i=0;i<currBattleList.Count;i++)
			{
				if(getDungeon.DungeonID == currBattleList[i].DungeonID)
				{
					if(i >= currBattleList.Count  - 5)
					{
						i = currBattleList.Count  - 5;
					}

					_draggable.MoveRelative(new Vector3(0,i * _draggable.CellHeight ,0));
					break;
				}
			}
		}else{
			if(ClearedCount >= currBattleList.Count - 5)
			{
				ClearedCount = currBattleList.Count - 5;
			}

			_draggable.MoveRelative(new Vector3(0,ClearedCount * _draggable.CellHeight ,0));
		}
	}

	/// <summary>
	/// Front places the panel at z 0, and back pushes it to z 2000.
	/// </summary>
	private void SetPanelPos(bool isFront, GameObject panelObj)
	{
		if (isFront)
		{
			panelObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			panelObj.transform.localPosition = new Vector3(0f, 0f, 2000f);
		}
	}

	/// <summary>
	/// Called by list items with the chosen row. Dungeons that are not last ask for confirmation
	/// first: yes calls EnterBattle and no re-allows clicks. For the last dungeon, a notice is
	/// shown only when ClearCount is above MaxJoinCount, so with a limit of 3 a count of 3 still
	/// enters and a count of 4 does not.
	/// </summary>
	public void ProcMsgNormalReceive(CT_DungeonInfos.Row data)
	{
		enterBattleData = data;

		bool isLastDungeon  = DB_Dungeon.I.CheckDungeonLast((int)enterBattleData.DungeonID, Table.Enumerations.DungeonType.OutpostDungeon);
		if (!isLastDungeon) {
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutAdventure2"), Localization.Get("common0"), Localization.Get("common1")
			                                                                 , new System.Action(EnterBattle), new System.Action(sslProcess.I.GetInput.SetClickAllowAll), null, SSL.eNpcPopupT.NpcPopup_Tina));
		}else{
			DB_OutpostDungeon.Row OutpostDungeon = DB_OutpostDungeon.I.GetOutpostDungeonData((int)sslProcess.I.dataLocal.current_LandMark.LandMarkID);

			if(OutpostDungeon.MaxJoinCount.Value < OutpostDungeon.ClearCount.Value)
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("T13C00I0501"), Localization.Get("common0"), new Action(sslProcess.I.GetInput.SetClickAllowAll)
				                                                                , Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Jena));
			}else{
				EnterBattle();
			}
		}

	}
	
	public void Cancel_EnterDungeon()
	{
		sslProcess.I.GetInput.SetClickAllowAll();
	}
	
	/// <summary>
	/// With no selected row, clicks are re-allowed and nothing is sent. On success, the result
	/// flags are reset, the landmark and dungeon are stored, and ReturnStage is set to this lobby
	/// before the layout changes to the dungeon.
	/// </summary>
	public void EnterBattle()
	{
		if (enterBattleData != null)
		{
			RM.InDungeon(Table.Enumerations.DungeonType.OutpostDungeon, (int)enterBattleData.DungeonID, 0L).RequestSuccess(rm => {
				sslProcess.I.dataLocal.AdventureIntroSkip = false;
				sslProcess.I.dataLocal.IsClear = false;
				sslProcess.I.dataLocal.IsOut = false;
				sslProcess.I.dataLocal.IsWinLose = false;
				
				CT_LandmarkInfos.Row outpostDungeon = CT_LandmarkInfos.I[enterBattleData.LandMarkID];
				CT_DungeonInfos.Row dungeon = CT_DungeonInfos.I[enterBattleData.DungeonID];
				sslProcess.I.dataLocal.current_LandMark = outpostDungeon;
				sslProcess.I.dataLocal.current_Dungeon = dungeon;
				sslProcess.I.dataLocal.ReturnStage = eLayOutInst.OutpostDungeonLobby;
				sslProcess.I.Layer.Change(eLayOutInst.Dungeon, true);
			}, true, 0f);
		}
		else
			sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// Runs as the Show callback from MsgInfoPopup with the new dialog's Guid. The early return on
	/// monster ID 0 also skips the click re-allow at the end.
	/// </summary>
	private void SetInfoPopup(Guid id)
	{
		if (m_MonsterID == 0)
			return;
	
		unitDDailyDungeonInfo dailyDungeonInfo = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();
		if (dailyDungeonInfo != null)
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
			dailyDungeonInfo.SettingByMonster(m_MonsterID);
		}
		sslProcess.I.GetInput.SetClickAllowAll();

	}

	/// <summary>
	/// Same as SetInfoPopup but for the second boss ID, and it does not re-allow clicks.
	/// </summary>
	private void SetSpecialInfoPopup(Guid id)
	{
		if (m_SMonsterID == 0)
						return;
		unitDDailyDungeonInfo dailyDungeonInfo = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();
		if (dailyDungeonInfo != null)
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
			dailyDungeonInfo.SettingByMonster(m_SMonsterID);
		}
	}

	#region UNITY Custom Function
	public void SetBackgroundHFlip(bool flip)
	{
		if (flip)
		{
			texBackground.flip = UIBasicSprite.Flip.Horizontally;
		}
		else
		{
			texBackground.flip = UIBasicSprite.Flip.Nothing;
		}
	}
	#endregion


	/// <summary>
	/// Empties ActiveTabList on every tab message. The sound plays only for the sender named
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
	/// Opens the monster info dialog with SetInfoPopup as its callback and flips the background
	/// horizontally at the same time.
	/// </summary>
	public void MsgInfoPopup()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.DailyDungeonInfo, SetInfoPopup , true));
		SetBackgroundHFlip(true);
	}

	public void MsgStoryPopup()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		StartCoroutine (StoryPopupOpen ());
	}

	/// <summary>
	/// Reads the dungeon rows again for the current landmark. An empty list or a missing story row
	/// re-allows clicks and stops.
	/// </summary>
	IEnumerator StoryPopupOpen()
	{
		var listDungeonR = DB_OutpostDungeon.I.GetDungeonInfos((int)sslProcess.I.dataLocal.current_LandMark.LandMarkID);
		
		if (listDungeonR.Count <= 0)
		{
			sslProcess.I.GetInput.SetClickAllowAll ();
			yield break;
		}
		var questStroyInfo = CT_QuestStoryInfos.I[(long)listDungeonR[0].QuestStoryID];
		if (questStroyInfo == null)
		{
			sslProcess.I.GetInput.SetClickAllowAll ();
			yield break;
		}
		
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup, null, true));
		// Finds the new dialog through GetLastID, which assumes the story popup is the most
		// recently shown dialog. It is then set up with the story ID and its SceneNo1.
		Guid storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;
		if (storyPopup != null)
		{
			storyPopup.Setting((int)questStroyInfo.QuestStoryID, (int)questStroyInfo.SceneNo1, (GameObject)null, string.Empty);
		}
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
