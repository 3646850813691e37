/*
 * Builds filtered, ordered card lists from the player's card inventory. CardSync regroups the
 * cards by item type name into Items and resets the filter fields. SortByOption applies a type,
 * attribute and sort choice plus rules chosen by the caller layout, then writes the result to
 * SortItems. Cards set apart by the deck rules go to a second list that is placed ahead of the
 * others. Init must run before CardSync can index Items, and CardSync calls it when Items is
 * empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorvaria.Japan;
using Mosframe.Linq;
using SSL;


	public class 	sslSortCards 
	{
		/// <summary>
		/// With Max, or any value that has no case in the final switch, the lists stay in CardID
		/// order.
		/// </summary>
		public CardSort						_sort = CardSort.Max;
		public Table.Enumerations.ItemType	_type;
		public Table.Enumerations.HolyID	_holy;

		public Dictionary<string,List<InventoryData>>	Items = new Dictionary<string, List<InventoryData>>();
		public 			List<InventoryData>				SortItems = new List<InventoryData>();

		private	List<InventoryData>			collection = new List<InventoryData>();
		private	List<InventoryData>			collection_InDeck = new List<InventoryData>();

		// ////////////////////////////////////////////

		public	sslSortCards(){}

		// ////////////////////////////////////////////

		public	void	Init()
		{
			// Creates an empty list for each ItemType from None up to, but not including, the
			// value 8, keyed by the enum's ToString name, which is the key form CardSync uses.
			var maxItem = 8;
			for ( var loop=Table.Enumerations.ItemType.None; loop<(Table.Enumerations.ItemType)maxItem; ++loop ){
				Items[loop.ToString ()] = new List<InventoryData>();
			}
		}

		public	void	CardSync()
		{
			if ( Items == null || Items.Count == 0 ){
				Init ();
			}

			// Lists are emptied rather than replaced, so the keys stay and the same list objects
			// are refilled.
			foreach ( var item in Items ){
				item.Value.Clear();
			}

			/// ---------------------------------------
			foreach ( KeyValuePair<long,InventoryData> kv in RO_Card.GetInventorys(0) ){
				var type = kv.Value.GetItemType;
				// A card whose item type name was not created by Init has no key here, and the
				// indexer throws.
				Items[type.ToString ()].Add ( kv.Value );
			}
			/// ---------------------------------------

			_type = Table.Enumerations.ItemType.None;
			_holy = Table.Enumerations.HolyID.None;
			_sort = CardSort.Max;
		}

		public	void	SortByOption( Table.Enumerations.ItemType type, Table.Enumerations.HolyID holy, CardSort sort, eLayOutInst callerLayout, unitDCardSelect.UseType useType = unitDCardSelect.UseType.None, long baseCardInvenIdx = 0, int selectDeckTab = 0, Dictionary<DeckSlotNum,long> DIC_EDITED_DECK = null, int craftID = 0 )
		{
			_type = type;
			_holy = holy;
			_sort = sort;

			collection.Clear();
			collection_InDeck.Clear();

			/// ---------------------------------------

			foreach ( KeyValuePair<long,InventoryData> kv in RO_Card.GetInventorys(0) ){
				var inventoryData  = kv.Value;

				// ItemType.Max selects every type; HolyID.None below likewise turns off the
				// attribute filter, and a card with no table entry skips that filter.
				if ( _type != Table.Enumerations.ItemType.Max && _type != inventoryData.GetItemType ){
					continue;
				}

				/// カード属性検索
				var cardInfo = CT_CardInfos.I[inventoryData.CardID];
				if ( cardInfo != null && _holy != Table.Enumerations.HolyID.None ){
					if ( cardInfo.HolyID != _holy ){
						continue; /// 属性不一致
					}
				}

				/// 残り時間のSort指定なのに残り時間ないカード
				if (( _sort == CardSort.RestTime_FromHigh || _sort == CardSort.RestTime_FromLow ) && SSLUtil.IsTimeLimitCard( inventoryData ) == false ){
					continue;
				}


				/// 状態別に対象になるかを見る
				var layoutInstance = callerLayout;
				switch ( layoutInstance ){
					case eLayOutInst.Deck:
					{
						// Cards whose inventory index appears among the edited deck's values go to
						// collection_InDeck and are listed first in SortItems; with no dictionary,
						// every card that passed the filters goes to the main list.
						if ( DIC_EDITED_DECK != null ){
							var isInDeck = false;
							foreach (int deckCardInvenIdx in DIC_EDITED_DECK.Values ){
								if ( deckCardInvenIdx == inventoryData.Idx ){
									isInDeck = true;
									break;
								}
							}

							if ( isInDeck ){
								/// デッキ編成画面でデッキ編成に置いているカード
								collection_InDeck.Add ( inventoryData );
								continue;
							}
						}
					}
					break;

					case eLayOutInst.Enchant:
					{
						// As enchant base, deck cards are not dropped but moved to
						// collection_InDeck, after Artifact, Elemental, fully maxed, grade 0 and
						// time-limited cards have been removed.
						if ( useType == unitDCardSelect.UseType.Base ) {
							/// Enchant
							/// ペットと魂塚は対象外
							if ( inventoryData.GetItemType == Table.Enumerations.ItemType.Artifact || inventoryData.GetItemType == Table.Enumerations.ItemType.Elemental) {
								continue;
							}

							/// MAXLVしているものはベースにならない
							if (DeckUtil.IsMaxRank(inventoryData) && DeckUtil.IsMaxLevel(inventoryData)) {
								continue;
							}

							if (cardInfo != null && cardInfo.Grade == 0) {
								continue;
							}

							/// 期間限定カードは対象外
							if ( SSLUtil.IsTimeLimitCard( inventoryData ) == true ) {
								continue;
							}

							/// デッキに設定しているカードは対象外
							if ( DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
								/// デッキ編成画面でデッキ編成に置いているカード
								collection_InDeck.Add ( inventoryData );
								continue;
							}
						}
						else if ( useType == unitDCardSelect.UseType.Material ) {
							/// Enchant
							/// 選択したベースは対象外
							if ( baseCardInvenIdx == inventoryData.Idx ){
								continue;
							}

							/// デッキに設定しているカードは対象外
							if ( DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
								continue;
							}

							// A rank-up card with AddRank above zero is kept only when the base
							// card is itself a rank-up card, and then goes to collection_InDeck so
							// it is listed ahead of other materials; the base index must exist in
							// DB_Character.O.Cards.
							if ( inventoryData.GetCardInfo().RankUpCardFlag && cardInfo.AddRank > 0 ) {
								{
									if ( CT_CardInfos.I[DB_Character.O.Cards[baseCardInvenIdx].CardID].RankUpCardFlag == false ) {
										continue;
									}
								}
								
								collection_InDeck.Add ( inventoryData );

								/// イベントランクアップカードしか残らぬ
								continue;
							}

							/// 期間限定カードは対象外
							if ( SSLUtil.IsTimeLimitCard( inventoryData ) == true ) {
								continue;
							}
						}
					}
					break;

					case eLayOutInst.Evolution:
					{
						if ( useType == unitDCardSelect.UseType.Base ) {
							/// Evolution
							if ( inventoryData.GetEvoFlag == 0 ) {
								/// 進化条件を満たしていない
								continue;
							}
								
							/// デッキに設定しているカードは対象外
							if (DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
								/// デッキ編成画面でデッキ編成に置いているカード
								collection_InDeck.Add ( inventoryData );
								continue;
							}

							/// 期間限定カードは対象外
							if ( SSLUtil.IsTimeLimitCard ( inventoryData ) == true ) {
								continue;
							}
						}
						else if ( useType == unitDCardSelect.UseType.Material ) {
							/// ベースは対象外
							if ( baseCardInvenIdx == inventoryData.Idx ) {
								continue;
							}

							/// デッキに設定しているカードは対象外
							if ( DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
								continue;
							}

							/// ベースカードとに設定している素材カードは対象外
							var card01Info = CT_CardInfos.I [ DB_Character.O.Cards [baseCardInvenIdx].CardID ];

							var evoData = CT_EvolutionInfos.I [ card01Info.EvolutionID ];

							// The match is on the decimal text: with Material01 123, a CardID of
							// 41230 passes and 41320 does not.
							if ( !inventoryData.CardID.ToString().Contains(evoData.Material01.ToString())) {
								continue;
							}
						}
					}
					break;

					// Sale and Craft share the same exclusions of deck, locked and non-sellable
					// cards; Craft adds the recipe's requirements below.
					case eLayOutInst.Sale:
					{
						/// デッキに設定しているカードは対象外
						if ( DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
							continue;
						}

						/// ロックカードは対象外
						if ( inventoryData.IsLock ){
							continue;
						}

						/// 売却フラグを見る
						if ( cardInfo.SellFlag == false ){
							continue;
						}
					}
					break;

					case eLayOutInst.Craft:
					{
						/// デッキに設定しているカードは対象外
						if ( DeckUtil.IsInDeck ( inventoryData.Idx ) ) {
							continue;
						}

						/// ロックカードは対象外
						if ( inventoryData.IsLock ){
							continue;
						}

						/// 売却フラグを見る
						if ( cardInfo.SellFlag == false ){
							continue;
						}

						var craft = CT_CraftInfos.I[craftID];
						// Each recipe field set to 0 or HolyID.None is ignored; Grade and Level
						// must match exactly, Rank and Tier act as minimums, and MaterialID is
						// compared with the item type's integer value. Without a recipe row only
						// the shared exclusions apply.
						if ( craft != null ){
							if ( craft.MaterialID != 0 && craft.MaterialID != (int)inventoryData.GetItemType ){
								continue;
							}
							if ( craft.Holy != Table.Enumerations.HolyID.None && craft.Holy != inventoryData.GetCardInfo().HolyID ){
								continue;
							}
							if ( craft.Grade != 0 && craft.Grade != inventoryData.GetRare ){
								continue;
							}
							if ( craft.Rank != 0 && craft.Rank > inventoryData.Rank ){
								continue;
							}
							if ( craft.Level != 0 && craft.Level != inventoryData.GetLevel ){
								continue;
							}

							if ( craft.Tier != 0 && craft.Tier > inventoryData.GetCardInfo().Tier ){
								continue;
							}

							// GroupID is matched like the evolution material, as a substring of
							// the card ID's decimal text.
							if ( craft.GroupID != 0 ){
								if ( !inventoryData.CardID.ToString().Contains(craft.GroupID.ToString() )){
									continue;
								}
							}
						}
					}
					break;
				}

				/// 一致しているのならリストに入れる
				collection.Add ( inventoryData );
			}

			/// ---------------------------------------

			IEnumerable<InventoryData> q  = collection.AsQueryable ();
			IEnumerable<InventoryData> q2 = collection_InDeck.AsQueryable ();

			// Both lists are ordered by CardID first; the switch below then orders by the chosen
			// key.
			q =	q.OrderBy(p => p.CardID);
			q2 = q2.OrderBy(p => p.CardID);

			switch ( _sort ){
				case CardSort.RegDate_FromOld:{
					q  = q.OrderBy (p => p.GetRegDate );
					q2 = q2.OrderBy (p => p.GetRegDate );
				}
				break;

				case CardSort.RegDate_FromNew:{
					q  = q.OrderByDescending (p => p.GetRegDate );
					q2 = q2.OrderByDescending (p => p.GetRegDate );
				}
				break;

				case CardSort.Rare_FromDown:{
					q  = q.OrderBy (p => p.GetRare );
					q2 = q2.OrderBy (p => p.GetRare );
				}
				break;

				case CardSort.Rare_FromUp:{
					q  = q.OrderByDescending(p=>p.GetRare);
					q2 = q2.OrderByDescending(p=>p.GetRare);
				}
				break;

				case CardSort.HP_FromLow:{
					q  = q.OrderBy (p => p.GetHP );
					q2 = q2.OrderBy (p => p.GetHP );
				}
				break;

				case CardSort.HP_FromHigh:{
					q  = q.OrderByDescending (p => p.GetHP );
					q2 = q2.OrderByDescending (p => p.GetHP );
				}
				break;

				case CardSort.ATK_FromLow:{
					q  = q.OrderBy (p => p.GetATK );
					q2 = q2.OrderBy (p => p.GetATK );
				}
				break;

				case CardSort.ATK_FromHigh:{
					q  = q.OrderByDescending (p => p.GetATK );
					q2 = q2.OrderByDescending (p => p.GetATK );
				}
				break;

				case CardSort.COST_FromLow:{
					q  = q.OrderBy (p => p.GetCost );
					q2 = q2.OrderBy (p => p.GetCost );
				}
				break;

				case CardSort.COST_FromHigh:{
					q  = q.OrderByDescending (p => p.GetCost );
					q2 = q2.OrderByDescending (p => p.GetCost );
				}
				break;

				case CardSort.LEVEL_FromLow:{
					q  = q.OrderBy (p => p.GetLevel );
					q2 = q2.OrderBy (p => p.GetLevel );
				}
				break;

				case CardSort.LEVEL_FromHigh:{
					q  = q.OrderByDescending (p => p.GetLevel );
					q2 = q2.OrderByDescending (p => p.GetLevel );
				}
				break;

				case CardSort.RestTime_FromLow:{
					q  = q.OrderBy (p => p.ExpireTime );
					q2 = q2.OrderBy (p => p.ExpireTime );
				}
				break;

				case CardSort.RestTime_FromHigh:{
					q  = q.OrderByDescending (p => p.ExpireTime);
					q2 = q2.OrderByDescending (p => p.ExpireTime);
				}
				break;
			}

			// Clearing empties the old list object before SortItems is pointed at a new one, so
			// any other holder of the old reference sees it empty.
			SortItems.Clear();
			// The set-apart cards come first, followed by the main collection, each in its own
			// sorted order.
			SortItems = q2.ToList();

			foreach ( var item in q ){

				SortItems.Add ( item );
			}
		}
	}
