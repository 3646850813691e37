/*
 * Requests package contents for one target and stores them, grouped by name, under TargetIdx in
 * DB_PackageInfo. CreateInstance registers this component as an auto-keyed, cleared item list.
 * Each response therefore replaces the rows left from the previous one. On success,
 * OnResponseProcess walks those rows and merges them into a single DB_PackageInfo.Row. The two
 * SetParams overloads fill the input item either by index, type, name and code, or by category and
 * item ID.
 */
using Mosframe;
using System;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(RM_GetShopInfo.Row))]
    public class RM_GetShopInfo : RM_Base
    {
        public static RM_GetShopInfo I;

        public class CATEGORY
        {
            public const int IDX = 1;
            public const int CODE = 2;
            public const int TYPE_NAME = 3;
            public const int ITEMINFO = 4;
        }

        [Serializable]
        public class Row : DB_PackageInfo.Row.PackageInfo
        {
        }

        /// <summary>
        /// Used as the storage key on success. Neither SetParams overload sets it, so the caller
        /// must assign it.
        /// </summary>
        public long TargetIdx;

        protected override void Awake()
        {
            base.Awake();
            if (I == null) I = this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method)) return true;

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


            // Rows are grouped by Name. The first row with a name is stored as-is, and each later
            // row with that name adds one to the stored row's Count. For example, rows A, A, B
            // leave A with its Count plus one, and B.
            var shopInfo = new DB_PackageInfo.Row();
            foreach (var pair in this)
            {
                var info = pair.Value as DB_PackageInfo.Row.PackageInfo;
                if (shopInfo.Package.ContainsKey(info.Name))
                    shopInfo.Package[info.Name].Count++;
                else
                    shopInfo.Package.Add(info.Name, info);
            }
            // Nothing is written when the response held no rows.
            if(shopInfo.Package.Count>0)
                DB_PackageInfo.I.SetValue(TargetIdx, shopInfo);

            return true;
        }

        public RM_GetShopInfo CreateInstance()
        {
            var method = (RM_GetShopInfo)CreateBaseInstance();

            // 결과가 저장될 UnityObject를 지정한다.
            var outobject1 = new xRemoteMethod.OutObjectInfo()
            {
                Object = method.gameObject,
                Component = method.GetType().Name,
                Name = string.Empty,
                AutoKey = true,
                SubName = string.Empty,
                ClearList = true
            };
            method.Method.OutObjectItems.Add(outobject1);

            return method;
        }

        public RM_GetShopInfo SetParams(object Category, object Idx, object Type, object Name, object Code)
        {
            Method.SetInItem(InItemIndex, "Category", Category);
            Method.SetInItem(InItemIndex, "Idx", Idx);
            return (RM_GetShopInfo)SetInItems(Type, Name, 0, "Code", Code);
        }

        /// <summary>
        /// This overload sends the item as "Id" and adds no type, name or code items.
        /// </summary>
        public RM_GetShopInfo SetParams(object Category, object ItemIdx)
        {
            Method.SetInItem(InItemIndex, "Category", Category);
            Method.SetInItem(InItemIndex, "Id", ItemIdx);
            return this;
        }
    }
}
