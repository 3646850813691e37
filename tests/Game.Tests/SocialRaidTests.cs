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
    /// The Ki bar's raid key button → the key dialog (the keys held) → OK: the raid server (the stand-in on loopback)
    /// opens a room with the boss at full HP, the key is spent; after the intro the battle's hits (RM_SetRaid) bring the
    /// boss's HP that the server holds down until it falls; the result ranks the members by damage, the server closes
    /// the room and mails the reward; confirm returns to the lobby.
    /// </summary>
    [Fact]
    public void ARaidKeyCallsASocialRaidWhoseBossFalls()
    {
        using (var game = InLobbyWithKeys(30, 1, false, out var me))
        {
            game.Do("click btnSRItem");
            Assert.Contains("lblItemCount label \"1\"", game.WaitFor("lblItemDescription label \"Opens a social raid\""));
            game.Do("click dlg_Root/btnOK");
            game.WaitFor("prefLayoutSocialRaidEncounter");
            var raid = Assert.Single(RaidsOf(me));
            Assert.Equal(raid.MaxHP, raid.HP);
            Assert.Equal(0, me.Value("item", "1100001"));
            // a hit lowers the HP on the boss's panel; the turn's sync (RM_SetRaid) lowers the HP the server holds
            game.WaitFor("enemy/status/inputHP label \"4", 120);
            for (int t = 0; t < 30 && raid.HP == raid.MaxHP; t++) game.Do("wait 1");
            Assert.InRange(raid.HP, 1, raid.MaxHP - 1);
            var result = game.WaitFor("userPer label", 400);
            Assert.Equal(0, raid.HP);
            Assert.Equal(2, raid.State);
            Assert.Contains("BattleItem 0/lblName label \"" + me.Name + "\"", result);
            Assert.Contains("BattleItem 0/lblDamage label \"500\"", result);
            var mail = Assert.Single(me.Mails, m => m.Category == "reward" && m.Content == "raid");
            Assert.Contains(mail.Items, e => e.Kind == "karma" && e.Count > 0);
            game.Do("click btnConfirm");
            game.WaitFor("prefLayoutMain");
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
