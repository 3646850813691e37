/*
 * Scene-wide data singleton that turns enum values and short codes into resources: dialog prefabs,
 * localized strings or bundled documents, and code tables. Code tables come either from
 * MyTableManager when LocalTable is set, or as a fresh instance of a table prefab parented under
 * this object. GetXmlDataCount and GetXmlData wrap GetTable and destroy that fresh instance after
 * one read, so each call loads the table again. yDIALOGUNIT is a plain holder for one dialog's
 * text, object and callbacks.
 */
using UnityEngine;
using Mosframe;


public class yGamedata : MonoBehaviour
{
	static yGamedata		instance = null;
	/// <summary>
	/// If no instance is live, an object named yGamedata is reused or else built from the
	/// Prefab/yGamedata resource; on a reused object the component is only looked up, never added.
	/// </summary>
	public static	yGamedata	I { get { if(null==instance){  instance = FindObjectOfType(typeof(yGamedata)) as yGamedata;  } if(null == instance) { GameObject obj = GameObject.Find("yGamedata"); if(obj==null){obj = GameObject.Instantiate(Resources.Load("Prefab/yGamedata")) as GameObject; obj.name = "yGamedata";} instance = obj.GetComponent<yGamedata>();} return instance; } }

	/// <summary>
	/// Looked up once by hierarchy path and cached; a destroyed root compares equal to null in
	/// Unity, so the lookup then runs again.
	/// </summary>
	public GameObject		DialogRoot { get { if(dlgRoot == null){ dlgRoot = GameObject.Find("LayoutManager").transform.Find("Show/DialogAgent/RootUI/DialogGrid").gameObject; } return dlgRoot; } }
	GameObject	dlgRoot = null;

	/// <summary>
	/// Source of tables when LocalTable is true.
	/// </summary>
	public Dorvaria.Japan.TableManager MyTableManager;
	/// <summary>
	/// Decides in GetTable between MyTableManager tables and prefab copies, and whether the XML
	/// readers destroy what they get.
	/// </summary>
	public bool LocalTable = false;


	void Awake()
	{
		if (instance == null) 
			instance = GetComponent<yGamedata> ();
		else {
			// Destroys the whole duplicate GameObject, including any other components on it.
			Destroy (this.gameObject);
		}
	}


	public GameObject GetDlgRes(yDIALOGBOX eBox)
	{
		// Three entries sit directly in Prefab/UI and the rest in its Dialog subfolder; a value
		// not listed leaves only the folder prefix to load.
		string Path = "Prefab/UI/";
		switch ((yDIALOGBOX)eBox)
		{
		case yDIALOGBOX.Confirm					: Path += "Dialog/yPrefConfirmDlg"; break;
		case yDIALOGBOX.Notifications			: Path += "Dialog/yPrefNotifications"; break;
		case yDIALOGBOX.ConfirmTwoButton		: Path += "Dialog/yPrefConfirmDlgTwoButton"; break;
		case yDIALOGBOX.Termsofuse				: Path += "Dialog/yPrefDialogTermsofUse"; break;
		case yDIALOGBOX.TransformAccount		: Path += "TransformAccount"; break;
		case yDIALOGBOX.TransformAccountLogin	: Path += "Dialog/yPrefDialogAccountmove"; break;
		case yDIALOGBOX.TransformAccountSuccess	: Path += "Dialog/yPrefDialogAccountMoveSuccess"; break;
		case yDIALOGBOX.TermsofuseTotalmenu		: Path += "Dialog/yPrefTotalTermsofuseMenu"; break;
		case yDIALOGBOX.Makecodeisued			: Path += "Dialog/yPrefDialogCodeisued"; break;
		case yDIALOGBOX.Contactus				: Path += "Dialog/yPrefDialogSupport"; break;
		case yDIALOGBOX.Purchasehistory			: Path += "Dialog/yPrefDialogPurchasehistory"; break;
		case yDIALOGBOX.SupportAgree				: Path += "Dialog/yPrefSupportAlarm"; break;
		case yDIALOGBOX.ObtainCard_Big			: Path += "ObtainCard_B"; break;
		case yDIALOGBOX.ObtainCard_Small			: Path += "ObtainCard"; break;
		}
		// Resources.Load returns null when nothing is found at the path, and the as cast gives
		// null for an asset that is not a GameObject.
		return Resources.Load(Path) as GameObject;
	}

	/// <summary>
	/// Codes are matched exactly, and an unknown code returns an empty string. The TUC codes return
	/// the full text of a bundled document; the others return a Localization entry.
	/// </summary>
	public string GetLocalizeCode(string Data)
	{
		string returnValue = string.Empty;

		switch (Data) 
		{
		case "FWT1":
		{
			returnValue = Localization.Get("sslProcess4");
		}
			break;
			
		case "FWC1":
		{
			returnValue = Localization.Get("sslProcess5");
		}
			break;
			
		case "TUT1":
		{
			returnValue = Localization.Get("CL016");
		}
			break;
			
		case "TUC1":
		{
			// The TextAsset is loaded each time it is asked for; nothing is cached.
			TextAsset database = Resources.Load("Documents/TermsofUse") as TextAsset;
			returnValue = database.text;
		}
			break;
			
		case "TUT2":
		{
			returnValue = Localization.Get("CL017");
		}
			break;
			
		case "TUC2":
		{
			TextAsset database = Resources.Load("Documents/PrivacyPolicy") as TextAsset;
			returnValue = database.text;
		}
			break;
			
		case "TUT3":
		{
			returnValue = Localization.Get("CL018");
		}
			break;
			
		case "TUC3":
		{
			TextAsset database = Resources.Load("Documents/Financingpaymentmethods") as TextAsset;
			returnValue = database.text;
		}
			break;
			
		case "TUT4":
		{
			returnValue = Localization.Get("CL019");
		}
			break;
			
		case "TUC4":
		{
			TextAsset database = Resources.Load("Documents/SpecifiedCommercialTransactionsLaw") as TextAsset;
			returnValue = database.text;
		}
			break;
			
		case "TAT1":
		{
			returnValue = Localization.Get("CL002");
		}
			break;
			
		case "TAC1":
		{
			// These three cases and FMJ pass display text itself as the key rather than a short
			// code.
			returnValue = Localization.Get("[ff0000]아이디와 패스워드를 입력해 주세요.[-]");
		}
			break;
			
		case "TAC2":
		{
			returnValue = Localization.Get("[ff0000]아이디를 입력해 주세요.[-]");
		}
			break;
			
		case "TAC3":
		{
			returnValue = Localization.Get("[ff0000]패스워드를 입력해 주세요.[-]");
		}
			break;
			
		case "TAC4":
		{
			returnValue = Localization.Get("CL023");
		}
			break;
			
		case "TAC5":
		{
			returnValue = Localization.Get("CL024");
		}
			break;
			
		case "TAC6":
		{
			returnValue = Localization.Get("CL010");
		}
			break;
			
		case "CUT1":
		{
			returnValue = Localization.Get("CL027");
		}
			break;
			
		case "CUC1":
		{
			returnValue = Localization.Get("CL032");
		}
			break;
			
		case "FMJ":
		{
			returnValue = Localization.Get("회원 가입 실패");
		}
			break;
		default:
			break;
		}

		return returnValue;
	}
	

	public Mosframe.xUnityTable GetTable(yCODETABLE tab)
	{
		string RelativePath = string.Empty;
		switch (tab) 
		{
		// Maps each table to its asset name; MonsterStatInfos and Enemystatinfos both read
		// CT_enemystatinfos.
		case yCODETABLE.AchievmentInfos: RelativePath = "CT_achievementinfos"; break;
		case yCODETABLE.ArtifactSkillInfos: RelativePath = "CT_artifactskillinfos"; break;
		case yCODETABLE.AssistInfos: RelativePath = "CT_assistinfos"; break;
		case yCODETABLE.AvoidCountInfos: RelativePath = "CT_avoidcountinfos"; break;
		case yCODETABLE.CardInfos: RelativePath = "CT_cardinfos"; break;
		case yCODETABLE.CardExpInfos: RelativePath = "CT_cardexpinfos"; break;
		case yCODETABLE.CardRankInfos: RelativePath = "CT_cardrankinfos"; break;
		case yCODETABLE.CardSellAmountInfos: RelativePath = "CT_cardsellamountinfos"; break;
		case yCODETABLE.CardStatInfos: RelativePath = "CT_cardstatinfos"; break;
		case yCODETABLE.CardStoryIDInfos: RelativePath = "CT_cardstoryidinfos"; break;
		case yCODETABLE.CharExpInfos: RelativePath = "CT_charexpinfos"; break;
		case yCODETABLE.CollectCoinInfos: RelativePath = "CT_collectcoininfos"; break;
		case yCODETABLE.CollectCoinRewardInfos: RelativePath = "CT_collectcoinrewardinfos"; break;
		case yCODETABLE.CollectionInfos: RelativePath = "CT_collectioninfos"; break;
		case yCODETABLE.CollectionListInfos: RelativePath = "CT_collectionlistinfos"; break;
		case yCODETABLE.DiceEndEventInfos: RelativePath = "CT_diceendeventinfos"; break;
		case yCODETABLE.DungeonEventInfos: RelativePath = "CT_dungeoneventinfos"; break;
		case yCODETABLE.DungeonInfos: RelativePath = "CT_dungeoninfos"; break;
		case yCODETABLE.ElementalSkillInfos: RelativePath = "CT_elementalskillinfos"; break;
		case yCODETABLE.Enemygroupinfos: RelativePath = "CT_enemygroupinfos"; break;
		case yCODETABLE.Enemystatinfos: RelativePath = "CT_enemystatinfos"; break;
		case yCODETABLE.EvolutionInfos: RelativePath = "CT_evolutioninfos"; break;
		case yCODETABLE.GuideImageInfos: RelativePath = "CT_guideimageinfos"; break;
		case yCODETABLE.HolyInfos: RelativePath = "CT_holyinfos"; break;
		case yCODETABLE.HouseInfos: RelativePath = "CT_houseinfos"; break;
		case yCODETABLE.ItemInfos: RelativePath = "CT_iteminfos"; break;
		case yCODETABLE.LandMarkInfos: RelativePath = "CT_landmarkinfos"; break;
		case yCODETABLE.LevelAdvantageInfos: RelativePath = "CT_leveladvantageinfos"; break;
		case yCODETABLE.LoadingInfos: RelativePath = "CT_loadinginfos"; break;
		case yCODETABLE.LuckyBoxInfos: RelativePath = "CT_luckyboxinfos"; break;
		case yCODETABLE.MomentumInfos: RelativePath = "CT_momentuminfos"; break;
		case yCODETABLE.MonsterInfos: RelativePath = "CT_enemyinfos"; break;
		case yCODETABLE.MonsterStatInfos: RelativePath = "CT_enemystatinfos"; break;
		case yCODETABLE.NPCInfos: RelativePath = "CT_npcinfos"; break;
		case yCODETABLE.NPCTouchInfos: RelativePath = "CT_npctouchinfos"; break;
		case yCODETABLE.QuestInfos: RelativePath = "CT_questinfos"; break;
		case yCODETABLE.QuestSceneInfos: RelativePath = "CT_questsceneinfos"; break;
		case yCODETABLE.QuestStoryInfos: RelativePath = "CT_queststoryinfos"; break;
		// These two leave the name empty, so GetTable returns null for them.
		case yCODETABLE.RaidBossInfos: break;
		case yCODETABLE.RaidBossSkillInfos: break;
		case yCODETABLE.RaidEffectSettingInfos: RelativePath = "CT_raideffectsettinginfos"; break;
		case yCODETABLE.RaidPatternInfos: RelativePath = "CT_patterninfos"; break;
		case yCODETABLE.RaidPatternRuleInfos: RelativePath = "CT_patternruleinfos"; break;
		case yCODETABLE.RaidRewardInfos: RelativePath = "CT_raidrewardinfos"; break;
		case yCODETABLE.RewardInfos: RelativePath = "CT_rewardinfos"; break;
		case yCODETABLE.SeasonCardInfos: RelativePath = "CT_seasoncardinfos"; break;
		case yCODETABLE.SkillInfos: RelativePath = "CT_skillinfos"; break;
		case yCODETABLE.Skilllistinfos: RelativePath = "CT_skilllistinfos"; break;
		case yCODETABLE.skilleffectinfos: RelativePath = "CT_skilleffectinfos"; break;
		case yCODETABLE.SoundInfos: RelativePath = "CT_soundinfos"; break;
		case yCODETABLE.TitleInfos: RelativePath = "CT_titleinfos"; break;
		case yCODETABLE.TrophyInfos: RelativePath = "CT_trophyinfos"; break;
		case yCODETABLE.TrophyLevelInfos: RelativePath = "CT_trophylevelinfos"; break;
		case yCODETABLE.Textpack: RelativePath = "CT_textpack"; break;
		case yCODETABLE.Tutorialbattle: RelativePath = "CT_tutorialbattle"; break;
		case yCODETABLE.TutorialInfos: RelativePath = "CT_tutorialinfos"; break;
		case yCODETABLE.WorldInfos: RelativePath = "CT_worldinfos"; break;
		}

		if (RelativePath.Length > 0) {


						// Local tables are shared objects from MyTableManager and are returned as
						// is; GetXmlData and GetXmlDataCount leave them alive.
						if (LocalTable == true) {
								return MyTableManager.GetTable (RelativePath);
						} else {
								// Otherwise each call instantiates a new copy of the table prefab,
								// which the caller then owns.
								GameObject CodeObj = Resources.Load ("CodeTables/" + RelativePath) as GameObject;
								if (CodeObj == null) {
										// The failure is only logged, and the method carries on.
										Debug.Log ("Loading Error : " + RelativePath);
								}

								CodeObj = GameObject.Instantiate (CodeObj) as GameObject;

								// Parenting keeps the copy under this object in the hierarchy.
								CodeObj.transform.parent = transform;

								return CodeObj.GetComponent<Mosframe.xUnityTable> ();
						}
				}
		return null;
	}

	/// <summary>
	/// The count is read before the copy is destroyed; Unity's Destroy takes effect at the end of
	/// the frame.
	/// </summary>
	public int GetXmlDataCount(yCODETABLE tab)
	{
		Mosframe.xUnityTable CodeTable = GetTable (tab);
		int Count = CodeTable.XmlNodes.Count;
		if (!LocalTable) Destroy (CodeTable.gameObject);
		return Count;
	}

	public string GetXmlData(yCODETABLE tab, int row, string col)
	{
		Mosframe.xUnityTable CodeTable = GetTable (tab);

		string ResultString = string.Empty;


		// A missing row or column yields an empty string.
		if (CodeTable.ContainsKey (row, col)) {
						ResultString = CodeTable.GetValue (row, col);
				}

		// Every call loads and destroys a table copy, so reading many cells this way repeats the
		// load for each cell.
		if (!LocalTable) Destroy (CodeTable.gameObject);
		return ResultString;
	}
}


public class yDIALOGUNIT
{
	public string			Title;
	public string			Contents;
	public GameObject		obj;

	public MyCallback		accept;
	public MyCallback		cancel;

	/// <summary>
	/// Lets units be chained one after another.
	/// </summary>
	public yDIALOGUNIT NextDlg;
}
