/*
 * Shows the results of the most recently closed raid. It fetches that raid and its member info
 * from the server, sorts the members by damage into a scrolling list, loads the dungeon background
 * and a matinee prefab showing the boss, and then plays the win or lose animation and the weight
 * bonus tweens. Initialize runs InitialzeSync, which does nothing unless Awake found every
 * required reference. Otherwise it runs BuildMemberList, SetControlsForNormal and
 * SetResultFxAndBGForNormal in that order, then unlocks the network loading dialog. LayoutEnable
 * starts SetStartResultEffectForNormal, which uses the matineeResult set during that setup.
 * MsgClickConfirm leaves the screen.
 */
using System.Collections ;
using System.Collections.Generic ;
using System.Linq ;
using UnityEngine ;

using Dorvaria.Japan ;
using SSL ;
using SSL.Battle ;
using Table ;
using static Table.Enumerations;
using Mosframe ;

public class layoutSocialRaidResult : sslLayoutUnit
{
	#region prKlass
	#endregion

	#region prField
	[SerializeField] private UITexture		texEncounter ;
	[SerializeField] private UISprite		spriteWin ;
	[SerializeField] private UISprite		spriteLose ;
	[SerializeField] private UILabel		lblRestTime ;
	/// <summary>
	/// Awake wraps each entry in a WeightObject, in order. Each entry needs a TweenPosition on its
	/// root and children named spr_Background and lbl_Weight.
	/// </summary>
	[SerializeField]	private	GameObject[]	_goWeight;
	[SerializeField] private GameObject		rootMatinee ;
	/// <summary>
	/// Asset bundle name of the matinee prefab. If it is empty or rootMatinee is unset, no matinee
	/// is loaded.
	/// </summary>
	[SerializeField] private string			prefMatineeName ;
	public UITexture				texBackground;
	[SerializeField] private  UIScrollItemView scrollView;
	[SerializeField] private  UIGridItem gridItem;
	[SerializeField] private UICenterOnItem axisItem;
	[SerializeField] private  GameObject prefItemList;
	[SerializeField] private UILabel userRanking;
	[SerializeField] private UILabel userName;
	[SerializeField] private UILabel userPer;
	[SerializeField]	private UILabel	lblName1;
	[SerializeField]	private UILabel	lblName2;

	[SerializeField]	private UILabel	lblNameOpen;
	[SerializeField]	private UILabel	lblNameFinish;

	/// <summary>
	/// Card row of the raid boss. SetControlsForNormal sets it, and SetResultFxAndBGForNormal sets
	/// it again from the same boss ID.
	/// </summary>
	private CT_CardInfos.Row		enemyCardInfoR ;

	/// <summary>
	/// Objects instantiated by this layout, destroyed in Shutdown. The matinee instance is added
	/// here.
	/// </summary>
	private	List<GameObject>	InstObjs = new List<GameObject>();
	/// <summary>
	/// Each entry's ctrlBattleResultRewardItem is released in Shutdown before the list is cleared
	/// and set to null.
	/// </summary>
	private	List<GameObject>	rewardItemsList = new List<GameObject>();
	/// <summary>
	/// Member rows created by BuildMemberList, in sorted order.
	/// </summary>
	private	List<GameObject>	InstLists = new List<GameObject>();
	private	matineeSocialRaidResult	matineeResult ;
	protected	ctrlPlayerStatusKi		scriptPSKi ;
	/// <summary>
	/// Set true in Awake only when all six required references are assigned; InitialzeSync returns
	/// at once while it is false.
	/// </summary>
	bool isValid = false;
	/// <summary>
	/// Handle returned by Play_SoundBG in LayoutEnable, so LayoutDisable can stop the same track.
	/// </summary>
	SOUNDDATA soundBG;

	struct WeightObject {

		public	TweenPosition			_twpWeight;
		public	UISprite			_sprWeight;
		public	UILabel				_lblWeight;

	}
	
	TweenPosition _twpTWeight;
	UISprite _sprTWeight;
	UILabel _lblTWeight;
	
	TweenPosition _twpMWeight;
	UISprite _sprMWeight;
	UILabel _lblMWeight;
	
	TweenPosition _twpDWeight;
	UISprite _sprDWeight;
	UILabel _lblDWeight;

	/// <summary>
	/// One entry per _goWeight element, in the same order. Nonzero bonuses fill it from index 0
	/// upward.
	/// </summary>
	List< WeightObject >	listWeight = new List<WeightObject>();

	#endregion

	#region prProperty
	#endregion

	#region prMethod

	/// <summary>
	/// Runs base initialization and clears the boss card before building the screen. If a tutorial
	/// is playing and waiting, it then sends WaitOK without waiting for it to finish.
	/// </summary>
	public override IEnumerator	Initialize()
	{
		yield return StartCoroutine( base.Initialize() ) ;



		enemyCardInfoR	= null ;


		yield return StartCoroutine( this.InitialzeSync() ) ;
		
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			if( sslProcess.I.Tutorial.IsWaiting() )
			{
				StartCoroutine( sslProcess.I.Tutorial.WaitSend( eTutWait.WaitOK ) );	
			}
		}
	}

	/// <summary>
	/// Releases the player status first, then destroys the instantiated objects, then awaits the
	/// release of each reward item in turn, and runs base Shutdown last.
	/// </summary>
	public override IEnumerator	Shutdown()
	{
		if( null != scriptPSKi )
		{
			yield return StartCoroutine( scriptPSKi.Release() ) ;
		}

		for( int i = 0; i < InstObjs.Count; ++i )
		{
			GameObject.DestroyImmediate( InstObjs[ i ] , true ) ;
		}
		InstObjs.Clear() ;



		foreach( GameObject obj in rewardItemsList )
		{
			ctrlBattleResultRewardItem	item = obj.GetComponent<ctrlBattleResultRewardItem>();
			if( null != item )
			{
				yield return StartCoroutine( item.Release() ) ;
			}
		}
		rewardItemsList.Clear();
		rewardItemsList = null ;

		yield return StartCoroutine( base.Shutdown() ) ;
	}

	/// <summary>
	/// Starts background track 11 before base enabling, plays the two result sounds, and starts the
	/// delayed win/lose and bonus sequence.
	/// </summary>
	public override void LayoutEnable()
	{
		soundBG	= sslProcess.I.Sound.Play_SoundBG( 11 , null , null );
		base.LayoutEnable() ;

		sslProcess.I.Sound.Play_Sound( 5003 , null , null ) ;
		sslProcess.I.Sound.Play_Sound( "Reward" , null , null ) ;
		StartCoroutine( SetStartResultEffectForNormal() ) ;
	}

	public override void LayoutDisable()
	{
		
		sslProcess.I.Sound.Stop_Sound(soundBG) ;
		base.LayoutDisable() ;
	}

	/// <summary>
	/// isValid covers only six references; the name and ranking labels are not checked. Each weight
	/// tween is disabled and hidden until SetStartResultEffectForNormal reveals it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake() ;

		if( null != texBackground &&
		    null != texEncounter &&
			null != spriteWin &&
			null != spriteLose &&
		    null != lblRestTime &&
			null != rootMatinee )
		{
			isValid	= true ;
		}
		
		for( int i = 0 ; i < _goWeight.Length ; ++i )
		{
			Transform	tra	= _goWeight[ i ].transform ;
			
			WeightObject	obj	= new WeightObject();
			
			obj._twpWeight	= tra.GetComponent< TweenPosition >();
			obj._sprWeight	= tra.FindChild( "spr_Background" ).GetComponent< UISprite >();
			obj._lblWeight	= tra.FindChild( "lbl_Weight" ).GetComponent< UILabel >();
			
			obj._twpWeight.enabled	= false;
			obj._twpWeight.gameObject.SetActive(false);
			
			listWeight.Add( obj );
		}

	}

	private	IEnumerator	BuildMemberList()
	{
		
		//リストを取得
		var	Requesting = true ;
		// The member info request is sent only after the closed raid request succeeds. Requesting
		// is cleared only in the inner success callback, so the loop below waits until both have
		// succeeded, checking once per frame.
		RM.GetLastClosedRaid().RequestSuccess( (rm) => {
			RM.GetLastClosedRaidMemberInfo().RequestSuccess( ( rm2 ) => {
				Requesting = false;
			}, true, 0.0f);
			
		}, true, 0.0f);
		while( Requesting )
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Without player data or a current result the method ends before any row is built, and the
		// scroll view is left as it was.
		List<RaidResultPlayerData> listResult = DB_ClosedRaid.GetRaidResultPlayerData();
		if( null == listResult || listResult.Count == 0 )
		{
			yield break;
		}
		
		RaidResultData	resultData	= DB_ClosedRaid.GetCurrentRaidResultData();
		if( resultData == null )
		{
			yield break;
		}
		
		// Sorted by damage, highest first, so index 0 is the top damager. OrderByDescending is
		// stable, so ties keep the server's order.
		var	list	= listResult.OrderByDescending( data => data.Dmg ).ToArray();
		
		lblName1.text	= list[ 0 ].Name;
		if( listResult.Count > 1 )
		{
			lblName2.text	= list[ 1 ].Name;
		}


		// Finisher and opener labels are set by matching GIDs. If no member matches, the label
		// keeps its previous text.
		for( int i = 0 ; i < list.Length ; ++i )
		{
			
			if( list[ i ].GID == resultData.FinisherGID )
			{
				lblNameFinish.text = list[ i ].Name ;
			}

			if( list[ i ].GID == resultData.OwnerGID )
			{
				lblNameOpen.text	= list[ i ].Name ;
			}
		}

		//残り時間
		System.TimeSpan span = System.TimeSpan.FromSeconds( (int)( .5d + ( resultData.EndTime - resultData.StartTime).TotalSeconds ) ) ;
		
		// The raid duration is rounded to the nearest second, so 3725.6 s becomes 3726 s and shows
		// as 01:02:06. The hh specifier prints only the hours component, so any whole days are not
		// shown.
		lblRestTime.text	= string.Format( "{0:hh\\:mm\\:ss} " , span ) ;



		CT_EnemyStatInfos.Data		statR	= CT_EnemyStatInfos.I.GetData( resultData.BossID, resultData.BossLV );
		// Max HP is the boss stat HP plus the HP attribute of balance row 300, if present. A zero
		// total becomes 1 so the percentage division below cannot divide by zero.
		DB_Balance.Row	ClassR	= DB_Balance.I.Find< DB_Balance.Row >( "BalanceID" , 300 ) ;
		float	monsterMaxHp = statR.HP.Value;
		if( null != ClassR && null != ClassR.Attribute )
		{
			monsterMaxHp += ClassR.Attribute.HP.Value ;
		}		
		if( monsterMaxHp == 0 )
		{
			monsterMaxHp = 1;
		}

		int index = 0 ;
		foreach( var memberInfo in list )
		{
			GameObject objBattle_Item = NGUITools.AddChild( gridItem.gameObject , prefItemList ) ;
			ctrlSocialRaidRewardMemberItem rewardMemberItem = objBattle_Item.GetComponent<ctrlSocialRaidRewardMemberItem>();
			rewardMemberItem.ReadyMember( index );
			rewardMemberItem.lblName.text	= memberInfo.Name;
			rewardMemberItem.lblDamage.text	= string.Format( "{0:N0}" , memberInfo.Dmg );
			if( resultData.RaidType == RaidType.Social )
			{
				// For example, a 100000 max HP and 25000 damage give 25, shown as "25%". A value
				// of 12.345 shows as "12.35%".
				float	per	= memberInfo.Dmg * 100 / monsterMaxHp ;
				rewardMemberItem.lblPer.text	= string.Format( "{0:0.##}%" , per ) ;
				
			}else{
				// Non-social raids show the server's DmgRate as a whole number and mark members
				// whose GoalDmg is positive.
				rewardMemberItem.lblPer.text	= string.Format( "{0:##0}" , memberInfo.DmgRate ) ;
				if( 0 < memberInfo.GoalDmg )
				{
					rewardMemberItem.sprGoal.SetActive( true );
				}
			}

			// The player's own row is highlighted, and its ranking, name and percent are copied
			// into the summary labels.
			if( memberInfo.GID == DB_Account.I.MID )
			{
				//自分かどうか
				rewardMemberItem.SetSelect( true );
				userRanking.text	= rewardMemberItem.lblRanking.text ;
				userName.text		= rewardMemberItem.lblName.text ;
				userPer.text		= rewardMemberItem.lblPer.text ;
			}
			// Reward icons appear only for cards of grade 5 or higher, and each is awaited before
			// the next step. One row can qualify several times, so SetIcon may run for it in the
			// order finisher, opener, third, second, first.
			if( memberInfo.GID == resultData.FinisherGID )
			{
				
				CT_CardInfos.Row	cardInfo	=  CT_CardInfos.I[ resultData.FinishReward ];
				if( null != cardInfo && cardInfo.Grade >= 5 )
				{
					yield return StartCoroutine( rewardMemberItem.SetIcon( cardInfo ) ) ;
				}
			}
			if( memberInfo.GID == resultData.OwnerGID )
			{
				CT_CardInfos.Row	cardInfo	=  CT_CardInfos.I[ resultData.OpenReward];
				if( null != cardInfo && cardInfo.Grade >= 5 )
				{
					yield return StartCoroutine( rewardMemberItem.SetIcon( cardInfo ) ) ;
				}
			}
			
			
			if( index == 2 )
			{
				CT_CardInfos.Row	cardInfo	=  CT_CardInfos.I[ resultData.ThirdReward ];
				if( null != cardInfo && cardInfo.Grade >= 5 )
				{
					yield return StartCoroutine( rewardMemberItem.SetIcon( cardInfo ) ) ;
				}
			}
			if( index == 1 )
			{
				CT_CardInfos.Row	cardInfo	=  CT_CardInfos.I[ resultData.SecondReward];
				if( null != cardInfo && cardInfo.Grade >= 5 )
				{
					yield return StartCoroutine( rewardMemberItem.SetIcon( cardInfo ) ) ;
				}
			}
			if( index == 0 )
			{
				CT_CardInfos.Row	cardInfo	=  CT_CardInfos.I[ resultData.FirstReward];
				if( null != cardInfo && cardInfo.Grade >= 5 )
				{
					yield return StartCoroutine( rewardMemberItem.SetIcon( cardInfo ) ) ;
				}
			}
			
			
			
			objBattle_Item.gameObject.name	= string.Format( "BattleItem {0}" , index ) ;
			
			InstLists.Add( objBattle_Item ) ;

			UIDragScrollItemView	scriptIndex	= objBattle_Item.GetComponentInChildren<UIDragScrollItemView>() ;
			if( null != scriptIndex )
			{
				scriptIndex.ItemIndex	= index ;
			}
			
			index ++ ;
		}
		
		// ItemMax never falls below ItemCreateCount. Rebuilding and re-axing after all rows are
		// added lets the scroll view see them all.
		scrollView.ItemMax = Mathf.Max( scrollView.ItemCreateCount , listResult.Count ) ;
		scrollView.BuildItem() ;
		axisItem.ReAxis() ;
		scrollView.ResetBuildItem() ;
		
		UIScrollItemView  scrollItemView  = scrollView.GetComponent<UIScrollItemView>();
		scrollItemView.ResetPosition();
	}
	
	private	IEnumerator	InitialzeSync()
	{
		if( false == isValid )
		{
			yield break ;
		}




		// The background comes from the dungeon of the current raid info and is given a slight
		// blur. If any lookup fails, the texture is left unchanged.
		DB_RaidInfo.Row		raidInfo = RaidStaticData.CurRaidInfoData ;
		if( null != raidInfo && null != raidInfo.Attribute )
		{
			CT_DungeonInfos.Row	dungeonInfo	= CT_DungeonInfos.I[ raidInfo.Attribute.Info.DungeonID ] ;
			if( null != dungeonInfo )
			{
				//背景
				yield return StartCoroutine( LoadBundle( ePathT.Tex2DDungeon , dungeonInfo.BackGroundImage , true ) ) ;
				
				Material	matBack	= GetBundleAsset< Material >( ePathT.Tex2DDungeon , dungeonInfo.BackGroundImage , true ) ;
				if( null != matBack )
				{
					texBackground.material		= matBack ;
					texBackground.mainTexture	= matBack.mainTexture ; 

					ShaderImageBlurCode shaderBlur = texBackground.GetComponent<ShaderImageBlurCode>();
					if( null != shaderBlur )
					{
						shaderBlur.SetProcess( 0f , 0.1f );
					}
				}
			}
		}
		// The encounter texture and the win/lose sprites start hidden.
		texEncounter.gameObject.SetActive( false );

		spriteWin.gameObject.SetActive( false );
		spriteLose.gameObject.SetActive( false );
		
		yield return StartCoroutine( BuildMemberList() );
		yield return StartCoroutine( SetControlsForNormal() ) ;

		yield return StartCoroutine( SetResultFxAndBGForNormal() ) ;

		//ローディングを消す
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( eLoadingVis.Network ) ;

		yield return null;
	}

	private	void	ShowReviewPopup()
	{
		// Offers the review dialog only to users who have not reviewed and whose character is
		// level 5 or higher.
		if( false == DB_User.I[ DB_Account.I.MID ].Attribute.IsReview && DB_Character.O.Level.Value >= 5 )
		{
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().ConfirmDialog( Localization.Get("layoutSocialRaidResult01")  , Localization.Get("PE0451") , Localization.Get("PE0520") , NetSendReview , NetSendReviewCancel , Localization.Get("layoutSocialRaidResult02") , eNpcPopupT.NpcPopup_Tina , false ) ) ;
		}

	}
	
	public void NetSendReview()
	{
	}
	public void NetSendReviewCancel()
	{
	}
	
	/// <summary>
	/// Looks up the boss card from the current result's BossID. With no result it yields one frame
	/// and ends, leaving enemyCardInfoR null.
	/// </summary>
	private IEnumerator	SetControlsForNormal()
	{
		RaidResultData	resultData	= DB_ClosedRaid.GetCurrentRaidResultData();
		if( resultData == null )
		{
			yield return null;
			yield break;
		}
		
		int	enemyID	= resultData.BossID ;
		
		{
			CT_RaidBossInfos.Row	raidBossInfo	= CT_RaidBossInfos.I[ enemyID ] ;
			if( null != raidBossInfo )
			{
				enemyCardInfoR	= CT_CardInfos.I[ raidBossInfo.CardID ] ;
			}
		}
		
		yield return null;
	}
	
	private	IEnumerator SetResultFxAndBGForNormal()
	{


		if( null != rootMatinee && string.IsNullOrEmpty( prefMatineeName ) == false )
		{
			yield return StartCoroutine( LoadBundle( ePathT.Matinee , prefMatineeName , true ) ) ;
			
			GameObject	matinee	= GetBundleAsset< GameObject >( ePathT.Matinee , prefMatineeName , true ) ;
			if( null != matinee )
			{
				// The instance is added to InstObjs so Shutdown destroys it.
				GameObject	InstMatinee	= NGUITools.AddChild( rootMatinee , matinee ) ;
				if( null != InstMatinee )
				{
					InstObjs.Add( InstMatinee ) ;
					
					matineeResult	= InstMatinee.GetComponent<matineeSocialRaidResult>() ;
					if( null != matineeResult )
					{
						matineeResult.Init( this ) ;
						//call WinStart LoseStart from outside
						
						//ボスの立ち絵

						if( null != matineeResult.MonsterImage )
						{

							// The boss texture is replaced only when the boss ID is nonzero and
							// MonsterImage has a MeshRenderer. The card's encounter image bundle
							// supplies the texture.
							RaidResultData	resultData	= DB_ClosedRaid.GetCurrentRaidResultData();
							if( resultData != null )
							{
								int	enemyID	= resultData.BossID ;
								
								
								MeshRenderer	monsterMeshRenderer	= matineeResult.MonsterImage.GetComponent< MeshRenderer >() ;
								
								if( 0 != enemyID && null != monsterMeshRenderer )
								{
									CT_RaidBossInfos.Row	raidBossInfo	= CT_RaidBossInfos.I[ enemyID ] ;
									if( null != raidBossInfo )
									{
										enemyCardInfoR	= CT_CardInfos.I[ raidBossInfo.CardID ] ;
										if( null != enemyCardInfoR )
										{
											yield return StartCoroutine( LoadBundle( ePathT.CardPng , enemyCardInfoR.EncounterImage , true ) ) ;
											
											Material	mat	= GetBundleAsset< Material >( ePathT.CardPng , enemyCardInfoR.EncounterImage , true ) ;
											
											monsterMeshRenderer.material.SetTexture( "_MainTex" , mat.mainTexture ) ;
										}
									}
								}
							}
						}
						
						spriteWin.gameObject.SetActive( false ) ;
						spriteLose.gameObject.SetActive( false ) ;
						
						
						//レンダーキュー
						ctrlRenderQueuePack RQ = InstMatinee.GetComponent< ctrlRenderQueuePack >() ;
						if( null != RQ )
						{
							RQ.SetWidget( texBackground ) ;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Waits one second, then plays the win animation without waiting, or the lose animation to
	/// completion. The bonus tweens then fill slots from 0 in the order T, M, D, skipping zero
	/// values. For example, TWeight 0, MWeight 10 and DWeight 5 put PE0999 "(+10%)" in slot 0 and
	/// PE1000 "(+5%)" in slot 1.
	/// </summary>
	private	IEnumerator	SetStartResultEffectForNormal()
	{
		{
			//フェードなし
			yield return new WaitForSeconds( 1.0f );
			
		}
		
		if( RaidStaticData.IsRaidEnd ) //倒した場合
		{
			
			matineeResult.WinStart();
			
		}else{
			yield return StartCoroutine( matineeResult.LoseStart() );
			
		}

		RaidResultData resultData	= DB_ClosedRaid.GetCurrentRaidResultData();

		int index = 0;

		if(resultData.TWeight > 0)
		{
			listWeight[index]._twpWeight.gameObject.SetActive( true );
			SetWeightText (listWeight[index]._lblWeight, "PE0998", resultData.TWeight);
			listWeight[index]._twpWeight.ResetToBeginning();
			listWeight[index]._twpWeight.enabled = true;
			
			index++;
		}
		
		
		if(resultData.MWeight > 0)
		{
			listWeight[index]._twpWeight.gameObject.SetActive( true );
			
			SetWeightText (listWeight[index]._lblWeight, "PE0999", resultData.MWeight);
			
			listWeight[index]._twpWeight.ResetToBeginning();
			listWeight[index]._twpWeight.enabled = true;
			
			index++;
		}
		
		
		if(resultData.DWeight > 0)
		{
			listWeight[index]._twpWeight.gameObject.SetActive( true );
			SetWeightText (listWeight[index]._lblWeight, "PE1000", resultData.DWeight);
			listWeight[index]._twpWeight.ResetToBeginning();
			listWeight[index]._twpWeight.enabled = true;
		}	
		
		sslProcess.I.Sound.Play_Sound( "Reward" , null , null ) ;
	}
	
	
	private void SetWeightText(UILabel lbl, string local, int weight)
	{
		// Builds text such as "<localized name> (+10%)".
		lbl.text = string.Format("{0} (+{1}%)", Localization.Get(local), weight);
	}
	
	/// <summary>
	/// During a waiting tutorial, confirming only sends WaitOK. Otherwise non-social raids go to
	/// the Occupation layout. Social raids first refresh two raid lists, one after the other, and
	/// switch to Main only when both succeed.
	/// </summary>
	public	void	MsgClickConfirm()
	{
		sslProcess.I.Sound.Play_Sound( "Select_01" , null , null ) ;
		sslProcess.I.dataLocal.AdventureIntroSkip = true ;
		
		if( sslProcess.I.enableTutorial && sslProcess.I.Tutorial.IsPlaying )
		{
			if( sslProcess.I.Tutorial.IsWaiting() )
			{
				StartCoroutine( sslProcess.I.Tutorial.WaitSend( eTutWait.WaitOK ) );	
			}
			
		}
		else
		{
			RaidResultData	resultData	= DB_ClosedRaid.GetCurrentRaidResultData();
			if( resultData.RaidType != RaidType.Social )
			{
				sslProcess.I.Layer.Change( eLayOutInst.Occupation , false );
			}else{
				RM.GetRaidList( 3 , "social" , 0 , 10 ).RequestSuccess( (rm)=> {
					RM.GetRaidList( 1 , "social" , 0 , 10 ).RequestSuccess( (rm1)=> {
						sslProcess.I.Layer.Change( eLayOutInst.Main , false );
					}, true, 0.0f);
					
				}, true, 0.0f);
			}
		}
	}
	
	#endregion
}
