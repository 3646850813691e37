/*
 * Shows one or two enemy info pages in a dialog, each with a monster image, a card title, a name,
 * a description and up to two skills. Callers pick the data either by a landmark ID (Setting) or
 * by one or two enemy IDs (SettingByMonster). Each path starts a coroutine that looks up rows in
 * the CT_ tables, loads the encounter image bundle and fills the labels. Initialize clears the
 * widgets, hides the main menu and binds the Android back button to the close handler, and
 * Shutdown undoes both. When a second enemy is given, btnChange appears and MsgClickChangePage
 * cross-fades between objPage1 and objPage2, using bRootPage to track which page is in front.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using SSL;

public class unitDDailyDungeonInfo : sslDialogUnit
{
	/// <summary>
	/// Page-one widgets assigned in the Inspector. Start logs an error if any of these or the
	/// page-two set is missing, but it does not stop the other methods from using them.
	/// </summary>
	[SerializeField]
	UILabel staticPageTitle;
	[SerializeField]
	UITexture textureEncounter;
	[SerializeField]
	UILabel lblMonsterTitle;
	[SerializeField]
	UILabel lblMonsterName;
	[SerializeField]
	UILabel lblMonsterDesc;
	[SerializeField]
	UILabel lblSkillName;
	[SerializeField]
	UILabel lblSkillDesc;
	[SerializeField]
	UILabel staticSkill2Title;
	[SerializeField]
	UILabel lblSkill2Name;
	[SerializeField]
	UILabel lblSkill2Desc;

	/// <summary>
	/// Page-two counterparts, filled only by InitDataByMonsterID2 when SettingByMonster receives a
	/// second enemy ID.
	/// </summary>
	[SerializeField]
	UILabel staticPageTitle2;
	[SerializeField]
	UITexture textureEncounter2;
	[SerializeField]
	UILabel lblMonsterTitle2;
	[SerializeField]
	UILabel lblMonsterName2;
	[SerializeField]
	UILabel lblMonsterDesc2;
	[SerializeField]
	UILabel lblSkillName2;
	[SerializeField]
	UILabel lblSkillDesc2;
	[SerializeField]
	UILabel staticSkill2Title2;
	[SerializeField]
	UILabel lblSkill2Name2;
	[SerializeField]
	UILabel lblSkill2Desc2;

	/// <summary>
	/// btnChange is shown only for a nonzero second enemy ID. objPage1 and objPage2 are the two
	/// containers whose TweenAlpha components do the page fade.
	/// </summary>
	[SerializeField]
	UIButton btnChange;
	[SerializeField]
	UnityEngine.GameObject objPage1;
	[SerializeField]
	UnityEngine.GameObject objPage2;

	/// <summary>
	/// Set by each Setting method, and true only when the two-argument SettingByMonster gets a
	/// nonzero monsterID2.
	/// </summary>
	bool bDoublePage;
	/// <summary>
	/// True while page one is the page faded in. It starts true, each MsgClickChangePage flips it,
	/// and the Setting methods do not reset it.
	/// </summary>
	bool bRootPage = true;

	#region OVERRIDE

	/// <summary>
	/// MoveTop
	/// </summary>
	public override void GotoTop()
	{
		base.GotoTop();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public override IEnumerator Initialize()
	{
		// Base initialization finishes first, so the dialog exists before the menu and controls
		// are touched.
		yield return base.StartCoroutine(base.Initialize());

		// メニュー非表示.
		var dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
			dialog.DialogDisable();

		// Clears the labels and hides the titles and images before any Setting call fills them. If
		// a table row is missing, the page stays blank instead of showing stale text.
		InitControls();

		// 戻るボタン
		Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(() => MsgClickClose());
		yield return null;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		// Reverses Initialize: the main menu is enabled again and the back-button binding is
		// removed before the base shutdown runs.
		var dialog = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.MainMenu) as unitDMainMenu;
		if (dialog != null)
			dialog.DialogEnable();

		// 戻るボタン
		Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
		yield return base.StartCoroutine(base.Shutdown());
	}


	/// <summary>
	/// Start
	/// </summary>
	protected override IEnumerator Start()
	{
		yield return base.StartCoroutine(base.Start());

		// This is a check only: on a missing reference it logs an error, and both branches end the
		// coroutine the same way.
		if (textureEncounter == null ||
			lblMonsterName == null ||
			lblMonsterDesc == null ||
			lblSkillName == null ||
			lblSkillDesc == null ||
			staticPageTitle == null ||
			lblMonsterTitle == null ||
			staticSkill2Title == null ||
			lblSkill2Name == null ||
			lblSkill2Desc == null ||

			textureEncounter2 == null ||
			lblMonsterName2 == null ||
			lblMonsterDesc2 == null ||
			lblSkillName2 == null ||
			lblSkillDesc2 == null ||
			staticPageTitle2 == null ||
			lblMonsterTitle2 == null ||
			staticSkill2Title2 == null ||
			lblSkill2Name2 == null ||
			lblSkill2Desc2 == null ||

			btnChange == null ||

			objPage1 == null ||
			objPage2 == null

			)
		{
			Debug.LogError("unitDDailyDungeonInfo in not Valid");
			yield break;
		}
		else
			yield break;
	}

	#endregion
	#region PUBLIC_METHODS

	public void Setting(int landMarkID)
	{
		// The landmark path always shows a single page with no change button.
		objPage2.SetActive(false);
		btnChange.gameObject.SetActive (false);
		bDoublePage = false;

		// InitData runs as a coroutine, so the labels fill after the image bundle loads, not
		// before this method returns.
		StartCoroutine(InitData(landMarkID));
	}

	public void SettingByMonster(int monsterID)
	{
		objPage2.SetActive(false);
		btnChange.gameObject.SetActive (false);
		staticPageTitle.gameObject.SetActive (true);

		// The title source depends on the current layout. In the event dungeon list, it names the
		// active event's dungeon through its collect-coin row; elsewhere it uses the current
		// landmark's name. If either lookup is null, the title keeps its previous text.
		var layoutID = sslProcess.I.Layer.GetLayoutType();
		if (layoutID == eLayOutInst.EventDungeonList) {
			var activeEventData = DB_Season.I.GetActiveEvent<DB_Season.Row> ();
			if (null != activeEventData) {
				var collectCoinRow = CT_CollectCoinInfos.I [activeEventData.Attribute.CoinID];
				if (null != collectCoinRow) {
					staticPageTitle.text = string.Format (Localization.Get ("unitDDailyDungeonInfo1"), Localization.Get(collectCoinRow.EventDungeonName));
				}
			}
		} else {
			if (null != sslProcess.I.dataLocal.current_LandMark) {
				staticPageTitle.text = string.Format (Localization.Get ("unitDDailyDungeonInfo1"), sslProcess.I.dataLocal.current_LandMark.Name);
			}
		}

		bDoublePage = false;
		StartCoroutine(InitDataByMonsterID(monsterID));
	}


	public void SettingByMonster(int monsterID, int monsterID2)
	{
		objPage2.SetActive(false);
		btnChange.gameObject.SetActive (false);
		staticPageTitle.gameObject.SetActive (true);
		staticPageTitle2.gameObject.SetActive (true);

		// Same title logic as the one-enemy overload. Only staticPageTitle receives text, although
		// both titles are made visible.
		var layoutID = sslProcess.I.Layer.GetLayoutType();
		if (layoutID == eLayOutInst.EventDungeonList) {
			var activeEventData = DB_Season.I.GetActiveEvent<DB_Season.Row> ();
			if (null != activeEventData) {
				var collectCoinRow = CT_CollectCoinInfos.I [activeEventData.Attribute.CoinID];
				if (null != collectCoinRow) {
					staticPageTitle.text = string.Format (Localization.Get ("unitDDailyDungeonInfo1"), Localization.Get(collectCoinRow.EventDungeonName));
				}
			}
		} else {
			if (null != sslProcess.I.dataLocal.current_LandMark) {
				staticPageTitle.text = string.Format (Localization.Get ("unitDDailyDungeonInfo1"), sslProcess.I.dataLocal.current_LandMark.Name);
			}
		}

		// A monsterID2 of 0 means a single enemy; any other value enables the second page.
		if (monsterID2 == 0) {
			bDoublePage = false;
		} else {
			bDoublePage = true;
		}

		// The two fill coroutines start without waiting on each other, and each loads its own
		// image bundle.
		StartCoroutine(InitDataByMonsterID(monsterID));
		if (bDoublePage) {
			btnChange.gameObject.SetActive (true);
			StartCoroutine (InitDataByMonsterID2 (monsterID2));
		}
	}

	#endregion
	#region PRIVATE_METHODS
	/// <summary>
	/// Both skill-two titles are emptied here but left active. The fill methods set their text only
	/// when a second skill is found.
	/// </summary>
	void InitControls()
	{
		//1p
		staticPageTitle.gameObject.SetActive(false);
		textureEncounter.gameObject.SetActive(false);

		lblMonsterName.text = string.Empty;
		lblMonsterDesc.text = string.Empty;

		lblMonsterTitle.text = string.Empty;
		lblSkillName.text = string.Empty; 
		lblSkillDesc.text = string.Empty; 
		staticSkill2Title.text = string.Empty;
		lblSkill2Name.text = string.Empty; 
		lblSkill2Desc.text = string.Empty; 

		//2p
		staticPageTitle2.gameObject.SetActive(false);
		textureEncounter2.gameObject.SetActive(false);
	
		lblMonsterName2.text = string.Empty;
		lblMonsterDesc2.text = string.Empty;

		lblMonsterTitle2.text = string.Empty;
		lblSkillName2.text = string.Empty; 
		lblSkillDesc2.text = string.Empty; 
		staticSkill2Title2.text = string.Empty;
		lblSkill2Name2.text = string.Empty; 
		lblSkill2Desc2.text = string.Empty; 
	}


	IEnumerator InitData(int landMarkID)
	{
		// Runs a chain of lookups: landmark, first dungeon row, boss group, enemy list row, enemy.
		// Each step ends quietly on a zero ID, a null row or an empty result, leaving the cleared
		// controls. For example, a BMGroupID of 0 stops before the enemy group lookup.
		if (0 == landMarkID)
			yield break;

		var dungeonInfo = CT_DungeonInfos.I.Finds<CT_DungeonInfos.Row>("LandMarkID", landMarkID);
		if (null == dungeonInfo || 0 >= dungeonInfo.Count)
			yield break;

		var dungeonR = dungeonInfo [0];
		if (null == dungeonR || 0 == dungeonR.BMGroupID)
			yield break;

		var EnemyGR = CT_EnemyGroupInfos.I [dungeonR.BMGroupID] as CT_EnemyGroupInfos.Row;
		if (null == EnemyGR)
			yield break;
		// The row with Num 1 in the group's general enemy list supplies the single enemy that is
		// displayed.
		var enemyListInfo = CT_EnemyListInfos.I.Find<CT_EnemyListInfos.Row>(new string[] { "EnemyListID", "Num" }, new object[] { EnemyGR.GeneralListID, 1 });
		if (null == enemyListInfo)
			yield break;

		//モンスター情報をとる
		yield return StartCoroutine (InitDataByMonsterID((int)enemyListInfo.EnemyID));
		yield return null;
	}


	IEnumerator InitDataByMonsterID(int enemyID)
	{
		// Looks up the enemy row, then its card row. If either is missing, the coroutine ends with
		// nothing filled.
		var enemyInfoR = CT_EnemyInfos.I [enemyID];
		if (null == enemyInfoR) {
			yield break;
		}

		var cardR = CT_CardInfos.I [enemyInfoR.CardID];
		if (null == cardR) {
			yield break;
		}

		// モンスター.
		yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardR.EncounterImage, true));

		// The bundle load is awaited first so this lookup can find the material. If the material
		// is null, the texture is still activated with whatever it held before.
		Material matEncounter = GetBundleAsset<Material>(ePathT.CardPng, cardR.EncounterImage, true);
		if (matEncounter != null)
		{
			textureEncounter.material = matEncounter;
			textureEncounter.mainTexture = matEncounter.mainTexture;
		}
		textureEncounter.gameObject.SetActive(true);

		lblMonsterName.text = enemyInfoR.Description;
		lblMonsterDesc.text = enemyInfoR.InfoMessage;

		lblMonsterTitle.text = cardR.Title;

		// The first skill comes from the card's general skill group and the second from its link
		// skill group, with one row taken per group.
		var generalList = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardR.GeneralSkillID);
		if (null != generalList) {
			var generalSkill = CT_SkillInfos.I [generalList.SkillID];
			if (null != generalSkill) {
				lblSkillName.text = generalSkill.Name;
				lblSkillDesc.text = CT_SkillDescription.I.GetSkillDescription(generalSkill) ;
			}
		}

		{
			var linkList = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>("SkillGroupID", cardR.LinkSkillID); 
			if (null != linkList) {
				var linkSkill = CT_SkillInfos.I [linkList.SkillID]; 
				if (null != linkSkill) {
					// The second-skill title gets its localized text only when a link skill
					// exists. Otherwise the skill-two labels stay empty.
					staticSkill2Title.gameObject.SetActive (true);
					staticSkill2Title.text = Localization.Get ("unitDDailyDungeonInfo0");
					lblSkill2Name.text = linkSkill.Name; 
					lblSkill2Desc.text = CT_SkillDescription.I.GetSkillDescription(linkSkill) ; 
				}
			}
		}

		yield return null;
	}

	/// <summary>
	/// コードでモンスターの情報を取得
	/// </summary>
	/// <param name="enemyID2">Enemy ID.</param>
	IEnumerator InitDataByMonsterID2(int enemyID2)
	{
		// Mirrors InitDataByMonsterID but fills the page-two widgets. Its skills come from the
		// enemy's own SkillGroupID rather than from the card's skill groups.
		var enemyInfoR = CT_EnemyInfos.I [enemyID2];
		if (null == enemyInfoR) {
			yield break;
		}

		var cardR = CT_CardInfos.I [enemyInfoR.CardID];
		if (null == cardR) {
			yield break;
		}

		// モンスター.
		yield return StartCoroutine(LoadBundle(ePathT.CardPng, cardR.EncounterImage, true));

		Material matEncounter = GetBundleAsset<Material>(ePathT.CardPng, cardR.EncounterImage, true);
		if (matEncounter != null)
		{
			textureEncounter2.material = matEncounter;
			textureEncounter2.mainTexture = matEncounter.mainTexture;
		}
		textureEncounter2.gameObject.SetActive(true);

		lblMonsterName2.text = enemyInfoR.Description;
		lblMonsterDesc2.text = enemyInfoR.InfoMessage;

		lblMonsterTitle2.text = cardR.Title;

		// Walks every row of the group, using count as the position. Row 1 fills the first skill
		// slot, row 2 fills the second, and later rows are ignored. A row whose skill lookup is
		// null still advances count. For example, rows [missing, A, B] put A in the second slot
		// and leave the first slot empty.
		var skillListInfo = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>("SkillGroupID", enemyInfoR.SkillGroupID);
		int count = 1;
		foreach (var item in skillListInfo) {
			var skillR = CT_SkillInfos.I [item.SkillID];
			if (null != skillR && count == 1) {
				lblSkillName2.text = skillR.Name;
				lblSkillDesc2.text = CT_SkillDescription.I.GetSkillDescription(skillR) ; 
			}
			if (null != skillR && count == 2) {
				staticSkill2Title2.gameObject.SetActive (true);
				staticSkill2Title2.text = Localization.Get ("unitDDailyDungeonInfo0");
				lblSkill2Name2.text = skillR.Name; 
				lblSkill2Desc2.text = CT_SkillDescription.I.GetSkillDescription(skillR) ; 
			}
			count++;
		}

		yield return null;
	}

	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound( 101 );
		// After hiding, a background flip on the event dungeon list layout is turned off, and
		// every input lock is released.
		manager.Hide(id);

		layoutEventDungeonList layoutEvent = sslProcess.I.Layer.CurrentLayoutUnit as layoutEventDungeonList;
		if ( null != layoutEvent )
		{
			layoutEvent.SetBackgroundHFlip( false );
		}

		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	///　ページ変更
	/// </summary>
	public void MsgClickChangePage()
	{
		sslProcess.I.Sound.Play_Sound( 101 );
		// Both pages are activated so both tweens can run. The page fading out stays active at
		// alpha 0.
		objPage1.SetActive(true);
		objPage2.SetActive(true);

		// When page one is in front, it fades 1→0 while page two fades 0→1; otherwise the reverse
		// happens. ResetToBeginning restarts each tween from its new from value. A page with no
		// TweenAlpha is left unchanged.
		if (bRootPage) {
			TweenAlpha tween1 = objPage1.gameObject.GetComponent<TweenAlpha> ();
			TweenAlpha tween2 = objPage2.gameObject.GetComponent<TweenAlpha> ();
			if (tween1) {
				tween1.enabled = true;
				tween1.from = 1;
				tween1.to = 0;
				tween1.ResetToBeginning ();
			}
			if (tween2) {
				tween2.enabled = true;
				tween2.from = 0;
				tween2.to = 1;
				tween2.ResetToBeginning ();
			}
		} else {
			TweenAlpha tween1 = objPage1.gameObject.GetComponent<TweenAlpha> ();
			TweenAlpha tween2 = objPage2.gameObject.GetComponent<TweenAlpha> ();
			if (tween1) {
				tween1.enabled = true;
				tween1.from = 0;
				tween1.to = 1;
				tween1.ResetToBeginning ();
			}
			if (tween2) {
				tween2.enabled = true;
				tween2.from = 1;
				tween2.to = 0;
				tween2.ResetToBeginning ();
			}
		}

		bRootPage = !bRootPage;
	}
	#endregion
}
