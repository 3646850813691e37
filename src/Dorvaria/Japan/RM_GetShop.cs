/*
 * Requests one kind of shop's item list and routes the rows into the matching shop table.
 * CreateInstance picks the target table from a type string and registers two out objects. This
 * component receives the scalar fields, and the chosen shop table receives the item rows keyed by
 * "Idx". CreateInstance also copies that table's LastUpdateTime and records the table and the
 * current server time. SetParams then sends Latesttime only when the copied time is set. On
 * success, OnResponseProcess copies the two URLs into DB_CashShop and stamps the requested table
 * with the time recorded at creation.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_GetShop.Row))]
    public class RM_GetShop : RM_Base
    {
        public static RM_GetShop I;

        /// <summary>
        /// Integer values for the Category input; SetParams passes Category as given and does not
        /// check it against these.
        /// </summary>
        public class CATEGORY
        {
            public const int TYPE = 1;
            public const int TYPE_NAME = 2;
            public const int TYPE_CODE = 3;
        }

        /// <summary>
        /// Row type named in the class attribute; it adds nothing to DB_Shop.Row.
        /// </summary>
        [Serializable]
        public class Row : DB_Shop.Row 
        {
        }

        /// <summary>
        /// Filled from the response through the first out object, then copied to DB_CashShop on
        /// success.
        /// </summary>
        public string CallbackUrl = string.Empty;
        public string FinishPageUrl = string.Empty;

        /// <summary>
        /// Set by CreateInstance. When it is still null, a successful response stamps no table.
        /// </summary>
        private DB_Shop requestedShop;
        /// <summary>
        /// Server time taken when the call object was created, not when the response arrives.
        /// </summary>
        private DateTime requestServerTime;

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) return true;

            // Code 0 goes on to copy URLs and stamp the table. 10001, 10010, 10020 and 10601
            // return true but leave both the URLs and the stamp unchanged.
            switch (Method.ResultCode)
            {
                case 0:
                    break;
                case 10001: // lastupdatetime
                case 10010: // emptydata
                case 10020: // Appver
                case 10601: // Nickname
                    return true;
                default:
                    return false;
            }

            var assetdatetime = xTime.TimeToStringM(DB_Result.I.ServerTime); // 다운로드 받은 시간을 자른다.

            // The URLs go to DB_CashShop whichever shop type was requested.
            DB_CashShop.I.FinishPageUrl = FinishPageUrl;
            DB_CashShop.I.CallbackUrl = CallbackUrl;

            // The requested table's stamp moves only here, after code 0, so a failed request keeps
            // the old stamp for the next attempt.
            if (requestedShop != null) requestedShop.LastUpdateTime = requestServerTime;

            return true;
        }

        public RM_GetShop CreateInstance(string Type)
        {
            var method = (RM_GetShop)CreateBaseInstance();

            // 결과가 저장될 UnityObject를 지정한다.
            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = method.gameObject,
                Component = method.GetType().Name,
                Name = string.Empty,
                KeyName = string.Empty,
                SubName = string.Empty,
                ClearList = false
            };
            method.Method.OutObjects.Add(outobject1);

            var outobject2 = new xRemoteMethod.OutObjectInfo();
            // Captured before the switch, so each shop type gets the same creation time.
            method.requestServerTime = DB_Result.I.ServerTime;

            // Matching is exact and case-sensitive ("popshop" is lowercase). A type matching no
            // case leaves requestedShop null and LastUpdateTime as it was.
            switch (Type)
            {
                case "CashShop":
                    outobject2.Object = DB_CashShop.I.gameObject;
                    outobject2.Component = DB_CashShop.I.GetType().Name;
                    // The request takes the shop's old update time, and the shop's stamp is moved
                    // to the request's server time only once a successful response arrives.
                    method.LastUpdateTime = DB_CashShop.I.LastUpdateTime;
                    method.requestedShop = DB_CashShop.I;
                    break;
                case "ItemShop":
                    outobject2.Object = DB_ItemShop.I.gameObject;
                    outobject2.Component = DB_ItemShop.I.GetType().Name;
                    method.LastUpdateTime = DB_ItemShop.I.LastUpdateTime;
                    method.requestedShop = DB_ItemShop.I;
                    break;
                case "BoxShop":
                    outobject2.Object = DB_BoxShop.I.gameObject;
                    outobject2.Component = DB_BoxShop.I.GetType().Name;
                    method.LastUpdateTime = DB_BoxShop.I.LastUpdateTime;
                    method.requestedShop = DB_BoxShop.I;
                    break;
                case "popshop":
                    outobject2.Object = DB_PopShop.I.gameObject;
                    outobject2.Component = DB_PopShop.I.GetType().Name;
                    method.LastUpdateTime = DB_PopShop.I.LastUpdateTime;
                    method.requestedShop = DB_PopShop.I;
                    break;
                case "PlusOperShop":
                    outobject2.Object = DB_PlusOperShop.I.gameObject;
                    outobject2.Component = DB_PlusOperShop.I.GetType().Name;
                    method.LastUpdateTime = DB_PlusOperShop.I.LastUpdateTime;
                    method.requestedShop = DB_PlusOperShop.I;
                    break;
                case "DeckShop":
                    outobject2.Object = DB_DeckShop.I.gameObject;
                    outobject2.Component = DB_DeckShop.I.GetType().Name;
                    method.LastUpdateTime = DB_DeckShop.I.LastUpdateTime;
                    method.requestedShop = DB_DeckShop.I;
                    break;
                case "SoulstoneShop":
                    outobject2.Object = DB_SoulstoneShop.I.gameObject;
                    outobject2.Component = DB_SoulstoneShop.I.GetType().Name;
                    method.LastUpdateTime = DB_SoulstoneShop.I.LastUpdateTime;
                    method.requestedShop = DB_SoulstoneShop.I;
                    break;
                case "CraftShop":
                    outobject2.Object = DB_CraftShop.I.gameObject;
                    outobject2.Component = DB_CraftShop.I.GetType().Name;
                    method.LastUpdateTime = DB_CraftShop.I.LastUpdateTime;
                    method.requestedShop = DB_CraftShop.I;
                    break;
                case "ApShop":
                    outobject2.Object = DB_APShop.I.gameObject;
                    outobject2.Component = DB_APShop.I.GetType().Name;
                    method.LastUpdateTime = DB_APShop.I.LastUpdateTime;
                    method.requestedShop = DB_APShop.I;
                    break;
            }

            outobject2.Name = string.Empty;
            // Item rows are keyed by their "Idx" field. With ClearList false, rows already in the
            // table are kept and matching keys are overwritten.
            outobject2.KeyName = "Idx";
            outobject2.SubName = string.Empty;
            outobject2.ClearList = false;
            method.Method.OutObjectItems.Add(outobject2);

            return method;
        }

        public RM_GetShop SetParams(object Category, object Type, object Name = null, object Code = null)
        {
            var assetdatetime = xTime.TimeToStringM(LastUpdateTime); // 다운로드 받은 시간을 자른다.

            // Latesttime is sent only when the stored time is after the year 2000. A time reset to
            // DateTime.MinValue (year 1) therefore sends none.
            if (LastUpdateTime.Year > 2000)
                Method.SetInParam("Latesttime", assetdatetime);
            // Category goes into the current input item, and the remaining values are added
            // through the base SetInItems, whose result is cast back to this type.
            Method.SetInItem(InItemIndex, "Category", Category);
            return (RM_GetShop)SetInItems(Type, Name, 0, "Code", Code);
        }
    }
}
