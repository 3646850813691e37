/*
 * Abstract base for craft list rows. It compares a list of MaterialInfo requirements against the
 * player's item store (DB_Character.O.Items) and card inventory (RO_Card.GetInventorys(0)), and it
 * also has helpers for rest time, joining ids and closing the popup. Subclasses implement abstract
 * hooks for UI, crafting and the confirm popup. Card requirements are matched by the same rule in
 * three places: an exact CardID or a grade, a minimum rank and level, then CheckSpecialCondition.
 * Each helper rebuilds its lookup dictionaries from the live stores on every call, so its result
 * reflects the current inventory.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dorvaria.Japan;
using static Table.Enumerations;
using Table;
using SSL;
/// <summary>
/// 제작 리스트 전체 정보
/// </summary>
public abstract class ctrlCraftList_Item : sslControlUnit
{
	/// <summary>
	/// One crafting requirement; MaterialType decides which fields matter. Items use ItemInfo and
	/// Amount. Cards use CardInfo for an exact card or, when it is null, CardGrade, where 0 means
	/// any grade. CardRank is a minimum rank when above 0, and CardLevel is a minimum level.
	/// </summary>
	public struct MaterialInfo
	{
		public NeedCraftType MaterialType;
		public CT_ItemInfos.Row ItemInfo;
		public CT_CardInfos.Row CardInfo;	// 지정한 카드
		
		public int CardGrade;
		public int CardRank;
		public int CardLevel;
		
		/// <summary>
		/// For cards, this is the number of separate qualifying inventory cards needed.
		/// </summary>
		public int Amount;
	}
	
	//##########################################################################################################
	public override IEnumerator Restore( Action SetFunction = null )
	{
		yield return StartCoroutine( base.Restore( SetFunction ));
	}
	//##########################################################################################################
	public override IEnumerator Release()
	{
		yield return StartCoroutine( base.Release());
	}
	//----------------------------------------------------------------------------------------------------------
	//	desc	:	재료 리스트에서 같은 재료의 위치 찾기
	//	param	:	list - 재료 정보 리스트
	//				materialInfo - 찾을 재료 정보
	//				type - 비교할 재료 종류
	//	return	:	재료 위치, 없으면 -1
	//----------------------------------------------------------------------------------------------------------
	protected int FindMaterialInfo( List<MaterialInfo> list, MaterialInfo materialInfo, NeedCraftType type = NeedCraftType.Item )
	{
		// Linear scan that returns the first index matching under the rule chosen by type. For
		// Item and Card, the probe's ItemInfo or CardInfo must be non-null whenever a list entry
		// has one. None matches grade, rank and level together, and Karma returns the first Karma
		// entry. An empty list returns -1.
		for( int i = 0; i < list.Count; i++ )
		{
			switch( type )
			{
			case NeedCraftType.Item:
				if( list[i].ItemInfo != null && list[i].ItemInfo.ItemlID == materialInfo.ItemInfo.ItemlID )
					return i;
				break;
			case NeedCraftType.Card:
				if( list[i].CardInfo != null && list[i].CardInfo.CardID == materialInfo.CardInfo.CardID )
					return i;
				break;
			case NeedCraftType.Karma:
				if( list[i].MaterialType == NeedCraftType.Karma )
					return i;
				break;
			case NeedCraftType.None:
				if( list[i].CardGrade == materialInfo.CardGrade && list[i].CardRank == materialInfo.CardRank && list[i].CardLevel == materialInfo.CardLevel )
					return i;
				break;
			}
		}
		
		return -1;
	}
	//----------------------------------------------------------------------------------------------------------
	//	desc	:	재료 아이콘 이름
	//	param	:	materialInfo - 재료 정보
	//	return	:	아이콘 이름
	//----------------------------------------------------------------------------------------------------------
	protected string GetMaterialIconName( MaterialInfo materialInfo )
	{
		// Item needs a non-null ItemInfo. Card icons are named by grade, taken from CardInfo.Grade
		// when an exact card is set and otherwise from CardGrade, so grade 4 gives
		// Thumbnail_grade_4. Any type other than Item, Card or Karma gives "none".
		switch( materialInfo.MaterialType )
		{
		case NeedCraftType.Item:
			return materialInfo.ItemInfo.Thumbnail;
		case NeedCraftType.Card:
			return materialInfo.CardInfo != null ? "Thumbnail_grade_" + materialInfo.CardInfo.Grade : "Thumbnail_grade_" + materialInfo.CardGrade;
		case NeedCraftType.Karma:
			return "Thumbnail_70002";
		default:
			return "none";
		}
	}
	
	/// <summary>
	/// 카드 조건 별 카드 리스트를 리턴해줍니다.
	/// </summary>
	protected List<InventoryData> GetMaterialCardListFromInventory( List<MaterialInfo> list )
	{
		List<InventoryData> resultList = new List <InventoryData>();
		// Card inventory is copied into a dictionary keyed by inventory key; Dictionary.Add throws
		// if a key repeats.
		Dictionary<long, InventoryData> invenList = new Dictionary<long, InventoryData>();
		
		foreach (var i in RO_Card.GetInventorys(0))
			invenList.Add(i.Key, i.Value);
		
		for (int i = 0; i < list.Count; i++)
		{
			// Each card requirement scans the whole inventory; non-card requirements add nothing.
			if( list[i].MaterialType == NeedCraftType.Card )
			{
				foreach (var inven in invenList)
				{
					if( list[i].MaterialType != NeedCraftType.Card )
						continue;
					
					if( list[i].CardInfo != null )
					{
						if( list[i].CardInfo.CardID != inven.Value.GetCardInfo().CardID )
							continue;
					}
					else
					{
						// With no exact card set, grade 0 accepts every grade.
						if( list[i].CardGrade > 0 )
						{	
							if( list[i].CardGrade != inven.Value.GetCardInfo().Grade )
								continue;
						}
					}
					
					// Rank and level are minimums: a requirement of rank 2, level 5 accepts a card
					// of rank 4, level 5 but not one of rank 1.
					if( list[i].CardRank > 0 )
					{
						if( list[i].CardRank > inven.Value.Rank )
							continue;
					}
					
					if( list[i].CardLevel > inven.Value.Lv )
						continue;
					
					// Contains keeps a card listed once even when it meets several requirements;
					// the list is not capped at Amount.
					if( CheckSpecialCondition( inven.Value ) && resultList.Contains( inven.Value ) == false )
						resultList.Add( inven.Value );
				}
			}
		}
		
		return resultList;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 충족 여부 확인(시퀀스 변경)
	//	param	:	list - 재료 정보 리스트
	//	return	:	재료 충족 여부
	//----------------------------------------------------------------------------------------------------------
	protected bool CheckToHaveMaterial( List<MaterialInfo> list )
	{
		Dictionary<int, ItemData> itemList	= new Dictionary<int, ItemData>();
		Dictionary<long, InventoryData> invenList = new Dictionary<long, InventoryData>();
		
		// The item store is keyed by ItemID, so two entries sharing an ItemID would make Add
		// throw.
		foreach( var item in DB_Character.O.Items )
			itemList.Add( item.Value.GetItemData().ItemID, item.Value.GetItemData() );
		
		foreach (var i in RO_Card.GetInventorys(0))
			invenList.Add(i.Key, i.Value);
		
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].MaterialType == NeedCraftType.Item)
			{
				// An item requirement with no table row is skipped rather than failing the check.
				if (list[i].ItemInfo == null) continue;

				// A missing item, or an ItemCount below Amount, fails the whole check at once.
				if( itemList.ContainsKey((int)list[i].ItemInfo.ItemlID) == false )
				{
					return false;
				}
				
				if( itemList[(int)list[i].ItemInfo.ItemlID].ItemCount < list[i].Amount )
				{
					return false;
				}
			}
			else
			{ 
				// Karma and other types get no check here, so they never make the result false.
				if( list[i].MaterialType == NeedCraftType.Card )
				{
					// Local countdown: each qualifying card takes one off, and the scan stops once
					// the need is met. Amount 3 with only two qualifying cards leaves 1 and
					// returns false.
					int _amount = list[i].Amount;
					
					foreach (var inven in invenList)
					{
						if( _amount <= 0 )
							break;
						
						if( list[i].CardInfo != null )
						{
							if( list[i].CardInfo.CardID != inven.Value.GetCardInfo().CardID )
								continue;
						}
						else if( list[i].CardGrade > 0 )
						{
							if( list[i].CardGrade != inven.Value.GetCardInfo().Grade )
								continue;
						}
						
						if( list[i].CardRank > 0 )
						{
							if( list[i].CardRank > inven.Value.Rank )
								continue;
						}
						
						if( list[i].CardLevel > inven.Value.Lv )
							continue;
						
						// 상태 체크
						if( CheckSpecialCondition( inven.Value ))
						{
							_amount--;
						}
					}
					
					if( _amount > 0 )
						return false;
				}
			}
		}
		
		// Reached only when every item and card requirement is covered; an empty list also gives
		// true.
		return true;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 카드 리스트에서 가지고 있는 재료 갯수 확인
	//	param	:	materialInfo - 재료 정보
	//	return	:	보유 중인 재료 갯수
	//----------------------------------------------------------------------------------------------------------
	protected long GetHavingMaterialCount( MaterialInfo materialInfo )
	{
		// Items here are keyed by item.Value.ID cast to int, and the lookup below uses
		// ItemInfo.ItemlID.
		Dictionary<int, ItemData> itemList = new Dictionary<int, ItemData>();
		
		// 리스트를 하나로 만듭니다.
		foreach( var item in DB_Character.O.Items )
			itemList.Add( (int)item.Value.ID, item.Value.GetItemData() );
		
		Dictionary<long, InventoryData> invenList = new Dictionary<long, InventoryData>();
		// 리스트를 하나로 만듭니다.
		foreach (var i in RO_Card.GetInventorys(0))
			invenList.Add(i.Key, i.Value );
		
		if( materialInfo.MaterialType == NeedCraftType.Item )
		{
			// A null row or an item the player lacks falls through to return 0.
			if( materialInfo.ItemInfo != null && itemList.ContainsKey( (int)materialInfo.ItemInfo.ItemlID ))
			{
				return itemList[(int)materialInfo.ItemInfo.ItemlID].ItemCount;
			}
		}
		else if( materialInfo.MaterialType == NeedCraftType.Card )
		{
			// Counts every qualifying card with no early stop, so the result can exceed Amount.
			// The filter is the same one CheckToHaveMaterial uses.
			long _amount = 0;
			
			foreach (var inven in invenList)
			{
				if( materialInfo.CardInfo != null )
				{
					if( materialInfo.CardInfo.CardID != inven.Value.GetCardInfo().CardID )
						continue;
				}
				else
				{
					if( materialInfo.CardGrade > 0 )
					{	
						if( materialInfo.CardGrade != inven.Value.GetCardInfo().Grade )
							continue;
					}
				}
				
				if( materialInfo.CardRank > 0 )
				{
					if( materialInfo.CardRank > inven.Value.Rank )
						continue;
				}
				
				if( materialInfo.CardLevel > inven.Value.Lv )
					continue;
				
				if( CheckSpecialCondition( inven.Value ) )
				{
					_amount++;
				}
			}
			
			return _amount;
		}
		else if( materialInfo.MaterialType == NeedCraftType.Karma )
		{
			// Karma is read from the character's main data, not from the stores built above.
			return DB_Character.O.GetCharacterRefMainData().Karma;
		}
		
		return 0;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 카드 조건 확인 - 인벤이나 덱 체크
	//	param	:	data - 카드 정보
	//	return	:	조건 충족 여부
	//----------------------------------------------------------------------------------------------------------
	protected bool CheckSpecialCondition( InventoryData data )
	{
		// Returns true only for a card that is free to spend. It must not be flagged as deck or
		// locked, not be reported by DeckUtil.IsInDeck, not have cost 99, not be of Artifact,
		// Elemental or Material type, and not be of Duration, Season or StackDuration duration
		// type.
		if( data.IsDeck || data.IsLock )
			return false;
		
		if( DeckUtil.IsInDeck(data.Idx) )
			return false;
		
		if( data.GetCardInfo().Cost == 99 )
			return false;
		
		if( data.GetCardInfo().ItemType == ItemType.Artifact )
			return false;
		
		if( data.GetCardInfo().ItemType == ItemType.Elemental )
			return false;
		
		if( data.GetCardInfo().ItemType == ItemType.Material )
			return false;
		
		if( data.GetCardInfo().DurationType == DurationType.Duration )
			return false;
		
		if( data.GetCardInfo().DurationType == DurationType.Season )
			return false;
		
		if( data.GetCardInfo().DurationType == DurationType.StackDuration )
			return false;
		
		return true;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	남은 시간
	//	param	:	없음
	//	return	:	남은 시간
	//----------------------------------------------------------------------------------------------------------
	protected TimeSpan GetRestTime()
	{
		// Clamped at zero once ServerTime reaches _endTime. For example, an end of 10:05 with a
		// server time of 10:00 gives five minutes. While _endTime keeps its MaxValue default, the
		// span is very large.
		return _endTime <= DB_Result.I.ServerTime ? new TimeSpan(0, 0, 0) : _endTime - DB_Result.I.ServerTime;
	}

	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	선택 카드 아이디 확인
	//	param	:	없음
	//	return	:	선택 카드 아이디들
	//----------------------------------------------------------------------------------------------------------
	protected string GetSelectedCardIds( List<int> list )
	{
		// Joins ids with commas: [5, 8, 13] gives "5,8,13", and null or empty gives an empty
		// string.
		string selectedCardIds = string.Empty;
		
		if( list != null && list.Count > 0 )
		{
			selectedCardIds = list[0].ToString();
			
			for( int i = 1; i < list.Count; i++ )
			{
				selectedCardIds = string.Format( "{0},{1}", selectedCardIds, list[i] );
			}
		}
		
		return selectedCardIds;
	}
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	부모 - 제작 리스트 팝업 닫기
	//	param	:	없음
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected void CloseCraftPopup()
	{
		// caller 에서 부모 찾아와서 팝업 닫기
		unitDCraftPopup parent = _caller.GetComponent<unitDCraftPopup>();
		
		// _caller must be assigned first, and the popup closes only if _caller carries a
		// unitDCraftPopup component.
		if( parent != null )
		{
			parent.MsgClickClose();
		}
	}
	#region INTERFACE
	/// <summary>
	/// 컨펌 팝업에서 Yes 버튼을 눌렀을 때, 제작을 진행하도록 한다.
	/// </summary>
	public abstract void CallbackFromConfirmPopup( bool result, List<int> list );
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 하우스 UDP 수신 처리
	//	param	:	winHouseID - 제작 하우스 아이디
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	public abstract void UpdateHouseIconAndMaterial( HouseID winHouseID );
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 버튼 실행
	//	param	:	없음
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	public abstract void MsgClickBtn();
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	진행 바
	//	param	:	없음
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected abstract void SetProgress();
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 버튼
	//	param	:	state - 제작 단계
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected abstract void SetCraftButton( CRAFT_STATE state );
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 표시
	//	param	:	list - 재료 리스트
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected abstract void SetMaterialUI( List<MaterialInfo> list );
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	제작 완료시 완료 인터페이스 발송
	//	param	:	selectedCardList - 선택 카드 목록
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected abstract void CallbackCraft( List<int> selectedCardList );
	//----------------------------------------------------------------------------------------------------------
	//	date	:	2016.02.15
	//	desc	:	재료 확인 팝업 생성
	//	param	:	id - 제작 시작 아이디
	//	return	:	없음
	//----------------------------------------------------------------------------------------------------------
	protected abstract void SetCraftConfirmPopup( Guid id );
	#endregion
	
	/// <summary>
	/// The object whose unitDCraftPopup CloseCraftPopup looks up.
	/// </summary>
	protected GameObject _caller;
	protected string _func;
	/// <summary>
	/// End of the craft, read by GetRestTime; it stays MaxValue until a subclass sets it.
	/// </summary>
	protected DateTime _endTime = DateTime.MaxValue;
	
	protected int _landmarkID;
	
	protected DateTime timer = DateTime.MinValue;
	
	protected CRAFT_STATE craftState;
	
	protected bool isValid;
	protected bool isSet;
	
	protected HouseID _winHouseId = HouseID.Max;
	
	/// <summary>
	/// Requirement list that subclasses hand to the material checks and SetMaterialUI.
	/// </summary>
	protected List<MaterialInfo> materialItemList;
	protected List<int> _listSelectedCardID;
}
