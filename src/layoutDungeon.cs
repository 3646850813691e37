/*
 * Runs a dice-driven dungeon exploration screen as a layout unit whose states are switched through
 * SetExplorationState. Awake marks the layout valid only when six controller references are
 * assigned; without that, the state machine does nothing. Initialize loads the dungeon background,
 * creates the coin, main menu and lucky dialogs hidden, builds the player status panels, and
 * passes this layout to each controller. LayoutEnable shows the dialogs and starts StartDungeon,
 * which picks the first state from the dungeon data, the tutorial progress and local flags.
 * ReInitialize reuses the same objects for another dungeon, and Shutdown releases the panels and
 * controllers before the base shutdown.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ダンジョンレイアウト.
/// </summary>
public class layoutDungeon : sslLayoutUnit
{
	/// <summary>
	/// The numeric values are explicit, so None is 0, the state set by Awake and ReInitialize; Max
	/// only follows the last real state.
	/// </summary>
	public enum ExplorationState
	{
		None			= 0,
		ClearStart		= 1,
		ClearEnd		= 2,
		IntroStart		= 3,
		IntroEnd		= 4,
		Idle			= 5,
		Dice			= 6,
		Walk			= 7,
		WalkEnd			= 8,
		DiceEndEvent	= 9,
		DiceEndEventEnd	= 10,
		Encounter		= 11,
		EncounterEnd	= 12,
		Max
	}

	/// <summary>
	/// プレイヤーステータス(レベル)ルートゲームオブジェクト.
	/// </summary>
	public GameObject rootPlayerStatus;

	/// <summary>
	/// プレイヤーステータス(気)ルートゲームオブジェクト.
	/// </summary>
	public GameObject rootPlayerStatusKi;

	/// <summary>
	/// メインメニューダイアログ.
	/// </summary>
	[HideInInspector]
	public unitDMainMenu dialogMainMenu = null;

	/// <summary>
	/// コインコレクションダイアログ.
	/// </summary>
	[HideInInspector]
	public unitDCoinCollection dialogCoin = null;

	/// <summary>
	/// ダンジョン情報.
	/// </summary>
	[HideInInspector]
	public Dorvaria.Japan.CT_DungeonInfos.Row dungeonInfo = null;

	/// <summary>
	/// プレイヤーステータス(レベル).
	/// </summary>
	[HideInInspector]
	public ctrlPlayerStatusLevel scriptPSLevel = null;

	/// <summary>
	/// プレイヤーステータス(気).
	/// </summary>
	[HideInInspector]
	public ctrlPlayerStatusKi scriptPSKi = null;

	/// <summary>
	/// ダンジョン情報.
	/// </summary>
	public ctrlDungeon_Info scriptInfo = null;

	/// <summary>
	/// ダンジョン突入.
	/// </summary>
	public ctrlDungeon_Enter scriptEnter = null;

	/// <summary>
	/// ダンジョンモンスター遭遇.
	/// </summary>
	public ctrlDungeon_Encounter scriptEncounter = null;

	/// <summary>
	/// ダンジョン経験値.
	/// </summary>
	public ctrlDungeon_Exp scriptExp = null;

	/// <summary>
	/// ダンジョンさいころ.
	/// </summary>
	public ctrlDungeon_Dice scriptDice = null;

	/// <summary>
	/// ダンジョン歩く.
	/// </summary>
	public ctrlDungeon_Walk scriptWalk = null;

	/// <summary>
	/// ダンジョンさいころ終わり.
	/// </summary>
	public ctrlDungeon_DiceEndEvent scriptDiceEndEvent = null;

	/// <summary>
	/// Resource names for the two status panel prefabs; an empty name skips creating that panel in
	/// Initialize, and its script field stays null.
	/// </summary>
	public string prefPlayerStatusName = string.Empty;
	public string prefPlayerStatusKiName = string.Empty;

	// クエストダイアログ.
	protected unitDQuestPopup	dialogQuest	= null;

	// レベルアップフラグ.
	public bool			flagLevelUp	= false;

	// スクリプトの不足のチェック.
	private bool		isValid		= false;

	// ダンジョン状態管理EP.
	private ExplorationState EPState = ExplorationState.None;

	/// <summary>
	/// 最初に呼び出されて初期化する値.
	/// </summary>
	public override System.Collections.IEnumerator Initialize()
	{
		// The base layout setup must finish before the dialogs and panels below are created on top
		// of it.
		yield return StartCoroutine( base.Initialize() );

		// The current dungeon row is read from local data; when it is null, only the background
		// loading is skipped.
		dungeonInfo = sslProcess.I.dataLocal.current_Dungeon;
		if(dungeonInfo != null)
		{
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true) );
		}

		// コインコレクションダイアログ生成
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, delegate(Guid createGuid)
		{
			// The dialog agent passes the new dialog's GUID to this callback, and the dialog is
			// looked up by that GUID.
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDCoinCollection;
			if(dialogCoin != null)
			{
				// 位置補正用からのtween
				var tmpDialogTween = dialogCoin.gameObject.AddComponent<TweenPosition>();
				// The TweenPosition component is attached but disabled at once, so it does not
				// move the dialog until something enables it.
				if (tmpDialogTween != null) tmpDialogTween.enabled = false;

				// The dialog is created hidden; LayoutEnable shows it and LayoutDisable hides it
				// again.
				dialogCoin.DialogDisable();
			}
		}, false) );

		// メインメニューダイアログ作成
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, delegate(Guid createGuid)
		{
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDMainMenu;
			if(dialogMainMenu != null)
			{
				dialogMainMenu.DialogDisable();
			}
		}, false) );

		// The lucky dialog is created hidden and not kept in a field; Shutdown and LayoutDisable
		// look it up by type instead.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.Lucky, delegate(Guid createGuid)
		{
			unitDLucky dialog = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDLucky;

			if(null != dialog)
			{
				dialog.DialogDisable();
			}
		}, false) );

		// プレイヤーステータス生成
		if(rootPlayerStatus != null && string.IsNullOrEmpty( prefPlayerStatusName ) == false)
		{
			var controlPS	= sslProcess.I.Resources.GetResPrefabControl( prefPlayerStatusName );
			// AddChild places the prefab instance under the given root, so the panel appears
			// inside rootPlayerStatus.
			var InstPS		= NGUITools.AddChild( rootPlayerStatus, controlPS );
			scriptPSLevel	= InstPS.GetComponent<ctrlPlayerStatusLevel>();
			if(scriptPSLevel != null)
			{
				// Restore is started but not awaited, so Make runs in the same frame rather than
				// after Restore completes.
				StartCoroutine( scriptPSLevel.Restore(null) );
				scriptPSLevel.Make();

				// 位置補正用からのtween
				var tmpCPSTween = scriptPSLevel.gameObject.AddComponent<TweenPosition>();
				if (tmpCPSTween != null) tmpCPSTween.enabled = false;
			}
		}

		// プレイヤーステータス(気)生成
		if(rootPlayerStatusKi != null && string.IsNullOrEmpty( prefPlayerStatusKiName ) == false)
		{
			var controlPSKi		= sslProcess.I.Resources.GetResPrefabControl( prefPlayerStatusKiName );
			var InstPSKi		= NGUITools.AddChild( rootPlayerStatusKi, controlPSKi );
			scriptPSKi			= InstPSKi.GetComponent<ctrlPlayerStatusKi>();
			if(scriptPSKi != null)
			{
				// Unlike the level panel, the Ki panel's Restore is awaited before its tween is
				// added.
				yield return StartCoroutine( scriptPSKi.Restore(null) );

				// 位置補正用からのtween
				var tmpCPSKiTween = scriptPSKi.gameObject.AddComponent<TweenPosition>();
				if (tmpCPSKiTween != null) tmpCPSKiTween.enabled = false;
			}
		}

		// スクリプトの不足のチェック.
		if(isValid == true)
		{
			// クラスデータ設定
			scriptInfo.Setting(this);
			// Each controller receives this layout through Setting; these calls only run when
			// Awake found the required references.
			scriptExp.Setting(this);
			scriptEnter.Setting(this);
			scriptEncounter.Setting(this);
			scriptDice.Setting(this);
			scriptWalk.Setting(this);
			scriptDiceEndEvent.Setting(this);
		}
	}

	/// <summary>
	/// シャットダウン前の遅延処理用.
	/// </summary>
	public override System.Collections.IEnumerator Shutdown()
	{
		// レベル色々.
		if(scriptPSLevel != null)
		{
			// The status panels are released first and then destroyed immediately; the second
			// argument lets DestroyImmediate also destroy assets.
			yield return StartCoroutine( scriptPSLevel.Release() );
			DestroyImmediate( scriptPSLevel.gameObject, true );
		}
		if(scriptPSKi != null)
		{
			yield return StartCoroutine( scriptPSKi.Release() );
			DestroyImmediate( scriptPSKi.gameObject, true );
		}

		// メインメニューダイアログを非表示.
		if(null != dialogMainMenu)
		{
			// Shutdown calls Hide on the dialogs, while LayoutDisable only calls DialogDisable.
			dialogMainMenu.Hide();
		}

		// コインダイアログを非表示.
		if(null != dialogCoin)
		{
			dialogCoin.Hide();
		}

		// クエストダイアログを炊く症
		if(null != dialogQuest)
		{
			dialogQuest.Hide();
			// The quest dialog reference is cleared so it is not hidden a second time.
			dialogQuest = null;
		}

		// ラッキーダイアログを炊く症.
		unitDLucky dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Lucky) as unitDLucky;
		if(dialog != null)
		{
			dialog.Hide();
		}

		// さいころ.
		if(scriptDice != null)
		{
			// 設定を戻す.
			scriptDice.gameObject.SetActive( true );

			// The dice object is reactivated before Release because ClearEnd deactivates it.
			yield return StartCoroutine( scriptDice.Release() );
		}

		// 歩く.
		if(scriptWalk != null)
		{
			yield return StartCoroutine( scriptWalk.Release() );
		}

		// さいころ終わり.
		if(scriptDiceEndEvent != null)
		{
			// 設定を戻す.
			scriptDiceEndEvent.gameObject.SetActive( true );

			// Only the collection event controller inside scriptDiceEndEvent is released here.
			yield return StartCoroutine( scriptDiceEndEvent.scriptCollectionEvent.Release() );
		}

		// ダンジョン突入.
		if(scriptEnter != null)
		{
			// 設定を戻す.
			scriptEnter.gameObject.SetActive( true );

			yield return StartCoroutine( scriptEnter.Release() );
		}

		// 経験値.
		if(scriptExp != null)
		{
			yield return StartCoroutine( scriptExp.Release() );
		}

		// モンスター遭遇.
		if(scriptEncounter != null)
		{
			// 設定を戻す.
			scriptEncounter.gameObject.SetActive( true );
			yield return StartCoroutine( scriptEncounter.Release() );
		}

		// The base shutdown runs last, after every child controller has been released.
		yield return StartCoroutine( base.Shutdown() );
	}

	/// <summary>
	/// 有効化(再表示時に呼ばれる関数).
	/// </summary>
	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG(SSL.eBGM.Dungeon);

		// メインメニューダイアログを表示.
		if(null != dialogMainMenu)
		{
			dialogMainMenu.DialogEnable();
		}

		// コインダイアログの表示.
		if(null != dialogCoin)
		{
			dialogCoin.DialogEnable();
		}

		base.LayoutEnable();

		// StartDungeon runs on every re-enable, so returning from another layout recomputes the
		// state from fresh dungeon data.
		StartCoroutine(StartDungeon());

		// The dice click is registered as the auto action; AutoResume in IntroEnd and
		// Onclick_AutoExploration rely on this.
		AutoExplorationManager.I.SetAutoAction( scriptDice.ClickDice );
	}

	/// <summary>
	/// 無効化(別のレイアウトが乗って隠される時に呼ばれる関数).
	/// </summary>
	public override void LayoutDisable()
	{
		// ダンジョンを延長するダイアログを隠す.
		if(null != dialogMainMenu)
		{
			dialogMainMenu.DialogDisable();
		}

		// コインダイアログの表示.
		if(null != dialogCoin)
		{
			dialogCoin.DialogDisable();
		}

		// ラッキーダイアログが出ていたら閉じる(ポップアップからは開けないはずなのでこRL一本化するときは気にしなくていいかも).
		unitDLucky dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Lucky) as unitDLucky;
		// Any open lucky popup is closed so it does not stay up over the covering layout.
		if(dialog != null) dialog.CloseLuckyPopup();

		// Auto exploration pauses while the layout is hidden; it resumes from IntroEnd when
		// TurnOnAuto is set.
		AutoExplorationManager.I.AutoPause();

		base.LayoutDisable();
	}

	/// <summary>
	/// 別のダンジョンへ行くためのダンジョンレイアウトの再初期化処理.
	/// </summary>
	public System.Collections.IEnumerator ReInitialize()
	{
		// The loading lock is started without waiting; UnLockDialog near the end of this method
		// releases it.
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.Data, true ) );

		// EPをNoneしておく
		SetExplorationState( ExplorationState.None );

		// さっきのダンジョンの情報と求めたいダンジョンの情報と違うので再取得.
		dungeonInfo = sslProcess.I.dataLocal.current_Dungeon;
		if(dungeonInfo != null)
		{
			// The background is reloaded because the new dungeon can use a different image.
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage, true) );
		}

		// さっきのダンジョンの情報と求めたいダンジョンの情報と違うので初期化
		if(null != dialogCoin)
		{
			// The coin dialog refresh runs in parallel and is not awaited.
			StartCoroutine( dialogCoin.UpdateInformation() );

			// 位置補正用からのtween
			var tmpCoinTween = dialogCoin.gameObject.AddComponent<TweenPosition>();
			if (tmpCoinTween != null) tmpCoinTween.enabled = false;
		}


		if(isValid == true)
		{
			// クラスデータ再設定
			scriptInfo.Setting(this);
			scriptExp.Setting(this);
			scriptEnter.Setting(this);
			// The enter and dice objects are reactivated because ClearEnd hides the dice and clear
			// handling uses the enter object.
			scriptEnter.gameObject.SetActive( true );
			scriptEncounter.Setting(this);
			scriptDice.Setting(this);
			scriptDice.gameObject.SetActive( true );
			scriptWalk.Setting(this);
			scriptDiceEndEvent.Setting(this);
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Data );

		// As in LayoutEnable, StartDungeon chooses the first state for the new dungeon.
		StartCoroutine(StartDungeon());
	}

	/// <summary>
	/// 現在のダンジョン状態の取得.
	/// </summary>
	/// <returns>現在のダンジョン状態.</returns>
	public ExplorationState GetState()
	{
		// Returns the state most recently stored by SetExplorationState, which can be a chained
		// state such as DiceEndEventEnd.
		return EPState;
	}

	/// <summary>
	/// アウェイク.
	/// </summary>
	protected override void Awake()
	{
		// 親.
		base.Awake();

		// スクリプトの不足のチェック.
		if(scriptInfo != null &&
			scriptExp != null &&
			scriptEnter != null &&
			scriptEncounter != null &&
			scriptDice != null &&
			scriptWalk != null)
		{
			// isValid gates all state switching, and setting None hides the encounter object at
			// startup.
			isValid = true;

			// 動的に生成したので状態を初期化.
			SetExplorationState( ExplorationState.None );
		}
	}

	/// <summary>
	/// 開始処理.
	/// </summary>
	private System.Collections.IEnumerator StartDungeon()
	{
		// ダンジョンごとの情報を取得
		var _dungeonData = Dorvaria.Japan.DB_Dungeon.I.InDungeon.GetDungeonData();

		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			// ダンジョンで起こるチュートリアルここから
			if(Dorvaria.Japan.DB_Character.O.Tutorial.Value == 7)
			{
				// With tutorial value 7, a battle dungeon sends a battle request and switches to
				// the encounter layout; any other state just stops here without a state change.
				if( _dungeonData.State == Table.Enumerations.DungeonState.BATTLE )
				{
					bool ReqBatttle = false;
					Dorvaria.Japan.RM.GetBattle( 0 ).RequestSuccess(delegate(Dorvaria.Japan.RM_Base rm)
					{
						ReqBatttle = true;
					}, true, 0);
					// The callback sets the flag, and this loop polls once per frame until the
					// response arrives.
					while( ReqBatttle == false )
					{
						yield return new WaitForEndOfFrame();
					}

					// チュートリアル用のボスダンジョン表示へ.
					sslProcess.I.Layer.Change( SSL.eLayOutInst.BattleEncounter, true );
				}
				yield break;
			}
	
			// チュートリアル中でクリアした時の処理
			// ↑のチュートリアルのコルーチンが死んだタイミングで並行でDungeonActionを走らせる
			sslProcess.I.Tutorial.TutorialPause = true;
			while( sslProcess.I.Tutorial.TutorialPause )
			{
				yield return new WaitForSeconds(0.1f);
			}
	
			// ダンジョンボスで起こるチュートリアルここから
			if( Dorvaria.Japan.DB_Character.O.Tutorial.Value == 8 && _dungeonData.State != Table.Enumerations.DungeonState.REWARD )
			{	
				// With tutorial value 8 and no pending reward, the tutorial step is saved on the
				// server and the saved tutorial is started; no exploration state is set.
				bool IsResponse = false;
				Dorvaria.Japan.RM.SetTutorial( (int)SSL.eTutorialProc.TalkKanbe, 1 ).RequestSuccess(delegate(Dorvaria.Japan.RM_Base rm)
				{
					IsResponse = true;
				}, true, 0);
				while( IsResponse == false )
				{
					yield return new WaitForEndOfFrame();		
				}
						
				var tutProc = sslProcess.I.Tutorial.GetTutorialOnServerSaved();
				if( tutProc != null )
				{
					sslProcess.I.StartCoroutine( sslProcess.I.Tutorial.TutorialStart( tutProc ) );
				}
				yield break;
			}
		}

		// ダンジョンクリア処理
		if( _dungeonData.State == Table.Enumerations.DungeonState.REWARD )
		{
			// In the reward state, the clear flag is set, the room info is updated, and two popups
			// are queued for ClearEnd's ExecuteDialog to run.
			sslProcess.I.dataLocal.IsClear = true;
			scriptInfo.SetUpdate( (int)dungeonInfo.RoomNo );

			SetExplorationState( ExplorationState.ClearStart );
			sslProcess.I.SuddenDialog.AddDialog( new SSL.SuddenPopupData( SSL.eSuddenPopup.DungeonReward, 0 ) );
			sslProcess.I.SuddenDialog.AddDialog( new SSL.SuddenPopupData( SSL.eSuddenPopup.ChangeLayoutInst,
				 0 ) );
		}
		else if( sslProcess.I.dataLocal.IsClear )
		{
			// IsClear stays set from a previous visit, so coming back to a cleared dungeon goes
			// straight to ClearStart without queuing the rewards again.
			SetExplorationState( ExplorationState.ClearStart );
		}
		else if(sslProcess.I.dataLocal.AdventureIntroSkip == true)
		{
			// Skipping the intro moves directly to IntroEnd, where the dice input is unlocked.
			SetExplorationState( ExplorationState.IntroEnd );
		}
		else
		{
			SetExplorationState( ExplorationState.IntroStart );
		}

		yield return null;
	}

	/// <summary>
	/// ダンジョン状態管理EPの切り替え.
	/// </summary>
	/// <param name="state">ダンジョン状態へ.</param>
	public void SetExplorationState( ExplorationState state )
	{
		// When the controllers are missing, the call returns without storing the state.
		if(isValid == false)
		{
			return;
		}

		// 状態の切り替え.
		EPState = state;

		// Some cases call this method again. For example, WalkEnd with end data of type Default
		// moves through DiceEndEvent to DiceEndEventEnd in one call, so the stored state ends as
		// DiceEndEventEnd.
		switch(EPState)
		{
		case ExplorationState.None:
			// モンスター遭遇を隠す.
			scriptEncounter.gameObject.SetActive(false);
			break;

		case ExplorationState.Idle:
			scriptDice.InputUnLock();
			break;

		case ExplorationState.IntroStart:
			scriptDice.InputLock();

			// ダンジョン進入開始
			if(scriptEnter != null)
			{
				// The entry banner shows the dungeon's name and English name; the three numbers
				// are passed to DungeonEnter as they are.
				scriptEnter.DungeonEnter(	       dungeonInfo.Name,
									               dungeonInfo.EngName,
									               0.2f,
									               0.3f,
									               1.3f );
			}
			break;

		case ExplorationState.IntroEnd:
			scriptDice.InputUnLock();

			// レベルアップダイアログ
			if( sslProcess.I.dataLocal.LvBeforeBattle < Dorvaria.Japan.DB_Character.O.Level.Value )
			{
				// Only one follow-up runs, in this order: level up, trophy level up, then the
				// normal path. For example, LvBeforeBattle 4 and Level 5 shows the level-up dialog
				// and skips AutoResume.
				StartCoroutine( ShowLevelupDialog() );
			}
			else if( SSLUtil.GetTrainingTropyID() != 0 &&
				     sslProcess.I.dataLocal.BeforeTrophyLv != int.MinValue &&
				     sslProcess.I.dataLocal.BeforeTrophyLv < Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[SSLUtil.GetTrainingTropyID()].Lv )
			{
				// トロフィーレベルアップダイアログ
				StartCoroutine( ShowTrophyLevelupDialog() );
			}
			else if( !sslProcess.I.Tutorial.IsPlaying )
			{
				// The normal path runs outside the tutorial; it resumes auto exploration only when
				// the auto mode is turned on.
				NetSend_GetOutpostState();
				if( AutoExplorationManager.I.TurnOnAuto ){
					AutoExplorationManager.I.AutoResume(true);
				}
			}
			else
			{
				// チュートリアル中だ
				StartCoroutine( sslProcess.I.SuddenDialog.ExecuteDialog() );
			}
			break;

		case ExplorationState.Walk:
			scriptDice.InputLock();

			// さいころを振る処理（寄り道）
			scriptWalk.StartWalk();
			break;

		case ExplorationState.WalkEnd:
			// Both panels are refreshed after the walk; when netDiceEndData is null, the state
			// stays at WalkEnd.
			scriptPSLevel.SetPlayerStatus();
			scriptPSKi.UpdateState();
			scriptExp.DestoryItem1();

			// netDiceEndDataが無い時は何も表示しない
			if( scriptDice.netDiceEndData != null )
			{
				SetExplorationState( ExplorationState.DiceEndEvent );
			}
			break;

		case ExplorationState.DiceEndEvent:
			// An end type not listed below leaves the state at DiceEndEvent.
			switch( scriptDice.netDiceEndData.DiceEndType )
			{
			case Table.Enumerations.DiceEndType.Default:	// 何も無いとき
				SetExplorationState( ExplorationState.DiceEndEventEnd );
				break;

			case Table.Enumerations.DiceEndType.ItemAdd:	// アイテム獲得
				// The friend event is turned off before the collection event starts, so only one
				// of the two is active.
				scriptDiceEndEvent.scriptFriendAddEvent.ControlDisable();
				scriptDiceEndEvent.scriptCollectionEvent.Enter();
				SetExplorationState( ExplorationState.DiceEndEventEnd );
				break;

			case Table.Enumerations.DiceEndType.CollectCoin:	// ラッキーゲットコイン回収(大抵はコイン用のイベント)
				scriptDiceEndEvent.scriptFriendAddEvent.ControlDisable();
				// The collection event starts only when the lucky reward type is None; otherwise
				// the collection controller is disabled.
				if(scriptDice.netDiceEndData.rewardType == Table.Enumerations.LuckyEventRewardType.None)
				{
					scriptDiceEndEvent.scriptCollectionEvent.Enter();
				}
				else
				{
					scriptDiceEndEvent.scriptCollectionEvent.ControlDisable();
				}
				SetExplorationState( ExplorationState.DiceEndEventEnd );
				break;

			case Table.Enumerations.DiceEndType.FriendList:	// 上の２項目のうち２つ目だから「アイテム獲得出来る友達が１人発見」
				scriptDiceEndEvent.scriptCollectionEvent.ControlDisable();
				scriptDiceEndEvent.scriptFriendAddEvent.Enter();
				SetExplorationState( ExplorationState.DiceEndEventEnd );
				break;

			case Table.Enumerations.DiceEndType.Encounter:	// 強盗情報取得共通処理
			case Table.Enumerations.DiceEndType.Trespass:
				// Encounter and Trespass record the level before battle, which IntroEnd compares
				// against later to decide on the level-up dialog.
				sslProcess.I.dataLocal.LvBeforeBattle = (int)Dorvaria.Japan.DB_Character.O.Level.Value;
				int Id = SSLUtil.GetTrainingTropyID();
				if( Id != 0 )
				{
					// The trophy level is only recorded when a training trophy ID exists; IntroEnd
					// also skips its trophy check while BeforeTrophyLv is int.MinValue.
					sslProcess.I.dataLocal.BeforeTrophyLv = Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[Id].Lv;
				}
				SetExplorationState( ExplorationState.Encounter );
				break;

			case Table.Enumerations.DiceEndType.Anotherhouse: // 別邸.
				sslProcess.I.dataLocal.LvBeforeBattle = (int)Dorvaria.Japan.DB_Character.O.Level.Value;
				int anotherId = SSLUtil.GetTrainingTropyID();
				if( anotherId != 0 )
				{
					sslProcess.I.dataLocal.BeforeTrophyLv = 
						Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[anotherId].Lv;
				}
				scriptPSLevel.SetPlayerStatus();
				scriptPSKi.UpdateState();
				// This branch leaves for another layout and sets no further state, so the stored
				// state stays DiceEndEvent.
				sslProcess.I.Layer.Change( SSL.eLayOutInst.DailyDungeonEncounter, true );
				break;
			}
			break;

		case ExplorationState.DiceEndEventEnd:

			// クリアしてないし、チュートリアル中でない == ダンジョン中
			if( !sslProcess.I.enableTutorial || !sslProcess.I.Tutorial.IsPlaying )
			{
				sslProcess.I.SuddenDialog.MsgCheckAndExecuteByStatus();
			}

			scriptDice.InputUnLock();

			// The auto manager is told how the dice turn ended.
			AutoExplorationManager.I.WalkEndEvent(scriptDice.netDiceEndData.DiceEndType);
			break;

		case ExplorationState.Encounter:
			scriptPSLevel.SetPlayerStatus();
			scriptPSKi.UpdateState();
			scriptDice.InputLock();
			// The encounter is handled by the walk controller's boss coroutine while dice input
			// stays locked.
			StartCoroutine( scriptWalk.bossCoroutine() );
			break;

		case ExplorationState.EncounterEnd:
			scriptDice.InputUnLock();
			break;

		case ExplorationState.ClearStart:
			scriptDice.InputLock();

			// ダンジョン進入開始
			if(scriptEnter != null)
			{
				// The enter object is reactivated and shows the dungeon name with a localized
				// second line.
				scriptEnter.gameObject.SetActive( true );

				string txt01 = dungeonInfo.Name;
			    string txt02 = Localization.Get("layoutDungeon0");

				scriptEnter.DungeonEnter( txt01, txt02,
				                          0.2f, 0.3f, 1.3f);
			}
			break;

		case ExplorationState.ClearEnd:
			// The dice are hidden, and the queued sudden popups, such as the reward ones from
			// StartDungeon, are then run.
			scriptDice.gameObject.SetActive( false );
			StartCoroutine( sslProcess.I.SuddenDialog.ExecuteDialog() );
			break;
		}
	}

	/// <summary>
	/// レベルアップダイアログを表示.
	/// </summary>
	private System.Collections.IEnumerator ShowLevelupDialog()
	{
		// The sound plays as the dialog starts showing; the dialog gets no setup callback.
		sslProcess.I.Sound.Play_Sound(SSL.eSE.LevelUp);

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.LevelUp, null, true) );

	}

	/// <summary>
	/// トロフィーレベルアップダイアログの表示.
	/// </summary>
	private System.Collections.IEnumerator ShowTrophyLevelupDialog()
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.TrophyLevelUp, null, true) );
		// The new dialog's ID is taken as the last ID created by the agent right after Show
		// completes.
		System.Guid TrophyLevelUpId = sslProcess.I.Layer.GetDialogAgent().GetLastID();

		var trophyLvUp = sslProcess.I.Layer.GetDialogAgent().Find( TrophyLevelUpId ) as unitDTrophyLevelUp;

		if( trophyLvUp != null )
		{
			sslProcess.I.Sound.Play_Sound(SSL.eSE.LevelUp);
			// This layout's object is passed as the caller, with an empty function name.
			trophyLvUp.SetTrophyLevelUp( gameObject, string.Empty );
		}
	}

	/// <summary>
	/// レベルアップのダイアログを表示.
	/// </summary>
	public System.Collections.IEnumerator ShowLevelUp(GameObject caller, string closeTimeFunc)
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.LevelUp, null, true) );
		// After a 0.25 second delay, the dialog is found by type rather than by GUID.
		yield return new WaitForSeconds(0.25f);

		unitDLevelUp levelUp = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.LevelUp ) as unitDLevelUp;
		if(null != levelUp)
		{
			levelUp.SetLevelUpPopup( caller, closeTimeFunc );
		}
	}

	/// <summary>
	/// クエストダイアログを作る.
	/// </summary>
	private System.Collections.IEnumerator CreateQuestDialog()
	{
		// The network lock is held while the quest dialog is created; the stored reference is
		// hidden in Shutdown.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true) );

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.QuestPopup, null, true) );
		dialogQuest = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.QuestPopup ) as unitDQuestPopup;

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Network );
	}

	/// <summary>
	/// ランダムアイテムのダイアログ表示.
	/// </summary>
	public System.Collections.IEnumerator ShowRandomReward(GameObject caller, string closeTimeFunc )
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.RandReward,
			delegate(System.Guid createGuid)
			{
				unitDRandReward randReward = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDRandReward;
				if(null != randReward)
				{
					randReward.SetCloseTimeEvent( caller, closeTimeFunc );
					// The reward is set for the current dungeon, with the dungeon clear log type
					// and the dungeon's ID.
					StartCoroutine( randReward.SetRandReward(dungeonInfo, SSL.LuckyBoxLogType.DungeonClear,
						(int)sslProcess.I.dataLocal.current_Dungeon.DungeonID ));
				}
			}, true) );
	}

	/// <summary>
	/// ソウルレイドイベントの状態確認.
	/// </summary>
	private bool CheckSoulRaidState()
	{
		// Returns true at most once for each notice condition of the outpost raid and records that
		// notice in local data.
		var outpostJiro = sslProcess.I.dataSingle.GetOutpostData( (int)SSL.eFixedOutpostID.JIRO );
		if(outpostJiro == null) return false;

		SSL.OutpostStatus status = sslProcess.I.dataSingle.GetOutpostStatus(outpostJiro);

		if(status == SSL.OutpostStatus.Ing)
		{
			// After the first hour (3600 seconds), this reports once for each different server
			// hour. For example, checks at 11:30, 11:45 and 12:05 return true, false and true.
			if((Dorvaria.Japan.DB_Result.I.ServerTime - outpostJiro.StartDate).TotalSeconds > (60 * 60))
			{
				if(sslProcess.I.dataLocal.lastNoticehourOfSoulRaidState != Dorvaria.Japan.DB_Result.I.ServerTime.Hour)
				{
					sslProcess.I.dataLocal.lastNoticehourOfSoulRaidState = Dorvaria.Japan.DB_Result.I.ServerTime.Hour;

					return true;
				}
			}
			else if(sslProcess.I.dataLocal.IsKnowSoulRaidStart == false)
			{
				sslProcess.I.dataLocal.IsKnowSoulRaidStart = true;

				return true;
			}
		}
		else if(status == SSL.OutpostStatus.Checking)
		{
			if(sslProcess.I.dataLocal.IsKnowSoulRaidEnd == false )
			{
				sslProcess.I.dataLocal.IsKnowSoulRaidEnd = true;

				return true;
			}
		}
		else
		{
			// Any other status clears the notice flags, so the next raid is reported again.
			sslProcess.I.dataLocal.IsKnowSoulRaidStart = false;
			sslProcess.I.dataLocal.IsKnowSoulRaidEnd = false;
			sslProcess.I.dataLocal.lastNoticehourOfSoulRaidState = int.MinValue;
		}

		return false;
	}

	/// <summary>
	/// ダンジョン開始のオートボタンを押したとき.
	/// </summary>
	public void Onclick_AutoExploration()
	{
		// Starts auto exploration with the dice click as the repeated action.
		AutoExplorationManager.I.AutoStart( scriptDice.ClickDice);
	}

	/// <summary>
	/// ボス締切表示のための務所問い合わせ.
	/// </summary>
	private void NetSend_GetOutpostState()
	{
	}
}
