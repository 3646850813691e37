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
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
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
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            Assert.Contains("lblScore label \"0\"", game.WaitFor("lblRanking label"));
            game.Do("click btnBattle");
            game.WaitFor("prefLayoutArenaEncounter");
            var result = game.WaitFor("lblKarmaValue label", 600);   // the battle plays out on layoutNewBattle
            var other = System.Text.RegularExpressions.Regex.Match(result, "lblTheOtherName label \"([^\"]+)\"").Groups[1].Value;
            Assert.NotNull(GameSession.Server.State.ByName(other));   // another player the server keeps
            // the server booked the fight: a win adds 10 points, a loss counts (points never fall below 0)
            long points = me.Ranks["RANK/ARENA"];
            Assert.Contains(points == 10 ? "\"wincnt\":1" : "\"losecnt\":1", me.RankAttributes["RANK/ARENA"]);
            game.Do("click btnConfirm");
            game.WaitFor("lblScore label \"" + points + "\"");
            // the ranking lists the player (among the others) with the points
            game.Do("click btnRanking");
            var ranking = game.WaitFor("prefCtrlRanking_Item(Clone)/inputNick label \"" + me.Name + "\"");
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
}
