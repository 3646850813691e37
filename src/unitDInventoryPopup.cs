/*
 * Shows the character's owned items in three tabbed grids (materials, consumables, charms), with a
 * detail pane for the selected item and buttons to use, sell, equip or unequip it. Initialize
 * blocks the dialog, builds one slot per owned item through MakeInventoryItems, then unblocks it.
 * Tab switches go through SetTabButton, which binds slot keys, moves the selection and redraws the
 * detail pane. Each action runs a validation coroutine that shows a notice and stops at the first
 * failed check, or opens a confirm dialog whose callback sends the server request. Success
 * callbacks rerun SetUpdateItemData to prune, add and redraw slots. _selectedItemIDX and
 * _currItemType are the state shared by nearly every method, and the paths re-enable input through
 * ClickAllow_All once they end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dorvaria.Japan;

/// <summary>
/// 게임 내 인벤토리에 아이템 소지 상태에 대해 참고하기 위해 만든 스크립트입니다.
/// </summary>
public class unitDInventoryPopup : sslDialogUnit
{
	/// <summary>
	/// Tab categories. None is 0, the default of _currItemType, so the first SetTabButton call for
	/// any real tab always passes its same-tab check. GetFirstIDX and ToggleItemSelect treat None
	/// like Charms.
	/// </summary>
	public enum InvenItemType
	{
		None = 0,
		Materials = 1,
		Consumptions = 2,
		Charms = 3,
	}

	/// <summary>
	/// Each tab button array needs at least two entries. SetTabButton shows index 1 for the active
	/// tab and index 0 for the inactive ones.
	/// </summary>
	[UnityEngine.SerializeField] private GameObject[] btnMaterials;			// 소재 및 조각 아이템 리스트 배치를 위한 배열 버튼
	[UnityEngine.SerializeField] private GameObject[] btnConsumptions;		// 소모성 아이템 리스트 배치를 위한 배열 버튼
	[UnityEngine.SerializeField] private GameObject[] btnCharms;			// 장신구 아이템 리스트 배치를 위한 배열 버튼
	[UnityEngine.SerializeField] private GameObject layerConsumptionScroll;	// 소모성 아이템을 배치하기 위한 스크롤 바 오브젝트를 담을 변수
	/// <summary>
	/// Each root grid needs a UIGrid, and its parent needs a UIScrollView. MakeInventoryItems and
	/// UpdateIDXLists look both up to lay out slots and hook drag scrolling.
	/// </summary>
	[UnityEngine.SerializeField] private GameObject rootConsumptionGrid;	// 소모성 아이템을 배치하기 위한 Grid 오브젝트를 담을 변수
	[UnityEngine.SerializeField] private GameObject layerMaterialScroll;    // 소재류 아이템을 배치하기 위한 스크롤 바 오브젝트를  담을 변수
	[UnityEngine.SerializeField] private GameObject rootMaterialGrid;		// 소재류 아이템을 배치하기 위한 Grid 오브젝트를 담을 변수
	[UnityEngine.SerializeField] private GameObject layerCharmScroll;		// 장신구 아이템을 배치하기 위한 스크롤 바 오브젝트를 담을 변수
	[UnityEngine.SerializeField] private GameObject rootCharmGrid;			// 장신구 아이템을 배치하기 위한 Grid 오브젝트를 담을 변수
	/// <summary>
	/// Instances of this prefab need a ctrlInventoryItem component. Without it a new instance is
	/// never entered into a slot dictionary.
	/// </summary>
	[UnityEngine.SerializeField] private GameObject prefItem;				// 아이템을 나타내는 최소단위 오브젝트의 원본 프리팹
	[UnityEngine.SerializeField] private UITexture	texItemImage;			// 현재 선택 된 아템템의 아이콘을 표시해 줄 텍스처
	[UnityEngine.SerializeField] private UILabel	lblItemName;			// 현재 선택 된 아이템의 이름을 표시할 라벨
	[UnityEngine.SerializeField] private UILabel	lblItemType;			// 현재 선택 된 아이템의 타입을 표시할 라벨
	[UnityEngine.SerializeField] private UILabel	lblItemCount;			// 현재 선택 된 아이템의 갯수를 표시할 라벨
	/// <summary>
	/// Hidden for time-limited items, whose count label shows remaining time instead of a quantity.
	/// </summary>
	[UnityEngine.SerializeField] private GameObject	lblCountUnit;			// 현재 선택 된 아이템 갯수 단위("개") 표시할 라벨
	[UnityEngine.SerializeField] private UILabel	lblItemDesc;			// 현재 선택 된 아이템의 상세 정보를 표시할 라벨
	[UnityEngine.SerializeField] private GameObject	btnUse;					// 현재 선택 된 아이템의 사용할 버튼
	[UnityEngine.SerializeField] private GameObject	btnSell;				// 현재 선택 된 아이템의 판매할 버튼
	[UnityEngine.SerializeField] private GameObject	btnEquip;				// 현재 선택 된 아이템의 장착할 버튼
	/// <summary>
	/// Text is set in ToggleItemSelect from _isEquipMode, choosing between the equip and release
	/// strings.
	/// </summary>
	[UnityEngine.SerializeField] private UILabel	lblEquip;				// 현재 선택 된 아이템의 장착버튼, 해제버튼을 표시할 라벨

	/// <summary>
	/// Filled in Initialize only when the current layout is Main or Dungeon. It stays null
	/// elsewhere, and the equip and release callbacks then skip the buff icon refresh.
	/// </summary>
	private ctrlPlayerStatusLevel   playerLevel;
													// 아이템 다중 사용 할 때 내 별 숫자도 변경해야하기에 받아옴
													
	private InvenItemType			_currItemType;  // 아이템 인벤토리의 현재(배치되어 있는) 카테고리 상태
	/// <summary>
	/// Instance key (ItemIdx) of the selected item, and the key of every slot dictionary. Values of
	/// 0 or below mean nothing is selected, and ToggleItemSelect, LateUpdate and the action guards
	/// all check for that.
	/// </summary>
	private long					_selectedItemIDX = 0;	// 아이템 인벤토리에서 현재 선택되어 있는 아이템의 IDX

	/// <summary>
	/// Despite its name, ProcOpenSellPopup stores the item's table ID here (itemData.ItemID), and
	/// ProcNetReturnSellItem uses it as a CT_ItemInfos key.
	/// </summary>
	private int						_sellItemIDX = 0;		// 팔려고 하는 아이템의 인덱스 키

	/// <summary>
	/// Game time before which LateUpdate does not refresh the remaining-time label again.
	/// </summary>
	private float					nextUpdateTime	= 0;	// 다음 수정 시간
	
	/// <summary>
	/// Shutdown hides this dialog when it is set.
	/// </summary>
	private unitDTreasureChest		_treasureChestDlg		= null;
	/// <summary>
	/// True from Awake until MsgClickClose runs, and read through IsActivation.
	/// </summary>
	private bool					isActivation			= false;

	/// <summary>
	/// SelectTabTo sets this caller and method name. After a successful equip or release, the
	/// caller gets a SendMessage with the name, but only when both are set.
	/// </summary>
	private UnityEngine.GameObject	charmUpdateCaller;
	private string					charmUpdateFunc = string.Empty;

	/// <summary>
	/// 재료 인벤토리 아이템 리스트 Dictionary
	/// </summary>
	private System.Collections.Generic.Dictionary<long, ctrlInventoryItem> _materialItemList = new System.Collections.Generic.Dictionary<long, ctrlInventoryItem>();
	/// <summary>
	/// 소모품 인벤토리 아이템 리스트 Dictionary
	/// </summary>
	private System.Collections.Generic.Dictionary<long, ctrlInventoryItem> _consumptionItemList = new System.Collections.Generic.Dictionary<long, ctrlInventoryItem>();
	/// <summary>
	/// 장신구 인벤토리 아이템 리스트 Dictionary
	/// </summary>
	private System.Collections.Generic.Dictionary<long, ctrlInventoryItem> _charmItemList = new System.Collections.Generic.Dictionary<long, ctrlInventoryItem>();

	/// <summary>
	/// Initial value is -1.
	/// </summary>
	private int						_multiUseTotalCount		= -1;
	/// <summary>
	/// NetSend_ItemUse re-enables input only when this is 0 or below. It starts at -1, so at its
	/// initial value every successful use re-enables input.
	/// </summary>
	private int						_restMultiUseCount		= -1;


	/// <summary>
	/// 아이템 타입을 이름으로 바꿔주는 배열 정의( Table.Enumerations.MaterialType와 동일하게 작업해 주어야 한다.)
	/// </summary>
	private System.String[] invenMaterialTypeNames = new System.String[]
	{
		Localization.Get("unitDInventoryPopup0"),	//"Not_Defined",
		Localization.Get("unitDInventoryPopup24"),	//"Rune"
		Localization.Get("unitDInventoryPopup25"),	//"Gacha"
		Localization.Get("unitDInventoryPopup26"),	//"Potion"
		Localization.Get("unitDInventoryPopup27"),	//"Expansion"
		Localization.Get("unitDInventoryPopup28"),	//"Lucky",
		string.Empty,								//"key"
		Localization.Get("unitDInventoryPopup29"),	//"Rare_Fragments"
		string.Empty,								//"Rare_Number"
		Localization.Get("unitDInventoryPopup30"),	//"Epic_Fragments"
		Localization.Get("unitDInventoryPopup30"),	//"Epic_Number"
		Localization.Get("unitDInventoryPopup31"),	//"Legend_Fragments"
		Localization.Get("unitDInventoryPopup32"),	//"Legend_Number"
		Localization.Get("unitDInventoryPopup33"),	//"Title"
		Localization.Get("unitDInventoryPopup34"),	//"Charm"
	};

	/// <summary>
	/// 아이템 사용시 드롭 된 목록을 가져온다.
	/// </summary>
	private System.Collections.Generic.List<UpdateCheckData> dropList = new System.Collections.Generic.List<UpdateCheckData>();

	/// <summary>
	/// Set by ToggleItemSelect when a charm is selected. It is false only when the charm's record
	/// sits in slot 1 or 2, and MsgClickEquipButton uses it to pick the equip or release flow.
	/// </summary>
	private bool _isEquipMode = true;

	#region 공용 Public 제공 함수 영역
	/// <summary>
	/// 다이얼로그의 힘차게 등장!
	/// </summary>
	public override void GotoTop()
	{
		// Adds nothing to the base behaviour.
		base.GotoTop();
	}

	/// <summary>
	/// 코루틴 기반의 다이얼로그 화면 구성 함수.(등장시 처음 실행되는 함수)
	/// </summary>
	/// <returns></returns>
	public override System.Collections.IEnumerator Initialize()
	{
		// Blocks the dialog behind the data loading visual until the slots are built. The matching
		// unlock below runs only after MakeInventoryItems completes.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog ( SSL.eLoadingVis.Data, true ));		

		yield return StartCoroutine(base.Initialize());

		// Looks up the player status control of the current layout. Only Main and Dungeon are
		// handled, so playerLevel stays null for any other layout.
		switch( sslProcess.I.Layer.CurrentLayoutUnit.instType )
		{
		// 모든 레이아웃 유닛타입을 체크하는 것은 아님.
		case SSL.eLayOutInst.Main:
			{
				// Either layout may lack the component, so playerLevel is assigned only when it is
				// found.
				layoutMain scriptMainLayout = (layoutMain)sslProcess.I.Layer.CurrentLayoutUnit.GetComponent<layoutMain>();
				if( scriptMainLayout != null )
				{
					playerLevel = scriptMainLayout.scriptPSLevel;
				}
			}
			break;
		case SSL.eLayOutInst.Dungeon:
			{
				layoutDungeon scriptMainLayout = (layoutDungeon)sslProcess.I.Layer.CurrentLayoutUnit.GetComponent<layoutDungeon>();
				if( scriptMainLayout != null )
				{
					playerLevel = scriptMainLayout.scriptPSLevel;
				}
			}
			break;
		}

		// Waits for every slot to be created before back-button handling and the unlock are set
		// up.
		yield return StartCoroutine( MakeInventoryItems());




		// Routes the Android back button to the close handler. Shutdown removes the binding again.
		AndroidManager.I.SetBackButtonAction(MsgClickClose);

		// Lifts the block set at the start of Initialize.
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog ( SSL.eLoadingVis.Data );

		DialogEnable();

		yield return null;
	}

	/// <summary>
	/// 다이얼로그 종료 시퀀스			
	/// </summary>
	/// <returns></returns>
	public override System.Collections.IEnumerator Shutdown()
	{
		// Closes the treasure chest result dialog, if one is tracked, before this dialog goes
		// away.
		if( null != _treasureChestDlg )
		{
			_treasureChestDlg.Hide();
		}

		// Re-enables input in case an action path left it blocked.
		ClickAllow_All();

		// Clear is started without being awaited, so slot release runs alongside base.Shutdown.
		StartCoroutine( Clear() );

		// Undoes the back-button binding made in Initialize.
		AndroidManager.I.RemoveBackButtonAction();

		yield return StartCoroutine(base.Shutdown());
	}

	/// <summary>
	/// 인벤토리 ON/OFF 여부 리턴
	/// </summary>
	public bool IsActivation	{ get { return isActivation; } }
	/// <summary>
	/// 복수 사용가능한 아이템 중 아직 사용 가능한 횟수 리턴
	/// </summary>
	public int	RestMultiUseCount		{ get { return _restMultiUseCount; } }
	#endregion

	#region 내부 사용 전용 함수 영역

	/// <summary>
	/// 다이얼로그 초기 구성을 해주는 함수.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		// Marks the inventory as open. MsgClickClose resets this.
		isActivation = true;
	}

	/// <summary>
	/// 매 프레임 호출되는 업데이트 함수
	/// </summary>
	private void LateUpdate()
	{
		// Nothing to refresh without a selection.
		if( 0 >= _selectedItemIDX )				return;
		// Throttle: the label is refreshed at most once per second, based on nextUpdateTime.
		if( nextUpdateTime > UnityEngine.Time.time )return;
		if( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null )
		{
			return;
		}

		ItemData itemData = Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData();
		// Items with no stock left show no countdown.
		if( 0 >= itemData.ItemCount )			return;
		// Only time-limited items have a remaining time to show. Other items keep the count
		// written by UpdateDetailItemInfo.
		if( !SSLUtil.IsTimeLimitItem( itemData ) ) return;

		// The next refresh is scheduled only when an update actually happens. Example: at time
		// 12.3 the next one can run at 13.3 or later.
		nextUpdateTime = UnityEngine.Time.time + 1.0f;

		// Rewrites only the count label, leaving the rest of the detail pane alone.
		UpdateRestTime( itemData );
	}

	/// <summary>
	/// 아이템 남은 시간을 표시한다.
	/// </summary>
	/// <param name="itemData"></param>
	private void UpdateRestTime( ItemData itemData )
	{
		#region Defensive Code
		// Clears the label for items that have no time limit. UpdateDetailItemInfo only calls this
		// for time-limited items, but LateUpdate also checks first.
		if ( itemData == null || !SSLUtil.IsTimeLimitItem ( itemData ) )
		{
			lblItemCount.text = string.Empty;
			return;
		}
		#endregion
		// Shows only the largest non-zero unit. Example: 1 day 5 hours shows 1 with the day
		// format, and 3 hours 20 minutes shows 3 with the hour format.
		System.TimeSpan timeSpan = SSLUtil.GetItemRestTime ( itemData );
		// TimeSpan.Days is the whole-day part, so any span of 24 hours or more takes this branch.
		if ( 0 < timeSpan.Days )
		{
			lblItemCount.text = string.Format ( Localization.Get ( "ctrlInventoryItem003" ), timeSpan.Days );
		}
		else if ( 0 < timeSpan.Hours )
		{
			// Reached when the span is under one day but has at least one whole hour.
			lblItemCount.text = string.Format ( Localization.Get ( "ctrlInventoryItem004" ), timeSpan.Hours );
		}
		else if ( 0 <= timeSpan.Minutes || 0 < timeSpan.Seconds )
		{
			// For any span that is not negative, Minutes is at least 0, so this branch also covers
			// spans under a minute. Example: 0:00:30 shows 0 with the minute format. The last
			// branch is reached only for a negative span whose Seconds is not positive.
			lblItemCount.text = string.Format ( Localization.Get ( "ctrlInventoryItem005" ), timeSpan.Minutes );
		}
		else
		{
			lblItemCount.text = Localization.Get ( "ctrlInventoryItem006" );
		}
	}
	/// <summary>
	/// 다이얼로그의 데이터들을 정리한다.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator Clear()
	{
		// Releases each slot's controller and waits for it before destroying the slot object, then
		// drops the dictionary.
		if( null != _materialItemList )
		{
			foreach( ctrlInventoryItem invenItem in _materialItemList.Values )
			{
				yield return StartCoroutine(invenItem.Release());
				UnityEngine.Object.Destroy(invenItem.gameObject);
			}
			// The dictionaries are set to null afterwards. Any later call that walks them, such as
			// ToggleItemSelect or UpdateEmpty, would meet null, so Clear has to stay the last step
			// of Shutdown.
			_materialItemList.Clear();
			_materialItemList = null;
		}

		if( null != _consumptionItemList )
		{
			foreach( ctrlInventoryItem invenItem in _consumptionItemList.Values )
			{
				yield return StartCoroutine(invenItem.Release());
				UnityEngine.Object.Destroy(invenItem.gameObject);
			}
			_consumptionItemList.Clear();
			_consumptionItemList = null;
		}

		if( null != _charmItemList )
		{
			foreach( ctrlInventoryItem invenItem in _charmItemList.Values )
			{
				yield return StartCoroutine(invenItem.Release());
				UnityEngine.Object.Destroy(invenItem.gameObject);
			}
			_charmItemList.Clear();
			_charmItemList = null;
		}

		// The type-name table is dropped as well, so UpdateDetailItemInfo must not run after
		// Clear.
		invenMaterialTypeNames = null;

		if( null != dropList )
		{
			dropList.Clear();
			dropList = null;
		}

	}

	/// <summary>
	/// 인벤토리 탭을 강제로 선택하는 함수..(리소스없는 아이템 선택/ 아이템 사용 후 아이템 사용으로 이동시.)
	/// </summary>
	/// <param name="type"></param>
	/// <param name="itemID"></param>
	private System.Collections.IEnumerator SetTabButton( InvenItemType type, long itemID = -1 )
	{
		// Returns when the tab is already active. In that case neither the selection nor the
		// detail pane changes, even if a different itemID was passed.
		if ( _currItemType == type )
		{
			yield break;
		}

		// 선택 상태를 해제한다.(선택 상태는 Tab과 별도로 가져간다.)
		ToggleItemSelect(_selectedItemIDX, false);

		// The tab type changes only after the old selection is cleared. ToggleItemSelect finds the
		// slot through the dictionary of the current tab, so switching first would search the
		// wrong tab.
		_currItemType = type;
		switch( _currItemType )
		{
			// 재료 탭/리스트 표시
			case InvenItemType.Materials:
			{
				// Index 1 is the active-looking button and index 0 the inactive one. Exactly one
				// tab shows its index 1.
				btnMaterials[0].SetActive(false);
				btnMaterials[1].SetActive(true);

				btnConsumptions[0].SetActive(true);
				btnConsumptions[1].SetActive(false);

				btnCharms[0].SetActive(true);
				btnCharms[1].SetActive(false);

				// Only the active tab's scroll layer stays enabled.
				layerMaterialScroll.SetActive(true);
				layerConsumptionScroll.SetActive(false);
				layerCharmScroll.SetActive(false);

				// Binds each slot to its key, which MakeInventoryItems left at 0. It is started
				// without being awaited, and slots are not clickable until this has run for their
				// tab.
				StartCoroutine(SetItemsData(_materialItemList));

			}
			break;

			//소모품 탭/리스트 표시
			case InvenItemType.Consumptions:
			{
				btnMaterials[0].SetActive(true);
				btnMaterials[1].SetActive(false);

				btnConsumptions[0].SetActive(false);
				btnConsumptions[1].SetActive(true);

				btnCharms[0].SetActive(true);
				btnCharms[1].SetActive(false);


				layerConsumptionScroll.SetActive(true);
				layerMaterialScroll.SetActive(false);
				layerCharmScroll.SetActive(false);


				StartCoroutine(SetItemsData(_consumptionItemList));

			}
			break;

			//장신구 탭/리스트 표시
			case InvenItemType.Charms:
			{
				btnMaterials[0].SetActive(true);
				btnMaterials[1].SetActive(false);

				btnConsumptions[0].SetActive(true);
				btnConsumptions[1].SetActive(false);

				btnCharms[0].SetActive(false);
				btnCharms[1].SetActive(true);

				layerConsumptionScroll.SetActive(false);
				layerMaterialScroll.SetActive(false);
				layerCharmScroll.SetActive(true);

				StartCoroutine(SetItemsData(_charmItemList));

			}
			break;
		}

		// 지정된 항목이 없으면 첫번째 항목을 취득해 온다.
		if ( itemID < 0 )
		{
			// Any negative itemID selects the first entry of the new tab, or 0 when that entry is
			// missing or has no stock.
			_selectedItemIDX = GetFirstIDX();
		}
		else
		{
			// A non-negative itemID is used as given. SelectTabTo's default of 0 is stored as is,
			// and UpdateDetailItemInfo then falls back to GetFirstIDX when no stocked item matches
			// it.
			_selectedItemIDX = itemID;
		}

		// Highlights the new selection before the detail pane reloads. For charms this also sets
		// _isEquipMode and the equip label.
		ToggleItemSelect ( _selectedItemIDX, true );
		yield return StartCoroutine(UpdateDetailItemInfo());
	}
	/// <summary>
	/// 첫 인덱스 키를 취득해 온다.
	/// </summary>
	/// <returns></returns>
	private long GetFirstIDX()
	{
		// Picks the dictionary of the current tab. Any value other than Materials or Consumptions,
		// None included, uses the charm dictionary.
		System.Collections.Generic.Dictionary<long, ctrlInventoryItem> tempDic = null;

		if( _currItemType == InvenItemType.Materials		)	tempDic = _materialItemList;	else
		if( _currItemType == InvenItemType.Consumptions		)	tempDic = _consumptionItemList;	else
																tempDic = _charmItemList;
		
		// An empty or null dictionary yields 0, which callers read as "no selection".
		if( null == tempDic ||
			0 >= tempDic.Count )
		{
			return 0;
		}
		
		long targetKey = 0;
		// Takes only the first key the dictionary enumerates.
		foreach ( long idx in tempDic.Keys )
		{
			targetKey = idx;
			break;
		}

		//수량이 0인 항목이 있을 경우 인덱스 키를 넘긴다.
		if ( Dorvaria.Japan.RO_Item.GetItem ( targetKey ) == null )
		{
			// When that first entry no longer exists or has a count of 0, the method returns 0
			// without checking any further entries.
			return 0;
		}

		ItemData itemData = Dorvaria.Japan.RO_Item.GetItem ( targetKey ).GetItemData();
		if ( null == itemData ||
			0 >= itemData.ItemCount )
		{
			return 0;
		}

		return targetKey;
	}
	/// <summary>
	/// 아이템들의 최초 초기 구성을 해준다.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator MakeInventoryItems()
	{
		// These three locals are reused on every pass of the loop below.
		UnityEngine.GameObject	addedItem		= null;
		UIDragScrollView		dragContents	= null;
		ctrlInventoryItem			invenItem		= null;

		// Walks the character's owned items in key order. Each item goes to at most one of the
		// three grids, based on its table MaterialType.
		System.Collections.Generic.SortedDictionary<long, Dorvaria.Japan.RO_Item>.Enumerator enumIE = Dorvaria.Japan.DB_Character.O.Items.GetEnumerator ();
		while ( enumIE.MoveNext () )
		{
			ItemData itemData = enumIE.Current.Value.GetItemData();
			// Items whose ID has no table row are skipped entirely.
			Dorvaria.Japan.CT_ItemInfos.Row tempItemInfoR = Dorvaria.Japan.CT_ItemInfos.I[itemData.ItemID];
			if ( tempItemInfoR == null )
			{
				continue;
			}

			// 다른 항목들은 유저가 보유한 경우에만 출력
			if( itemData.ItemCount <= 0 )
			{
				continue;
			}

			// 소재류 아이템 그리드에 배치[소재류 아이템(작업 영역 A - row), 별조각(작업 영역 B - row)]
			if( tempItemInfoR.MaterialType == Table.Enumerations.MaterialType.Supplies )
			{
				// 프리팹 원본 인스턴스 만들기
                addedItem = NGUITools.AddChild(rootMaterialGrid, prefItem);
                // An instance lacking ctrlInventoryItem is never added to a dictionary, so later
                // prune, bind and selection steps never see it.
                if (null == addedItem) { continue; }

                invenItem = addedItem.GetComponent<ctrlInventoryItem>();
                if (null == invenItem) { continue; }

                // Keyed by the item's instance index (ItemIdx). Dictionary.Add throws on a
                // duplicate key.
                _materialItemList.Add(itemData.ItemIdx, invenItem);

				// Adds drag forwarding so that dragging on a slot scrolls the list that holds it.
				// The scroll view is taken from the grid's parent.
				dragContents = addedItem.AddComponent<UIDragScrollView>();
                dragContents.scrollView = rootMaterialGrid.transform.parent.GetComponent<UIScrollView>();
			}
			// 장신구 아이템 그리드에 배치
			else if( tempItemInfoR.MaterialType == Table.Enumerations.MaterialType.Charm )
			{
				// 프리팹 원본 인스턴스 만들기
                addedItem = NGUITools.AddChild(rootCharmGrid, prefItem);
                if (null == addedItem) { continue; }

                invenItem = addedItem.GetComponent<ctrlInventoryItem>();
                if (null == invenItem) { continue; }

                _charmItemList.Add(itemData.ItemIdx, invenItem);

				dragContents = addedItem.AddComponent<UIDragScrollView>();
                dragContents.scrollView = rootCharmGrid.transform.parent.GetComponent<UIScrollView>();
			}
			// 숫자 조각, 칭호를 제외한 소모성 아이템
			else if( tempItemInfoR.MaterialType != Table.Enumerations.MaterialType.Number &&
					 tempItemInfoR.MaterialType != default(Table.Enumerations.MaterialType) &&
					 tempItemInfoR.MaterialType != Table.Enumerations.MaterialType.Title )
			{
				// 프리팹 원본 인스턴스 만들기
                addedItem = NGUITools.AddChild(rootConsumptionGrid, prefItem);
                if (null == addedItem) { continue; }

                invenItem = addedItem.GetComponent<ctrlInventoryItem>();
                if (null == invenItem) { continue; }

                _consumptionItemList.Add(itemData.ItemIdx, invenItem);

				dragContents = addedItem.AddComponent<UIDragScrollView>();
                dragContents.scrollView = rootConsumptionGrid.transform.parent.GetComponent<UIScrollView>();
			}

			if ( null != invenItem )
			{
				// Binds with key 0 and this dialog as the click target. The real key is set later
				// by SetItemsData, when the slot's tab is shown.
				invenItem.Set ( 0, this.gameObject, "MsgClickInventoryItem" );
			}
		}

		// Lays out each grid once, after all slots exist, instead of once per added child.
		UIGrid grid = rootMaterialGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.Reposition();
		}

		grid = rootConsumptionGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.Reposition ();
		}

		grid = rootCharmGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.Reposition ();
		}

		yield return null;
	}

	/// <summary>
	/// Dictionary로 보내온 데이터와 연결된 슬롯의 업데이트를 해준다.
	/// </summary>
	/// <param name="itemList"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator SetItemsData( System.Collections.Generic.Dictionary<long, ctrlInventoryItem> itemList)
	{
		// Re-binds every slot to its dictionary key and click handler. This is how slots created
		// with key 0 become selectable.
		foreach ( var pair in itemList )
		{
			pair.Value.Set ( pair.Key, this.gameObject, "MsgClickInventoryItem" );
			// Slot refreshes are started without being awaited, so this coroutine ends after one
			// frame while they may still be running.
			StartCoroutine ( pair.Value.UpdateItemInfo () );
		}
		
		yield return null;
	}

	/// <summary>
	/// 아이템 선택하여 선택된 아이템을 반짝번쩍하게해준다.
	/// </summary>
	/// <param name="itemIDX"></param>
	/// <param name="bSet"></param>
	private void ToggleItemSelect( long itemIDX, bool bSet )
	{
		// Keys of 0 or below, meaning no selection, are ignored.
		if ( itemIDX <= 0 )
		{
			return;
		}

		System.Collections.Generic.Dictionary<long, ctrlInventoryItem> tempDic = null;

		// Same tab-to-dictionary mapping as GetFirstIDX.
		if( _currItemType == InvenItemType.Materials)	
		{
			tempDic = _materialItemList;
		}
		else if( _currItemType == InvenItemType.Consumptions )	
		{
			tempDic = _consumptionItemList;
		}
		else						
		{
			tempDic = _charmItemList;
		}
		
		// Sets the highlight on the matching slot. When deselecting, the method returns at the
		// match, so the charm equip-mode step below runs only when selecting, or when no slot
		// matches.
		foreach ( var pair in tempDic )
		{
			if ( ( pair.Key 	== itemIDX ) )
			{
				pair.Value.SetSelected(bSet);
                if (bSet == false)
                {
                    return;
                }
			}
		}

		Dorvaria.Japan.RO_Item tempItem =  Dorvaria.Japan.RO_Item.GetItem ( itemIDX );
		// The table row is looked up only when the item still exists. Otherwise itemInfoR is null
		// and the charm step is skipped.
		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = ( tempItem != null ) ? Dorvaria.Japan.CT_ItemInfos.I[tempItem.ID] : null;

		if ( itemInfoR != null && itemInfoR.MaterialType == Table.Enumerations.MaterialType.Charm && tempItem != null )
		{
			if( Dorvaria.Japan.DB_Character.O.Charm != null )
			{
				// Looks for the charm record that holds this instance index, which carries its
				// equipped slot.
				Dorvaria.Japan.RO_Charm charmitem = Dorvaria.Japan.DB_Character.O.Charm.Find ( "ItemIdx", tempItem.Idx );
				if( charmitem != null )
				{
					ItemData innerData = charmitem.GetItemData();
					// Slots 1 and 2 count as equipped, which puts the button into release mode.
					// Example: SlotNum 2 gives false and the release text, and any other value
					// gives true and the equip text.
					_isEquipMode = (innerData.SlotNum != 1 && innerData.SlotNum != 2);
				}
				else
				{
					// A charm with no charm record, or no charm table at all, is treated as not
					// equipped.
					_isEquipMode = true;
				}
			}
			else
			{
				_isEquipMode = true;
			}

			// Shows the equip button for charms. UpdateDetailItemInfo later sets it again from the
			// current tab.
			btnEquip.gameObject.SetActive ( true );
			lblEquip.text = _isEquipMode ? Localization.Get("unitDTitlePopup1") : Localization.Get("unitDTitlePopup0");
		}

	}

	/// <summary>
	/// 아이템 명세의 정보를 업데이트 해준다.
	/// </summary>
	private System.Collections.IEnumerator UpdateDetailItemInfo()
	{
		//수량이 0인 항목이 있을 경우 인덱스 키를 넘긴다.
		bool isZeroItem = false;
		// Counts a missing item and a count of 0 or less the same way.
		if ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null || Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData().ItemCount <= 0 )
		{
			isZeroItem = true;
		}

		if ( isZeroItem )
		{
			// Replaces a stale selection with the first stocked entry of the current tab, or 0.
			_selectedItemIDX = GetFirstIDX ();
			ToggleItemSelect(_selectedItemIDX, true);
		}

		Dorvaria.Japan.RO_Item item = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX);
		if ( null == item )
		{
			// Without an item the pane switches to its empty state and the coroutine ends.
			ItemListEmpty();
			yield break;
		}

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		if ( itemInfoR != null )
		{
			// 아이템 메테리얼
			yield return StartCoroutine(LoadBundle(SSL.ePathT.Item, itemInfoR.Normal, true));
			UnityEngine.Material normalMaterial = GetBundleAsset<UnityEngine.Material>(SSL.ePathT.Item, itemInfoR.Normal, true);

			// The image is replaced only when the material and its texture both loaded. Otherwise
			// the previous image is left as it was.
			if( null != normalMaterial && null != normalMaterial.mainTexture )
			{
				texItemImage.material = normalMaterial;
				texItemImage.mainTexture = normalMaterial.mainTexture;
				texItemImage.gameObject.SetActive(true);
			}

			lblItemName.text = itemInfoR.Name;
			// The name table has 15 entries and is indexed by the type's integer value. Any type
			// value of 15 or more gets an empty label instead of an out-of-range read.
			if ( invenMaterialTypeNames.Length > (int)itemInfoR.MaterialType )
			{
				lblItemType.text = invenMaterialTypeNames[(int)itemInfoR.MaterialType];
			}
			else
			{
				lblItemType.text = string.Empty;
			}
			lblItemDesc.text = itemInfoR.Description;

			ItemData itemData = null;

			if ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) != null )
			{
				itemData = Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData();
			}

			// Time-limited items show their remaining time at x -88 and hide the unit label. Other
			// items show their count at x -120 with the unit label.
			if ( SSLUtil.IsTimeLimitItem ( itemData ) )
			{
				lblItemCount.gameObject.transform.localPosition = new UnityEngine.Vector3 ( -88, lblItemCount.gameObject.transform.localPosition.y, lblItemCount.gameObject.transform.localPosition.z );
				UpdateRestTime ( itemData );
				lblCountUnit.SetActive ( false );
			}
			else
			{
				lblItemCount.gameObject.transform.localPosition = new UnityEngine.Vector3 ( -120, lblItemCount.gameObject.transform.localPosition.y, lblItemCount.gameObject.transform.localPosition.z );
				if ( itemData != null && itemData.ItemCount > 0 )
				{
					// Formats the count with group separators. Example: 12345 becomes "12,345"
					// under a culture that uses commas.
					lblItemCount.text = string.Format ( "{0:#,###0}", itemData.ItemCount );
				}
				else
				{
					lblItemCount.text = "0";
				}
				lblCountUnit.SetActive ( true );
			}

			// Selling is offered on every tab. Use is offered outside the charm tab, and equip
			// only inside it.
			btnSell.SetActive(true);
			btnUse.SetActive(_currItemType != InvenItemType.Charms);
			btnEquip.SetActive(_currItemType == InvenItemType.Charms);
		}
		else
		{
			ItemListEmpty();
		}

		yield return null;
	}

	/// <summary>
	/// 인벤토리에 아이템이 없을 경우.
	/// </summary>
	private void ItemListEmpty()
	{
		// Resets the pane to its no-item state: blank name and type, count 0 at the standard
		// position, a fallback description, no action buttons and no image.
		lblItemName.text = string.Empty;
		lblItemType.text = string.Empty;

		lblCountUnit.SetActive(true);

		lblItemCount.gameObject.transform.localPosition = new UnityEngine.Vector3 ( -120, lblItemCount.gameObject.transform.localPosition.y, lblItemCount.gameObject.transform.localPosition.z );
		lblItemCount.text = "0";

		lblItemDesc.text = Localization.Get ( "unitDInventoryPopup8" );
		btnUse.SetActive(false);
		btnSell.SetActive(false);
		btnEquip.SetActive(false);

		texItemImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// 보유 목록에서 사라진 아이템의 슬롯을 정리합니다.
	/// </summary>
	/// <param name="dic"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator UpdateEmpty( System.Collections.Generic.Dictionary<long, ctrlInventoryItem> dic )
	{
		// Keys are collected first and removed after the loop, because removing entries from a
		// Dictionary while enumerating it throws.
		System.Collections.Generic.List<long> emptyList = new System.Collections.Generic.List<long>();
		
		if( null != dic )
		{
			foreach( var invenItem in dic.Values ) 
			{
				// A slot is dropped only when it is bound (ItemIDX not 0) and its index is gone
				// from the character's item collection. Items still present with a count of 0 keep
				// their slot.
				if( null != invenItem && (invenItem.ItemIDX != 0 && !Dorvaria.Japan.DB_Character.O.Items.ContainsKey(invenItem.ItemIDX)) )
				{
					yield return StartCoroutine(invenItem.Release());
					// DestroyImmediate removes the object within this frame, before the grids are
					// repositioned.
					UnityEngine.Object.DestroyImmediate(invenItem.gameObject);
					emptyList.Add(invenItem.ItemIDX);
				}
			}
			
			for( int i = 0; i < emptyList.Count; i++ )
			{
				dic.Remove( emptyList[i] );
			}
		}

		
		yield break;
	}
	
	/// <summary>
	/// 인벤토리와 연결된 정보를 갱신해 줍니다.
	/// 먼저 각 DIC에 빈 아이템이 출력중인 아이템이 있는지 검출하여 Release 시킨 뒤 없애줍니다.
	/// Dic Index를 모두(상황에따라 최초만) 지워 준 뒤 다시 세팅을 시작합니다.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator UpdateIDXLists()
	{
		// Prunes all three grids before adding, so a stale slot and a new one never share a key.
		yield return StartCoroutine(UpdateEmpty(_materialItemList));
		yield return StartCoroutine(UpdateEmpty(_consumptionItemList));
		yield return StartCoroutine(UpdateEmpty(_charmItemList));
		
		
		// Same placement rules as MakeInventoryItems, but only items with stock and no existing
		// slot get one. New slots stay unbound until SetItemsData runs for their dictionary.
		System.Collections.Generic.SortedDictionary<long, Dorvaria.Japan.RO_Item>.Enumerator enumIE = Dorvaria.Japan.DB_Character.O.Items.GetEnumerator ();
		while ( enumIE.MoveNext () )
		{
			ItemData itemData = enumIE.Current.Value.GetItemData();
			Dorvaria.Japan.CT_ItemInfos.Row tempItemInfoR = Dorvaria.Japan.CT_ItemInfos.I[itemData.ItemID];
			if ( tempItemInfoR == null )
			{
				continue;
			}
			
			// 소재류 아이템 그리드에 배치[소재류 아이템(작업 영역 A - row), 별조각(작업 영역 B - row)]
			if( tempItemInfoR.MaterialType == Table.Enumerations.MaterialType.Supplies )
			{
				if(itemData.ItemCount > 0 && !_materialItemList.ContainsKey( itemData.ItemIdx ))
				{
					// 프리팹 원본 인스턴스 만들기
                    UnityEngine.GameObject addedItem = NGUITools.AddChild(rootMaterialGrid, prefItem);
                    if (null == addedItem) { continue; }

                    ctrlInventoryItem invenItem = addedItem.GetComponent<ctrlInventoryItem>();
					if (null == invenItem) { continue; }

					_materialItemList.Add(itemData.ItemIdx, invenItem);
					
					UIDragScrollView dragContents = addedItem.AddComponent<UIDragScrollView>();
                    dragContents.scrollView = rootMaterialGrid.transform.parent.GetComponent<UIScrollView>();
				}
			}
				// 장신구 아이템 그리드에 배치
			else if( tempItemInfoR.MaterialType == Table.Enumerations.MaterialType.Charm )
			{
				if(itemData.ItemCount > 0 && !_charmItemList.ContainsKey( itemData.ItemIdx ))
				{
					// 프리팹 원본 인스턴스 만들기
                    UnityEngine.GameObject addedItem = NGUITools.AddChild(rootCharmGrid, prefItem);
                    if (null == addedItem) { continue; }

                    ctrlInventoryItem invenItem = addedItem.GetComponent<ctrlInventoryItem>();
					if (null == invenItem) { continue; }

					_charmItemList.Add(itemData.ItemIdx, invenItem);
					
					UIDragScrollView dragContents = addedItem.AddComponent<UIDragScrollView>();
                    dragContents.scrollView = rootCharmGrid.transform.parent.GetComponent<UIScrollView>();
				}
			}
			// 숫자 조각, 칭호를 제외한 소모성 아이템
			// 다른 항목들은 유저가 보유한 경우에만 출력
			else if( tempItemInfoR.MaterialType != Table.Enumerations.MaterialType.Number &&
					tempItemInfoR.MaterialType != default(Table.Enumerations.MaterialType) &&
					tempItemInfoR.MaterialType != Table.Enumerations.MaterialType.Title &&
					itemData.ItemCount > 0 && !_consumptionItemList.ContainsKey( itemData.ItemIdx ) )
			{
				// 프리팹 원본 인스턴스 만들기
                UnityEngine.GameObject addedItem = NGUITools.AddChild(rootConsumptionGrid, prefItem);
                if (null == addedItem) { continue; }

                ctrlInventoryItem invenItem = addedItem.GetComponent<ctrlInventoryItem>();
				if (null == invenItem) { continue; }

				_consumptionItemList.Add(itemData.ItemIdx, invenItem);
				
				UIDragScrollView dragContents = addedItem.AddComponent<UIDragScrollView>();
                dragContents.scrollView = rootConsumptionGrid.transform.parent.GetComponent<UIScrollView>();
			}
		}
		
		// These lookups have no null checks, so each root grid needs a UIGrid and each parent
		// needs a UIScrollView. ResetPosition returns each list to its start.
		rootMaterialGrid.GetComponent<UIGrid>().Reposition();
		rootMaterialGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();


		rootCharmGrid.GetComponent<UIGrid>().Reposition();
		rootCharmGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();


		rootConsumptionGrid.GetComponent<UIGrid>().Reposition();
		rootConsumptionGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		yield return null;
	}
	/// <summary>
	/// UI Grid 재배치
	/// </summary>
	private void GridReposition()
	{
		UIGrid grid = rootMaterialGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			// Sets the grid's reposition flag and also repositions right away.
			grid.repositionNow = true;
			grid.Reposition();
		}
		
		grid = rootConsumptionGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.repositionNow = true;
			grid.Reposition ();
		}
		
		grid = rootCharmGrid.GetComponent<UIGrid>();
		if( null != grid )
		{
			grid.repositionNow = true;
			grid.Reposition ();
		}
	}
	#endregion
	#region 이벤트 함수 영역

	public void ClickAllow_All()
	{
		// Re-enables input through the global input handler. Dialog callbacks and early exits on
		// action paths call it to unblock clicks.
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// 아이템을 사용하려 할 때 사용 팝업을 출력해 주는 함수
	/// </summary>
	private System.Collections.IEnumerator ProcOpenUsePopup()
	{
		// Each check below shows a notice and stops at the first failure: selection, stock,
		// expiry, table row, outpost state, level, then usable type.
		if ( 0 >= _selectedItemIDX || Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup18"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		ItemData itemData = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX).GetItemData();
		if ( null == itemData || itemData.ItemCount <= 0 )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup9"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// Only time-limited items can be expired, so both checks are needed.
		if ( SSLUtil.IsTimeLimitItem ( itemData ) && SSLUtil.IsExpiredItem ( itemData ) )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup35"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[itemData.ItemID];
		if ( null == itemInfoR )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup10"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// 영혼석에 대한 사용 조건 체크, status가 진행 중일때만 사용가능
		if( itemInfoR.MaterialType == Table.Enumerations.MaterialType.SoulEnterKey )
		{
			var outpostData = sslProcess.I.dataSingle.GetOutpostData( int.MinValue );

			if ( outpostData == null || outpostData.Status != SSL.OutpostStatus.Ing  )
			{
				yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup36"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
				yield break;
			}
		}

		// Example: a level-9 character with an item whose UseLevel is 10 gets a notice formatted
		// with 10. Soul enter keys use their own message text.
		if ( Dorvaria.Japan.DB_Character.O.Level.Value < itemInfoR.UseLevel )
		{
			if( itemInfoR.MaterialType == Table.Enumerations.MaterialType.SoulEnterKey )
			{
				yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( string.Format(Localization.Get("unitDInventoryPopup37"), itemInfoR.UseLevel), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			}
			else
			{
				yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( string.Format(Localization.Get("unitDInventoryPopup11"), itemInfoR.UseLevel), Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			}
			yield break;
		}

		// 사용할 수 있는 아이템
		if ( itemInfoR.MaterialType != Table.Enumerations.MaterialType.Gacha &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.Potion &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.Lucky &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.Expansion &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.SocialRaidKey &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.Package &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.EvolutionKey &&
			 itemInfoR.MaterialType != Table.Enumerations.MaterialType.SoulEnterKey )
		{
			string strNotice = string.Empty;
			if ( itemInfoR.MaterialType == Table.Enumerations.MaterialType.SocialRaidEnter )
			{
				strNotice = Localization.Get("unitDInventoryPopup12");
			}
			else
			{
				strNotice = Localization.Get("unitDInventoryPopup13");
			}
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( strNotice, Localization.Get("common0"), ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// Lucky and Package go through the quantity popup. It is started without being awaited, so
		// this coroutine ends right away.
		if ( itemInfoR.MaterialType == Table.Enumerations.MaterialType.Lucky ||
			 itemInfoR.MaterialType == Table.Enumerations.MaterialType.Package )
		{
			StartCoroutine(ProcItemMultiUseComfirm(itemInfoR));
		}
		else if ( itemInfoR.MaterialType == Table.Enumerations.MaterialType.Gacha )
		{
			// Gacha items send no use request. Confirming moves to the gacha layout instead.
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog ( string.Format(Localization.Get("unitDInventoryPopup15"), itemInfoR.Name), Localization.Get("common0"), Localization.Get("common1"), MoveToLayoutGacha, ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei,false) );
		}
		else if ( itemInfoR.MaterialType == Table.Enumerations.MaterialType.EvolutionKey )
		{
			// Evolution keys also send no request. Confirming moves to the evolution layout.
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog ( Localization.Get("unitDInventoryPopup16"), Localization.Get("common0"), Localization.Get("common1"), MoveToLayoutEvolution, ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei,false) );
		}
		else
		{
			string strMsg = string.Format(Localization.Get("unitDInventoryPopup17"), itemInfoR.Name);
			// Potion, Expansion, SocialRaidKey and SoulEnterKey reach this confirm, and on
			// confirmation RequestUseItem goes on to ProcItemUseComfirm.
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog ( strMsg, Localization.Get("common0"), Localization.Get("common1"), RequestUseItem, ClickAllow_All, Localization.Get("common16"), SSL.eNpcPopupT.NpcPopup_Mei,false) );
		}

	}

	/// <summary>
	/// 실제 사용 시 가능 여부 체크.
	/// </summary>
	/// <param name="itemInfoR"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcItemUseComfirm(Dorvaria.Japan.CT_ItemInfos.Row itemInfoR)
	{
		if ( itemInfoR == null )
		{
			yield break;
		}

		switch ( itemInfoR.MaterialType )
		{
			// 1. 포션
			case Table.Enumerations.MaterialType.Potion:
			{
				// A potion is refused when Ki equals the total Ki of the current level in the
				// experience table. NetSend_ItemUse repeats this check using GetTotalKi.
				if( Dorvaria.Japan.DB_Character.O.Ki.Value == (int)Dorvaria.Japan.CT_CharExpInfos.I[Dorvaria.Japan.DB_Character.O.Level.Value].TotalKi )
				{
					StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("ctrlPlayerStatusKi0"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Khali) );
				}
				else
				{
					NetSend_ItemUse ();
				}
			}
			break;

			// 2. 1번 잘못된 사용조건
			case Table.Enumerations.MaterialType.Rune:
			// 3. 메인 / 단일 (상품, 표시창(이미지 출력 정도 함수화)
			case Table.Enumerations.MaterialType.Gacha:
			case Table.Enumerations.MaterialType.Expansion:
			// 잇템
			case Table.Enumerations.MaterialType.Lucky:
			case Table.Enumerations.MaterialType.key:
			// 소재류 재료 
			case Table.Enumerations.MaterialType.Supplies:
			case Table.Enumerations.MaterialType.Number:
			case Table.Enumerations.MaterialType.Package:
			{
				// Single use, with the default count of 1.
				NetSend_ItemUse();
			}
			break;

			// 소셜 레이드 입장
			case Table.Enumerations.MaterialType.SocialRaidEnter:
			{
			}
			break;

			// 그 외 사용 방식이 정해진 기물
			case Table.Enumerations.MaterialType.SoulEnterKey:
			{				
			}
			break;

			// 소셜 레이드 입장키
			case Table.Enumerations.MaterialType.SocialRaidKey:
			{
				// When a created social raid already exists, offers to move to the battle list
				// instead of opening a new raid.
				if ( DB_CreatedSocialRaid.I.Count > 0 )
				{
					StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog ( Localization.Get("ctrlPlayerStatusKi2"), Localization.Get("common0"), Localization.Get("common1"), MoveBattleList, null, Localization.Get("common8"), SSL.eNpcPopupT.NpcPopup_Kami, true ) );
					this.ClickAllow_All();
				}
				else
				{
					// Before creating a raid, checks that the selected item is still present.
					RO_Item itemData = RO_Item.GetItem ( _selectedItemIDX );
					if ( null == itemData )
					{
						yield break;
					}

					Dorvaria.Japan.DB_CardMultiple.Row seasonCardList = Dorvaria.Japan.DB_CardMultiple.GetSeasonCards ( "season" );
					var mixCardList = Dorvaria.Japan.RO_Deck.GetMixCardList ( seasonCardList.Attribute.Cards );
					// Blocks input behind the battle loading visual for the whole raid request
					// chain. It is unlocked here only when raid creation fails, and on success the
					// layout changes.
					StartCoroutine ( sslProcess.I.Layer.GetDialogAgent ().LockDialog ( SSL.eLoadingVis.Battle, true ) );

					// The raid server request runs first, and the CreateRaid request is issued
					// only from its success callback.
					RM.GetRaidServer ().RequestSuccess ( ( Dorvaria.Japan.RM_Base rm ) =>
					{
						Dorvaria.Japan.RM.CreateRaid ( "social", mixCardList.ToArray (), 2 ).Request ( ( Dorvaria.Japan.RM_Base rm2 ) =>
						{
							int result = rm2.Method.ResultCode;
							// Result code 0 counts as success. The current raid row is then stored
							// before the layout change.
							if ( result == 0 )
							{
								var row = (Dorvaria.Japan.DB_Raid.Row)Dorvaria.Japan.DB_Raid.InRaid [ Dorvaria.Japan.DB_Raid.InRaidIdx ];
								SSL.Battle.RaidStaticData.SetRaidDate ( row, true );
								sslProcess.I.Layer.Change ( SSL.eLayOutInst.SocialRaidEncounter );
							}
							else
							{
								sslProcess.I.Layer.GetDialogAgent ().UnLockDialog ( SSL.eLoadingVis.Battle );
							}
						}, true );
					}, true );
				}
			}
			break;

			// 진화 - 장비의 등급 상승
			case Table.Enumerations.MaterialType.EvolutionKey:
			{
			}
			break;
		}
	}

	/// <summary>
	/// 복수로 처리되는 항목에 대한 체크
	/// </summary>
	/// <param name="itemInfoR"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcItemMultiUseComfirm(Dorvaria.Japan.CT_ItemInfos.Row itemInfoR)
	{
		// Blocks the dialog while the quantity popup opens and is set up. The unlock at the end is
		// reached only when every lookup succeeds.
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog ( SSL.eLoadingVis.Data, true ));
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().Show ( SSL.eDialogInst.ItemMultiUsePopup, null, true ));		

		// The popup just shown is found again through the ID the dialog agent reports as its last
		// one.
		System.Guid multiUseDlgID = sslProcess.I.Layer.GetDialogAgent().GetLastID();
		if ( System.Guid.Empty == multiUseDlgID )
		{
			yield break;
		}

		unitDItemMultiUsePopup multiUsePopup = sslProcess.I.Layer.GetDialogAgent().Find(multiUseDlgID) as unitDItemMultiUsePopup;
		if ( null == multiUsePopup )
		{
			yield break;
		}

		RO_Item item = RO_Item.GetItem ( _selectedItemIDX );
		if ( null == item )	yield break;


		// The popup reports the chosen quantity back through MsgItemMultiUse on this object.
		yield return StartCoroutine(multiUsePopup.Setting ( this.gameObject, "MsgItemMultiUse", item ));

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog ( SSL.eLoadingVis.Data );


	}

	/// <summary>
	/// useCount defaults to 1 for single use. MsgItemMultiUse passes the quantity chosen in the
	/// popup.
	/// </summary>
	public void NetSend_ItemUse( int useCount = 1 )
	{
		bool isNotice = false;

		RO_Item item = RO_Item.GetItem(_selectedItemIDX);
		Dorvaria.Japan.CT_ItemInfos.Row itemInfo = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		// Refuses potions while Ki is already at its total, without sending a request.
		if ( itemInfo.MaterialType == Table.Enumerations.MaterialType.Potion && Dorvaria.Japan.DB_Character.O.Ki.Value == Dorvaria.Japan.DB_Character.O.GetTotalKi() )
		{
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog(Localization.Get("ctrlPlayerStatusKi0"), Localization.Get("common0"), sslProcess.I.GetInput.SetClickAllowAll, null, SSL.eNpcPopupT.NpcPopup_Tina));
			return;
		}

		// The handlers below run only from the success callback of the use request.
		RM.UseItem((object) item.Idx, (object) useCount).RequestSuccess ( ( Dorvaria.Japan.RM_Base rm ) =>
		{
			if ( itemInfo != null )
			{
				// 포션 아이템의 경우
				if ( itemInfo.MaterialType == Table.Enumerations.MaterialType.Potion )
				{
					AchievementManager.I.CheckNotice();
					isNotice = true;
				}
				// 상자 오픈
				else if( itemInfo.MaterialType == Table.Enumerations.MaterialType.Lucky ||
						 itemInfo.MaterialType == Table.Enumerations.MaterialType.Package )
				{
					// Treats the last RM_UseItem response as this request's result and keeps its
					// changed data as the drop list for the treasure chest dialog.
					Dorvaria.Japan.RM_UseItem dropItem = (Dorvaria.Japan.RM_UseItem)Dorvaria.Japan.RM_UseItem.I.LastRM;
					dropList = dropItem.ChangedData;
					StartCoroutine(ShowTreasureChest((int)itemInfo.ItemlID));
					isNotice = false;
				}
				// 소셜레이드 재입장
				else if ( itemInfo.MaterialType == Table.Enumerations.MaterialType.SocialRaidKey || itemInfo.MaterialType == Table.Enumerations.MaterialType.SoulEnterKey )
				{
					// Social raid keys and soul enter keys move straight to the encounter layout
					// after the use succeeds.
					sslProcess.I.dataSingle.RaidFirstContect = true;
					sslProcess.I.Layer.Change(SSL.eLayOutInst.SocialRaidEncounter);
					isNotice = false;
				}

				else if ( itemInfo.MaterialType == Table.Enumerations.MaterialType.SocialRaidEnter )
				{
					sslProcess.I.dataSingle.RaidFirstContect = true;
					isNotice = false;
				}

			}

			if ( isNotice )
			{
				string strMsg = string.Format ( Localization.Get ( "unitDInventoryPopup22" ), itemInfo.Name );
				StartCoroutine ( sslProcess.I.Layer.GetDialogAgent ().NoticeDialog ( strMsg, Localization.Get ( "common0" ), ClickAllow_All, Localization.Get ( "common16" ), SSL.eNpcPopupT.NpcPopup_Mei ) );
			}

			// Refreshes the slots whatever the item type. The consumables dictionary is the one
			// re-bound.
			StartCoroutine ( this.SetUpdateItemData ( _consumptionItemList ) );

			if ( _restMultiUseCount <= 0 )
			{
				this.ClickAllow_All();
			}

		}, true );
	}

	/// <summary>
	/// 아이템 정보를 갱신해 준다.
	/// </summary>
	/// <param name="itemDic"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator SetUpdateItemData( System.Collections.Generic.Dictionary<long, ctrlInventoryItem> itemDic )
	{
		// Order matters: slots are pruned and added first, then keys bound, then the detail pane,
		// which may move a stale selection, then the highlight and grid layout.
		yield return StartCoroutine(UpdateIDXLists());
		yield return StartCoroutine(SetItemsData(itemDic));
		yield return StartCoroutine(UpdateDetailItemInfo());
		
		// Re-applies the highlight to the selection that UpdateDetailItemInfo may have changed.
		ToggleItemSelect(_selectedItemIDX, true);
		GridReposition();
		yield return null;
	}

	/// <summary>
	/// 받은 보상충족으로 다이얼로그를 꺼 줄 경우 메인, 던전 레이아웃에서
	/// 팝업나갈 때 MsgCheckAndExecuteByStatus_Delay 호출한다.
	/// </summary>
	private void ReportToMainOrDungeonLayout()
	{
		// Only the Main and Dungeon layouts are notified when the inventory closes.
		SSL.eLayOutInst instLayOut = sslProcess.I.Layer.GetLayoutType();
		if ( instLayOut == SSL.eLayOutInst.Main || instLayOut == SSL.eLayOutInst.Dungeon )
		{
			sslProcess.I.SuddenDialog.MsgCheckAndExecuteByStatus_Delay();
		}
	}

	/// <summary>
	/// 아이템을 판매하려고 할 때 판매 팝업을 출력해 주는 함수
	/// </summary>
	private System.Collections.IEnumerator ProcOpenSellPopup()
	{
		// Same check order as ProcOpenUsePopup, but every notice uses the sell title. Items whose
		// table row does not allow selling are refused last.
		if ( 0 >= _selectedItemIDX || Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup18"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		ItemData itemData = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX).GetItemData();
		if ( null == itemData || itemData.ItemCount <= 0 )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup9"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if ( SSLUtil.IsTimeLimitItem ( itemData ) && SSLUtil.IsExpiredItem ( itemData ) )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup35"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[itemData.ItemID];
		if ( null == itemInfoR )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup10"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if( false == itemInfoR.SellFlag )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup21"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// The sell popup is looked up through the last dialog ID once Show completes.
		yield return StartCoroutine ( sslProcess.I.Layer.GetDialogAgent ().Show ( SSL.eDialogInst.ItemSellPopup, null, true ) );
		System.Guid sellDlgID = sslProcess.I.Layer.GetDialogAgent ().GetLastID ();
		if ( System.Guid.Empty == sellDlgID )
		{
			yield break;
		}

		unitDItemSellPopup sellPopup = sslProcess.I.Layer.GetDialogAgent ().Find ( sellDlgID ) as unitDItemSellPopup;
		if ( null == sellPopup )
		{
			yield break;
		}

		// Stored before the popup opens, so that ProcNetReturnSellItem can name the item once the
		// server confirms the sale.
		_sellItemIDX = itemData.ItemID;
		// The sell popup calls MsgNetReturnSellItem on success and MsgCancelSellItem on cancel,
		// and both re-enable input.
		yield return StartCoroutine(sellPopup.Setting(this.gameObject, "MsgNetReturnSellItem", "MsgCancelSellItem", Localization.Get("common9"), itemData));
	}

	/// <summary>
	/// 아이템을 장착하기 직전 상황을 체크해준다.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcOpenEquipPopup()
	{
		var sslDialog = sslProcess.I.Layer.GetDialogAgent();
		// Checks run in order: selection, item, table row, charm type, stock, expiry, a free slot,
		// and no equipped charm with the same table ID.
		if( 0 >= _selectedItemIDX )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup18"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		Dorvaria.Japan.RO_Item item = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX);
		if ( null == item )
		{
			yield break;
		}
		
		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		if ( null == itemInfoR )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup19"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if( itemInfoR.MaterialType != Table.Enumerations.MaterialType.Charm )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup38"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null || Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData().ItemCount <= 0 )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup20"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if ( SSLUtil.IsTimeLimitItem ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData () ) && SSLUtil.IsExpiredItem ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData () ) )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup35"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// The lookup reports Max when no equip slot is free.
		if( SSL.ItemSlotNum.Max == SSLUtil.GetFirstEmptyItemSlotNum() )
		{
			yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup39"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		Dictionary<SSL.ItemSlotNum, ItemData> dicSlotItems = RO_Charm.GetEquipItems ();
		// Compares table IDs, not instance indexes, so a second copy of an already equipped charm
		// is refused.
		foreach( var itemData in dicSlotItems.Values )
		{
			if( itemData.ItemID == item.ID )
			{
				yield return StartCoroutine(sslDialog.NoticeDialog ( Localization.Get("unitDInventoryPopup45"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei) );
				yield break;
			}
		}

		string strMsg = string.Format(Localization.Get("unitDInventoryPopup40"), itemInfoR.Name);
		// Confirming calls NetSend_ItemEquip, which finds the free slot again before sending.
		yield return StartCoroutine(sslDialog.ConfirmDialog ( strMsg, Localization.Get("common0"), Localization.Get("common1"), NetSend_ItemEquip, ClickAllow_All, Localization.Get("common25"), SSL.eNpcPopupT.NpcPopup_Mei,false) );

	}

	/// <summary>
	/// 아이템을 장착  해제하기 직전 상황을 체크해준다.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcOpenReleasePopup()
	{
		if( 0 >= _selectedItemIDX )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup18"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		Dorvaria.Japan.RO_Item item = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX);
		if ( null == item )
		{
			yield break;
		}

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		if ( null == itemInfoR )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup19"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if( itemInfoR.MaterialType != Table.Enumerations.MaterialType.Charm )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup38"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		if ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null || Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).GetItemData ().ItemCount <= 0 )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup20"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		// Reads the equipped slot from the charm record that holds this instance index.
		ItemData selectedItemData = Dorvaria.Japan.DB_Character.O.Charm.Find( "ItemIdx", _selectedItemIDX ).GetItemData();

		// Only charms sitting in slot 1 or 2 can be released, the same rule ToggleItemSelect uses
		// for _isEquipMode.
		if( selectedItemData.SlotNum != 1 &&
			selectedItemData.SlotNum != 2 )
		{
			yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( Localization.Get("unitDInventoryPopup42"), Localization.Get("common0"), ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei) );
			yield break;
		}

		string strMsg = string.Format(Localization.Get("unitDInventoryPopup43"), itemInfoR.Name);
		yield return StartCoroutine(sslProcess.I.Layer.GetDialogAgent().ConfirmDialog ( strMsg, Localization.Get("common0"), Localization.Get("common1"), NetSend_ItemRelease, ClickAllow_All, Localization.Get("common26"), SSL.eNpcPopupT.NpcPopup_Mei,false) );

	}

	/// <summary>
	/// 서버가 해준 자료를 판매가격을 알려주고 입력 처리해 준 뒤
	/// 반환가격을 안내 해주는 부분.
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcNetReturnSellItem()
	{
		// Looks up the sold item's name through the table ID stored when the sell popup opened.
		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[_sellItemIDX];
		if ( null != itemInfoR )
		{
			string strMsg = string.Format(Localization.Get("unitDInventoryPopup23"), itemInfoR.Name);
			StartCoroutine(sslProcess.I.Layer.GetDialogAgent().NoticeDialog ( strMsg, Localization.Get("common0"), ClickAllow_All, Localization.Get("common9"), SSL.eNpcPopupT.NpcPopup_Mei) );
		}

		// UpdateIDXLists prunes and adds slots in all three grids, but only the material
		// dictionary is re-bound here.
		yield return StartCoroutine(SetUpdateItemData(_materialItemList));
		yield break;
	}

	/// <summary>
	/// 인벤토리 창을 닫으려고 할 때 받는 함수입니다.
	/// </summary>
	public void MsgClickClose()
	{
		sslProcess.I.Sound.Play_Sound ( 101 );

		// Cleared before hiding, so IsActivation reads false during the close.
		isActivation = false;

		ReportToMainOrDungeonLayout ();

		this.Hide();
	}

	/// <summary>
	/// 재로 탭을 선택했을 때 받는 함수
	/// </summary>
	public void MsgClickMaterialTabOn()
	{
		// The block is started without being awaited. The coroutine below lifts it once the tab
		// switch finishes.
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog ( SSL.eLoadingVis.Data, true ));
		StartCoroutine( ClickMaterialTabOn_Co() );
	}

	private System.Collections.IEnumerator ClickMaterialTabOn_Co()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );

		// Waits for the full tab switch, detail reload included, before unblocking.
		yield return StartCoroutine ( SetTabButton ( InvenItemType.Materials ) );

		sslProcess.I.Layer.GetDialogAgent().UnLockDialog ( SSL.eLoadingVis.Data );
	}

	/// <summary>
	/// 소모품 탭을 선택했을 때 받는 함수
	/// </summary>
	public void MsgClickConsumptionsTabOn()
	{
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog ( SSL.eLoadingVis.Data, true ));
		StartCoroutine( ClickConsumptionsTabOn_Co() );
	}

	private System.Collections.IEnumerator ClickConsumptionsTabOn_Co()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );
		// -1 selects the first stocked consumable.
		yield return StartCoroutine(SetTabButton ( InvenItemType.Consumptions, -1 ) );
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog ( SSL.eLoadingVis.Data );
	}

	/// <summary>
	/// 장신구 탭을 선택했을 때 받는 함수
	/// </summary>
	public void MsgClickCharmsTabOn()
	{
		StartCoroutine(sslProcess.I.Layer.GetDialogAgent().LockDialog ( SSL.eLoadingVis.Data, true ));

		StartCoroutine( ClickCharmsTabOn_Co() );
	}

	private System.Collections.IEnumerator ClickCharmsTabOn_Co()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );

		// -1 selects the first stocked charm.
		yield return StartCoroutine(SetTabButton ( InvenItemType.Charms, -1 ) );
		sslProcess.I.Layer.GetDialogAgent().UnLockDialog ( SSL.eLoadingVis.Data );
	}

	/// <summary>
	/// 아이템 사용 버튼을 클릭했을 때 받는 함수
	/// </summary>
	public void MsgClickUseButton()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );
		StartCoroutine( ProcOpenUsePopup() );
	}

	/// <summary>
	/// 아이템 판매 버튼을 클릭했을 때 받는 함수
	/// </summary>
	public void MsgClickSellButton()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );
		StartCoroutine( ProcOpenSellPopup() );
	}

	/// <summary>
	/// 장착버튼 또는 해제버튼을 클릭했을 때 받는 함수
	/// </summary>
	public void MsgClickEquipButton()
	{
		sslProcess.I.Sound.Play_Sound ( 100 );

		// _isEquipMode was set when the charm was selected. False means the charm is in slot 1 or
		// 2, so the button releases it.
		if( true == _isEquipMode )
		{
			StartCoroutine( ProcOpenEquipPopup() );
		}
		else
		{
			StartCoroutine( ProcOpenReleasePopup() );
		}
	}

	/// <summary>
	/// 아이템을 선택했을 때 받는 함수.
	/// </summary>
	/// <param name="sender"></param>
	public void MsgClickInventoryItem(UnityEngine.GameObject sender)
	{
		sslProcess.I.Sound.Play_Sound(100);

		StartCoroutine( ProcClickInventoryItem(sender) );
	}

	/// <summary>
	/// 전송된 객체가 인벤토리 아이템이 맞는지 체크하여 해당 아이템인 경우 정보를 갱신해준다.
	/// </summary>
	/// <param name="sender"></param>
	/// <returns></returns>
	private System.Collections.IEnumerator ProcClickInventoryItem(UnityEngine.GameObject sender)
	{
		// Clicks from objects without a slot controller are ignored, and input is re-enabled.
		if ( null == sender || ( null == sender.GetComponent<ctrlInventoryItem>() ) )
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			yield break;
		}

		ctrlInventoryItem ctrlInvenItem = sender.GetComponent<ctrlInventoryItem>();
		if( null == ctrlInvenItem )
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			yield break;
		}
		
		// 선택 하려고 하는 아이템의 정보를 가져온다.
		long selectItemIDX = ctrlInvenItem.ItemIDX;
		// Unbound slots (key 0) and clicks on the current selection change nothing.
		if ( ( 0 >= selectItemIDX )	|| ( _selectedItemIDX == selectItemIDX ) )
		{
			sslProcess.I.GetInput.SetClickAllowAll();
			yield break;
		}

		// The old highlight is cleared before the new one is set. Both use the current tab's
		// dictionary.
		ToggleItemSelect(_selectedItemIDX, false);

		ToggleItemSelect(selectItemIDX, true);

		// The shared selection is updated before the detail pane reloads, since
		// UpdateDetailItemInfo reads _selectedItemIDX.
		_selectedItemIDX = selectItemIDX;
		// 갱신
		yield return StartCoroutine(UpdateDetailItemInfo());

		// Input is re-enabled only after the detail pane has finished loading.
		sslProcess.I.GetInput.SetClickAllowAll();
	}

	/// <summary>
	/// 아이템 사용 조건을 만족했을 경우 사용 정보를 서버에 보내준다.
	/// </summary>
	public void RequestUseItem()
	{
		// Confirm-dialog callback. It re-reads the selection, so it acts on whatever is selected
		// when the user confirms.
		Dorvaria.Japan.RO_Item item = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX);
		if( null == item )
		{
			return;
		}

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		if( null == itemInfoR )
		{
			return;
		}

		StartCoroutine( ProcItemUseComfirm ( itemInfoR ) );
	}

	/// <summary>
	/// 아이템을 장착하기 위해 서버에 호출해 주는 부분
	/// </summary>
	public void NetSend_ItemEquip()
	{
		Dorvaria.Japan.RO_Item item = Dorvaria.Japan.RO_Item.GetItem(_selectedItemIDX);

		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[item.ID];
		if( null == itemInfoR )
		{
			ClickAllow_All();
			return;
		}
		
		// The free slot is looked up again at send time. If none is left, input is re-enabled and
		// nothing is sent.
		SSL.ItemSlotNum emptySlot = SSLUtil.GetFirstEmptyItemSlotNum();
		if ( emptySlot == SSL.ItemSlotNum.Max )
		{
			ClickAllow_All();
			return;
		}

		Dorvaria.Japan.RO_Item seletedItemIdx = Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX );
		// Sends the slot number and instance index. Everything below runs only on success.
		Dorvaria.Japan.RM.EquipItem ( (int)emptySlot, (object) seletedItemIdx.Idx ).RequestSuccess ( ( Dorvaria.Japan.RM_Base rm ) =>
		{
			Dorvaria.Japan.CT_ItemInfos.Row itemInfoSuccessR = Dorvaria.Japan.CT_ItemInfos.I[seletedItemIdx.ID];
			string strMsg = string.Format ( Localization.Get ( "unitDInventoryPopup41" ), itemInfoSuccessR.Name );
			StartCoroutine ( sslProcess.I.Layer.GetDialogAgent ().NoticeDialog ( strMsg, Localization.Get ( "common0" ), ClickAllow_All, Localization.Get ( "common25" ), SSL.eNpcPopupT.NpcPopup_Mei ) );

			// Redraws the charm grid so that the equip label and mode follow the new slot state.
			StartCoroutine ( this.SetUpdateItemData ( _charmItemList ) );

			// 장신구 착용시 착용자 G-A에게도 적용하기 위해 Call back
			if ( charmUpdateCaller != null && string.IsNullOrEmpty ( charmUpdateFunc ) == false )
            {
                charmUpdateCaller.SendMessage ( charmUpdateFunc );
			}

            // 장신구 착용시 플레이어 군주 정보 창의 버프 오라 아이콘을 갱신시켜줌
            if (playerLevel != null)
            {
                playerLevel.buff.SetBuffOccupation();
            }
		}, true );
	}

	/// <summary>
	/// 장착 최대 갯수나 장착이 불가능한 상황 체크후 장착 해제 처리를 해 준다.
	/// </summary>
	public void NetSend_ItemRelease()
	{
		if ( Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ) == null )
		{
			ClickAllow_All();
			return;
		}

		// Takes the slot number from the charm record that holds the selected instance index.
		ItemData currItemData = Dorvaria.Japan.DB_Character.O.Charm.Find("ItemIdx", (object)Dorvaria.Japan.RO_Item.GetItem ( _selectedItemIDX ).Idx ).GetItemData();
		if ( null == currItemData )
		{
			ClickAllow_All();
			return;
		}

		// Release is requested by slot number, not by item.
		Dorvaria.Japan.RM.UnequipItem((object) currItemData.SlotNum ).RequestSuccess ( ( Dorvaria.Japan.RM_Base rm ) =>
		{
			Dorvaria.Japan.CT_ItemInfos.Row itemInfoSuccessR = Dorvaria.Japan.CT_ItemInfos.I[currItemData.ItemID];
			string strMsg = string.Format ( Localization.Get ( "unitDInventoryPopup44" ), itemInfoSuccessR.Name );
			StartCoroutine ( sslProcess.I.Layer.GetDialogAgent ().NoticeDialog ( strMsg, Localization.Get ( "common0" ), ClickAllow_All, Localization.Get ( "common26" ), SSL.eNpcPopupT.NpcPopup_Mei ) );

			// Same post-success refresh and notifications as equip.
			StartCoroutine ( this.SetUpdateItemData ( _charmItemList ) );
			// 장신구 해제시 착용자 G-A에게도 적용하기 위해 Call back
			if ( charmUpdateCaller != null && string.IsNullOrEmpty ( charmUpdateFunc ) == false )
			{
				charmUpdateCaller.SendMessage ( charmUpdateFunc );
			}

            // 장신구 해제시 플레이어 군주 정보 창의 버프 오라 아이콘을 갱신시켜줌
            if (playerLevel != null)
            {
                playerLevel.buff.SetBuffOccupation();
            }
        }, true );

	}

	/// <summary>
	/// Target of the "HidePopup" message passed to the card slot extension popup in
	/// MsgItemMultiUse.
	/// </summary>
	public void HidePopup()
	{
		Hide();
	}

	public void MoveToLayoutGacha()
	{
		// Changes the layout first, then hides this dialog.
		sslProcess.I.Layer.Change ( SSL.eLayOutInst.Gacha );
		Hide();
	}

	public void MoveToLayoutEvolution()
	{
		sslProcess.I.Layer.Change ( SSL.eLayOutInst.Evolution );
		Hide();
	}

	public void MoveToLayoutInformation()
	{
		sslProcess.I.Layer.Change ( SSL.eLayOutInst.Information );
		Hide();
	}

	/// <summary>
	/// 판매 정보를 서버로 보낸 경우 서버가 응답을 완료하면 호출되는 함수
	/// </summary>
	public void MsgNetReturnSellItem()
	{
		// The refresh is started without being awaited, and input is re-enabled at once.
		StartCoroutine( ProcNetReturnSellItem() );
		ClickAllow_All();
	}

	/// <summary>
	/// 아이템을 판매하려다 Caneel(닫기)를 누른 경우 호출되는 함수
	/// </summary>
	public void MsgCancelSellItem()
	{
		ClickAllow_All();
	}

	public void MsgItemMultiUse( int multiUseCount )
	{
		// Called by the quantity popup with the count the user picked.
		RO_Item item = RO_Item.GetItem ( _selectedItemIDX );
		Dorvaria.Japan.CT_ItemInfos.Row itemInfoR = Dorvaria.Japan.CT_ItemInfos.I[ item.ID ];

		if( itemInfoR.MaterialType == Table.Enumerations.MaterialType.Lucky || itemInfoR.MaterialType == Table.Enumerations.MaterialType.Package )
		{
			// 소지 가능한 카드 숫자가 초과할 경우 확장 여부 체크 실행
			if ( DB_Character.O.Cards.Count >= DB_Character.O.MaxCard.Value )
			{
				//카드 슬롯이 부족합니다. / 군주 경험치를 높여보세요. / 보관함을 소지 수를 늘리면 카드를 계속 획득할 수 있습니다. / 보관함을 늘리시겠습니까? / 늘리면 보관함 소지량이 +5 늘어납니다.
				sslProcess.I.Layer.GetDialogAgent().OpenCardSlotExtendPopup ( this.gameObject, string.Empty, "HidePopup" );
				return;
			}
		}

		// Sends the chosen count as a single use request.
		NetSend_ItemUse( multiUseCount );
	}

	/// <summary>
	/// 상자 오픈 및 드롭한 아이템을 출력해 준다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowTreasureChest( int itemID )
	{
		var dlgAgent = sslProcess.I.Layer.GetDialogAgent ();

		// The chest dialog gets the drop list from the last use response and the item ID once it
		// has been created.
		yield return StartCoroutine ( dlgAgent.Show ( SSL.eDialogInst.TreasureChest, ( dialogID ) =>
		{
			unitDTreasureChest dlgPopup = dlgAgent.Find ( dialogID ) as unitDTreasureChest;
			dlgPopup.SetStart ( dropList, this.gameObject, null, itemID );
		}, true ) );

	}

	#endregion
	#region 외부 호출 함수
	public void SelectTabTo( InvenItemType selectTabType, long itemIDX = 0, GameObject caller = null, string func = "" )
	{
		// Starts the tab switch. Because SetTabButton returns early for the active tab, itemIDX is
		// applied only when the tab actually changes.
		StartCoroutine ( SetTabButton ( selectTabType, itemIDX ) );

		// The stored caller and method are read only later, in the equip and release success
		// callbacks.
		charmUpdateCaller = caller;
		charmUpdateFunc = func;
	}
	#endregion

	/// <summary>
	/// 일반 인벤 창에서 인간 레이드까지 바로 이동하지 않도록 리스트로 이동하여 팝업을 띄운다.
	/// </summary>
	private void MoveBattleList()
	{
		// Sets a flag on the local data before changing to the battle list layout, then re-enables
		// input and hides this dialog.
		sslProcess.I.dataLocal.isPopRaidBattleList = 2;
		sslProcess.I.Layer.Change(SSL.eLayOutInst.BattleList);
		sslProcess.I.GetInput.SetClickAllowAll();
		Hide();
	}
}
