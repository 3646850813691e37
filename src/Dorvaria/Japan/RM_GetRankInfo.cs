/*
 * Requests rank summary info and writes it into a per-type info table. CreateInstance picks the
 * output table from the Type string. For types it does not recognise, it targets the instance
 * itself and remembers the type in _strGetType. SetParams sends Category, Type and Name.
 * OnResponseProcess checks the result code and, only in the self-targeted case, copies every row
 * into DB_OutpostRankInfo.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRankInfo : RM_Data
    {
        public class CATEGORY 
        {
            public const int ALL = 0;
            public const int TYPE = 1;
            public const int TYPE_NAME = 2;
        }

        public static RM_GetRankInfo I;
        private string _strGetType = string.Empty;

        protected override void Awake()
        {
            base.Awake();
            if (RM_GetRankInfo.I == null)
            {
                RM_GetRankInfo.I = this;
            }
        }

        /// <summary>
        /// The match is case-sensitive. Example: "ARENA" sends rows to DB_ArenaRankInfo and leaves
        /// _strGetType empty, so no copy happens later. "XYZ" targets this instance and sets
        /// _strGetType to "XYZ", so the response step forwards its rows.
        /// </summary>
        public RM_GetRankInfo CreateInstance(string Type)
        {
            RM_GetRankInfo xInstance = (RM_GetRankInfo)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();

            switch(Type)
            {
            case "COINALL"  : xObjectItem.Object = DB_CollectionCoinAllRankInfo.I.gameObject ; xObjectItem.Component = DB_CollectionCoinAllRankInfo.I.GetType().Name ; break;
            case "COINFIRST": xObjectItem.Object = DB_CollectionCoinFirstRankInfo.I.gameObject; xObjectItem.Component = DB_CollectionCoinFirstRankInfo.I.GetType().Name; break;
            case "COINSECOND": xObjectItem.Object = DB_CollectionCoinSecondRankInfo.I.gameObject; xObjectItem.Component = DB_CollectionCoinSecondRankInfo.I.GetType().Name; break;

            case "ARENA" : xObjectItem.Object = DB_ArenaRankInfo.I.gameObject; xObjectItem.Component = DB_ArenaRankInfo.I.GetType().Name; break;
            default  : xInstance._strGetType = Type; xObjectItem.Object = xInstance.gameObject; xObjectItem.Component = xInstance.GetType().Name; break;
            }
        

            xObjectItem.Name = string.Empty;
            xObjectItem.AutoKey = true;
            xObjectItem.SubName = string.Empty;
            xObjectItem.ClearList = false;
            
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        public RM_GetRankInfo SetParams(object Category, object Type, object Name)
        {
            this.Method.SetInParam("Category", Category, true);
            this.Method.SetInParam("Type",     Type, true);
            this.Method.SetInParam("Name",     Name, true);
            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method) == true) return true;

            int iResultCode = Method.ResultCode;

            // result_code
            switch (iResultCode)
            {
                default: return false;
                case 0: break;
                case 10001:
                case 10010:
                case 10020:
                case 10601:
                    return true;
            }

            // Only the default branch of CreateInstance fills _strGetType. Rows for the four named
            // types go straight to their own tables and never reach this loop.
            if (string.IsNullOrEmpty(this._strGetType) == false)
            {
                foreach (KeyValuePair<long, object> xKeyValue in this)
                {
                    RM_GetRankInfo.Row xSource = xKeyValue.Value as RM_GetRankInfo.Row;

                    // Rows are cast with as, and each is handed to the base TableMapping with no
                    // target row and key 0.
                    base.TableMapping((DB_Base)DB_OutpostRankInfo.I, xSource, null, 0);
                }
            }


            /* 완료 처리 */
            return true;
        }


        protected void MappingInfo()
        {
        }

        [Serializable]
        new public class Row : DB_RankInfo.Row
        {

        }
    }
}
