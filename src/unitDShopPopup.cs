/*
 * Runs a two-tab shop dialog: the item tab lists ItemShop rows followed by PlusOperShop rows, and
 * the Dina tab lists CashShop rows. Initialize locks the dialog, requests the three shop lists one
 * after another, and then InitData builds one row object per shop entry and fills whichever tab is
 * current before it unlocks. Each tab keeps a list of row controllers and a matching list of shop
 * ids, and both lists share the same indexes. Clicking a row opens the buy popup. The row's id is
 * stored in _shopId or _exchangeId so that the confirm callback, NetSend_ShopBuy or InAppPurchase,
 * knows which entry was chosen. MsgClickClose hides the dialog and fires any reaction registered
 * through SetCloseFunc.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;

public class unitDShopPopup : sslDialogUnit
{
	[SerializeField] UITexture _texNpc = null;
	
	/// <summary>
	/// Awake requires at least two entries in each tab-button array. SetTabButton shows index 1 for
	/// the current tab and index 0 for the other tab.
	/// </summary>
	[SerializeField] GameObject[] _btnTabItems = null;
	[SerializeField] GameObject[] _btnTabDinas = null;
	
	[SerializeField] UILabel _lblCash = null;
	[SerializeField] UILabel _lblDina = null;
	[SerializeField] UILabel _lblKarma = null;
	
	[SerializeField] GameObject layerItemsScroll;
	[SerializeField] GameObject goRootItems = null;
	[SerializeField] GameObject prefItems = null;
	
	[SerializeField] GameObject layerDinasScroll;
	[SerializeField] GameObject goRootDinas = null;
	[SerializeField] GameObject prefDinas = null;
	
	[SerializeField] string NpcName = string.Empty;
	
	public enum ShopTabType 
	{
		None = 0,
		Item,
		Dina
	}
	/// <summary>
	/// Starts as None, so the first SetTabButton call always gets past its early return. Until a
	/// tab is chosen, InitData leaves every row without data.
	/// </summary>
	ShopTabType _currItemType = ShopTabType.None;
	
	/// <summary>
	/// Row controllers for the item tab. Entry i shows the shop id at _listShopId[i]; Clear sets
	/// this list to null.
	/// </summary>
	List<ctrlShopPopup_Item> _dicShopItems = new List<ctrlShopPopup_Item>();
	List<long> _listShopId = new List<long>();
	
	/// <summary>
	/// Row controllers for the Dina tab, paired by index with _listCashId.
	/// </summary>
	List<ctrlShopPopup_Item> _dicShopCashItems = new List<ctrlShopPopup_Item>();
	List<long> _listCashId = new List<long>();
	
	/// <summary>
	/// Holds the selected row's id between the confirm popup opening and the purchase callback,
	/// which takes no arguments.
	/// </summary>
	long _shopId = 0;
	long _exchangeId = 0;
	
	GameObject _caller = null;
	string _func = null;
	Table.Enumerations.SellView _currSellView = Table.Enumerations.SellView.Default;
	
	//
	// Item
	//
	UIGrid ItemGrid;
	UIScrollView ItemSV;
	
	//
	// Dina
	//
	UIGrid DinaGrid;
	UIScrollView DinaSV;
	
	////////////////////////////////////////////////////////////////////////////
	
	public IEnumerator SetItemToTop(Table.Enumerations.ShopType targetShopType)
	{
		// The reordered ids only reach the rows on the next SetElementsData. If the item tab is
		// already current, SetTabButton returns early and does not start one.
		if (targetShopType == Table.Enumerations.ShopType.Expansion)
		{
		    ChangeOdiusPos();
		}
		SetTabButton(ShopTabType.Item);
		yield break;
	}
	
	public void SetDinaToTop()
	{
		SetTabButton( ShopTabType.Dina );
	}
    
    public override void GotoTop() {
		base.GotoTop();
    }
	
	public override IEnumerator Initialize()
	{
		yield return StartCoroutine(base.Initialize());
		// This DataWait lock is released at the end of InitData, after all three shop lists have
		// arrived and the rows are built.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.DataWait , true ) );
		
		DialogDisable();
		
		SSL.eLayOutInst currLayout = sslProcess.I.Layer.GetLayoutType();
		if( currLayout == SSL.eLayOutInst.ArenaResult || currLayout == SSL.eLayOutInst.BattleResult )
		{
			//戦闘後なら、戦闘勝敗を取得してみる
			if( sslProcess.I.dataLocal.IsWinLose == false )
			{	// 戦闘に負けていたら
				_currSellView = Table.Enumerations.SellView.BattleLose;   // 負け専用売却画面
			}
			else
			{	// 勝っていたら
				_currSellView = Table.Enumerations.SellView.Default; // デフォルトメニュー
			}
		}
		else
		{	// 戦闘後以外(つまり城クラスとかクエストクリアーなど)
			_currSellView = Table.Enumerations.SellView.Default; // デフォルトメニュー
		}
		
		//
		// リストをサーバから
		//
		RM.GetShopList( "ItemShop" ).RequestSuccess( item => {
			// The requests are nested, so each list is requested only after the previous one
			// succeeds, and InitData starts only after CashShop succeeds.
			RM.GetShopList( "PlusOperShop" ).RequestSuccess( plus => {
				RM.GetShopList( "CashShop" ).RequestSuccess( cash => {
					// データの付加
					StartCoroutine( InitData() );
				}, true );
			}, true );
		}, true );
		
		// Balances are shown from local character data right away, without waiting for the shop
		// requests.
		UpdateCashAndKarma();
		StartCoroutine(InitializeAsync());
		AndroidManager.I.SetBackButtonAction( MsgClickClose );		
		yield return null;
	}
	
	IEnumerator InitData()
	{
		// Builds every row for both tabs, but fills data only for the visible tab. The other tab
		// is filled when SetTabButton switches to it.
		yield return StartCoroutine( MakeElements() );
		if( _currItemType == ShopTabType.Item) {
			StartCoroutine(SetElementsData());
		}
		else if( _currItemType == ShopTabType.Dina ) {
			StartCoroutine(SetElementsData_ExchargeMoney());
		}
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.DataWait );
		yield return null;
	}
	
	public override IEnumerator Shutdown()
	{
		yield return StartCoroutine( Clear() );
		AndroidManager.I.RemoveBackButtonAction();		
		yield return StartCoroutine(base.Shutdown());
	}
	
	////////////////////////////////////////////////////////////////////////////
	
	void SetTabButton( ShopTabType type)
	{
		// Returning here also skips the data refresh that a tab switch would start.
		if( _currItemType == type )
		{   // 同じ種類の場合何もしない
			return;
		}
		
		_currItemType = type;
		
		// Every button and layer is hidden first, so that only the pair chosen below ends up
		// visible.
		_btnTabItems[0].SetActive(false);
		_btnTabItems[1].SetActive(false);
		_btnTabDinas[0].SetActive(false);
		_btnTabDinas[1].SetActive(false);
		
		layerItemsScroll.SetActive(false);
		layerDinasScroll.SetActive(false);
		
		switch( _currItemType )
		{
			case ShopTabType.Item:
				_btnTabItems[1].SetActive(true);
				_btnTabDinas[0].SetActive(true);
				layerItemsScroll.SetActive(true);
				StartCoroutine(SetElementsData());
				break;
			case ShopTabType.Dina:
				_btnTabItems[0].SetActive(true);
				_btnTabDinas[1].SetActive(true);
				layerDinasScroll.SetActive(true);
				StartCoroutine(SetElementsData_ExchargeMoney());
				break;
		}
	}
	
	
	public void UpdateCashAndKarma()
	{
		// N0 adds group separators with no decimals; for example, 1234567 shows as "1,234,567" in
		// an English culture.
		_lblDina.text   = string.Format("{0:N0}", DB_Character.O.GetCharacterRefMainData().Dina);
		_lblCash.text   = string.Format("{0:N0}", DB_Character.O.GetCharacterRefMainData().Cash);
		_lblKarma.text  = string.Format("{0:N0}", DB_Character.O.GetCharacterRefMainData().Karma);
	}
	
	//
	// Close Event
	//
	public void SetCloseFunc( GameObject caller, string func )
	{
		// Stored until MsgClickClose, which sends the message named by func to caller once.
		_caller = caller;
		_func = func;
	}
	
#region Buy Data
	IEnumerator ShowConfirmBuyingDialog( DB_Shop.Row r )
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.ItemBuyPopup , null , true ) );
		unitDItemBuyPopup buyingPopup = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.ItemBuyPopup ) as unitDItemBuyPopup;
		if(buyingPopup == null)
		{
			yield break;
		}

		// Set before ShopSetting so that NetSend_ShopBuy, passed as the confirm callback, buys
		// this entry.
		_shopId = r.Idx;
		yield return StartCoroutine(buyingPopup.ShopSetting(NetSend_ShopBuy, r));
	}
	
	IEnumerator ShowConfirmExchangeDialog( DB_Shop.Row r )
	{
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.ItemBuyPopup , null , true ) );
		// Looks the popup up by the id of the last dialog shown; an empty Guid means nothing was
		// shown, so it stops.
		System.Guid sellDlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if( System.Guid.Empty == sellDlgID )
		{
			yield break;
		}
		unitDItemBuyPopup buyingPopup = sslProcess.I.Layer.GetDialogAgent().Find( sellDlgID ) as unitDItemBuyPopup;
		if(buyingPopup == null)
		{
			yield break;
		}

		_exchangeId = r.Idx;
		yield return StartCoroutine(buyingPopup.ExchangeSetting(InAppPurchase, r));
	}
#endregion
	
	////////////////////////////////////////////////////////////////////////////
	
	protected override void Awake()
	{
		base.Awake();
		// Missing references are only logged, and Awake continues.
		if(null == _texNpc
		  ||_btnTabItems == null || 2 > _btnTabItems.Length
		  ||_btnTabDinas == null || 2 > _btnTabDinas.Length
		  || null == _lblCash
		  || null == _lblKarma
		  || null == layerItemsScroll
		  || null == prefItems
		  || null == layerDinasScroll
		  || null == prefDinas
		  )
		{
			Debug.LogError("some of dialogs in [ unitDShopPopup ] are Not Valid");	
		}
		
#region Item
		// These exact hierarchy paths must exist. The scroll view is taken from the grid's parent.
		goRootItems = transform.FindChild( "dlg_root/anchor_Center/0_layerItemScrollView/panel_Item/grid_item" ).gameObject;
		ItemGrid = goRootItems.GetComponent<UIGrid>();
		ItemSV = goRootItems.transform.parent.GetComponent<UIScrollView>();
#endregion
		
#region Cash
		goRootDinas = transform.FindChild( "dlg_root/anchor_Center/1_layerDinaScrollView/panel_Dina/grid_dina" ).gameObject;
		DinaGrid = goRootDinas.GetComponent<UIGrid>();
		DinaSV = goRootDinas.transform.parent.GetComponent<UIScrollView>();
#endregion
	}

	
#region CleanUp
	IEnumerator Clear()
	{
		// Sets each list to null after releasing it, so a second Clear skips it. Each layer is
		// activated before its rows are released and destroyed.
		if( null != _dicShopItems )
		{
			layerItemsScroll.SetActive(true);
			for( int i = 0; i < _dicShopItems.Count; i++ )
			{
				_dicShopItems[i].Release();
				Destroy( _dicShopItems[i].gameObject );
			}
			_dicShopItems.Clear();
			_dicShopItems = null;
			_listShopId.Clear();
		}
		
		if( null != _dicShopCashItems )
		{
			layerDinasScroll.SetActive(true);
			for( int i = 0; i < _dicShopCashItems.Count; i++ )
			{
				_dicShopCashItems[i].Release();
				Destroy( _dicShopCashItems[i].gameObject );
			}
			_dicShopCashItems.Clear();
			_dicShopCashItems = null;
			_listCashId.Clear();
		}
		yield return null;
	}
	
#endregion
	
#region Init
	
	IEnumerator InitializeAsync()
	{
		if( _texNpc != null && !string.IsNullOrEmpty( NpcName ) )
		{
			yield return StartCoroutine(LoadBundle( SSL.ePathT.Tex2DNpc, NpcName, true));
			Material matNpc = this.GetBundleAsset<Material>( SSL.ePathT.Tex2DNpc, NpcName, true );

			if(matNpc != null)
			{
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
#endregion
	
	/// <summary>
	/// Moves the first shop id whose character data id matches this value to index 0, keeping the
	/// order of the rest. With ids [A, B, C] where B matches, the list becomes [B, A, C]. Only the
	/// id list changes, so row 0 then shows B.
	/// </summary>
	private void ChangeOdiusPos()
	{
		for (int i = 0; i < _listShopId.Count; i++)
		{
			long dataId = DB_Data.GetDataID("character", _listShopId[i].ToString());
			if (dataId == 1040001L)
			{
				long temporarySetting = _listShopId[i];
				_listShopId.Remove(temporarySetting);
				// 先頭にodia
				_listShopId.Insert(0, temporarySetting);
				break;
			}
		}
	}

	IEnumerator MakeElements()
	{
		GameObject addedItem = null;
		ctrlShopPopup_Item item = null;
		UIDragScrollView dragContents = null;
		
		// 追加する要素は一纏めにしておきます。
		List<DB_Shop.Row> pop = DB_ItemShop.I.GetSortByOrder();
		for( int i = 0; i < pop.Count; i++ )
		{
			addedItem = NGUITools.AddChild( goRootItems, prefItems );
			item = addedItem.GetComponent<ctrlShopPopup_Item>();
			_dicShopItems.Add( item );
			_listShopId.Add( pop[i].Idx );
			// Lets a drag that starts on a row scroll the list.
			dragContents = addedItem.AddComponent<UIDragScrollView>();
			dragContents.scrollView = ItemSV;
		}
		
		List<DB_Shop.Row> ex = DB_PlusOperShop.I.GetSortByOrder();
		for( int i = 0; i < ex.Count; i++ )
		{
			addedItem = NGUITools.AddChild( goRootItems, prefItems );
			item = addedItem.GetComponent<ctrlShopPopup_Item>();
			_dicShopItems.Add( item );
			_listShopId.Add( ex[i].Idx );
			dragContents = addedItem.AddComponent<UIDragScrollView>();
			dragContents.scrollView = ItemSV;
		}
		// Asks the grid to lay out the new children again.
		ItemGrid.repositionNow = true;
		
		
		ctrlShopPopup_Item dinaKarmaItem = null;
		List<DB_Shop.Row> cash = DB_CashShop.I.GetSortByOrder();
		for( int i = 0; i < cash.Count; i++ )
		{
			addedItem = NGUITools.AddChild( goRootDinas, prefDinas );
			dinaKarmaItem = addedItem.GetComponent<ctrlShopPopup_Item>();
			_dicShopCashItems.Add( dinaKarmaItem );
			_listCashId.Add( cash[i].Idx );
			dragContents = addedItem.AddComponent<UIDragScrollView>();
			dragContents.scrollView = DinaSV;
		}
		DinaGrid.repositionNow = true;
	
		
		yield return null;
	}
	
	
	IEnumerator SetElementsData()
	{
		for( int i = 0; i < _dicShopItems.Count; i++ )
		{
			// Passes this object and the handler name MsgClickShopPopupItem, together with the id
			// at the same index as the row.
			StartCoroutine(_dicShopItems[i].SetShopPopupItem(gameObject, DB_ItemShop.I, "MsgClickShopPopupItem", _listShopId[i]));
		}
		ItemGrid.repositionNow = true;
		
		yield return null;
	}
	
	IEnumerator SetElementsData_ExchargeMoney()
	{
		for( int i = 0; i < _dicShopCashItems.Count; i++ )
		{
			StartCoroutine(_dicShopCashItems[i].SetShopPopupItem(gameObject, DB_CashShop.I, "MsgClickShopPopupItem", _listCashId[i]));
		}
		DinaGrid.repositionNow = true;
		
		yield return null;
	}
		
#region NET
	public void NetSend_LoadGCBonusRewardInfo()
	{
	}

	public void NetSend_ShopBuy()
	{
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.Network, true ) );
		// 送信データ作成
		int PayType = 1;
		string type = "ItemShop";
		object ritem = null;
		// Any id not found in the ItemShop table is treated as a PlusOperShop entry and paid with
		// type 4.
		if( !((Mosframe.xUnityObjectTable)DB_ItemShop.I).TryGetValue( _shopId, out ritem ) )
		{
			PayType = 4;
			type = "PlusOperShop";
		}
		RM.BuyPointItem( PayType, _shopId ).RequestSuccess( buy => {
			// The Network lock is released only inside the success callback.
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Network );
			// Requests the list the item came from again, then refills every item-tab row.
			RM.GetShopList( type ).RequestSuccess( get => {
				StartCoroutine(SetElementsData());
			}, true );
			UpdateCashAndKarma();
			sslProcess.I.Sound.Play_Sound(108);
			string message = Localization.Get( "ctrlShop_Item0" );
			// 開封した時のボックスIDで回す
			foreach( var Row in (Mosframe.xUnityObjectTable)buy )
			{
				RM_Data.Row r = Row.Value as RM_Data.Row;
				if( r.Name.Equals( "cardbox" ) )
				{
					message = string.Format( Localization.Get( "ctrlShop_Item1") , DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value );
				}
			}
			// UpdateData runs from this notice and releases the DataWait lock and the click block.
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog
			               ( message
			                , Localization.Get( "PE0451" ) 
			                , UpdateData
			                , Localization.Get( "PE0239" ) 
			                , SSL.eNpcPopupT.NpcPopup_Mei ) );
		}, true );
	}
	
	public void UpdateData()
	{
		// Refreshes the layout under the dialog before releasing the lock and re-allowing clicks
		// for the event-dialog key.
		sslLayoutUnit u = sslProcess.I.Layer.CurrentLayoutUnit;
		if( u != null ) u.UpdateData();
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog(SSL.eLoadingVis.DataWait);
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENTDIALOG );
	}
	
	public void InAppPurchase()
	{
		// Passes the selected CashShop row to the in-app purchase manager, with NetShopExchangeOk
		// as the completion callback.
		var row = DB_CashShop.I[_exchangeId];
		DmmSdkManager.I.DmmInAppBuyItem(row, NetShopExchangeOk, _exchangeId);
	}
	
	public void NetShopExchangeOk()
	{
		sslProcess.I.Sound.Play_Sound(108);
		// Requests the cash shop list again, then refills the Dina-tab rows.
		RM.GetShopList( "CashShop" ).RequestSuccess( get => {
			StartCoroutine(SetElementsData_ExchargeMoney());
		}, true );
		DB_Shop.Row r = DB_CashShop.I[_exchangeId];
		int payIndex = DB_Shop.GetPayIndex(r);
		DB_Shop.Row.Attributes.PAYS_INFO pays = r.Attribute.Pays[payIndex];
		
		UpdateCashAndKarma();
		sslProcess.I.Sound.Play_Sound(108);
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog
			(Localization.Get("ctrlShop_Item0") , Localization.Get( "PE0451" ) , UpdateData, Localization.Get( "PE0239" ) , SSL.eNpcPopupT.NpcPopup_Mei) );
	}
	
#endregion
	
	///////////////////////////////////////////////////////////////////////////////////
	
	// 閉じる / Ok
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound(101);
		if( _caller != null && !string.IsNullOrEmpty( _func ) )
		{	// 閉じたときのリアクション指定がある場合処理する
			_caller.SendMessage( _func );
		}
		// Cleared so that the reaction fires at most once per SetCloseFunc.
		_caller = null;
		_func = null;
		// Re-allows all input before hiding, since the purchase flows block clicks.
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}
	
	// アイテム購入画面
	public void MsgClickItemTab()
	{
		sslProcess.I.Sound.Play_Sound(100);
		SetTabButton( ShopTabType.Item );
	}
	
	// ダイヤ交換所
	public void MsgClickDinaTab()
	{
		sslProcess.I.Sound.Play_Sound(100);
		SetTabButton( ShopTabType.Dina );
	}
	
	public void MsgClickKarmaTab()
	{
	}
	
	// 購入アイテムをクリックした時の動作
	public void MsgClickShopPopupItem( GameObject sender )
	{
		if( null == sender )
		{
			return;
		}
		
		// Both tabs' row prefabs are read through ctrlShopPopup_Item, whose _shopInfosR is handed
		// to the confirm popup.
		ctrlShopPopup_Item shopItem = sender.GetComponent<ctrlShopPopup_Item>();
		ctrlShopPopup_DinaKarma shopDinaKarma = sender.GetComponent<ctrlShopPopup_DinaKarma>();
			
		// The current tab, not the row, decides between the buy flow and the exchange flow.
		if( _currItemType == ShopTabType.Item )
		{
			StartCoroutine(ShowConfirmBuyingDialog(shopItem._shopInfosR));
		}
		else if( _currItemType == ShopTabType.Dina )
		{
			StartCoroutine(ShowConfirmExchangeDialog(shopItem._shopInfosR));
		}
	}
}
