using System.Linq;
using Xunit;

/// <summary> Dungeons (issue 13): the weekday dungeon, the high dungeon, the battle list, the mini game, a dungeon's story. </summary>
public class DungeonTests
{
    static void WorldMap(GameSession game)
    {
        game.Do("click btnAdventure");
        game.Do("click btnAdventure_Adventure");
        game.WaitFor("posLandMarkList/4001");
    }

    [Fact]
    public void TheWeekdayDungeonIsEnteredFromItsBannerAndATrialAboveThePlayersLevelIsRefused()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            WorldMap(game);
            game.WaitFor("btnDailyDungeon");
            game.Do("click btnDailyDungeon");            // the DayDungeon event's banner opens the weekday dungeon
            game.WaitFor("dailyDungeon-1/input_Step label \"Step 2\"");
            game.Do("click dailyDungeon-1");             // Shrine Trial 2 opens at level 30
            game.WaitFor(string.Format(Localization.Get("ctrlDailyDungeon_Item1"), 30));
            Assert.Empty(account.Dungeons);
            game.Do("click OK");
            game.Do("click dailyDungeon-0");             // RM_InDungeon (InWeekDailyDungeon)
            game.WaitFor("dice/btnDice");
            var run = account.Dungeons.Single();
            Assert.Equal(410101, run.DungeonID);
            Assert.Equal("Day", run.Type);
        }
    }
}
