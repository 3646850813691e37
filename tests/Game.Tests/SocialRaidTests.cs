using System.Linq;
using System.Text.RegularExpressions;
using GameServerStandIn;
using Xunit;

public class SocialRaidTests
{
    /// <summary> A player at the given level holding raid keys (item 1100001) and entry tickets (40003), with a raid of his own when asked, in the lobby. </summary>
    static GameSession InLobbyWithKeys(long level, long keys, bool ownRaid, out Account me, long tickets = 0)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        me = GameSession.Server.State.ByAccount(id);
        me.Find("character", "level").Count = level;
        if (keys > 0) me.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "1100001", Count = keys });
        if (tickets > 0) me.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "40003", Count = tickets });   // raid entry tickets
        if (ownRaid)
        {
            var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
            Assert.Equal(0, (int)GameSession.Server.Handle("createraid", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"Policy\":2}}")["Error"]);
        }
        return GameSession.LogIn(id);
    }

    static Raid[] RaidsOf(Account me) { return GameSession.Server.State.Raids.Where(r => r.HostMID == me.MID).ToArray(); }

    /// <summary>
    /// The Ki bar's raid key button → the key dialog (the keys held) → OK: the raid server (the stand-in on loopback)
    /// opens a room with the boss at full HP, the key is spent; after the intro the battle's hits (RM_SetRaid) bring the
    /// boss's HP that the server holds down until it falls; the result ranks the members by damage, the server closes
    /// the room and mails the rewards of CT_RaidRewardInfos by place; confirm returns to the lobby. An outpost raid of his
    /// own still open does not stop it (one open raid a type).
    /// </summary>
    [Fact]
    public void ARaidKeyCallsASocialRaidWhoseBossFalls()
    {
        using (var game = InLobbyWithKeys(30, 1, false, out var me))
        {
            var outpost = Dorvaria.Japan.DB_RaidInfo.I.Find<Dorvaria.Japan.DB_RaidInfo.Row>("Name", "4006");
            GameSession.Server.State.Raids.Add(new Raid { Idx = GameSession.Server.State.NewIdx(), EventIdx = outpost.Idx, RaidType = "4006", HostMID = me.MID, EndTime = System.DateTime.Now.AddHours(1) });
            game.Do("click btnSRItem");
            Assert.Contains("lblItemCount label \"1\"", game.WaitFor("lblItemDescription label \"Opens a social raid\""));
            game.Do("click dlg_Root/btnOK");
            game.WaitFor("prefLayoutSocialRaidEncounter");
            var raid = Assert.Single(RaidsOf(me), r => r.RaidType == "social");
            Assert.Equal(raid.MaxHP, raid.HP);
            Assert.Equal(0, me.Value("item", "1100001"));
            // a hit lowers the HP on the boss's panel; the turn's sync (RM_SetRaid) lowers the HP the server holds
            const string hurt = "enemy/status/inputHP label \"[1-4]?\\d?\\d / 500\"";   // below 500
            for (int t = 0; t < 120 && !Regex.IsMatch(game.Screen(), hurt); t++) game.Do("wait 1");
            Assert.Matches(hurt, game.Screen());
            for (int t = 0; t < 30 && raid.HP == raid.MaxHP; t++) game.Do("wait 1");
            Assert.InRange(raid.HP, 1, raid.MaxHP - 1);
            // the members' panel, rebuilt each turn, shows him once with his rank and share
            var panel = game.WaitFor("memberPer label \"100%\"").Split('\n').Where(l => l.Contains("/friend/member/member")).ToArray();
            Assert.EndsWith("/member0/" + me.Name, Assert.Single(panel, l => Regex.IsMatch(l, "/member\\d/[^/]+$")));
            Assert.Single(panel, l => l.EndsWith("/memberRanking label \"Rank 1\""));
            var result = game.WaitFor("userPer label", 400);
            Assert.Equal(0, raid.HP);
            Assert.Equal(2, raid.State);
            Assert.Contains("BattleItem 0/lblName label \"" + me.Name + "\"", result);
            Assert.Contains("BattleItem 0/lblDamage label \"500\"", result);
            // alone he is first (1), the opener (100), the finisher (200, a raid entry ticket) and a member (300)
            var rewards = Dorvaria.Japan.DB_ClosedSocialRaid.I[raid.Idx].Rewards.Values;
            Assert.Equal(new[] { 1, 100, 200, 300 }, rewards.Select(x => x.RewardType.Value).OrderBy(x => x));
            var mail = Assert.Single(me.Mails, m => m.Category == "reward" && m.Content == "raid");
            Assert.Contains(mail.Items, e => e.Kind == "item" && e.ID == 40003);
            game.Do("click btnConfirm");
            game.WaitFor("prefLayoutMain");
            Assert.DoesNotContain("Exception", game.Log.ToString());
            Assert.DoesNotContain("[Error]", game.Log.ToString());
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
    /// <summary> Another account's public social raid (RM_SetRaidRoom), the player in the lobby holding entry tickets (item 40003). </summary>
    static Raid OpenRaidOfAnother()
    {
        var hostId = GameSession.NewId();
        GameSession.Register(hostId, "Rj" + hostId.Substring(1, 4));
        var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + hostId + "\"}}")["AuthKey"];
        var host = GameSession.Server.State.ByAccount(hostId);
        host.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "1100001", Count = 1 });   // the raid key that calls it
        Assert.Equal(0, (int)GameSession.Server.Handle("createraid", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"Policy\":1}}")["Error"]);
        return Assert.Single(RaidsOf(host));
    }

    /// <summary> The battle list's Raid tab (RM_GetRaid 1), then a click on the row of the raid's host. </summary>
    static void RaidTab(GameSession game, Raid raid)
    {
        game.Do("click btnAdventure");
        game.Do("click btnAdventure_BattleList");
        game.WaitFor("category_raid");
        game.Do("click category_raid");
        var maker = "/layerMain/inputMaker label \"" + string.Format(Localization.Get("ctrlBattleList_Item2"), raid.Name) + "\"";
        var line = game.WaitFor(maker).Split('\n').First(l => l.EndsWith(maker));
        var row = line.Substring(0, line.Length - maker.Length);
        // the list's notice check (AchievementManager.DoCheckNotice, 60 frames after it opens) runs first: a quest story it
        // opens while a dialog of the raid initialises leaves that dialog blank (sslDialogAgent.ShowReturn's shared newGuid)
        game.Do("wait 3");
        game.Do("click \"" + row.Substring(row.LastIndexOf('/') + 1) + "/layerMain/btnMsg\"");
    }

    /// <summary>
    /// The battle list's Raid tab → another player's open raid → the join dialog (a new member uses no entry ticket)
    /// → OK: the raid server holds the player as a member, his ticket is kept, and the game moves to the raid screens;
    /// the host's hit shows as the members' attack, and the fight goes on until the boss falls.
    /// </summary>
    [Fact]
    public void APlayerJoinsAnotherPlayersOpenRaidFromTheBattleList()
    {
        var raid = OpenRaidOfAnother();
        using (var game = InLobbyWithKeys(30, 0, false, out var me, 1))
        {
            RaidTab(game, raid);
            game.WaitFor("Join this Social Raid? It uses no Raid Entry Ticket.");
            game.Do("click dlg_Root/OK");
            game.WaitFor("prefLayoutSocialRaidEncounter");
            Assert.Contains(raid.Members, m => m.MID == me.MID);
            Assert.Equal(2, raid.Members.Count);
            Assert.Equal(1, me.Value("item", "40003"));
            for (int t = 0; t < 120 && raid.HP == raid.MaxHP; t++) game.Do("wait 1");   // the player's first hit reaches the raid
            Assert.InRange(raid.HP, 1, raid.MaxHP - 1);
            var hit = System.Math.Min(100, raid.HP - 1);
            raid.HP -= hit; raid.Members.First(m => m.MID == raid.HostMID).Damage += hit;   // the host hits: the members' attack shows it
            game.WaitFor("userPer label", 400);
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }

    /// <summary> A member of the raid entering again uses an entry ticket (the dialog counts them); the server takes it. </summary>
    [Fact]
    public void AMembersEntryUsesATicket()
    {
        var raid = OpenRaidOfAnother();
        using (var game = InLobbyWithKeys(30, 0, false, out var me, 2))
        {
            raid.Members.Add(new RaidMember { MID = me.MID, Name = me.Name, Joined = System.DateTime.Now });   // joined before
            RaidTab(game, raid);
            game.WaitFor("Enter the Social Raid with Raid Entry Ticket? (you have 2)");
            game.Do("click dlg_Root/OK");
            game.WaitFor("prefLayoutSocialRaidEncounter");
            Assert.Equal(1, me.Value("item", "40003"));
        }
    }

    /// <summary>
    /// A member of the raid entering again needs an entry ticket: without one he is told so and the server is not asked;
    /// the notice leads to the item shop, which sells the ticket.
    /// </summary>
    [Fact]
    public void AMembersEntryWithoutATicketIsRefused()
    {
        var raid = OpenRaidOfAnother();
        using (var game = InLobbyWithKeys(30, 0, false, out var me))
        {
            raid.Members.Add(new RaidMember { MID = me.MID, Name = me.Name, Joined = System.DateTime.Now });   // joined before
            RaidTab(game, raid);
            game.WaitFor("Raid Entry Ticket is needed.");
            Assert.DoesNotContain("prefLayoutSocialRaidEncounter", game.Screen());
            game.Do("click dlg_Root/Attention");
            var ticket = game.WaitFor("_lblName label \"Raid Entry Ticket\"").Split('\n').First(l => l.EndsWith("/_lblName label \"Raid Entry Ticket\""));
            game.Do("click " + ticket.Substring(0, ticket.LastIndexOf("/_lblName")));   // a tap on its row
            game.WaitFor("Buy for 10 Medal?");
            game.Do("click btnConfirm");
            game.WaitFor("Thank you for your purchase.");
            Assert.Equal(1, me.Value("item", "40003"));
        }
    }
}
