using System.Linq;
using Xunit;

public class ArenaRaidTests
{
    /// <summary> A registered player at level 30 (the arena opens at 10; its Ki pays the deck's cost), started and in the lobby. </summary>
    static GameSession InLobbyAtLevel30(out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        account.Find("character", "level").Count = 30;
        account.Find("character", "ki").Count = 40;
        return GameSession.LogIn(id);
    }

    /// <summary>
    /// Lobby menu → arena (rank and score), battle → the server picks another player, whose deck the
    /// battle screen fights; the fight changes the arena points (or losses) the server keeps, and the result shows.
    /// </summary>
    [Fact]
    public void ArenaFightAgainstARankedOpponentChangesThePoints()
    {
        // two rivals who played once (their first login made their decks): the server keeps them
        foreach (var rival in new[] { "Rival1", "Rival2" }) using (GameSession.InLobby(rival)) { }
        using (var game = InLobbyAtLevel30(out var me))
        {
            me.Find("character", "ap").Count = 1;   // the last ticket
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            Assert.Contains("lblScore label \"0\"", game.WaitFor("lblRanking label"));
            game.Do("click btnBattle");
            game.WaitFor("prefLayoutArenaEncounter");
            var fight = game.WaitFor("scriptEnemyStatus/inputName label", 120);
            var result = game.WaitFor("lblKarmaValue label", 600);   // the battle plays out on layoutNewBattle
            Assert.DoesNotContain("posL/effect2(Clone)#2", result);   // the result timeline starts once
            var other = System.Text.RegularExpressions.Regex.Match(result, "lblTheOtherName label \"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("scriptEnemyStatus/inputName label \"" + other + "\"", fight);   // the fight names the other player
            Assert.NotNull(GameSession.Server.State.ByName(other));   // another player the server keeps
            // the server booked the fight: a win adds 10 points, a loss counts (points never fall below 0)
            long points = me.Ranks["RANK/ARENA"];
            Assert.Contains(points == 10 ? "\"wincnt\":1" : "\"losecnt\":1", me.RankAttributes["RANK/ARENA"]);
            game.Do("click btnConfirm");
            var lobby = game.WaitFor("lblScore label \"" + points + "\"");
            Assert.Equal(0, me.Value("character", "ap"));                   // the fight spent the ticket: the charge replaces the battle
            Assert.Contains("prefLayoutArena(Clone)/btnCharge [click]", lobby);
            Assert.DoesNotContain("prefLayoutArena(Clone)/btnBattle", lobby);
            // the ranking lists the player (among the others) with the points
            game.Do("click btnRanking");
            var ranking = game.WaitFor("/inputNick label \"" + me.Name + "\"");
            Assert.Contains("inputScroe label \"" + points + "\"", ranking);
        }
    }

    /// <summary> Below level 10 the arena's battle button only tells so: no fight is started on the server. </summary>
    [Fact]
    public void ArenaBattleBelowLevel10IsRefused()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            game.WaitFor("lblRanking label");
            game.Do("click btnBattle");
            game.WaitFor("The arena opens at level 10.");
            var me = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            Assert.DoesNotContain(me.Dungeons, d => d.Type == "Arena");
        }
    }

    /// <summary> A player alone on the server finds no opponent: the search says so and starts no fight (no arena run against nobody), the arena lobby stays. </summary>
    [Fact]
    public void ArenaBattleWithoutAnOpponentStartsNoFight()
    {
        using (var game = InLobbyAtLevel30(out var me))
        {
            var state = GameSession.Server.State;
            var all = state.Accounts.ToList();
            state.Accounts.RemoveAll(x => x != me);   // the tests share one server: its other players leave it for this test
            try
            {
                long ap = me.Value("character", "ap");
                game.Do("click btnAdventure"); game.Do("wait 1");
                game.Do("click btnAdventure_Arena");
                game.WaitFor("lblRanking label");
                game.Do("click btnBattle");
                game.WaitFor("No opponent was found.");
                game.Do("wait 6");
                Assert.DoesNotContain(me.Dungeons, d => d.Type == "Arena");
                Assert.Equal(ap, me.Value("character", "ap"));
                var screen = game.Screen();
                Assert.Contains("prefLayoutArena(Clone)/btnBattle [click]", screen);
                Assert.DoesNotContain("prefLayoutArenaEncounter", screen);
            }
            finally { state.Accounts.Clear(); state.Accounts.AddRange(all); }
        }
    }

    /// <summary> A level 10 player with no arena tickets (AP) and the given free dina, in the arena lobby. </summary>
    static GameSession InArenaWithoutTickets(long dina, out GameServerStandIn.Account me)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        me = GameSession.Server.State.ByAccount(id);
        me.Find("character", "level").Count = 10;
        me.Find("character", "ap").Count = 0;
        me.Find("character", "cash").Count = dina;
        var game = GameSession.LogIn(id);
        game.Do("click btnAdventure"); game.Do("wait 1");
        game.Do("click btnAdventure_Arena");
        game.WaitFor("labelFreeRideRestCount label \"0\"");
        return game;
    }

    /// <summary>
    /// The season (RM_GetRankInfo) shows its name and dates and, on btnSeasonReward, its reward tiers; with no
    /// tickets the charge button buys the free ticket count for dina (RM_BuyShop, AP shop) and the battle button returns.
    /// </summary>
    [Fact]
    public void ArenaSeasonRewardsAndTicketCharge()
    {
        GameSession.WithinOneDay();   // the season end is the month's: the server and the check read one date
        using (var game = InArenaWithoutTickets(100, out var me))
        {
            var screen0 = game.Screen();
            Assert.Contains("lblSeasonInfo label \"Season 1\"", screen0);
            var seasonEnd = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1).AddMonths(1);   // the month's season ends
            Assert.Contains("lblSeasonEnd label \"" + seasonEnd.ToString("yyyy/MM/dd"), screen0);
            game.Do("click btnSeasonReward");
            var rewards = game.WaitFor("Gold/Rewards/Reward_0/lbl_Name label \"Ki Potion\"");
            Assert.Contains("Gold/lbl_Ranking label \"1st\"", rewards);
            game.Do("click btnClose");
            game.WaitFor("btnCharge");
            game.Do("click btnCharge");
            game.WaitFor("Buy tickets for 10? (5 tickets)");
            game.Do("click dlg_Root/Attention");
            var screen = game.WaitFor("labelFreeRideRestCount label \"5\"");
            Assert.Equal(5, me.Value("character", "ap"));
            Assert.Equal(90, me.Value("character", "cash"));
            Assert.Contains("prefLayoutArena(Clone)/btnBattle [click]", screen);
        }
    }

    /// <summary> Without the dina the server refuses the ticket purchase: no ticket, no dina taken. </summary>
    [Fact]
    public void ArenaTicketChargeIsRefusedWithoutDina()
    {
        using (var game = InArenaWithoutTickets(0, out var me))
        {
            game.Do("wait 5");   // the lobby's checks settle first
            game.Do("click btnCharge");
            game.WaitFor("Buy tickets for 10? (5 tickets)");
            game.Do("click dlg_Root/Attention");
            game.WaitFor("Not enough to do this.");
            Assert.Equal(0, me.Value("character", "ap"));
            Assert.Contains("labelFreeRideRestCount label \"0\"", game.Screen());
        }
    }
}
