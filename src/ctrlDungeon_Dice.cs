/*
 * Drives one dungeon dice roll. ClickDice checks the card slots and Ki, then either resumes a
 * pending battle or requests an exploration from the server. It stores the returned steps, dice
 * count and end event, and DiceDirection plays the dice animation. The animation's StartWalkFunc
 * callback switches the parent to walking. NetSend_DungeonMoveDiceEnd then runs DiceEndEvent,
 * which loads the image for the stored end event and hands it to the parent's sub-controls.
 * Setting must run first, because most steps go through parent.
 */
using UnityEngine;
using System.Collections;
using Table;
using static Table.Enumerations;
using Dorvaria;
using Dorvaria.Japan;
using Mosframe;
using System.Collections.Generic;
using Japan = Dorvaria.Japan;

public class ctrlDungeon_Dice : sslControlUnit
{
	/// <summary> 通信完了した時のデータハンドラ </summary>
	[HideInInspector]
	public DiceEndData netDiceEndData;

	/// <summary>
	/// Starts at Max and is set to OK only in DiceDirection, after a successful exploration
	/// response.
	/// </summary>
	[HideInInspector]
	public SSL.eErrorCodes netErrCode = SSL.eErrorCodes.Max;

	/// <summary> 通信完了した時の練気消費判断 </summary>
	[HideInInspector]
	public bool netIsSpendKi = true;

	[HideInInspector]
	public int netEventValue;	//イベント値

	/// <summary> 通信完了した時のダイスの目ハンドラ </summary>
	[HideInInspector]
	public int netDiceValue;

	/// <summary>
	/// Replaced wholesale by each successful exploration response.
	/// </summary>
	[HideInInspector]
	public List<DiceData> DiceStep = new List<DiceData>();

	/// <summary> 通信完了した時のBossイベント確認ハンドラ </summary>
	[HideInInspector]
	public bool netIsBoss;

	/// <summary>
	/// Copied from InDungeon.Step in DiceDirection.
	/// </summary>
	[HideInInspector]
	public int netRoomNo;

	/// <summary> layoutDungeonのリンクポインタ </summary>
	private layoutDungeon parent;

	/// <summary> ダンジョン探索ダイスのカメラ </summary>
	public Camera diceCam;

	/// <summary> ダンジョン探索ダイスのルート </summary>
	public GameObject diceRoot;

	/// <summary> ダンジョン探索ダイスのアニメーション </summary>
	public ctrlDungeon_AnimDice diceAnim;

	/// <summary> ダンジョン探索ダイスのライト </summary>
	public Light diceLight;

	public int RoomNumber;

	public GameObject layerAuto;

	/// <summary> 自動ボタンにアタッチしているスクリプトを使用するため変数にキャッシュ。 </summary>
	public TweenRotation autoButton;

	/// <summary> オートボタンのアルファ値を変更するための変数。 </summary>
	public UIPanel autoPanel;

	/// <summary> ユーザのクリック禁止 </summary>
	private bool isLock;

	/// <summary>
	/// Face the first animation phase starts from. After each roll it takes the final face, so the
	/// next roll begins where the last one stopped.
	/// </summary>
	private int startDiceNum = 1;

	private int DiceNumber = 1;

	/// <summary>
	/// Dice count from the server, clamped to 6 before it is animated.
	/// </summary>
	private int endDiceNum;

	// モンスターのカード情報
	private Dorvaria.Japan.CT_CardInfos.Row monsterCardR = null;

	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return StartCoroutine(base.Restore(SetFunction));
	}

	public override IEnumerator Release()
	{
		yield return StartCoroutine(base.Release());
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Input starts locked and the light dimmed only when all three dice references are
		// assigned.
		if (diceRoot != null && diceAnim != null && diceLight != null)
		{
			isLock = true;
			monsterCardR = null;
			diceLight.intensity = 0.5f;
		}
		else
		{
			Debug.LogError("ctrlDungeon_Dice in not Valid");
		}
	}

	private void Update()
	{
		// Runs every frame. The auto button's rotation tween follows the auto-exploration toggle,
		// and its panel shows at full opacity when the toggle is on and at half opacity when it is
		// off.
		autoButton.enabled = AutoExplorationManager.I.TurnOnAuto;

		if (autoButton.enabled)
		{
			autoPanel.alpha = 1.0f;
		}
		else
		{
			autoPanel.alpha = 0.5f;
		}
	}

	/// <summary>
	/// セッティング
	/// </summary>
	public void Setting(layoutDungeon _parent)
	{
		parent = _parent;
		if (parent != null)
		{
			// Fits the dice camera to the working resolution. For example, with a working height
			// of 960 and a result height of 1280, scale is 0.75 and offset is 0.125, so the
			// viewport is raised by 0.125 and shrunk to 75% height.
			float scale = (float)sslProcess.I.ResWork.height / (float)sslProcess.I.ResResult.height;
			float offset = (1 - scale) * 0.5f;
			diceCam.rect = new Rect(diceCam.rect.x, diceCam.rect.y + offset, diceCam.rect.width, diceCam.rect.height * scale);
		}
	}

	/// <summary>
	/// Blacks out the dice light and blocks key-event clicks. InputUnLock reverses both with a
	/// white light.
	/// </summary>
	public void InputLock()
	{
		isLock = true;
		diceLight.color = new Color(0.0f, 0.0f, 0.0f);
		sslProcess.I.GetInput.SetClickAllow(false, sslInputManager.KEY_EVENT);
	}

	public void InputUnLock()
	{
		isLock = false;
		diceLight.color = new Color(1.0f, 1.0f, 1.0f);
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

	public void ClickDice()
	{
		// Taps made while locked are ignored.
		if (isLock)
		{
			xDebug.Log("isLock=true".FontColor("#ffffffff"));
			return;
		}

		sslProcess.I.GetInput.SetClickAllow(false, sslInputManager.KEY_EVENT);

		var dungeon = Japan.CT_DungeonInfos.I[DB_Dungeon.I.InDungeon.DungeonID];
		var landmark = Japan.CT_LandmarkInfos.I[dungeon.LandMarkID];
		// A full card inventory is checked before Ki. Either popup branch leaves isLock unchanged.
		if (DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value)
		{
			// カードスロット使用アイテムがあればカードスロット追加ポップアップ
			if(SSLUtil.GetRestSlotExtendItemCount() > 0)
			{
				sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
			}
			else
			{
				sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
			}
		}
		else if (DB_Character.O.Ki.Value < dungeon.SpendKi)
		{
			sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
		}
		else
		{
			// Locks before any request is sent, so a second tap cannot start another roll.
			isLock = true;

			if (sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying && sslProcess.I.Tutorial.IsWaiting())
			{
				StartCoroutine(sslProcess.I.Tutorial.WaitSend(Table.Enumerations.eTutWait.WaitOK));
			}

			parent.scriptDiceEndEvent.scriptCollectionEvent.ControlDisable();
			parent.scriptDiceEndEvent.scriptCollectionEvent.CollectEffDestroy();
			parent.scriptDiceEndEvent.scriptFriendAddEvent.ControlDisable();

			// ラッキーを閉じる
			unitDLucky unit = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Lucky) as unitDLucky;
			if (unit != null)
				unit.CloseLuckyPopup();

			// When the dungeon is already in BATTLE state, no exploration is requested. The die
			// goes idle, the lock is released, and EncounterEvent(true) fetches the battle and
			// switches the layout.
			if (DB_Dungeon.I.InDungeon.GetDungeonState() == DungeonState.BATTLE)
			{
				// 連戦
				isLock = false;
				diceAnim.AnimChangeIdle();
				StartCoroutine(EncounterEvent(true));	// バトル用に内部でレイアウトチェンジ
			}
			else
			{
				// 通常
				Japan.RM.ExploreDungeon().Request((rm1) =>
				{
					var rm = (Japan.RM_ExploreDungeon)rm1;
					// On any non-OK result the roll is abandoned: the parent jumps to
					// DiceEndEventEnd and all clicks are re-enabled.
					if (rm.Method.ResultCode != (int)SSL.eErrorCodes.OK)
					{
						diceAnim.AnimChangeIdle();
						
						// ダンジョンイベント最後を通る
						parent.SetExplorationState(layoutDungeon.ExplorationState.DiceEndEventEnd);

						// クリック禁止解除
						isLock = false;
						sslProcess.I.GetInput.SetClickAllowAll();
						return;

					}
					DiceStep = rm.DiceStep;
					
					netDiceEndData = rm.DiceEnd;

					// チュートリアル中はここでハネない
					if (netDiceEndData.DiceEndType == DiceEndType.FriendList && sslProcess.I.Tutorial.IsPlaying)
					{
						netDiceEndData.DiceEndType = DiceEndType.Default;
					}

					endDiceNum = rm.DiceCount;
					StartCoroutine(DiceDirection());
				});
			}
		}
	}

	/// <summary>
	/// ＤＢより、通信完了した時の処理をする。
	/// </summary>
	private IEnumerator DiceDirection()
	{
		// ＳＥ
		sslProcess.I.Sound.Play_Sound(305);

		netErrCode	= SSL.eErrorCodes.OK;
		// Ki spending is detected by comparing the current Ki value with its previous value.
		netIsSpendKi = DB_Character.O.Ki.Value < DB_Character.O.Ki.OldValue;
		netRoomNo	= (int)DB_Dungeon.I.InDungeon.Step;

		if (netIsSpendKi)
		{
			//プレイヤーのレベルと探索中の位置を更新
			parent.scriptPSLevel.SetPlayerStatus();

			//練気の消費を表示
			parent.scriptPSKi.UpdateState();
		}

		//ダイス演出
		diceAnim.AnimationStart(startDiceNum, true, null);
		yield return new WaitForSeconds(0.5f);
		// For example, a count of 8 is animated as 6.
		if (endDiceNum > 6)
		{
			endDiceNum = 6;
		}
		diceAnim.AnimationStart(endDiceNum, false, gameObject, "StartWalkFunc");
		yield return new WaitForSeconds(0.5f);
		
		startDiceNum = endDiceNum;
	}

	/// <summary>
	/// ポップアップを開く処理が非同期だったので、一時対応として、コールバック生成
	/// </summary>
	public void KiFlowPopupOpen()
	{
		sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
	}

	/// <summary>
	/// ダイス演出完了
	/// ダンジョン探索
	/// </summary>
	public void StartWalkFunc()
	{
		// Named as the animation callback in DiceDirection.
		parent.SetExplorationState(layoutDungeon.ExplorationState.Walk);
	}

	/// <summary>
	/// ダイス終了イベント開始
	/// </summary>
	public void NetSend_DungeonMoveDiceEnd(int dungeonRoomNo)
	{
		// Plays the end event stored in netDiceEndData by the last exploration response.
		StartCoroutine(DiceEndEvent());
	}

	/// <summary>
	/// Requests the battle and polls each frame until the success callback sets the flag. The
	/// leader's card row is cached for PVE and PVEBOSS only, and is null for other types. With
	/// IsChangeLayout set, PVP opens DailyDungeonEncounter and other types open BattleEncounter.
	/// </summary>
	public IEnumerator EncounterEvent(bool IsChangeLayout)
	{
		bool ReqBatttle = false;
		Japan.RM.GetBattle().RequestSuccess((rm) =>
		{
			ReqBatttle = true;			
		});
		while (ReqBatttle == false)
		{
			yield return new WaitForEndOfFrame();
		}

		// オブジェ保持
		var Battle = Japan.DB_Battle.GetBattle();

		//Enemyデータを取得
		monsterCardR = null;
		if (Battle.Type == "PVE" || Battle.Type == "PVEBOSS")
		{
			var Enemy = Japan.DB_Battle.GetLeader();
			var monsterInfo = Japan.CT_EnemyInfos.I[Enemy.ID];
			monsterCardR = Japan.CT_CardInfos.I[monsterInfo.CardID];
		}
		if (IsChangeLayout)
		{
			if (Battle.Type == "PVP")
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.DailyDungeonEncounter, true);
			}
			else
			{
				sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleEncounter, true);
			}
		}
	}

	private IEnumerator DiceEndEvent()
	{
		// The flag is cleared before the achievement notice check, so the check runs once per
		// level-up.
		if (parent.flagLevelUp == true)
		{
			parent.flagLevelUp = false;
			Dorvaria.Japan.AchievementManager.I.CheckNotice();
		}

		if (netDiceEndData != null)
		{
			// These three types share the battle path without a layout change.
			if ((netDiceEndData.DiceEndType == DiceEndType.Encounter) ||
				(netDiceEndData.DiceEndType == DiceEndType.Anotherhouse) ||
				(netDiceEndData.DiceEndType == DiceEndType.Trespass))
			{	//通常戦闘
				yield return StartCoroutine(EncounterEvent(false));

				// For PVP, monsterCardR is null, so no monster image is set.
				if (monsterCardR != null)
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, monsterCardR.EncounterImage));

					Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, monsterCardR.EncounterImage);
					if (mat != null)
					{
						parent.scriptEncounter.SetMonster(mat);
					}
				}
			}
			else if (netDiceEndData.DiceEndType == DiceEndType.FriendList)
			{	//フレンド追加
				// monsterCardR is reused here to hold the searched card.
				monsterCardR = Japan.CT_CardInfos.I[netDiceEndData.SearchCardID];
				if (monsterCardR != null)
				{
					parent.scriptDiceEndEvent.scriptFriendAddEvent.SetFriendAddEvent(netDiceEndData);

					yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, monsterCardR.EncounterImage));

					Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, monsterCardR.EncounterImage);
					if (mat != null)
					{
						parent.scriptDiceEndEvent.scriptFriendAddEvent.SetFriendCard(mat);
					}
				}
			}
			else if (netDiceEndData.DiceEndType == DiceEndType.CollectCoin)
			{
				// Needs an active season event, whose CoinID selects the coin info. A None reward
				// waits for the collection event, and any other reward opens the Lucky dialog.
				var collectCoinSeason = Japan.DB_Season.I.GetActiveEvent<Japan.DB_Season.Row>();
				if (collectCoinSeason != null)
				{
					var collectCoinInfo = Japan.CT_CollectCoinInfos.I[collectCoinSeason.Attribute.CoinID];
					if (collectCoinInfo != null)
					{
						yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, collectCoinInfo.CollectionItem));
						Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, collectCoinInfo.CollectionItem);
						if (mat != null)
						{
							if (netDiceEndData.rewardType == LuckyEventRewardType.None)
							{
								yield return StartCoroutine(parent.scriptDiceEndEvent.scriptCollectionEvent.SetCollectionEvent(netDiceEndData, mat, collectCoinInfo));
							}
							else // ラッキーあり
							{
								yield return StartCoroutine(luckyCoroutine(netDiceEndData));
							}
						}
					}
				}
			}
			else if (netDiceEndData.DiceEndType == DiceEndType.ItemAdd)
			{
				var itemInfo = Japan.CT_ItemInfos.I[netDiceEndData.ItemID];
				if (itemInfo != null)
				{
					yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemInfo.Normal));
					Material mat = GetBundleAsset<Material>(SSL.ePathT.Item, itemInfo.Normal);
					if (mat != null)
					{
						parent.scriptDiceEndEvent.scriptCollectionEvent.SetAddItemEvent(netDiceEndData, mat, itemInfo);
					}
				}
			}
		}

		// Reached for every end type, including null data or missing assets, so the walk always
		// ends and clicks return.
		parent.SetExplorationState(layoutDungeon.ExplorationState.WalkEnd);

		ClickAllow();

		yield return null;
	}

	private IEnumerator luckyCoroutine(DiceEndData curStep)
	{
		// ラッキーダイアログがなければ作る
		unitDLucky levelupDialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.Lucky) as unitDLucky;
		if (levelupDialog == null)
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.Lucky));
			System.Guid levelupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
			levelupDialog = sslProcess.I.Layer.GetDialogAgent().Find(levelupID) as unitDLucky;
		}

		// ラッキーダイアログを取得できていたら初期化
		if (levelupDialog != null)
		{
			// ラッキー音
			sslProcess.I.Sound.Play_Sound(301);

			levelupDialog.SetLuckyPopup(curStep, base.gameObject, "MsgWaitEvent");
		}

		yield return null;
	}

	/// <summary>
	/// Target of the MsgWaitEvent callback name given to the Lucky popup.
	/// </summary>
	private void MsgWaitEvent(GameObject sender)
	{
	}

	public void DayDungeonEnd()
	{
		sslProcess.I.Layer.Change(SSL.eLayOutInst.Adventure, false);
	}

	public void OutpostEnd()
	{
		sslProcess.I.Layer.Change(SSL.eLayOutInst.Main, false);
	}

	/// <summary>
	/// Re-enables key-event clicks only and leaves isLock as it is.
	/// </summary>
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
	}

}
