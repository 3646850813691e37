/*
 * Runs the arena opponent picker. On opening it fills the header with the house flag and mark,
 * either the remaining free entries or the leader deck's Ki cost, and the win streak, then builds
 * one row per entry in the arena matching list and preselects the first. Clicking a selected row
 * twice in quick succession, or pressing engagement, opens a confirmation dialog. Confirming
 * enters the arena dungeon against that opponent, loads the opponent's data through a chain of
 * requests and switches to the encounter layout. Refresh re-requests opponents and rebuilds the
 * rows; `selectedIndex` and the click-timing fields are shared by the row, engagement and close
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using UnityEngine;

public class unitDArenaMatchPopup : sslDialogUnit
{
	[SerializeField]
	private GameObject rootScroll;

	[SerializeField]
	private UIGrid rootGrid;

	[SerializeField]
	private GameObject prefMatchItem;

	[SerializeField]
	private UISprite sprFamilyFlag;

	[SerializeField]
	private UISprite sprFamilyMark;

	[SerializeField]
	private UILabel labelContinuousWin;

	[SerializeField]
	private GameObject infoFreeRide;

	[SerializeField]
	private UILabel labelFreeRideRestCount;

	[SerializeField]
	private UILabel labelFreeRideTotalCount;

	[SerializeField]
	private GameObject infoKiCost;

	[SerializeField]
	private UILabel labelKiCost;

	/// <summary>
	/// Time of the last click counted toward a double click on the selected row; 0 after a reset,
	/// which makes the next click count without a timing check.
	/// </summary>
	private float lastClickTime;

	/// <summary>
	/// Lockout shared by engagement, close and double-click counting: any of these clicks arriving
	/// before this time are ignored.
	/// </summary>
	private float nextClickableTime;

	private int clickCount;

	/// <summary>
	/// Lockout for refresh only, kept apart from `nextClickableTime` so refreshing does not block
	/// engagement or close.
	/// </summary>
	private float clickTime;

	private const float REFRESH_DELAY_TIME = 2f;

	private List<GameObject> matchUpItemObjectList = new List<GameObject>();

	/// <summary>
	/// Index into both `matchUpItemObjectList` and the matching data list; -1 means nothing is
	/// selected.
	/// </summary>
	private int selectedIndex = -1;

	private float doubleClickTerm = 0.5f;

	private float clickTerm = 0.75f;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		DB_ArenaDungeon.Row ArenaInfo = DB_ArenaDungeon.O;
		// Free entries left are FreeTicketCount minus TicketCount, e.g. 3 and 1 give "2".
		labelFreeRideRestCount.text = $"{ArenaInfo.FreeTicketCount - ArenaInfo.TicketCount}";
		// `InitializeAsync` yields only at its end, so the header is filled before the row build
		// below begins.
		StartCoroutine(InitializeAsync());
		yield return StartCoroutine(MakeArenaMatchList());
		AndroidManager.I.SetBackButtonAction(MsgClickClose);
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		// Each row is released and destroyed before the list reference is dropped.
		yield return StartCoroutine(ClearMatchupItemObjectList());
		matchUpItemObjectList = null;
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	protected override void Awake()
	{
		base.Awake();
		if (!rootScroll || !rootGrid || !prefMatchItem || !sprFamilyFlag || !sprFamilyMark || !labelContinuousWin || !infoFreeRide || !infoKiCost || !labelFreeRideRestCount || !labelFreeRideTotalCount || !labelKiCost)
		{
			Debug.LogError("unitDArenaMatchPopup in not Valid");
		}
	}

	private IEnumerator ClearMatchupItemObjectList()
	{
		ctrlRanking_Item script = null;
		foreach (GameObject matItemObj in matchUpItemObjectList)
		{
			script = matItemObj.GetComponent<ctrlRanking_Item>();
			// The row's `Release` is allowed to finish before its GameObject is destroyed.
			yield return StartCoroutine(script.Release());
			UnityEngine.Object.Destroy(matItemObj);
		}
		matchUpItemObjectList.Clear();
	}

	private IEnumerator InitializeAsync()
	{
		CT_HouseInfos.Row houseInfoR = CT_HouseInfos.I[DB_Character.O.House.Value];
		if (houseInfoR != null)
		{
			sprFamilyFlag.spriteName = houseInfoR.LobyFlag;
			sprFamilyMark.spriteName = houseInfoR.HouseIcon;
		}
		DB_ArenaDungeon.Row ArenaInfo = DB_ArenaDungeon.O;
		// With free entries left (e.g. 5 free, 2 used) the free-entry panel is shown; at 5 and 5
		// the difference is 0, so the Ki cost of the deck `RO_Deck.GetLeader(0L)` returns is shown
		// instead.
		if (0 < ArenaInfo.FreeTicketCount - ArenaInfo.TicketCount)
		{
			infoFreeRide.SetActive(true);
			infoKiCost.SetActive(false);
			labelFreeRideRestCount.text = $"{ArenaInfo.FreeTicketCount - ArenaInfo.TicketCount}";
		}
		else
		{
			infoFreeRide.SetActive(false);
			infoKiCost.SetActive(true);
			labelKiCost.text = RO_Deck.GetLeader(0L).Attribute.Cost.ToString();
		}
		DB_ArenaRank.Row MyRank = DB_ArenaMyRank.O;
		// A missing rank row shows a streak of 0.
		if (MyRank != null)
		{
			labelContinuousWin.text = MyRank.Attribute.WinComboCount.ToString();
		}
		else
		{
			labelContinuousWin.text = "0";
		}
		yield return null;
	}

	private IEnumerator MakeArenaMatchList()
	{
		// Old rows are removed first so a refresh replaces the list rather than appending to it.
		yield return StartCoroutine(ClearMatchupItemObjectList());
		List<ArenaRankData> arenaRankDataList = DB_ArenaMatchingRank.I.GetArenaMatchingList();
		// An empty list returns before selection and click state are touched.
		if (0 >= arenaRankDataList.Count)
		{
			yield break;
		}
		ClearDoubleClickValues();
		// The first row starts selected, so engagement works without a prior row click.
		selectedIndex = 0;
		GameObject itemObj = null;
		ctrlRanking_Item item = null;
		UIScrollView rootScrollView = rootScroll.GetComponent<UIScrollView>();
		for (int X = 0; X < arenaRankDataList.Count; X++)
		{
			itemObj = NGUITools.AddChild(rootGrid.gameObject, prefMatchItem);
			matchUpItemObjectList.Add(itemObj);
			item = itemObj.GetComponent<ctrlRanking_Item>();
			if ((bool)item)
			{
				// Rows stay disabled while `Restore` and `SetArenaMatch` yield, and are enabled
				// only after `Reposition` has laid out every row.
				item.ControlDisable();
				yield return StartCoroutine(item.Restore(null));
				// Clicks on the row are sent to this popup's `MsgMatchItemClicked` with the row's
				// GameObject.
				yield return StartCoroutine(item.SetArenaMatch(base.gameObject, "MsgMatchItemClicked", arenaRankDataList[X]));
				item.SetSelected(selectedIndex == X);
				UIDragScrollView dragItem = item.gameObject.AddComponent<UIDragScrollView>();
				dragItem.scrollView = rootScrollView;
				// `MsgMatchItemClicked` finds the clicked row by this name, so the index suffix
				// must stay unique.
				itemObj.name = $"Match_Item_{X}";
			}
		}
		rootGrid.Reposition();
		foreach (GameObject matItemObj in matchUpItemObjectList)
		{
			item = matItemObj.GetComponent<ctrlRanking_Item>();
			item.ControlEnable();
		}
		yield return null;
	}

	private void ClearDoubleClickValues()
	{
		lastClickTime = 0f;
		nextClickableTime = 0f;
		clickCount = 0;
	}

	/// <summary>
	/// Counts clicks on the already selected row and starts engagement once two are counted. After
	/// selection at t=10 the count is 1; a click at t=10.3 (gap 0.3 ≤ 0.5) makes it 2 and calls
	/// `MsgClickEngagement`. A click at t=11 (gap 1.0) only moves `lastClickTime` to 11, and a
	/// further click at 11.2 then triggers engagement.
	/// </summary>
	private void CheckDoubleClickValues()
	{
		if (Time.time < nextClickableTime)
		{
			return;
		}
		if (0f < lastClickTime && doubleClickTerm < Time.time - lastClickTime)
		{
			lastClickTime = Time.time;
			return;
		}
		lastClickTime = Time.time;
		clickCount++;
		if (2 <= clickCount)
		{
			MsgClickEngagement();
		}
	}

	public void MsgClickRefresh()
	{
		// Allows at most one refresh every 2 seconds; clicks inside that window do nothing.
		if (!(Time.time < clickTime))
		{
			clickTime = Time.time + 2f;
			sslProcess.I.Sound.Play_Sound(303);
			StartCoroutine(NetSend_ArenaMatchingSearch());
		}
	}

	public IEnumerator NetSend_ArenaMatchingSearch()
	{
		// Clears the matching data, waits each frame until the opponent request succeeds, then
		// requests user data for every returned MID and rebuilds the rows. When no opponents come
		// back, the rows are not rebuilt.
		DB_ArenaMatchingRank.I.Clear();
		bool bListRequsting = true;
		RM.GetArenaEnemys().RequestSuccess(delegate
		{
			bListRequsting = false;
		});
		while (bListRequsting)
		{
			yield return new WaitForEndOfFrame();
		}
		List<long> MatchUserList = new List<long>();
		SortedDictionary<long, object>.Enumerator matchRankEnumerator = DB_ArenaMatchingRank.I.GetEnumerator();
		while (matchRankEnumerator.MoveNext())
		{
			DB_ArenaRank.Row item = (DB_ArenaRank.Row)matchRankEnumerator.Current.Value;
			MatchUserList.Add(item.MID);
		}
		if (MatchUserList.Count > 0)
		{
			RM.GetUsers(MatchUserList.ToArray()).RequestSuccess(delegate
			{
				StartCoroutine(MakeArenaMatchList());
			});
		}
	}

	public void MsgClickEngagement()
	{
		if (!(Time.time < nextClickableTime))
		{
			nextClickableTime = Time.time + clickTerm;
			sslProcess.I.Sound.Play_Sound(100);
			// With no selection, a notice dialog is shown instead of the confirmation.
			if (-1 >= selectedIndex)
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDArenaMatchPopup0"), Localization.Get("common0"), null, Localization.Get("common19"), SSL.eNpcPopupT.NpcPopup_Khali));
			}
			else if (!(null != sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.ArenaMatchConfirm)))
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ArenaMatchConfirm, SetDialog_ArenaMatchConfirm));
			}
		}
	}

	public void SetDialog_ArenaMatchConfirm(Guid id)
	{
		unitDArenaMatchConfirm tempClass = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDArenaMatchConfirm;
		if (tempClass != null)
		{
			// Confirming calls `MsgConfirmEngagement`; the other action re-allows all input
			// through `ButtonUnLock`.
			tempClass.Setting(MsgConfirmEngagement, ButtonUnLock);
		}
	}

	public void MsgClickClose()
	{
		if (Time.time < nextClickableTime)
		{
			return;
		}
		nextClickableTime = Time.time + clickTerm;
		sslProcess.I.Sound.Play_Sound(101);
		// Input is re-allowed for everything before the popup hides.
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}

	public void MsgMatchItemClicked(GameObject selectedObject)
	{
		// Deselects every row except the clicked one. If the clicked row has no matching data
		// entry, or holds the player's own account, it is deselected and click counting reset. A
		// newly chosen row resets counting and counts this click as the first. Clicking the
		// selected row again counts toward a double click.
		for (int index = 0; index < matchUpItemObjectList.Count; index++)
		{
			if (selectedObject.name == matchUpItemObjectList[index].name)
			{
				List<ArenaRankData> arenaRankDataList = DB_ArenaMatchingRank.I.GetArenaMatchingList();
				if (index >= arenaRankDataList.Count || DB_Account.I.MID == arenaRankDataList[index].GID)
				{
					matchUpItemObjectList[index].GetComponent<ctrlRanking_Item>().SetSelected(false);
					ClearDoubleClickValues();
				}
				else if (selectedIndex != index)
				{
					ClearDoubleClickValues();
					CheckDoubleClickValues();
					selectedIndex = index;
					matchUpItemObjectList[index].GetComponent<ctrlRanking_Item>().SetSelected(true);
				}
				else
				{
					CheckDoubleClickValues();
				}
			}
			else
			{
				matchUpItemObjectList[index].GetComponent<ctrlRanking_Item>().SetSelected(false);
			}
		}
	}

	public void MsgConfirmEngagement()
	{
		// The list is re-read and `selectedIndex` bounds-checked because a refresh may have
		// changed the list since selection.
		List<ArenaRankData> matchRankList = DB_ArenaMatchingRank.I.GetArenaMatchingList();
		if (-1 >= selectedIndex || selectedIndex >= matchRankList.Count)
		{
			return;
		}
		ArenaRankData matchUpData = matchRankList[selectedIndex];
		if (matchUpData != null)
		{
			StartCoroutine(NetSend_ArenaBattleEncounter(matchUpData.GID));
		}
	}

	public IEnumerator NetSend_ArenaBattleEncounter(long gid)
	{
		// The loading lock stays on until the opponent data has loaded; a non-zero entry result
		// removes it early.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
		bool ReqBatttle = false;
		DB_ArenaDungeon.Row ArenaInfo = DB_ArenaDungeon.O;
		CT_LandmarkInfos.Row landmarkInfo = CT_LandmarkInfos.I[ArenaInfo.LandMarkID];
		// Enters the "Arena" dungeon against `gid`; only result code 0 sets the current dungeon
		// and landmark and then requests the battle.
		RM.InDungeon("Arena", (int)ArenaInfo.DungeonID, gid).Request(delegate(RM_Base rm)
		{
			int result = rm.Method.ResultCode;
			if (result == 0)
			{
				sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[ArenaInfo.DungeonID];
				sslProcess.I.dataLocal.current_LandMark = CT_LandmarkInfos.I[ArenaInfo.LandMarkID];
				RM.GetBattle(0L).RequestSuccess(delegate
				{
					ReqBatttle = true;
				});
			}
			else
			{
				sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
			}
		});
		while (!ReqBatttle)
		{
			yield return new WaitForEndOfFrame();
		}
		// The battle row's ID identifies the opponent. Each request starts only after the previous
		// one succeeds: character, user, titles, decks, then the cards in the elemental, artifact,
		// four main and four sub slots of the opponent's leader deck.
		DB_Battle.Row Battle = DB_Battle.GetBattle();
		bool bRequesting = true;
		RM.GetCharacter(Battle.ID).RequestSuccess(delegate
		{
			RM.GetUser(Battle.ID).RequestSuccess(delegate
			{
				RM.GetTitleList(Battle.ID).RequestSuccess(delegate
				{
					RM.GetDeckList(Battle.ID).RequestSuccess(delegate
					{
						RO_Deck deck = RO_Deck.GetLeader(Battle.ID);
						RM.GetCard(Battle.ID, deck.Attribute.Elemental, deck.Attribute.Artifact, deck.Attribute.Main1, deck.Attribute.Main2, deck.Attribute.Main3, deck.Attribute.Main4, deck.Attribute.Sub1, deck.Attribute.Sub2, deck.Attribute.Sub3, deck.Attribute.Sub4).RequestSuccess(delegate
						{
							bRequesting = false;
						});
					});
				});
			});
		});
		while (bRequesting)
		{
			yield return new WaitForEndOfFrame();
		}
		// The lock is removed before switching to the arena encounter layout.
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
		sslProcess.I.Layer.Change(SSL.eLayOutInst.ArenaEncounter, false);
	}

	public void ButtonUnLock()
	{
		sslProcess.I.GetInput.SetClickAllowAll();
	}
}
