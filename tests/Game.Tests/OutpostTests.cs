using System.Linq;
using GameServerStandIn;
using Xunit;

public class OutpostTests
{
    /// <summary> A registered player (house 1) whose server state setup changes before he logs in, in the lobby. </summary>
    static GameSession InLobby(out Account account, System.Action<Account> setup = null)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        setup?.Invoke(account);
        return GameSession.LogIn(id);
    }

    /// <summary> House 3, which no test leaves outpost points to: it never holds the outpost, so its players see the raid panel. </summary>
    static void InHouse3(Account a) { a.Find("character", "houseid").Count = 3; }

    /// <summary> The lobby's outpost war banner opens the war on the outpost. </summary>
    static string OpenOccupation(GameSession game)
    {
        game.Do("click bannerCenter/Grid/1/banner");
        return game.WaitFor("Info/lblTitle label \"Northern Outpost\"");
    }

    static Raid OpenRaidOf(Account a)
    {
        return GameSession.Server.State.Raids.FirstOrDefault(r => r.RaidType == "4006" && r.State == 1 && r.Members.Any(m => m.MID == a.MID));
    }

    /// <summary>
    /// Lobby banner → the outpost war (no house holds it yet: no outpost dungeon); quick match with no room open
    /// makes an open outpost raid for a soul stone; another player of the house quick-matches into that room and fights
    /// until the boss falls: the raid clears, and each member gains points for his house (10 and his share of the damage).
    /// </summary>
    [Fact]
    public void QuickMatchOpensAnOutpostRaidThatTheHouseJoins()
    {
        Account host, other;
        using (var game = InLobby(out host, InHouse3))
        {
            var screen = OpenOccupation(game);
            Assert.Contains("OutpostRaid/btnQuick [click]", screen);
            Assert.Contains("lblDate label \"6 days", screen);   // the week's war began with the server
            Assert.DoesNotContain("btnOutpostDungeon", screen);
            game.Do("click btnQuick");
            game.WaitFor("btnSoulOK");
            game.Do("click btnSoulOK");
            game.Do("wait 2");
            var raid = OpenRaidOf(host);
            Assert.NotNull(raid);
            Assert.Equal(host.MID, raid.HostMID);
            Assert.Equal(1, raid.Policy);
            Assert.Equal(4, host.Value("character", "soulstone"));
        }
        using (var game = InLobby(out other, InHouse3))
        {
            OpenOccupation(game);
            game.Do("click btnQuick");
            game.WaitFor("btnSoulOK");
            game.Do("click btnSoulOK");
            game.Do("wait 2");
            var raid = OpenRaidOf(other);
            Assert.NotNull(raid);
            Assert.Equal(host.MID, raid.HostMID);   // joined, not a room of his own
            Assert.Equal(4, other.Value("character", "soulstone"));
            game.WaitFor("userPer label", 400);
            Assert.Equal(0, raid.HP);
            Assert.Equal(10, host.Ranks["4006/3"]);
            Assert.Equal(110, other.Ranks["4006/3"]);
            Assert.Contains(other.Mails, m => m.Type == "outpost");   // the reward mail the gift box shows as the outpost's
            Assert.DoesNotContain("[Error]", game.Log.ToString());   // the room is looked up by its raid type
        }
        host.Ranks.Remove("4006/3");
        other.Ranks.Remove("4006/3");
    }

    /// <summary> Without a soul stone the outpost raid is refused before any room is made. </summary>
    [Fact]
    public void OutpostRaidWithoutASoulStoneIsRefused()
    {
        Account me;
        using (var game = InLobby(out me, a => { InHouse3(a); a.Find("character", "soulstone").Count = 0; }))
        {
            OpenOccupation(game);
            game.Do("click btnCreate");
            game.WaitFor("You have no soul stones.");
            Assert.Null(OpenRaidOf(me));
        }
    }

    /// <summary> A player who already has an open outpost raid is refused another one (and keeps his soul stones); the battle list shows it, of his house. </summary>
    [Fact]
    public void SecondOutpostRaidIsRefused()
    {
        Account me;
        using (var game = InLobby(out me, InHouse3))
        {
            OpenOccupation(game);
            var info = Dorvaria.Japan.DB_RaidInfo.I.Find<Dorvaria.Japan.DB_RaidInfo.Row>("Name", "4006");
            var open = new Raid { Idx = GameSession.Server.State.NewIdx(), EventIdx = info.Idx, RaidType = "4006", HostMID = me.MID, Policy = 3, EndTime = System.DateTime.Now.AddHours(1) };
            open.Members.Add(new RaidMember { MID = me.MID, Name = me.Name, HolyID = 1, HouseID = 3 });
            GameSession.Server.State.Raids.Add(open);
            game.Do("click btnCreate");
            game.WaitFor("btnSoulOK");
            game.Do("click btnSoulOK");
            game.WaitFor("You already have an outpost raid open.");
            Assert.Equal(5, me.Value("character", "soulstone"));
            Assert.Single(GameSession.Server.State.Raids, r => r.HostMID == me.MID);
            game.Do("click btnAdventure");   // the battle list's outposts (looked up as "outpost1".."outpost3") show the open raid
            game.Do("click btnAdventure_BattleList");
            game.WaitFor("category_soul [click]");
            game.Do("click category_soul");
            game.Do("wait 2");
            game.Do("click layerSoulList/tabs/MyRaid");
            game.WaitFor("BattleSoulItem 0/layerMain/inputMaker label \"Opened by " + me.Name + "\"");
            Assert.DoesNotContain("[Error]", game.Log.ToString());
            Assert.Equal(3, Dorvaria.Japan.DB_Raid.GetRaidRoomData()[open.Idx].HouseID);   // the host's house, not his holy
        }
    }

    /// <summary> The battle list's closed outpost raids: the list shows one, and its empty label stays hidden when the list scrolls. </summary>
    [Fact]
    public void ClosedOutpostRaidKeepsTheEmptyLabelHiddenWhileTheListScrolls()
    {
        Account me;
        using (var game = InLobby(out me, InHouse3))
        {
            var info = Dorvaria.Japan.DB_RaidInfo.I.Find<Dorvaria.Japan.DB_RaidInfo.Row>("Name", "4006");
            var closed = new Raid { Idx = GameSession.Server.State.NewIdx(), EventIdx = info.Idx, RaidType = "4006", HostMID = me.MID, State = 2, HP = 0, EndTime = System.DateTime.Now.AddHours(-1) };
            closed.Members.Add(new RaidMember { MID = me.MID, Name = me.Name });
            GameSession.Server.State.Raids.Add(closed);
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_BattleList");
            game.WaitFor("category_soul [click]");
            game.Do("click category_soul");
            game.Do("wait 2");
            game.Do("click layerSoulList/tabs/RaidEnd");
            game.WaitFor("soulGridItem/BattleSoulItem 0/");
            Assert.DoesNotContain("text_empty", game.Screen());
            UnityEngine.Object.FindObjectOfType<layoutBattleList>().OnMsg_ItemPosChange();   // what a scroll of the list sends (the stand-in has no drag)
            game.Do("wait 1");
            Assert.DoesNotContain("text_empty", game.Screen());
        }
    }

    /// <summary>
    /// The houses' shares of the outpost's points and each house's first ranker; the ranking lists the players of
    /// the house by their points, and the outposts' buffs.
    /// </summary>
    [Fact]
    public void RankingListsTheHousePlayersByPoints()
    {
        Account rival, me;
        using (InLobby(out rival, a => a.Ranks["4006/1"] = 60)) { }
        using (var game = InLobby(out me, a => a.Ranks["4006/1"] = 70))
        {
            var screen = OpenOccupation(game);
            Assert.Contains("House1/Percentage/lbl_Value label \"100.0\"", screen);
            Assert.Contains("House1/Ranker/lbl_Name label \"" + me.Name + "\"", screen);
            game.Do("click btnRanking");
            screen = game.WaitFor("/lbl_Name label \"" + rival.Name + "\"");
            var rows = screen.Split('\n').Where(l => l.Contains("prefCtrlOutpostRanking_Item(Clone)")).ToList();   // rows after the first are numbered, #2...
            int mine = rows.FindIndex(l => l.Contains("\"" + me.Name + "\"")), theirs = rows.FindIndex(l => l.Contains("\"" + rival.Name + "\""));
            Assert.True(mine >= 0 && mine < theirs);   // 70 points before 60
            Assert.Contains("lbl_CoinCount label \"70\"", screen);
            game.Do("click Tabs/Buff");   // the outposts' buffs
            game.WaitFor("lblBuffInfo label \"ATK +10%\"");
        }
    }

    /// <summary> Out of soul stones, the charge button buys one for dina (the soul stone shop). </summary>
    [Fact]
    public void SoulStoneChargeBuysAStoneForDina()
    {
        Account me;
        using (var game = InLobby(out me, a => a.Find("character", "soulstone").Count = 0))
        {
            OpenOccupation(game);
            long dina = me.Value("character", "cash") + me.Value("character", "dina");
            game.Do("click btnSoulCharge");
            game.WaitFor("btnSoulKeyOK");
            game.Do("click btnSoulKeyOK");
            game.WaitFor("You bought a soul stone.");
            Assert.Equal(1, me.Value("character", "soulstone"));
            Assert.Equal(dina - 10, me.Value("character", "cash") + me.Value("character", "dina"));
        }
    }

    /// <summary> Without the dina the soul stone costs, the purchase is refused (the shop asks to go buy dina). </summary>
    [Fact]
    public void SoulStoneChargeWithoutDinaIsRefused()
    {
        Account me;
        using (var game = InLobby(out me, a =>
        {
            a.Find("character", "soulstone").Count = 0;
            a.Find("character", "cash").Count = 0;
            if (a.Find("character", "dina") != null) a.Find("character", "dina").Count = 0;
        }))
        {
            OpenOccupation(game);
            game.Do("click btnSoulCharge");
            game.WaitFor("btnSoulKeyOK");
            game.Do("click btnSoulKeyOK");
            game.WaitFor("Go to the dina shop?");
            Assert.Equal(0, me.Value("character", "soulstone"));
        }
    }

    /// <summary>
    /// The house that leads the outpost gets its dungeon: outpost war → outpost dungeon (entries used / allowed) →
    /// a stage enters the dungeon, which the server counts as an entry.
    /// </summary>
    [Fact]
    public void HoldingHouseEntersTheOutpostDungeon()
    {
        Account me;
        using (var game = InLobby(out me, a => a.Ranks["4006/1"] = 50))
        {
            OpenOccupation(game);
            game.Do("click btnOutpostDungeon");
            var screen = game.WaitFor("maxClearCount label \"3\"");
            Assert.Contains("clearCount label \"0\"", screen);
            Assert.Contains("Timer label \"6 d ", screen);
            game.Do("click listView/0");
            game.WaitFor("prefLayoutDungeon(Clone)");
            Assert.Contains(me.Dungeons, d => d.Type == "Outpost" && d.DungeonID == 461101);
            Assert.Equal(1, me.EventCounts[Dorvaria.Japan.DB_OutpostDungeon.I.CurrentOutpostDungeon.Idx]);
        }
    }

    /// <summary> With more entries used than the outpost dungeon allows, its stage is refused. </summary>
    [Fact]
    public void OutpostDungeonWithNoEntriesLeftIsRefused()
    {
        Account me;
        using (var game = InLobby(out me, a => a.Ranks["4006/1"] = 50))
        {
            OpenOccupation(game);
            var row = Dorvaria.Japan.DB_OutpostDungeon.I.GetOutpostDungeon(4006);
            me.EventCounts[row.Idx] = 4;
            game.Do("click btnOutpostDungeon");
            game.WaitFor("clearCount label \"4\"");
            game.Do("click listView/0");
            game.WaitFor("No tickets are left for this dungeon.");
            Assert.DoesNotContain(me.Dungeons, d => d.Type == "Outpost");
        }
    }
}
