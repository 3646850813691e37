/*
 * Sends a shop purchase request and applies its result. A caller takes an instance from
 * CreateInstance and fills it with one of the two SetParams overloads. When the response arrives,
 * OnResponseProcess checks the result code and maps each returned row for the current account.
 * GetShops turns a shop row's Type string into the SHOPS number that the first SetParams overload
 * switches on to choose the shop table holding the item Code. IsConsume is set only by the second
 * overload, and when it is true the response skips the mapping step.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_Data.Row))]
    public class RM_BuyShop : RM_Data
    {
        /// <summary>
        /// Values for the Category request parameter. SetParams tests the literal 1, which equals
        /// CASH, to decide which parameters are sent.
        /// </summary>
        public class CATEGORY
        {
            public const int CASH = 1;
            public const int POINT = 2;
        }
        /// <summary>
        /// Shop numbers that GetShops returns and the first SetParams overload switches on. CASH
        /// (0) has no case in that switch, because the Category 1 branch handles cash-shop lookups.
        /// </summary>
        public class SHOPS
        {
            public const int CASH = 0;
            public const int ITEM = 1;
            public const int BOX = 2;
            public const int POP = 3;
            public const int PLUSOPER = 4;
            public const int Deck = 5;
            public const int Soul = 6;
            public const int CRAFT = 7;
            public const int AP = 8;
        }

        /// <summary>
        /// Only the second SetParams overload sets this. When it is true, OnResponseProcess returns
        /// after the result-code check and maps no rows.
        /// </summary>
        private Boolean IsConsume;
        public static RM_BuyShop I;

        protected override void Awake()
        {
            base.Awake();
            // Only the first instance to wake is stored in I. Later instances still run but do not
            // replace it.
            if (RM_BuyShop.I == null)
            {
                RM_BuyShop.I = this;
            }
        }

        #region Api Getter
        public RM_BuyShop CreateInstance()
        {
            // Creates a fresh instance and registers one output item entry. The entry names that
            // instance's own GameObject and component type name, with AutoKey on and ClearList
            // off. OnResponseProcess later enumerates this same instance's rows.
            RM_BuyShop xInstance = (RM_BuyShop)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();
            {
                xObjectItem.Object = xInstance.gameObject;
                xObjectItem.Component = xInstance.GetType().Name;
                xObjectItem.Name = string.Empty;
                xObjectItem.AutoKey = true;
                xObjectItem.SubName = string.Empty;
                xObjectItem.ClearList = false;
            }
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        /// <summary>
        /// Looks up the item's Code in a shop table by Idx and sends it with Category and
        /// Signature. Example: Category 2, Shops 2 (BOX), Idx 5 sends the Code of DB_BoxShop row 5
        /// and Signature, but no Purchase. Category 1 takes the Code from DB_CashShop instead and
        /// also sends Purchase.
        /// </summary>
        public RM_BuyShop SetParams(int Category, int Shops, object Idx, object Purchase, object Signature)
        {
			this.Method.SetInParam("Category", Category, true);
            if (Category == 1)
            {
                // Idx becomes a long key through xConvert.ToInt64, and the row's Code is cast to
                // string. Shops is not read in this branch.
                this.Method.SetInParam("Code", (string)DB_CashShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                this.Method.SetInParam("Purchase", Purchase, true);
                this.Method.SetInParam("Signature", Signature, true);
            }
            else
            {
                // A Shops value with no case here, SHOPS.CASH included, sets no Code, and
                // Signature is still sent after the switch.
                switch (Shops)
                {
                    case (int)SHOPS.ITEM:
                        this.Method.SetInParam("Code", (string)DB_ItemShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.BOX:
                        this.Method.SetInParam("Code", (string)DB_BoxShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.POP:
                        this.Method.SetInParam("Code", (string)DB_PopShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.PLUSOPER:
                        this.Method.SetInParam("Code", (string)DB_PlusOperShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.Deck:
                        this.Method.SetInParam("Code", (string)DB_DeckShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.Soul:
                        this.Method.SetInParam("Code", (string)DB_SoulstoneShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.CRAFT:
                        this.Method.SetInParam("Code", (string)DB_CraftShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                    case (int)SHOPS.AP:
                        this.Method.SetInParam("Code", (string)DB_APShop.I[xConvert.ToInt64(Idx, 0L)].Code, true);
                        break;
                }
                this.Method.SetInParam("Signature", Signature, true);
            }
            return this;
        }

		/// <summary>
		/// Takes the Code as given, with no shop-table lookup. It sends Purchase for any Category
		/// and records isConsume for the response step.
		/// </summary>
		public RM_BuyShop SetParams(int Category, int Shops, string Code, string Purchase, string Signature, Boolean isConsume)
		{

            IsConsume = isConsume;
			this.Method.SetInParam("Category", Category, true);
			this.Method.SetInParam("Code", Code, true);
			this.Method.SetInParam("Purchase", Purchase, true);
			this.Method.SetInParam("Signature", Signature, true);
			return this;
		}

		/// <summary>
		/// A true result from the base handler ends processing. Otherwise an unlisted result code
		/// returns false, and each listed non-zero code returns true with nothing mapped. Only code
		/// 0 goes on to the IsConsume check and the mapping loop.
		/// </summary>
		protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method) == true) return true;

            int iResultCode = Method.ResultCode;

            // result_code
            switch(iResultCode)
            {
                default: return false;
                case 0    : break;
                case 10215:
                case 10216:
                case 10221:
                case 10222:
                case 10001:
                case 10010:
                case 10020:
                case 10202:
                case 10601:
                case 10701:
                case 20001:
                    return true;
            }

            if (IsConsume) return true;

            // Each response row is mapped under the current account's MID, read from DB_Account.
            foreach(KeyValuePair<long, object> xKeyValue in this)
            {
                Row xSource = (Row)xKeyValue.Value;
                DataMapping((long)DB_Account.I.MID, xSource);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Maps a shop row's Type string to a SHOPS number. Example: "BoxShop" returns 2
        /// (SHOPS.BOX). The match is case-sensitive, so only the lowercase "popshop" yields 3.
        /// "CashShop" and any unmatched type fall through to 0, the same value as SHOPS.CASH.
        /// </summary>
        public int GetShops(DB_Shop.Row row)
        {
            switch (row.Type)
            {
                case "CashShop":
                    break;
                case "ItemShop":
                    return 1;
                case "BoxShop":
                    return 2;
                case "popshop":
                    return 3;
                case "PlusOperShop":
                    return 4;
                case "DeckShop":
                    return 5;
                case "SoulstoneShop":
                    return 6;
                case "CraftShop":
                    return 7;
                case "ApShop":
                    return 8;
                default:
                    break;
            }
            return 0;
        }


    }
}
