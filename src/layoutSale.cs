/*
 * Builds and sells a list of the player's own cards. Inventory indices arrive from the card-select
 * dialog (MsgInsertCardsToList) or the auto-select dialog (AutoSetMaterialItem) and go through
 * MaterialCardsCollection. That method rebuilds inventoryIndexList and recomputes the two
 * confirmation flags. UpdateScrollViews then creates one grid item per index, keyed in
 * createdItemDic, and UpdateLabels refreshes the counts and the total sell amount. Removing a card
 * updates both collections and the flags. MsgBtnDecision chooses a confirmation from the flags
 * before NetSend_CardSell, whose success clears the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Table;
using Mosframe;

public class layoutSale : sslLayoutUnit
{
	#region Constant Value
	/// <summary>
	/// Caps the "selected/max" label and stops auto-select from adding cards. Lists from the
	/// card-select dialog are added without checking this value.
	/// </summary>
	private const int MAX_SELLABLE_COUNT = 30;
	private const bool ACTIVE_TWEEN_POSITION = true;
	#endregion
	#region work value
	/// <summary>
	/// Type string of result items (Prefab Name)
	/// </summary>
	public string prefItemName = string.Empty;
	/// <summary>
	/// Asset name loaded from the Tex2DBack bundle in InitializeSync. Background loading is skipped
	/// when this is empty or texBackground is null.
	/// </summary>
	public string texBackgroundName = string.Empty;
	#endregion
	#region Used variable
	/// <summary>
	/// Parent of the instantiated card items. Its UIGrid is re-laid out, and its parent's
	/// UIScrollView is the drag target for each item.
	/// </summary>
	public GameObject rootCardItem = null;
	public UILabel input_Cardcount = null;
	public UILabel input_Card = null;
	public UILabel input_Karma = null;
	public UITexture texBackground = null;
	/// <summary>
	/// Slides the deck horizontally in SlideDeck. When null, no sliding happens.
	/// </summary>
	public TweenPosition TPos = null;
	/// <summary>
	/// Active only while the sale list is empty (see UpdateLabels).
	/// </summary>
	public GameObject[] onOffObjects = null;
	#endregion
	#region work variable
	private UIGrid grid = null;

	/// <summary>
	/// Set when the select button is pressed or the deck slides in, and cleared by
	/// SlideDeck(false). While set, MsgClickCardSelectDialog does nothing.
	/// </summary>
	private bool isLock = false;
	/// <summary>
	/// This flag (any listed card with GetRare &gt;= 3) and the next one (any with Rank &gt;= 1)
	/// pick the confirmation in MsgBtnDecision. DeleteSelectedCard, InsertCardsToList and
	/// MaterialCardsCollection recompute them.
	/// </summary>
	private bool is3GradeNotice = false;
	private bool isDRankNoitce = false;
	/// <summary>
	/// The inventory index list. (for sale)
	/// </summary>
	private List<long> inventoryIndexList = new List<long>();
	/// <summary>
	/// Created items. (Key=InventoryIndex, Value=GameObjectItem)
	/// </summary>
	private Dictionary<long, GameObject> createdItemDic = new Dictionary<long, GameObject>();

	/// <summary>
	/// Created in Initialize and left disabled until LayoutEnable; LayoutDisable disables them
	/// again.
	/// </summary>
	protected unitDMainMenu dialogMainMenu = null;
	protected unitDCoinCollection dialogCoin = null;

	/// <summary>
	/// Guid of the card-select dialog once it has been created. Later opens reuse it, and Shutdown
	/// hides it; Guid.Empty means it was never created.
	/// </summary>
	protected Guid dlgCardSelect_ID = Guid.Empty;

	#endregion
	private CardAutoSelect auto = new CardAutoSelect();
	/// <summary>
	/// Filled by AutoSetMaterialItem, then consumed and cleared by MaterialCardsCollection.
	/// </summary>
	private List<long> AutoSelectList = null;

	public layoutSale(){}
	#region mothod

	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The initialize.</returns>
	public override IEnumerator Initialize()
	{
		// The base setup runs first, then the two dialogs are shown one after the other and
		// disabled in their callbacks. The background loads next, and only then are the labels
		// filled.
		yield return StartCoroutine( base.Initialize() );
		// Create using dialog
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.CoinCollection, (Guid createGuid) => {
			this.dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDCoinCollection;
			if( this.dialogCoin != null ) {
				this.dialogCoin.DialogDisable();
			}
		}, false ) );
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show( SSL.eDialogInst.MainMenu, (Guid createGuid) => {
			this.dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDMainMenu;
			if( this.dialogMainMenu != null ) {
				this.dialogMainMenu.DialogDisable();
			}
		}, false ) );

		yield return StartCoroutine( this.InitializeSync () );
		this.UpdateLabels ();
	}

	/// <summary>
	/// Shutdown this sslUnit and the manager has set have.
	/// </summary>
	public override IEnumerator Shutdown()
	{
		// Clear awaits each item release and sets both collections to null, so nothing may use
		// them after shutdown starts.
		yield return StartCoroutine( this.Clear () );
		if( dialogMainMenu != null ) {
			dialogMainMenu.Hide();
		}
		if( dialogCoin != null ) {
			dialogCoin.Hide();
		}
		// The card-select dialog is hidden only if it was ever created.
		if( System.Guid.Empty != this.dlgCardSelect_ID ) {
			sslProcess.I.Layer.GetDialogAgent().Hide( this.dlgCardSelect_ID, true );
		}
		yield return StartCoroutine( base.Shutdown() );
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG( 4 );
		if( this.dialogMainMenu != null ) {
			this.dialogMainMenu.DialogEnable();
		}
		if( this.dialogCoin != null ) {
			this.dialogCoin.DialogEnable();
		}
		base.LayoutEnable ();
	}

	public override void LayoutDisable()
	{
		if( this.dialogMainMenu != null ) {
			this.dialogMainMenu.DialogDisable ();
		}
		if( this.dialogCoin != null ) {
			this.dialogCoin.DialogDisable ();
		}
		base.LayoutDisable();
	}

	public override void UpdateData()
	{
		// Refreshes only the owned-card count, not the sale-list labels.
		this.input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
		base.UpdateData();
	}
	#endregion

	#region work function

	#region Monobehavior Event

	// Use this for initialization
	protected override void Awake() {
		base.Awake();
		// The empty branch means every required reference is set. Otherwise only an error is
		// logged, and later code uses the labels without null checks.
		if( this.rootCardItem != null && !string.IsNullOrEmpty( this.prefItemName ) && input_Cardcount != null && input_Card != null && input_Karma != null ) {

		} else {
			Debug.LogError("layoutSale in not Valid");
		}
	}

	#endregion

	private IEnumerator InitializeSync() {
		if( this.texBackground != null && !string.IsNullOrEmpty( this.texBackgroundName ) ) {
			// The bundle must be loaded before GetBundleAsset can return the material. The
			// material's texture is also copied to mainTexture.
			yield return StartCoroutine( this.LoadBundle( SSL.ePathT.Tex2DBack, this.texBackgroundName ) );
			Material matBackground = this.GetBundleAsset<Material>( SSL.ePathT.Tex2DBack, this.texBackgroundName );
			if( matBackground != null && this.texBackground != null ) {
				this.texBackground.material = matBackground;
				this.texBackground.mainTexture = matBackground.mainTexture;
			}
		}
		yield return null;
	}

	private IEnumerator Clear() {

		// Unlike ClearAllItems, this nulls both containers, so it belongs to teardown only.
		if( this.inventoryIndexList != null ) {
			this.inventoryIndexList.Clear();
			this.inventoryIndexList = null;
		}

		if( this.createdItemDic != null ) {
			foreach( GameObject valObj in createdItemDic.Values ) {
				ctrlSelected_CardItem item = valObj.GetComponent<ctrlSelected_CardItem>();
				if( null != item ) {
					// Each item's Release is awaited one at a time before its object is destroyed.
					yield return StartCoroutine( item.Release() );
				}
				UnityEngine.Object.Destroy(valObj);
			}
			createdItemDic.Clear();
			createdItemDic = null;
		}
	}

	#region Get retio for display

	/// <summary>
	/// 合計売却額Get
	/// </summary>
	/// <returns>合計売却額</returns>
	private int GetTotalCardSellCost() {
		// Index 0 and cards not found in the inventory are skipped. A time-limited card uses its
		// duration-table SellAmount; if it has no such row, it falls through to the normal sell
		// info. Cards missing card info or sell info add nothing. Example: a time-limited card at
		// 500 plus normal cards at 100 and 200 gives 800.
		int totalCost = 0;
		InventoryData data = null;
		CT_CardInfos.Row cardInfo = null;
		CT_CardSellAmountInfos.Row sellInfo = null;
		foreach( long invenIndex in this.inventoryIndexList ) {
			if ( invenIndex == 0 )
				continue;
			
			// 所有しているカード情報
			data = RO_Card.GetInventory( invenIndex, DB_Account.I.MID );
			if( data == null ) {
				continue;
			}

			// 期間限定カード
			if( SSLUtil.IsTimeLimitCard ( data )) {
				Table.CardDurationInfos.Record info = sslProcess.I.Table.dicCardDurationInfos.Get( data.CardID );
				if( info != null ) {
					totalCost += info.SellAmount;
					continue;
				}
			}

			cardInfo = data.GetCardInfo();
			if( cardInfo == null ) {
				continue;
			}
			sellInfo = data.GetCardSellAmountInfo();
			if( sellInfo == null ) {
				continue;
			}
			totalCost += sellInfo.SellAmount;
		}
		return totalCost;
	}

	/// <summary>
	/// オンオフオブジェクトをOn/Offする
	/// </summary>
	/// <param name="bActivate">If set to <c>true</c> b activate.</param>
	private void SetActivateOnOffObjects( bool bActivate ) {
		// A null or empty array does nothing.
		if( this.onOffObjects == null || this.onOffObjects.Length <= 0)
			return;
		foreach( GameObject onOff in this.onOffObjects ) {
			onOff.SetActive( bActivate );
		}
	}

	/// <summary>
	/// Update the u I grid.
	/// </summary>
	private void UpdateUIGrid()
	{
		if( null == this.rootCardItem ) { return; }
		UIGrid grid = this.rootCardItem.GetComponent<UIGrid>();
		if( null == grid ) { return; }
		// maxPerLine is count/2 rounded up, so the items fill two lines. Example: 7 cards gives 3,
		// plus 1 for the odd count, so 4 per line.
		grid.maxPerLine = inventoryIndexList.Count / 2;
		if ( inventoryIndexList.Count % 2 == 1 )
			grid.maxPerLine++;
		// NGUI repositions the children on its next update.
		grid.repositionNow = true;
	}
	#endregion

	#region unity eventfunction
	/// <summary>
	/// UILabelList更新
	/// </summary>
	private void UpdateLabels () {
		this.input_Cardcount.text = string.Format("{0}/{1}", DB_Character.O.Cards.Count, DB_Character.O.MaxCard.Value);
		input_Card.text = string.Format( "{0}/{1}", inventoryIndexList.Count, MAX_SELLABLE_COUNT );
		input_Karma.text = string.Format( "{0:n0}", GetTotalCardSellCost() );
		// true only when no cards are listed, which shows the on/off objects.
		SetActivateOnOffObjects( 0 >= inventoryIndexList.Count );
	}
	/// <summary>
	/// UIScrollViewsのアップデート
	/// </summary>
	/// <returns>The scroll views.</returns>
	private IEnumerator UpdateScrollViews() {
		// Waits a fixed half second before building. An empty list builds nothing.
		yield return new WaitForSeconds( 0.5f );
		if( 0 >= inventoryIndexList.Count ) { yield break; }
		GameObject itemObject = sslProcess.I.Resources.GetResPrefabControl( prefItemName );
		if ( null == itemObject ) { yield break; }
		int insertedCount = 0;
		GameObject insertedItem = null;
		for( int index=0; index < inventoryIndexList.Count; index++ ) {
			// One child per listed index. The added UIDragScrollView lets dragging an item scroll
			// the parent's view. Setting makes the item send MsgDeleteSelectedCard and
			// MsgOpenCardSelectDialog back to this object.
			insertedItem = NGUITools.AddChild( rootCardItem, itemObject );
			if ( null == insertedItem ) { continue; }
			UIDragScrollView dragScroll = insertedItem.gameObject.AddComponent<UIDragScrollView>();
			dragScroll.scrollView = this.rootCardItem.transform.parent.GetComponent<UIScrollView>();
			ctrlSelected_CardItem cardItemComp = insertedItem.GetComponent< ctrlSelected_CardItem >();
			if( null != cardItemComp ) {
				cardItemComp.Setting( this.gameObject, "MsgDeleteSelectedCard", "MsgOpenCardSelectDialog", RO_Card.GetInventory( inventoryIndexList[ index ], DB_Account.I.MID ), true );
			}
			// Dictionary.Add throws on a key that already exists, so indices must be unique and
			// createdItemDic must have been cleared beforehand.
			this.createdItemDic.Add( inventoryIndexList[ index ], insertedItem );
			insertedCount++;
		}

		UpdateUIGrid();
		yield return null;
	}

	/// <summary>
	/// Cleaer All Items after an action.
	/// </summary>
	private IEnumerator ClearAllItems() {

		// Keeps both containers for reuse. Release is started without waiting, and each object is
		// destroyed at once.
		if( null != inventoryIndexList ) {
			this.inventoryIndexList.Clear();
		}
		if( null != createdItemDic ) {
			foreach ( GameObject valObj in createdItemDic.Values ) {
				ctrlSelected_CardItem item = valObj.GetComponent< ctrlSelected_CardItem >();
				if ( null != item ) {
					StartCoroutine( item.Release() );
				}
				UnityEngine.Object.Destroy( valObj );
			}
			this.createdItemDic.Clear();
		}
		yield return null;
	}

	public void SlideDeck( bool on ) {
		if(TPos != null) {
			float duration = 0.5f;

			// on=true slides from x 1280 to 0; false slides from 0 to -1280. ResetToBeginning
			// restarts the tween from "from".
			TPos.from = new Vector3( on?1280:0, 0, 0);
			TPos.to = new Vector3( on?0:-1280, 0, 0);
			TPos.duration = duration;
			TPos.style = UITweener.Style.Once;
			TPos.enabled = true;
			TPos.ResetToBeginning();

			// ボタンの制御
			isLock = on;

			// Sliding in disables the main menu at once. Sliding out re-enables it only after the
			// tween duration.
			StartCoroutine( SetSlideMainMenu( !on, duration ) );
		}
	}
	public IEnumerator SetSlideMainMenu( bool on, float duration ) {
		if( on ) {
			yield return new WaitForSeconds( duration );
		}
		// Finds the main menu by its type rather than through the dialogMainMenu field.
		unitDMainMenu dialog = sslProcess.I.Layer.GetDialogAgent().FindType(SSL.eDialogInst.MainMenu) as unitDMainMenu;
		if(dialog != null) {
			if( on ) {
				dialog.DialogEnable();
			} else {
				dialog.DialogDisable();
			}
		}
	}

	private IEnumerator NoticeDialog( string text, string okText, System.Action method, string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina ) {
		/// ダイアログのタイトル
		if( titleText == null ) {
			// Falls back to the default title. When the notice coroutine ends, all clicks are
			// allowed again.
			titleText = Localization.Get( "common8" );
		}
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog( text, okText, method, titleText, npcType ) );
		sslProcess.I.GetInput.SetClickAllowAll();
	}
	#endregion
	#region UIButtonMessageかonEventSubmitで起動する物

	/// <summary>
	/// 売却実行ボタン
	/// </summary>
	public void MsgBtnDecision() {
		sslProcess.I.Sound.Play_Sound( 100 );
		// With nothing selected, only a notice is shown and no request is sent.
		if( null == inventoryIndexList || 0 >= inventoryIndexList.Count ) {
			// 指定がない場合
			StartCoroutine(  NoticeDialog( Localization.Get("layoutSale0"), Localization.Get("common0"),null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami) );

			return;
		}
		// D以下の場合
		if( isDRankNoitce ) {
			// The Rank flag is checked before the rarity flag, so at most one confirmation
			// appears. Confirming sends the sale; cancelling restores key input through
			// ClickAllow.
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().ConfirmDialog( Localization.Get("PE0859"), Localization.Get("common0"), Localization.Get("common1"), () => {
				NetSend_CardSell();
			}, ClickAllow, Localization.Get("PE0580"), SSL.eNpcPopupT.NpcPopup_Kami, false ) );
		}
		// ★３数によるメッセージ
		else if( is3GradeNotice ) {
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().ConfirmDialog( Localization.Get("layoutSale2"), Localization.Get("common0"), Localization.Get("common1"), () => {
				NetSend_CardSell();
			}, ClickAllow, Localization.Get("PE0580"), SSL.eNpcPopupT.NpcPopup_Kami, false ) );
		}
		// メッセージを表示しない場合
		else {
			NetSend_CardSell();
		}
	}

	/// <summary>
	/// Allow the click.
	/// </summary>
	public void ClickAllow()
	{
		// Re-enables key-event input after a confirmation is cancelled.
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENT );
	}

	/// <summary>
	/// カード売却
	/// </summary>
	public void NetSend_CardSell() {

		// Copies the list into an array for the request. The success callback plays a sound and
		// starts SellCardCheck.
		long[] v_inventoryIndexList = new long[ inventoryIndexList.Count ];
		for( int i=0; i<v_inventoryIndexList.Length; i++ ) {
			v_inventoryIndexList[i] = inventoryIndexList[i];
		}

		RM.SellCard( v_inventoryIndexList ).RequestSuccess( ( RM_Base rm ) => {

			// SE 効果音
			sslProcess.I.Sound.Play_Sound( 108 );

			// 送信成功で実行
			StartCoroutine( SellCardCheck() );

		} );
	}

	/// <summary>
	/// カード売却
	/// </summary>
	private IEnumerator SellCardCheck() {
		// Waits for the clear so the labels show the emptied list. The notice's OK button then
		// runs OnSellCardCheck.
		yield return StartCoroutine ( ClearAllItems() );
		UpdateLabels();

		// 再チェック、十六歌仙達成確認
		StartCoroutine( NoticeDialog( Localization.Get("layoutSale1"), Localization.Get("common0"), OnSellCardCheck, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami) );
	}

	/// <summary>
	/// カード売却後:十六歌仙達成確認
	/// </summary>
	public void OnSellCardCheck () {
		// Runs after the post-sale notice so the achievement manager can check its notices.
		AchievementManager.I.CheckNotice ();
	}

	/// <summary>
	/// カードメッセージ
	/// </summary>
	/// <param name="data">Data.</param>
	public void MsgDeleteSelectedCard( InventoryData data ) {
		// Runs as a coroutine because the item's Release is awaited.
		StartCoroutine( DeleteSelectedCard( data ) );
	}
	private IEnumerator DeleteSelectedCard( InventoryData data ) {
		if( data == null ) { yield break; }
		int index=0;
		// Linear search for the card's position. A card that is not listed ends the coroutine with
		// no change.
		for( ; inventoryIndexList.Count > index; index++ ) {
			if( data.Idx == inventoryIndexList[index] ) {
				break;
			}
		}
		if( inventoryIndexList.Count <= index ) { yield break; }
		// Destroys the matching object; the key is removed after the loop, outside the
		// enumeration.
		foreach( KeyValuePair<long, GameObject> pairItem in createdItemDic ) {
			if( pairItem.Key != data.Idx ) {
				continue;
			}
			ctrlSelected_CardItem item = pairItem.Value.GetComponent< ctrlSelected_CardItem >();
			if ( null != item ) {
				yield return StartCoroutine( item.Release() );
			}
			UnityEngine.Object.Destroy( pairItem.Value );
		}
		createdItemDic.Remove( data.Idx );
		inventoryIndexList.RemoveAt( index );
		// 3. Check rarity
		isDRankNoitce = false;
		is3GradeNotice = false;
		// Flags are rebuilt from the remaining cards. Each listed index must be a key in this
		// dictionary, or the indexer throws.
		Dictionary< long, InventoryData > inven = RO_Card.GetInventorys ( 0 );
		for (int i = 0 ; i < inventoryIndexList.Count ; i++) {
			InventoryData tData = inven[inventoryIndexList[i]];
			if (tData.Rank >= 1){
				isDRankNoitce = true;
			}
			if(tData.GetRare >= 3){
				is3GradeNotice = true;
			}
		}
		// Reflows the grid and refreshes the labels without rebuilding any items.
		UpdateUIGrid();
		UpdateLabels();
	}

	/// <summary>
	/// Opens the material card dialog.
	/// </summary>
	public void MsgOpenCardSelectDialog() {
		// Locks the loading overlay; SetDialog_CardSelect unlocks it on both paths. The first open
		// creates the dialog through the callback, and later opens reuse the stored Guid.
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.Data ) );
		if( System.Guid.Empty == this.dlgCardSelect_ID ) {
			StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show ( SSL.eDialogInst.CardSelect, SetDialog_CardSelect, true) );
		} else {
			SetDialog_CardSelect( dlgCardSelect_ID );
		}
	}
	private void SetDialog_CardSelect( Guid id ) {
		// ダイアログを開いた時削除できるように保存
		this.dlgCardSelect_ID = id;
		// Passes the current list as the preselection. The dialog replies through
		// MsgInsertCardsToList, and the deck slides in. The unlock runs even if the dialog is not
		// found.
		unitDCardSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find( id ) as unitDCardSelect;
		if( dialog ) {
			dialog.SetDialog_CardSelect ( SSL.DeckSlotNum.None, 0, inventoryIndexList, unitDCardSelect.SelectType.MultiSelect, SSL.eLayOutInst.Sale, this.gameObject, "MsgInsertCardsToList", unitDCardSelect.UseType.None, 0, 0 );
			if(TPos != null) {
				SlideDeck( true );
			}
		}
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Data );
	}

	/// <summary>
	/// Msgs the click card select dialog.
	/// </summary>
	public void MsgClickCardSelectDialog() {
		// Gate against a second open; SlideDeck(false) clears it when the selection returns.
		if( isLock == false ) {
			sslProcess.I.Sound.Play_Sound( 100 );
			isLock = true;
			MsgOpenCardSelectDialog();
		}
	}

	/// <summary>
	/// Msgs the insert cards to list.
	/// </summary>
	public void MsgInsertCardsToList( List<long> selectedInvenIndexList ) {
		// スライド
		if(TPos != null) {
			// Slides out first. An empty selection then returns and keeps the current list;
			// otherwise the selection replaces it.
			SlideDeck( false );
		}

		// selectedInvenIndexListに選択したリスト情報が入っているので、オフ状態にして展開する
		if( null == selectedInvenIndexList || 0 >= selectedInvenIndexList.Count ) { return; }
		StartCoroutine( MaterialCardsCollection( false, selectedInvenIndexList ) );
	}

	/// <summary>
	/// カード追加
	/// </summary>
	/// <returns>The cards to list.</returns>
	/// <param name="selectedInvenIndexList">Selected inven index list.</param>
	private IEnumerator InsertCardsToList( List<long> selectedInvenIndexList ) {
		// スライド
		if(TPos != null) {
			SlideDeck( false );
		}

		if( null == selectedInvenIndexList || 0 >= selectedInvenIndexList.Count ) { yield break; }
		// Replaces the whole list with the selection, in the same way as MaterialCardsCollection
		// without auto-select.
		yield return StartCoroutine( ClearAllItems() );

		// 3. Check rarity
		is3GradeNotice = false;
		isDRankNoitce = false;
		Dictionary< long, InventoryData > inven = RO_Card.GetInventorys ( 0 );
		for (int i = 0 ; i < selectedInvenIndexList.Count ; i++) {
			inventoryIndexList.Add( selectedInvenIndexList[ i ] );
			InventoryData tData = inven[selectedInvenIndexList[i]];
			if (tData.Rank >= 1){
				isDRankNoitce = true;
			}
			if(tData.GetRare >= 3){
				is3GradeNotice = true;
			}
		}
		StartCoroutine( UpdateScrollViews() );
		UpdateLabels();
	}

	/// <summary>
	/// 素材カード一括展開
	/// </summary>
	/// <param name="AutoSelect">If set to <c>true</c> auto select.</param>
	/// <param name="selectedInvenIndexList">Selected inven index list.</param>
	private IEnumerator MaterialCardsCollection( bool AutoSelect, List<long> selectedInvenIndexList ) {
		// Waits for the clear, then puts the given selection (if any) in the list before
		// auto-selected cards are added.
		yield return StartCoroutine( ClearAllItems() );
		// 3. Check rarity
		is3GradeNotice = false;
		isDRankNoitce = false;
		Dictionary<long, InventoryData> inven = RO_Card.GetInventorys ( 0 );
		if ( null != selectedInvenIndexList ) {
			for (int i = 0 ; i < selectedInvenIndexList.Count ; i++) {
				inventoryIndexList.Add( selectedInvenIndexList[ i ] );
				InventoryData tData = inven[selectedInvenIndexList[i]];
				if (tData.Rank >= 1){
					isDRankNoitce = true;
				}
				if(tData.GetRare >= 3){
					is3GradeNotice = true;
				}
			}
		}

		if ( AutoSelect ) {
			// An empty auto-select result only shows a notice.
			if ( AutoSelectList == null || AutoSelectList.Count <= 0 ) {
				StartCoroutine( sslProcess.I.Layer.GetDialogAgent().NoticeDialog( Localization.Get("PE0984"), Localization.Get("PE0451"), null, Localization.Get("PE0580"), SSL.eNpcPopupT.NpcPopup_Kami) );
			}
			if ( AutoSelectList != null && AutoSelectList.Count > 0 ) {
				for ( int i = 0; i < AutoSelectList.Count; i++ ) {
					// Skips cards already listed and skips all additions once 30 is reached.
					// Removing the element and stepping i back keeps the loop on the next one.
					// Example: 28 listed and 5 new candidates gives 2 added; the other 3 are
					// dropped by Clear.
					if ( !inventoryIndexList.Contains( AutoSelectList[i] ) ) {

						if(this.inventoryIndexList.Count >= MAX_SELLABLE_COUNT ) { continue; }
						inventoryIndexList.Add ( AutoSelectList[i] );
						if (inven[AutoSelectList[i]].Rank >= 1){
							isDRankNoitce = true;
						}
						if(inven[AutoSelectList[i]].GetRare >= 3){
							is3GradeNotice = true;
						}
						// dicに入れたら削除
						AutoSelectList.Remove( AutoSelectList[i] );
						i--;
					}
				}
				AutoSelectList.Clear ();
			}
		}
		// Items appear after UpdateScrollViews' half-second wait; the labels update now.
		StartCoroutine( UpdateScrollViews() );
		UpdateLabels();
		yield return null;
	}

	/// <summary>
	/// Msgs the click guide popup.
	/// </summary>
	public void MsgClickGuidePopup() {
		// Opens the guide only while isInputSignal allows input.
		if(this.isInputSignal) {
			sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup( sslProcess.I.Layer.GetLayoutType() );
		}
	}

	#endregion
	#region デバック用かpublicからかの呼び出し用
	/// <summary>
	/// Msgs the click cancel.
	/// </summary>
	public void MsgClickCancel () {
		// StartCoroutine runs ClearAllItems up to its first yield at once, so the list is already
		// empty when UpdateLabels runs and no items are rebuilt.
		StartCoroutine ( CardListClear () );
		this.UpdateLabels();
		sslProcess.I.GetInput.SetClickAllow ( true, sslInputManager.KEY_EVENT );
	}

	private IEnumerator CardListClear () {
		StartCoroutine ( this.ClearAllItems () );

		StartCoroutine ( this.UpdateScrollViews () );
		this.UpdateLabels ();
		yield return null;
	}

	/// <summary>
	/// Auto selct.
	/// </summary>
	public void MsgClick_AutoSelect() {
		// The dialog calls AutoSetMaterialItem with the chosen options.
		StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show ( SSL.eDialogInst.AutoSelect, (Guid dialogid) => {
			unitDAutoSelect dialog = sslProcess.I.Layer.GetDialogAgent().Find ( dialogid ) as unitDAutoSelect;
			if ( dialog != null ) {
				dialog.InitAutoSelect ( AutoSetMaterialItem, CardAutoSelect.AutoSelectType.Sale);
			}
		}, true ) );
	}

	public void AutoSetMaterialItem ( Dictionary<CardAutoSelect.eAutoSelectItem, bool> dicSelectItem ) {
		// A null selection means the current list is cleared and replaced by auto-picked cards
		// only, up to 30.
		AutoSelectList  = auto.GetCardAutoSelect ( CardAutoSelect.AutoSelectType.Sale, dicSelectItem, 0 );
		StartCoroutine ( MaterialCardsCollection ( true, null ) );
	}
	#endregion
	#endregion
}
