/*
 * Requests arena opponents and copies them into the mapping target table. CreateInstance registers
 * two outputs on the new instance: a Main header object and the row list. SetParams asks for one
 * enemy. OnResponseProcess checks the result code and clears DB_ArenaMatchingRank. If
 * MappingTarget is set, it then maps Main and every row except the player's own into that table,
 * keyed by MID.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Mosframe;

namespace Dorvaria.Japan
{
    [xUnityObjectTableRow(typeof(Row))]
    public class RM_GetArenaEnemys : RM_Data
    {
        public static RM_GetArenaEnemys I;
        public MainData Main = new MainData();

        public RM_GetArenaEnemys()
            : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Only the first instance to wake is kept in I.
            if (RM_GetArenaEnemys.I == null)
            {
                RM_GetArenaEnemys.I = this;
            }
        }

        /// <summary>
        /// Registers an output named "Main", after the Main field, and a separate AutoKey item
        /// output for the row list. Both point at the new instance's own GameObject and component.
        /// </summary>
        public RM_GetArenaEnemys CreateInstance()
        {
            RM_GetArenaEnemys xInstance = (RM_GetArenaEnemys)base.CreateBaseInstance();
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
        /// Sends a fixed EnemyCount of 1 and advances InItemIndex.
        /// </summary>
        public RM_GetArenaEnemys SetParams()
        {
            this.Method.SetInParam("EnemyCount", 1, true);
            this.InItemIndex++;
            return this;
        }

        protected override bool OnResponseProcess(xRemoteMethod Method)
        {
            if (base.OnResponseProcess(Method) == true) return true;

            int iResultCode = Method.ResultCode;
            xUnityObjectTable xMappingTarget = this.MappingTarget;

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

            // The matching table is cleared on every code-0 response, even when MappingTarget is
            // null and nothing is mapped back.
            DB_ArenaMatchingRank.I.Clear();
            /* 완료 처리 */
            
            if (xMappingTarget != null)
            {
                // Main's header values go to the target before any of its rows.
                xObject.Mapping(this.Main, xMappingTarget);

                foreach (KeyValuePair<long, object> xKeyValue in this)
                {
                    Row xSource = (Row)xKeyValue.Value;
                    DB_Base.Row xTarget = (DB_Base.Row)xMappingTarget.Allocate();
                    // The logged-in account's own MID is skipped, so the player does not appear
                    // among the mapped opponents.
                    if (xSource.MID == DB_Account.I.MID) continue;

                    /* Mapping 테이블에 등록 */
                    this.TableMapping(xMappingTarget, xSource, xTarget, (long)xSource.MID);
                }
                return true;
            }

            return true;
        }

        /// <summary>
        /// Response header. SubType is read from the JSON field "Name".
        /// </summary>
        public class MainData
        {

            public string Type;

            [xFieldName("Name")]
            public string SubType;

            public xXorLong AllCount;
        }

        [Serializable]
        public new class Row : RM_Base.Row
        {
            /// <summary>
            /// Win, loss and win-combo counts read from wincnt, losecnt and cwincnt. Each defaults
            /// to 0.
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

            /// <summary>
            /// MID is the key TableMapping stores each row under, and the value compared with the
            /// account's MID.
            /// </summary>
            public xXorLong Rank;
            public xXorLong MID;
            public xXorLong Count;
            public DateTime Created;
            public DateTime Modified;

            public Attributes Attribute;
        }
    }
}
