/*
 * Drives the high dungeon screen for the current landmark. Initialize creates the coin and main
 * menu dialogs and parks them disabled until the layout is enabled. InitializeSync then resolves
 * the landmark, loads the background and the first boss art, and builds one list item per dungeon
 * row. It then asks the server for the outpost state; the reply sets the flag and house sprites
 * and shows or hides the info buttons. SelectDungeon writes curItemIndex and selectedDungeonInfo,
 * and the enter, story and level-check handlers read them. Entry passes through level checks, the
 * soul-key branch or a confirmation before the InDungeon request switches layout.
 */
using Dorvaria.Japan;
using Mosframe;
using System;
using System.Collections;
using System.Collections.Generic;
using static Table.Enumerations;
using UnityEngine;

public class layoutHighDungeon : sslLayoutUnit
{
	/// <summary>
	/// Parent for the instantiated dungeon items. Its UIGrid, if present, lays them out after they
	/// are built. Awake logs an error when this or prefHighDungeonItemName is missing.
	/// </summary>
	public UnityEngine.GameObject rootItemGrid;
	/// <summary>
	/// Prefab name passed to the resource manager in SetHighDungeonUI. An empty name makes Awake
	/// log an error.
	/// </summary>
	public string prefHighDungeonItemName = string.Empty;
	public UITexture background;
	public UITexture monsterTex;
	public UILabel StepLabel;
	public UILabel BossNameLabel;
	public UISprite FlagImage;
	public UISprite HouseImage;
	public UILabel StateLabel;
	public GameObject RaidBossInfoButton;
	public GameObject SoulRaidInfoButton;
	/// <summary>
	/// Stays 0 until InitializeSync reads it from local data. A value of 0 makes SetHighDungeonUI
	/// build no items.
	/// </summary>
	private int _landMarkID;
	/// <summary>
	/// Set while building items, whenever a Soul sub-type dungeon row is met. EnterSoulDungeon
	/// looks up the key item row with it, and it stays 0 when no such row exists.
	/// </summary>
	private int SoulRaidKeyItemID;
	/// <summary>
	/// Created in Initialize and disabled at once. LayoutEnable and LayoutDisable toggle it, and
	/// Shutdown hides it.
	/// </summary>
	protected unitDMainMenu dialogMainMenu;
	protected unitDCoinCollection dialogCoin;
	/// <summary>
	/// Items owned by this layout, in the same order as the indexes passed to their Setting calls.
	/// SelectDungeon and MsgShowStroyOfBoss index it by curItemIndex, and Shutdown releases and
	/// destroys each item, then sets the list to null.
	/// </summary>
	private List<ctrlHighDungeon_Item> _addedItemList = new List<ctrlHighDungeon_Item>();
	private CT_DungeonInfos.Row selectedDungeonInfo;
	/// <summary>
	/// Defaults to 0, so the first built item becomes the selection right after SetHighDungeonUI.
	/// </summary>
	private int curItemIndex;
	private float timer = -3.40282347E+38f;
	private SSL.OutpostStatus preState = SSL.OutpostStatus.Max;
	/// <summary>
	/// Indexed by the eTempHighDungeonPopupType value, so its order must match the enum. For
	/// example, HiddenShop (2) picks "bg_hiddenshop" and SmeltingInfo (3) picks "bg_Smelt".
	/// </summary>
	private string[] strArrayTempBGName = new string[]
	{
		"OutpostInfo1",
		"OutpostInfo2",
		"bg_hiddenshop",
		"bg_Smelt"
	};

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// The dialog agent passes the Guid of the dialog it created. The cast yields null if that
		// dialog is not the expected type, and a null result is simply left unset.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, delegate(System.Guid createGuid)
		{
			this.dialogCoin = (sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection);
			if (this.dialogCoin != null)
			{
				this.dialogCoin.DialogDisable();
			}
		}, false));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, delegate(System.Guid createGuid)
		{
			this.dialogMainMenu = (sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu);
			if (this.dialogMainMenu != null)
			{
				this.dialogMainMenu.DialogDisable();
			}
		}, false));
		// Runs only after both dialogs exist, since SetSoulRaidPopup later reads
		// dialogCoin.gameObject.
		yield return StartCoroutine(this.InitializeSync());
		yield break;
	}

	/// <summary>
	/// Tears down in reverse: items first, then the dialogs, then the base layout.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		if (this._addedItemList != null)
		{
			foreach (ctrlHighDungeon_Item item in this._addedItemList)
			{
				// Each item's Release coroutine finishes before its GameObject is destroyed and
				// before the next item starts.
				yield return StartCoroutine(item.Release());
				UnityEngine.GameObject.Destroy(item.gameObject);
			}
			this._addedItemList.Clear();
			this._addedItemList = null;
		}
		if (this.dialogMainMenu != null)
		{
			this.dialogMainMenu.Hide();
		}
		if (this.dialogCoin != null)
		{
			this.dialogCoin.Hide();
		}
		yield return StartCoroutine(base.Shutdown());
		yield break;
	}

	/// <summary>
	/// Re-enables the dialogs that Initialize left disabled, then starts the background sound.
	/// </summary>
	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(22, null, null);
		if (this.dialogMainMenu != null)
		{
			this.dialogMainMenu.DialogEnable();
		}
		if (this.dialogCoin != null)
		{
			this.dialogCoin.DialogEnable();
		}
		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		if (this.dialogMainMenu != null)
		{
			this.dialogMainMenu.DialogDisable();
		}
		if (this.dialogCoin != null)
		{
			this.dialogCoin.DialogDisable();
		}
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();
		// Uses Unity's overloaded equality, so a destroyed grid object also counts as missing.
		if (null == this.rootItemGrid || string.IsNullOrEmpty(this.prefHighDungeonItemName))
		{
			UnityEngine.Debug.LogError("layoutHighDungeon in not Valid");
		}
	}

	private IEnumerator InitializeSync()
	{
		// The landmark ID from local data is re-looked up in CT_LandmarkInfos. When a row is
		// found, both the ID and dataLocal.current_LandMark are replaced by the table row;
		// otherwise the local ID is kept as is.
		this._landMarkID = (int)sslProcess.I.dataLocal.current_LandMark.LandMarkID;
		CT_LandmarkInfos.Row tLandMarkInfosR = CT_LandmarkInfos.I[this._landMarkID];
		if (tLandMarkInfosR != null)
		{
			this._landMarkID = (int)tLandMarkInfosR.LandMarkID;
			sslProcess.I.dataLocal.current_LandMark = tLandMarkInfosR;
		}
		List<CT_DungeonInfos.Row> listDungeonInfosR = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", this._landMarkID);
		// Only the first dungeon row of the landmark supplies the background and the initial boss
		// art. An empty list is skipped, since it has no [0].
		if (listDungeonInfosR != null && listDungeonInfosR.Count > 0)
		{
			yield return StartCoroutine(this.LoadBundle(SSL.ePathT.Tex2DDungeon, listDungeonInfosR[0].BackGroundImage, true));
			Material matBack = base.GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, listDungeonInfosR[0].BackGroundImage, true);
			if (matBack != null)
			{
				this.background.material = matBack;
				this.background.mainTexture = matBack.mainTexture;
			}
			ShaderImageBlurCode shaderBlur = this.background.GetComponent<ShaderImageBlurCode>();
			if (shaderBlur != null)
			{
				shaderBlur.SetProcess(0f, 0.1f);
			}
			// Boss art is resolved in a chain. The dungeon's BMGroupID gives the enemy group, then
			// the enemy list row with EnemyListID equal to GeneralListID and Num equal to 1, then
			// the enemy, then its card. For CardID 305, the material name is "Encounter_305".
			CT_EnemyGroupInfos.Row enemyGroupInfoR = CT_EnemyGroupInfos.I[(long)listDungeonInfosR[0].BMGroupID];
			CT_EnemyListInfos.Row enemyListInfoR = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new string[]
			{
				"EnemyListID",
				"Num"
			}, new object[]
			{
				enemyGroupInfoR.GeneralListID,
				1
			});
			if (enemyListInfoR != null)
			{
				CT_EnemyInfos.Row monsterInfo = CT_EnemyInfos.I[(long)enemyListInfoR.EnemyID];
				if (monsterInfo != null)
				{
					yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true));
					Material matMonster = base.GetBundleAsset<Material>(SSL.ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true);
					if (matMonster != null)
					{
						this.monsterTex.material = matMonster;
						this.monsterTex.mainTexture = matMonster.mainTexture;
					}
					// The step shown is 1 here, matching coChangeBossInfo's idx + 1 for the first
					// item at idx 0.
					this.StepLabel.text = string.Format(Localization.Get("layoutHighDungeon00"), 1);
					CT_CardInfos.Row cardInfosR = CT_CardInfos.I[(long)monsterInfo.CardID];
					this.BossNameLabel.text = cardInfosR.Name;
				}
			}
		}
		// The item list is built before the outpost request, so the reply's button and sprite
		// changes land on a fully built screen.
		yield return StartCoroutine(this.SetHighDungeonUI());
		this.NetSend_GetOutpostState();
		yield break;
	}

	/// <summary>
	/// Builds one list item per dungeon row of the landmark. It exits early with nothing built when
	/// the landmark ID is 0, the landmark has no dungeon rows, or the prefab is missing.
	/// </summary>
	private IEnumerator SetHighDungeonUI()
	{
		if (this._landMarkID == 0)
		{
			yield break;
		}
		List<CT_DungeonInfos.Row> listDungeon = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", this._landMarkID);
		if (listDungeon.Count == 0)
		{
			yield break;
		}
		GameObject dungeonObj = sslProcess.I.Resources.GetResPrefabControl(this.prefHighDungeonItemName);
		if (null == dungeonObj)
		{
			yield break;
		}
		int count = 0;
		GameObject objItem = null;
		using (List<CT_DungeonInfos.Row>.Enumerator enumerator = listDungeon.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CT_DungeonInfos.Row dungeonData = enumerator.Current;
				// Every row gets an instance. Instances without ctrlHighDungeon_Item stay as
				// children but are neither tracked nor counted.
				objItem = NGUITools.AddChild(this.rootItemGrid, dungeonObj);
				objItem.gameObject.name = string.Format("highDungeon-{0}", count);
				ctrlHighDungeon_Item dungeonItem = objItem.GetComponent<ctrlHighDungeon_Item>();
				if (!(null == dungeonItem))
				{
					this._addedItemList.Add(dungeonItem);
					// Items are set up one after another, and the next is instantiated only after
					// Setting finishes. The count passed in equals the item's position in
					// _addedItemList, because count only advances for added items.
					yield return StartCoroutine(dungeonItem.Setting(dungeonData, count, this));
					if (dungeonData.DungeonSubType == DungeonSubType.Soul)
					{
						this.SoulRaidKeyItemID = this.GetSoulRaidKeyItemID(sslProcess.I.dataSingle.GetOutpostData(this._landMarkID));
					}
					count++;
				}
			}
		}
		if (this._addedItemList != null && this._addedItemList.Count > 0)
		{
			// Preselects the item at curItemIndex (0 on first build), so Enter works without the
			// player picking one.
			this.selectedDungeonInfo = this._addedItemList[this.curItemIndex].DungeonInfo;
		}
		UIGrid grid = this.rootItemGrid.GetComponent<UIGrid>();
		if (grid != null)
		{
			// Repositions once after all children are added, so the grid is laid out a single
			// time.
			grid.Reposition();
		}
		yield return null;
	}

	private IEnumerator ShowLevelLimitNotice(int limitLv)
	{
		// The network lock is held while the notice dialog is open and released after it closes.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("unitDQuestPopup2"), this.selectedDungeonInfo.LimitLevel), Localization.Get("common0"), null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
		yield break;
	}

	/// <summary>
	/// Checks run in order: the key item row must exist, the character level must reach UseLevel,
	/// and the item must be a SoulEnterKey material. A key count above 0 opens the use popup;
	/// otherwise a notice names the missing item in both its text and its button. Each notice's
	/// callback is Cancel_DungeonIn, which re-allows clicks.
	/// </summary>
	private void EnterSoulDungeon()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		CT_ItemInfos.Row soulKeyItemData = CT_ItemInfos.I[this.SoulRaidKeyItemID];
		if (soulKeyItemData != null)
		{
			if (Dorvaria.Japan.DB_Character.O.Level.Value < soulKeyItemData.UseLevel)
			{
				base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(string.Format(Localization.Get("unitDInventoryPopup11"), soulKeyItemData.UseLevel), Localization.Get("common0"), new Action(this.Cancel_DungeonIn), Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei));
				return;
			}
			if (soulKeyItemData.MaterialType != MaterialType.SoulEnterKey)
			{
				this.Cancel_DungeonIn();
				return;
			}
		}
		else
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutHighDungeon01"), Localization.Get("common0"), new Action(this.Cancel_DungeonIn), Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami));
			return;
		}
		// The first GetItemFromID call guards against a null item before the second reads its
		// count.
		if (Dorvaria.Japan.RO_Item.GetItemFromID(this.SoulRaidKeyItemID) != null && Dorvaria.Japan.RO_Item.GetItemFromID(this.SoulRaidKeyItemID).GetItemData().ItemCount > 0)
		{
			base.StartCoroutine(this.OpenSoulstoneItemUsePopup());
		}
		else
		{
			string itemname = soulKeyItemData.Name;
			string noticeText = string.Format(Localization.Get("layoutHighDungeon02"), itemname);
			string btnName = string.Format(Localization.Get("layoutHighDungeon03"), itemname);
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(noticeText, Localization.Get("common0"), new Action(this.Cancel_DungeonIn), btnName, SSL.eNpcPopupT.NpcPopup_Kami));
		}
	}

	private void MoveBattleList()
	{
		sslProcess.I.dataLocal.isPopRaidBattleList = 3;
		sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleList, false);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	private IEnumerator OpenSoulstoneItemUsePopup()
	{
		yield return null;
	}

	/// <summary>
	/// Sprite names are built from enum names, e.g. "FlagImage_" + HouseID.Max gives
	/// "FlagImage_Max". None, Lock and any unlisted status all hide both buttons and use the Max
	/// images. Ing shows both buttons, and Checking shows only the soul raid button. End shows the
	/// winning house.
	/// </summary>
	private void SetFlagAndHouseImgAndButtonEnable(SSL.OutpostStatus state)
	{
		SSL.OutpostStatus outpostStatus = state;
		switch (outpostStatus)
		{
		case SSL.OutpostStatus.None:
		case SSL.OutpostStatus.Lock:
			this.RaidBossInfoButton.SetActive(false);
			this.SoulRaidInfoButton.SetActive(false);
			this.FlagImage.spriteName = "FlagImage_" + SSL.HouseID.Max;
			this.HouseImage.spriteName = "HouseImage_" + SSL.HouseID.Max;
			this.StateLabel.gameObject.SetActive(false);
			break;
		case SSL.OutpostStatus.Ing:
			this.RaidBossInfoButton.SetActive(true);
			this.SoulRaidInfoButton.SetActive(true);
			this.FlagImage.spriteName = "FlagImage_" + SSL.HouseID.None;
			this.HouseImage.spriteName = "HouseImage_" + SSL.HouseID.None;
			this.StateLabel.gameObject.SetActive(false);
			break;
		case SSL.OutpostStatus.Checking:
			this.RaidBossInfoButton.SetActive(false);
			this.SoulRaidInfoButton.SetActive(true);
			this.FlagImage.spriteName = "FlagImage_" + SSL.HouseID.None;
			this.HouseImage.spriteName = "HouseImage_" + SSL.HouseID.None;
			this.StateLabel.gameObject.SetActive(false);
			break;
		case SSL.OutpostStatus.End:
			this.SetWinHouse();
			break;
		default:
			this.RaidBossInfoButton.SetActive(false);
			this.SoulRaidInfoButton.SetActive(false);
			this.FlagImage.spriteName = "FlagImage_" + SSL.HouseID.Max;
			this.HouseImage.spriteName = "HouseImage_" + SSL.HouseID.Max;
			this.StateLabel.gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Casts the stored WinHouseID to HouseID, so a value naming Verus yields "FlagImage_Verus". A
	/// value with no named member yields its number in the sprite name instead. The state label is
	/// shown only in this branch.
	/// </summary>
	private void SetWinHouse()
	{
		OutpostData currentData = sslProcess.I.dataSingle.GetOutpostData(this._landMarkID);
		SSL.HouseID winHouseID = (SSL.HouseID)currentData.WinHouseID;
		this.RaidBossInfoButton.SetActive(false);
		this.SoulRaidInfoButton.SetActive(true);
		this.FlagImage.spriteName = "FlagImage_" + winHouseID;
		this.HouseImage.spriteName = "HouseImage_" + winHouseID;
		this.StateLabel.gameObject.SetActive(true);
	}

	private SSL.HouseID GetWinHouseID(OutpostIngLogData _data)
	{
		SSL.HouseID[] houseIDs = new SSL.HouseID[]
		{
			SSL.HouseID.Verus,
			SSL.HouseID.Chester,
			SSL.HouseID.Konrad
		};
		long[] raidPointArray = new long[]
		{
			_data.RaidPoint_1,
			_data.RaidPoint_2,
			_data.RaidPoint_3
		};
		for (int i = 0; i < raidPointArray.Length; i++)
		{
			for (int j = i; j < raidPointArray.Length; j++)
			{
				if (raidPointArray[i] < raidPointArray[j])
				{
					SSL.HouseID tempHouseID = houseIDs[i];
					houseIDs[i] = houseIDs[j];
					houseIDs[j] = tempHouseID;
					long tempRaidPoint = raidPointArray[i];
					raidPointArray[i] = raidPointArray[j];
					raidPointArray[j] = tempRaidPoint;
				}
			}
		}
		return houseIDs[0];
	}

	private int GetSoulRaidKeyItemID(OutpostData data)
	{
		return 1130001;
	}

	/// <summary>
	/// Called by the dialog agent once the boss info dialog exists. Setting runs only when outpost
	/// data exists and its LandMarkID is above 0.
	/// </summary>
	private void SetInfoPopup(Guid id)
	{
		unitDHighDungeonBossInfo component = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDHighDungeonBossInfo>();
		if (component != null)
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
			OutpostData data = sslProcess.I.dataSingle.GetOutpostData(this._landMarkID);
			if (data != null && data.LandMarkID > 0)
			{
				component.Setting(data.LandMarkID);
			}
		}
	}

	private void SetSoulRaidPopup(Guid id)
	{
		unitDSoulRaidInfo component = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDSoulRaidInfo>();
		if (component != null)
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
			// Passes NetSend_GetOutpostState as a callback, so the popup can trigger a fresh
			// status request that updates this screen's buttons and sprites.
			component.Setting(this._landMarkID, this.dialogCoin.gameObject, new Action(this.NetSend_GetOutpostState));
		}
	}

	private void SetCraftPopup(Guid id)
	{
		unitDCraftPopup component = sslProcess.I.Layer.GetDialogAgent().Find(id).GetComponent<unitDCraftPopup>();
		if (component != null)
		{
			sslProcess.I.Sound.Play_Sound(100, null, null);
		}
	}

	/// <summary>
	/// The status is read from the cached outpost data, not from the button's visibility. If it is
	/// not Ing, a notice appears and the button is hidden; the notice callback re-allows clicks.
	/// </summary>
	public void MsgClickRaidBossInfoBtn()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		OutpostData currentData = sslProcess.I.dataSingle.GetOutpostData(this._landMarkID);
		SSL.OutpostStatus state = sslProcess.I.dataSingle.GetOutpostStatus(currentData);
		if (state != SSL.OutpostStatus.Ing)
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutHighDungeon04"), Localization.Get("common0"), new Action(this.SetClickAllow), Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
			this.RaidBossInfoButton.SetActive(false);
		}
		else
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.HighDungeonBossInfo, new Action<Guid>(this.SetInfoPopup), true));
		}
		base.ButtonEnable();
	}

	public void MsgClickSoulRaidInfoBtn()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		OutpostData currentData = sslProcess.I.dataSingle.GetOutpostData(this._landMarkID);
		SSL.OutpostStatus state = sslProcess.I.dataSingle.GetOutpostStatus(currentData);
		// Only Lock and None are refused; every other status opens the soul raid popup.
		if (state == SSL.OutpostStatus.Lock || state == SSL.OutpostStatus.None)
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutHighDungeon05"), Localization.Get("common0"), new Action(this.SetClickAllow), Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
		}
		else
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.SoulRaidInfo, new Action<Guid>(this.SetSoulRaidPopup), true));
		}
		base.ButtonEnable();
	}

	public void MsgClickCraftBtn()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		// SmeltingInfo maps to the "bg_Smelt" image through strArrayTempBGName.
		base.StartCoroutine(this.OpenTemporaryPopup(layoutHighDungeon.eTempHighDungeonPopupType.SmeltingInfo));
		base.ButtonEnable();
	}

	public void MsgClickHiddenShopBtn()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		base.StartCoroutine(this.OpenTemporaryPopup(layoutHighDungeon.eTempHighDungeonPopupType.HiddenShop));
	}

	/// <summary>
	/// Opens the story only if the current item reports that the selected dungeon is open.
	/// Otherwise it just restores click input.
	/// </summary>
	public void MsgShowStroyOfBoss()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		if (this._addedItemList[this.curItemIndex].CheckOpenDungeon(this.selectedDungeonInfo))
		{
			base.StartCoroutine(this.StoryPopupOpen());
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		}
	}

	private IEnumerator StoryPopupOpen()
	{
		// A missing story row restores click input, since no popup will do it.
		CT_QuestStoryInfos.Row questStroyInfo = CT_QuestStoryInfos.I[(long)this.selectedDungeonInfo.QuestStoryID];
		if (questStroyInfo == null)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
			yield break;
		}
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.StoryPopup, null, true));
		// The dialog was shown with no callback, so its Guid comes from GetLastID right after Show
		// completes. The popup starts at the story row's first scene.
		Guid storyPopupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		unitDStoryPopup storyPopup = sslProcess.I.Layer.GetDialogAgent().Find(storyPopupID) as unitDStoryPopup;
		if (storyPopup != null)
		{
			storyPopup.Setting((int)this.selectedDungeonInfo.QuestStoryID, (int)questStroyInfo.SceneNo1, null, string.Empty);
		}
		yield break;
	}

	/// <summary>
	/// Buttons are disabled first so the entry path runs only once per press. A missing selection,
	/// a level shortfall, a soul dungeon and the confirmation path each re-enable buttons or input
	/// on their own.
	/// </summary>
	public void MsgClickEnter()
	{
		sslProcess.I.Sound.Play_Sound(111, null, null);
		base.ButtonDisable();
		if (this.selectedDungeonInfo == null)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
			return;
		}
		// Strictly greater: with LimitLevel 30, level 30 passes and level 25 shows the notice.
		if (this.selectedDungeonInfo.LimitLevel > Dorvaria.Japan.DB_Character.O.Level.Value)
		{
			base.StartCoroutine(this.ShowLevelLimitNotice((int)this.selectedDungeonInfo.LimitLevel));
			base.ButtonEnable();
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
			return;
		}
		if (this.selectedDungeonInfo.DungeonSubType == DungeonSubType.Soul)
		{
			this.EnterSoulDungeon();
			base.ButtonEnable();
		}
		else if (!Dorvaria.Japan.DB_Dungeon.I.CheckDungeonLast((int)this.selectedDungeonInfo.DungeonID, DungeonType.Dungeon))
		{
			base.StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutAdventure2"), Localization.Get("common0"), Localization.Get("common1"), new Action(this.NetSend_DungeonInOK), new Action(this.Cancel_DungeonIn), Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali, false));
			base.ButtonEnable();
		}
		else
		{
			this.NetSend_DungeonInOK();
		}
	}

	/// <summary>
	/// Out-of-range indexes such as -1 or Count are ignored and leave the selection unchanged. A
	/// valid index updates the selection and reloads the boss art.
	/// </summary>
	public void SelectDungeon(int itemIdx)
	{
		if (itemIdx >= 0 && itemIdx < this._addedItemList.Count)
		{
			this.curItemIndex = itemIdx;
			this.selectedDungeonInfo = this._addedItemList[this.curItemIndex].DungeonInfo;
			base.StartCoroutine(this.coChangeBossInfo(itemIdx));
		}
	}

	/// <summary>
	/// Indexes 2 and above take the boss from the outpost's current dungeon through
	/// CT_RaidBossInfos, using the card's EncounterImage and the raid boss name. Lower indexes
	/// resolve the selected dungeon's enemy the same way InitializeSync does. The step label shows
	/// idx + 1, so idx 2 shows 3.
	/// </summary>
	private IEnumerator coChangeBossInfo(int idx)
	{
		if (idx >= 2)
		{
			OutpostData outpost = sslProcess.I.dataSingle.GetOutpostData(this._landMarkID);
			if (outpost == null)
			{
				yield break;
			}
			// Stays 0 if any link in the chain is missing. A null raid boss row then ends the
			// coroutine and leaves the previous art and labels in place.
			int bossID = 0;
			CT_DungeonInfos.Row dungeonR = CT_DungeonInfos.I.Find<CT_DungeonInfos.Row>("DungeonID", outpost.DungeonID);
			if (dungeonR != null)
			{
				CT_EnemyGroupInfos.Row enemyGroup = CT_EnemyGroupInfos.I[(long)dungeonR.BMGroupID];
				if (enemyGroup != null)
				{
					CT_EnemyListInfos.Row enemyListInfo = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new string[]
					{
						"EnemyListID",
						"Num"
					}, new object[]
					{
						enemyGroup.GeneralListID,
						1
					});
					if (enemyListInfo != null)
					{
						bossID = (int)enemyListInfo.EnemyID;
					}
				}
			}
			CT_RaidBossInfos.Row raidBossR = CT_RaidBossInfos.I[bossID];
			if (raidBossR == null)
			{
				yield break;
			}
			CT_CardInfos.Row cardR = CT_CardInfos.I[(long)raidBossR.CardID];
			if (cardR == null)
			{
				yield break;
			}
			yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, cardR.EncounterImage, true));
			Material matEncounter = base.GetBundleAsset<Material>(SSL.ePathT.CardPng, cardR.EncounterImage, true);
			if (matEncounter != null)
			{
				this.monsterTex.material = matEncounter;
				this.monsterTex.mainTexture = matEncounter.mainTexture;
			}
			this.StepLabel.text = string.Format(Localization.Get("layoutHighDungeon00"), idx + 1);
			this.BossNameLabel.text = raidBossR.BossName;
		}
		else
		{
			CT_EnemyGroupInfos.Row enemyGroupInfoR = CT_EnemyGroupInfos.I[(long)this.selectedDungeonInfo.BMGroupID];
			CT_EnemyListInfos.Row enemyListInfoR = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new string[]
			{
				"EnemyListID",
				"Num"
			}, new object[]
			{
				enemyGroupInfoR.GeneralListID,
				1
			});
			if (enemyListInfoR != null)
			{
				CT_EnemyInfos.Row monsterInfo = CT_EnemyInfos.I[(long)enemyListInfoR.EnemyID];
				if (monsterInfo != null)
				{
					yield return StartCoroutine(this.LoadBundle(SSL.ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true));
					Material matMonster = base.GetBundleAsset<Material>(SSL.ePathT.CardPng, string.Format("Encounter_{0}", monsterInfo.CardID), true);
					if (matMonster != null)
					{
						this.monsterTex.material = matMonster;
						this.monsterTex.mainTexture = matMonster.mainTexture;
					}
					this.StepLabel.text = string.Format(Localization.Get("layoutHighDungeon00"), idx + 1);
					CT_CardInfos.Row cardInfosR = CT_CardInfos.I[(long)monsterInfo.CardID];
					this.BossNameLabel.text = cardInfosR.Name;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Used as the callback of several notices to restore click input when they close.
	/// </summary>
	private void SetClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	public void Cancel_DungeonIn()
	{
		this.SetClickAllow();
	}

	/// <summary>
	/// A full card roster blocks entry; for example, 100 cards with a max of 100 opens a popup
	/// instead. That popup is the item-use popup while slot-extend items remain, otherwise the slot
	/// extension popup.
	/// </summary>
	private void NetSend_DungeonInOK()
	{
		if (Dorvaria.Japan.DB_Character.O.Cards.Count >= Dorvaria.Japan.DB_Character.O.MaxCard.Value)
		{
			if (SSLUtil.GetRestSlotExtendItemCount() > 0)
			{
				sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
			}
			else
			{
				sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup(null, string.Empty, string.Empty);
			}
		}
		else
		{
			// Only result code 0 stores the dungeon and resets the clear, out, win/lose and
			// return-stage flags before switching to the Dungeon layout. Any other code leaves
			// this screen as it is.
			Dorvaria.Japan.RM.InDungeon(DungeonType.Dungeon, (int)this.selectedDungeonInfo.DungeonID, 0L).RequestSuccess(delegate(Dorvaria.Japan.RM_Base rm)
			{
				if (rm != null && rm.Method != null)
				{
					int resultCode = rm.Method.ResultCode;
					if (resultCode == 0)
					{
						sslProcess.I.dataLocal.current_Dungeon = this.selectedDungeonInfo;
						sslProcess.I.dataLocal.AdventureIntroSkip = false;
						sslProcess.I.dataLocal.IsClear = false;
						sslProcess.I.dataLocal.IsOut = false;
						sslProcess.I.dataLocal.IsWinLose = false;
						sslProcess.I.dataLocal.IsReturnStage = false;
						sslProcess.I.dataLocal.ReturnStage = SSL.eLayOutInst.None;
						sslProcess.I.Layer.Change(SSL.eLayOutInst.Dungeon, false);
					}
				}
			}, true, 0f);
			// Buttons and input are restored as soon as the request is issued, without waiting for
			// the reply.
			base.ButtonEnable();
			sslProcess.I.GetInput.SetClickAllowAll();
		}
	}

	private void NetSend_GetOutpostState()
	{
		// The landmark ID is sent as a single-string array. On reply, the status is recomputed
		// from dataSingle's outpost data for this landmark.
		Dorvaria.Japan.RM.GetOutpostState(new string[] { this._landMarkID.ToString() }).RequestSuccess(delegate(Dorvaria.Japan.RM_Base rm)
		{
			this.SetFlagAndHouseImgAndButtonEnable(sslProcess.I.dataSingle.GetOutpostStatus(sslProcess.I.dataSingle.GetOutpostData(this._landMarkID)));
		}, true, 0f);
	}

	private void NetSend_GetOutpostResult()
	{
	}

	/// <summary>
	/// An empty Guid from GetLastID means no dialog was created, so nothing is set. Otherwise the
	/// image named by the enum index is loaded from the Tex2DBack path.
	/// </summary>
	private IEnumerator OpenTemporaryPopup(layoutHighDungeon.eTempHighDungeonPopupType targetType)
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ImagePopup, null, true));
		Guid guideDialogID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if (guideDialogID == Guid.Empty)
		{
			yield break;
		}
		unitDImagePopup GuidePopup = sslProcess.I.Layer.GetDialogAgent().Find(guideDialogID) as unitDImagePopup;
		if (GuidePopup != null)
		{
			List<string> imageList = new List<string>();
			imageList.Add(this.strArrayTempBGName[(int)targetType]);
			yield return StartCoroutine(GuidePopup.SetLossyImage(SSL.ePathT.Tex2DBack, imageList, null));
		}
		yield return null;
	}

	/// <summary>
	/// Each value is used as an index into strArrayTempBGName, so adding or reordering values must
	/// be mirrored there.
	/// </summary>
	private enum eTempHighDungeonPopupType
	{
		DescentInfo,
		OccupyInfo,
		HiddenShop,
		SmeltingInfo
	}
}
