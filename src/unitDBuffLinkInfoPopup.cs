/*
 * Shows a popup comparing an edited deck with its original. Setting copies both
 * slot-to-inventory-ID maps, builds a list of buff items (holy, elemental, artifact and link
 * skill) from table lookups, and fills the stat labels with the edited deck's values and their
 * change against the original. Initialize disables the main menu and sends the Android back button
 * to the close handler. Shutdown releases the items, clears the deck copies and re-enables the
 * main menu. The item list and both deck dictionaries are shared state, and Setting and ClearPopup
 * each reset them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Dorvaria.Japan;
using Table;

public class unitDBuffLinkInfoPopup : sslDialogUnit
{
	#region Type
	enum eBuffLinkType
	{
		Elemental = 0,
		Link_1,
		Link_2,
		Link_3
	}

	/// <summary>
	/// The values index both label arrays, so _valueChanged and _valueCurrent need a label in each
	/// of the positions HP through RESIST, in this order.
	/// </summary>
	enum eValueType
	{
		HP = 0,
		ATK,
		COST,
		CRITICAL,
		DEF,
		RESIST,
		MAX
	}
	#endregion


	#region Field

	[SerializeField]
	GameObject _rootSkillItemList;
	[SerializeField]
	GameObject _prefabSkillItem;
	/// <summary>
	/// _valueChanged holds the colour-tagged difference against the original deck, and
	/// _valueCurrent holds the edited deck's value.
	/// </summary>
	[SerializeField]
	UILabel[] _valueChanged;
	[SerializeField]
	UILabel[] _valueCurrent;

	List<ctrlBuffLink_Item> _itemList = null;

	/// <summary>
	/// These are private copies, so clearing them here never empties the dictionaries the caller
	/// passed in.
	/// </summary>
	Dictionary<SSL.DeckSlotNum, long> _dicEditedDeck;
	Dictionary<SSL.DeckSlotNum, long> _dicOriginDeck;


	/// <summary>
	/// Default labels, replaced with localized text at the start of each Setting call.
	/// </summary>
	string STR_HOLY = "신성";
	string STR_ELEMENTAL = "엘리멘탈";
	string STR_ARTIFACT = "아티팩트";
	string STR_LINK = "링크스킬";

	#endregion


	#region Public Dialog Method
	public	override	void		GotoTop()
	{
		base.GotoTop();
	}

	public	override	IEnumerator		Initialize()
	{
		yield return StartCoroutine( base.Initialize() );

		unitDMainMenu dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.MainMenu ) as unitDMainMenu;

		if( dialogMainMenu != null )
		{
			dialogMainMenu.DialogDisable();
		}

		AndroidManager.I.SetBackButtonAction( MsgClickedCloseButton );
		yield return null;
	}

	public	override	IEnumerator		Shutdown()
	{
		yield return StartCoroutine( ClearPopup() );

		unitDMainMenu dialogMainMenu = sslProcess.I.Layer.GetDialogAgent().FindType( SSL.eDialogInst.MainMenu ) as unitDMainMenu;

		if( dialogMainMenu != null )
		{
			dialogMainMenu.DialogEnable();
		}
		AndroidManager.I.RemoveBackButtonAction();
		yield return StartCoroutine( base.Shutdown() );
	}
	#endregion


	#region Method
	/// <summary>
	/// dicDeck is the edited deck and dicDeckOrigin the deck it is compared against. Both map a
	/// slot to an inventory ID looked up through RO_Card.GetInventory.
	/// </summary>
	public IEnumerator Setting( Guid dialogID, Dictionary<SSL.DeckSlotNum, long> dicDeck, Dictionary<SSL.DeckSlotNum, long> dicDeckOrigin )
	{
		STR_HOLY = Localization.Get( "unitDBuffLinkInfoPopup0" );// 신성
		STR_ELEMENTAL = Localization.Get( "unitDBuffLinkInfoPopup1" );// 엘리멘탈
		STR_ARTIFACT = Localization.Get( "unitDBuffLinkInfoPopup2" );// 아티팩트
		STR_LINK = Localization.Get( "unitDBuffLinkInfoPopup3" );// 링크스킬

		// 켜져있는 리스트 아이템을 제거.
		if( null != _itemList )
		{
			// Each old item's Release is awaited before its object is destroyed.
			foreach( ctrlBuffLink_Item item in _itemList )
			{
				yield return StartCoroutine( item.Release() );

				Destroy( item.gameObject );
			}
			_itemList.Clear();
			_itemList = null;
		}

		// 버프 리스트 설정.
		_itemList = new List<ctrlBuffLink_Item>();

		if( null != _dicEditedDeck )
		{
			_dicEditedDeck.Clear();
			_dicEditedDeck = null;
		}

		_dicEditedDeck = new Dictionary<SSL.DeckSlotNum, long>( dicDeck );

		if( null != _dicOriginDeck )
		{
			_dicOriginDeck.Clear();
			_dicOriginDeck = null;
		}

		_dicOriginDeck = new Dictionary<SSL.DeckSlotNum, long>( dicDeckOrigin );

		// Neither coroutine yields before its work is done. StartCoroutine runs each one up to its
		// first yield, so the list and the labels are filled before Setting yields.
		StartCoroutine( SetSkillData() );

		StartCoroutine( SetStat() );

		yield return null;
	}

	/// <summary>
	/// Each label is optional on the item prefab. The icon's atlas is loaded from the bundle by the
	/// name in atlas_. A null item, from a failed AddChild, is skipped.
	/// </summary>
	void SetItem( ref ctrlBuffLink_Item item , string type_ ,string title_, string desc_, string atlas_, string mark_ )
	{
		if( null == item )
			return;

		item.transform.gameObject.SetActive( true );

		if( null != item.labelType )
			item.labelType.text = type_;

		if( null != item.labelTitle )
			item.labelTitle.text = title_;

		if( null != item.labelContents )
			item.labelContents.text = desc_;

		if( null != item.spriteIcon )
		{
			item.spriteIcon.atlas = GetBundleAsset<UIAtlas>( SSL.ePathT.Atlas, atlas_ );
			item.spriteIcon.spriteName = mark_;
		}
	}

	void AddHolyInfoItemToList( CT_HolyInfos.Row holyData )
	{
		if( null == holyData )
			return;


		ctrlBuffLink_Item item = AddItemToList();

		SetItem( ref item, STR_HOLY, holyData.Name, Localization.Get(holyData.Info), sslResourceManager.ATLAS_ICONS, holyData.HolyMark );
	}

	void AddElementalInfoItemToList( CT_ElementalSkillInfos.Row elemData )
	{
		if( null == elemData )
			return;

		ctrlBuffLink_Item item = AddItemToList();

		// The {Value} placeholder is filled from the row. For example, "ATK +{Value}%" with Value
		// 15 becomes "ATK +15%".
		SetItem( ref item, STR_ELEMENTAL, elemData.Name, elemData.Description.Replace("{Value}", elemData.Value.ToString()), sslResourceManager.ATLAS_ICONS, elemData.Image );
	}

	/// <summary>
	/// Adds one item per skill row in the group. A null or empty list adds nothing.
	/// </summary>
	void AddArtifactInfoItemToList( List<CT_SkillListInfos.Row> skillListInfoRList )
	{
		if( null == skillListInfoRList || 0 >= skillListInfoRList.Count )
			return;

		foreach( CT_SkillListInfos.Row skillListInfoR in skillListInfoRList )
		{
			CT_ArtifactSkillInfos.Row artifactSkillRow = CT_ArtifactSkillInfos.I[ skillListInfoR.SkillID ];

			ctrlBuffLink_Item item = AddItemToList();

			SetItem( ref item, STR_ARTIFACT, artifactSkillRow.Name, artifactSkillRow.Description.Replace("{Value}", artifactSkillRow.Value.ToString()), sslResourceManager.ATLAS_ICONS, artifactSkillRow.Image );
		}
	}

	void AddLinkSkillInfoItemToList( CT_SkillInfos.Row skillInfosR )
	{
		if( null == skillInfosR )
			return;

		CT_SkillEffectInfos.Row skillEffectInfoRow = CT_SkillEffectInfos.I[ skillInfosR.SkillEffectID ];

		ctrlBuffLink_Item item = AddItemToList();

		SetItem( ref item, STR_LINK, skillInfosR.Name, Localization.Get(skillInfosR.SkillText), sslResourceManager.ATLAS_ICONS, skillEffectInfoRow.SkillIcon );
	}

	/// <summary>
	/// The holy item, if any, is added first so it heads the grid. The per-slot items follow in the
	/// dictionary's enumeration order.
	/// </summary>
	IEnumerator SetSkillData()
	{
		if( null == _dicEditedDeck || 0 >= _dicEditedDeck.Count )
			yield break;

		// ---------------------------------------------------------------------
		// 신성 카드와 스킬 데이타를 가져옵니다.

		if( _dicEditedDeck.ContainsKey( SSL.DeckSlotNum.ElementalSlot ) )
		{
			InventoryData holyCardInvenData = RO_Card.GetInventory( _dicEditedDeck[ SSL.DeckSlotNum.ElementalSlot ], DB_Account.I.MID );
			if( holyCardInvenData != null )
			{
				CT_CardInfos.Row holyCardR = CT_CardInfos.I[ holyCardInvenData.CardID ];

				CT_HolyInfos.Row holyData = null;

				if( null != holyCardR )
				{
					// A linear scan that takes the first holy row whose HolyID matches the card's.
					// The match's HolyID is then used as the table key to fetch the row that is
					// shown.
					foreach( KeyValuePair<long,object> holyInfoRow in CT_HolyInfos.I )
					{
						CT_HolyInfos.Row holyRecord = (CT_HolyInfos.Row)holyInfoRow.Value;
						if( holyCardR.HolyID == holyRecord.HolyID )
						{
							holyData = holyRecord;
							break;
						}
					}
				}

				if( null != holyData )
				{
					AddHolyInfoItemToList( CT_HolyInfos.I[(int)holyData.HolyID] );
				}
			}
		}

		// ---------------------------------------------------------------------
		// 스킬 / 엘레멘탈 / 아티팩트.
		foreach( KeyValuePair<SSL.DeckSlotNum, long> deckCard in _dicEditedDeck )
		{
			InventoryData data = RO_Card.GetInventory( deckCard.Value, DB_Account.I.MID );
			if( null == data )
				continue;

			CT_CardInfos.Row cardInfo = data.GetCardInfo();
			if( null == cardInfo )
				continue;

			switch( deckCard.Key )
			{
				case SSL.DeckSlotNum.ElementalSlot :
					// Goes from the card's GeneralSkillID to the first skill-list row in that
					// group, and from that row's SkillID to the elemental skill row.
					AddElementalInfoItemToList(	CT_ElementalSkillInfos.I.Find<CT_ElementalSkillInfos.Row>( "ElementalSkillID", CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfo.GeneralSkillID ).SkillID ) );
					break;

				case SSL.DeckSlotNum.ArtefactSlot :
					// Artifact cards show every skill-list row in their group, not just the first.
					List<CT_SkillListInfos.Row> skillListInfoRList = CT_SkillListInfos.I.Finds<CT_SkillListInfos.Row>( "SkillGroupID", cardInfo.GeneralSkillID );
					AddArtifactInfoItemToList( skillListInfoRList );
					break;

				default :
					// Only slots whose enum value is 2 through 9 can show a link skill. It is
					// shown only when every card its link list needs is in the edited deck.
					if( (int)deckCard.Key >= 2 && (int)deckCard.Key <= 9 )
					{
						if( false == HaveLinkedSkillCardInDeck( (int)cardInfo.LinkSkillID ) )
							continue;

						CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", cardInfo.LinkSkillID );
						CT_SkillInfos.Row activeSkillInfo = CT_SkillInfos.I[ skillListInfo.SkillID ];
						if( null == activeSkillInfo )
							continue;

						AddLinkSkillInfoItemToList( activeSkillInfo );
					}
					break;
			}
		}

		// The grid is repositioned once, after all items have been added as children.
		_rootSkillItemList.GetComponent<UIGrid>().Reposition();

		yield return null;
	}

	IEnumerator SetStat()
	{
		// Both decks are measured with the same DeckUtil call, so the differences compare like
		// with like.
		DeckUtil.DeckStat editedDeckStat = new DeckUtil.DeckStat();
		DeckUtil.DeckStat originDeckStat = new DeckUtil.DeckStat();

		DeckUtil.GetDeckStatsByIDeck( ref editedDeckStat, _dicEditedDeck );
		DeckUtil.GetDeckStatsByIDeck( ref originDeckStat, _dicOriginDeck );

		// 0 - HP
		_valueChanged[(int)eValueType.HP].text = ConvertCompareValueTostring( editedDeckStat._HP, originDeckStat._HP );
		// "#,###0" adds group separators, so 1234567 shows as 1,234,567 and 0 shows as 0.
		_valueCurrent[(int)eValueType.HP].text = string.Format( "{0:#,###0}", editedDeckStat._HP );
		// 1 - ATK
		_valueChanged[(int)eValueType.ATK].text = ConvertCompareValueTostring( editedDeckStat._ATK, originDeckStat._ATK );
		_valueCurrent[(int)eValueType.ATK].text = string.Format( "{0:#,###0}", editedDeckStat._ATK );
		// 2 - COST
		_valueChanged[(int)eValueType.COST].text = ConvertCompareValueTostring( editedDeckStat._COST, originDeckStat._COST );
		_valueCurrent[(int)eValueType.COST].text = string.Format( "{0:#,###0}", editedDeckStat._COST );
		// 3 - Critical
		if( editedDeckStat._CR == originDeckStat._CR )
			_valueChanged[(int)eValueType.CRITICAL].text = string.Empty;
		else
			_valueChanged[(int)eValueType.CRITICAL].text = ConvertCompareValueTostring( editedDeckStat._CR * 100.0f, originDeckStat._CR * 100.0f ) + " %";

		_valueCurrent[(int)eValueType.CRITICAL].text = string.Format( "{0:F2} %", editedDeckStat._CR * 100.0f );

		// 4 - DEF
		_valueChanged[(int)eValueType.DEF].text = ConvertCompareValueTostring( editedDeckStat._DEF, originDeckStat._DEF );
		_valueCurrent[(int)eValueType.DEF].text = string.Format( "{0:#,###0}", editedDeckStat._DEF );
		// 5 - Evasion
		if( editedDeckStat._EVA == originDeckStat._EVA )
			_valueChanged[(int)eValueType.RESIST].text = string.Empty;
		else
			_valueChanged[(int)eValueType.RESIST].text = ConvertCompareValueTostring( editedDeckStat._EVA * 100.0f, originDeckStat._EVA * 100.0f ) + " %";
		
		_valueCurrent[(int)eValueType.RESIST].text = string.Format( "{0:F2} %", editedDeckStat._EVA * 100.0f );

		yield return null;
	}

	/// <summary>
	/// Returns an up marker with the gain, a down marker with the loss, or an empty string when the
	/// values are equal. For example, 1200 against 1000 gives "▲ [00FF00]200[-]" before
	/// NetUtil.CheckingTextString.
	/// </summary>
	public static string ConvertCompareValueTostring( int curValue, int originValue )
	{
		if( curValue > originValue )
			return NetUtil.CheckingTextString( string.Format("▲ [00FF00]{0:#,###0}[-]", (curValue - originValue)) );
		else if( curValue == originValue )
			return string.Empty;
		else
			return NetUtil.CheckingTextString( string.Format("▼ [FF0000]{0:#,###0}[-]", (originValue - curValue)) );
	}

	/// <summary>
	/// Same as the int version, but the difference is shown with two decimals and equality is an
	/// exact float comparison.
	/// </summary>
	public static string ConvertCompareValueTostring( float curValue, float originValue )
	{
		if( curValue > originValue )
			return NetUtil.CheckingTextString( string.Format("▲ [00FF00]{0:F2}[-]", (curValue - originValue)) );
		else if( curValue == originValue )
			return string.Empty;
		else
			return NetUtil.CheckingTextString( string.Format("▼ [FF0000]{0:F2}[-]", (originValue - curValue)) );
	}

	/// <summary>
	/// Creates one item under the grid root and registers it in _itemList so that ClearPopup
	/// releases it. Returns null when no object was created.
	/// </summary>
	ctrlBuffLink_Item AddItemToList()
	{
		GameObject item_GameObject = null;

		ctrlBuffLink_Item ctrl_Item = null;

		item_GameObject = AddChild( _rootSkillItemList, _prefabSkillItem );

		if( null != item_GameObject )
		{
			ctrl_Item = item_GameObject.gameObject.GetComponent<ctrlBuffLink_Item>();

			_itemList.Add( ctrl_Item );
		}

		return ctrl_Item;
	}

	/// <summary>
	/// Returns false for ID 0. Otherwise it resolves the skill's LinkListID and returns true only
	/// when every CardID in that link list is in the edited deck. For example, a list of cards 10
	/// and 11 with only 10 present gives false. An empty link list gives true.
	/// </summary>
	bool HaveLinkedSkillCardInDeck( int LinkedSkillListID )
	{
		if( 0 == LinkedSkillListID )
			return false;

		CT_SkillListInfos.Row skillListInfo = CT_SkillListInfos.I.Find<CT_SkillListInfos.Row>( "SkillGroupID", LinkedSkillListID );
		CT_SkillInfos.Row activeSkillInfo = CT_SkillInfos.I[ skillListInfo.SkillID ];
		List<CT_LinkListInfos.Row> linkedInfosRList = CT_LinkListInfos.I.Finds<CT_LinkListInfos.Row>( "LinkListID", activeSkillInfo.LinkListID );

		// Keyed by CardID, so several copies of one card count as a single presence.
		Dictionary<int, InventoryData> dicCardContainsDeck = new Dictionary<int, InventoryData>();

		foreach( KeyValuePair<SSL.DeckSlotNum, long> deckInfo in _dicEditedDeck )
		{
			InventoryData inventoryData = RO_Card.GetInventory( deckInfo.Value, DB_Account.I.MID );
			if( null != inventoryData )
				dicCardContainsDeck[ inventoryData.CardID ] = inventoryData;
		}

		bool isLinked = true;

		for( int i = 0; i < linkedInfosRList.Count; i++ )
		{
			if( !dicCardContainsDeck.ContainsKey( (int)linkedInfosRList[i].CardID ) )
				isLinked = false;
		}

		return isLinked;
	}

	/// <summary>
	/// Awaits each item's Release before destroying it, then drops the list and both deck copies.
	/// Setting rebuilds all three.
	/// </summary>
	IEnumerator ClearPopup()
	{
		if( null != _itemList )
		{
			foreach( ctrlBuffLink_Item item in _itemList )
			{
				yield return StartCoroutine( item.Release() );

				Destroy( item.gameObject );
			}
			_itemList.Clear();
			_itemList = null;
		}

		if( null != _dicEditedDeck )
		{
			_dicEditedDeck.Clear();
			_dicEditedDeck = null;
		}

		if( null != _dicOriginDeck )
		{
			_dicOriginDeck.Clear();
			_dicOriginDeck = null;
		}
	}
	#endregion


	#region Message
	public void MsgClickedCloseButton()
	{
		sslProcess.I.Sound.Play_Sound( 101 );

		manager.Hide( id );
	} 
	#endregion
}
