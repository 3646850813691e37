/*
 * Row for one equipped charm slot: the slot number is stored as a string under "Name" and the
 * equipped item's Idx under "Count". Its helpers read DB_Character.O.Charm and
 * DB_Character.O.Items to map items to slots and to build ItemData for each filled slot. For
 * duration items, the item's Count is turned into an expiry time measured from the slot's Modified
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mosframe;
using Table;
using static Table.Enumerations;
using SSL;

namespace Dorvaria.Japan
{
	[Serializable]
	public class RO_Charm : DB_Base.Row
	{
		[xFieldName("Name")]
		public string SlotIndex = string.Empty;
		[xFieldName("Count")]
		public xXorLong ItemIdx = 0;
		public DateTime Created = DateTime.MinValue;
		public DateTime Modified = DateTime.MinValue;

		public RO_Charm()
		{

		}
		
		public static ItemSlotNum GetSlotIndex(long itemIdx)
		{
			RO_Charm row = DB_Character.O.Charm.Find("ItemIdx", itemIdx);
			
			ItemSlotNum index = ItemSlotNum.None;
			
			// SlotIndex is parsed with int.Parse, so text that is not numeric throws
			// FormatException; the None default is always overwritten when parsing succeeds.
			index = (ItemSlotNum) int.Parse(row.SlotIndex);
			
			return index;
		}
		
		
		public static Dictionary<ItemSlotNum, ItemData> GetEquipItems()
		{
			var items = new Dictionary<ItemSlotNum, ItemData>();
			
			foreach(var item in DB_Character.O.Charm)
			{
				// An ItemIdx of 0 marks an empty slot, and empty slots are left out.
				if (item.Value.ItemIdx == 0)
				{
					continue;
				}
				
				var charmItem = DB_Character.O.Items[(long)item.Value.ItemIdx];
				
				ItemData charm = charmItem.GetItemData();
				
				charm.SlotNum = int.Parse(item.Value.SlotIndex);
				
				// Dictionary.Add throws ArgumentException if two charm rows parse to the same slot
				// number.
				items.Add((ItemSlotNum)charm.SlotNum, charm);
				
			}
			
			return items;
		}
		
		
		public ItemData GetItemData()
		{
			RO_Item		item = DB_Character.O.Items[(long)this.ItemIdx];
			ItemData ItemData = new ItemData();
			ItemData.ItemIdx = item.Idx;
			ItemData.ItemID = (int)item.ID;
			//アイテムなのか装着アイテムは時間を返す。
			if(CT_ItemInfos.I[ItemData.ItemID].DurationType == DurationType.Duration || 
				CT_ItemInfos.I[ItemData.ItemID].DurationType == DurationType.EquipDuration)
			{
				// For duration-type items, Count holds seconds, not quantity. For example,
				// Modified at 12:00 with Count 3600 gives an expiry at 13:00, and the quantity is
				// fixed at 1.
				ItemData.ItemCount = 1;
				ItemData.TimeRemaining = this.Modified.AddSeconds(item.Count);
			}else{
				ItemData.ItemCount = (int)item.Count;
				// Items without a duration report their real count and use DateTime.MinValue as
				// "no expiry".
				ItemData.TimeRemaining = DateTime.MinValue;
			}
			ItemData.SlotNum = int.Parse(this.SlotIndex);
			return ItemData;
		}
	}
}
