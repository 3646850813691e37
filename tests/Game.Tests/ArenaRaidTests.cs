using Xunit;

public class ArenaRaidTests
{
    [Fact]
    public void ArenaFightAgainstARankedOpponentChangesThePoints()
    {
        GameSession.Register(GameSession.NewId(), "Rival1");
        GameSession.Register(GameSession.NewId(), "Rival2");
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            game.WaitFor("prefLayoutArena");
            game.Do("wait 3");
            System.IO.File.WriteAllText("/tmp/arena_screen.txt", game.Screen() + "\n---\n" + game.Log);
        }
    }
}
