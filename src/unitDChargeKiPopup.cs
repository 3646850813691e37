/*
 * A dialog that lists every potion row from the item table as one item control, sorted by IntValue
 * from low to high, and lets the player use one unit of the selected potion to restore Ki.
 * Initialize builds the rows first, then starts the NPC texture load without waiting for it, and
 * routes the back button to MsgClickCancel. The first listed potion the player holds is
 * preselected, and clicking a row moves the selection. _selectedItemData is shared between the
 * rows and NetSend_ItemUse. Shutdown releases and destroys the rows and removes the back-button
 * action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Dorvaria.Japan;

public class unitDChargeKiPopup : sslDialogUnit
{
	//////////////////////////////////////////////
	#region UNIT LIFE CYCLE
    
    //----------------------------------------------------------------------------------------------------
    // 팝업이 GOTOTOP 될떄 콜된다
    //----------------------------------------------------------------------------------------------------
	public override void GotoTop()
	{
		base.GotoTop();
	}
    
    //----------------------------------------------------------------------------------------------------
    // 유닛이 생성될때 콜된다
    //----------------------------------------------------------------------------------------------------
	public override IEnumerator Initialize()
	{
		// Base initialization must finish before rows are created under this unit; the NPC texture
		// coroutine is only started, so the popup does not wait for its bundle.
		yield return StartCoroutine(base.Initialize());
		yield return StartCoroutine(InitializeSync());
		StartCoroutine(InitializeAsync());
		// The back button acts like the cancel button; Shutdown removes this action again.
		AndroidManager.I.SetBackButtonAction(MsgClickCancel);
		yield return null;
	}
    
    //----------------------------------------------------------------------------------------------------
    // 팝업이 지워질때 콜 된다
    //----------------------------------------------------------------------------------------------------
	public override IEnumerator Shutdown()
	{
		// InstList is set to null at the end of this block, so a second Shutdown skips the release
		// loop.
		if( null != InstList )
		{
			ctrlChargeKiItem kiItem = null;
			foreach( GameObject instObj in InstList )
			{
				// Each row's Release coroutine runs to completion before its object is destroyed.
				kiItem = instObj.GetComponent<ctrlChargeKiItem>() as ctrlChargeKiItem;
					
				if( null != kiItem )
					yield return StartCoroutine(kiItem.Release());

				
				GameObject.Destroy(kiItem.gameObject);
			}

			InstList.Clear();
			InstList = null;
		}
		
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine(base.Shutdown());
	}
	#endregion

	
	//////////////////////////////////////////////
	#region PROTECTED AND PRIVATE
	[SerializeField] GameObject _rootChargeKiItem = null;
	[SerializeField] GameObject _prefChargeKiItem = null;
	[SerializeField] UILabel _lblTitle = null;
	[SerializeField] UILabel _lblDesc = null;
	[SerializeField] UITexture _texNpc = null;
	/// <summary>
	/// Name of the NPC asset shown in _texNpc; an empty value is reported by Awake and makes
	/// InitializeAsync skip the load.
	/// </summary>
	[SerializeField] string _npcName = string.Empty;
	//----------------------------------------------------------------------------------------------------
	// 유니티에서 제작된후 최초 로딩 될때. 정상값험 검사 한다
	//----------------------------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		// Missing references are only logged here; the popup still continues to initialize.
		if( null == _rootChargeKiItem ||
		   null == _prefChargeKiItem || 
		   null == _lblTitle ||
		   null == _lblDesc || 
		   null == _texNpc ||
		   _npcName == string.Empty )
		{
			Debug.LogError("unitDChargeKiPopup in not Valid");
		}
	}

	/// <summary>
	/// Item data of the selected potion; it stays null until a row whose item the player holds at
	/// least one of is selected.
	/// </summary>
	ItemData _selectedItemData = null;
	/// <summary>
	/// Instantiated rows in sorted order, kept so Shutdown can release them and ProcClickedItem can
	/// clear the old selection.
	/// </summary>
	List<GameObject> InstList = new List<GameObject>() ;

	IEnumerator InitializeSync()
	{
		List<CT_ItemInfos.Row> potionList = new List<CT_ItemInfos.Row>();
		foreach(KeyValuePair<long, object> kv in CT_ItemInfos.I)
		{
			CT_ItemInfos.Row itemInfosR = (CT_ItemInfos.Row)kv.Value;
			if( itemInfosR.MaterialType == Table.Enumerations.MaterialType.Potion )
			{
				potionList.Add( itemInfosR );	
			}
		}

		// With no potion rows, no controls are created and the grid is left as it is.
		if( 0 >= potionList.Count )
		{
			potionList = null;
			yield break;
		}

		// Ascending by IntValue, e.g. values 30, 10, 20 become 10, 20, 30.
		potionList.Sort(SortByValue);
		
		GameObject InstObj = null;
		ctrlChargeKiItem chargeKiItem = null;
		for( int i = 0; i < potionList.Count; ++i )
		{
			InstObj = NGUITools.AddChild( _rootChargeKiItem, _prefChargeKiItem ) as GameObject;
			if( null != InstObj )
			{
				chargeKiItem = InstObj.GetComponent<ctrlChargeKiItem>() as ctrlChargeKiItem;
				if( null != chargeKiItem  )
				{
					// Each row reports a click by sending MsgClickedItem to this popup's
					// GameObject.
					chargeKiItem.SetItem( base.gameObject, "MsgClickedItem", potionList[i] );
				}

				InstList.Add(InstObj);
				// Rows are checked in sorted order, so the lowest-valued potion with a count above
				// zero becomes the preselection and later rows stay unselected.
				CheckSelectedItem(InstObj);
			}
		}

		UIGrid uiGrid = _rootChargeKiItem.GetComponent<UIGrid>() as UIGrid;

		if( null != uiGrid )
		{
			// Makes the grid lay out the newly added children.
			uiGrid.repositionNow = true;	
		}

		potionList.Clear();
		potionList = null;
	}

	IEnumerator InitializeAsync()
	{
		if( null != _texNpc && !string.IsNullOrEmpty(_npcName) )
		{
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Tex2DNpc, _npcName, true));
			Material matNpc = this.GetBundleAsset<Material>(SSL.ePathT.Tex2DNpc, _npcName, true);
			if( null != matNpc )
			{
				// Adds a scale tween from 0 to 1 over 0.1 seconds before the material is applied,
				// so the NPC image pops in.
				TweenScale TScale = _texNpc.gameObject.AddComponent<TweenScale>();
				TScale.enabled = true;
				TScale.duration = 0.1f;
				TScale.from = Vector3.zero;
				TScale.to = Vector3.one;
				TScale.ResetToBeginning();
				_texNpc.material = matNpc;
				_texNpc.mainTexture = matNpc.mainTexture;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Comparer for List.Sort; equal IntValues return 0, and List.Sort does not keep the input
	/// order of such rows.
	/// </summary>
	int SortByValue(CT_ItemInfos.Row x, CT_ItemInfos.Row y)
	{
		if( x.IntValue > y.IntValue )
			return 1;
		else if( x.IntValue < y.IntValue )
			return -1;
		else
			return 0;
	}

	/// <summary>
	/// Clears the row's mark, then selects it only when nothing is selected yet and the player
	/// holds at least one of its item.
	/// </summary>
	void CheckSelectedItem(GameObject InstObj)
	{
		if( null == InstObj)
			return;
		
		ctrlChargeKiItem chargeKiItem = InstObj.GetComponent<ctrlChargeKiItem>() as ctrlChargeKiItem;
		if( null == chargeKiItem )
			return;
		
		chargeKiItem.isSelected = false;
		
		if( null == _selectedItemData )
		{
			if( null == RO_Item.GetItemFromID((int)chargeKiItem.itemInfosR.ItemlID) )
				return;
			
			ItemData itemData = RO_Item.GetItemFromID((int)chargeKiItem.itemInfosR.ItemlID).GetItemData();
			if( null == itemData || 0 >= itemData.ItemCount )
				return;
			
			_selectedItemData = itemData;
			chargeKiItem.isSelected = true;
		}
	}
	#endregion
	
	
	//////////////////////////////////////////////
	#region MESSAGE
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}
		
	public void MsgClickConfirm()
	{
		sslProcess.I.Sound.Play_Sound(100, null, null);
		NetSend_ItemUse();
	}

	public void NetSend_ItemUse()
	{
		// Nothing is sent when no item is selected or its index is 0.
		if( null == _selectedItemData || 0 == _selectedItemData.ItemIdx )
			return;
		
		// When current Ki already equals total Ki, a notice is shown instead of a request, and its
		// callback re-enables input.
		if( (int)DB_Character.O.Ki.Value == DB_Character.O.GetTotalKi() )
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi0"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll,null,SSL.eNpcPopupT.NpcPopup_Tina));
			return;
		}

		// Requests use of one unit; the popup hides only in the success callback.
		RM.UseItem(_selectedItemData.ItemIdx,1).RequestSuccess(rm => 
		{
			sslProcess.I.Sound.Play_Sound(218,null,null);
			Hide();
			ItemData itemData = _selectedItemData;
			CT_ItemInfos.Row ItemInfo = CT_ItemInfos.I[itemData.ItemID];
			
			if( null != ItemInfo )
			{
				if( ItemInfo.MaterialType == Table.Enumerations.MaterialType.Potion )
				{
					int value = 0;
					// Per scales total Ki by IntValue × 0.01 (total Ki 200 with IntValue 25 gives
					// 50); Ab takes IntValue as the amount.
					if( ItemInfo.IntValueType == Table.Enumerations.SkillValueType.Per )
					{
						value = DB_Character.O.GetTotalKi() * (ItemInfo.IntValue * (Mosframe.xXorInt)0.01); 
					}
					else if( ItemInfo.IntValueType == Table.Enumerations.SkillValueType.Ab )
					{
						value = (int)ItemInfo.IntValue;
					}

					AchievementManager.I.CheckNotice();

					sslProcess.I.GetInput.SetClickAllowAll();
				}
			}
		});
	}
		
	/// <summary>
	/// Also reached through the back-button action set in Initialize.
	/// </summary>
	public void MsgClickCancel()
	{
		sslProcess.I.Sound.Play_Sound(101, null, null);
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();	
	}
	
	public void MsgClickedItem(GameObject sender)
	{
		if( null == sender )
			return;

		sslProcess.I.Sound.Play_Sound(100, null, null);
		StartCoroutine(ProcClickedItem(sender));
	}

	IEnumerator ProcClickedItem(GameObject sender)
	{
		ctrlChargeKiItem chargeKiItem = sender.GetComponent<ctrlChargeKiItem>() as ctrlChargeKiItem;
		if( null == chargeKiItem )
			yield break;

		// Clicking the row that is already selected does nothing.
		if( null != _selectedItemData && _selectedItemData.ItemID == chargeKiItem.itemInfosR.ItemlID )
			yield break;
		
		ctrlChargeKiItem TchargeKiItem= null;
		// Removes the mark from the previously selected row by matching its item ID.
		if( null != _selectedItemData && null != InstList && 0 < InstList.Count )
		{
			foreach( GameObject obj in InstList )
			{
				TchargeKiItem = obj.GetComponent<ctrlChargeKiItem>() as ctrlChargeKiItem;
				if( null != chargeKiItem )
				{
					if( _selectedItemData.ItemID == TchargeKiItem.itemInfosR.ItemlID )
					{
						TchargeKiItem.isSelected = false;
					}
				}
			}
		}
		
		if( null == RO_Item.GetItemFromID((int)chargeKiItem.itemInfosR.ItemlID) )
			yield break;
		
		// The selection changes only when the player holds at least one of the clicked item.
		ItemData itemData = RO_Item.GetItemFromID((int)chargeKiItem.itemInfosR.ItemlID).GetItemData();
		if( null == itemData || 0 >= itemData.ItemCount )
			yield break;
		
		_selectedItemData = itemData;
		chargeKiItem.isSelected = true;
	}
	#endregion

}
