using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_GetShop.Row))]
    public class RM_GetShop : RM_Base
    {
        public static RM_GetShop I;

        public class CATEGORY
        {
            public const int TYPE = 1;
            public const int TYPE_NAME = 2;
            public const int TYPE_CODE = 3;
        }

        [Serializable]
        public class Row : DB_Shop.Row 
        {
        }

        public string CallbackUrl = string.Empty;
        public string FinishPageUrl = string.Empty;

        private Action pendingStampUpdate;

        protected override void Awake()
        {
            base.Awake();
            // Only the first instance to wake becomes the shared I; later instances keep working
            // but are not reachable through it.
            if (I == null) I = this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            // When the base class has already handled the response, nothing here runs.
            if (base.OnResponseProcess(Method)) return true;

            switch (Method.ResultCode)
            {
                case 0:
                    break;
                // These result codes count as handled but skip the URL copy below, so the cash
                // shop keeps its previous callback and finish page addresses.
                case 10001: // lastupdatetime
                case 10010: // emptydata
                case 10020: // Appver
                case 10601: // Nickname
                    return true;
                // Any other nonzero code is reported as unhandled.
                default:
                    return false;
            }

            var assetdatetime = xTime.TimeToStringM(DB_Result.I.ServerTime); // 다운로드 받은 시간을 자른다.

            // Only the cash shop receives these URLs, whichever shop type was requested.
            DB_CashShop.I.FinishPageUrl = FinishPageUrl;
            DB_CashShop.I.CallbackUrl = CallbackUrl;

            if (pendingStampUpdate != null) pendingStampUpdate();
            pendingStampUpdate = null;

            return true;
        }

        /// <summary>
        /// Type must match one of the case labels exactly, including case: "popshop" is lower case
        /// while the others are not.
        /// </summary>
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
            var requestTime = DB_Result.I.ServerTime;

            switch (Type)
            {
                case "CashShop":
                    outobject2.Object = DB_CashShop.I.gameObject;
                    outobject2.Component = DB_CashShop.I.GetType().Name;
                    // The request takes the shop's old update time, and the shop's stamp is moved
                    // to the request's server time only once a successful response arrives.
                    method.LastUpdateTime = DB_CashShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_CashShop.I.LastUpdateTime = requestTime;
                    break;
                case "ItemShop":
                    outobject2.Object = DB_ItemShop.I.gameObject;
                    outobject2.Component = DB_ItemShop.I.GetType().Name;
                    method.LastUpdateTime = DB_ItemShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_ItemShop.I.LastUpdateTime = requestTime;
                    break;
                case "BoxShop":
                    outobject2.Object = DB_BoxShop.I.gameObject;
                    outobject2.Component = DB_BoxShop.I.GetType().Name;
                    method.LastUpdateTime = DB_BoxShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_BoxShop.I.LastUpdateTime = requestTime;
                    break;
                case "popshop":
                    outobject2.Object = DB_PopShop.I.gameObject;
                    outobject2.Component = DB_PopShop.I.GetType().Name;
                    method.LastUpdateTime = DB_PopShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_PopShop.I.LastUpdateTime = requestTime;
                    break;
                case "PlusOperShop":
                    outobject2.Object = DB_PlusOperShop.I.gameObject;
                    outobject2.Component = DB_PlusOperShop.I.GetType().Name;
                    method.LastUpdateTime = DB_PlusOperShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_PlusOperShop.I.LastUpdateTime = requestTime;
                    break;
                case "DeckShop":
                    outobject2.Object = DB_DeckShop.I.gameObject;
                    outobject2.Component = DB_DeckShop.I.GetType().Name;
                    method.LastUpdateTime = DB_DeckShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_DeckShop.I.LastUpdateTime = requestTime;
                    break;
                case "SoulstoneShop":
                    outobject2.Object = DB_SoulstoneShop.I.gameObject;
                    outobject2.Component = DB_SoulstoneShop.I.GetType().Name;
                    method.LastUpdateTime = DB_SoulstoneShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_SoulstoneShop.I.LastUpdateTime = requestTime;
                    break;
                case "CraftShop":
                    outobject2.Object = DB_CraftShop.I.gameObject;
                    outobject2.Component = DB_CraftShop.I.GetType().Name;
                    method.LastUpdateTime = DB_CraftShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_CraftShop.I.LastUpdateTime = requestTime;
                    break;
                case "ApShop":
                    outobject2.Object = DB_APShop.I.gameObject;
                    outobject2.Component = DB_APShop.I.GetType().Name;
                    method.LastUpdateTime = DB_APShop.I.LastUpdateTime;
                    method.pendingStampUpdate = () => DB_APShop.I.LastUpdateTime = requestTime;
                    break;
            }

            outobject2.Name = string.Empty;
            // Rows are merged into the shop table keyed by Idx, and ClearList false keeps rows the
            // server did not resend.
            outobject2.KeyName = "Idx";
            outobject2.SubName = string.Empty;
            outobject2.ClearList = false;
            method.Method.OutObjectItems.Add(outobject2);

            return method;
        }

        /// <summary>
        /// Must be called on the instance returned by CreateInstance so that LastUpdateTime has
        /// already been copied in.
        /// </summary>
        public RM_GetShop SetParams(object Category, object Type, object Name = null, object Code = null)
        {
            var assetdatetime = xTime.TimeToStringM(LastUpdateTime); // 다운로드 받은 시간을 자른다.

            // A time from year 2000 or earlier, including DateTime.MinValue after a logout, sends
            // no Latesttime, so the full catalogue is requested.
            if (LastUpdateTime.Year > 2000)
                Method.SetInParam("Latesttime", assetdatetime);
            Method.SetInItem(InItemIndex, "Category", Category);
            return (RM_GetShop)SetInItems(Type, Name, 0, "Code", Code);
        }
    }
}
