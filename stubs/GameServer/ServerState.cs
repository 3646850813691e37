// Stand-in for the game server's database: the accounts, their generic data rows, mail, friends,
// logs, ranks and raids, kept in memory and saved as one JSON file (state.json) in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServerStandIn
{
    /// <summary> One generic row of an account, addressed by (Type, Name, Idx) like getdata/setdata do. </summary>
    public class DataRow
    {
        public long Idx;
        public string Type = string.Empty;
        public string Name = string.Empty;
        public long Count;
        public long OldCount;
        public string Attribute = string.Empty;
        public DateTime Created;
        public DateTime Modified;
    }

    public class Mail
    {
        public long Idx;
        public string Category = "reward";   // reward, user, friend, notice
        public string Type = string.Empty;    // e.g. "friendhelper", "mercenary", "askfriend"
        public string Name = string.Empty;
        public long FromMID;
        public string Content = string.Empty;
        public int Read = 1;                  // as DB_Message.READ: 1 unread, 0 read
        public int Reward;                    // number of items still to take
        public string Attribute = string.Empty;
        public DateTime Created;
        public List<RewardEntry> Items = new List<RewardEntry>();
    }

    /// <summary> One thing to give: a card, item or currency (RewardType names), ID and amount. </summary>
    public class RewardEntry
    {
        public string Kind = "item";   // card, item, cash, dina, karma, fame, exp, soulstone, ap, ki
        public long ID;
        public long Count;
        public int Rank;
    }

    public class LogRow
    {
        public long Idx;
        public string Type = string.Empty;
        public string Name = string.Empty;
        public long LParam;
        public string SParam = string.Empty;
        public string Attribute = string.Empty;
        public DateTime Created;
    }

    public class DungeonRun
    {
        public long Idx;
        public string Type = "Dungeon";
        public long DungeonID;
        public int Step;
        public int MaxStep = 10;
        public int State = 1;   // 1 playing, 2 in a fight (the encounter), 3 cleared with its reward to take, 4 reward taken, 0 ended
        public int Avoid;
        public long EnemyMID;
        public long Name;      // the run's event (its Idx) for an Event, Guillria or Outpost run, else EnemyMID
        public int DiceCount;
        public bool InBattle;
        public long EnemyHP;
        public long EnemyMaxHP;
        public List<long[]> Enemies;   // the monsters of the current fight: {RO_Enemy Type, EnemyID, Level}
        public long EnemyGroupID;      // their CT_EnemyGroupInfos row
    }

    public class Account
    {
        public long MID;
        public string AccountID = string.Empty;
        public int AccountType;
        public string Name = string.Empty;
        public string AuthKey = string.Empty;
        public string Email = string.Empty;
        public string Password = string.Empty;
        public int AdminType;
        public string Greeting = string.Empty;
        public string UserAttribute = string.Empty;   // the profile setuser sent (DB_User.Row.Attributes)
        public string PushID = string.Empty;
        public string DeviceType = string.Empty;
        public string DeviceAttribute = string.Empty;
        public DateTime Created;
        public DateTime LastLogin;
        public List<DataRow> Rows = new List<DataRow>();
        public List<Mail> Mails = new List<Mail>();
        public long MailSeen;                 // the newest mail Idx a mail list has shown
        public List<long> Friends = new List<long>();
        public List<LogRow> Logs = new List<LogRow>();
        public Dictionary<string, long> Ranks = new Dictionary<string, long>();
        public Dictionary<string, string> RankAttributes = new Dictionary<string, string>();
        public Dictionary<long, long> EventCounts = new Dictionary<long, long>();
        public List<long> RewardedEvents = new List<long>();
        public Dictionary<long, DateTime> EventDays = new Dictionary<long, DateTime>();   // the day a daily event's count belongs to
        public List<string> UsedCoupons = new List<string>();
        public List<DungeonRun> Dungeons = new List<DungeonRun>();
        public long CurrentDungeon;
        public List<JsonObject> Purchases = new List<JsonObject>();
        public Dictionary<long, DateTime> HelperUsed = new Dictionary<long, DateTime>();
        public Dictionary<long, DateTime> Mercenaries = new Dictionary<long, DateTime>();

        public DataRow Find(string type, string name)
        {
            return Rows.FirstOrDefault(r => string.Equals(r.Type, type, StringComparison.OrdinalIgnoreCase) && string.Equals(r.Name ?? string.Empty, name ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }
        public DataRow Find(long idx) { return idx > 0 ? Rows.FirstOrDefault(r => r.Idx == idx) : null; }
        public IEnumerable<DataRow> OfType(string type) { return Rows.Where(r => string.Equals(r.Type, type, StringComparison.OrdinalIgnoreCase)); }
        public long Value(string type, string name) { var r = Find(type, name); return r == null ? 0 : r.Count; }
    }

    public class Raid
    {
        public long Idx;
        public long EventIdx;
        public string RaidType = "social";
        public string Name = string.Empty;
        public long HostMID;
        public long BossID;
        public int Level = 1;
        public long MaxHP = 100000;
        public long HP = 100000;
        public int State = 1;   // 1 open, 2 cleared, 3 failed/closed
        public int Policy = 2;
        public DateTime Created;
        public DateTime EndTime;
        public string Attribute = string.Empty;
        public List<RaidMember> Members = new List<RaidMember>();
        public List<JsonObject> Messages = new List<JsonObject>();
        public List<JsonObject> Rewards = new List<JsonObject>();   // a cleared room's rewards (RO_RaidReward rows)
    }

    public class RaidMember
    {
        public long MID;
        public string Name = string.Empty;
        public long Damage;
        public int HolyID;
        public int HouseID;
        public int PortraitID;
        public int State = 1;   // 1 alive, 2 dead
        public bool Rewarded;
        public DateTime Joined;
        public string Cards = string.Empty;
    }

    public class ServerState
    {
        public long NextIdx = 1000;
        public long NextMID = 10001;
        public List<Account> Accounts = new List<Account>();
        public List<Raid> Raids = new List<Raid>();
        public List<Mail> Notices = new List<Mail>();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        string lastSaved;

        public long NewIdx() { return NextIdx++; }

        public Account ByAuthKey(string key) { return string.IsNullOrEmpty(key) ? null : Accounts.FirstOrDefault(a => a.AuthKey == key); }
        public Account ByMID(long mid) { return Accounts.FirstOrDefault(a => a.MID == mid); }
        public Account ByAccount(string id) { return Accounts.FirstOrDefault(a => a.AccountID == id); }
        public Account ByName(string name) { return Accounts.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.Ordinal)); }

        public static string FilePath(string dir) { return Path.Combine(dir, "state.json"); }

        public static ServerState Load(string dir)
        {
            var path = FilePath(dir);
            if (File.Exists(path))
            {
                try
                {
                    var text = File.ReadAllText(path);
                    var s = JsonSerializer.Deserialize<ServerState>(text, Options);
                    if (s != null) { s.lastSaved = text; return s; }
                }
                catch (Exception e) { Console.Error.WriteLine("[GameServer] state not read: " + e.Message); }
            }
            return new ServerState();
        }

        /// <summary> Writes the state when it changed (through a temporary file). </summary>
        public void Save(string dir)
        {
            var text = JsonSerializer.Serialize(this, Options);
            if (text == lastSaved) return;
            var path = FilePath(dir);
            var tmp = path + ".tmp";
            File.WriteAllText(tmp, text);
            File.Move(tmp, path, true);
            lastSaved = text;
        }
    }
}
