/*
 * Runs the card evolution screen. The player picks a target card in a shared card-select dialog,
 * and the screen reads its evolution cost and materials from the card and evolution tables. It
 * then sends one of three evolve requests: listed materials, a second material card for Elemental
 * and Artifact types, or a hero-seal item. Initialize creates the coin and main-menu dialogs
 * disabled, LayoutEnable and LayoutDisable toggle them, and Shutdown releases spawned controls. On
 * success the returned card becomes the new target, a popup plays, and the result dialog's OK
 * restores music and input. isLock, targetCardIdx and the before/after snapshots are shared by all
 * these steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mosframe;
using Table;
using static Table.Enumerations;
using Dorvaria.Japan;

public class layoutEvolution : sslLayoutUnit
{
	/// <summary>
	/// Parent of the target card control that MakeTargetCard spawns from prefSelected_CardInfo.
	/// </summary>
	public GameObject layerCardInfo;
	/// <summary>
	/// Parent of the material rows; it carries the UIGrid, and its parent carries the UIScrollView
	/// used for dragging and resetting.
	/// </summary>
	public GameObject layerCardItem;			
	public GameObject prefSelected_MaterialItem;
	
	/// <summary>
	/// Slides the deck horizontally; SlideDeck rewrites its from/to and duration before each run.
	/// </summary>
	public TweenPosition 	TPos;
	public UILabel 			input_Cardcount;
	public UILabel			input_Karma;
	
	/// <summary>
	/// Shows either a plain seal count (through the Input_HeroSeal setter) or the formatted
	/// have/need text once an evolvable target is shown.
	/// </summary>
	[SerializeField] UILabel 		input_HeroSeal;
	
	// 진화카드
	public GameObject layerLeftBoxInfo;
	/// <summary>
	/// Hint box on the right whose text, input_rightBoxInfo, changes with the state: choose a
	/// material card, not evolvable, or the reset prompt.
	/// </summary>
	public GameObject layerRightBoxInfo;
	public UITexture texBackground;	 
	[SerializeField] UILabel input_rightBoxInfo;
	

	// 영웅소핵
	[SerializeField] GameObject rootHeroSeal;
	/// <summary>
	/// rootNormal and rootHeroSeal are swapped by the Input_HeroSeal setter depending on whether
	/// any seal is held.
	/// </summary>
	[SerializeField] GameObject rootNormal;
	[SerializeField] GameObject btnCoverHeroSeal;
	[SerializeField] UILabel lbl_btnHeroSeal;	
	

	// 재료 카드
	[SerializeField] GameObject btnRightBotx;
	/// <summary>
	/// Together with btnRightBotx, this lets the player pick a material card; both are enabled only
	/// for evolvable Elemental or Artifact targets.
	/// </summary>
	[SerializeField] BoxCollider rightBoxColl;

	/// <summary>
	/// Resource name loaded in InitializeSync into prefSelected_CardInfo.
	/// </summary>
	public string						controlSelected_CardInfoName = string.Empty;
	public int 							MAX_MATERIAL_COUNT = 30;
	/// <summary>
	/// When empty, InitializeSync skips loading a background.
	/// </summary>
	public string						texBackgroundName = string.Empty;
	/// <summary>
	/// Stays Guid.Empty until the card-select dialog is first created; both the target and material
	/// flows reuse it afterwards, and Shutdown hides it only if it was set.
	/// </summary>
	private Guid						dlgCardSelect_ID = Guid.Empty;
	
	/// <summary>
	/// InstListItem, materialList, amountList and holdingAmountList are parallel: index i in each
	/// describes the same material row, and MaterialListClear empties all four together.
	/// </summary>
	private List<GameObject> 			InstListItem = new List<GameObject> ();
	private List<int> 					materialList = new List<int>();
	private List<int> 					amountList = new List<int>();
	private List<int> 					holdingAmountList = new List<int>();
	private GameObject 					TargetCardObj = null;
	/// <summary>
	/// Blocks MsgBtnLeftBox from re-entering. SlideDeck(true) and EvolutionComplete set it;
	/// ClickAllow, SlideDeck(false), the end of MakeMaterialList and the not-evolvable branch of
	/// MakeTargetCard clear it. It also decides whether MakeMaterialList waits before building.
	/// </summary>
	private bool						isLock = false;
	/// <summary>
	/// Inventory index of the target card, where 0 means none; after a successful evolve request it
	/// is replaced by the evolved card's Idx.
	/// </summary>
	private long						targetCardIdx = 0;
	/// <summary>
	/// Karma cost from the evolution table row, shown with thousands separators, e.g. 12500 shows
	/// as "12,500".
	/// </summary>
	private int 						_spendKarma = 0;

	/// <summary>
	/// Inventory index of the material card chosen in InsertToMaterialCard and sent by
	/// NetSend_Evolution.
	/// </summary>
	private long 						materialCardIDX = 0;
	
	/// <summary>
	/// The before and after snapshots are handed to the evolution popup and the result dialog;
	/// _beforeCardData is refreshed from the inventory by both decision buttons.
	/// </summary>
	private InventoryData 			_beforeCardData = null;
	private InventoryData 			_afterCardData = null;

	private GameObject 				prefSelected_CardInfo;
	protected unitDMainMenu 		dialogMainMenu = null;
	protected unitDCoinCollection 	dialogCoin = null;
    private SOUNDDATA soundBG;
    /// <summary>
    /// EvolutionFlag of the current target, shown in the hero seal confirmation text.
    /// </summary>
    private int herosealUseCount = 0;

    #region LayoutProc
    /// <summary>
    /// Shows the coin and main-menu dialogs, keeps a reference to each, and disables them at once
    /// so they exist but stay inactive until LayoutEnable; the background and prefab load in
    /// InitializeSync last.
    /// </summary>
    public override IEnumerator Initialize()
	{
		yield return StartCoroutine (base.Initialize());
		
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection,(createGuid) => {
			this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDCoinCollection;
			if( this.dialogCoin != null )
				this.dialogCoin.DialogDisable();
		}));
		
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu,(createGuid) => {
			this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find(createGuid) as unitDMainMenu;
			if( this.dialogMainMenu != null )
				this.dialogMainMenu.DialogDisable();
		}));
				
		// The setter switches the seal button UI on whether the count is positive.
		Input_HeroSeal = GetHeroSealCount();
		// Owned cards over the maximum, e.g. 45 owned of 100 shows "45/100".
		input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
		input_Karma.text = string.Format("0");
		
		yield return StartCoroutine (InitializeSync ());
	}
	
	/// <summary>
	/// Hides both dialogs, hides the card-select dialog only if one was created, runs each
	/// control's Release to completion before destroying it, clears the snapshots, then shuts down
	/// the base.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		dialogMainMenu.Hide();
		dialogCoin.Hide();
		
		if( Guid.Empty != dlgCardSelect_ID )
			sslProcess.I.Layer.GetDialogAgent().Hide(dlgCardSelect_ID);
		
		if( this.InstListItem != null )
		{
			for( int i=0; i<this.InstListItem.Count; i++ )
			{
				// Release is awaited first so the control finishes its cleanup while its object
				// still exists.
				yield return StartCoroutine( InstListItem[i].GetComponent<ctrlSelected_MaterialItem>().Release() );
				DestroyImmediate(InstListItem[i], true);
			}
		}
		
		if( TargetCardObj != null )
		{
			yield return StartCoroutine( TargetCardObj.GetComponent<ctrlSelected_CardInfo>().Release() );
			DestroyImmediate(TargetCardObj, true);
		}
		
		_beforeCardData = null;
		_afterCardData = null;
		yield return StartCoroutine (base.Shutdown ());
	}
	
	/// <summary>
	/// The music handle is kept so PlayEvolution can pause it and EvolutionResultOK can resume it.
	/// </summary>
	public override void LayoutEnable()
	{
        soundBG = sslProcess.I.Sound.Play_SoundBG(4);
		dialogMainMenu.DialogEnable();
		dialogCoin.DialogEnable();
		
		base.LayoutEnable();
	}
	
	/// <summary>
	/// Null checks matter because Initialize keeps a dialog reference only when the lookup
	/// succeeded.
	/// </summary>
	public override void LayoutDisable()
	{
		if( this.dialogMainMenu != null )
			this.dialogMainMenu.DialogDisable();
		
		if( this.dialogCoin != null )
			this.dialogCoin.DialogDisable();
		
		base.LayoutDisable();
	}
	
	/// <summary>
	/// Only the card count is refreshed here; the seal and karma labels are updated by the
	/// selection and result handlers.
	/// </summary>
	public override void UpdateData()
	{
		input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);	
		base.UpdateData();
	}	
	
	/// <summary>
	/// Write-only. A positive count shows the seal root with the number and a white label. Zero or
	/// less shows the normal root, a gray label, a cover over the button, and empty text.
	/// </summary>
	public int Input_HeroSeal
	{
		set{
			if( value > 0 )
			{
				lbl_btnHeroSeal.color = Color.white;
				btnCoverHeroSeal.SetActive(false);
				rootNormal.SetActive(false);
				rootHeroSeal.SetActive(true);
				
				input_HeroSeal.text = value.ToString();
			}
			else
			{
				lbl_btnHeroSeal.color = Color.gray;

				btnCoverHeroSeal.SetActive(true);
				rootNormal.SetActive(true);
				rootHeroSeal.SetActive(false);

				input_HeroSeal.text = string.Empty;
			}
		}
	}
	#endregion
	
	#region Initialize
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	/// <summary>
	/// Applies the background only when both the texture and the name are set, taking the texture
	/// from the loaded material's mainTexture. It then loads the card prefab and hides the
	/// material-card picker until a qualifying target is chosen.
	/// </summary>
	IEnumerator InitializeSync()
	{		
		// 텍스쳐 설정
		if( texBackground != null && 
		   !string.IsNullOrEmpty(texBackgroundName) )
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName));
			Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName);
			
			// When the bundle yields no material, the background stays as it was.
			if( matBackground != null && texBackground != null )
			{
				texBackground.material = matBackground;
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}

        prefSelected_CardInfo = sslProcess.I.Resources.GetResPrefabControl(controlSelected_CardInfoName);
		
		btnRightBotx.SetActive(false);
		rightBoxColl.enabled = false;
		yield return null;
	}
	
	/// <summary>
	/// Destroys any previous target control and spawns a new one that calls MsgBtnLeftBox when
	/// tapped, then branches on EvolutionID. A nonzero id means the card can evolve: Elemental and
	/// Artifact cards wait for a material card from the right box, while other types build their
	/// listed materials. An id of 0 shows the not-evolvable message and clears the materials.
	/// </summary>
	IEnumerator MakeTargetCard(InventoryData data)
	{				
		if( TargetCardObj != null ) 
			DestroyObject(TargetCardObj);
		
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[data.CardID];
		
		// 카드 생성
		if( cardInfo != null )
		{
			TargetCardObj = NGUITools.AddChild(layerCardInfo, prefSelected_CardInfo);		
			ctrlSelected_CardInfo selectedCard = TargetCardObj.GetComponent<ctrlSelected_CardInfo>();
			// "MsgBtnLeftBox" is passed by name so tapping the shown card reopens target
			// selection.
			yield return StartCoroutine(selectedCard.SetSeletedCardInfo(this.gameObject, "MsgBtnLeftBox", data));
			
			if( cardInfo.EvolutionID != 0 )
			{				
				layerLeftBoxInfo.SetActive(false);
				
				switch( cardInfo.ItemType )
				{
				case Table.Enumerations.ItemType.Elemental:
				case Table.Enumerations.ItemType.Artifact:
					btnRightBotx.SetActive(true);
					layerRightBoxInfo.gameObject.SetActive(true);					
					input_rightBoxInfo.text = Localization.Get("layoutEnchant5");
					// Clears the rows of a previous target so nothing stale stays on screen before
					// a material card is picked.
					MaterialListClear();
					rightBoxColl.enabled = true;
					break;
				default:
					btnRightBotx.SetActive(false);
					layerRightBoxInfo.gameObject.SetActive(false);
					
					yield return StartCoroutine(MakeMaterialList(data));
					rightBoxColl.enabled = false;
					break;
				}
					
				// Fills the "layoutEvolution8" format with the seals held and the seals this card
				// needs, e.g. 3 held and EvolutionFlag 2.
				input_HeroSeal.text = string.Format(Localization.Get("layoutEvolution8"), GetHeroSealCount(), cardInfo.EvolutionFlag);
				herosealUseCount = cardInfo.EvolutionFlag;
			}
			else
			{
				// Clears the lock here because MakeMaterialList, which clears it otherwise, does
				// not run for a card that cannot evolve.
				isLock = false;
				layerLeftBoxInfo.SetActive(false);
				layerRightBoxInfo.gameObject.SetActive(true);
				MaterialListClear();
				input_rightBoxInfo.text = Localization.Get("layoutEvolution0");
				yield return null;
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Reads up to three material/amount pairs from the evolution row, skipping slots whose
	/// material id is 0. For example, Material01=501/Amount01=2, Material02=0 and
	/// Material03=7/Amount03=1 give two rows, (501,2) and (7,1). It then spawns one control per row
	/// under a data lock.
	/// </summary>
	IEnumerator MakeMaterialList(InventoryData data = null)
	{
		if( data != null )
		{
			MaterialListClear();
								
			CT_CardInfos.Row 			cardInfo = CT_CardInfos.I[data.CardID];
			CT_EvolutionInfos.Row 		evolutionInfo = CT_EvolutionInfos.I[cardInfo.EvolutionID];
			
			if( null == evolutionInfo || null == cardInfo )
			{
				Debug.LogError("Evolution Infos Null!! >" + cardInfo.EvolutionID );	
			}

			_spendKarma = (int)evolutionInfo.SpendKarma;
			if( evolutionInfo.Material01 != 0 ) 
			{
				materialList.Add((int)evolutionInfo.Material01);
				amountList.Add((int)evolutionInfo.Amount01);
			}
			
			if( evolutionInfo.Material02 != 0 ) 
			{
				materialList.Add((int)evolutionInfo.Material02);
				amountList.Add((int)evolutionInfo.Amount02);
			}
			
			if( evolutionInfo.Material03 != 0 ) 
			{
				materialList.Add((int)evolutionInfo.Material03);
				amountList.Add((int)evolutionInfo.Amount03);
			}
			
			// Waits 0.5 s, the same as SlideDeck's duration, unless isLock is set, as
			// EvolutionComplete does before rebuilding.
			if( !isLock ) yield return new WaitForSeconds(0.5f);
			
			// The data lock stays up until every row has been set up, then UnLockDialog removes
			// it.
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));
			
			for( int i=0; i < materialList.Count; i++ )
			{				
				GameObject material_Item = NGUITools.AddChild(layerCardItem, prefSelected_MaterialItem);
				InstListItem.Add(material_Item);
				
				ctrlSelected_MaterialItem selectedItem = material_Item.GetComponent<ctrlSelected_MaterialItem>();
				// Each row stays disabled during setup and all rows are enabled only after the
				// loop, so no row reacts while the list is incomplete.
				selectedItem.ControlDisable();
				yield return StartCoroutine(selectedItem.Setting(this.gameObject, null, materialList[i], (int)amountList[i], data ));
				// The held amount is read after Setting has finished, so it reflects that setup.
				holdingAmountList.Add(selectedItem.itemHoldingAmount);
				
				// Lets a drag that starts on a row scroll the parent list.
				UIDragScrollView dragScroll = selectedItem.gameObject.AddComponent<UIDragScrollView>();
				dragScroll.scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
			}
			
			for( int i=0; i < InstListItem.Count; i++ )
			{
				InstListItem [i].GetComponent<ctrlSelected_MaterialItem> ().ControlEnable ();
			}

			sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
			
			input_Karma.text = string.Format("{0:n0}", _spendKarma);
			// Repositions the grid and resets the scroll only after all rows exist, so the layout
			// covers the full list.
			UIGrid grid = layerCardItem.GetComponent<UIGrid>();
			grid.repositionNow = true;
			
			UIScrollView scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
			scrollView.ResetPosition();
		}
		// Runs even when data is null, so calling this without data still releases the lock.
		isLock = false;
		yield return null;
	}
	
	/// <summary>
	/// Empties all four parallel lists together and destroys the row objects; unlike Shutdown, no
	/// Release is run first.
	/// </summary>
	void MaterialListClear()
	{
		if( materialList != null  ) 
			materialList.Clear();
		
		if( amountList != null ) 
			amountList.Clear();
		
		if( holdingAmountList != null ) 
			holdingAmountList.Clear();
	
		if( this.InstListItem != null )
		{
			foreach( GameObject item in this.InstListItem )
				Destroy(item);
				
			this.InstListItem.Clear();
		}
	}
	
	public void SlideDeck(bool on)
	{
		if( this.TPos != null )
		{
			// With on=true the deck tweens from x=0 to -1280 and locks input; with false it tweens
			// from 1280 to 0 and unlocks. The main menu is disabled at once when sliding in and
			// re-enabled only after the duration when sliding out.
			float duration = 0.5f;
			TPos.from = new Vector3(on ?  0 : 1280 , 0f, 0f);
			TPos.to = new Vector3( on ?  -1280 : 0 , 0f, 0f );
			
			TPos.duration = duration;
			TPos.style = UITweener.Style.Once;
			this.isLock = on ? true : false;
			
			this.TPos.enabled = true;
			this.TPos.ResetToBeginning();
			
			StartCoroutine( SetSlideMainMenu(!on, duration) );
		}
	}
	
	/// <summary>
	/// Finds the main menu by type rather than through dialogMainMenu; when enabling, it first
	/// waits the given duration.
	/// </summary>
	public IEnumerator SetSlideMainMenu(bool on, float duration)
	{
		if( on )
			yield return new WaitForSeconds(duration);
			
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if( dialog != null  )
		{
			if( on ) { dialog.DialogEnable(); }
			else	 { dialog.DialogDisable();}
		}
	}

    /// <summary>
    /// Sums the counts of all EvolutionKey items. Stacks with no count, items without a table row,
    /// and expired Duration items are skipped. For example, 2 permanent, 3 expired and 1 valid
    /// timed item total 3.
    /// </summary>
    private int GetHeroSealCount()
    {
        int heroSealCount = 0;
        foreach (var item in RO_Item.GetItems(MaterialType.EvolutionKey))
        {
            if (0 >= item.Count)
                continue;

            CT_ItemInfos.Row info = CT_ItemInfos.I[item.ID];
            if (info == null)
            {
                continue;
            }

            if (info.DurationType == DurationType.Duration &&
                SSLUtil.IsExpiredItem(item.GetItemData()))
            {
                continue;
            }

            heroSealCount += (int)item.Count;
        }
        return heroSealCount;
    }

    /// <summary>
    /// Chooses which seal instance to spend. Valid timed items and permanent items (types other
    /// than None, Max and Duration) are tracked separately by the highest table ItemlID. An item's
    /// Idx is recorded only when its ID equals that running maximum. A valid timed choice wins over
    /// any permanent one, and 0 is returned when none qualifies, which MsgBtnHeroSeal treats as
    /// having no seal.
    /// </summary>
    private long GetMaxHeroSealID()
    {
        int maxPermanentItemId = 0;
        int maxDurationItemId = 0;
        long maxPermanentHeroSealItemIdx = 0;
        long maxDurationHeroSealItemIdx = 0;

        foreach (var item in RO_Item.GetItems(MaterialType.EvolutionKey))
        {
            if (0 >= item.Count)
                continue;

            CT_ItemInfos.Row info = CT_ItemInfos.I[item.ID];
            if (info == null)
            {
                continue;
            }

            // None and Max duration types are never candidates.
            if (info.DurationType == DurationType.None ||
                info.DurationType == DurationType.Max)
            {
                continue;
            }
            else if (info.DurationType == DurationType.Duration)
            {
                if (SSLUtil.IsExpiredItem(item.GetItemData()) ||
                    0 >= item.Count)
                {
                    continue;
                }
                maxDurationItemId = Mathf.Max((int)info.ItemlID, maxDurationItemId);
                if (maxDurationItemId == item.ID)
                    maxDurationHeroSealItemIdx = item.Idx;
            }
            else
            {
                maxPermanentItemId = Mathf.Max((int)info.ItemlID, maxPermanentItemId);
                if (maxPermanentItemId == item.ID)
                    maxPermanentHeroSealItemIdx = item.Idx;
            }
        }
        // A nonzero timed maximum means a usable timed seal was found, so it is preferred.
        if (maxDurationItemId != 0)
            return maxDurationHeroSealItemIdx;

        return maxPermanentHeroSealItemIdx;
    }

    #endregion
    #region MsgFunc
    /// <summary>
    /// Callback named in SetDialog_CardSelectBase. It slides the deck back first, treats
    /// Int32.MinValue as no selection, and proceeds only while the card-select dialog can still be
    /// found.
    /// </summary>
    public void MsgInsertTargetCard( long Idx )
	{
		SlideDeck(false);
		
		if( Idx == System.Int32.MinValue )
		{
			return;
		}
		else
		{
			unitDCardSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find(this.dlgCardSelect_ID) as unitDCardSelect;
			if( dialog != null )
				MsgInsertTargetCardToEvolution(Idx);
		}
	}

	/// <summary>
	/// Stores the index before the lookup, so targetCardIdx changes even when no inventory data is
	/// found and only an error is logged.
	/// </summary>
	private void MsgInsertTargetCardToEvolution(long inventoryIndex)
	{
		targetCardIdx = inventoryIndex;
		InventoryData card = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
		if( card != null )		
			StartCoroutine(MakeTargetCard(card));
		else
		{
			Debug.LogError ("Insert card to deck - invalid card data");
			return;
		}
	}
	
	/// <summary>
	/// isLock ignores repeated taps, and the network lock stays up until SetDialog_CardSelectBase
	/// releases it. The dialog is created once and reused on later taps.
	/// </summary>
	public void MsgBtnLeftBox()
	{
		if( isLock ) return;
		isLock = true;
        sslProcess.I.Sound.Play_Sound(100);
		sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Network, true);
		
		if( Guid.Empty == this.dlgCardSelect_ID )
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
				SSL.eDialogInst.CardSelect, SetDialog_CardSelectBase, true));
		}
		else
			SetDialog_CardSelectBase(this.dlgCardSelect_ID);
	}
	
    /// <summary>
    /// Configures the dialog for a single Base selection with the current target preselected and
    /// "MsgInsertTargetCard" as its callback, then slides the deck in; the unlock runs even if the
    /// dialog is not found.
    /// </summary>
    public void SetDialog_CardSelectBase( Guid id )
	{
		this.dlgCardSelect_ID = id;
    	unitDCardSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDCardSelect;
		
		if(dialog)
		{			
			dialog.SetDialog_CardSelect(
				  SSL.DeckSlotNum.None
				, targetCardIdx
				, null
				, unitDCardSelect.SelectType.SingleSelect
				, SSL.eLayOutInst.Evolution
				, this.gameObject, "MsgInsertTargetCard"
				, unitDCardSelect.UseType.Base
				, 0, 0);
			
			SlideDeck(true);
		}
        sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Network);
	}
	
	/// <summary>
	/// Checks in order that a seal is held, a target is loaded, every deck stays within its cost
	/// limit, and the card has a nonzero EvolutionFlag. Each failure shows a notice whose button
	/// runs ClickAllow. Success asks for confirmation showing herosealUseCount and calls
	/// NetSend_HeroSeal on accept.
	/// </summary>
	public void MsgBtnHeroSeal()
	{
        sslProcess.I.Sound.Play_Sound(100);

        if (0 >= GetHeroSealCount() || 0 >= GetMaxHeroSealID())
        {
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution1"), 
        										  	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
            return;
        }

        // Refreshes the snapshot so the popup compares against the card as it is now in the
        // inventory.
        if( targetCardIdx != 0 )
            _beforeCardData = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);

		if (_beforeCardData == null)
        {
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution2"), 
			                                     	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
            return;			
		}

        CT_CardInfos.Row cardInfo = CT_CardInfos.I[_beforeCardData.CardID];
        if (targetCardIdx == 0)
        {
        	StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution2"), 
			                                     	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
            return;
        }

        if (!IsCheckCostForEvolution())
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution6"),
                                                  Localization.Get("common0"),
                                                  new System.Action(ClickAllow),
                                                  Localization.Get("common8"),
                                                  SSL.eNpcPopupT.NpcPopup_Kami));
            return;
        }

        if (cardInfo.EvolutionFlag == 0)
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution3"),
                                                      Localization.Get("common0"),
                                                      new System.Action(ClickAllow),
                                                      Localization.Get("common8"),
                                                      SSL.eNpcPopupT.NpcPopup_Kami));
        else
        {
            StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(string.Format( Localization.Get("layoutEvolution4")
                                                                                          , herosealUseCount )
                                                                           , Localization.Get("common0")
                                                                           , Localization.Get("common1")
                                                                           , new System.Action(NetSend_HeroSeal)
                                                                           , new System.Action(ClickAllow)
                                                                           , Localization.Get("common8")
                                                                           , SSL.eNpcPopupT.NpcPopup_Kami
                                                                           , false));
        }
	}
	
	/// <summary>
	/// Spends the seal chosen by GetMaxHeroSealID. On success, each Card-type change entry's
	/// ValueInt1 is read as an inventory index, that card becomes the target, and the evolution
	/// popup starts.
	/// </summary>
	public void NetSend_HeroSeal()
	{
        RM.EvolutionCardByItem(targetCardIdx, GetMaxHeroSealID()).RequestSuccess(rm =>
			{					
				foreach(UpdateCheckData changedItem in ((RM_EvolutionCard)rm).ChangedData)
				{
					if(changedItem.UpdateCheckType == SSL.UpdateCheckType.Card)
					{
						_afterCardData = RO_Card.GetInventory(changedItem.ValueInt1, DB_Account.I.MID);
                        targetCardIdx = _afterCardData.Idx;
						StartCoroutine(ShowEvolutionPopup());
					}						
				}						
			}, true);
	}
	
    /// <summary>
    /// Uses the same target, EvolutionFlag and deck-cost checks as MsgBtnHeroSeal. Elemental and
    /// Artifact targets ask for confirmation before NetSend_Evolution sends the material card;
    /// other types send the material evolution request at once with no confirmation.
    /// </summary>
    public void MsgBtnDecision()
    {
		sslProcess.I.Sound.Play_Sound(100);
		if( targetCardIdx != 0 )
			_beforeCardData = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
		
		if (_beforeCardData == null )
        {
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution2"), 
			                                     	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
            return;			
		}
            
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[_beforeCardData.CardID];
		if( targetCardIdx == 0 )
        {
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution2"), 
			                                     	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
            return;
        }

        if (cardInfo.EvolutionFlag == 0)
        	StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution3"), 
			                                     	  Localization.Get("common0"),
			                                     	  new System.Action(ClickAllow), 
			                                     	  Localization.Get("common8"),
			                                          SSL.eNpcPopupT.NpcPopup_Kami) );
        else
        {
            if (!IsCheckCostForEvolution())
            {
	        	StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("layoutEvolution6"), 
				                                     	  Localization.Get("common0"),
				                                     	  new System.Action(ClickAllow), 
				                                     	  Localization.Get("common8"),
				                                          SSL.eNpcPopupT.NpcPopup_Kami) );
                                          
                return;
            }
			
			switch( cardInfo.ItemType ) {
			
			case Table.Enumerations.ItemType.Elemental:
			case Table.Enumerations.ItemType.Artifact:
				StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog(Localization.Get("layoutEvolution7"), 
                                                                           Localization.Get("common0") 
                                                                         , Localization.Get("common1")
                                                                         , new System.Action(NetSend_Evolution)
                                                                         , new System.Action(ClickAllow)
                                                                         , Localization.Get("common8")
                                                                         , SSL.eNpcPopupT.NpcPopup_Kami
                                                                         , false) );
			break;
			default:		
				// The success handler matches NetSend_HeroSeal's: the changed card becomes the
				// target and the popup is shown.
				RM.EvolutionCardByMtrl(targetCardIdx).RequestSuccess(rm =>
					{					
						foreach(UpdateCheckData changedItem in ((RM_EvolutionCard)rm).ChangedData)
						{
							if(changedItem.UpdateCheckType == SSL.UpdateCheckType.Card)
							{
								_afterCardData = RO_Card.GetInventory(changedItem.ValueInt1, DB_Account.I.MID);
								targetCardIdx = _afterCardData.Idx;
								StartCoroutine(ShowEvolutionPopup());
							}						
						}						
					}, true);
				break;
			}
        }
    }
	
	/// <summary>
	/// Sends the target together with the material card chosen in InsertToMaterialCard.
	/// </summary>
	public void NetSend_Evolution()
	{
		RM.EvolutionCardByCard(targetCardIdx, materialCardIDX).RequestSuccess(rm =>
			{					
				foreach(UpdateCheckData changedItem in ((RM_EvolutionCard)rm).ChangedData)
				{
					if(changedItem.UpdateCheckType == SSL.UpdateCheckType.Card)
					{
						_afterCardData = RO_Card.GetInventory(changedItem.ValueInt1, DB_Account.I.MID);
						targetCardIdx = _afterCardData.Idx;
						StartCoroutine(ShowEvolutionPopup());
					}						
				}						
			}, true);
	}

    /// <summary>
    /// Returns the screen to its empty state: no target, no rows, material picker hidden, both hint
    /// boxes shown, karma 0, and a fresh seal count; ClickAllow then releases input and the lock.
    /// </summary>
    public void MsgBtnCancel()
    {
        if( TargetCardObj != null ) {
            DestroyObject(TargetCardObj);
			TargetCardObj = null;
		}
		if(_beforeCardData != null)
			_beforeCardData = null;
		
		targetCardIdx = 0;
		
        MaterialListClear();
		btnRightBotx.SetActive(false);
		rightBoxColl.enabled = false;
		
		layerLeftBoxInfo.SetActive(true);
		layerRightBoxInfo.SetActive(true);

		Input_HeroSeal = GetHeroSealCount();
		
		input_rightBoxInfo.text = Localization.Get("layoutEvolution5");		
		input_Karma.text = string.Format("{0:n0}", 0);
		
		ClickAllow();
    }
	
	/// <summary>
	/// Used as the close action of every notice, so dismissing one re-enables input and clears
	/// isLock.
	/// </summary>
	public void ClickAllow()
	{
		sslProcess.I.GetInput.SetClickAllow(true, sslInputManager.KEY_EVENT);
		isLock = false;
	}
	#endregion
	
    #region EvolutionCard
    /// <summary>
    /// Shows the evolution popup and lets PlayEvolution fill it using the new dialog's id.
    /// </summary>
    IEnumerator ShowEvolutionPopup()
	{
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
			SSL.eDialogInst.EvolutionPopup, PlayEvolution, true));		
		yield break;
	}

	/// <summary>
	/// Pauses the music and passes both snapshots to the popup, naming "EvolutionComplete" as the
	/// method it calls back.
	/// </summary>
	public void PlayEvolution(Guid id)
	{
		if(soundBG != null) soundBG.Pause();

		unitDEvolutionPopup dialog = 
			sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDEvolutionPopup;
		
		if(dialog != null)
			StartCoroutine(dialog.SetEvolutionPopup(_beforeCardData, _afterCardData, 
				this.gameObject, "EvolutionComplete"));
	}
		
	/// <summary>
	/// Sets isLock so MakeMaterialList skips its wait, then rebuilds the screen for the evolved
	/// card without waiting for it and refreshes the card count. The result dialog is shown with no
	/// callback, so it is fetched through GetLastID; its call type comes from the pre-evolution
	/// card's ItemType.
	/// </summary>
	IEnumerator EvolutionComplete()
	{		
		isLock = true;
		
		CT_CardInfos.Row cardInfo = CT_CardInfos.I[_beforeCardData.CardID];
		StartCoroutine(MakeTargetCard(_afterCardData));
		
		input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);

		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
			SSL.eDialogInst.CardUpResult, null, false));
		Guid dialogId = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		
		unitDCardUpResult dialog = sslProcess.I.Layer.GetDialogAgent().Find(dialogId) as unitDCardUpResult;
		unitDCardUpResult.CallType cardType = unitDCardUpResult.CallType.None;
		if(dialog != null && cardInfo != null )
		{
			if( cardInfo.ItemType == ItemType.Elemental ) 		cardType = unitDCardUpResult.CallType.EvolEleCard;
			else if( cardInfo.ItemType == ItemType.Artifact ) 	cardType = unitDCardUpResult.CallType.EvolArteCard;
			else 												cardType = unitDCardUpResult.CallType.EvolNormalCard;
			
			yield return StartCoroutine(
				dialog.SetCardUpResult(this.gameObject, "EvolutionResultOK", null, 
				_beforeCardData, _afterCardData, cardType));
		}
	}
	
	/// <summary>
	/// Resumes the music and shows have/need seals for the new card, or a plain count when its
	/// table row is missing, then releases input.
	/// </summary>
	public void EvolutionResultOK()
	{
        if (soundBG != null) soundBG.Play();

		CT_CardInfos.Row cardInfo = CT_CardInfos.I[_afterCardData.CardID];
		
		if(cardInfo != null)
			input_HeroSeal.text = string.Format(Localization.Get("layoutEvolution8"), GetHeroSealCount(), cardInfo.EvolutionFlag);
		else
			Input_HeroSeal = GetHeroSealCount();
		
		ClickAllow();
	}
	#endregion
	
	#region ClickFunc - Common
	
	/// <summary>
	/// Opens the item-use popup while slot extension items remain, otherwise the slot extension
	/// popup.
	/// </summary>
	public void CardInventoryAdd()
	{
        sslProcess.I.Sound.Play_Sound(100);

		if(SSLUtil.GetRestSlotExtendItemCount() > 0)
			sslProcess.I.Layer.GetDialogAgent().OpenItemUsePopup();
		else
			sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup();
	}
	
    /// <summary>
    /// isInputSignal comes from the base layout; the guide opens only while it is set.
    /// </summary>
    public void MsgClickGuidePopup()
    {
        if (isInputSignal)
            sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup(sslProcess.I.Layer.GetLayoutType());
    }

    /// <summary>
    /// Checks the target's cost rise on evolving against the player's level TotalCost for every
    /// deck containing it. With a limit of 100 and a rise from 8 to 12, a deck costing 95 passes
    /// (99) while one at 97 fails (101). With no next-form row it returns true; with no level row
    /// the limit stays 0.
    /// </summary>
    private bool IsCheckCostForEvolution()
    {
        int nowTeamLiimit = 0;
        CT_CharExpInfos.Row leveldata = CT_CharExpInfos.I[DB_Character.O.Level.Value];
        if (leveldata != null)
            nowTeamLiimit = (int)leveldata.TotalCost;

        RO_Card tempCard = RO_Card.GetCard(targetCardIdx);
        int evolTargetCardId = (int)tempCard.GetCardInfo().EvolutionTarget;
        CT_CardInfos.Row nextEvolcardInfo = CT_CardInfos.I[evolTargetCardId];
        if (nextEvolcardInfo == null)
            return true;
        int currentCardCost = (int)tempCard.GetCardInfo().Cost;
        int nextCardCost = (int)nextEvolcardInfo.Cost;
        int differentCost = nextCardCost - currentCardCost;
        
        List<RO_Deck> decks = RO_Deck.GetDecksFromCardIdx(targetCardIdx);
        if (decks != null && decks.Count > 0)
        {
            for (int i = 0; i < decks.Count; i++)
            {
                if (nowTeamLiimit < decks[i].Attribute.Cost + differentCost)
                    return false;
            }
        }
        return true;
    }

    #endregion
    #region ClickFunc - Material Card

    /// <summary>
    /// Unlike MsgBtnLeftBox, this does not check isLock; it raises the data lock, which
    /// SetDialog_CardSelectMaterial releases.
    /// </summary>
    public void MsgBtnRightBox()
	{
        sslProcess.I.Sound.Play_Sound(100);
        
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog(SSL.eLoadingVis.Data, true));

		if( Guid.Empty == this.dlgCardSelect_ID )
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show(
				SSL.eDialogInst.CardSelect, SetDialog_CardSelectMaterial, true));
		}
		else
			SetDialog_CardSelectMaterial(this.dlgCardSelect_ID);
	}
	
	/// <summary>
	/// Same as SetDialog_CardSelectBase, but in Material mode with "InsertToMaterialCard" as the
	/// callback.
	/// </summary>
	public void SetDialog_CardSelectMaterial( Guid id )
	{
		this.dlgCardSelect_ID = id;
    	unitDCardSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find(id) as unitDCardSelect;
		
		if(dialog)
		{
			dialog.SetDialog_CardSelect(
				SSL.DeckSlotNum.None
				, targetCardIdx
				, null
				, unitDCardSelect.SelectType.SingleSelect
				, SSL.eLayOutInst.Evolution
				, this.gameObject, "InsertToMaterialCard"
				, unitDCardSelect.UseType.Material
                , 0, 0);

			SlideDeck(true);
		}

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.Data);
	}
	
	// 재료 카드
	public void InsertToMaterialCard( long Idx )
	{	
		// Callback for the chosen material card, where Int32.MinValue means no selection. It
		// rebuilds a single row from Material01/Amount01 of the target's evolution entry and
		// stores the chosen card in materialCardIDX for NetSend_Evolution.
		SlideDeck(false);
		
		if( Idx == System.Int32.MinValue )
		{
			return;
		}
		else
		{
			MaterialListClear();
			layerRightBoxInfo.SetActive(false);

			InventoryData targetCard = RO_Card.GetInventory(targetCardIdx, DB_Account.I.MID);
			CT_CardInfos.Row cardInfo = CT_CardInfos.I[targetCard.CardID];
			CT_EvolutionInfos.Row evolutionInfo = CT_EvolutionInfos.I[cardInfo.EvolutionID];
						
			_spendKarma = (int)evolutionInfo.SpendKarma;
			
			GameObject material_Item = NGUITools.AddChild(layerCardItem, prefSelected_MaterialItem);
			InstListItem.Add(material_Item);
			// Only the first material slot is used in this flow, so index 0 of each parallel list
			// describes the row.
			materialList.Add ((int)evolutionInfo.Material01);
			amountList.Add ((int)evolutionInfo.Amount01);
			
			ctrlSelected_MaterialItem selectedItem = material_Item.GetComponent<ctrlSelected_MaterialItem>();
			StartCoroutine(selectedItem.Setting(this.gameObject, null, materialList[0], (int)amountList[0], targetCard ));
			holdingAmountList.Add(selectedItem.itemHoldingAmount);
			
			materialCardIDX = Idx;
			
			UIDragScrollView dragScroll = selectedItem.gameObject.AddComponent<UIDragScrollView>();
			dragScroll.scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
			
			// Karma and the grid layout are refreshed the same way as at the end of
			// MakeMaterialList.
			input_Karma.text = string.Format("{0:n0}", _spendKarma);
			UIGrid grid = layerCardItem.GetComponent<UIGrid>();
			grid.repositionNow = true;
			
			UIScrollView scrollView = layerCardItem.transform.parent.GetComponent<UIScrollView>();
			scrollView.ResetPosition();
		}
	}
    #endregion	
}
