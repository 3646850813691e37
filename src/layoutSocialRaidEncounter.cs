/*
 * Intro screen for a raid encounter. Initialize loads the dungeon background and the encounter
 * matinee and waits for them, then starts a coroutine that one frame later plays two sounds and
 * arms a timer. Three seconds after arming, Update moves to the NewSocialRaid layout, or, if the
 * raid data is missing, shows a notice whose OK moves to the battle list. LayoutEnable picks the
 * music by raid type, hides two other dialogs, lifts the battle loading lock and starts the
 * matinee's active state; Shutdown starts its passive state and releases the rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class layoutSocialRaidEncounter : sslLayoutUnit
{
	public UITexture			sprDungeonBG		= null;
	public 					  string 			MatineeEncounterName;
	public			   		  GameObject	 	MatineePos;

	protected ctrlPlayerStatusKi scriptPSKi		= null;

	/// <summary>
	/// Timer state: Update acts once isActivated is set and more than lastDelay seconds have passed
	/// since startTime.
	/// </summary>
	private bool isActivated;
	private float startTime;
	private float lastDelay = 3f;

	/// <summary>
	/// Stays null if the prefab or its component is missing; every use checks for null.
	/// </summary>
	private matineeRaidEncounter_garage matineeEncounter	= null;
	/// <summary>
	/// Each entry is released through its ctrlBattleEncounter_SkillItem and destroyed in Shutdown.
	/// </summary>
	private List<GameObject>	InstList		= new List<GameObject>();

	public override IEnumerator Initialize ()
	{
		yield return StartCoroutine( base.Initialize() );
		yield return StartCoroutine( InitializeSync() );
		// Not awaited, so Initialize returns before the timer is armed.
		StartCoroutine( InitialIzeAsync() );
	}

	public override IEnumerator Shutdown()
	{
		if( this.matineeEncounter != null)
		{
			// Started without waiting, so the passive state runs alongside the rest of Shutdown.
			StartCoroutine(this.matineeEncounter.EncounterPasive());
		}

		// Fades the background over one second from a grey of 100/255 per channel to white.
		TweenColor tc = UITweener.Begin<TweenColor>(sprDungeonBG.gameObject, 1);
		tc.from		  = new Color ( 100 / 255f , 100 / 255f , 100 / 255f );
		tc.to		  = new Color ( 1 , 1 , 1 );

		if( null != scriptPSKi )
		{
			yield return StartCoroutine( scriptPSKi.Release() );
			DestroyImmediate( scriptPSKi.gameObject, true );
		}

		if( InstList.Count != 0 )
		{
			for( int i=0; i<InstList.Count; ++i )
			{
				ctrlBattleEncounter_SkillItem skillItem = InstList[i].GetComponent<ctrlBattleEncounter_SkillItem>();
				yield return StartCoroutine( skillItem.Release() );
				DestroyImmediate(InstList[i],true);
			}
			InstList.Clear();
		}

		yield return StartCoroutine( base.Shutdown() );
	}

	public override void LayoutEnable()
	{
		base.LayoutEnable();

		// 音変更
		RaidRoomData roomData = Dorvaria.Japan.DB_Raid.GetCurrRaidRoomData();
		// Missing room data falls back to the co-op music; raid types other than Social and
		// Outpost leave the music unchanged.
		if (roomData == null)
		{
			Mosframe.xDebug.LogError("RoomData=null");
			sslProcess.I.Sound.Play_SoundBG( (int)SSL.eSoundBGTable.COOP_STAGE
		                                ,null
		                                ,null);
		}
		else
		{
			switch (roomData.RaidType)
			{
			case Table.Enumerations.RaidType.Social:
				sslProcess.I.Sound.Play_SoundBG( (int)SSL.eSoundBGTable.COOP_STAGE
			                                ,null
			                                ,null );
				break;
			case Table.Enumerations.RaidType.Outpost:
				sslProcess.I.Sound.Play_SoundBG( (int)SSL.eSoundBGTable.OUTPOST_STAGE
			                                ,null
			                                ,null );
				break;
			}
		}
		// 周辺ダイアログクローズ
		unitDInventoryPopup invpopup = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.InventoryPopup) as unitDInventoryPopup;
		if(invpopup != null)
		{
			invpopup.Hide();
		}
		unitDMessageSocialKey keyDialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MessageSocialKey) as unitDMessageSocialKey;
		if(keyDialog != null)
		{
			keyDialog.Hide();
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Battle );

		if( this.matineeEncounter != null)
		{
			StartCoroutine(this.matineeEncounter.EncounterActive());
		}
	}

	public override void LayoutDisable()
	{
		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();
		
		if( null != sprDungeonBG )
		{
		}
	}

	void Update ()
	{
		// E.g. armed at 10.0 s, this fires on the first frame after 13.0 s; clearing isActivated
		// first makes it fire only once.
		if (isActivated && Time.time - startTime > lastDelay)
		{
			isActivated = false;
			sslProcess.I.dataLocal.AdventureIntroSkip = true;
			sslProcess.I.dataLocal.IsReturnStage = false;
			
			// インフォがない場合はバトルリストに戻す
			if( (null == SSL.Battle.RaidStaticData.CurRaidData) ||
			   (null == SSL.Battle.RaidStaticData.CurRaidData.Attribute) )
			{
				// コネクト失敗を伝える
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("unitDMessageSocialKey1")
						, Localization.Get("common0")
						, MoveBattleList
				                                                                ,Localization.Get("common8")
				                                                                ,SSL.eNpcPopupT.NpcPopup_Kami));
				return;
			}
			sslProcess.I.Layer.Change( SSL.eLayOutInst.NewSocialRaid );
		}
	}

	private IEnumerator InitializeSync()
	{
		// Each missing piece of data ends loading early, leaving the default background and no
		// matinee.
		if( (null == SSL.Battle.RaidStaticData.CurRaidData) ||
		   (null == SSL.Battle.RaidStaticData.CurRaidData.Attribute) )
		{
			yield break;
		}

		// The boss's enemy row must exist for loading to continue.
		Dorvaria.Japan.CT_EnemyInfos.Row bossInfo = Dorvaria.Japan.CT_EnemyInfos.I[SSL.Battle.RaidStaticData.CurRaidData.Attribute.EnemyID];
		if( null == bossInfo )
		{
			yield break;
		}

		Dorvaria.Japan.DB_RaidInfo.Row raidInfo = SSL.Battle.RaidStaticData.CurRaidInfoData;
		if(null == raidInfo)
		{
			yield break;
		}
		
		Dorvaria.Japan.CT_DungeonInfos.Row dungeonInfo = Dorvaria.Japan.CT_DungeonInfos.I[raidInfo.Attribute.Info.DungeonID];
		if(null == dungeonInfo)
		{
			yield break;
		}
		
		// BG読み込み
		// めんどくさいので、ダンジョンを見て設定するように
		yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage) );
		Material matBack = GetBundleAsset<Material>(SSL.ePathT.Tex2DDungeon, dungeonInfo.BackGroundImage );
		if( null != matBack )
		{
			sprDungeonBG.material = matBack;
			sprDungeonBG.mainTexture = matBack.mainTexture;
		}
	
		// ブラーBG
		ShaderImageBlurCode shaderBlur = sprDungeonBG.GetComponent<ShaderImageBlurCode>();
		if( null != shaderBlur )
			shaderBlur.SetProcess(0.0f, 0.1f);

		// Matineeプレハブインスタンシエート
		yield return StartCoroutine( LoadBundle(SSL.ePathT.Matinee, MatineeEncounterName) );
		GameObject prefMatineeEncounter = GetBundleAsset<GameObject>(SSL.ePathT.Matinee, MatineeEncounterName);

		if( prefMatineeEncounter != null)
		{
			// The matinee is placed under MatineePos, and the icon atlas is assigned before Init
			// runs.
			GameObject InstMatinee = NGUITools.AddChild(this.MatineePos, prefMatineeEncounter);
			if(null != InstMatinee)
			{
				this.matineeEncounter = InstMatinee.GetComponent<matineeRaidEncounter_garage>();
				if(null != this.matineeEncounter)
				{
					// 威力表示の聖シールドのアイコン作成
					if(this.matineeEncounter.inputHolyIcon != null)
					{
						// 各種設定（アイコンなど）
						this.matineeEncounter.inputHolyIcon.atlas = sslProcess.I.Layer.GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, sslResourceManager.ATLAS_ICONS );
					}
					this.matineeEncounter.Init();
				}
			}
		}
		
		yield return null;
	}

	private IEnumerator InitialIzeAsync()
	{
		// Waits one frame before the sounds and arming the timer.
		yield return null;
		
		// Discharge
		sslProcess.I.Sound.Play_Sound(307 ,  null , null );
		// Roar
		sslProcess.I.Sound.Play_Sound(308 ,  null , null );
		
		isActivated = true;
		startTime = Time.time;
	}

	private void MoveBattleList()
	{
		// Sets the battle-list flag to 3 before switching layout and re-enabling clicks.
		sslProcess.I.dataLocal.isPopRaidBattleList = 3;
		sslProcess.I.Layer.Change( SSL.eLayOutInst.BattleList );
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENT );
	}

}
