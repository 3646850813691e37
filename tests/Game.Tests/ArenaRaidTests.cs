using Xunit;

public class ArenaRaidTests
{
    /// <summary> A registered player at level 20 (the arena opens at 10; its Ki pays the deck's cost), started and in the lobby. </summary>
    static GameSession InLobbyAtLevel20(out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        account.Find("character", "level").Count = 20;
        account.Find("character", "ki").Count = 30;
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    /// <summary>
    /// Lobby menu → arena (rank and score), battle → the server picks another player, whose deck the
    /// battle screen fights; the won fight raises the arena points the server keeps, and the result shows.
    /// </summary>
    [Fact]
    public void ArenaFightAgainstARankedOpponentChangesThePoints()
    {
        // two rivals who played once (their first login made their decks): the server keeps them
        foreach (var rival in new[] { "Rival1", "Rival2" }) using (GameSession.InLobby(rival)) { }
        using (var game = InLobbyAtLevel20(out var me))
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            Assert.Contains("lblScore label \"0\"", game.WaitFor("lblRanking label"));
            game.Do("click btnBattle");
            var encounter = game.WaitFor("prefLayoutArenaEncounter");
            for (int i = 0; i < 60 && !game.Screen().Contains("prefLayoutArenaResult"); i++) game.Do("wait 10");
            var result = game.WaitFor("lblTheOtherName label \"Rival");
            Assert.Contains("lblKarmaValue label", result);
            Assert.True(me.Ranks["RANK/ARENA"] > 0);
            game.Do("click btnConfirm");
            Assert.Contains("lblScore label \"" + me.Ranks["RANK/ARENA"] + "\"", game.WaitFor("lblScore label \"" + me.Ranks["RANK/ARENA"] + "\""));
        }
    }
}
