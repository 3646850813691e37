using System.Linq;
using Xunit;

/// <summary> Exploration (issue 13): the world map, entering a dungeon, the dice. </summary>
public class ExplorationTests
{
    static void EnterForestPath(GameSession game)
    {
        game.Do("click btnAdventure");
        game.Do("click btnAdventure_Adventure");
        game.WaitFor("posLandMarkList/4001");
        game.Do("click 4001");                      // the landmark opens its dungeon list
        game.WaitFor("input_DungeonName label \"Forest Path\"");
        game.Do("click btnOK");                     // RM_InDungeon
        game.WaitFor("dice/btnDice");
        game.Do("wait 5");
    }

    [Fact]
    public void TheWorldMapEntersADungeonAndTheDiceMovesThePlayer()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            EnterForestPath(game);
            var run = account.Dungeons.Single();
            Assert.Equal(400101, run.DungeonID);
            Assert.Equal(0, run.Step);

            game.Do("click btnDice");                   // RM_ExploreDungeon: spends 2 Ki, rolls 1-6
            game.Do("wait 10");
            Assert.InRange(run.Step, 1, 6);
        }
    }

    [Fact]
    public void WithoutEnoughKiTheDieIsNotRolled()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Ki" + id.Substring(1, 4));
        var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
        GameSession.Server.Handle("setdata", "{\"AuthKey\":\"" + key + "\",\"Items\":[{\"Operration\":11,\"Type\":\"character\",\"Name\":\"ki\",\"Count\":1}]}");
        using (var game = new GameSession(id))
        {
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            game.WaitFor("prefLayoutMain");
            EnterForestPath(game);
            game.Do("click btnDice");                   // 1 Ki < the dungeon's 2: refused before any request
            game.Do("wait 5");
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(0, account.Dungeons.Single().Step);
            Assert.Equal(1, account.Value("character", "ki"));
        }
    }
}
