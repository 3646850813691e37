using System.Linq;
using GameServerStandIn;
using Xunit;

public class SocialRaidTests
{
    /// <summary> A player at the given level holding raid keys (item 1100001), with a raid of his own when asked, in the lobby. </summary>
    static GameSession InLobbyWithKeys(long level, long keys, bool ownRaid, out Account me)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        me = GameSession.Server.State.ByAccount(id);
        me.Find("character", "level").Count = level;
        if (keys > 0) me.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "1100001", Count = keys });
        if (ownRaid)
        {
            var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
            Assert.Equal(0, (int)GameSession.Server.Handle("createraid", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"Policy\":2}}")["Error"]);
        }
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    static Raid[] RaidsOf(Account me) { return GameSession.Server.State.Raids.Where(r => r.HostMID == me.MID).ToArray(); }

    /// <summary>
    /// The Ki bar's raid key button → the key dialog (the keys held) → OK: the raid server (the stand-in on
    /// loopback) opens a room with the boss at full HP and the player its member, the key is spent, and the raid's intro shows.
    /// </summary>
    [Fact]
    public void ARaidKeyCallsASocialRaid()
    {
        using (var game = InLobbyWithKeys(30, 1, false, out var me))
        {
            game.Do("click btnSRItem");
            Assert.Contains("lblItemCount label \"1\"", game.WaitFor("lblItemDescription label \"Opens a social raid\""));
            game.Do("click dlg_Root/btnOK");
            game.WaitFor("prefLayoutSocialRaidEncounter");
            var raid = Assert.Single(RaidsOf(me));
            Assert.Equal(1, raid.State);
            Assert.Equal(raid.MaxHP, raid.HP);
            Assert.Equal(me.MID, Assert.Single(raid.Members).MID);
            Assert.Equal(0, me.Value("item", "1100001"));
        }
    }

    /// <summary> Without a raid key the button only tells so: no raid is opened. </summary>
    [Fact]
    public void WithoutAKeyNoRaidIsCalled()
    {
        using (var game = InLobbyWithKeys(30, 0, false, out var me))
        {
            game.Do("click btnSRItem");
            game.WaitFor("You have no raid key.");
            Assert.Empty(RaidsOf(me));
        }
    }

    /// <summary> A raid of one's own still open: the button offers the raid list instead; no second raid, no key spent. </summary>
    [Fact]
    public void AnOpenRaidOfOnesOwnIsNotCalledTwice()
    {
        using (var game = InLobbyWithKeys(30, 2, true, out var me))
        {
            Assert.Equal(1, me.Value("item", "1100001"));
            game.Do("click btnSRItem");
            game.WaitFor("Go to the raid list?");
            Assert.Single(RaidsOf(me));
            Assert.Equal(1, me.Value("item", "1100001"));
        }
    }
}
