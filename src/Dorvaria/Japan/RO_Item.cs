/*
 * Stores one owned item stack: table item ID, amount and the amount before the last change. Static
 * helpers look items up in the current character's item collection by row index, item ID or
 * material type, where material type is resolved through CT_ItemInfos. GetItemData turns a row
 * into an ItemData; for timed items it reads the amount as seconds and derives an expiry time from
 * it.
 */
using System;
using System.Linq;
using Mosframe;
using Table;

namespace Dorvaria.Japan
{
    [Serializable]
    public class RO_Item : DB_Base.Row
    {
        [xTableLink(typeof(CT_ItemInfos), "ItemlID")]
        [xFieldName("Name")]
        public xXorInt ID = 0;
        public xXorLong Value = 0;
        [xFieldName("OldCount")]
        public xXorLong OldValue = 0;
        public DateTime Created = DateTime.MinValue;
        public DateTime Modified = DateTime.MinValue;

        public RO_Item() { }

        /// <summary>
        /// Wraps Value; the setter first copies the old amount into OldValue, so only the single
        /// previous amount is kept.
        /// </summary>
        public long Count
        {
            get { return Value; }
            set 
            {
                OldValue = Value;
                Value = value;
            }
        }

        public static RO_Item GetItem(long Idx)
        {
            RO_Item row = null;
            // Returns null when the character owns no item with that row index.
            DB_Character.O.Items.TryGetValue(Idx,out row);
            return row;
        }

        /// <summary>
        /// Returns one row with that item ID even if several exist; GetItemsFromID returns them
        /// all.
        /// </summary>
        public static RO_Item GetItemFromID(int ItemID)
        {
            return DB_Character.O.Items.Find("ID",ItemID);
        }

        public static System.Collections.Generic.List<RO_Item> GetItemsFromID(int ItemID)
        {
            return DB_Character.O.Items.Finds("ID", ItemID);
        }
        /// <summary>
        /// Counts only the single row GetItemFromID returns; GetItemsCount sums the amounts across
        /// all rows with that ID.
        /// </summary>
        public static int GetItemCount(int ItemID)
        {
            RO_Item row = GetItemFromID(ItemID);
            if (row == null)
                return 0;
            return (int)row.Count;
        }

        public static int GetItemsCount(int ItemID)
        {
            return (int)GetItemsFromID(ItemID).Sum(i => i.Count);
        }

        /// <summary>
        /// Counts rows, not amounts: three charm rows give 3 whatever each Count is.
        /// </summary>
        public static int GetCharmItemCount(int ItemID)
        {
            return GetItemsFromID(ItemID).Count;
        }

        /// <summary>
        /// Walks the item info table and returns the first owned item whose material type matches,
        /// or null when none is owned.
        /// </summary>
        public static RO_Item GetItem(Table.Enumerations.MaterialType MaterialType)
        {
            foreach (CT_ItemInfos.Row row in CT_ItemInfos.I.Values)
            {
                if (MaterialType == row.MaterialType)
                {
                    var item = GetItemFromID((int)row.ItemlID);
                    if (item != null)
                        return item;
                }
            }

            return null;
        }

		/// <summary>
		/// Collects every owned row for every item ID of that material type.
		/// </summary>
		public static System.Collections.Generic.List<RO_Item> GetItems(Table.Enumerations.MaterialType MaterialType)
        {
            var rows = new System.Collections.Generic.List<RO_Item>();

            foreach (CT_ItemInfos.Row row in CT_ItemInfos.I.Values)
            {
                if (MaterialType == row.MaterialType)
                {
                    rows.AddRange(DB_Character.O.Items.Finds("ID",row.ItemlID));
                }
            }

            return rows;
        }

        /// <summary>
        /// Sums the amounts of all rows GetItems returns; 0 when none are owned.
        /// </summary>
        public static int GetItemCount(Table.Enumerations.MaterialType MaterialType)
        {
            int iCount = 0;

            var items = GetItems(MaterialType);
            foreach (var item in items)
            {
                iCount += (int)item.Count;
            }

            return iCount;
        }

        /// <summary>
        /// Builds the display data; for Duration and EquipDuration items Count is read as a number
        /// of seconds and turned into an expiry time, otherwise Count is the stack size.
        /// </summary>
        public ItemData GetItemData()
        {
            ItemData ret = new ItemData();
            CT_ItemInfos.Row lpRow = CT_ItemInfos.I[ID];

            ret.ItemIdx = Idx;
            ret.ItemID = (int)ID;

            if (lpRow.DurationType == Enumerations.DurationType.Duration || lpRow.DurationType == Enumerations.DurationType.EquipDuration)
            {
                // Charms take their start time from their charm-slot record when equipped, or from
                // current server time when not.
                if (lpRow.MaterialType == Enumerations.MaterialType.Charm)
                {
                    var charm = DB_Character.O.Charm.Find("ItemIdx", Idx);
					if (charm != null)
                    {
						// Expiry is the charm record's Modified time plus Count seconds; SlotIndex
						// is parsed with int.Parse, which throws if it is not numeric.
						ret.TimeRemaining = charm.Modified.AddSeconds((double)Count);
						ret.Count = Count;
						ret.SlotNum = int.Parse(charm.SlotIndex); 
                    }
					else
					{
						// An unequipped charm expires Count seconds after now, so its remaining
						// time stays at the full duration.
						ret.TimeRemaining = DB_Result.I.ServerTime.AddSeconds((double)Count);
						ret.Count = Count;
						ret.SlotNum = 0; 						
                    }
                }
                else
                {
                    // Other timed items run from Created. Example: Count 3600 expires one hour
                    // after the item was created.
                    ret.TimeRemaining = Created.AddSeconds((double)Count);
                }
                // A timed item shows as one item while unexpired and zero once expired, whatever
                // its Count.
                if (SSLUtil.IsExpiredItem(ret) == false)
                {
                    ret.ItemCount = 1;
                }
                else
				{
                    ret.ItemCount = 0;
				}
            }
            else
            {
                // Untimed items show their full amount and carry no expiry.
                ret.ItemCount = (int)Count;
                ret.TimeRemaining = System.DateTime.MinValue;
            }

            return ret;
        }

        /// <summary>
        /// Returns null instead of throwing when the index is not owned.
        /// </summary>
        public static ItemData GetItemData(long Idx)
        {
            if (!DB_Character.O.Items.ContainsKey(Idx))
                return null;
				
			return DB_Character.O.Items[Idx].GetItemData();
        }
    }
}
