/*
 * Shows the state of a raid at one landmark: the player's house, its current standing, a
 * countdown, the landmark's stat buffs, a flag effect and each house's top three raiders. Setting
 * starts InitData, which checks the landmark's dungeon rows and outpost data and loads the flag
 * effect. It then requests the outpost state, and the reply is turned into a log that SetUI
 * renders. SetUI sorts houses by points into the shared houseIDs and points arrays, which the
 * other panel methods then read, so SortRank must run before them. After SetUI sets isSetData,
 * LateUpdate polls the outpost status once a second and refreshes the countdown or state texts
 * until the raid ends.
 */
using Dorvaria.Japan;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class unitDSoulRaidInfo : sslDialogUnit
{
	/// <summary>
	/// One row of the ranking panel; SetRankUI shows a row only when its leaderCardID is above
	/// zero.
	/// </summary>
	public struct RankInfoOfSoulRaid
	{
		public SSL.HouseID houseID;

		public int leaderCardID;

		public string NickName;

		public long Point;

		public RankInfoOfSoulRaid(SSL.HouseID _houseID, int _leaderCardID, string _nickName, long _point)
		{
			houseID = _houseID;
			leaderCardID = _leaderCardID;
			NickName = _nickName;
			Point = _point;
		}
	}

	/// <summary>
	/// Pairs a buff type and value with a localized label chosen by type; a default instance has
	/// value 0, so SetBuffUI skips it.
	/// </summary>
	public struct BuffInfo
	{
		public readonly BuffType Type;

		public readonly string BuffParam;

		public readonly double BuffValue;

		/// <summary>
		/// A type outside the five known cases gets an empty label rather than failing.
		/// </summary>
		public BuffInfo(BuffType type, double value)
		{
			Type = type;
			switch (type)
			{
			case BuffType.HP:
				BuffParam = Localization.Get("unitDSoulRaidInfo001");
				break;
			case BuffType.ATK:
				BuffParam = Localization.Get("unitDSoulRaidInfo002");
				break;
			case BuffType.DEF:
				BuffParam = Localization.Get("unitDSoulRaidInfo003");
				break;
			case BuffType.CP:
				BuffParam = Localization.Get("unitDSoulRaidInfo004");
				break;
			case BuffType.RES:
				BuffParam = Localization.Get("unitDSoulRaidInfo005");
				break;
			default:
				BuffParam = string.Empty;
				break;
			}
			BuffValue = value;
		}
	}

	public enum BuffType
	{
		HP,
		ATK,
		DEF,
		CP,
		RES
	}

	/// <summary>
	/// Asset name loaded from the Matinee bundle path in InitData and instantiated under
	/// flagEffectRoot.
	/// </summary>
	[SerializeField]
	private string flagEffectName = "prefMatineeDominate";

	[SerializeField]
	private UISprite sprMyFlag;

	[SerializeField]
	private UISprite sprMyHouse;

	[SerializeField]
	private UILabel lblHouseName;

	[SerializeField]
	private UILabel lblCurState;

	[SerializeField]
	private UILabel lblStateDesc;

	[SerializeField]
	private UILabel lblEndDate;

	[SerializeField]
	private UILabel lblRestTime;

	[SerializeField]
	private GameObject flagEffectRoot;

	[SerializeField]
	private UIWidget widgetRoot;

	[SerializeField]
	private UISprite sprBuffIcon;

	[SerializeField]
	private UILabel lblBuffName;

	[SerializeField]
	private UILabel[] paramLabels;

	[SerializeField]
	private UILabel[] valueLabels;

	[SerializeField]
	private UILabel lblMyPoint;

	[SerializeField]
	private UILabel lblCurHouseName;

	[SerializeField]
	private GameObject[] rankObjects;

	[SerializeField]
	private UITexture[] cardTextures;

	[SerializeField]
	private UILabel[] nicknameLabels;

	[SerializeField]
	private UILabel[] pointLabels;

	[SerializeField]
	private UILabel lblDesc;

	[SerializeField]
	private UILabel lblTime;

	[SerializeField]
	private GameObject leftBtn;

	[SerializeField]
	private GameObject rightBtn;

	[SerializeField]
	private GameObject resultRoot;

	[SerializeField]
	private UILabel lblResult;

	[SerializeField]
	private UILabel lblResultDesc;

	[SerializeField]
	private UILabel lblLandmarkName;

	private UITexture texResultBg;

	private OutpostData outpostData;

	private SSL.HouseID myHouseID;

	/// <summary>
	/// Zero makes SetMyHouseUI and SetBottomUI show their no-log texts; it is also the upper bound
	/// for ClickRightBtn.
	/// </summary>
	private int totLogCount;

	private int updateHour = int.MinValue;

	/// <summary>
	/// Index of the log page shown; it is used both as the dicLog key and as elapsed hours in
	/// SetBottomUI's half-time test.
	/// </summary>
	private int curLogIdx = -1;

	private int userRaidPoint;

	/// <summary>
	/// Time.time at which LateUpdate next polls; float.MinValue lets the first poll run at once,
	/// and float.MaxValue stops polling.
	/// </summary>
	private float timer = float.MinValue;

	/// <summary>
	/// Gate for LateUpdate polling: SetUI sets it, and each poll clears it, re-setting it only for
	/// the Ing and Checking states.
	/// </summary>
	private bool isSetData;

	/// <summary>
	/// Makes the Checking-state refresh run once each time the status enters Checking.
	/// </summary>
	private bool isChecking;

	private bool isUpdateLastLog;

	/// <summary>
	/// Keeps SetResultUI from reopening the result panel after the first time.
	/// </summary>
	private bool isSeenResult;

	private SSL.OutpostStatus preState;

	/// <summary>
	/// Blocks the rank page buttons from re-entering until SetRankUI finishes.
	/// </summary>
	private bool isSettingRankUI;

	/// <summary>
	/// Parallel to points and sorted with it by SortRank, so index 0 is always the leading house.
	/// </summary>
	private SSL.HouseID[] houseIDs = new SSL.HouseID[3];

	private long[] points = new long[3];

	private GameObject instFlagEffect;

	private matineeDominate_garage flagEffect;

	private GameObject dialogCoin;

	private OutpostIngLogData curOutpostIngLogData;

	/// <summary>
	/// Logs cached by hour index, so paging back to a seen hour needs no new request.
	/// </summary>
	private Dictionary<int, OutpostIngLogData> dicLog = new Dictionary<int, OutpostIngLogData>();

	/// <summary>
	/// Indexed [house row, rank]; SetRankInfo fills row 0 with Verus, row 1 with Chester and row 2
	/// with Konrad.
	/// </summary>
	private RankInfoOfSoulRaid[,] rankInfoArray = new RankInfoOfSoulRaid[3, 3];

	private int rankPageIdx;

	/// <summary>
	/// Indexed by the numeric HouseID of a rank page's first row, so the order must follow the
	/// values of SSL.HouseID.
	/// </summary>
	private readonly string[] houseNames = new string[5]
	{
		Localization.Get("unitDSoulRaidInfo000"),
		Localization.Get("PE0612"),
		Localization.Get("PE0611"),
		Localization.Get("PE0610"),
		Localization.Get("ctrlTrophy_Item000")
	};

	private Action closeCallback;

	private int landmarkID;

	private long Mid;

	/// <summary>
	/// House-by-rank buffers recreated in SetUI and copied into the current log by SetOutpostLog.
	/// </summary>
	private int[,] cardIds;

	private string[,] nicks;

	public override void GotoTop()
	{
		base.GotoTop();
	}

	/// <summary>
	/// Locks the dialog with the data loading visual; InitData releases that lock on each of its
	/// exit paths. It also disables the main menu and routes the back button to MsgClickClose, and
	/// Shutdown reverses both.
	/// </summary>
	public override IEnumerator Initialize()
	{
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		// The lock coroutine is not awaited, so it runs alongside base initialization.
		StartCoroutine(agent.LockDialog(SSL.eLoadingVis.Data));
		yield return StartCoroutine(base.Initialize());
		unitDMainMenu mainMenu = agent.FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if (mainMenu != null)
		{
			mainMenu.DialogDisable();
		}
		InitControls();
		Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(MsgClickClose);
		yield return null;
	}

	public override IEnumerator Shutdown()
	{
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		unitDMainMenu mainMenu = agent.FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if (mainMenu != null)
		{
			mainMenu.DialogEnable();
		}
		Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// Hides the content root so nothing shows until SetUI has data and activates it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (base.transform.GetChild(0) != null)
		{
			base.transform.GetChild(0).gameObject.SetActive(value: false);
		}
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		if (!(sprMyFlag == null) && !(sprMyHouse == null) && !(lblHouseName == null) && !(lblCurState == null) && !(lblStateDesc == null) && !(lblEndDate == null) && !(lblRestTime == null) && !(lblBuffName == null) && paramLabels != null && valueLabels != null && !(lblMyPoint == null) && rankObjects != null && cardTextures != null && nicknameLabels != null && pointLabels != null && !(lblCurHouseName == null) && !(lblDesc == null) && !(lblTime == null) && !(resultRoot == null) && !(lblResult == null) && !(lblResultDesc == null) && lblLandmarkName == null)
		{
		}
	}

	/// <summary>
	/// Polls at most once per second. Ing refreshes the countdown. Checking refreshes the notice
	/// and bottom texts once. End stops polling. Any other status stops polling and shows a notice
	/// whose button closes the dialog.
	/// </summary>
	private void LateUpdate()
	{
		if (!isSetData || timer > Time.time)
		{
			return;
		}
		timer = Time.time + 1f;
		// Cleared before the switch so only the cases that set it again keep polling.
		isSetData = false;
		SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostData);
		switch (outpostStatus)
		{
		case SSL.OutpostStatus.Ing:
			isChecking = false;
			SetTimer();
			isSetData = true;
			break;
		case SSL.OutpostStatus.Checking:
			isSetData = true;
			if (!isChecking)
			{
				isChecking = true;
				SetNoticeUI();
				SetBottomUI();
			}
			break;
		case SSL.OutpostStatus.End:
			timer = float.MaxValue;
			isChecking = false;
			break;
		default:
		{
			timer = float.MaxValue;
			sslDialogAgent dialogAgent = sslProcess.I.Layer.GetDialogAgent();
			StartCoroutine(dialogAgent.NoticeDialog(Localization.Get("unitDSoulRaidInfo037"), Localization.Get("common0"), MsgClickClose, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
			break;
		}
		}
		preState = outpostStatus;
	}

	/// <summary>
	/// Entry point for callers. The callback runs from MsgClickClose, and the coin object stays
	/// hidden until then.
	/// </summary>
	public void Setting(int landMarkID, GameObject _dialogCoin, System.Action callback)
	{
		closeCallback = callback;
		dialogCoin = _dialogCoin;
		if (dialogCoin != null)
		{
			dialogCoin.SetActive(value: false);
		}
		StartCoroutine(InitData(landMarkID));
	}

	private void InitControls()
	{
		resultRoot.SetActive(value: false);
		lblHouseName.text = string.Empty;
		lblCurState.text = string.Empty;
		lblStateDesc.text = string.Empty;
		lblEndDate.text = string.Empty;
		lblRestTime.text = string.Empty;
		sprBuffIcon.spriteName = string.Empty;
		lblBuffName.text = string.Empty;
		lblMyPoint.text = "0 P";
		lblDesc.text = string.Empty;
		lblTime.text = string.Empty;
		foreach (GameObject rankObject in rankObjects)
		{
			rankObject.SetActive(value: false);
		}
		foreach (UILabel paramLabel in paramLabels)
		{
			paramLabel.text = string.Empty;
		}
		foreach (UILabel valueLabel in valueLabels)
		{
			valueLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Stops early when the landmark id is 0, when it has fewer than three dungeon rows, when the
	/// third row's DungeonID is 0, or when it has no outpost data. Each exit unlocks the dialog,
	/// and only the last one also shows a notice.
	/// </summary>
	private IEnumerator InitData(int _landmarkID)
	{
		sslDialogAgent agent = sslProcess.I.Layer.GetDialogAgent();
		if (_landmarkID == 0)
		{
			agent.UnLockDialog(SSL.eLoadingVis.Data);
			yield break;
		}
		landmarkID = _landmarkID;
		List<CT_DungeonInfos.Row> list = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", _landmarkID);
		if (list == null || list.Count < 3 || list[2].DungeonID == 0)
		{
			agent.UnLockDialog(SSL.eLoadingVis.Data);
			yield break;
		}
		myHouseID = DB_Character.O.GetHouseID();
		outpostData = sslProcess.I.dataSingle.GetOutpostData(_landmarkID);
		if (outpostData == null)
		{
			agent.UnLockDialog(SSL.eLoadingVis.Data);
			StartCoroutine(agent.NoticeDialog(Localization.Get("unitDSoulRaidInfo007"), Localization.Get("common0"), MsgClickClose, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali));
			yield break;
		}
		// The flag effect is optional; if the asset is missing, flagEffect stays null and
		// SetFlagUI does nothing.
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Matinee, flagEffectName, isGame: true));
		GameObject effect = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, flagEffectName, isGame: true);
		if (effect != null)
		{
			instFlagEffect = NGUITools.AddChild(flagEffectRoot, effect);
			if (instFlagEffect != null)
			{
				ctrlRenderQueuePack component = instFlagEffect.GetComponent<ctrlRenderQueuePack>();
				if (component != null)
				{
					component.SetWidget(widgetRoot);
				}
				flagEffect = instFlagEffect.GetComponent<matineeDominate_garage>();
			}
		}
		agent.UnLockDialog(SSL.eLoadingVis.Data);
		NetSend_GetOutpostState();
	}

	/// <summary>
	/// Returns the player's house position in the sorted houseIDs (0 is leading), or -1 when the
	/// house is not among them.
	/// </summary>
	private int GetMyRank()
	{
		for (int i = 0; i < houseIDs.Length; i++)
		{
			if (myHouseID == houseIDs[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Compares against half of the raid length plus 300 seconds; for a 24-hour raid the threshold
	/// is (86400 + 300) * 0.5 = 43350 seconds.
	/// </summary>
	private bool IsPassHalf(double passSec)
	{
		TimeSpan timeSpan = outpostData.EndDate - outpostData.StartDate;
		return passSec > (timeSpan.TotalSeconds + 300.0) * 0.5;
	}

	/// <summary>
	/// Resets the order to Verus, Chester, Konrad on each call, then sorts descending by points,
	/// swapping houses along with them. For example, points 10, 30, 20 end as 30, 20, 10 with
	/// Chester, Konrad, Verus. Without data, the order resets and the points keep their earlier
	/// values.
	/// </summary>
	private void SortRank(OutpostIngLogData _data)
	{
		houseIDs[0] = SSL.HouseID.Verus;
		houseIDs[1] = SSL.HouseID.Chester;
		houseIDs[2] = SSL.HouseID.Konrad;
		if (_data == null)
		{
			return;
		}
		points[0] = _data.RaidPoint_1;
		points[1] = _data.RaidPoint_2;
		points[2] = _data.RaidPoint_3;
		for (int i = 0; i < points.Length; i++)
		{
			for (int j = i; j < points.Length; j++)
			{
				// Because the inner loop starts at j = i, the strict test keeps an XOR swap from
				// ever pairing a slot with itself, which would zero it.
				if (points[i] < points[j])
				{
					houseIDs[i] = (SSL.HouseID)(houseIDs[i] ^ houseIDs[j]);
					houseIDs[j] = (SSL.HouseID)(houseIDs[j] ^ houseIDs[i]);
					houseIDs[i] = (SSL.HouseID)(houseIDs[i] ^ houseIDs[j]);
					points[i] ^= points[j];
					points[j] ^= points[i];
					points[i] ^= points[j];
				}
			}
		}
		// Uses the Hours component of the elapsed time. Once it is above zero with all houses at
		// zero, the leader gets 1, so the shares sent to the flag effect are not all zero.
		if ((DB_Result.I.ServerTime - outpostData.StartDate).Hours > 0 && points[0] == 0 && points[1] == 0 && points[2] == 0)
		{
			points[0] = 1L;
		}
	}

	/// <summary>
	/// SortRank must run first because every panel method after it reads houseIDs and points.
	/// </summary>
	private IEnumerator SetUI(OutpostIngLogData outpostIngLogData)
	{
		curOutpostIngLogData = outpostIngLogData;
		SortRank(outpostIngLogData);
		SetMyHouseUI();
		SetNoticeUI();
		SetBuffUI();
		SetBottomUI();
		cardIds = new int[3, 3];
		nicks = new string[3, 3];
		SetUserInfo(SSL.HouseID.Verus, 1);
		if (!base.transform.GetChild(0).gameObject.activeSelf)
		{
			base.transform.GetChild(0).gameObject.SetActive(value: true);
		}
		SetFlagUI();
		SetResultUI();
		updateHour = DB_Result.I.ServerTime.Hour;
		isSetData = true;
		yield return null;
	}

	private void SetUserInfo(SSL.HouseID house, int _rank)
	{
	}

	/// <summary>
	/// Writes the buffered leader cards and nicknames into the current log, then passes that log to
	/// SetRankUI, which rebuilds rankInfoArray from it.
	/// </summary>
	private void SetOutpostLog()
	{
		curOutpostIngLogData.House1_Rank1_LeaderCardID = cardIds[0, 0];
		curOutpostIngLogData.House1_Rank2_LeaderCardID = cardIds[0, 1];
		curOutpostIngLogData.House1_Rank3_LeaderCardID = cardIds[0, 2];
		curOutpostIngLogData.House2_Rank1_LeaderCardID = cardIds[1, 0];
		curOutpostIngLogData.House2_Rank2_LeaderCardID = cardIds[1, 1];
		curOutpostIngLogData.House2_Rank3_LeaderCardID = cardIds[1, 2];
		curOutpostIngLogData.House3_Rank1_LeaderCardID = cardIds[2, 0];
		curOutpostIngLogData.House3_Rank2_LeaderCardID = cardIds[2, 1];
		curOutpostIngLogData.House3_Rank3_LeaderCardID = cardIds[2, 2];
		curOutpostIngLogData.House1_Rank1_NickName = nicks[0, 0];
		curOutpostIngLogData.House1_Rank2_NickName = nicks[0, 1];
		curOutpostIngLogData.House1_Rank3_NickName = nicks[0, 2];
		curOutpostIngLogData.House2_Rank1_NickName = nicks[1, 0];
		curOutpostIngLogData.House2_Rank2_NickName = nicks[1, 1];
		curOutpostIngLogData.House2_Rank3_NickName = nicks[1, 2];
		curOutpostIngLogData.House3_Rank1_NickName = nicks[2, 0];
		curOutpostIngLogData.House3_Rank2_NickName = nicks[2, 1];
		curOutpostIngLogData.House3_Rank3_NickName = nicks[2, 2];
		SetRankUI(curOutpostIngLogData);
	}

	/// <summary>
	/// Picks the flag, house image and name by the player's house. The state text is then chosen
	/// from the player's rank and the raid status. A leader before End shows one text before
	/// half-time and another after it. Rank 1 and all other ranks share the ended text but differ
	/// while running.
	/// </summary>
	private void SetMyHouseUI()
	{
		switch (DB_Character.O.GetHouseID())
		{
		case SSL.HouseID.Verus:
			sprMyFlag.spriteName = "FlagImage_VRS";
			sprMyHouse.spriteName = "HouseImage_VRS";
			lblHouseName.text = Localization.Get("unitDSoulRaidInfo008");
			break;
		case SSL.HouseID.Chester:
			sprMyFlag.spriteName = "FlagImage_CST";
			sprMyHouse.spriteName = "HouseImage_CST";
			lblHouseName.text = Localization.Get("unitDSoulRaidInfo009");
			break;
		case SSL.HouseID.Konrad:
			sprMyFlag.spriteName = "FlagImage_KRD";
			sprMyHouse.spriteName = "HouseImage_KRD";
			lblHouseName.text = Localization.Get("unitDSoulRaidInfo010");
			break;
		}
		// With no logs, the state text stays at the no-log text and the rank is never consulted.
		if (totLogCount == 0)
		{
			lblCurState.text = Localization.Get("unitDSoulRaidInfo011");
			return;
		}
		SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostData);
		TimeSpan timeSpan = DB_Result.I.ServerTime - outpostData.StartDate;
		int myRank = GetMyRank();
		switch (myRank)
		{
		case 0:
			if (outpostStatus == SSL.OutpostStatus.End)
			{
				lblCurState.text = Localization.Get("unitDSoulRaidInfo012");
			}
			else
			{
				lblCurState.text = ((!IsPassHalf(timeSpan.TotalSeconds)) ? Localization.Get("unitDSoulRaidInfo014") : Localization.Get("unitDSoulRaidInfo013"));
			}
			break;
		case 1:
			if (outpostStatus == SSL.OutpostStatus.End)
			{
				lblCurState.text = Localization.Get("unitDSoulRaidInfo015");
			}
			else
			{
				lblCurState.text = Localization.Get("unitDSoulRaidInfo016");
			}
			break;
		default:
			if (outpostStatus == SSL.OutpostStatus.End)
			{
				lblCurState.text = Localization.Get("unitDSoulRaidInfo015");
			}
			else
			{
				lblCurState.text = Localization.Get("unitDSoulRaidInfo017");
			}
			break;
		}
	}

	/// <summary>
	/// Takes the landmark name from dataLocal.current_LandMark rather than from landmarkID. For
	/// statuses outside these three the labels keep their old text, and the countdown is refreshed
	/// either way.
	/// </summary>
	private void SetNoticeUI()
	{
		CT_LandmarkInfos.Row current_LandMark = sslProcess.I.dataLocal.current_LandMark;
		SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostData);
		switch (outpostStatus)
		{
		case SSL.OutpostStatus.Ing:
			lblStateDesc.text = string.Format(Localization.Get("unitDSoulRaidInfo019"), current_LandMark.Name);
			lblEndDate.text = string.Format(Localization.Get("unitDSoulRaidInfo022"), outpostData.EndDate);
			break;
		case SSL.OutpostStatus.Checking:
			lblStateDesc.text = string.Format(Localization.Get("unitDSoulRaidInfo020"), current_LandMark.Name);
			lblEndDate.text = string.Format(Localization.Get("unitDSoulRaidInfo022"), outpostData.EndDate);
			break;
		case SSL.OutpostStatus.End:
			lblStateDesc.text = string.Format(Localization.Get("unitDSoulRaidInfo021"), current_LandMark.Name);
			lblEndDate.text = string.Format(Localization.Get("unitDSoulRaidInfo022"), outpostData.EndDate);
			break;
		}
		SetTimer();
	}

	/// <summary>
	/// Uses (int)TotalHours so spans over a day stay in hours; 1 day 2:05:09 shows 26, 5 and 9.
	/// </summary>
	private void SetTimer()
	{
		TimeSpan restTimeOfOutpost = sslProcess.I.dataSingle.GetRestTimeOfOutpost(outpostData);
		lblRestTime.text = string.Format(Localization.Get("unitDSoulRaidInfo023"), (int)restTimeOfOutpost.TotalHours, restTimeOfOutpost.Minutes, restTimeOfOutpost.Seconds);
	}

	/// <summary>
	/// Fills label slots in order with only the non-zero buffs and stops when either label array is
	/// full. DEF uses its own format keys, and the sign picks the positive or negative format. For
	/// example, HP 0, ATK 0.1, DEF -5 and CP 0 fill slot 0 with ATK's positive format and slot 1
	/// with DEF's negative one. Slots left unfilled keep their earlier text.
	/// </summary>
	private void SetBuffUI()
	{
		CT_DungeonInfos.Row row = CT_DungeonInfos.I[outpostData.DungeonID];
		if (row != null)
		{
			lblBuffName.text = Localization.Get(row.BuffName);
			sprBuffIcon.spriteName = row.BuffIcon;
		}
		BuffInfo[] buffs = new BuffInfo[5]
		{
			new BuffInfo(BuffType.HP, outpostData.AddHPFloat),
			new BuffInfo(BuffType.ATK, outpostData.AddATKFloat),
			new BuffInfo(BuffType.DEF, outpostData.AddDEF),
			new BuffInfo(BuffType.CP, outpostData.AddCPFloat),
			default(BuffInfo)
		};
		int slot = 0;
		for (int i = 0; i < buffs.Length && slot != paramLabels.Length && slot != valueLabels.Length; i++)
		{
			if (buffs[i].BuffValue != 0.0)
			{
				paramLabels[slot].text = buffs[i].BuffParam;
				if (buffs[i].BuffValue > 0.0)
				{
					valueLabels[slot].text = ((buffs[i].Type != BuffType.DEF) ? string.Format(Localization.Get("unitDSoulRaidInfo025"), buffs[i].BuffValue) : string.Format(Localization.Get("unitDSoulRaidInfo024"), buffs[i].BuffValue));
					slot++;
					continue;
				}
				valueLabels[slot].text = ((buffs[i].Type != BuffType.DEF) ? string.Format(Localization.Get("unitDSoulRaidInfo027"), buffs[i].BuffValue) : string.Format(Localization.Get("unitDSoulRaidInfo026"), buffs[i].BuffValue));
				slot++;
			}
		}
	}

	/// <summary>
	/// Acts only once the raid has ended; the player wins when their house is houseIDs[0] after
	/// sorting.
	/// </summary>
	private void SetResultUI()
	{
		SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostData);
		if (outpostStatus == SSL.OutpostStatus.End)
		{
			CT_LandmarkInfos.Row current_LandMark = sslProcess.I.dataLocal.current_LandMark;
			lblLandmarkName.text = current_LandMark.Name;
			if (houseIDs[0] == DB_Character.O.GetHouseID())
			{
				lblResult.text = Localization.Get("unitDSoulRaidInfo028");
				lblResultDesc.text = Localization.Get("unitDSoulRaidInfo029");
			}
			else
			{
				lblResult.text = Localization.Get("unitDSoulRaidInfo030");
				lblResultDesc.text = Localization.Get("unitDSoulRaidInfo031");
			}
			if (!isSeenResult)
			{
				isSeenResult = true;
				resultRoot.SetActive(value: true);
			}
		}
	}

	/// <summary>
	/// Loads the notice background material, applies it when found, then shows the result panel.
	/// </summary>
	private IEnumerator ShowResult()
	{
		yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, "bg_soul_raid_noti", isGame: true));
		Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, "bg_soul_raid_noti", isGame: true);
		if (matBackground != null)
		{
			texResultBg.material = matBackground;
			texResultBg.mainTexture = matBackground.mainTexture;
		}
		resultRoot.SetActive(value: true);
	}

	/// <summary>
	/// Hides the paging buttons and time label first. Then it builds the description from the
	/// leading house and a phase text.
	/// </summary>
	private void SetBottomUI()
	{
		leftBtn.SetActive(value: false);
		rightBtn.SetActive(value: false);
		lblTime.gameObject.SetActive(value: false);
		string leadHouseName = string.Empty;
		switch (houseIDs[0])
		{
		case SSL.HouseID.Verus:
			leadHouseName = Localization.Get("T51C00I0000");
			break;
		case SSL.HouseID.Chester:
			leadHouseName = Localization.Get("T51C00I0001");
			break;
		case SSL.HouseID.Konrad:
			leadHouseName = Localization.Get("T51C00I0002");
			break;
		}
		string phaseText = string.Empty;
		SSL.OutpostStatus outpostStatus = sslProcess.I.dataSingle.GetOutpostStatus(outpostData);
		switch (outpostStatus)
		{
		case SSL.OutpostStatus.None:
		case SSL.OutpostStatus.Lock:
			lblDesc.text = Localization.Get("unitDSoulRaidInfo037");
			break;
		case SSL.OutpostStatus.Ing:
			// Treats curLogIdx as elapsed hours; page 13 gives 46800 seconds, past the
			// 43350-second mark of a 24-hour raid.
			phaseText = ((!IsPassHalf((double)curLogIdx * 60.0 * 60.0)) ? Localization.Get("unitDSoulRaidInfo034") : Localization.Get("unitDSoulRaidInfo033"));
			lblDesc.text = ((totLogCount <= 0) ? Localization.Get("unitDSoulRaidInfo036") : string.Format(Localization.Get("unitDSoulRaidInfo032"), leadHouseName, phaseText));
			break;
		case SSL.OutpostStatus.Checking:
			lblDesc.text = Localization.Get("unitDSoulRaidInfo036");
			break;
		case SSL.OutpostStatus.End:
			// On the last log page of an ended raid, only the final leader is shown; other pages
			// fall through to the same phase text as during the raid.
			if (curLogIdx == totLogCount)
			{
				lblDesc.text = string.Format(Localization.Get("unitDSoulRaidInfo035"), leadHouseName);
				break;
			}
			phaseText = ((!IsPassHalf((double)curLogIdx * 60.0 * 60.0)) ? Localization.Get("unitDSoulRaidInfo034") : Localization.Get("unitDSoulRaidInfo033"));
			lblDesc.text = ((totLogCount <= 0) ? Localization.Get("unitDSoulRaidInfo036") : string.Format(Localization.Get("unitDSoulRaidInfo032"), leadHouseName, phaseText));
			break;
		default:
			lblDesc.text = Localization.Get("unitDSoulRaidInfo037");
			break;
		}
	}

	/// <summary>
	/// Passes the sorted houses and points to the flag effect.
	/// </summary>
	private void SetFlagUI()
	{
		if (flagEffect != null)
		{
			flagEffect.SetRankAndShares(houseIDs, points);
		}
	}

	/// <summary>
	/// With a log, it rebuilds rankInfoArray, which also moves the page to the player's house.
	/// Without one, it redraws the cached data on the current page. Row count is capped at 3 and at
	/// the smallest of the three label arrays.
	/// </summary>
	private void SetRankUI(OutpostIngLogData outpostIngLogData = null)
	{
		if (outpostIngLogData == null)
		{
			outpostIngLogData = curOutpostIngLogData;
		}
		else
		{
			SetRankInfo(outpostIngLogData);
		}
		// The pattern groups thousands with a forced last digit, so 1234567 shows "1,234,567 P"
		// and 0 shows "0 P".
		lblMyPoint.text = $"{userRaidPoint:##,###,##0} P";
		int pageIdx = GetRankPageIdx(rankPageIdx, 3);
		int rowCount = Mathf.Min(3, Mathf.Min(nicknameLabels.Length, Mathf.Min(pointLabels.Length, cardTextures.Length)));
		for (int i = 0; i < rowCount; i++)
		{
			// Card images load asynchronously per row, so textures can appear after the labels.
			StartCoroutine(GetCardImg(rankInfoArray[pageIdx, i].leaderCardID, cardTextures[i]));
			pointLabels[i].text = $"{rankInfoArray[pageIdx, i].Point:##,###,##0}";
			nicknameLabels[i].text = rankInfoArray[pageIdx, i].NickName;
			if (rankInfoArray[pageIdx, i].leaderCardID > 0)
			{
				rankObjects[i].SetActive(value: true);
			}
			else
			{
				rankObjects[i].SetActive(value: false);
			}
		}
		lblCurHouseName.text = houseNames[(int)rankInfoArray[pageIdx, 0].houseID];
		isSettingRankUI = false;
	}

	/// <summary>
	/// Wraps any index into 0..houseNum-1. With 3 houses, -1 gives (3 - 1) % 3 = 2, -3 gives (3 -
	/// 0) % 3 = 0 thanks to the outer modulo, and 4 gives 1.
	/// </summary>
	private int GetRankPageIdx(int pageIdx, int houseNum)
	{
		if (pageIdx < 0)
		{
			return (houseNum - Mathf.Abs(pageIdx) % houseNum) % houseNum;
		}
		return pageIdx % houseNum;
	}

	private void SetRankInfo(OutpostIngLogData data)
	{
		if (data == null)
		{
			return;
		}
		rankInfoArray[0, 0] = new RankInfoOfSoulRaid(SSL.HouseID.Verus, data.House1_Rank1_LeaderCardID, data.House1_Rank1_NickName, data.House1_Rank1_RaidPoint);
		rankInfoArray[0, 1] = new RankInfoOfSoulRaid(SSL.HouseID.Verus, data.House1_Rank2_LeaderCardID, data.House1_Rank2_NickName, data.House1_Rank2_RaidPoint);
		rankInfoArray[0, 2] = new RankInfoOfSoulRaid(SSL.HouseID.Verus, data.House1_Rank3_LeaderCardID, data.House1_Rank3_NickName, data.House1_Rank3_RaidPoint);
		rankInfoArray[1, 0] = new RankInfoOfSoulRaid(SSL.HouseID.Chester, data.House2_Rank1_LeaderCardID, data.House2_Rank1_NickName, data.House2_Rank1_RaidPoint);
		rankInfoArray[1, 1] = new RankInfoOfSoulRaid(SSL.HouseID.Chester, data.House2_Rank2_LeaderCardID, data.House2_Rank2_NickName, data.House2_Rank2_RaidPoint);
		rankInfoArray[1, 2] = new RankInfoOfSoulRaid(SSL.HouseID.Chester, data.House2_Rank3_LeaderCardID, data.House2_Rank3_NickName, data.House2_Rank3_RaidPoint);
		rankInfoArray[2, 0] = new RankInfoOfSoulRaid(SSL.HouseID.Konrad, data.House3_Rank1_LeaderCardID, data.House3_Rank1_NickName, data.House3_Rank1_RaidPoint);
		rankInfoArray[2, 1] = new RankInfoOfSoulRaid(SSL.HouseID.Konrad, data.House3_Rank2_LeaderCardID, data.House3_Rank2_NickName, data.House3_Rank2_RaidPoint);
		rankInfoArray[2, 2] = new RankInfoOfSoulRaid(SSL.HouseID.Konrad, data.House3_Rank3_LeaderCardID, data.House3_Rank3_NickName, data.House3_Rank3_RaidPoint);
		// Starts paging at the row whose index is the player's numeric HouseID minus one.
		rankPageIdx = (int)myHouseID - 1;
	}

	/// <summary>
	/// An unknown card id clears the texture. Otherwise the thumbnail bundle is loaded and its
	/// material applied; if the material is missing, the previous image stays.
	/// </summary>
	private IEnumerator GetCardImg(int cardID, UITexture cardTexture)
	{
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[cardID];
		if (cardInfo == null)
		{
			cardTexture.material = null;
			cardTexture.mainTexture = null;
			yield break;
		}
		yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfo.IconThumbnail, isGame: true));
		Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfo.IconThumbnail, isGame: true);
		if (mat != null)
		{
			cardTexture.material = mat;
			cardTexture.mainTexture = mat.mainTexture;
		}
	}

	/// <summary>
	/// The request sends only the landmark id; searchHour only keys the cache. On success, outpost
	/// data is re-read, falling back to the previous object when the lookup gives null. The
	/// resulting log holds only the three house totals and overwrites any cached entry for that
	/// hour.
	/// </summary>
	private void NetSend_GetOutpostState(int searchHour = 0)
	{
		RM.GetOutpostState(new string[] { landmarkID.ToString() }).RequestSuccess(delegate(RM_Base rm)
		{
			outpostData = sslProcess.I.dataSingle.GetOutpostData(landmarkID) ?? outpostData;
			OutpostIngLogData log = new OutpostIngLogData { RaidPoint_1 = outpostData.RaidPoint_1, RaidPoint_2 = outpostData.RaidPoint_2, RaidPoint_3 = outpostData.RaidPoint_3 };
			dicLog[searchHour] = log;
			StartCoroutine(SetUI(log));
		}, true);
	}

	private void NetSend_GetOutpostResult()
	{
	}

	/// <summary>
	/// closeCallback is set by Setting and is called without a null check. The method then hides
	/// the dialog, restores the coin object, resets the event dungeon list background flip and
	/// re-allows all input.
	/// </summary>
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101);
		closeCallback();
		manager.Hide(id);
		if (dialogCoin != null)
		{
			dialogCoin.SetActive(value: true);
		}
		layoutEventDungeonList layoutEventDungeonList2 = sslProcess.I.Layer.CurrentLayoutUnit as layoutEventDungeonList;
		if (null != layoutEventDungeonList2)
		{
			layoutEventDungeonList2.SetBackgroundHFlip(false);
		}
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// curLogIdx - 1 must stay above 0, so page 1 is the lowest reachable. Paging is blocked while
	/// the result panel is shown, and a cached log is reused before any request is made.
	/// </summary>
	public void ClickLeftBtn()
	{
		if (curLogIdx - 1 > 0 && !resultRoot.activeSelf)
		{
			sslProcess.I.Sound.Play_Sound(100);
			curLogIdx--;
			if (dicLog.ContainsKey(curLogIdx))
			{
				StartCoroutine(SetUI(dicLog[curLogIdx]));
			}
			else
			{
				NetSend_GetOutpostState(curLogIdx);
			}
		}
	}

	/// <summary>
	/// Allows paging up to totLogCount under the same result-panel block and cache reuse as
	/// ClickLeftBtn.
	/// </summary>
	public void ClickRightBtn()
	{
		if (curLogIdx + 1 <= totLogCount && !resultRoot.activeSelf)
		{
			sslProcess.I.Sound.Play_Sound(100);
			curLogIdx++;
			if (dicLog.ContainsKey(curLogIdx))
			{
				StartCoroutine(SetUI(dicLog[curLogIdx]));
			}
			else
			{
				NetSend_GetOutpostState(curLogIdx);
			}
		}
	}

	/// <summary>
	/// The result panel is hidden two seconds after its tween ends.
	/// </summary>
	public void EndTweenCallback()
	{
		StartCoroutine(HideResult());
	}

	private IEnumerator HideResult()
	{
		yield return new WaitForSeconds(2f);
		resultRoot.SetActive(value: false);
	}

	/// <summary>
	/// The page index may grow without bound; GetRankPageIdx wraps it into range.
	/// </summary>
	public void MsgClickNextHouseRank()
	{
		if (!isSettingRankUI)
		{
			isSettingRankUI = true;
			rankPageIdx++;
			SetRankUI();
		}
	}

	/// <summary>
	/// The page index may go negative; GetRankPageIdx maps, for example, -1 to the last house row.
	/// </summary>
	public void MsgClickPreHouseRank()
	{
		if (!isSettingRankUI)
		{
			isSettingRankUI = true;
			rankPageIdx--;
			SetRankUI();
		}
	}
}
