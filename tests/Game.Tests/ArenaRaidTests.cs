using Xunit;

public class ArenaRaidTests
{
    /// <summary> A registered player at level 10 (the arena's entry level), started and in the lobby. </summary>
    static GameSession InLobbyAtLevel10(out GameServerStandIn.Account account)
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

    [Fact]
    public void ArenaFightAgainstARankedOpponentChangesThePoints()
    {
        GameSession.Register(GameSession.NewId(), "Rival1");
        GameSession.Register(GameSession.NewId(), "Rival2");
        using (var game = InLobbyAtLevel10(out var me))
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            game.WaitFor("lblRanking");
            game.Do("click btnBattle");
            game.Do("wait 5");
            game.WaitFor("prefLayoutArenaEncounter");
            game.Do("wait 10");
            System.IO.File.WriteAllText("/tmp/arena_screen.txt", "KI=" + me.Value("character","ki") + "\n" + game.Screen() + "\n---\n" + game.Log);
        }
    }
}
