/*
 * Plays the dungeon walk for a dice roll: for each entry in the parent layout's DiceStep list it
 * may show a lucky-reward popup, animates the background, updates the room counter and applies the
 * step's event through the parent's exp script. Setting must run after Awake and before StartWalk,
 * because the walk and boss coroutines read parent, the shader components and the tweens. Popups
 * are awaited through waitStack: each dialog gets this object and the MsgWaitEvent name, and the
 * coroutine polls until MsgWaitEvent has removed it. After the last step the walk reports the end
 * of the move to the network. bossCoroutine then blurs into the encounter or shows an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Table;
using static Table.Enumerations;
using EventType = Table.Enumerations.EventType;

public class ctrlDungeon_Walk : sslControlUnit
{
	private layoutDungeon parent;
	public MeshRenderer sprDungeon;
	private ShaderImageBlurCode shaderBlur;
	public MeshRenderer sprDungeonFront;
	public float walkTime = 1f;
	private ShaderTextureUnlitAlphaCode shaderAlpha;
	public GameObject tweenLayer;
	/// <summary>
	/// Set only in Awake, and only when sprDungeon is assigned in the inspector.
	/// </summary>
	private bool isValid;
	
	private TweenPosition TPos;
	private TweenScale TScale;

	/// <summary>
	/// Dialog objects still open; the popup coroutines stay blocked until this list is empty again.
	/// </summary>
	private List<GameObject> waitStack = new List<GameObject>();

	public override IEnumerator Restore(System.Action SetFunction = null)
	{
		yield return (StartCoroutine(base.Restore(SetFunction)));
	}

	public override IEnumerator Release()
	{
		yield return (StartCoroutine(base.Release()));
	}

	void Update()
	{
		// F1 runs the boss transition directly, without a walk first.
		if (Input.GetKeyDown(KeyCode.F1))
		{
			StartCoroutine(bossCoroutine());
		}
	}

	private IEnumerator TestBoss()
	{
		yield return null;
	}

	protected override void Awake()
	{
		base.Awake ();
		
		// The tweens are looked up only here, so TPos and TScale stay null when sprDungeon is
		// missing.
		if (sprDungeon != null)
		{
			TPos = tweenLayer.GetComponent<TweenPosition>();
			TScale = tweenLayer.GetComponent<TweenScale>();
			
			isValid = true;
		}
		else
		{
			Debug.LogError("ctrlDungeon_Walk in not Valid");
		}
	}

	public void Setting(layoutDungeon _parent)
	{
		parent = _parent;

		if (parent != null)
		{
			// Loads the dungeon's background material by the parent's dungeonInfo; the front
			// renderer keeps its own material and only takes the texture.
			Material bg = parent.GetBundleAsset<Material>( SSL.ePathT.Tex2DDungeon , parent.dungeonInfo.BackGroundImage , true);
	
			if( bg != null )
			{
				sprDungeon.material = bg;
				sprDungeon.material.mainTexture = bg.mainTexture;
				// 3000 is Unity's Transparent queue, so both layers draw with the transparent
				// pass.
				sprDungeon.material.renderQueue = 3000;
				sprDungeonFront.material.renderQueue = 3000;
				sprDungeonFront.material.mainTexture = bg.mainTexture;
			}

			shaderBlur = base.gameObject.GetComponentInChildren<ShaderImageBlurCode>();
			shaderAlpha = base.gameObject.GetComponentInChildren<ShaderTextureUnlitAlphaCode>();
			// Resets the fade and blur to their starting state before any walk or boss transition
			// uses them.
			shaderAlpha.SetProcess( 0f , 0f , 0f);
			shaderBlur.SetProcess( 0f , 0.1f );
		}
	}

	public void StartWalk()
	{
		StartCoroutine (walkCoroutine ());
	}
	
	IEnumerator levelUpCoroutine ()
	{
		// Show opens the dialog, and GetLastID then identifies that new instance so it can be
		// found and configured.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.LevelUp ) );
		
		System.Guid levelupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		
		unitDLevelUp dialog = sslProcess.I.Layer.GetDialogAgent().Find( levelupID ) as unitDLevelUp;
		
		if (dialog != null)
		{
			sslProcess.I.Sound.Play_Sound( 301 );
			
			// The popup is handed this object and the callback name, so closing it can reach
			// MsgWaitEvent.
			dialog.SetLevelUpPopup(base.gameObject, "MsgWaitEvent");
			parent.flagLevelUp = true;
		}
		
		// Polls every 0.1 seconds until MsgWaitEvent has removed the dialog.
		waitStack.Add(dialog.gameObject);
		while (waitStack.Count != 0) {
			yield return new WaitForSeconds(0.1f);
		}
		yield return null;
	}

	IEnumerator TrophyLevelUp ()
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.TrophyLevelUp ) );
	
		System.Guid TrophyLevelUpId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
	
		unitDTrophyLevelUp trophyLvUp = sslProcess.I.Layer.GetDialogAgent().Find( TrophyLevelUpId ) as unitDTrophyLevelUp;
		
		if (trophyLvUp != null)
		{
			sslProcess.I.Sound.Play_Sound( 301 );
			
			trophyLvUp.SetTrophyLevelUp( base.gameObject, "MsgWaitEvent" );
		}
		
		waitStack.Add(trophyLvUp.gameObject);
		while (waitStack.Count != 0) {
			yield return new WaitForSeconds(0.1f);
		}
		yield return null;
	}
	
	IEnumerator luckyCoroutine(DiceData curStep)
	{
		// Nothing is shown when there is no reward, or for KiRecover and Fame steps, so only
		// KarmaBonus and ExpBonus reach the popup.
		if((curStep.rewardType == LuckyEventRewardType.None) 
			|| 	(curStep.eventType == EventType.KiRecover) || (curStep.eventType == EventType.Fame)){
			yield break;
		}
		
		// Reuses a Lucky dialog that is already open; a new one is opened only when none exists.
		unitDLucky dialog = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.Lucky ) as unitDLucky;
		
		if(dialog == null)
		{
			yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.Lucky ) );
			
			System.Guid levelupID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
			
			dialog = sslProcess.I.Layer.GetDialogAgent().Find( levelupID ) as unitDLucky;
		}
		
		if (dialog != null)
		{
			sslProcess.I.Sound.Play_Sound( 301 );
			
			dialog.SetLuckyPopup(curStep, base.gameObject, "MsgWaitEvent");
		}
		
		waitStack.Add(dialog.gameObject);
		while (waitStack.Count != 0) {
			yield return new WaitForSeconds(0.1f);
		}
		yield return null;
	}
	
	IEnumerator walkCoroutine ()
	{
		if (!isValid)
		{
			yield return null;
		}

		// Steps run strictly one after another: popup, animation, room counter, then the event.
		for (int s = 0; s < parent.scriptDice.DiceStep.Count; s++)
		{
			DiceData curStep = parent.scriptDice.DiceStep[s];
			
			switch(curStep.eventType)
			{
				case EventType.KarmaBonus:
				case EventType.KiRecover:
				case EventType.ExpBonus:
				case EventType.Fame:
					yield return StartCoroutine(luckyCoroutine(curStep));
					break;
			}
			
			if(shaderAlpha != null) {
				// Starts the alpha shader fade over walkTime at the beginning of every step.
				shaderAlpha.SetProcess( 1f , 0f , walkTime);
			}
			
			// The vertical drift from y 15 to y -15 runs only on the first step; later steps only
			// zoom from 1 to 1.4.
			if (s == 0)
			{
				TPos.enabled = true;
				TPos.from = new Vector3(0f, 15f, 0f);
				TPos.to = new Vector3(0f, -15f, 0f);
				TPos.duration = walkTime;
				TPos.style = UITweener.Style.Once;
				TPos.ResetToBeginning();
			}
			
			TScale.enabled = true;
			TScale.from = new Vector3(1f, 1f, 1f);
			TScale.to = new Vector3(1.4f, 1.4f, 1.4f);
			TScale.duration = walkTime;
			TScale.style = UITweener.Style.Once;
			TScale.ResetToBeginning();
			
			// Waits exactly one tween duration, so both tweens have finished before being reset.
			yield return new WaitForSeconds(walkTime);

			sslProcess.I.Sound.Play_Sound( 302 );
			
			// Puts the layer back to its rest position and scale so the next step's tweens start
			// from the same state.
			TPos.transform.localPosition = new Vector3(0f, 0f, 0f);
			TPos.ResetToBeginning();
			TPos.enabled = false;
			
			TScale.transform.localScale = new Vector3(1f, 1f, 1f);
			TScale.ResetToBeginning();
			TScale.enabled = false;
			
			int step = 0;
			
			DungeonData _dungeonData =  Dorvaria.Japan.DB_Dungeon.I.InDungeon.GetDungeonData();
			
			if( _dungeonData != null )
			{
				// Counts back from the destination room. With RoomNo 10 and 3 steps, s = 0, 1, 2
				// give 8, 9 and 10, so the last step shows RoomNo itself.
				step = _dungeonData.RoomNo - parent.scriptDice.DiceStep.Count + (s + 1);
			}
			
			parent.scriptInfo.SetUpdate( step );
			
			switch(curStep.eventType)
			{
				case EventType.KarmaBonus:
				{
					// Only the last step waits for AddEvent to finish, which keeps the end-of-move
					// message after every event; on earlier steps AddEvent runs alongside the next
					// step's walk.
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					parent.scriptPSLevel.SetPlayerStatus();
					parent.scriptPSKi.UpdateState();
				}
				break;
				case EventType.KiRecover:
				{
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					parent.scriptPSLevel.SetPlayerStatus();
					parent.scriptPSKi.UpdateState();	
				}
				break;
				case EventType.ExpBonus:
				{
					PlayerInfos.Record playerInfo = Dorvaria.Japan.DB_Balance.GetPlayerInfo();

					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					// Reads the exp table row for the current level. With TotalExp 100 and NextExp
					// 50, an Exp of 150 or more qualifies, unless the level already equals MLL.
					Dorvaria.Japan.CT_CharExpInfos.Row ExpInfo = Dorvaria.Japan.CT_CharExpInfos.I[Dorvaria.Japan.DB_Character.O.Level.Value];
					
					if(ExpInfo.TotalExp + ExpInfo.NextExp <= Dorvaria.Japan.DB_Character.O.Exp.Value && playerInfo.MLL != Dorvaria.Japan.DB_Character.O.Level.Value)
					{
						bool bRequesting = true;

						// The level is raised through a server request; the status refresh and
						// flagLevelUp happen in its success callback.
						Dorvaria.Japan.RM.LevelUp().RequestSuccess((rm) => {

							parent.scriptPSLevel.SetPlayerStatus();
							parent.scriptPSKi.UpdateState();
							
							parent.flagLevelUp = true;

							bRequesting = false;
						});

						// Waits frame by frame until the success callback clears bRequesting.
						while (bRequesting)
						{
							yield return new WaitForEndOfFrame();
						}

						// The level-up popup is shown only once the flag is set, and it blocks the
						// walk until the popup closes.
						if (parent.flagLevelUp)
						{
							yield return StartCoroutine(levelUpCoroutine ());
						}
					}
					else
					{
						parent.scriptPSLevel.SetPlayerStatus();
						parent.scriptPSKi.UpdateState();
					}
				}	
				break;
				case EventType.Fame:
				{
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					parent.scriptPSLevel.SetPlayerStatus();
					parent.scriptPSKi.UpdateState();
				}
				break;
			}
		}
		
		// Sent after every step's event, with the room number held by the dice script.
		parent.scriptDice.NetSend_DungeonMoveDiceEnd( parent.scriptDice.netRoomNo );
		
		yield return null;
	}
	
	/// <summary>
	/// Variant that applies rewards to the local character data itself and checks for a level up
	/// from those values, including trophy levels.
	/// </summary>
	IEnumerator walkCoroutine_old ()
	{
		if (!isValid)
		{
			yield return null;
		}
		
		PlayerInfos.Record playerInfo = Dorvaria.Japan.DB_Balance.GetPlayerInfo();
		
		if (playerInfo == null)
		{
			Debug.LogError("playerInfo is Null");
			
			yield break;
		}

		CharacterRefMainData charRefMain = Dorvaria.Japan.DB_Character.O.GetCharacterRefMainData();

		if (charRefMain == null)
		{
			Debug.LogError("charRefMain is Null");
			
			yield break;
		}

		CharacterRefTrophyData charRefTropy = null;

		// Keeps the last entry with IsTraining set; it stays null when no trophy is training.
		foreach(CharacterRefTrophyData data in Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData().Values)
		{
			if (data.IsTraining == true)
			{
				charRefTropy = data;
			}
		}

		for (int s = 0; s < parent.scriptDice.DiceStep.Count; s++)
		{
			DiceData curStep = parent.scriptDice.DiceStep[s];
			
			switch(curStep.eventType)
			{
				case EventType.KarmaBonus:
				case EventType.KiRecover:
				case EventType.ExpBonus:
					yield return StartCoroutine(luckyCoroutine(curStep));
					break;
			}
			
			if(shaderAlpha != null) {
				shaderAlpha.SetProcess( 1f , 0f , walkTime);
			}
			
			if (s == 0)
			{
				TPos.enabled = true;
				TPos.from = new Vector3(0f, 15f, 0f);
				TPos.to = new Vector3(0f, -15f, 0f);
				TPos.duration = walkTime;
				TPos.style = UITweener.Style.Once;
				TPos.ResetToBeginning();
			}
			
			TScale.enabled = true;
			TScale.from = new Vector3(1f, 1f, 1f);
			TScale.to = new Vector3(1.4f, 1.4f, 1.4f);
			TScale.duration = walkTime;
			TScale.style = UITweener.Style.Once;
			TScale.ResetToBeginning();
			
			yield return new WaitForSeconds(walkTime);

			sslProcess.I.Sound.Play_Sound( 302 );
			
			TPos.transform.localPosition = new Vector3(0f, 0f, 0f);
			TPos.ResetToBeginning();
			TPos.enabled = false;
			
			TScale.transform.localScale = new Vector3(1f, 1f, 1f);
			TScale.ResetToBeginning();
			TScale.enabled = false;
			
			int step = 0;
			
			DungeonData _dungeonData =  Dorvaria.Japan.DB_Dungeon.I.InDungeon.GetDungeonData();
			
			if( _dungeonData != null )
			{
				step = _dungeonData.RoomNo - parent.scriptDice.DiceStep.Count + (s + 1);
			}
			
			parent.scriptInfo.SetUpdate( step );
			
			switch(curStep.eventType)
			{
				case EventType.KarmaBonus:
				{
					charRefMain.Karma += curStep.eventValue;
					
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					parent.scriptPSLevel.SetPlayerStatus();
					parent.scriptPSKi.UpdateState();
				}
				break;
				case EventType.KiRecover:
				{
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					parent.scriptPSLevel.SetPlayerStatus();
					parent.scriptPSKi.UpdateState();	
				}
				break;
				case EventType.ExpBonus:
				{
					// Below MLL, exp goes to the character. At MLL it goes to the training trophy,
					// and is dropped when there is none.
					if (playerInfo.MLL != Dorvaria.Japan.DB_Character.O.Level.Value)
					{
						charRefMain.Exp += curStep.eventValue;
					}
					else
					{
						if (playerInfo.MLL == Dorvaria.Japan.DB_Character.O.Level.Value 
						    && charRefTropy != null) {
							charRefTropy.Exp += curStep.eventValue;
						}
					}
					
					if(( s + 1 ) == parent.scriptDice.DiceStep.Count )
					{
						yield return StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					else
					{
						StartCoroutine(parent.scriptExp.AddEvent(curStep, s, parent.scriptDice.DiceStep.Count));
					}
					
					// The character row is chosen by charRefMain.Lv, but the threshold is compared
					// with the Exp read back from DB_Character.
					Dorvaria.Japan.CT_CharExpInfos.Row ExpInfo = Dorvaria.Japan.CT_CharExpInfos.I[charRefMain.Lv];
					TrophyLevelInfos.Record TrophyLvInfo = null;

					if (charRefTropy != null) {
						TrophyLvInfo = Dorvaria.Japan.CT_TrophyLevelInfos.I[charRefTropy.Lv].GetTrophyLevelInfo();
					}
					
					if(ExpInfo.TotalExp + ExpInfo.NextExp <= Dorvaria.Japan.DB_Character.O.GetCharacterRefMainData().Exp && playerInfo.MLL != Dorvaria.Japan.DB_Character.O.Level.Value)
					{
						Dorvaria.Japan.CT_CharExpInfos.Row NextExpInfo = Dorvaria.Japan.DB_Character.GetCurrExpInfo();
						
						// Level and Ki are taken from the exp row that DB_Character now reports as
						// current.
						charRefMain.Lv = (int)NextExpInfo.Lv;
						charRefMain.Ki = (int)NextExpInfo.TotalKi;
						
						parent.scriptPSLevel.SetPlayerStatus();
						parent.scriptPSKi.UpdateState();
						
						parent.flagLevelUp = true;
						
						yield return StartCoroutine(levelUpCoroutine ());
					}
					else if (TrophyLvInfo != null && TrophyLvInfo.NextExp != 0 && TrophyLvInfo.TotalExp != 0
					         && TrophyLvInfo.TotalExp + TrophyLvInfo.NextExp <= charRefTropy.Exp
					         && playerInfo.MLL == Dorvaria.Japan.DB_Character.O.Level.Value)
					{
						charRefTropy.Lv = charRefTropy.Lv + 1;
						// The new level is also written to the entry in the trophy data keyed by
						// TrophyID.
						Dorvaria.Japan.DB_Character.O.TrophyExp.GetCharacterRefTrophyData()[charRefTropy.TrophyID].Lv = charRefTropy.Lv;
						
						yield return StartCoroutine(TrophyLevelUp());
					}
					else
					{
						parent.scriptPSLevel.SetPlayerStatus();
						parent.scriptPSKi.UpdateState();
					}
				}	
				break;
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Clears the walk tweens first, so the encounter starts from the rest position and scale.
	/// </summary>
	public IEnumerator bossCoroutine ()
	{
		if (!isValid)
		{
			yield return null;
		}
		
		TPos.transform.localPosition = new Vector3(0f, 0f, 0f);
		TPos.ResetToBeginning();
		TPos.enabled = false;
		
		TScale.transform.localScale = new Vector3(1f, 1f, 1f);
		TScale.ResetToBeginning();
		TScale.enabled = false;
		
		if (parent.scriptDice.netErrCode == SSL.eErrorCodes.NONE)
		{		
			// Blur starts at 0 and ramps to 200 over walkTime, then goes back to 0 before the
			// encounter is entered.
			shaderBlur.Value = 0f;
			if(shaderBlur != null) {
				shaderBlur.SetProcess( 200f , walkTime);
			}
			
			yield return new WaitForSeconds(walkTime);
			
			shaderBlur.Value = 0f;
			
			parent.scriptEncounter.Enter();
		}
		else
		{
			string inputString = string.Empty;
			
			switch ((SSL.eErrorCodes)parent.scriptDice.netErrCode)
			{
				// Too little Ki opens the Ki popup and leaves the coroutine at once.
				case SSL.eErrorCodes.DungeonMove_KI_NOT_ENOUGH:
				{
					sslProcess.I.Layer.GetDialogAgent().OpenKiFlowPopup();
					yield break;
				}
				default:
				{
					// Any other error code shows a notice with an empty message and localized
					// labels, without waiting for it.
					StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog( inputString , Localization.Get( "common0" ) , null , Localization.Get( "common8" ), SSL.eNpcPopupT.NpcPopup_Tina) );
				}
				break;
			}
		}
		
		yield return null;
	}
    
	/// <summary>
	/// Removes the closed dialog's object from waitStack; a null sender is ignored and leaves the
	/// waiting coroutine blocked.
	/// </summary>
	private void MsgWaitEvent(GameObject sender)
	{
		if (sender != null)
		{
			waitStack.Remove(sender);
		}
	}
}
