// Stand-in for the game server's account requests: getapp, login, register, getadmin, push, device,
// user profiles, account link/merge, logout, unregister.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    public sealed partial class GameServer
    {
        /// <summary> The app version getapp reports; the client goes on only when it equals ProjectManager.AppVer. </summary>
        public int AppVer = EnvInt("GAME_SERVER_APPVER", 1);
        public string ServerVer = "1.0.0";
        /// <summary> getapp's ResPatchVer; empty (the client's unset DLC version) skips the asset download. </summary>
        public string ResPatchVer = Environment.GetEnvironmentVariable("GAME_SERVER_RESPATCHVER") ?? string.Empty;

        static int EnvInt(string name, int def)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) ? v : def;
        }

        void Register()
        {
            RegisterAccount();
            RegisterData();
            RegisterGame();
            RegisterSocial();
            RegisterRaid();
            RegisterOutpost();
        }

        void RegisterAccount()
        {
            On("getapp", GetApp);
            On("login", Login);
            On("register", RegisterAccount);
            On("getadmin", (q, r) => { r["AdminType"] = q.Account.AdminType; return 0; });
            On("getpush", (q, r) =>
            {
                r["MID"] = q.Account.MID;
                r["PushID"] = q.Account.PushID;
                r["PushKey"] = "standin-push";
                return 0;
            });
            On("setpush", (q, r) => { q.Account.PushID = q.P("PushID") ?? string.Empty; return 0; });
            On("getdevice", (q, r) =>
            {
                r["MID"] = q.Account.MID;
                r["Type"] = q.Account.DeviceType;
                r["Attribute"] = q.Account.DeviceAttribute;
                return 0;
            });
            On("setdevice", (q, r) =>
            {
                q.Account.DeviceType = q.P("Type") ?? string.Empty;
                q.Account.DeviceAttribute = q.P("Attribute") ?? string.Empty;
                return 0;
            });
            On("getuser", GetUser);
            On("setuser", SetUser);
            On("setaccount", (q, r) =>
            {
                q.Account.Email = q.P("Email") ?? string.Empty;
                q.Account.Password = q.P("Password") ?? string.Empty;
                return 0;
            });
            On("accountloginmerge", AccountLoginMerge);
            On("accountmerge", AccountMerge);
            On("logout", (q, r) => { q.Account.AuthKey = string.Empty; return 0; });
            On("unregister", (q, r) =>
            {
                State.Accounts.Remove(q.Account);
                foreach (var a in State.Accounts) a.Friends.Remove(q.Account.MID);
                return 0;
            });
        }

        int GetApp(Request q, JsonObject r)
        {
            r["AppVer"] = AppVer;
            r["AppIdx"] = 1;
            r["ServerVer"] = ServerVer;
            r["PublicModulus"] = string.Empty;
            r["PublicExponent"] = string.Empty;
            r["SeasonID"] = 1;
            r["CollectionID"] = 1;
            r["ResPatchURL"] = "http://127.0.0.1:" + Port + "/patch/";
            r["ResPatchVer"] = ResPatchVer;
            r["AppURL"] = "http://127.0.0.1:" + Port + "/app";
            r["FAQURL"] = "http://127.0.0.1:" + Port + "/faq";
            r["CSURL"] = "http://127.0.0.1:" + Port + "/cs";
            r["TimeUnit"] = 60;
            return 0;
        }

        /// <summary> Login: an unknown account gets 10212 (the client then registers); else a new session key. </summary>
        int Login(Request q, JsonObject r)
        {
            var id = q.P("AccountID");
            if (string.IsNullOrEmpty(id)) return 10201;
            var acc = State.ByAccount(id);
            if (acc == null) return 10212;
            acc.AuthKey = Guid.NewGuid().ToString("N");
            acc.LastLogin = DateTime.Now;
            q.Account = acc;
            r["MID"] = acc.MID;
            r["AccountType"] = acc.AccountType;
            r["AccountID"] = acc.AccountID;
            r["AuthKey"] = acc.AuthKey;
            r["AdminType"] = acc.AdminType;
            return 0;
        }

        /// <summary> Register: creates the account and its character rows; the client logs in next. </summary>
        int RegisterAccount(Request q, JsonObject r)
        {
            var id = q.P("AccountID");
            var name = (q.P("Name") ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(id)) return 10201;
            if (name.Length == 0 || name.Length > 16 || name.IndexOfAny(new[] { '\t', '\n', '\r' }) >= 0) return 10501;
            if (State.ByAccount(id) != null) return 10100;
            if (State.ByName(name) != null) return 10090;
            var acc = new Account
            {
                MID = State.NextMID++,
                AccountID = id,
                AccountType = (int)q.PL("AccountType"),
                Name = name,
                Password = q.P("AccountPW") ?? string.Empty,
                Created = DateTime.Now,
                LastLogin = DateTime.Now,
            };
            State.Accounts.Add(acc);
            NewCharacter(acc);
            r["AccountType"] = acc.AccountType;
            r["AccountID"] = acc.AccountID;
            r["MID"] = acc.MID;
            return 0;
        }

        /// <summary> The character rows a new account starts with (level 1, no holy, house or cards yet). </summary>
        void NewCharacter(Account a)
        {
            var lv1 = LevelRow(1);
            long totalKi = lv1 != null && lv1.L("TotalKi") > 0 ? lv1.L("TotalKi") : 10;
            long cardInven = lv1 != null && lv1.L("CardInven") > 0 ? lv1.L("CardInven") : 100;
            long now = UnixSeconds(DateTime.Now);
            var start = new (string, long)[]
            {
                ("level", 1), ("exp", 0), ("cardbox", cardInven), ("ki", totalKi), ("kitime", now),
                ("hp", 0), ("mmt", 0), ("karma", StartKarma), ("cash", StartCash), ("dina", 0), ("fame", 0),
                ("holy", 0), ("houseid", 0), ("title", 0), ("trophy", 0), ("titleeffect", 0), ("deck", 0),
                ("soulstone", MaxSoulStone), ("soultime", now), ("ap", MaxAP), ("aptime", now), ("craftslot", 1),
            };
            foreach (var s in start) NewRow(a, "character", s.Item1, s.Item2);
            NewRow(a, "tutorial", "save", 0);
            NewRow(a, "friend", "helper", 0);
        }

        public long StartKarma = 1000;
        public long StartCash = 100;
        public long MaxSoulStone = 5;
        public long MaxAP = 5;

        /// <summary> User profiles by MID, nickname, or account id (Category 1, 3, 2), one item each; unknown ones are left out. </summary>
        int GetUser(Request q, JsonObject r)
        {
            var rows = Rows(r);
            long cat = q.PL("Category", 1);
            var seen = new HashSet<long>();
            foreach (var item in q.Items)
            {
                Account a = null;
                if (item["MID"] != null) a = State.ByMID(Json.Long(item["MID"]));
                else if (item["Name"] != null) a = State.ByName(Json.Str(item["Name"]));
                else if (item["AccountID"] != null) a = State.ByAccount(Json.Str(item["AccountID"]));
                if (a != null && seen.Add(a.MID)) rows.Add(UserJson(a));
            }
            if (q.Items.Count == 0 && cat == 1) rows.Add(UserJson(q.Account));
            return 0;
        }

        /// <summary> A DB_User row: MID, Name, LastLogin and the profile attributes (from the account's rows and what setuser sent). </summary>
        public JsonObject UserJson(Account a)
        {
            var attr = new JsonObject
            {
                ["Level"] = a.Value("character", "level"),
                ["HouseID"] = a.Value("character", "houseid"),
                ["HolyID"] = a.Value("character", "holy"),
                ["Greeting"] = a.Greeting,
                ["Friends"] = a.Friends.Count,
                ["IsReview"] = true,
                ["TitleID"] = a.Value("character", "title"),
            };
            var deck = LeaderDeck(a);
            if (deck != null)
            {
                var d = Json.Obj(deck.Attribute);
                var leader = a.Find(Json.Long(d["Leader"]));
                var elemental = a.Find(Json.Long(d["Elemental"]));
                var artifact = a.Find(Json.Long(d["Artifact"]));
                if (leader != null)
                {
                    attr["CardID"] = ToLong(leader.Name);
                    attr["LLevel"] = leader.Count;
                    attr["LRank"] = Json.Long(Json.Obj(leader.Attribute)["Rank"]);
                }
                if (elemental != null) attr["EID"] = ToLong(elemental.Name);
                if (artifact != null) attr["AID"] = ToLong(artifact.Name);
            }
            // The profile setuser sent wins, except the values the server keeps itself.
            foreach (var pair in Json.Obj(a.UserAttribute))
                if (pair.Key != "Level" && pair.Key != "HouseID" && pair.Key != "Friends" && pair.Key != "TitleID" && pair.Key != "Greeting")
                    attr[pair.Key] = pair.Value?.DeepClone();
            return new JsonObject
            {
                ["Idx"] = a.MID,
                ["MID"] = a.MID,
                ["Name"] = a.Name,
                ["Attribute"] = attr.ToJsonString(Json.Options),
                ["LastLogin"] = Json.Time(a.LastLogin),
            };
        }

        /// <summary> The deck whose Type has bit 1 (leader), else the first deck. </summary>
        public DataRow LeaderDeck(Account a)
        {
            var decks = a.OfType("deck").Where(d => !string.Equals(d.Name, "battle", StringComparison.OrdinalIgnoreCase)).ToList();
            return decks.FirstOrDefault(d => (d.Count & 1) != 0) ?? decks.FirstOrDefault();
        }

        int SetUser(Request q, JsonObject r)
        {
            var attr = Json.Obj(q.Params["Attribute"]);
            var greeting = Json.Str(attr["Greeting"]);
            if (greeting != null) q.Account.Greeting = greeting;
            q.Account.UserAttribute = attr.ToJsonString(Json.Options);
            var user = UserJson(q.Account);
            r["Name"] = q.Account.Name;
            r["Attribute"] = user["Attribute"].DeepClone();
            return 0;
        }

        /// <summary> Links another sign-in id (Google, Game Center) to the logged-in account. </summary>
        int AccountLoginMerge(Request q, JsonObject r)
        {
            var id = q.P("AccountID");
            if (string.IsNullOrEmpty(id)) return 10201;
            if (q.Account == null) return 10010;
            var other = State.ByAccount(id);
            if (other != null && other != q.Account) return 10215;
            q.Account.AccountID = id;
            q.Account.AccountType = (int)q.PL("AccountType");
            return 0;
        }

        /// <summary> Data succession: the account named by nickname and password is handed to this sign-in id. </summary>
        int AccountMerge(Request q, JsonObject r)
        {
            var target = State.ByName(q.P("Nickname") ?? string.Empty);
            if (target == null) return 10212;
            if (string.IsNullOrEmpty(target.Password) || target.Password != (q.P("Password") ?? string.Empty)) return 10080;
            var id = q.P("AccountID");
            if (string.IsNullOrEmpty(id)) return 10201;
            var holder = State.ByAccount(id);
            if (holder != null && holder != target) holder.AccountID = holder.AccountID + "#" + holder.MID;
            target.AccountID = id;
            target.AccountType = (int)q.PL("AccountType");
            return 0;
        }
    }
}
