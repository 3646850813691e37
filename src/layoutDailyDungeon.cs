/*
 * Builds a daily-dungeon screen: a background, the encounter image of the first monster, a reward
 * image and a horizontal row of dungeon item controls. Start waits for the base start and for data
 * readiness, then runs Initialize only when the layout manager is not driving it. Initialize opens
 * the coin and main-menu dialogs hidden, then InitializeSync reads row 0 of DB_WeekDailyDungeon to
 * pick the landmark and loads its assets. _landMarkID and MOnsterIDList are filled there and read
 * later by SetDailyDungeonUI and SetInfoPopup, so the info popup depends on InitializeSync having
 * run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

// ----------------------------------------------------------------------------------------------------
//
// layoutDailyDungeon.cs
//
// ----------------------------------------------------------------------------------------------------
public class layoutDailyDungeon : sslLayoutUnit
{
	#region Variable `Inspector`
	/// <summary>
	/// Parent object for the item rows; Awake logs an error if this or the prefab name is missing.
	/// </summary>
	public GameObject rootItemGrid;

	public UITexture background;

	public UITexture monsterTex;
	public UITexture getItemList;

	/// <summary>
	/// Prefab name that SetDailyDungeonUI looks up through Resources.GetResPrefabControl to create
	/// one row per dungeon.
	/// </summary>
	public string prefDailyDungeonItemName = string.Empty;
	#endregion	// Variable `Inspector`

	#region Variable
	/// <summary>
	/// Zero means no landmark has been set; SetDailyDungeonUI and SetInfoPopup return early in that
	/// case.
	/// </summary>
	private int _landMarkID;
	/// <summary>
	/// Enemy IDs from the dungeon's general enemy list, appended in list order by InitializeSync
	/// and never cleared here; only entry 0 is read.
	/// </summary>
	private List<int> MOnsterIDList = new List<int>();

	/// <summary>
	/// Rows this layout owns; Shutdown releases and destroys each one, then sets the list to null.
	/// </summary>
	private List<ctrlDailyDungeon_Item> _addedItemList = new List<ctrlDailyDungeon_Item>();
	protected unitDMainMenu dialogMainMenu;
	protected unitDCoinCollection dialogCoin;
	#endregion	// Variable

	#region Initialization
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// The layout manager runs Initialize when it shows the screen, so the coroutine stops here
		// (no layout type is Max); running it again would make every row twice.
		if(sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Max)
			yield break;

		// Polls every quarter second until the process reports its data is ready.
		while(!sslProcess.I.isDataReadyEnable)
		{
			yield return new WaitForSeconds(0.25F);
		}

		Debug.LogError("----------------------------------------------------------------- Now, Look....!!");

		yield return StartCoroutine(Initialize());
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		// 영업의 금액출력 다이얼로그
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent()
			.Show(SSL.eDialogInst.CoinCollection
				, delegate(System.Guid createGuid)
				{
					// Each dialog is disabled as soon as it is created, so it stays hidden until
					// LayoutEnable shows it.
					this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
					if(null != this.dialogCoin)
					{
						this.dialogCoin.DialogDisable();
					}
				}, false));

		// 영업의 메인다이얼로그
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent()
			.Show(SSL.eDialogInst.MainMenu
				, delegate(System.Guid createGuid)
				{
					this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
					if(null != this.dialogMainMenu)
						this.dialogMainMenu.DialogDisable();
				}, false));

		yield return StartCoroutine(InitializeSync());
	}

	public override IEnumerator Shutdown()
	{
		if(null != _addedItemList)
		{
			foreach(var item in _addedItemList)
			{
				// Each row's Release finishes before its GameObject is destroyed.
				yield return StartCoroutine(item.Release());
				Destroy(item.gameObject);
			}
			_addedItemList.Clear();
			// With the list null, a second Shutdown skips this block.
			_addedItemList = null;
		}

		if(null != this.dialogMainMenu)
			this.dialogMainMenu.Hide();

		if(null != this.dialogCoin)
			this.dialogCoin.Hide();

		yield return StartCoroutine(base.Shutdown());
	}

	public override void LayoutEnable()
	{
		// Starts the dungeon background music and then re-enables whichever of the two dialogs
		// were created.
		sslProcess.I.Sound.Play_SoundBG((int)SSL.eSbgT.Dungeon);

		if(null != this.dialogMainMenu)
			this.dialogMainMenu.DialogEnable();

		if(null != this.dialogCoin)
			this.dialogCoin.DialogEnable();

		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		if(null != this.dialogMainMenu)
			this.dialogMainMenu.DialogDisable();

		if(null != this.dialogCoin)
			this.dialogCoin.DialogDisable();
		
		base.LayoutDisable();
	}
	#endregion // Initialization

	#region Unity
	protected override void Awake()
	{
		base.Awake();

		// The valid case does nothing; only the missing grid or empty prefab name is reported.
		if(null != rootItemGrid && !string.IsNullOrEmpty(prefDailyDungeonItemName))
		{
		}
		else
		{
			Debug.LogError("layoutDailyDungeon in not Valid");
		}
	}
	#endregion	// Unity

	#region View
	private IEnumerator InitializeSync()
	{
		// The landmark always comes from the first row of the weekly table.
		var land = DB_WeekDailyDungeon.I.GetValueByIndex(0) as DB_WeekDailyDungeon.Row;
		_landMarkID = (int)land.LandMarkID;

		sslProcess.I.dataLocal.current_LandMark = Dorvaria.Japan.CT_LandmarkInfos.I[_landMarkID];

		// 던전 정보
		var listDungeonInfosR = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", _landMarkID);
		// Only the first dungeon row of the landmark supplies the background and the monster
		// group.
		if(null != listDungeonInfosR)
		{
			// 메인 배경
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon
				, listDungeonInfosR[0].BackGroundImage, true));

			var matBack = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon
				, listDungeonInfosR[0].BackGroundImage, true);
			if(null != matBack)
			{
				this.background.material = matBack;
				this.background.mainTexture = matBack.mainTexture;
			}

			var shaderBlur = background.GetComponent<ShaderImageBlurCode>();
			if(null != shaderBlur)
				shaderBlur.SetProcess(0F, 0.1F);

			// 몬스터
			var monsterGroupInfo = CT_EnemyGroupInfos.I[listDungeonInfosR[0].BMGroupID] as CT_EnemyGroupInfos.Row;
			if(null != monsterGroupInfo)
			{
				var monsterListInfoRs = CT_EnemyListInfos.I.Finds<CT_EnemyListInfos.Row>("EnemyListID", monsterGroupInfo.GeneralListID);
				if(null != monsterListInfoRs && 0 < monsterListInfoRs.Count)
				{
					for(int i=0;i<monsterListInfoRs.Count;++i)
					{
						MOnsterIDList.Add((int)monsterListInfoRs[i].EnemyID);
					}

					var monsterInfo = CT_EnemyInfos.I[MOnsterIDList[0]] as CT_EnemyInfos.Row;
					if(null != monsterInfo)
					{
						var cardInfoR = CT_CardInfos.I[monsterInfo.CardID] as CT_CardInfos.Row;
						if(null != cardInfoR)
						{
							yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng
								, cardInfoR.EncounterImage, true));

							var matMonster = GetBundleAsset<Material>(SSL.ePathT.CardPng
								, cardInfoR.EncounterImage, true);
							if(null != matMonster)
							{
								this.monsterTex.material= matMonster;
								this.monsterTex.mainTexture = matMonster.mainTexture;
							}
						}
					}
				}
			}
		}

		// 보상 리스트
		var landMarkInfo = CT_LandmarkInfos.I[_landMarkID] as CT_LandmarkInfos.Row;
		if(null != landMarkInfo)
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DDungeon
				, landMarkInfo.SupplyImage, true));

			var mat = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon
				, landMarkInfo.SupplyImage, true);
			if(null != mat)
			{
				this.getItemList.material = mat;
				this.getItemList.mainTexture = mat.mainTexture;
			}
		}

		// 일일던전 아이템 리스트 쪽
		yield return StartCoroutine(SetDailyDungeonUI());
	}
	#endregion	// View

	#region Data
	/// <summary>
	/// Maps the server's current weekday to a WorldOpen value and returns the first landmark in the
	/// given world that opens on that day. For example, on a Wednesday with rows marked Monday then
	/// Wednesday, it returns the second row. It returns null when no row matches.
	/// </summary>
	private CT_LandmarkInfos.Row GetDailyLandMarkInfosRecord(int targetWorldID)
	{
		DayOfWeek nowDay = DB_Result.I.ServerTime.DayOfWeek;
		Table.Enumerations.WorldOpen worldOpen = Table.Enumerations.WorldOpen.None;
		switch(nowDay)
		{
		case DayOfWeek.Monday:
			worldOpen = Table.Enumerations.WorldOpen.Monday;
			break;
		case DayOfWeek.Tuesday:
			worldOpen = Table.Enumerations.WorldOpen.Tuesday;
			break;
		case DayOfWeek.Wednesday:
			worldOpen = Table.Enumerations.WorldOpen.Wednesday;
			break;
		case DayOfWeek.Thursday:
			worldOpen = Table.Enumerations.WorldOpen.Thursday;
			break;
		case DayOfWeek.Friday:
			worldOpen = Table.Enumerations.WorldOpen.Friday;
			break;
		case DayOfWeek.Saturday:
			worldOpen = Table.Enumerations.WorldOpen.Saturday;
			break;
		case DayOfWeek.Sunday:
			worldOpen = Table.Enumerations.WorldOpen.Sunday;
			break;
		}
		
		if(worldOpen == Table.Enumerations.WorldOpen.None)
			return null;
		
		var dungeonInfoList = CT_LandmarkInfos.I.Finds<CT_LandmarkInfos.Row>("WorldID", targetWorldID);
		// A world with no landmark rows gives null before any weekday comparison is made.
		if(0 >= dungeonInfoList.Count)
			return null;
		
		foreach(var item in dungeonInfoList)
		{
			if(worldOpen == item.WorldOpen)
				return item;
		}
		
		return null;
	}
	#endregion	// Data

	#region UI
	private IEnumerator SetDailyDungeonUI()
	{
		if(0 == _landMarkID)
			yield break;

		var listDailyDungeons = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", _landMarkID);
		if(0 >= listDailyDungeons.Count)
			yield break;

		GameObject dailyDungeonObject  = sslProcess.I.Resources.GetResPrefabControl(prefDailyDungeonItemName);
		if(null == dailyDungeonObject)
			yield break;

		// count numbers the rows and spaces them out. The third row, with count 2, is named
		// dailyDungeon-2 and shifted 254 units right of the prefab's position.
		int count = 0;
		GameObject objItem = null;
		foreach(var dungeonData in listDailyDungeons)
		{
			objItem  = NGUITools.AddChild(rootItemGrid, dailyDungeonObject);
			objItem.gameObject.name = string.Format("dailyDungeon-{0}", count);
			ctrlDailyDungeon_Item dungeonItem = objItem.GetComponent<ctrlDailyDungeon_Item>();
			// An instance without ctrlDailyDungeon_Item stays under the grid but is not tracked,
			// and count does not advance, so the next row reuses its name and offset.
			if(null == dungeonItem)
				continue;

			_addedItemList.Add(dungeonItem);
			// Setting completes before the row is moved.
			yield return StartCoroutine(dungeonItem.Setting(dungeonData, count));
			Vector3 localPos = dungeonItem.gameObject.transform.localPosition;
			localPos.x += 127 * count;
			dungeonItem.gameObject.transform.localPosition = localPos;
			count++;
		}
		yield return null;
	}

	/// <summary>
	/// Callback for the info dialog: finds the created dialog by its guid and passes it the
	/// landmark and the first monster ID.
	/// </summary>
	private void SetInfoPopup(System.Guid id)
	{
		if(0 == _landMarkID)
			return;

		unitDDailyDungeonInfo dailyDungeonInfo = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDDailyDungeonInfo>();
		if(null != dailyDungeonInfo)
		{
			sslProcess.I.Sound.Play_Sound((int)SSL.eSoundT.CilckButton);
			dailyDungeonInfo.Setting(_landMarkID);
			dailyDungeonInfo.SettingByMonster(MOnsterIDList[0]);
		}
	}
	#endregion	// UI

	#region Message
	public void MsgInfoPopup()
	{
		sslProcess.I.Sound.Play_Sound((int)SSL.eSoundT.CilckButton);

		// SetInfoPopup runs when the dialog is created and plays the click sound again.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.DailyDungeonInfo, SetInfoPopup, true));
	}

	public void MsgClickGuidePopup()
	{
		// The guide popup is chosen by the current layout type.
		sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
	}

	#endregion	// Message
}
