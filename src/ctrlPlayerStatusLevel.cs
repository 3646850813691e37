/*
 * Drives the player status HUD: the level number, the EXP bead, the unread-message and quest
 * badges, the friend request indicator, the helper thumbnail and the buff icon. Restore prepares
 * the number atlas and the messenger layer. It then starts loading the effect bundles in the
 * background and waits for three chained unread-count requests. Awake sets isValid only when the
 * required inspector references exist, and that flag gates LateUpdate and SetPlayerStatus.
 * SetPlayerStatus, reached through Make, computes checkPlayerExpPercent. LateUpdate pushes that
 * value into the bead each frame and refreshes the badges and helper about once per second. A rise
 * in the value plays the EXP-add particles.
 */
using UnityEngine;
using DB = Dorvaria.Japan;
using System;
using System.Collections;
using System.Collections.Generic;
using RM = Dorvaria.Japan.RM;
using Mosframe;
using Dorvaria.Japan;

public class ctrlPlayerStatusLevel : sslControlUnit
{

	// ------【 Inspector変数 】------
	public ctrlNumber numberLevel;
	public UILabel QuestCount;
	public UILabel MessengerCount;
	public string prefMatineeName;

	public GameObject rootMatineeEffect;

	public GameObject rootAddEfect;

	public UIWidget matineeWidget;

	public GameObject layerMessenger;

	public UIButtonManaged btn_Friend;

	public GameObject friendStatus;

	public UISprite icon_Time;

	public GameObject prefBuffIcon;

	public GameObject posBuff;

	public UITexture thumbHelper;

	public GameObject _goIntegratedBuff;

	// デバッグ用ラベル
	[HideInInspector]
	public UILabel labelNotice;

	[HideInInspector]
	public UILabel labelFriends;

	[HideInInspector]
	public ctrlBuffOccupation buff;

	// ------【 privateメンバ変数 】------
	private float checkPlayerExpPercent;

	/// <summary>
	/// Set once in Awake; when false, LateUpdate and SetPlayerStatus do nothing.
	/// </summary>
	private bool isValid = false;

	/// <summary>
	/// Starts at zero, so the first LateUpdate runs the periodic refresh at once.
	/// </summary>
	private float nextUpdateTime = 0f;

	/// <summary>
	/// Holds the helper ID whose texture is loaded, so UpdateHelper does not reload the bundle
	/// every second.
	/// </summary>
	private long setHelperMID;

	private matineePlayerStatus _matineeExp;

    public string prefEffExpAddName = string.Empty;

    /// <summary>
    /// Filled from the EXP-add effect's render queue; slots left null are skipped by
    /// ExpAddEffectPlay.
    /// </summary>
    private ParticleSystem[] particleArry = new ParticleSystem[5];

	// ===========================================================
	// 継承メソッド
	// ===========================================================

	/// <summary>
	/// Restore
	/// </summary>
	public override IEnumerator Restore ( Action SetFunction = null )
	{
		numberLevel.Init(
			sslProcess.I.Layer.GetBundleAsset<UIAtlas>(SSL.ePathT.Atlas, sslResourceManager.ATLAS_NUMBER),
			null
		);

		// Layout types other than Main and Dungeon leave the messenger layer as it is.
		if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Main)
		{
			layerMessenger.SetActive(true);
		}
		else if (sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Dungeon)
		{
			layerMessenger.SetActive(false);
		}

		// InitializeAsync is not awaited, so base.Restore can run before _matineeExp exists.
		// UpdateExpBead returns early while it is still null. Only the unread counts are awaited.
		StartCoroutine(InitializeAsync());
		yield return StartCoroutine(InitializeSync());

		// 親クラスを呼ぶ
		yield return StartCoroutine ( base.Restore ( SetFunction ) );
	}

	/// <summary>
	/// Release
	/// </summary>
	public override IEnumerator Release ()
	{
		// Destroys the instantiated bead object and clears the reference, so UpdateExpBead stops
		// touching it.
		if(null != _matineeExp)
		{
			UnityEngine.Object.Destroy(_matineeExp.gameObject);
			_matineeExp = null;
		}

		// 親クラスを呼ぶ
		yield return StartCoroutine ( base.Release () );
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake ()
	{
		// 親クラスを呼ぶ
		base.Awake ();

		// Only these references decide validity. An empty prefMatineeName passes this check, and
		// fields such as friendStatus or thumbHelper are not checked.
		if (null != numberLevel
		&& null != QuestCount
		&& null != MessengerCount
		&& null != prefMatineeName
		&& null != rootMatineeEffect
		&& null != matineeWidget
		&& null != layerMessenger
		&& btn_Friend != null
		&& icon_Time != null
		)
		{
			isValid = true;
		}

		// The label is cleared even when isValid ends up false.
		if (QuestCount != null)
		{
			QuestCount.text = string.Empty;
		}
	}

	/// <summary>
	/// Start
	/// </summary>
	protected override IEnumerator Start ()
	{
		// 親クラスを呼ぶ
		yield return StartCoroutine ( base.Start () );

		// 各種ステータスの取得
		UpdateQuestStatus ();
		SetFrinedRequestStatus();
		_goIntegratedBuff.SetActive (false);
	}

	private IEnumerator InitializeSync()
	{
		// Only the innermost callback clears this flag, after the reward, user and friend counts
		// have been stored in that order.
		bool wait = true;

		// 各種未読数取得
		RM.GetMessageCount("reward", 1).RequestSuccess((RM_Base rm) =>
		{
			DB_RewardMail.I.UnReadCnt = (int)((RM_GetMessage)rm).MsgCount;
			RM.GetMessageCount("user", 1).RequestSuccess((RM_Base rm2) =>
			{
				DB_UserMail.I.UnReadCnt = (int)((RM_GetMessage)rm2).MsgCount;
				RM.GetMessageCount("friend", 0).RequestSuccess((RM_Base rm3) =>
				{
					DB_FriendMessage.I.MsgCount = (int)((RM_GetMessage)rm3).MsgCount;

					wait = false;
				});
			});
		});

		// Polls once per fixed update until the third callback has run.
		while(wait)
		{
			yield return new WaitForFixedUpdate();
		}
	}
	

	private IEnumerator InitializeAsync() 
	{
		// matineeリソースの読み込み
		yield return StartCoroutine(
			LoadBundle(
				SSL.ePathT.Matinee,
				prefMatineeName,
				true
			)
		);

		// Read only after LoadBundle has finished, so the asset is available from the loaded
		// bundle.
		GameObject refMatinee = GetBundleAsset<GameObject>(
			SSL.ePathT.Matinee,
			prefMatineeName,
			true
		);

		if( null != refMatinee)
		{
			GameObject InstMatinee = NGUITools.AddChild (rootMatineeEffect, refMatinee);
			if(null != InstMatinee)
			{
				ctrlRenderQueuePack packRQ = InstMatinee.GetComponent<ctrlRenderQueuePack> ();
				packRQ.SetWidget( matineeWidget );

				//matinee取得
				_matineeExp = InstMatinee.GetComponent<matineePlayerStatus>();

				//初期設定
				Table.PlayerInfos.Record playerInfo = DB_Balance.GetPlayerInfo();
				CT_CharExpInfos.Row ExpInfo = DB_Character.GetCurrExpInfo();

				// For Exp 1500, TotalExp 1000 and NextExp 2000, the ratio is 500 / 2000 = 0.25. At
				// the level cap (MLL equal to Level) or with NextExp zero, the bar is set full at
				// 1, which also avoids dividing by zero.
				if(playerInfo.MLL != DB_Character.O.Level.Value && ExpInfo.NextExp != 0)
				{
					checkPlayerExpPercent = (float)(DB_Character.O.Exp.Value - ExpInfo.TotalExp.Value) / (float)ExpInfo.NextExp.Value;
				}
				else
				{
					checkPlayerExpPercent = 1f;
				}

				//スタート　
				_matineeExp.SetStart(checkPlayerExpPercent);
			}
		}
        // matineeリソースの読み込み
        yield return StartCoroutine(
            LoadBundle(
                SSL.ePathT.Effect,
                prefEffExpAddName,
                true
            )
        );

        GameObject refMatineeExpAdd = GetBundleAsset<GameObject>(
            SSL.ePathT.Effect,
            prefEffExpAddName,
            true
        );

        if (null != refMatineeExpAdd)
        {
            GameObject matineeEffectExpAdd = NGUITools.AddChild(rootAddEfect, refMatineeExpAdd);
            if (null != matineeEffectExpAdd)
            {
                ctrlRenderQueuePack packRQ = matineeEffectExpAdd.GetComponent<ctrlRenderQueuePack>();
                if (null != packRQ)
                {
                    packRQ.SetWidget(matineeWidget);

                    // Each particle system is paused right after creation, so it stays idle until
                    // ExpAddEffectPlay plays it.
                    for (int i = 0; i < packRQ.RenderQueue.Length; i++)
                    {
                        particleArry[i] = packRQ.RenderQueue[i].GetComponent<ParticleSystem>();
                        particleArry[i].Pause();
                    }
                }
            }
        }

		/*-- Helper --*/
		thumbHelper.gameObject.SetActive (false);

		/*-- Buff --*/
		GameObject buffObj = NGUITools.AddChild(posBuff,prefBuffIcon);
		// The buff icon is created under posBuff, and SetBuffOccupation runs only when the
		// component is found.
		if (buffObj != null)
		{
			buff = buffObj.GetComponent<ctrlBuffOccupation>();
			if (buff != null)
			{
				buff.SetBuffOccupation ();
			}
		}

		yield return null;
	}
	

	// ===========================================================
	// 標準メソッド
	// ===========================================================

	/// <summary>
	/// Make
	/// </summary>
	public void Make ()
	{
		SetPlayerStatus();
	}

	public void LateUpdate()
	{
		if(!isValid)
		{
			return;
		}

		// Runs every frame; the bead only changes when checkPlayerExpPercent differs from its
		// input value.
		UpdateExpBead();

		//定期更新
        if (Time.time >= nextUpdateTime)
		{
			UpdateQuestStatus();
			SetMessengerStatus();
			SetFrinedRequestStatus();
			nextUpdateTime = Time.time + 1f;

			// A fresh UpdateHelper coroutine starts on each tick.
			StartCoroutine (UpdateHelper ());
		}
	}

	// ===========================================================
	// パブリック関数
	// ===========================================================
	public void SetTimeIcon(layoutMain.eDayNightType type)
	{
		// None and any value other than Day or Night leave the sprite unchanged.
		if (type == layoutMain.eDayNightType.None)
		{
			return;
		}
		
		switch(type)
		{
		case layoutMain.eDayNightType.Day:
			icon_Time.spriteName = "Icon_Sun";
			break;
		case layoutMain.eDayNightType.Night:
			icon_Time.spriteName = "Icon_Moon";
			break;
		}
	}

	public void SetPlayerStatus()
	{
		if(!isValid)
		{
			return;
		}

		numberLevel.InputNumber = (int)DB.DB_Character.O.Level.Value;

		Table.PlayerInfos.Record playerInfo = DB_Balance.GetPlayerInfo();
		CT_CharExpInfos.Row ExpInfo = DB_Character.GetCurrExpInfo();

		// Same formula as in InitializeAsync; the two must stay in step or the bead will jump
		// between values.
		if(playerInfo.MLL != DB_Character.O.Level.Value && ExpInfo.NextExp != 0)
		{
			checkPlayerExpPercent = (float)(DB_Character.O.Exp.Value - ExpInfo.TotalExp.Value) / (float)ExpInfo.NextExp;
		}
		else
		{
			checkPlayerExpPercent = 1f;
		}
	}

	private void UpdateExpBead()
	{
		if(null == _matineeExp)
		{
			return;
		}

		// Only an increase plays the particles. A drop, such as 0.9 to 0.1 after a level-up, is
		// applied silently.
		if(_matineeExp.inputValue != checkPlayerExpPercent)
		{
			if(_matineeExp.inputValue < checkPlayerExpPercent)
			{
				ExpAddEffectPlay();
			}
			
			_matineeExp.inputValue = checkPlayerExpPercent;
		}
	}

	public void SetFrinedRequestStatus()
	{
		if(DB_FriendMessage.I.MsgCount > 0)
		{
			friendStatus.SetActive(true);
		}
		else
		{
			friendStatus.SetActive(false);
		}
	}
	
	public void SetMessengerStatus ()
	{
		// メッセージの未読確認
		if(DB_UserMail.I.UnReadCnt + DB_RewardMail.I.UnReadCnt > 0)
		{
			// The badge's parent object is toggled, not just the label.
			MessengerCount.gameObject.transform.parent.gameObject.SetActive(true);
			// The count is capped for display: 70 user plus 40 reward unread shows as 99.
			MessengerCount.text = Mathf.Min( DB_UserMail.I.UnReadCnt + DB_RewardMail.I.UnReadCnt, 99).ToString();
		}
		else
		{
			MessengerCount.gameObject.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// クエスト状況
	/// </summary>
	public void UpdateQuestStatus()
	{
		if(QuestCount != null)
		{
			// The parent badge is shown while at least one in-progress quest exists.
			if (Dorvaria.Japan.QuestManager.I.GetIngQuests().Count > 0)
			{
				QuestCount.gameObject.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				QuestCount.gameObject.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	public void OnSlide_In( float duration )
	{
		// layerRoot comes from the base class. A TweenPosition is added when one is missing, and
		// ResetToBeginning restarts the slide from x -260 to 0.
		foreach( GameObject layerTarget in layerRoot)
		{
			TweenPosition tweenTarget = layerTarget.GetComponent<TweenPosition>();

			if( null == tweenTarget )
			{
				tweenTarget = layerTarget.AddComponent< TweenPosition >();
			}

			tweenTarget.enabled	= true;
			tweenTarget.from	= new Vector3( -260, 0, 0 );
			tweenTarget.to		= new Vector3( 0, 0, 0 );
			tweenTarget.style	= UITweener.Style.Once;
			tweenTarget.duration= duration;
			tweenTarget.ResetToBeginning();
		}
	}

	public void OnSlide_Out( float duration )
	{
		foreach( GameObject layerTarget in layerRoot)
		{
			TweenPosition tweenTarget = layerTarget.GetComponent<TweenPosition>();

			if( null == tweenTarget )
			{
				tweenTarget = layerTarget.AddComponent< TweenPosition >();
			}

			tweenTarget.enabled	= true;
			tweenTarget.from	= new Vector3( 0, 0, 0 );
			// The reverse slide goes from 0 to x -260 over the given duration.
			tweenTarget.to		= new Vector3( -260, 0, 0 );
			tweenTarget.duration= duration;
			tweenTarget.style	= UITweener.Style.Once;
			tweenTarget.ResetToBeginning();
		}
	}

    public void ExpAddEffectPlay()
    {
        for (int i = 0; i < particleArry.Length; i++)
        {
            if (particleArry[i] != null)
            {
                particleArry[i].Play();
            }
        }
    }

	#region ヘルパー表示用
	private IEnumerator UpdateHelper()
	{
		if (DB.DB_Character.O.Helper.HelperMID != 0)
		{
			// The helper stays visible until 30 minutes after its Modified time, measured against
			// the server time in DB_Result.
			DateTime helperTime = DB.DB_Character.O.Helper.Modified.AddMinutes (30);
			if ((helperTime - DB.DB_Result.I.ServerTime).TotalSeconds > 0)
			{
				thumbHelper.gameObject.SetActive(true);

				// The texture for this helper is already applied, so the coroutine stops here.
				if (this.setHelperMID == DB.DB_Character.O.Helper.HelperMID)
				{
					yield break;
				}

				CT_CardInfos.Row cardInfoR = Dorvaria.Japan.CT_CardInfos.I[(long)DB.DB_Character.O.Helper.Attribute.ElementalID];
				yield return StartCoroutine(LoadBundle(SSL.ePathT.CardPng, cardInfoR.BattleCircle, true));
				Material mat = GetBundleAsset<Material>(SSL.ePathT.CardPng, cardInfoR.BattleCircle, true);
				if(mat != null) 
				{
					thumbHelper.material = mat;
					thumbHelper.mainTexture = mat.mainTexture;

					// Recorded only when the material loads, so a failed load is retried on the
					// next tick.
					this.setHelperMID = DB.DB_Character.O.Helper.HelperMID;
				}
			}
			else
			{
				// Hiding does not reset setHelperMID, so the same helper returning does not reload
				// its texture.
				thumbHelper.gameObject.SetActive(false);
			}
		}
		else
		{
			yield break;
		}

		yield return null;
	}
	#endregion

	/// <summary>
	/// QuickQuest
	/// </summary>
	public void MsgClickQuickQuest()
	{
		// With no in-progress quests, input is re-allowed through SetClickAllowAll and no dialog
		// opens.
		if (QuestManager.I.GetIngQuests().Count == 0)
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			return;
		}
		else
		{
			// Auto exploration is stopped before the quest dialog opens.
			if (AutoExplorationManager.I.TurnOnAuto == true)
			{
				AutoExplorationManager.I.AutoStop();
			}

			QuestManager.I.OpenQuestIngDialog ();
		}

	}

	public void MsgClicQuickMessenger ()
	{
		sslProcess.I.Sound.Play_Sound( 100);
		sslProcess.I.Layer.Change(
			SSL.eLayOutInst.Messenger,
			false
		);
	}

	/// <summary>
	/// ロビーに戻ったときに用いる
	/// </summary>
	public void NetSend_RefreshMessage ()
	{
	}

	/// <summary>
	/// ロビーに戻ったときに用いる
	/// </summary>
	public void NetSend_RefreshMessageFriend()
	{
	}

	/// <summary>
	/// MyInformationに移動
	/// </summary>
	public void MsgClickMyInformation ()
	{
		if(sslProcess.I.Layer.GetLayoutType() == SSL.eLayOutInst.Main)
		{
			sslProcess.I.Sound.Play_Sound( 100);
			sslProcess.I.Layer.Change(
				SSL.eLayOutInst.Information,
				false
			);
		}
		else
		{
			// Outside the Main layout, only the click allowance is restored.
			sslProcess.I.GetInput.SetClickAllowAll();
		}
	}

	/// <summary>
	///　Friendに移動
	/// </summary>
	public void MsgClickFriend ()
	{
		sslProcess.I.Sound.Play_Sound( 100);
		sslProcess.I.Layer.Change(
			SSL.eLayOutInst.Friends,
			true
		);
	}

	public void MsgClickIntegratedBuff()
	{
		var dialogAgent = sslProcess.I.Layer.GetDialogAgent();
		// The coroutine runs on the dialog agent. The callback finds the shown unit by guid and
		// calls Init only when it is a unitDIntegratedBuff.
		dialogAgent.StartCoroutine(dialogAgent.Show(
			SSL.eDialogInst.IntegratedBuff,
			(Guid guid) =>
			{
				unitDIntegratedBuff ib = dialogAgent.Find(guid) as unitDIntegratedBuff;
				if(ib != null) 
				{
					ib.StartCoroutine(ib.Init());
				}
			},
			false /* back */
		));
	}
}
