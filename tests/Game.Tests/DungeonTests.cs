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
    static void TowerGate(GameSession game)
    {
        WorldMap(game);
        game.Do("click posLandMarkList/6");              // the Dark Tower's first dungeon has a story
        game.WaitFor("input_DungeonName label \"Tower Gate\"");
    }

    [Fact]
    public void ADungeonWithAStoryPlaysItsStoryLineByLine()
    {
        using (var game = GameSession.InLobby())
        {
            TowerGate(game);
            game.Do("click btnStory");                     // unitDStoryPopup with the dungeon's QuestStoryID
            game.WaitFor("A dark tower rises over the forest.");
            game.Do("click btnStoryNext");
            game.WaitFor("Its lord waits at the top.");
        }
    }

    [Fact]
    public void AClearedTowerDungeonLeadsToTheHighDungeonWhoseFloorsAreEnteredByLevel()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            account.Dungeons.Add(new GameServerStandIn.DungeonRun { Idx = GameSession.Server.State.NewIdx(), DungeonID = 600101, Step = 6, MaxStep = 6, State = 3 });
            TowerGate(game);
            game.Do("click btnOK");
            game.WaitFor("btnRewardRoll");
            game.Do("click btnRewardRoll");
            game.WaitFor("btnRewardClose");
            game.Do("click btnRewardClose");               // landmark 6: the high dungeon instead of the world map
            game.WaitFor("highDungeon-2");
            game.Do("click RaidBossInfoButton");           // no outpost runs at the tower: refused
            game.WaitFor(Localization.Get("layoutHighDungeon04"));
            game.Do("click OK");
            game.Do("click highDungeon-2");                // Tower Summit opens at level 30
            game.Do("click btnEnter");
            game.WaitFor(string.Format(Localization.Get("unitDQuestPopup2"), 30));
            game.Do("click OK");
            Assert.Equal(600101, account.Dungeons.Single().DungeonID);
            game.Do("click highDungeon-1");                // Tower Lord
            game.WaitFor("BossNameLabel label");
            game.Do("click btnEnter");
            game.Do("wait 2");
            if (game.Screen().Contains(Localization.Get("layoutAdventure2"))) game.Do("click OK");
            game.WaitFor("dice/btnDice");
            Assert.Equal(600102, account.Dungeons.Single().DungeonID);
        }
    }
}
