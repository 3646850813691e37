/*
 * Shows a card-detail dialog for either an owned inventory entry (Setting) or a bare table card ID
 * (Setting_BasicInfo). Each entry point resets state and widgets through ClearControls, then
 * starts coroutines that fill the card preview, the experience bar and a vertical stack of skill
 * sections. The sections are main/elemental/artifact, passive, hidden, link and story, and each
 * one is pushed down by the running currOffest. ClearControls has to run before every fill,
 * because the stacking moves widgets from their current positions and adds to currOffest instead
 * of setting absolute values. LateUpdate refreshes the remaining-time text once per second for
 * time-limited cards, and the click handlers open follow-up dialogs or toggle the card lock
 * through a server request.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using SSL;
using Table;
using Dorvaria.Japan;
using LitJson;

public class unitDCardInfoPopup : sslDialogUnit
{
	/// <summary>
	/// Prefab instantiated once for the main preview in Initialize, and again for every linked card
	/// placed in the link-skill section.
	/// </summary>
	[SerializeField] private	GameObject 					prefCard			 						= null;
	[SerializeField] private	GameObject 					rootCard											= null;
	/// <summary>
	/// Main-skill slots. Main, Support and Elemental cards use only slot 0, while Artifact cards
	/// use one slot per skill-list row. Slot 0's position is the anchor that ClearControls moves
	/// the other slots and layers back to.
	/// </summary>
	[SerializeField] private	ctrlCardInfoSkillItem[] 	normalSkills										= null;
	/// <summary>
	/// Index 0 is filled from PassiveSkillID and index 1 from PassiveSkillID2. Only index 0 moves
	/// layerPassiveSkill and adds to currOffest.
	/// </summary>
	[SerializeField] private	ctrlCardInfoPassiveItem[] 	PassiveSkills										= null;
	[SerializeField] private	ctrlCardInfoHiddenItem 		hiddenSkill											= null;
	[SerializeField] private	ctrlCardInfoLinkItem 		linkSkill											= null;
	[SerializeField] private	UILabel 					characterStroyDesc									= null;
	[SerializeField] private	UILabel 					illustratorName										= null;
	/// <summary>
	/// Needs at least two entries for SetLockButtonImage to change anything: entry 0 is shown while
	/// unlocked, entry 1 while locked.
	/// </summary>
	[SerializeField] private	UISprite[] 					spritesForLock										= null;
	[SerializeField] private	UIProgressBar 				progressExp											= null;
	[SerializeField] private	UILabel 					labelExp											= null;
	[SerializeField] private	GameObject 					layerLimitTimeInfo									= null;
	[SerializeField] private	UILabel 					lblRestTimeTitle									= null;
	[SerializeField] private	UILabel 					lblRestTime											= null;
	[SerializeField] private	GameObject 					layerPassiveSkill									= null;
	[SerializeField] private	GameObject 					layerHiddenSkill									= null;
	[SerializeField] private	GameObject 					layerLinkSkill										= null;
	[SerializeField] private	GameObject 					layerCharacterStory									= null;
	[SerializeField] private	GameObject 					rootLockBtn											= null;
	[SerializeField] private	UIScrollView 				rootScroll											= null;
	[SerializeField] private	GameObject 					btnRecharge											= null;
	[SerializeField] private	UIButtonManaged 			btnEroEvent											= null;

								/// <summary>
								/// ctrlCard of the preview instantiated in Initialize. Shutdown
								/// releases it before destroying it.
								/// </summary>
								ctrlCard 					layerCard											= null;

								int 						currCardID											= 0;
								/// <summary>
								/// Nonzero only after Setting with an owned card. Zero after
								/// Setting_BasicInfo, which switches UpdateRestTime to table-only
								/// mode and makes Msg_Click_Recharge just re-allow input.
								/// </summary>
								long 						currInventoryIdx									= 0;
								/// <summary>
								/// Target that MsgClickClosePopup notifies through SendMessage with
								/// _callerFunc. Only Setting assigns a non-null value.
								/// </summary>
								GameObject 					_caller 											= null;
								string 						_callerFunc											= string.Empty;
								/// <summary>
								/// Debounce for Msg_Click_Lock. A click at time 10.0 blocks further
								/// clicks until 10.75, given clickTerm 0.75.
								/// </summary>
								float 						nextClickableTime									= 0f;
								float 						clickTerm											= 0.75f;
								/// <summary>
								/// Running height of the sections already placed. Each later
								/// section is moved down by the current value and then adds its own
								/// ContentHeight.
								/// </summary>
								float 						currOffest											= 0f;
								/// <summary>
								/// When true, LateUpdate keeps calling UpdateRestTime.
								/// </summary>
								bool 						isLimitedCard										= false;
								float 						nextUpdateTime										= 0f;
	
								/// <summary>
								/// Data handed to the big-card dialog by SetDialog_BigCardPopup.
								/// While null, that callback only releases input.
								/// </summary>
								InventoryData 				bigData 											= null;
								/// <summary>
								/// Linked-card previews created by the link-skill section. They are
								/// released and removed before each refill and destroyed in
								/// Shutdown.
								/// </summary>
								List<ctrlCard>				_linkedCardObjectList	= new List<ctrlCard>();

								
								/// <summary>
								/// Which event type CheckEnableEro matched, checked in the order
								/// MaxRank, MaxLevel, CardGet. Set to END when none matches.
								/// </summary>
								SSL.eEroEventType			_typeEroEvent;
								SSL.eEroValidType			_typeEroValid;
								/// <summary>
								/// Set by CheckActiveEro. Msg_Click_EroEvent uses it to choose
								/// between the intro popup and a notice.
								/// </summary>
								bool						_actvieEroEvent										= false;

	/// <summary>
	/// Called on close. Only the Setting_BasicInfo overload that takes a callback sets it; the
	/// other entry points reset it to null.
	/// </summary>
	private MyCallback yCallback;

	/// <summary>
	/// Captured in Awake so that ClearControls can put the passive layer back after
	/// SetDetailCardInfo has shifted it.
	/// </summary>
	Vector3 passiveSkillBasePos = Vector3.zero;
	/// <summary>
	/// Link-description extra height already applied to the link layout, at 15 units per line. Each
	/// fill applies only the difference. Three lines and then five lines give addPos 45 and then
	/// 30, not 75.
	/// </summary>
	int linkAddPosApplied = 0;
	/// <summary>
	/// Original lock mode of the Ero button, captured in Awake. CheckActiveEro restores it after a
	/// disabled state has set the mode to None.
	/// </summary>
	SSL.eInputLock _eroLockSupport;

	//------------------------------------------------------------------------------------------------------------------------
	protected override IEnumerator Start()
	{
		// Base setup has to finish first. The demo fill below runs only in the CardInfoMainMenu
		// layout; in other layouts the dialog waits for Setting calls.
		yield return StartCoroutine(base.Start());
		if(sslProcess.I.Layer.GetLayoutType() != eLayOutInst.CardInfoMainMenu)
		{
			yield break;
		}
		
		// 순서가 중요함
		if(true == sslProcess.I.isDataReadyEnable)
		{
			yield return StartCoroutine(Initialize());
			Setting_BasicInfo(102000);		// 기본 정보 예시 셋팅
		}
		else
		{
			// Initialize and Setting_BasicInfo read table data, so both paths wait for the
			// data-ready flag, polling it every 0.25 seconds.
			while(false == sslProcess.I.isDataReadyEnable)
			{
				yield return new WaitForSeconds(0.25f);
			}
			
			yield return StartCoroutine(Initialize());
			Setting_BasicInfo(102000);		// 기본 정보 예시 셋팅
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public override void GotoTop() 										{ base.GotoTop(); }
	/// <summary>
	/// Hides the link deck markers and slot backs, then instantiates the preview under rootCard. It
	/// registers the magnifier click on the preview and shifts the preview's panels into the
	/// dialog's depth range.
	/// </summary>
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());

		foreach ( GameObject objectInDeck in linkSkill.SprLinkCardInDeck )
			objectInDeck.SetActive(false);
		foreach ( GameObject objSlotBack in linkSkill.SkillLink_Slot_Back )
			objSlotBack.SetActive(false);

		GameObject InstCard = NGUITools.AddChild(rootCard, prefCard);
		layerCard = InstCard.gameObject.GetComponent<ctrlCard>();
		if(null != layerCard)
		{
			layerCard.RegistryClickEvent(gameObject, "Msg_Click_Magnifier");
			// Puts the preview's click button under the ManagedEventDialog input lock.
			layerCard.selectCollider.GetComponent<UIButtonManaged>().m_LockSupport = SSL.eInputLock.ManagedEventDialog;
		}
		
		// depth 설정
		UIPanel rootParentsPanel = rootCard.transform.parent.gameObject.GetComponent<UIPanel>();
		if(null != rootParentsPanel)
		{
			UIPanel[] childrensPanel = InstCard.GetComponentsInChildren<UIPanel>();
			foreach(UIPanel panel in childrensPanel)
			{
				// Adds the parent panel's depth to each child panel, so a preview panel with depth
				// 2 under a parent with depth 10 ends at depth 12.
				panel.depth += rootParentsPanel.depth;
			}
		}

		// The Android back button closes this popup, and Shutdown removes the handler.
		Dorvaria.Japan.AndroidManager.I.SetBackButtonAction(MsgClickClosePopup);
		yield return null;
	}

	/// <summary>
	/// Each preview is released before its GameObject is destroyed. The linked-card list is nulled
	/// after clearing, and the back-button action is removed before base shutdown runs.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		// 외형에 대한 정리
		yield return StartCoroutine(layerCard.Release());
		Destroy(layerCard.gameObject);
	
		foreach( ctrlCard linkCard in _linkedCardObjectList )
		{
			yield return StartCoroutine(linkCard.Release());
			Destroy(linkCard.gameObject);
		}
		_linkedCardObjectList.Clear(); _linkedCardObjectList = null;


		Dorvaria.Japan.AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}

	//------------------------------------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		// Captured before any fill moves the passive layer.
		passiveSkillBasePos = layerPassiveSkill.transform.localPosition;
		_eroLockSupport = btnEroEvent.m_LockSupport;
		// Only logs an error, and Awake carries on anyway.
		if(normalSkills == null || 0 >= normalSkills.Length || null == linkSkill)
		{
			Debug.LogError("unitDCardPopup is not Valid");
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	void LateUpdate()
	{
		// Throttles the countdown to once per second. A frame at time 12.3 updates and then skips
		// every frame until 13.3.
		if(false == isLimitedCard) 				return;
		if(nextUpdateTime > Time.time)			return;
		nextUpdateTime = Time.time+1f;
		
		UpdateRestTime();
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	void ClearControls()
	{
		// Empties and hides every skill slot. Slots other than 0 go back to slot 0's position,
		// because the Artifact fill offsets each slot from where it currently is.
		for(int i=0; i<normalSkills.Length; i++)
		{
			normalSkills[i].SkillMain_Contents.text 		= string.Empty;
			normalSkills[i].SkillMain_Desc.text 			= string.Empty;
			normalSkills[i].SkillIcon_Main.gameObject.SetActive(false);
			normalSkills[i].gameObject.SetActive(false);
			if(0 != i)
			{
				normalSkills[i].gameObject.transform.localPosition = normalSkills[0].gameObject.transform.localPosition;
			}
		}
		
		// Reset so that the section stacking in SetDetailCardInfo starts from zero.
		currOffest = 0f;
		layerHiddenSkill.SetActive(false);
		layerPassiveSkill.SetActive(false);
		// The passive layer returns to its captured base rather than slot 0, because its fill
		// offsets by currOffest minus 147.
		layerPassiveSkill.transform.localPosition = passiveSkillBasePos;
		layerHiddenSkill.transform.localPosition = normalSkills[0].gameObject.transform.localPosition;
		
		linkSkill.SkillLink_Contents.text 				= string.Empty;
		linkSkill.SkillLink_Desc.text 					= string.Empty;
		linkSkill.SkillIcon_Link.gameObject.SetActive(false);
		foreach (GameObject obj in linkSkill.CardSlot_Linked)
			obj.SetActive(false);
		foreach ( GameObject objSlotBack in linkSkill.SkillLink_Slot_Back )
			objSlotBack.SetActive(false);
		if(null != spritesForLock)
		{
			foreach ( UISprite sprite in spritesForLock )
				sprite.gameObject.SetActive(false);
		}
		
		// The link and story layers also return to slot 0's position, which is the baseline their
		// fills subtract currOffest from.
		layerLinkSkill.gameObject.transform.localPosition = normalSkills[0].gameObject.transform.localPosition;
		
		characterStroyDesc.text							= string.Empty;
		layerCharacterStory.gameObject.transform.localPosition = normalSkills[0].gameObject.transform.localPosition;

		progressExp.value								= 0f;
		progressExp.gameObject.SetActive(false);
		labelExp.text 									= string.Empty;

		layerLimitTimeInfo.SetActive(false);
		lblRestTimeTitle.text							= string.Empty;
		lblRestTime.text								= string.Empty;

		// The recharge button stays hidden until UpdateRestTime decides to show it.
		if(null != btnRecharge) btnRecharge.gameObject.SetActive(false);
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	IEnumerator SetCardOptions(InventoryData data)
	{
		// Sets the lock image and the experience bar for an owned card. It exits early on null
		// data, a missing card row, or no experience row for the card's (Grade, Level) pair.
		if(data == null) yield break;
		SetLockButtonImage(data.IsLock);
		
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.CardID];
		if(null == cardInfo) yield break;

		if(null == cardInfo) yield break;
		// The experience row is keyed by the card's grade together with its current level.
		CT_CardExpInfos.Row cardExpInfo = CT_CardExpInfos.I.Find(new string[]{"Grade", "Level"}, new object[]{cardInfo.Grade, data.Lv});
		
		if(null == cardExpInfo)
		{
			progressExp.gameObject.SetActive(false);
			yield break;
		}

		// For Main and Support cards the bar shows progress within the current level. With Exp
		// 1250, TotalExp 1000 and NextExp 500, the rate is 250 / 500 = 0.5. Grade 0 or NextExp 0
		// shows a full bar.
		float expRate = 0f;
		if(data.GetCardInfo().ItemType == Table.Enumerations.ItemType.Main || data.GetCardInfo().ItemType == Table.Enumerations.ItemType.Support)
		{
			labelExp.gameObject.SetActive(true);
			if(0 != cardExpInfo.Grade && 0 != cardExpInfo.NextExp)
			{
				expRate = (float)(data.Exp - cardExpInfo.TotalExp) / cardExpInfo.NextExp;
			}
			else
			{
				expRate = 1f;
			}
		}
		else
		{
			// Other item types show a full bar with no number label.
			expRate = 1f;
			labelExp.gameObject.SetActive(false);
		}

		progressExp.gameObject.SetActive(true);
		progressExp.value = expRate;
	
		// NextExp 0 shows TotalExp over itself. Otherwise the example above reads "250 / 500", and
		// a grade-0 row shows NextExp over NextExp.
		if(0 == cardExpInfo.NextExp)
		{
			labelExp.text =  string.Format("{0} / {1}", cardExpInfo.TotalExp, cardExpInfo.TotalExp);
		}
		else
		{
			labelExp.text =  string.Format("{0} / {1}", (0 != cardExpInfo.Grade) ? data.Exp - (int)cardExpInfo.TotalExp : (int)cardExpInfo.NextExp, cardExpInfo.NextExp);
		}
		yield return null;
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	IEnumerator SetDetailCardInfo(InventoryData inventoryData)
	{
		// Resolves the table row for the inventory card and delegates to the row overload.
		if(inventoryData == null) yield break;
		
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[inventoryData.CardID];
		if(null == cardInfo) yield break;

		yield return StartCoroutine(SetDetailCardInfo(cardInfo));

		yield return null;
	}

	//------------------------------------------------------------------------------------------------------------------------
	IEnumerator SetDetailCardInfo(CT_CardInfos.Row cardInfo)
	{
		// Builds the skill stack for a card row. Previous linked cards are released first. The
		// ItemType switch then fills the main section, and passive, hidden, link and story follow
		// in that fixed order, each placed by currOffest. Reordering these blocks changes the
		// layout.
		if(null == cardInfo) yield break;

		foreach( ctrlCard oldLinkCard in _linkedCardObjectList )
		{
			yield return StartCoroutine(oldLinkCard.Release());
			RemoveChild(oldLinkCard.gameObject);
		}
		_linkedCardObjectList.Clear();
		
		// Read once. In the Deck layout it switches the in-deck check to the edited deck and hides
		// the experience bar at the end.
		eLayOutInst currLayout = sslProcess.I.Layer.GetLayoutType();
	
		switch(cardInfo.ItemType)
		{
			case Table.Enumerations.ItemType.Main:
				{
					// Follows the chain skill group, first skill-list row, skill row. The label
					// combines the name with the localized skill text, and the icon comes from the
					// skill-effect row.
					int generalSkillID = cardInfo.GeneralSkillID;
					CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
					CT_SkillInfos.Row activeSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];

					if(null != activeSkillInfo && 1 <= normalSkills.Length && null != normalSkills[0])
					{
						normalSkills[0].SkillMain_Contents.text 		= activeSkillInfo.Name + ":" + Localization.Get(activeSkillInfo.SkillText);
						
						normalSkills[0].SkillMain_Desc.text 			= CT_SkillDescription.I.GetSkillDescription(activeSkillInfo);
						
						CT_SkillEffectInfos.Row skillEffectInfo 		= CT_SkillEffectInfos.I[activeSkillInfo.SkillEffectID];
						
						normalSkills[0].SkillIcon_Main.gameObject.SetActive(true);
						normalSkills[0].SkillIcon_Main.atlas	= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);;
						normalSkills[0].SkillIcon_Main.spriteName	= skillEffectInfo.SkillIcon;
						normalSkills[0].gameObject.SetActive(true);
						currOffest += normalSkills[0].ContentHeight;
					}
					break;
				}
			case Table.Enumerations.ItemType.Support:
				{
					// Support cards are filled exactly like Main cards.
					int generalSkillID = cardInfo.GeneralSkillID;
					CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
					CT_SkillInfos.Row activeSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];
					
					if(null != activeSkillInfo && 1 <= normalSkills.Length && null != normalSkills[0])
					{
						normalSkills[0].SkillMain_Contents.text 		= activeSkillInfo.Name + ":" + Localization.Get(activeSkillInfo.SkillText);
						
						normalSkills[0].SkillMain_Desc.text 			= CT_SkillDescription.I.GetSkillDescription(activeSkillInfo);
						
						CT_SkillEffectInfos.Row skillEffectInfo 		= CT_SkillEffectInfos.I[activeSkillInfo.SkillEffectID];
						
						normalSkills[0].SkillIcon_Main.gameObject.SetActive(true);
						normalSkills[0].SkillIcon_Main.atlas	= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);;
						normalSkills[0].SkillIcon_Main.spriteName	= skillEffectInfo.SkillIcon;
						normalSkills[0].gameObject.SetActive(true);
						currOffest += normalSkills[0].ContentHeight;
					}
					break;
				}
			case Table.Enumerations.ItemType.Elemental:
				{
					// The elemental row is looked up by the skill-list SkillID. A description such
					// as "Attack +{Value}%" with Value 10 becomes "Attack +10%".
					int generalSkillID = cardInfo.GeneralSkillID;
					CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
					CT_ElementalSkillInfos.Row elementalSkillInfo = CT_ElementalSkillInfos.I.Find("ElementalSkillID", skillListInfo.SkillID);

					if(null != elementalSkillInfo && 1 <= normalSkills.Length && null != normalSkills[0])
					{
						normalSkills[0].SkillMain_Contents.text = elementalSkillInfo.Name;
						
						normalSkills[0].SkillMain_Desc.text 
						= elementalSkillInfo.Description.Replace("{Value}", elementalSkillInfo.Value.ToString());

						normalSkills[0].SkillIcon_Main.gameObject.SetActive(true);
						normalSkills[0].SkillIcon_Main.atlas	= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
						normalSkills[0].SkillIcon_Main.spriteName	= elementalSkillInfo.Image;

						if(null != normalSkills[0].SkillAddRateRoot)
						{
							normalSkills[0].SkillAddRateRoot.SetActive(true);
						}

						// 속성별 우위성.
						if(null != normalSkills[0].TitleSkillAddRate && null != normalSkills[0].DescSkillAddRate)
						{
							normalSkills[0].TitleSkillAddRate.gameObject.SetActive(true);
							normalSkills[0].TitleSkillAddRate.text 			= Localization.Get("PE0411");
							
							normalSkills[0].DescSkillAddRate.gameObject.SetActive(true);
							normalSkills[0].DescSkillAddRate.text 			= elementalSkillInfo.RateDescription;					
						}
						else
						{
							if(null != normalSkills[0].TitleSkillAddRate)
								normalSkills[0].TitleSkillAddRate.gameObject.SetActive(false);
							
							if(null != normalSkills[0].DescSkillAddRate)
								normalSkills[0].DescSkillAddRate.gameObject.SetActive(false);

						}
						

						normalSkills[0].gameObject.SetActive(true);
						currOffest += normalSkills[0].ContentHeight;
					}
					break;
				}
			case Table.Enumerations.ItemType.Artifact:
				{
					// Finds returns every row of the skill group, and the fill needs at least as
					// many slots as rows. The loop breaks after the last row.
					int generalSkillID = cardInfo.GeneralSkillID;
					List<CT_SkillListInfos.Row> skillListInfoRList = CT_SkillListInfos.I.Finds("SkillGroupID", generalSkillID);

					if(null != skillListInfoRList && 0 < skillListInfoRList.Count && null != normalSkills && normalSkills.Length >= skillListInfoRList.Count)
					{
						for(int i=0; i<normalSkills.Length; i++)
						{
							CT_ArtifactSkillInfos.Row artiSkillInfosR = CT_ArtifactSkillInfos.I[skillListInfoRList[i].SkillID];
							
							normalSkills[i].SkillMain_Contents.text = artiSkillInfosR.Name;
							
							normalSkills[i].SkillMain_Desc.text 
							= artiSkillInfosR.Description.Replace("{Value}", artiSkillInfosR.Value.ToString());
							
							normalSkills[i].SkillIcon_Main.gameObject.SetActive(true);
							normalSkills[i].SkillIcon_Main.atlas	= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
							normalSkills[i].SkillIcon_Main.spriteName	= artiSkillInfosR.Image;
							
							// Slot i moves down by i times its own height from slot 0's position.
							// With a height of 100, slots sit at y, y-100 and y-200, and
							// currOffest grows by slot 0's height per row.
							Vector3 pos = normalSkills[i].gameObject.transform.localPosition;
							pos.y = pos.y - normalSkills[i].ContentHeight * i;
							normalSkills[i].gameObject.transform.localPosition = pos;
							normalSkills[i].gameObject.SetActive(true);
							currOffest += normalSkills[0].ContentHeight;

							if((i + 1) >= skillListInfoRList.Count)
							{
								break;
							}
						}
					}
					break;
				}
			// Materials leave currOffest at zero going into the passive section.
			case Table.Enumerations.ItemType.Material:
				// nothing to do
				break;
			default:
				break;
		}
		
		// The passive layer moves down by currOffest minus 147 from its base. With currOffest 200
		// it drops 53, and with 0 it rises 147.
		if(0 != cardInfo.PassiveSkillID)
		{
			int generalSkillID = cardInfo.PassiveSkillID;
			CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
			CT_SkillInfos.Row PassiveSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];
			
			if(null != PassiveSkillInfo)
			{	
				PassiveSkills[0].SkillPassive_Contents.text 		= PassiveSkillInfo.Name;
				
				PassiveSkills[0].SkillPassive_Desc.text 			= CT_SkillDescription.I.GetSkillDescription(PassiveSkillInfo);

                PassiveSkills[0].SkillPassive_Name.text = Localization.Get("unitDCardInfoPopup000");

				CT_SkillEffectInfos.Row skillEffectInfo 			= CT_SkillEffectInfos.I[PassiveSkillInfo.SkillEffectID];
				
				PassiveSkills[0].SkillIcon_Passive.gameObject.SetActive(true);
				PassiveSkills[0].SkillIcon_Passive.atlas		= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
				PassiveSkills[0].SkillIcon_Passive.spriteName	= skillEffectInfo.SkillIcon;
				
				Vector3 PassiveSkillPos = layerPassiveSkill.gameObject.transform.localPosition;
				PassiveSkillPos.y =  PassiveSkillPos.y - (currOffest - 147f);
				layerPassiveSkill.gameObject.transform.localPosition = PassiveSkillPos;
				
				layerPassiveSkill.gameObject.SetActive(true);
				currOffest += PassiveSkills[0].ContentHeight;
			}
		}
		// The second passive fills PassiveSkills[1] but moves no layer and leaves currOffest
		// unchanged.
		if(0 != cardInfo.PassiveSkillID2)
		{
			int generalSkillID = cardInfo.PassiveSkillID2;
			CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
			CT_SkillInfos.Row PassiveSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];
			
			if(null != PassiveSkillInfo)
			{				
				PassiveSkills[1].gameObject.SetActive(true);
				PassiveSkills[1].SkillPassive_Contents.text 		= PassiveSkillInfo.Name;
				PassiveSkills[1].SkillPassive_Desc.text 			= CT_SkillDescription.I.GetSkillDescription(PassiveSkillInfo);
				CT_SkillEffectInfos.Row skillEffectInfo 			= CT_SkillEffectInfos.I[PassiveSkillInfo.SkillEffectID];
				
				PassiveSkills[1].SkillIcon_Passive.gameObject.SetActive(true);
				PassiveSkills[1].SkillIcon_Passive.atlas		= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
				PassiveSkills[1].SkillIcon_Passive.spriteName	= skillEffectInfo.SkillIcon;
			}
		}
	
		// The hidden layer drops by currOffest from slot 0's position and then adds its own
		// height.
		if ( 0 != cardInfo.HiddenSkillID )
		{
			int generalSkillID = cardInfo.HiddenSkillID;
			CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
			CT_SkillInfos.Row hiddenSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];
			
			if(null != hiddenSkillInfo)
			{
				hiddenSkill.SkillHidden_Contents.text 				= hiddenSkillInfo.Name + " : " + Localization.Get(hiddenSkillInfo.SkillText);
				hiddenSkill.SkillHidden_Desc.text 					= CT_SkillDescription.I.GetSkillDescription(hiddenSkillInfo);
				CT_SkillEffectInfos.Row skillEffectInfo 			= CT_SkillEffectInfos.I[hiddenSkillInfo.SkillEffectID];
				
				hiddenSkill.SkillIcon_Hidden.gameObject.SetActive(true);
				hiddenSkill.SkillIcon_Hidden.atlas				= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
				hiddenSkill.SkillIcon_Hidden.spriteName			= skillEffectInfo.SkillIcon;
				
				Vector3 hiddenSkillPos = layerHiddenSkill.gameObject.transform.localPosition;
				hiddenSkillPos.y =  hiddenSkillPos.y - currOffest;
				layerHiddenSkill.gameObject.transform.localPosition = hiddenSkillPos;
				
				layerHiddenSkill.gameObject.SetActive(true);
				currOffest += hiddenSkill.ContentHeight;
			}
		}
	
		// The deck layout script is looked up only in the Deck layout. When it is absent, the
		// leader deck is used below.
		layoutDeck deckScript = null;
		if(SSL.eLayOutInst.Deck == currLayout)
		{
			deckScript = FindObjectOfType(typeof(layoutDeck)) as layoutDeck;
		}
		
		if(0 != cardInfo.LinkSkillID)
		{
			int generalSkillID = cardInfo.LinkSkillID;
			CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find("SkillGroupID", generalSkillID);
			CT_SkillInfos.Row linkSkillInfo = CT_SkillInfos.I[skillListInfo.SkillID];
			List<CT_LinkListInfos.Row> linkListInfo = CT_LinkListInfos.I.Finds("LinkListID", linkSkillInfo.LinkListID);

			linkSkill.SkillLink_Contents.text = linkSkillInfo.Name + " : " + Localization.Get(linkSkillInfo.SkillText);
			linkSkill.SkillLink_Desc.text =
				CT_SkillDescription.I.GetSkillDescription(linkSkillInfo);

			// Extra description height is 15 units per line. Only the change since the last fill
			// is applied to the sub-info offset, the box, the second description and
			// ContentHeight, so refills don't accumulate.
			var addLine = linkSkill.SkillLink_Desc.maxLineCount;
			var addPos = addLine * 15 - linkAddPosApplied;
			linkAddPosApplied = addLine * 15;

			// position setting
			{
				var vec = linkSkill.SubInfo_Link.transform.localPosition;
				vec.y -= addPos;
				linkSkill.SubInfo_Link.transform.localPosition = vec;

				vec = linkSkill.SubInfo_LinkBox.size;
				vec.y += addPos;
				linkSkill.SubInfo_LinkBox.size = vec;
				
				vec = linkSkill.SubInfo_LinkBox.center;
				// The box size grows by addPos around its center, so moving the center down by
				// half of that keeps the top edge fixed and extends only the bottom.
				vec.y -= addPos * 0.5f;
				linkSkill.SubInfo_LinkBox.center = vec;

				vec = linkSkill.SkillLink_Desc2.transform.localPosition;
				vec.y -= addPos;
				linkSkill.SkillLink_Desc2.transform.localPosition = vec;

				linkSkill.ContentHeight += addPos;

			}

			CT_SkillEffectInfos.Row skillEffectInfo =
					CT_SkillEffectInfos.I[linkSkillInfo.SkillEffectID];

			linkSkill.SkillIcon_Link.gameObject.SetActive(true);
			linkSkill.SkillIcon_Link.atlas	= sslProcess.I.Layer.GetBundleAsset<UIAtlas>(ePathT.Atlas, sslResourceManager.ATLAS_ICONS, true);
			linkSkill.SkillIcon_Link.spriteName	= skillEffectInfo.SkillIcon;

			// Both maps are keyed by linked card ID, and the shown card's own ID is skipped in
			// every loop.
			Dictionary<int, bool> linkedCardListInDeck 		= new Dictionary<int, bool>();
			Dictionary<int, bool> linkedCardListInInventory	= new Dictionary<int, bool>();

			// 덱에 적혀있는지를 확인한다.
			if(null != deckScript)
			{
				// In the Deck layout, each link member is flagged by whether the edited deck
				// contains its card ID.
				Dictionary<int, InventoryData> InvenDataListInDeck = RO_Deck.GetCardIDListInDeck(deckScript.DIC_EDITED_DECK);
				for (int i = 0; i < linkListInfo.Count; i++)
				{
					if ( cardInfo.CardID == linkListInfo[i].CardID )		continue;
					if(true == InvenDataListInDeck.ContainsKey((int)linkListInfo[i].CardID))
					{
						linkedCardListInDeck.Add((int)linkListInfo[i].CardID, true);
					}
					else
					{
						linkedCardListInDeck.Add((int)linkListInfo[i].CardID, false);
					}
				}
				
				
			}
			else
			{
				// Otherwise each leader-deck slot is compared with the link members. Each member
				// gets a false entry when it is first seen, and a match sets it true and ends the
				// scan for that slot.
				Dictionary<DeckSlotNum, InventoryData> leaderDeck = RO_Deck.GetLeader().GetInventorys();

				foreach ( var item in leaderDeck)
				{
					for (int i = 0; i < linkListInfo.Count; i++)
					{
						if ( cardInfo.CardID == linkListInfo[i].CardID )		continue;
						if ( linkedCardListInDeck.ContainsKey((int)linkListInfo[i].CardID) == false )
						{
							linkedCardListInDeck.Add((int)linkListInfo[i].CardID, false);
						}
						
						if(item.Value.CardID == linkListInfo[i].CardID)
						{
							linkedCardListInDeck[(int)linkListInfo[i].CardID] = true;
							break;
						}
					}
				}
			}
			
			// 인벤에 있는지를 확인
			for (int i = 0; i < linkListInfo.Count; i++)
			{
				// A member counts as owned when RO_Card.GetCardFromCardID returns a non-null card
				// for its ID.
				if ( cardInfo.CardID == linkListInfo[i].CardID )		continue;
				if(null != RO_Card.GetCardFromCardID((int)linkListInfo[i].CardID))
				{
					linkedCardListInInventory.Add((int)linkListInfo[i].CardID, true);
				}
				else
				{
					linkedCardListInInventory.Add((int)linkListInfo[i].CardID, false);
				}
			}

			// This scale factor is applied to all three visual states of each linked-card preview.
			Vector3 size = new Vector3(0.3116f, 0.3116f, 0.0f);
			for (int i = 0; i < linkListInfo.Count; i++)
			{
				if ( cardInfo.CardID == linkListInfo[i].CardID )		continue;
				// The linked card at list index i goes into slot i, so the skipped self entry
				// leaves its slot empty.
				GameObject InstLinkCard = AddChild(linkSkill.CardSlot_Linked[i], prefCard);
				if(InstLinkCard != null)
				{
					var linkCard = InstLinkCard.gameObject.GetComponent<ctrlCard>();
					linkCard.visibleInvalid.transform.localScale = size;
					linkCard.visibleLoaded.transform.localScale = size;
					linkCard.visibleLoading.transform.localScale = size;

					linkSkill.CardSlot_Linked[i].SetActive(true);
					// Each linked preview is restored and set to level 1, with touch disabled.
					yield return StartCoroutine(linkCard.Restore());
					yield return StartCoroutine(linkCard.CardSetting((int)linkListInfo[i].CardID, 1));
					linkCard.SetTouchEnble(false);					
					_linkedCardObjectList.Add(linkCard);
					// The in-deck marker follows the deck flag. The inventory flag is set only for
					// cards that are not in the deck.
					bool bactive = linkedCardListInDeck[(int)linkListInfo[i].CardID];
					linkSkill.SprLinkCardInDeck[i].SetActive(bactive);
					if(false == bactive)
					{
						linkCard.HaveInInventory = linkedCardListInInventory[(int)linkListInfo[i].CardID];
					}
				}
			}

			// The link layer drops by currOffest, and its ContentHeight already includes this
			// fill's addPos.
			Vector3 linkSkillPos = layerLinkSkill.gameObject.transform.localPosition;
			linkSkillPos.y =  linkSkillPos.y - currOffest;
			
			layerLinkSkill.gameObject.transform.localPosition = linkSkillPos;
			
			currOffest += linkSkill.ContentHeight;
		}
		else
		{
			// Without a link skill, currOffest stays unchanged, so the story sits directly after
			// the hidden section.
			layerLinkSkill.SetActive(false);
		}
		
		// The story layer is positioned even when the card has no story ID.
		Vector3 storyPos = layerCharacterStory.gameObject.transform.localPosition;
		storyPos.y =  storyPos.y - currOffest;
		layerCharacterStory.gameObject.transform.localPosition = storyPos;
	
		if(0 != cardInfo.CardStoryID)
		{
			CT_CardStoryIdInfos.Row dataStory = CT_CardStoryIdInfos.I[cardInfo.CardStoryID];
			if(null != dataStory)
			{
				characterStroyDesc.text = dataStory.Description;
				if(null != illustratorName)
				{
					// The illustrator label is formatted from a localized template only when
					// Illust is non-empty.
					if(0 < dataStory.Illust.Length)
					{
						illustratorName.text = string.Format(Localization.Get("unitDCardInfoPopup001"), dataStory.Illust);
					}
					else
					{
						illustratorName.text = string.Empty;
					}
				}
			}
		}
		
		// The scroll view is refreshed after its contents have moved.
		if(null != rootScroll)
		{
			rootScroll.UpdatePosition();
		}

		// In the Deck layout the experience bar ends hidden, whatever SetCardOptions set.
		progressExp.gameObject.SetActive(currLayout != eLayOutInst.Deck);
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	void SetLockButtonImage(bool isLock)
	{
		// Entry 0 shows while unlocked and entry 1 while locked. Both paths re-allow event-dialog
		// clicks.
		bool isLockNeedTo = true;
		if(null == spritesForLock || 2 > spritesForLock.Length)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
			return;
		}

		spritesForLock[0].gameObject.SetActive(!isLock);
		spritesForLock[1].gameObject.SetActive(isLockNeedTo == isLock);
		
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}

    //------------------------------------------------------------------------------------------------------------------------
    public void ButtonClickAllow()
	{
		// Called by name through Invoke 0.5 seconds after each fill.
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	IEnumerator SetCardInfo(InventoryData inventoryData)
	{
		// Runs in order: experience and lock options, the skill stack, then the preview. A
		// time-limited card turns on the countdown, and UpdateRestTime may show the recharge
		// button again.
		currCardID		= inventoryData.CardID;
		if(inventoryData == null) yield break;
		yield return StartCoroutine(SetCardOptions(inventoryData));
		yield return StartCoroutine(SetDetailCardInfo(inventoryData));

		if(null != layerCard)
		{
			yield return StartCoroutine(layerCard.Restore());
			yield return StartCoroutine(layerCard.CardSetting(inventoryData, null));
		}

		Invoke("ButtonClickAllow", 0.5f);

		if(null != btnRecharge)
		{
			btnRecharge.SetActive(false);
		}

		if(true == SSLUtil.IsTimeLimitCard(inventoryData))
		{
			isLimitedCard = true;
			layerLimitTimeInfo.SetActive(true);
			UpdateRestTime();
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	IEnumerator SetCardInfo_BaseInfo(CT_CardInfos.Row cardInfosR, int cardLv=1)
	{
		// Table-only fill. DurationType values 2 through 5 count as limited, and the experience
		// widgets stay hidden.
		if(null == cardInfosR) yield break;
		
		isLimitedCard = (1 < (int)cardInfosR.DurationType && 6 > (int)cardInfosR.DurationType);
		
		yield return StartCoroutine(SetDetailCardInfo(cardInfosR));
		
		if(null != layerCard)
		{
			yield return StartCoroutine(layerCard.Restore());
			yield return StartCoroutine(layerCard.CardSetting((int)cardInfosR.CardID, cardLv));
		}

		labelExp.gameObject.SetActive(false);
		progressExp.gameObject.SetActive(false);

		Invoke("ButtonClickAllow", 0.5f);

		if(null != btnRecharge)
		{
			btnRecharge.SetActive(false);
		}

		layerLimitTimeInfo.SetActive(isLimitedCard);
		if(true == isLimitedCard)
		{
			UpdateRestTime();
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	void UpdateRestTime()
	{
		// Has two modes. An owned entry is re-read on every tick, so changes to ExpireTime or
		// ExtendCount show up. Table-only mode shows just a title.
		if(0 != currInventoryIdx)
		{
			InventoryData inventoryData = RO_Card.GetInventory(currInventoryIdx, DB_Account.I.MID);
			if(null == inventoryData)		return;
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[inventoryData.CardID];
			string strTitle = Localization.Get("unitDCardInfoPopup002");

			if(null != cardInfo)
			{
				// The title depends on DurationType. For StackDuration: a zero limit uses one
				// template. Remaining extensions show a count, so limit 3 with ExtendCount 1 shows
				// 2. Exhausted extensions use the Duration template. A missing record uses yet
				// another template.
				if(Enumerations.DurationType.Season == cardInfo.DurationType)
				{
					strTitle =Localization.Get("unitDCardInfoPopup003");
				}
				else if(Enumerations.DurationType.Duration == cardInfo.DurationType || Enumerations.DurationType.StackDuration == cardInfo.DurationType)
				{
					if(Enumerations.DurationType.Duration == cardInfo.DurationType)
					{
						strTitle = string.Format(Localization.Get("unitDCardInfoPopup004"), strTitle);

					}
					else if(Enumerations.DurationType.StackDuration == cardInfo.DurationType)
					{
						Table.CardDurationInfos.Record cardInfoRecode = sslProcess.I.Table.dicCardDurationInfos.Get((int)cardInfo.CardID);
						if(null != cardInfoRecode)
						{
							if(0 == cardInfoRecode.ExtendLimitCount)
							{
								strTitle = string.Format(Localization.Get("unitDCardInfoPopup005"), strTitle);
							}
							else if(inventoryData.ExtendCount + 1 <= cardInfoRecode.ExtendLimitCount)
							{
								strTitle = string.Format(Localization.Get("unitDCardInfoPopup006"), strTitle, cardInfoRecode.ExtendLimitCount - inventoryData.ExtendCount);
							}
							else
							{
								strTitle = string.Format(Localization.Get("unitDCardInfoPopup004"), strTitle);
							}
						}
						else
						{
							strTitle = string.Format(Localization.Get("unitDCardInfoPopup007"), strTitle);
						}

					}

					// Remaining time is measured against server time, not the device clock.
					TimeSpan remainExpireTime = inventoryData.ExpireTime - DB_Result.I.ServerTime;				
					string strTime = string.Empty;

					// A past expiry gives all components zero or below, so the expired text is
					// shown.
					if(0 >= remainExpireTime.Days && 0 >= remainExpireTime.Hours && 0 >= remainExpireTime.Minutes && 0 >= remainExpireTime.Seconds)
					{
						strTime = Localization.Get("unitDCardInfoPopup014");
					}
					else
					{
						// Joins days, hours and minutes. A leftover under one minute shows as one
						// minute, so 0m 40s reads as 1 minute and 2h 0m 30s reads as 2 hours 1
						// minute.
						if(0 < remainExpireTime.Days)
						{
							strTime = string.Format(Localization.Get("unitDCardInfoPopup008"), remainExpireTime.Days);
						}

						if(0 < remainExpireTime.Hours)
						{
							if(string.IsNullOrEmpty(strTime))
								strTime = string.Format(Localization.Get("unitDCardInfoPopup009"), remainExpireTime.Hours);
							else
								strTime = string.Format(Localization.Get("unitDCardInfoPopup010"), strTime, remainExpireTime.Hours);
						}
						
						if(0 < remainExpireTime.Minutes)
						{
							if(string.IsNullOrEmpty(strTime))
								strTime = string.Format(Localization.Get("unitDCardInfoPopup011"), remainExpireTime.Minutes);
							else
								strTime = string.Format(Localization.Get("unitDCardInfoPopup012"), strTime, remainExpireTime.Minutes);
						}
						else if(0 < remainExpireTime.Seconds)		// 1분 이하로 남았을때
						{
							if(string.IsNullOrEmpty(strTime))
								strTime = string.Format(Localization.Get("unitDCardInfoPopup011"), remainExpireTime.Minutes+1);
							else
								strTime = string.Format(Localization.Get("unitDCardInfoPopup012"), strTime, remainExpireTime.Minutes+1);
						}
					}

					lblRestTime.gameObject.SetActive(true);
					lblRestTime.text = strTime;
				}

				lblRestTimeTitle.text = strTitle;
			}

			// Recharge is offered only for time-limited StackDuration cards with extensions left.
			// With limit 3, ExtendCount 2 passes (3 ≤ 3) but ExtendCount 3 does not.
			if(null != btnRecharge)
			{
				bool bRecharge = false;
				if(true == SSLUtil.IsTimeLimitCard(inventoryData) && cardInfo.DurationType == Enumerations.DurationType.StackDuration)
				{
					Table.CardDurationInfos.Record cardInfoRecode = sslProcess.I.Table.dicCardDurationInfos.Get(inventoryData.CardID);

					if(null != cardInfoRecode)
					{
						if(inventoryData.ExtendCount + 1 <= cardInfoRecode.ExtendLimitCount)
						{
							bRecharge = true;
						}
					}
				}

				btnRecharge.SetActive(bRecharge);
			}
		}
		else
		{
			// Table-only cards with DurationType 2 through 5 get a title only, and the time label
			// is hidden because there is no expiry.
			if(0 != currCardID)
			{
				CT_CardInfos.Row cardInfo = CT_CardInfos.I[currCardID];
				if(null == cardInfo || 1 >= (int)cardInfo.DurationType || 6 <= (int)cardInfo.DurationType)
				{
					return;
				}

				lblRestTimeTitle.text = Localization.Get("unitDCardInfoPopup013");
				lblRestTime.gameObject.SetActive(false);
			}
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public void Setting(long selectCardIdx, GameObject caller = null, string func="", eLayOutInst callerLayout=eLayOutInst.None)
	{
		// Entry point for an owned card. It records the caller, clears the controls, and leaves
		// them empty if the inventory entry is missing. The lock button appears only for Deck,
		// Enchant and Evolution callers.
		currInventoryIdx	= selectCardIdx;
		_caller				= caller;
		_callerFunc			= func;
		yCallback			= null;
		isLimitedCard 		= false;
		
		ClearControls();

		InventoryData inventoryData = RO_Card.GetInventory(currInventoryIdx, DB_Account.I.MID);

		if(inventoryData == null)
			return;

		currCardID = inventoryData.CardID;
		
		if(null != rootLockBtn)
		{
			rootLockBtn.SetActive(eLayOutInst.Deck == callerLayout || eLayOutInst.Enchant == callerLayout || eLayOutInst.Evolution == callerLayout);
		}

		CheckEnableEro();

		StartCoroutine(SetCardInfo(inventoryData));
		return;
	}
	void CheckEnableEro()
	{
		// The first event type found wins, so MaxRank takes precedence over MaxLevel, and MaxLevel
		// over CardGet.
		if(eEroValidType.None != CT_CardInfos.I.GetEroEvent(eEroEventType.MaxRank, currCardID))
		{
			_typeEroEvent = eEroEventType.MaxRank;
			btnEroEvent.gameObject.SetActive(true);

			CheckActiveEro();
		}
		else if(eEroValidType.None != CT_CardInfos.I.GetEroEvent(eEroEventType.MaxLevel, currCardID))
		{
			_typeEroEvent = eEroEventType.MaxLevel;
			btnEroEvent.gameObject.SetActive(true);

			CheckActiveEro();
		}
		else if(eEroValidType.None != CT_CardInfos.I.GetEroEvent(eEroEventType.CardGet, currCardID))
		{
			_typeEroEvent = eEroEventType.CardGet;
			btnEroEvent.gameObject.SetActive(true);

			CheckActiveEro();
		}
		else
		{
			_typeEroEvent = eEroEventType.END;
			btnEroEvent.gameObject.SetActive(false);
		}
	}
	
	void CheckActiveEro()
	{
		CT_CardInfos.Row d = CT_CardInfos.I[currCardID];
		// Resets the button to enabled with its original lock mode before the checks, because a
		// previously shown card may have disabled it.
		btnEroEvent.enabled = true;
		btnEroEvent.m_LockSupport = _eroLockSupport;

		if(_typeEroEvent == eEroEventType.MaxRank)
		{
			// MaxRank needs an archive entry with MaxRank above zero. Failing the check disables
			// the button, shows the _D sprite and clears its input lock.
			if(eEroValidType.None != CT_CardInfos.I.GetEroEvent(eEroEventType.MaxRank, currCardID) &&
			   true == DB_GetCardArchive.I.ContainsKey(currCardID) &&
			   DB_GetCardArchive.I[currCardID].Attribute.MaxRank > 0)
			{
				btnEroEvent.normalSprite = "Button_Heart_R";
				_actvieEroEvent = true;
			}
			else
			{
				btnEroEvent.enabled = false;
				btnEroEvent.normalSprite = "Button_Heart_R_D";
				btnEroEvent.m_LockSupport = SSL.eInputLock.None;
				_actvieEroEvent = false;
			}
		}
		else if(_typeEroEvent == eEroEventType.MaxLevel)
		{
			if(eEroValidType.None != CT_CardInfos.I.GetEroEvent(eEroEventType.MaxLevel, currCardID) &&
			   true == DB_GetCardArchive.I.ContainsKey(currCardID) &&
			   DB_GetCardArchive.I[currCardID].Attribute.MaxLevel > 0)
			{
				btnEroEvent.normalSprite = "Button_Heart_L";
				_actvieEroEvent = true;
			}
			else
			{
				btnEroEvent.enabled = false;
				btnEroEvent.normalSprite = "Button_Heart_L_D";
				btnEroEvent.m_LockSupport = SSL.eInputLock.None;
				_actvieEroEvent = false;
			}
		}
		else if(_typeEroEvent == eEroEventType.CardGet)
		{
			// CardGet needs only an archive entry for the card.
			if(true == DB_GetCardArchive.I.ContainsKey(currCardID))
			{
				btnEroEvent.normalSprite = "Button_Heart";
				_actvieEroEvent = true;
			}
			else
			{
				btnEroEvent.enabled = false;
				btnEroEvent.normalSprite = "Button_Heart_D";
				btnEroEvent.m_LockSupport = SSL.eInputLock.None;
				_actvieEroEvent = false;
			}
		}
	}
	/// <summary>
	/// Table-only entry point. It zeroes currInventoryIdx, which puts UpdateRestTime,
	/// Msg_Click_Lock and Msg_Click_Recharge into their no-inventory behavior.
	/// </summary>
	public void Setting_BasicInfo(int cardID, int cardLv=1)
	{
		currCardID		= cardID;
		currInventoryIdx= 0;
		_caller			= null;
		_callerFunc		= string.Empty;
		yCallback		= null;
		isLimitedCard	= false;
		
		ClearControls();
		
		if(null != rootLockBtn)
		{
			rootLockBtn.SetActive(false);
		}

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[cardID];
		if(null == cardInfo) return;

		CheckEnableEro();
		
		StartCoroutine(SetCardInfo_BaseInfo(cardInfo, cardLv));
	}
	
	/// <summary>
	/// Same as the overload above, but it keeps a close callback and always uses level 1.
	/// </summary>
	public void Setting_BasicInfo(int cardID, MyCallback cb)
	{
		currCardID		= cardID;
		yCallback = cb;
		currInventoryIdx= 0;
		_caller			= null;
		_callerFunc		= string.Empty;
		isLimitedCard	= false;

		ClearControls();

		if(null != rootLockBtn)
		{
			rootLockBtn.SetActive(false);
		}

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[cardID];
		if(null == cardInfo) return;

		CheckEnableEro();

		StartCoroutine(SetCardInfo_BaseInfo(cardInfo));
	}

	
	//------------------------------------------------------------------------------------------------------------------------
	// Callback Func.
	//------------------------------------------------------------------------------------------------------------------------
	//------------------------------------------------------------------------------------------------------------------------
	public void MsgClickClosePopup()
	{
		// Releases all input, then notifies the caller and the callback in that order. The sound
		// plays and the dialog hides only when it has a non-empty id.
		sslProcess.I.GetInput.SetClickAllowAll();
		if( null != _caller && false == string.IsNullOrEmpty(_callerFunc))
		{
			_caller.SendMessage(_callerFunc);
		}
		if( yCallback != null)
			yCallback();

		if(Guid.Empty != id)
		{
			sslProcess.I.Sound.Play_Sound(101);
			this.Hide();
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public void Msg_Click_Lock()
	{
		// Each early exit re-allows event-dialog clicks, so the dialog does not stay input-locked.
		if(Time.time < nextClickableTime)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
			return;
		}
		
		nextClickableTime = Time.time + clickTerm;
		
		sslProcess.I.Sound.Play_Sound(100);
		InventoryData inventoryData = RO_Card.GetInventory(currInventoryIdx, DB_Account.I.MID);
		if(null == inventoryData)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
			return;
		}

		// A card currently selected in an open CardSelect dialog shows a notice instead of
		// toggling its lock.
		unitDCardSelect unitSelect = sslProcess.I.Layer.GetDialogAgent().FindType(eDialogInst.CardSelect) as unitDCardSelect;
		if(null != unitSelect)
		{
			if(true == unitSelect.GetSelectedIndex().Contains(inventoryData.Idx))
			{
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("PE0848"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll,
				                                        Localization.Get("common8"), eNpcPopupT.NpcPopup_Kami));
				return;
			}
		}

		// Sends 0 to unlock a locked card and 1 to lock an unlocked one. IsLock and the image
		// change only on success, read back from DB_Character.
		RM.SetCardAttrib(inventoryData.Idx, inventoryData.Rank, inventoryData.Exp, inventoryData.IsLock ? 0 : 1)
			.RequestSuccess(rm => {
			// 성공시만 변경
				inventoryData.IsLock = DB_Character.O.Cards[inventoryData.Idx].Attribute.Lock > 0 ;
			SetLockButtonImage(inventoryData.IsLock);
		}, true, 0f);
	}

	//------------------------------------------------------------------------------------------------------------------------
	public void Msg_Click_Magnifier()
	{
		sslProcess.I.Sound.Play_Sound(100);

		// Opens the big-card dialog in basic mode for currCardID.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.BigCardPopup, SetDialog_BasicBigCardPopup, true));	// 기본형 
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public void Msg_Click_Recharge()
	{
		sslProcess.I.Sound.Play_Sound(100);

		// Recharging needs an owned inventory entry. Table-only views just release input.
		if(0 != currInventoryIdx)
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(eDialogInst.CardRechargePopup, SetDialog_RechargePopup, true));
		}
		else
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public void Msg_Click_EroEvent()
	{
		sslProcess.I.Sound.Play_Sound(105);

		sslDialogAgent agency = sslProcess.I.Layer.GetDialogAgent();

		if(true == _actvieEroEvent)
		{
			// The bind callback finds the intro popup by id and starts it with the event ID for
			// the current type and card.
			agency.StartCoroutine(agency.Show(eDialogInst.EroIntroPopup, (id) => {
					var popup = agency.Find(id) as unitDEroIntroPopup;
					if(popup != null)
					{
						var eventId = CT_CardInfos.I.GetEroEventID(_typeEroEvent, currCardID);
						popup.StartCoroutine(popup.InitData(eventId));
					}
				}, false));
		}
		else
		{
			agency.StartCoroutine(agency.NoticeDialog(Localization.Get("EroPopup"), Localization.Get("common0"), 
					sslProcess.I.GetInput.SetClickAllowAll, Localization.Get("common8"), eNpcPopupT.NpcPopup_Tina));
		}
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	// Bind Func.
	//------------------------------------------------------------------------------------------------------------------------
	void SetDialog_BigCardPopup(System.Guid id)
	{
		// Passes bigData to the big-card dialog when both exist, and re-allows input in every
		// path.
		if(null == bigData)
		{
			sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
			return;
		}

		unitDBigCardPopup unit = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDBigCardPopup;
		if(null != unit)
		{
			unit.Setting(bigData);
		}
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	void SetDialog_BasicBigCardPopup(System.Guid id)
	{
		// Fills the big-card dialog from currCardID alone.
		unitDBigCardPopup unit = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDBigCardPopup;
		if(null != unit)
		{
			unit.Setting_BasicInfo(currCardID);
		}
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
	
	//------------------------------------------------------------------------------------------------------------------------
	public void SetDialog_RechargePopup(System.Guid id)
	{
		// Hands the current inventory index to the recharge dialog, then re-allows input.
		unitDCardRechargePopup unit = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDCardRechargePopup;
		if(null != unit)
		{
			unit.SetRechargePopup(currInventoryIdx);
		}
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENTDIALOG);
	}
}
