// Wire format (the one exchange every RM_* request uses; a server stand-in follows this):
//   Request: HTTP POST to http://{host}/{ControllerName}/{Name} ("/{Name}" alone when the
//     controller name is empty). host = the method's HostName if set (raid servers), else the
//     connection's ConnectURL (= Hosts[HostID].Value, "host:port"). Name defaults to the RM_*
//     component's class name without "RM_", lower-cased ("RM_GetApp" -> "getapp").
//     Body, Content-Type application/json; charset=utf-8:
//       {"AuthKey": "<connection AuthKey>", "AppIdx": <service AppIdx>,
//        "Params": {<SetInParam key>: <value>, ...},
//        "Items":  [{<SetInItem key>: <value>, ...}, ...]}        (item i = SetInItem index i)
//     Values: numbers as JSON numbers (xXor holders and enums by number), text as strings,
//     bools as true/false, times as "yyyy-MM-dd HH:mm:ss", attribute objects as their JSON text.
//   Reply: HTTP 200 with one JSON object:
//       {"Error": <result code, 0 = success>, "Message": "<optional text>",
//        "Time": "yyyy-MM-dd HH:mm:ss" (server clock, local time), "UtcOffset": <ms>,
//        <other top-level values>..., "Rows": [{row}, ...], <Name>: <value, object or list>...}
//     Mapping (member names are the C# field/property names or their [xFieldName]):
//       - every OutObjects entry with an empty Name: the reply's top-level values go onto the
//         component's members of the same name (DB_Result gets Error, Message, Time, ...);
//       - an OutObjects entry with a Name: reply[Name] goes onto the component's member Name
//         (a value, or an object mapped member by member);
//       - every OutObjectItems entry: each object of reply["Rows"] (or reply[Name] when Name is
//         set; of row[SubName] inside each row when SubName is set) becomes a new row of the
//         component's table, keyed by row[KeyName] (KeyName empty: "Idx"), or 0, 1, 2... (after
//         the table's last key) when AutoKey is set; ClearList empties the table first.
//   HTTP goes through WWW (loopback only in this build).
//   Failures set ResultCode without a reply: 11 no connection, 12 reply not a JSON object,
//   13 HTTP status other than 200, 14 timeout (the connection's Timeout, 30 s by default).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using UnityEngine;

namespace Mosframe
{
    /// <summary>
    /// One remote call: its name, in-parameters and items, where the reply goes, and the reply's
    /// result code. Format above.
    /// </summary>
    public class xRemoteMethod : xMonoBehaviour
    {
        [Serializable]
        public class OutObjectInfo
        {
            public GameObject Object;
            public string Component;
            public string Name;
            public string KeyName;
            public string SubName;
            public string SubKeyName;
            public bool AutoKey;
            public bool ClearList;
        }

        public string Name = string.Empty;
        public string ControllerName = string.Empty;
        public string Desc = string.Empty;
        public string HostName = string.Empty;

        public List<OutObjectInfo> OutObjects = new List<OutObjectInfo>();
        public List<OutObjectInfo> OutObjectItems = new List<OutObjectInfo>();

        [xReadOnly] public int ResultCode;
        /// <summary> The caller's value handed on with the reply (RM_Base keeps its callback here). </summary>
        public object OnRecvActionParam;

        public Dictionary<string, object> InParams = new Dictionary<string, object>();
        public List<Dictionary<string, object>> InItems = new List<Dictionary<string, object>>();

        /// <summary> The last reply as received (null after a failure). </summary>
        [NonSerialized] public xJsonData Reply;
        [NonSerialized] public string ReplyText;

        Action<xRemoteMethod> onRecv;

        public xRemoteController Controller { get { return new xRemoteController(ControllerName, xNetworkManager.Instance); } }

        /// <summary> Adds a copy of this method (name, controller, host; no outputs or parameters) to Target. </summary>
        public xRemoteMethod CreateInstance(GameObject Target)
        {
            var m = Target.AddComponent<xRemoteMethod>();
            m.Name = Name;
            m.ControllerName = ControllerName;
            m.Desc = Desc;
            m.HostName = HostName;
            return m;
        }

        public void SetInParam(string Key, object Value, bool Overwrite = true)
        {
            if (Overwrite || !InParams.ContainsKey(Key)) InParams[Key] = Value;
        }

        public void SetInItem(int Index, string Key, object Value)
        {
            while (InItems.Count <= Index) InItems.Add(new Dictionary<string, object>());
            InItems[Index][Key] = Value;
        }

        /// <summary> Sends the request; OnRecv runs with this method when the reply has been mapped or the call failed. </summary>
        public void Request(Action<xRemoteMethod> OnRecv, object Param = null)
        {
            onRecv = OnRecv;
            OnRecvActionParam = Param;
            Resend();
        }

        /// <summary> Sends the same request again (xNetworkManager.Retry). </summary>
        public void Resend()
        {
            if (string.IsNullOrEmpty(Name)) Name = DefaultName();
            ResultCode = 0;
            Reply = null;
            ReplyText = null;
            var service = xNetworkManager.Instance;
            if (service != null) service.OnRequest(this);
            StartCoroutine(Send(service));
        }

        string DefaultName()
        {
            foreach (var c in GetComponents<MonoBehaviour>())
            {
                var n = c == null ? null : c.GetType().Name;
                if (n != null && n.StartsWith("RM_")) return n.Substring(3).ToLowerInvariant();
            }
            return gameObject.name.ToLowerInvariant();
        }

        xUnityHttpConnection Connection(xNetworkManager service)
        {
            return service != null ? service.Connection : xUnityHttpConnection.Instance;
        }

        /// <summary> The request body (format at the top of this file). </summary>
        public string RequestText(xNetworkManager service)
        {
            var conn = Connection(service);
            var body = new xJsonData();
            body["AuthKey"] = new xJsonData(conn != null ? conn.AuthKey ?? string.Empty : string.Empty);
            body["AppIdx"] = new xJsonData((long)(service != null ? service.AppIdx : 0));
            var pars = new xJsonData();
            foreach (var p in InParams) pars[p.Key] = ParamValue(p.Value);
            body["Params"] = pars;
            var items = new xJsonData(new List<xJsonData>());
            foreach (var item in InItems)
            {
                var obj = new xJsonData();
                foreach (var p in item) obj[p.Key] = ParamValue(p.Value);
                items.Add(obj);
            }
            body["Items"] = items;
            return body.ToJson();
        }

        static xJsonData ParamValue(object value)
        {
            if (value is xRemoteAttributes) return new xJsonData((string)(xRemoteAttributes)value);
            return xObject.ToJsonData(value);
        }

        IEnumerator Send(xNetworkManager service)
        {
            int generation = service != null ? service.Generation : 0;
            var conn = Connection(service);
            if (conn == null)
            {
                ResultCode = xErrorCode.ConnectFail;
                Finish(service, generation);
                yield break;
            }
            string url = conn.GetURL(HostName, ControllerName, Name);
            var headers = new Dictionary<string, string> { { "Content-Type", "application/json; charset=utf-8" } };
            var www = new WWW(url, Encoding.UTF8.GetBytes(RequestText(service)), headers);
            var clock = Stopwatch.StartNew();
            float timeout = conn.Timeout > 0 ? conn.Timeout : 30f;
            while (!www.isDone && clock.Elapsed.TotalSeconds < timeout) yield return null;

            if (!www.isDone)
            {
                www.Dispose();
                ResultCode = xErrorCode.Timeout;
            }
            else if (!string.IsNullOrEmpty(www.error))
                ResultCode = www.responseHeaders != null && www.responseHeaders.ContainsKey("STATUS") ? xErrorCode.HttpFail : xErrorCode.ConnectFail;
            else
            {
                ReplyText = www.text;
                var reply = xJson.Decode(ReplyText);
                if (reply == null || !reply.IsObject)
                    ResultCode = xErrorCode.InvalidResponse;
                else if (service == null || service.Generation == generation)
                {
                    Reply = reply;
                    ResultCode = reply.ContainsKey("Error") ? (int)reply["Error"] : 0;
                    MapReply(reply);
                }
            }
            Finish(service, generation);
        }

        void Finish(xNetworkManager service, int generation)
        {
            if (service != null)
            {
                if (service.Generation != generation) return;   // disconnected meanwhile
                service.OnResponse(this);
            }
            if (onRecv != null) onRecv(this);
        }

        static Component FindComponent(OutObjectInfo info)
        {
            if (info == null || info.Object == null) return null;
            foreach (var c in info.Object.GetComponents<Component>())
                if (c != null && (string.IsNullOrEmpty(info.Component) || c.GetType().Name == info.Component || c.GetType().FullName == info.Component))
                    return c;
            return null;
        }

        /// <summary> Puts a reply's values and rows into the output objects (format at the top of this file). </summary>
        public void MapReply(xJsonData reply)
        {
            foreach (var info in OutObjects)
            {
                var target = FindComponent(info);
                if (target == null) continue;
                if (string.IsNullOrEmpty(info.Name)) xObject.Mapping(reply, target);
                else if (reply.ContainsKey(info.Name))
                {
                    var value = reply[info.Name];
                    if (!string.IsNullOrEmpty(info.SubName) && value != null && value.ContainsKey(info.SubName)) value = value[info.SubName];
                    xObject.SetMember(target, info.Name, value);
                }
            }
            foreach (var info in OutObjectItems)
            {
                var table = FindComponent(info) as xUnityObjectTable;
                if (table == null) continue;
                var list = reply[string.IsNullOrEmpty(info.Name) ? "Rows" : info.Name];
                if (info.ClearList) table.Clear();
                if (list == null) continue;
                var rows = new List<xJsonData>();
                foreach (var pair in list)
                {
                    if (string.IsNullOrEmpty(info.SubName)) rows.Add(pair.Value);
                    else if (pair.Value != null && pair.Value[info.SubName] != null)
                        foreach (var sub in pair.Value[info.SubName]) rows.Add(sub.Value);
                }
                long next = table.Count > 0 ? table.GetKey(table.Count - 1) + 1 : 0;
                var keyName = !string.IsNullOrEmpty(info.SubName) && !string.IsNullOrEmpty(info.SubKeyName) ? info.SubKeyName
                            : string.IsNullOrEmpty(info.KeyName) ? "Idx" : info.KeyName;
                foreach (var rowData in rows)
                {
                    if (rowData == null || !rowData.IsObject) continue;
                    var row = table.Allocate();
                    xObject.Mapping(rowData, row);
                    long key = info.AutoKey ? next++ : xConvert.ToInt64(rowData[keyName] == null ? null : rowData[keyName].Value);
                    table.SetValue(key, row);
                }
            }
        }
    }
}
