/*
 * Keeps the per-material craft recipe table and checks whether a craft can start. CheckMaterials
 * gathers every row that shares a CraftID. It tests each Item material against the held RO_Item
 * count and each Card material against the cards the caller placed. The result maps row Index to
 * the item's Idx or the placed card value, and any unmet requirement returns null instead of a
 * partial map.
 */
namespace Dorvaria.Japan
{
	using System;
	using System.Collections.Generic;
	using Mosframe;
	using SSL;

    [xUnityObjectTableRow(typeof(CT_CraftInfos.Row))]
	public class CT_CraftInfos : CT_Base
	{
        public static CT_CraftInfos I;

        //-------------------------------------------------------------
        public CT_CraftInfos()
        {
        }

        //-------------------------------------------------------------
        protected override void Awake()
        {
            base.Awake();
            if (I == null)
            {
                I = this;
            }
        }

        //-------------------------------------------------------------
        new public Row this[long Key]
        {
            get
            {
                return ((Row)(base[Key]));
            }
        }

        //-------------------------------------------------------------
        public Dictionary<int, long> CheckMaterials(int craftID, Dictionary<long, long> setCard)
        {
            List<CT_CraftInfos.Row> row_list = CT_CraftInfos.I.Finds<CT_CraftInfos.Row>("CraftID", craftID);

            Dictionary<int, long> materials = new Dictionary<int, long>();

            for (int i = 0; i < row_list.Count; i++)
            {
                switch(row_list[i].MaterialType)
                {
                    case eCraftMaterialType.Item:
                        {
                            RO_Item item = RO_Item.GetItemFromID(row_list[i].MaterialID);
                            // Fails when the item is missing or held in fewer than Value; for
                            // example, Value 3 with Count 2 returns null.
                            if (item == null || item.Count <= 0 || item.Count < row_list[i].Value)
                            {
                                return null;
                            }

                            // Keyed by row Index, so two rows with the same Index would make Add
                            // throw.
                            materials.Add((int)row_list[i].Index, item.Idx);
                        }
                        break;
                    case eCraftMaterialType.Card:
                        {
                            // A null or empty card map fails any recipe with a Card row, before
                            // its slot is even checked.
                            if (setCard == null || setCard.Count == 0)
                            {
                                return null;
                            }

                            // A Card row whose Index is absent from setCard is skipped rather than
                            // failed, and it adds no entry.
                            if (setCard.ContainsKey(row_list[i].Index))
                            {
                                // A zero value counts as no card: {7: 0} returns null, while {7:
                                // 900} stores 900 under key 7.
                                if (setCard[row_list[i].Index] == 0)
                                {
                                    return null;
                                }

                                materials.Add((int)row_list[i].Index, setCard[row_list[i].Index]);
                            }
                        }
                        break;
                }
            }

            // Empty, not null, when no rows match craftID.
            return materials;
        }
        
        [Serializable]
        new public class Row : CT_Base.Row
        {
            public xXorLong Index;
            public xXorInt CraftID;
            [xLocalization]
            public string Name;
            public eCraftMaterialType MaterialType;
            public xXorInt MaterialID;
            public Table.Enumerations.HolyID Holy;
            public xXorInt Grade;
            public xXorInt Rank;
            public xXorInt Level;
            public xXorInt Tier;
            public xXorInt GroupID;
            public xXorInt Value;
            [xLocalization]
            public string Description;
        }
	}
}
