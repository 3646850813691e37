/*
 * Shop screen layout with three tabs, Potion, Box and Expansion, each showing a scrollable list of
 * item controls. Once the shared data is ready, it creates the coin and main-menu dialogs hidden
 * and requests the three shop lists in a chain; after all three succeed it selects the Potion tab.
 * Selecting a tab switches which tab objects are active and rebuilds the list from that tab's shop
 * table under a loading lock. Each item gets this object and the name "UpdateList", which
 * re-requests only the current shop and rebuilds without resetting the scroll. LayoutEnable and
 * LayoutDisable show and hide the two dialogs with the layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class layoutShop : sslLayoutUnit
{
	/// <summary>
	/// Numbering starts at 1, but the code only switches on the names, so these values never map to
	/// tab array indices.
	/// </summary>
	public enum TabType {
		Potion =1,
		Box,
		Expansion
	}


	[SerializeField]private GameObject[] tabArray;
	[SerializeField]private GameObject rootShopItem;
	[SerializeField]private GameObject prefShopItem;

	/// <summary>
	/// The background is loaded in InitializeSync only when both the texture and its name are set.
	/// </summary>
	[SerializeField]private UITexture texBackground;				[SerializeField]private string texBackgroundName	= string.Empty;
	[SerializeField]private GameObject layerNpc;

	[SerializeField]private GameObject PannelShopList;

	protected unitDMainMenu dialogMainMenu	= null;
	protected unitDCoinCollection dialogCoin = null;

	/// <summary>
	/// Current tab; UpdateList and NetSend_LoadGCBonusRewardInfo read it to decide which shop to
	/// load.
	/// </summary>
	private		TabType		_tab			= TabType.Potion;
	/// <summary>
	/// Prefab name resolved into prefPackage in Initialize and passed to every item built.
	/// </summary>
	[SerializeField]	private string	PackageName	= null;

	/// <summary>
	/// Item controls currently in the list; emptied by ResetList on rebuild and by Shutdown.
	/// </summary>
	private List<ctrlShop_Item> InstList			= new List<ctrlShop_Item>();

	private GameObject prefPackage					= null;

	private UIScrollView	RootSV					= null;
	private UIGrid			RootGrid				= null;
	/// <summary>
	/// Scroll view's local position taken in Awake; MoveScroll offsets from it.
	/// </summary>
	private Vector3			SpringTargetBase		= Vector3.one;
	public bool				OnDetail				= false;

	protected override IEnumerator Start ()
	{
		yield return StartCoroutine( base.Start() );

		// The rest runs only when the active layout is the shop; it polls the ready flag every
		// 0.25 s.
		if( sslProcess.I.Layer.GetLayoutType() != SSL.eLayOutInst.Shop )
		{
			yield break;
		}

		while( sslProcess.I.isDataReadyEnable == false )
		{
			yield return new WaitForSeconds (0.25f);
		}

		yield return StartCoroutine( Initialize() );
	}

	public override IEnumerator Initialize ()
	{
		yield return StartCoroutine( base.Initialize() );

		// Both dialogs start disabled and are enabled only in LayoutEnable.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.CoinCollection, ( System.Guid createGuid ) => {
			dialogCoin = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDCoinCollection;
			if( null != dialogCoin )
			{
				dialogCoin.DialogDisable();
			}
		} ) );

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.MainMenu, ( System.Guid createGuid ) => {
			dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().Find( createGuid ) as unitDMainMenu;
			if( null != dialogMainMenu )
			{
				dialogMainMenu.DialogDisable();
			}
		} ) );

		// Each request is sent from the previous one's success callback, so the first list is
		// built only after all three succeed; Initialize does not wait for them and carries on
		// below.
		Dorvaria.Japan.RM.GetShopList("ItemShop")
			.RequestSuccess((Dorvaria.Japan.RM_Base rm1) => {
			Dorvaria.Japan.RM.GetShopList("BoxShop")
			.RequestSuccess((Dorvaria.Japan.RM_Base rm2) => {
			Dorvaria.Japan.RM.GetShopList("PlusOperShop")
			.RequestSuccess((Dorvaria.Japan.RM_Base rm3) => {
			SetState (TabType.Potion);
		});
		});
		});

		prefPackage = sslProcess.I.Resources.GetResPrefabControl (PackageName);

		yield return StartCoroutine( InitializeSync() );
	}

	public override IEnumerator Shutdown()
	{
		if( null != dialogMainMenu )
		{
			dialogMainMenu.Hide();
		}

		if( null != dialogCoin )
		{
			dialogCoin.Hide();
		}

		// Items are released one at a time, each awaited, before being destroyed; the list is
		// cleared after the loop because a foreach cannot remove entries.
		foreach( ctrlShop_Item shopItem in InstList )
		{
			yield return StartCoroutine( shopItem.Release() );
			DestroyImmediate( shopItem.gameObject, true );
		}
		InstList.Clear();

		prefShopItem = null;
		// The NPC layer is made active before its release coroutine is awaited.
		ctrlLayerNpc scriptNpc = layerNpc.GetComponent<ctrlLayerNpc>();
		if( null != scriptNpc)
		{
			layerNpc.SetActive( true );
			yield return StartCoroutine( scriptNpc.Release() );
		}

		yield return StartCoroutine( base.Shutdown() );
	}

	public override void LayoutEnable()
	{
		sslProcess.I.Sound.Play_SoundBG( (int)SSL.eSoundBGTable.SHOP_BG
		                            	, null
		                            	, null );


		if( null != dialogMainMenu )
		{
			dialogMainMenu.DialogEnable();
		}

		if( null != dialogCoin )
		{
			dialogCoin.DialogEnable();
		}

		base.LayoutEnable();
	}

	public override void LayoutDisable()
	{
		if( null != dialogMainMenu )
		{
			dialogMainMenu.DialogDisable();
		}

		if( null != dialogCoin )
		{
			dialogCoin.DialogDisable();
		}

		base.LayoutDisable();
	}

	protected override void Awake()
	{
		base.Awake();

		if(		null == tabArray
		   ||	null == rootShopItem
		   ||	null == prefShopItem
		   )
		{
			Debug.LogError( "layoutShop in not Valid" );
		}

		// Needs rootShopItem to carry a UIGrid and its parent a UIScrollView; RootSV is
		// dereferenced right away for the base position.
		RootSV = rootShopItem.transform.parent.GetComponent<UIScrollView>();
		RootGrid = rootShopItem.GetComponent<UIGrid>();
		SpringTargetBase = RootSV.gameObject.transform.localPosition;
	}

	private IEnumerator InitializeSync()
	{
		if(		null != texBackground
		   &&	 string.IsNullOrEmpty( texBackgroundName ) == false
		   )
		{
			yield return StartCoroutine( LoadBundle(SSL.ePathT.Tex2DBack, texBackgroundName) );
			Material matBackground = GetBundleAsset<Material>(SSL.ePathT.Tex2DBack, texBackgroundName );
			if( null != matBackground 
			   && null != texBackground
			   )
			{
				texBackground.material = matBackground;
				texBackground.mainTexture = matBackground.mainTexture;
			}
		}
	}

	/// <summary>
	/// Activates every entry whose index equals one of the three arguments and deactivates all
	/// others, e.g. Potion's (0, 3, 5) on six entries turns 0, 3 and 5 on and 1, 2 and 4 off.
	/// </summary>
	void SetActiveTab( int active1, int active2, int active3 )
	{
		for( int loop = 0; loop < tabArray.Length; loop++ )
		{
			if( (loop == active1) ||
				(loop == active2) ||
				(loop == active3)
			  )
				tabArray[loop].SetActive(true);
			else
				tabArray[loop].SetActive(false);
		}
	}

	void SetState( TabType eState )
	{
		_tab = eState;

		switch( _tab )
		{
		case TabType.Potion:
			SetActiveTab (0, 3, 5);
			break;
		case TabType.Box:
			SetActiveTab (1, 2, 5);
			break;
		case TabType.Expansion:
			SetActiveTab (1, 3, 4);
			break;
		}

		// Rebuilds the list for the new tab, so clicking the tab already shown also rebuilds.
		NetSend_LoadGCBonusRewardInfo ();
	}
	/// <summary>
	/// Destroy is deferred to the end of the frame, unlike the DestroyImmediate used in Shutdown.
	/// </summary>
	void ResetList()
	{
		foreach( ctrlShop_Item item in InstList )
		{
			Destroy(item.gameObject);
		}
		InstList.Clear ();
	}

	/// <summary>
	/// Rebuilds the list: clears old items, locks input with a data-loading lock, creates one item
	/// per row in the table's sort order, then lays them out and releases the lock.
	/// </summary>
	IEnumerator MakeShopItemList(TabType type, bool resetPos = true)
	{
		ScrollViewEnable (null, true);
		ResetList ();

		Dorvaria.Japan.DB_Shop ShopList = null;
		switch( type )
		{
		case TabType.Potion:
			ShopList = Dorvaria.Japan.DB_ItemShop.I;
			break;
		case TabType.Box:
			ShopList = Dorvaria.Japan.DB_BoxShop.I;
			break;
		case TabType.Expansion:
			ShopList = Dorvaria.Japan.DB_PlusOperShop.I;
			break;
		}

		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.Data, true ) );

		List<Dorvaria.Japan.DB_Shop.Row> list = ShopList.GetSortByOrder ();

		for( int i=0; i<list.Count; ++i ) 
		{
			GameObject itemObj = NGUITools.AddChild (rootShopItem, prefShopItem);

			ctrlShop_Item shopItem = itemObj.GetComponent<ctrlShop_Item> ();
			InstList.Add (shopItem);
			// Items stay disabled while they are being set up and are all enabled together
			// afterwards, so none reacts while the list is half-built.
			shopItem.ControlDisable();

			yield return StartCoroutine (shopItem.SetShopPotionItem (gameObject, "UpdateList", list [i], prefPackage));

			// Lets a drag that starts on an item scroll RootSV.
			UIDragScrollView scrollDrag = itemObj.AddComponent<UIDragScrollView >();
			if( null != scrollDrag )
			{
				scrollDrag.scrollView = RootSV;
			}
		}

		for( int i=0; i<InstList.Count; ++i )
		{
			InstList[i].ControlEnable();
		}

		RootGrid.Reposition ();
		
		// UpdateList passes false so a refresh keeps the current scroll position.
		if( resetPos )
		{
			RootSV.ResetPosition();
		}
		
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Data );
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENT );
	}

	/// <summary>
	/// Maps the current tab to its shop name, asks for only that list, and rebuilds once it
	/// succeeds.
	/// </summary>
	void UpdateList()
	{
		string ShopName = string.Empty;
		switch( _tab )
		{
		case TabType.Potion:
			ShopName = "ItemShop";
			break;
		case TabType.Box:
			ShopName = "BoxShop";
			break;
		case TabType.Expansion:
			ShopName = "PlusOperShop";
			break;
		}


		Dorvaria.Japan.RM.GetShopList( ShopName )
		.RequestSuccess((Dorvaria.Japan.RM_Base rm) => {
			StartCoroutine( MakeShopItemList( _tab, false ) );
		});

	}

	/// <summary>
	/// Re-runs item setup for each existing item in order, awaiting each before refreshing its
	/// amount.
	/// </summary>
	IEnumerator RefreshShop()
	{
		for( int i=0; i<InstList.Count; ++i )
		{
			yield return StartCoroutine(InstList[i].SetShopPotionItem());
			InstList[i].AmountRefresh();
		}

		yield return null;
	}

	IEnumerator ShowShopPopup()
	{
		// The network lock taken here is released in SetShowShopPopup, on both the found and the
		// not-found path.
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().LockDialog( SSL.eLoadingVis.Network, true ) );
		yield return StartCoroutine( sslProcess.I.Layer.GetDialogAgent().Show(SSL.eDialogInst.ShopPopup, SetShowShopPopup, true) );
	}

	public void SetShowShopPopup( System.Guid id )
	{
		unitDShopPopup dlg = sslProcess.I.Layer.GetDialogAgent().Find( id ) as unitDShopPopup;
		if( null == dlg )
		{
			sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Network );
			return;
		}

		dlg.SetDinaToTop();
		
		dlg.DialogEnable();

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog( SSL.eLoadingVis.Network );
		sslProcess.I.GetInput.SetClickAllow( true, sslInputManager.KEY_EVENT );
	}	

	#region Network
	public void NetSend_LoadGCBonusRewardInfo()
	{
		// All three tabs start the same rebuild; any other value does nothing.
		switch( _tab )
		{
		case TabType.Potion:
			StartCoroutine(MakeShopItemList(_tab));
			break;
		case TabType.Box:
			StartCoroutine(MakeShopItemList(_tab));
			break;
		case TabType.Expansion:
			StartCoroutine(MakeShopItemList(_tab));
			break;
		}
	}
	#endregion
	
	#region Misc
	public void MoveScroll(Transform trans)
	{
		// x is subtracted while y and z are added; e.g. base (0, 100, 0) and an item at (40, -60,
		// 0) give a target of (-40, 40, 0), eased in with strength 8.
		Vector3 movepos = new Vector3(SpringTargetBase.x - trans.localPosition.x, SpringTargetBase.y + trans.localPosition.y, SpringTargetBase.z + trans.localPosition.z);
		SpringPanel.Begin(PannelShopList, movepos, 8);
	}

	public void ScrollViewEnable(Transform trans, bool enable)
	{
		RootSV.enabled = enable;
		OnDetail = enable;

		if( enable )
		{
			// A zero-delay Invoke defers DragAmount, which sets repositionNow so the grid is laid
			// out again.
			Invoke("DragAmount", 0.0f);
		}
	}

	public void DragAmount()
	{
		RootGrid.repositionNow = true;
	}
	#endregion
	#region Dialogh

	IEnumerator NoticeDialog( string text, string okText, System.Action method ,string titleText = null, SSL.eNpcPopupT npcType = SSL.eNpcPopupT.NpcPopup_Tina)
	{
		// A null title falls back to the "common8" text; after the dialog's coroutine ends, it
		// waits 0.25 s before allowing all clicks.
		if( null == titleText )
		{
			titleText = Localization.Get("common8");
		}
		
		yield return StartCoroutine( 
		                            sslProcess.I.Layer.GetDialogAgent().NoticeDialog(
		                            text
		                            , okText
		                            , method
		                            ,titleText
		                            , npcType)
		                            );

		yield return new WaitForSeconds (0.25f);
		sslProcess.I.GetInput.SetClickAllowAll ();
	}
	#endregion 

	#region MessageFromUI
	/// <summary>
	/// Each tab button plays the same tab sound before switching state.
	/// </summary>
	public void MsgClickTab_Potion()
	{
		sslProcess.I.Sound.Play_Sound( (int)SSL.eSoundBTTable.UI_TAB_1
		                              , null
		                              , null );
		
		SetState(TabType.Potion);
	}

	public void MsgClickTab_Box()
	{
		sslProcess.I.Sound.Play_Sound( (int)SSL.eSoundBTTable.UI_TAB_1
		                              , null
		                              , null );
		
		SetState(TabType.Box);
	}

	public void MsgClickTab_Expansion()
	{
		sslProcess.I.Sound.Play_Sound( (int)SSL.eSoundBTTable.UI_TAB_1
		                              , null
		                              , null );
		
		SetState(TabType.Expansion);
	}

	public void MsgClickChargeButton()
	{		
		sslProcess.I.Sound.Play_Sound( (int)SSL.eSoundBTTable.UI_TAB_1
		                              , null
		                              , null );
		
		StartCoroutine( ShowShopPopup() );
	}

	public void MsgClickGuidePopup()
	{
		// Ignored while the base class's input signal is off.
		if( false == isInputSignal )
		{
			return;
		}
		
		sslProcess.I.Layer.GetDialogAgent().OpenGuidePopup( sslProcess.I.Layer.GetLayoutType() );
	}
	#endregion
}
