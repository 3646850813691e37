/*
 * Drives a screen that lists achievements and quests with counts, tabs, filters, an expanded
 * detail item and reward claims. Start waits until the process data is ready, then Initialize
 * opens the main menu and coin dialogs, loads the background, builds the expanded item and selects
 * the Daily tab with the Total filter. Button and item clicks arrive as the public Msg methods,
 * each starting a coroutine that changes currTabType, currViewType or the expanded state and then
 * calls RefreshView. RefreshView refills the scroll panel from AchievementManager lists or, on the
 * quest tab, through SetQeustView. Each click coroutine re-allows clicks when it finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using Dorvaria.Japan;
using System.Collections.Generic;
using Mosframe;
using Table;
using Enumerations = Table.Enumerations;

public class layoutAchievement : sslLayoutUnit
{
	[SerializeField]private UITexture texBGImage = null;
	[SerializeField]private string texBackgroundName = null;
	
	[SerializeField]private UILabel lblAchieveCount = null;
	[SerializeField]private UILabel lblAchieveMaxCount = null;
	
	[SerializeField]private GameObject rootItemPanel = null;
	[SerializeField]private GameObject rootItemGrid = null;
	[SerializeField]private string prefItemName = null;
	[SerializeField]private string prefExpandItemName = null;
	
	/// <summary>
	/// tabManager switches the category tabs and radioManager switches the view filter; both are
	/// driven by the index of a name in their TabObjectName arrays.
	/// </summary>
	[SerializeField]private unitTabManager tabManager = null;
	[SerializeField]private unitTabManager radioManager = null;
	[SerializeField]private GameObject layerDefaultNpc;
	
	[SerializeField] UILabel lbl_Progressing;
	[SerializeField] UILabel lbl_Complete;
	
	private unitDMainMenu dialogMainMenu = null;
	private unitDCoinCollection dialogCoin = null;
	
	/// <summary>
	/// The Daily to Quest values are cast to and from indexes of tabManager.TabObjectName, so the
	/// order of those names must match this order; None (-1) is only the starting value.
	/// </summary>
	public enum AchieveTabType
	{
		None = -1,
		
		Daily,
		Season,
		Ordinary,
		Quest,
	}
	
	/// <summary>
	/// Total, Progressing and Complete are indexes into radioManager.TabObjectName, in the same way
	/// as the tab enum.
	/// </summary>
	private enum AchieveViewType
	{
		None = -1,
		
		Total,
		Progressing,
		Complete,
	}
	
	/// <summary>
	/// Both start at None, so the first SetTabType and SetViewMode calls never return early.
	/// </summary>
	private AchieveTabType currTabType = AchieveTabType.None;
	private AchieveViewType currViewType = AchieveViewType.None;
	
	private Dictionary<long, GameObject> ItemDic = new Dictionary<long, GameObject>();
	
	/// <summary>
	/// When itemExpanded is true, RefreshView shows the expanded item filled from
	/// _expandedAchieveData, or from _expandedQuestData when that is null, and hides the list
	/// panel.
	/// </summary>
	private bool itemExpanded = false;
	private GameObject expandAchieveItem = null;
	
	private AchievementManager.Data _expandedAchieveData = null;

	private CT_QuestInfos.Row _expandedQuestData = null;

	private UIDraggablePanel2 _draggable_Panel = null;
	/// <summary>
	/// The panel callbacks read these lists by index when an item is bound, so they always read
	/// whichever list the field holds at that moment.
	/// </summary>
	private List<AchievementManager.Data> _currList = null;

	private List<CT_QuestInfos.Row> _questList = null;


	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		//プロセス開始前はここで終了
		if (sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Max) // eLayOutInst has no Achievement1 layout; the layout manager runs Initialize
		{
			yield break;
		}
		
		// Polls the ready flag every 0.25 seconds, so Initialize starts at most about a quarter
		// second after the data is ready.
		while (sslProcess.I.isDataReadyEnable == false)
		{
			yield return new WaitForSeconds(0.25f);
		}
		
		yield return StartCoroutine(Initialize());
	}
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		
		//メインメニュー
		yield return StartCoroutine (sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, null, false));
		// The dialog is looked up through GetLastID, so the ID has to be read straight after its
		// Show finishes, before any other dialog is shown.
		Guid dialogMainID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(dialogMainID) as unitDMainMenu;
		// Dialogs stay disabled until LayoutEnable turns them on.
		if(dialogMainMenu != null) dialogMainMenu.DialogDisable();
		
		//コインコレクション
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, null, false));
		Guid dialogCoinID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(dialogCoinID) as unitDCoinCollection;
		if(dialogCoin != null) dialogCoin.DialogDisable();
		
		// The background and counts are set before the expanded item and the first tab, in this
		// order.
		yield return StartCoroutine(InitializeSync());
		yield return StartCoroutine(StartSetting());
	}
	
	public override IEnumerator Shutdown()
	{
		if(null != dialogMainMenu)
		{
			dialogMainMenu.Hide();
		}

		if(null != dialogCoin)
		{
			dialogCoin.Hide();
		}

		// Each item control is enabled before its Release is awaited and then destroyed; the
		// expanded item and the NPC layer are handled the same way.
		foreach(KeyValuePair<long, GameObject> item in ItemDic)
		{
			ctrlAchieveItem itemCtrl = item.Value.GetComponent<ctrlAchieveItem>();
			if(null != itemCtrl)
			{
				itemCtrl.ControlEnable();
				yield return StartCoroutine(itemCtrl.Release());
			}
			
			Destroy(item.Value);
		}
		ItemDic.Clear();
		ItemDic = null;
		
		ctrlAchieveItemExp itemExp = expandAchieveItem.GetComponent<ctrlAchieveItemExp>();
		if(null != itemExp)
		{
			itemExp.ControlEnable();
			yield return StartCoroutine(itemExp.Release());
		}
		Destroy(expandAchieveItem);

		ctrlLayerNpc scriptNpc = layerDefaultNpc.GetComponent<ctrlLayerNpc>();
		if(scriptNpc != null)
		{
			layerDefaultNpc.SetActive(true);
			yield return StartCoroutine(scriptNpc.Release());
		}

		yield return StartCoroutine(base.Shutdown());
	}
	
	public override void LayoutEnable()
	{
		base.LayoutEnable();
		
		if(dialogMainMenu != null) dialogMainMenu.DialogEnable();
		if(dialogCoin != null) dialogCoin.DialogEnable();

		sslProcess.I.Sound.Play_SoundBG(SSL.eSound.BGM_ACHV, null, null);
	}
	
	public override void LayoutDisable()
	{
		if(dialogMainMenu != null) dialogMainMenu.DialogDisable();
		if(dialogCoin != null) dialogCoin.DialogDisable();
		
		base.LayoutDisable ();
	}
	
	protected override void Awake ()
	{
		base.Awake();
		
		// A missing reference is only logged; Awake still goes on.
		if(    (null == texBGImage)
		    || (null == lblAchieveCount)
		    || (null == lblAchieveMaxCount)
		    || (null == tabManager)
		    || (null == radioManager)
		    )
		{
			Debug.LogError("layoutAchievement is not Valid");
		}
		_draggable_Panel = transform.FindChild("UIRoot/Root/AnchorCenter/3_scrollView/Draggalbe_Panel").GetComponent<UIDraggablePanel2>();
		_currList = new List<AchievementManager.Data>();

		_questList = new List<CT_QuestInfos.Row>();
	}
	
	private IEnumerator InitializeSync()
	{
		if((texBGImage != null) && (string.IsNullOrEmpty(texBackgroundName) == false))
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName));
			Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
			
			if((matBackground != null) && (texBGImage != null))
			{
				texBGImage.material = matBackground;
				texBGImage.mainTexture = matBackground.mainTexture;
			}
		}
		
		// Called while currTabType is still None, so neither label is changed here.
		UpdateCount();
	}
	
	private IEnumerator StartSetting()
	{
		yield return StartCoroutine(MakeExpandItem());
		
		StartCoroutine(StartOne());
	}
	
	IEnumerator StartOne()
	{
		// Waits for the end of the frame before selecting the first tab and filter.
		yield return new WaitForEndOfFrame();
		
		// This first refresh runs while currViewType is still None, which leaves State at All; the
		// SetViewMode call after it refreshes again with Total.
		yield return StartCoroutine(SetTabType(AchieveTabType.Daily, true));
		yield return StartCoroutine(SetViewMode(AchieveViewType.Total, true));
	}
	
	private IEnumerator MakeExpandItem()
	{
		GameObject ItemPrefab = sslProcess.I.Resources.GetResPrefabControl(prefExpandItemName);
		expandAchieveItem = NGUITools.AddChild(rootItemGrid, ItemPrefab);
		// The expanded item is a child of the item grid at a fixed local position, separate from
		// the scrolling list.
		expandAchieveItem.transform.localPosition = new Vector3(-9f, 5f, 0f);
		
		ctrlAchieveItemExp ItemCtrl = expandAchieveItem.GetComponent<ctrlAchieveItemExp>();
		if(ItemCtrl != null)
		{
			// Clicks on the expanded item are sent to this object as MsgClickItemInfo and
			// MsgClickReceiveItemReward, the same as list items.
			ItemCtrl.Setting(gameObject, "MsgClickItemInfo", "MsgClickReceiveItemReward");
			yield return StartCoroutine(ItemCtrl.Restore());
			
			// Kept disabled after Restore until an item is expanded.
			ItemCtrl.ControlDisable();
		}
	}
	
	void UpdateCount()
	{
		// Sets the labels to the complete count and "/" plus the total, e.g. 3 of 10 daily entries
		// complete shows "3" and "/10"; the None case changes nothing.
		switch(currTabType)
		{
		case AchieveTabType.Daily:
			lblAchieveCount.text = AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Daily, AchievementManager.STATE.Complete).Count.ToString();
			lblAchieveMaxCount.text = string.Format("/{0}", AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Daily, AchievementManager.STATE.All).Count);
			break;
		case AchieveTabType.Season:
			lblAchieveCount.text = AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Season, AchievementManager.STATE.Complete).Count.ToString();
			lblAchieveMaxCount.text = string.Format("/{0}", AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Season, AchievementManager.STATE.All).Count);
			break;
		case AchieveTabType.Ordinary:
			lblAchieveCount.text = AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Ordinary, AchievementManager.STATE.Complete).Count.ToString();
			lblAchieveMaxCount.text = string.Format("/{0}", AchievementManager.I.GetStateList(Enumerations.AchievementCategory.Ordinary, AchievementManager.STATE.All).Count);
			break;

		case AchieveTabType.Quest:
			lblAchieveCount.text = QuestManager.I.GetStateList(QuestManager.STATE.Complete).Count.ToString();
			lblAchieveMaxCount.text = string.Format("/{0}", QuestManager.I.GetStateList(QuestManager.STATE.All).Count);
			break;
		}
	}

	private IEnumerator RefreshView()
	{
		UpdateCount();

		// 項目展開の場合、拡張項目を表示し、項目一覧をリフレッシュ
		ctrlAchieveItemExp itemExp = expandAchieveItem.GetComponent<ctrlAchieveItemExp>();
		if(null != itemExp)
		{
			itemExp.ResetAll();
			itemExp.ControlDisable();

			_draggable_Panel.gameObject.SetActive(true);
		}
		
		if(!itemExpanded)
		{
			// Ordinary and All are the defaults when the tab or view is None.
			Enumerations.AchievementCategory Category = Enumerations.AchievementCategory.Ordinary;
			AchievementManager.STATE State = AchievementManager.STATE.All;

			switch(currTabType)
			{
			case AchieveTabType.Daily:
				Category = Enumerations.AchievementCategory.Daily;
				break;
			case AchieveTabType.Season:
				Category = Enumerations.AchievementCategory.Season;
				break;
			case AchieveTabType.Ordinary:
				Category = Enumerations.AchievementCategory.Ordinary;
				break;
			case AchieveTabType.Quest:
				// The quest view is started without waiting for it, and the rest of this refresh
				// is skipped.
				StartCoroutine(SetQeustView());
				yield break;
			}

			switch(currViewType)
			{
			case AchieveViewType.Total:
				State = AchievementManager.STATE.All;
				break;
			case AchieveViewType.Progressing:
				State = AchievementManager.STATE.Processing;
				break;
			case AchieveViewType.Complete:
				State = AchievementManager.STATE.Complete;
				break;
			}

			lbl_Progressing.text = Localization.Get("PE0032");
			lbl_Complete.text = Localization.Get("PE0033");
			_currList = AchievementManager.I.GetStateList(Category, State);
			// The panel is built for the list count; each item shown gets its data from _currList
			// by index through the first delegate.
			_draggable_Panel.Init(_currList.Count, delegate (UIListItem item, int index) {
				
				ctrlAchieveItem ctrl = item.Target.GetComponent<ctrlAchieveItem>();
				StartCoroutine(ctrl.SetData(_currList[index]));
			});
			_draggable_Panel.ResetPosition();
			// This delegate gives each list item the click messages that route back to this
			// object.
			_draggable_Panel.NotRefreshData(delegate (UIListItem item, int index) {

				ctrlAchieveItem ctrl = item.Target.GetComponent<ctrlAchieveItem>();
				ctrl.Setting(gameObject, "MsgClickItemInfo", "MsgClickReceiveItemReward");
			});


		}
		else if(null != itemExp && null != _expandedAchieveData)
		{	itemExp.ControlEnable();
			StartCoroutine(itemExp.SetData(_expandedAchieveData));

			_draggable_Panel.gameObject.SetActive(false);
		}
		else if(null != itemExp && null != _expandedQuestData)
		{
			itemExp.ControlEnable();
			StartCoroutine(itemExp.SetData(_expandedQuestData));

			_draggable_Panel.gameObject.SetActive(false);
		}
		yield return null;
	}

	IEnumerator SetQeustView() 
	{
		// Copies every clear-log row into a list so it can be sorted.
		List<DB_ClearQuestLog.Row> log_v = new List<DB_ClearQuestLog.Row> ();
	
		foreach(var logPair in DB_ClearQuestLog.I) {
			DB_ClearQuestLog.Row log = logPair.Value as DB_ClearQuestLog.Row;
			log_v.Add(log);
		}

		// With no clear log no Marie quest is listed, while the Tina quests still follow the
		// character level.
		{
			// Sorts by QuestID descending, so log_v[0] is the highest cleared id. Equal ids have
			// no defined order.
			log_v.Sort(delegate(DB_ClearQuestLog.Row q1, DB_ClearQuestLog.Row q2) {
				if(q1.QuestID < q2.QuestID) return 1;
				if(q1.QuestID > q2.QuestID) return -1;
				return 0;
			});


			_questList.Clear();
			// Total lists Tina quests up to the character level plus Marie quests up to the
			// current one, Progressing only those Marie quests and Complete only those Tina
			// quests.
			switch(currViewType)
			{
			case AchieveViewType.Total:
				foreach(var questPair in CT_QuestInfos.I)
				{
					CT_QuestInfos.Row q = questPair.Value as CT_QuestInfos.Row;
					if (q.QuestCategory == Enumerations.QuestCategory.Tina) {
						// A Tina quest is listed when its AddValue is at most the character level,
						// e.g. level 7 lists Tina quests with AddValue 0 to 7.
						if ((int)q.AddValue <= (int)DB_Character.O.Level.Value.Value) {
							_questList.Add (q);
						}
					}
					
					if (log_v.Count == 0) continue;
					// The current quest is the NextQuestID of the highest cleared quest: if quest
					// 12 is the highest cleared and its NextQuestID is 13, Marie quests with
					// AddValue up to that of row 13 are listed.
					int nextQid = (int)CT_QuestInfos.I[(long)log_v[0].QuestID].NextQuestID;
					var cq = CT_QuestInfos.I[nextQid];	// current quest
					if (q.QuestCategory == Enumerations.QuestCategory.Marie) { 
						if ((int)q.AddValue <= (int)cq.AddValue) {
							_questList.Add (q);
						}
					}
					
				}
				// The table's enumeration order is reversed before display.
				_questList.Reverse();
				break;
			case AchieveViewType.Progressing:
				// With no clear log, Progressing stays empty.
				if (log_v.Count == 0) break;
				int nextQid_ = (int)CT_QuestInfos.I[(long)log_v[0].QuestID].NextQuestID;
				var cq_ = CT_QuestInfos.I[nextQid_];	// current quest
				foreach(var questPair in CT_QuestInfos.I)
				{
					CT_QuestInfos.Row q = questPair.Value as CT_QuestInfos.Row;
					if (q.QuestCategory == Enumerations.QuestCategory.Marie) { 
						if ((int)q.AddValue <= (int)cq_.AddValue) {
							_questList.Add (q);
						}
					}
					
				}
				_questList.Reverse();
				break;
			case AchieveViewType.Complete:
				foreach(var questPair in CT_QuestInfos.I)
				{
					CT_QuestInfos.Row q = questPair.Value as CT_QuestInfos.Row;
					if (q.QuestCategory == Enumerations.QuestCategory.Tina) {
						if ((int)q.AddValue <= (int)DB_Character.O.Level.Value.Value) {
							_questList.Add (q);
						}
					} 
				}
				_questList.Reverse();
				break;
			}

		

			lbl_Progressing.text = Localization.Get("T23C00I0006");
			lbl_Complete.text = Localization.Get("T23C00I0008");
			// Quest rows use the same item control as achievements, bound from _questList by
			// index.
			_draggable_Panel.Init(_questList.Count, delegate (UIListItem item, int index) {
				ctrlAchieveItem ctrl = item.Target.GetComponent<ctrlAchieveItem>();
				StartCoroutine(ctrl.SetData(_questList[index]));
			});
			_draggable_Panel.ResetPosition();
			_draggable_Panel.NotRefreshData(delegate (UIListItem item, int index) {
				
				ctrlAchieveItem ctrl = item.Target.GetComponent<ctrlAchieveItem>();
				ctrl.Setting(gameObject, "MsgClickItemInfo", "MsgClickReceiveItemReward");
			});

			yield return null;
		}
	}

	
	private IEnumerator SetTabType(AchieveTabType targetType, bool refreshImmediately = false)
	{
		// Choosing the tab already selected does nothing, so no refresh happens.
		if(targetType == currTabType)
		{
			yield break;
		}
		
		// The enum value is used as the index into TabObjectName.
		tabManager.SetTabType(tabManager.TabObjectName[(int)targetType]);
		currTabType = targetType;
		
		if(refreshImmediately)
		{
			yield return StartCoroutine(RefreshView());
		}
	}
	
	private IEnumerator SetViewMode(AchieveViewType targetType, bool refreshImmediately = false)
	{
		if(targetType == currViewType)
		{
			yield break;
		}
		
		radioManager.SetTabType(radioManager.TabObjectName[(int)targetType]);
		currViewType = targetType;
		
		if(refreshImmediately)
		{
			yield return StartCoroutine(RefreshView());
		}
	}

	private IEnumerator ProcClickTab_Co(string btnName)
	{
		int i = 0;
		// The index of the clicked name becomes the tab; an unmatched name leaves the tab and
		// expanded state as they were.
		while(i < tabManager.TabObjectName.Length)
		{
			if(tabManager.TabObjectName[i].Equals(btnName))
			{
				// Any expanded item is closed before the new tab is refreshed.
				itemExpanded = false;
				_expandedAchieveData = null;
				_expandedQuestData = null;

				yield return StartCoroutine(SetTabType((AchieveTabType)i, true));
				break;
			}
			i++;
		}
		
		// Clicks are re-allowed after the loop whether or not a tab matched.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
	
	private IEnumerator ProcClickRadio_Co(string btnName)
	{
		int i = 0;
		// The same lookup as for tabs, against radioManager names, choosing the view filter.
		while(i < radioManager.TabObjectName.Length)
		{
			if(radioManager.TabObjectName[i].Equals(btnName))
			{
				itemExpanded = false;
				_expandedAchieveData = null;
				_expandedQuestData = null;
				yield return StartCoroutine(SetViewMode((AchieveViewType)i, true));
				break;
			}
			i++;
		}
		
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	private IEnumerator ProcClickItemInfo_Co(ctrlAchieveItem item)
	{
		// A click while expanded always collapses, whatever item was clicked.
		itemExpanded = !itemExpanded;
		if(!itemExpanded)
		{
			_expandedAchieveData = null;
			_expandedQuestData = null;
		}
		else if(null != item)
		{
			// Both data fields are copied from the item, so RefreshView can show whichever one is
			// set.
			_expandedAchieveData = item.AchieveData;
			_expandedQuestData = item.QuestData;
		}
		
		yield return StartCoroutine(RefreshView());
		
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	/// <summary>
	/// 指定されたタブにモードを切り替えるボタンを押したときの処理
	/// </summary>
	/// <param name="btnName">Button name.</param>
	public void MsgClickTab(string btnName)
	{
		sslProcess.I.Sound.Play_Sound(SSL.eSound.SE_BTN_TAB, null, null);
		StartCoroutine(ProcClickTab_Co(btnName));
	}
	
	/// <summary>
	/// 未達成や達成などの表示フィルタを切り替えるボタンを押したときの処理
	/// </summary>
	/// <param name="btnName">Button name.</param>
	public void MsgClickRadio(string btnName)
	{
		sslProcess.I.Sound.Play_Sound(SSL.eSound.SE_BTN_TAB, null, null);
		StartCoroutine(ProcClickRadio_Co(btnName));
	}
	
	/// <summary>
	/// 功績リストでの達成報酬ボタンを押したときの処理
	/// </summary>
	/// <param name="item">Achieve item.</param>
	public void MsgClickReceiveItemReward(ctrlAchieveItem item)
	{
		List<AchievementManager.Data> list = new List<AchievementManager.Data>();
		// A null item or one without achievement data gives an empty list, which ends in the
		// no-reward notice.
		if(null != item && null != item.AchieveData) list.Add(item.AchieveData);
		StartCoroutine(ProcReceiveReward_Co(list));
	}
	
	/// <summary>
	/// 一括報酬受取ボタンを押したときの処理
	/// </summary>
	public void MsgClickReceiveAll()
	{
		List<AchievementManager.Data> list = new List<AchievementManager.Data>();
		// On the quest tab the list stays empty, because _currList still holds the last
		// achievement list.
		if(null != _currList && currTabType != AchieveTabType.Quest) list.AddRange(_currList);
		StartCoroutine(ProcReceiveReward_Co(list));
	}

	/// <summary>
	/// Brings each entry up to date and claims those whose reward is due, one after another:
	/// ordinary ones through RM_SetAchievement and the clear log, daily and season ones through
	/// RM_SetEvent and their event rows read again. With nothing due the player is told so.
	/// </summary>
	private IEnumerator ProcReceiveReward_Co(List<AchievementManager.Data> list)
	{
		int received = 0;
		foreach(AchievementManager.Data data in list)
		{
			// Each entry is updated before its IsCanReward check, and entries that cannot be
			// rewarded are skipped.
			AchievementManager.I.UpdateData(data.IDx);
			if(!data.IsCanReward) continue;

			data.State = AchievementManager.STATE.ReqReward;
			// The loop waits on this flag each frame; each callback clears it on a nonzero result
			// code or after the follow-up request answers, so only one claim is in flight at a
			// time.
			bool requesting = true;
			if(data.Info.AchievementCategory == Enumerations.AchievementCategory.Ordinary)
			{
				RM.SetAchievement((int)data.IDx).Request(rm => {
					if(rm.Method.ResultCode != 0) { requesting = false; return; }
					RM.GetClearAchievementLog(data.IDx.ToString()).Request(log => requesting = false);
				});
			}
			else
			{
				// the event row is read again, so that it shows the reward taken
				string eventType = data.Info.AchievementCategory == Enumerations.AchievementCategory.Daily ? DB_Event.TYPE.DAILY_ACHIEVEMENT : DB_Event.TYPE.SEASON_ACHIEVEMENT;
				// The event call gets the entry's IDx minus 100000000 and 0.
				RM.SetEvent(data.IDx - 100000000L, 0).Request(rm => {
					if(rm.Method.ResultCode != 0) { requesting = false; return; }
					RM.GetEventList(eventType).Request(ev => requesting = false);
				});
			}
			while(requesting) yield return null;

			// If the state is still ReqReward after the requests, it goes back to Ing; only
			// entries that end up complete are counted as received.
			if(data.State == AchievementManager.STATE.ReqReward) data.State = AchievementManager.STATE.Ing;
			AchievementManager.I.OnChangeData(data.IDx);
			if(data.IsComplete) received++;
		}

		// When no entry ended complete, the no-reward notice is shown before the view is
		// refreshed.
		if(received == 0)
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutAchievement_NoReward"), Localization.Get("common0"), null));
		}
		yield return StartCoroutine(RefreshView());
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}
	
	/// <summary>
	/// 項目を展開するときの処理
	/// </summary>
	/// <param name="item">Achieve item.</param>
	public void MsgClickItemInfo(ctrlAchieveItem item)
	{
		sslProcess.I.Sound.Play_Sound(SSL.eSound.SE_PAGE_3, null, null);
		StartCoroutine(ProcClickItemInfo_Co(item));
	}
	
	public void MsgClickGuidePopup()
	{
		// The guide popup opens only while isInputSignal is true, for the current layout type.
		if(isInputSignal)
		{
			sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
		}
	}


}
