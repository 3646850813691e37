/*
 * Fetches a ranking list and copies it into a ranking table chosen from the response.
 * CreateInstance registers the Main header output and the row list on the new instance. SetParams
 * sends Category, Type and Name and appends one Position/Limit/MID item per call.
 * OnResponseProcess checks the result code and picks a table from Main.Type and Main.SubType when
 * no MappingTarget was preset. It clears the arena tables for RANK responses, then maps Main and
 * every row keyed by MID. The chosen MappingTarget stays on the instance, so a later response on
 * the same instance reuses it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetRank : RM_Data
    {
        /// <summary>
        /// Category codes passed to SetParams. They are sent as given and are not checked here.
        /// </summary>
        public class CATEGORY 
        {
            public const int RANK_LIST = 1;
            public const int RANK = 2;
            public const int MID = 3;
            public const int OLD_RANK_LIST= 11;
            public const int OLD_RANK = 12;
            public const int OLD_MID = 13;

            public const int RANDOM_PERCENT = 21;
            public const int RANDOM_MID = 22;
            public const int RANDOM = 23;

        }


        public static RM_GetRank I;
        private string GetOutpostType = string.Empty;


        public MainData Main = new MainData();


        protected override void Awake()
        {
            base.Awake();
            if (RM_GetRank.I == null)
            {
                RM_GetRank.I = this;
            }
        }

        public RM_GetRank CreateInstance()
        {
            RM_GetRank xInstance = (RM_GetRank)base.CreateBaseInstance();
            xRemoteMethod.OutObjectInfo xObject = new xRemoteMethod.OutObjectInfo();
            xObject.Object = xInstance.gameObject;
            xObject.Component = xInstance.GetType().Name;
            xObject.Name = "Main";
            xObject.KeyName = string.Empty;
            xObject.SubName = string.Empty;
            xObject.ClearList = false;
            xInstance.Method.OutObjects.Add(xObject);
            xRemoteMethod.OutObjectInfo xObjectItem = new xRemoteMethod.OutObjectInfo();
            xObjectItem.Object = xInstance.gameObject;
            xObjectItem.Component = xInstance.GetType().Name;
            xObjectItem.Name = string.Empty;
            xObjectItem.AutoKey = true;
            xObjectItem.SubName = string.Empty;
            xObjectItem.ClearList = false;
            xInstance.Method.OutObjectItems.Add(xObjectItem);
            return xInstance;
        }

        /// <summary>
        /// Each call writes Position, Limit and MID as one item at InItemIndex and then advances
        /// it, so several calls build several items. MID defaults to null. Type is also kept in
        /// GetOutpostType, or null if it is not a string.
        /// </summary>
        public RM_GetRank SetParams(object Category, object Type, object Name, object Position, object Limit, object MID = null)
        {
            this.GetOutpostType = Type as string;
            this.Method.SetInParam("Category", Category, true);
            this.Method.SetInParam("Type", Type, true);
            this.Method.SetInParam("Name", Name, true);
            this.Method.SetInItem(this.InItemIndex, "Position", Position);
            this.Method.SetInItem(this.InItemIndex, "Limit", Limit);
            this.Method.SetInItem(this.InItemIndex, "MID", MID);
            this.InItemIndex++;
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


            // A MappingTarget set before the call wins. Otherwise the table comes from the
            // response header. Example: Type "COIN" with Name "FIRST" selects
            // DB_CollectionCoinFirstRank and stores "FIRST" as its CoinType. LEVEL, RANK and
            // unmatched values leave the target null.
            if(this.MappingTarget == null) 
            {
                switch(this.Main.Type)
                {
                case "LEVEL":
                case "RANK":
                    break;
                case "COIN":
                    switch(this.Main.SubType)
                    {              
                    case "ALL":    this.MappingTarget = DB_CollectionCoinAllRank.I   ; DB_CollectionCoinAllRank.I.CoinType    = this.Main.SubType; break;
                    case "FIRST":  this.MappingTarget = DB_CollectionCoinFirstRank.I ; DB_CollectionCoinFirstRank.I.CoinType  = this.Main.SubType; break;
                    case "SECOND": this.MappingTarget = DB_CollectionCoinSecondRank.I; DB_CollectionCoinSecondRank.I.CoinType = this.Main.SubType; break;
                    // COIN with sub-type ARENA uses the arena matching table and records the
                    // sub-type as ArenaType.
                    case "ARENA":  this.MappingTarget = DB_ArenaMatchingRank.I       ; DB_ArenaMatchingRank.I.ArenaType        = this.Main.SubType; break;
                    }
                    break;
                }
            }


            //이전에 사용하던 db clear
            if(this.Main.Type == "RANK")
            {
                // For RANK responses the arena other and matching tables are cleared unless the
                // target is DB_ArenaMyRank. This also happens when the target is null.
                if(this.MappingTarget != DB_ArenaMyRank.I)
                {
                    DB_ArenaOtherRank.I.Clear();
                    DB_ArenaMatchingRank.I.Clear();
                }
            }
            

            /* 완료 처리 */
            if (this.MappingTarget != null)
            {
                // Header values go to the target first. Then each row is allocated in the target
                // and registered under its MID. A null target skips both steps and the method
                // still returns true.
                xObject.Mapping(this.Main, this.MappingTarget);

                foreach (KeyValuePair<long, object> xKeyValue in this)
                {
                    Row xSource = (Row)xKeyValue.Value;
                    DB_Base.Row xTarget = (DB_Base.Row)this.MappingTarget.Allocate();

                    /* Mapping 테이블에 등록 */
                    this.TableMapping(this.MappingTarget, xSource, xTarget, (long)xSource.MID);
                }
                return true;
            }

            return true;
        }

        /// <summary>
        /// Response header. Type and SubType (JSON "Name") drive table selection, and the whole
        /// object, including AllCount, SortTime and RemainTime, is handed to xObject.Mapping.
        /// </summary>
        public class MainData
        {

            public string Type;

            [xFieldName("Name")]
            public string SubType;

            public xXorLong AllCount;
            public DateTime SortTime;
            public xXorLong RemainTime;
        }

        [Serializable]
        public new class Row : RM_Base.Row
        {
            /// <summary>
            /// Per-row win, loss and win-combo counts from wincnt, losecnt and cwincnt. Each
            /// defaults to 0.
            /// </summary>
            [Serializable]
            new public class Attributes : RM_Base.Row.Attributes
            {
                [xFieldName("wincnt")]
                public xXorInt WinCount = 0;

                [xFieldName("losecnt")]
                public xXorInt LoseCount = 0;

                [xFieldName("cwincnt")]
                public xXorInt WinComboCount = 0;

                public Attributes(string JsonString)
                    : base(JsonString)
                {
                }


                public Attributes(xJsonData JsonData)
                    : base(JsonData)
                {
                }
            }

            public xXorLong Rank;
            /// <summary>
            /// The key under which TableMapping registers each row.
            /// </summary>
            public xXorLong MID;
            public xXorLong Count;
            public DateTime Created;
            public DateTime Modified;

            public Attributes Attribute;
        }
    }
}
