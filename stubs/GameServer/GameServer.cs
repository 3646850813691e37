// Stand-in for the game server (the game's own back end, not on these machines): answers every
// request that the client's RM_* classes send, over HTTP on 127.0.0.1, from state it keeps per
// account (in memory, saved as JSON in the folder that GAME_SERVER_DATA names) and from the game's
// table files in Assets/Resources/Tables. A plain stand-in: no anti-cheat, no real-money
// verification; a real-money purchase (buyshop Category 1, paid through the DMM payment stand-in,
// which never pays) is always refused with 10701, in-game currencies work.
//
// Wire format (as src/Mosframe/xRemoteMethod.cs defines it):
//   Request: HTTP POST to http://{host}/{ControllerName}/{Name} ("/{Name}" alone when the
//     controller name is empty). Name defaults to the RM_* class name without "RM_", lower-cased
//     ("RM_GetApp" -> "getapp"); this server dispatches on the last path segment.
//     Body (application/json; charset=utf-8):
//       {"AuthKey": "<AuthKey the login reply gave>", "AppIdx": <AppIdx>,
//        "Params": {<SetInParam key>: <value>, ...},
//        "Items":  [{<SetInItem key>: <value>, ...}, ...]}        (item i = SetInItem index i)
//     Values: numbers as JSON numbers, text as strings, bools, times "yyyy-MM-dd HH:mm:ss",
//     attribute objects as their JSON text.
//   Reply: HTTP 200 with one JSON object:
//       {"Error": <result code, 0 = success>, "Message": "<optional text>",
//        "Time": "yyyy-MM-dd HH:mm:ss" (server clock, local time), "UtcOffset": <ms>,
//        "Msg": <mails come since the last mail list, sent when not 0>,
//        <other top-level values>..., "Rows": [{row}, ...], <Name>: <value, object or list>...}
//     Top-level values go onto the reply objects' members of the same name ([xFieldName] or C#
//     name); each object of "Rows" (or of reply[Name]) becomes a row of the request's tables.
//   Failures the client makes itself: 11 no connection, 12 reply not a JSON object, 13 HTTP
//   status other than 200, 14 timeout.
//
// Start: `dotnet run --project stubs/GameServer` (port: env GAME_SERVER_PORT, default 18080;
// data folder: env GAME_SERVER_DATA, default ./server_data; tables: env GAME_RESOURCES or the
// first Assets/Resources found upward). In process: GameServer.Start(port (0 = a free one),
// dataDir[, resourcesDir]) serves until Dispose; Handle(method, body) answers without HTTP.
// The client points at it with GAME_SERVER=127.0.0.1:<port>. The data folder holds state.json,
// and may hold events.json, shops.json, gachas.json (lists of reply rows that replace the
// built-in event list and catalogues), events.add.json (event rows added to the list: a login bonus,
// member rewards, notices) and coupons.json (codes and their gifts, sent to the gift box). The program's
// folder holds events.base.json, the stand-in's own event rows added before those: the daily and season
// achievements, the helper rewards, the arena (its tickets, points and season reward tiers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Linq;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary> One request as received: method name, parameters, items, and the caller's account. </summary>
    public class Request
    {
        public string Method = string.Empty;
        public string AuthKey = string.Empty;
        public JsonObject Params = new JsonObject();
        public List<JsonObject> Items = new List<JsonObject>();
        public Account Account;

        public string P(string key) { return Json.Str(Params[key]); }
        public long PL(string key, long def = 0) { return Json.Long(Params[key], def); }
        public bool Has(string key) { return Params[key] != null; }
    }

    public sealed partial class GameServer : IDisposable
    {
        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public ServerState State { get; private set; }
        public Tables Tables { get; private set; }
        public Random Random = new Random();

        HttpListener listener;
        Thread thread;
        readonly object gate = new object();
        delegate int Handler(Request req, JsonObject reply);
        readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

        /// <summary> Starts serving on 127.0.0.1:port (0 = a free port), state kept in dataDir. </summary>
        public static GameServer Start(int port, string dataDir, string resourcesDir = null)
        {
            var server = new GameServer(dataDir, resourcesDir);
            server.Listen(port);
            return server;
        }

        /// <summary> A server without a listener: Handle answers requests directly. </summary>
        public GameServer(string dataDir, string resourcesDir = null)
        {
            DataDir = string.IsNullOrEmpty(dataDir) ? Path.Combine(Directory.GetCurrentDirectory(), "server_data") : dataDir;
            Directory.CreateDirectory(DataDir);
            Tables = new Tables(resourcesDir);
            State = ServerState.Load(DataDir);
            Register();
        }

        void Listen(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int p = port > 0 ? port : FreePort();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (port <= 0 && attempt < 10) { l.Close(); continue; }
                listener = l;
                Port = p;
                break;
            }
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        void Loop()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { break; }
                Serve(ctx);   // one request at a time: replies carry absolute values, so they go out in order
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var path = ctx.Request.Url.AbsolutePath.Trim('/');
                var name = path.Contains("/") ? path.Substring(path.LastIndexOf('/') + 1) : path;
                var reply = Handle(name, body);
                var bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(Json.Options));
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + e);
                try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
            }
        }

        /// <summary> Answers one request given as its method name and JSON body (format at the top). </summary>
        public JsonObject Handle(string method, string body)
        {
            JsonObject json = null;
            try { json = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject; }
            catch (JsonException) { }
            var req = new Request { Method = (method ?? string.Empty).ToLowerInvariant() };
            if (json != null)
            {
                req.AuthKey = Json.Str(json["AuthKey"]);
                if (json["Params"] is JsonObject p) req.Params = p;
                if (json["Items"] is JsonArray items)
                    foreach (var item in items) req.Items.Add(item as JsonObject ?? new JsonObject());
            }
            return Handle(req);
        }

        public JsonObject Handle(Request req)
        {
            var reply = new JsonObject();
            int error, newMail = 0;
            lock (gate)
            {
                Handler handler;
                if (!handlers.TryGetValue(req.Method, out handler)) error = 10201;
                else
                {
                    req.Account = State.ByAuthKey(req.AuthKey);
                    if (req.Account == null && !NoLogin.Contains(req.Method)) error = 10010;
                    else
                    {
                        try { error = handler(req, reply); }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("[GameServer] " + req.Method + ": " + e);
                            reply = new JsonObject();
                            error = 20001;
                        }
                    }
                    if (req.Account != null)
                    {
                        req.Account.LastLogin = DateTime.Now;
                        newMail = req.Account.Mails.Count(m => m.Idx > req.Account.MailSeen);
                    }
                    State.Save(DataDir);
                }
            }
            var now = DateTime.Now;
            reply["Error"] = error;
            if (reply["Message"] == null) reply["Message"] = string.Empty;
            reply["Time"] = Json.Time(now);
            reply["UtcOffset"] = (long)TimeZoneInfo.Local.GetUtcOffset(now).TotalMilliseconds;
            // Mail that came since the last mail list (DB_Result.Msg > 0 makes the client fetch it).
            // Not on the login reply: the client would fetch with the key that this reply only now gives.
            if (newMail > 0 && !string.Equals(req.Method, "login", StringComparison.OrdinalIgnoreCase)) reply["Msg"] = newMail;
            if (reply["Rows"] == null) reply["Rows"] = new JsonArray();
            return reply;
        }

        static readonly HashSet<string> NoLogin = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "getapp", "login", "register", "accountloginmerge", "getraidserver"
        };

        void On(string name, Handler h) { handlers[name] = h; }

        /// <summary> The method names (wire names) this server answers. </summary>
        public IEnumerable<string> Methods { get { return handlers.Keys; } }

        public void Dispose()
        {
            var l = listener;
            listener = null;
            if (l != null) { try { l.Stop(); l.Close(); } catch (Exception) { } }
            lock (gate) State.Save(DataDir);
        }

        public static void Main(string[] args)
        {
            int port = 18080;
            int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? string.Empty, out port);
            if (port <= 0) port = 18080;
            var data = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
            if (string.IsNullOrEmpty(data)) data = Path.Combine(Directory.GetCurrentDirectory(), "server_data");
            using (var server = Start(port, data))
            {
                Console.WriteLine("GameServer listening on http://127.0.0.1:" + server.Port + "/ (data " + server.DataDir + ", tables " + (server.Tables.Root ?? "none") + ")");
                var done = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
                done.WaitOne();
            }
        }
    }

    /// <summary> Small helpers for System.Text.Json nodes. </summary>
    public static class Json
    {
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Time(DateTime t) { return t.ToString(TimeFormat, System.Globalization.CultureInfo.InvariantCulture); }

        public static string Str(JsonNode n)
        {
            if (n == null) return null;
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out string s)) return s;
                return v.ToJsonString(Json.Options);
            }
            return n.ToJsonString(Json.Options);
        }

        public static long Long(JsonNode n, long def = 0)
        {
            if (n == null) return def;
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out double d)) return (long)d;
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
                if (v.TryGetValue(out string s))
                {
                    if (long.TryParse(s, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out l)) return l;
                    if (double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return (long)d;
                }
            }
            return def;
        }

        public static double Double(JsonNode n, double def = 0)
        {
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out double d)) return d;
                if (v.TryGetValue(out string s) && double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return d;
            }
            return def;
        }

        /// <summary> A JSON object from an attribute value (JSON text or an object); empty when neither. </summary>
        public static JsonObject Obj(JsonNode n)
        {
            if (n is JsonObject o) return (JsonObject)o.DeepClone();
            var s = Str(n);
            if (!string.IsNullOrEmpty(s))
            {
                try { if (JsonNode.Parse(s) is JsonObject p) return p; } catch (JsonException) { }
            }
            return new JsonObject();
        }

        public static JsonObject Obj(string s) { return Obj(s == null ? null : JsonValue.Create(s)); }

        /// <summary> The list of numbers in a node that is a number, a list, or JSON text of a list. </summary>
        public static List<long> Longs(JsonNode n)
        {
            var list = new List<long>();
            if (n == null) return list;
            var s = n is JsonValue ? Str(n) : null;
            if (s != null && s.TrimStart().StartsWith("["))
            {
                try { n = JsonNode.Parse(s); } catch (JsonException) { }
            }
            if (n is JsonArray a) { foreach (var x in a) list.Add(Long(x)); }
            else if (s != null && s.Contains(","))
            {
                foreach (var part in s.Split(',')) { long l; if (long.TryParse(part.Trim(), out l)) list.Add(l); }
            }
            else list.Add(Long(n));
            return list;
        }
    }
}
