using System.Linq;
using Xunit;

/// <summary> Dungeons: the weekday dungeon, the high dungeon, the battle list, the mini game, a dungeon's story. </summary>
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
            game.Do("click btnInfo");                    // the shrine's boss (unitDDailyDungeonInfo)
            game.WaitFor("lblMonsterName label \"A wild creature\"");
            game.Do("click btnClose");
            game.Do("click dailyDungeon-1");             // Shrine Trial 2 opens at level 30
            game.WaitFor(string.Format(Localization.Get("ctrlDailyDungeon_Item1"), 30));
            Assert.Empty(account.Dungeons);
            Assert.DoesNotContain("dailyDungeon-0#2", game.Screen());   // the rows are made once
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

    /// <summary> The Dark Tower's gate cleared (its boss beaten), its reward taken: landmark 6 leads to the high dungeon instead of the world map. </summary>
    static GameServerStandIn.Account ToTheHighDungeon(GameSession game)
    {
        var account = GameSession.Server.State.Accounts.Last();
        account.Dungeons.Add(new GameServerStandIn.DungeonRun { Idx = GameSession.Server.State.NewIdx(), DungeonID = 600101, Step = 6, MaxStep = 6, State = 3 });
        TowerGate(game);
        game.Do("click btnOK");
        game.WaitFor("btnRewardRoll");
        game.Do("click btnRewardRoll");
        game.WaitFor("btnRewardClose");
        game.Do("click btnRewardClose");
        return account;
    }

    [Fact]
    public void AClearedTowerDungeonLeadsToTheHighDungeonWhoseFloorsAreEnteredByLevel()
    {
        using (var game = GameSession.InLobby())
        {
            var account = ToTheHighDungeon(game);
            game.WaitFor("highDungeon-2");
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
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }
    /// <summary>
    /// The high dungeon asks the server for the tower's outpost war (getoccupystate): while it runs, the boss info
    /// shows the boss of its raid dungeon and the soul raid info its houses' points.
    /// </summary>
    [Fact]
    public void TheHighDungeonShowsItsOutpostWarInItsInfoPopups()
    {
        using (var game = GameSession.InLobby())
        {
            ToTheHighDungeon(game);
            game.WaitFor("RaidBossInfoButton");
            game.Do("click RaidBossInfoButton");
            game.WaitFor("lblMonsterName label \"Tower Lord\"");
            game.Do("click btnClose");
            game.Do("click SoulRaidInfoButton");
            game.WaitFor("lblStateDesc label \"The houses fight for Dark Tower.\"");
            game.Do("click btnClose");
        }
    }
    /// <summary>
    /// A level-20 player (Ki 30, enough for the starter deck) fights the bandit of Bandit Road (every landing a fight)
    /// after two earlier fights of this session; the third fight's result opens the mini game (CT_MacroDefenseInfos
    /// RepalyCount 3).
    /// </summary>
    static GameServerStandIn.Account FightToTheMiniGame(GameSession game)
    {
        var account = GameSession.Server.State.Accounts.Last();
        WorldMap(game);
        game.Do("click 4003");
        game.WaitFor("input_DungeonName label \"Bandit Road\"");
        game.Do("click btnOK");
        game.WaitFor("dice/btnDice");
        game.Do("wait 5");
        game.Do("click btnDice");
        game.WaitFor("prefLayoutBattleEncounter");
        account.Find("character", "level").Count = 20; account.Find("character", "exp").Count = 3800; account.Find("character", "ki").Count = 30;
        bool got = false;
        Dorvaria.Japan.RM.GetCharacter().RequestSuccess(c => got = true);
        for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
        sslProcess.I.dataLocal.BattleCount = 2;
        game.Do("click btnBattle");
        game.WaitFor("itemList/Win", 600);               // the mini game's six slots, one of them the prize
        return account;
    }

    [Fact]
    public void TheMiniGameAfterEveryThirdFightGivesItsPrizeForTheWinningSlot()
    {
        using (var game = GameSession.InLobby())
        {
            var account = FightToTheMiniGame(game);
            long potions = account.Value("item", "5001");
            game.Do("click itemList/Win/button");           // RM_ResultGame: the game's prize (CT_RewardInfos 3: a Ki potion)
            game.WaitFor(Localization.Get("PE0964"));
            Assert.Equal(potions + 1, account.Value("item", "5001"));
            Assert.Equal(0, sslProcess.I.dataLocal.BattleCount);
        }
    }

    [Fact]
    public void ThreeMissesEndTheMiniGameWithoutItsPrize()
    {
        using (var game = GameSession.InLobby())
        {
            var account = FightToTheMiniGame(game);
            long potions = account.Value("item", "5001");
            var slots = UnityEngine.Object.FindObjectsOfType<UIButtonManaged>().Where(b => b.transform.parent.name == "Lose").Take(3).ToList();
            for (int i = 0; i < 3; i++) UnityEngine.UnityPlayer.ClickHandler(slots[0].gameObject);   // taps on one wrong slot: one miss
            game.Do("wait 1");
            Assert.DoesNotContain(Localization.Get("PE0963"), game.Screen());
            foreach (var slot in slots.Skip(1))
            {
                UnityEngine.UnityPlayer.ClickHandler(slot.gameObject);
                game.Do("wait 1");
            }
            game.WaitFor(Localization.Get("PE0963"));
            game.Do("click OK");                            // back to the lobby
            game.WaitFor("prefLayoutMain");
            Assert.Equal(potions, account.Value("item", "5001"));
        }
    }
    /// <summary> A registered player whose earlier session left a fight pending on Bandit Road, started and in the lobby. </summary>
    static GameSession WithAPendingFight(out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Bl" + id.Substring(1, 4));
        account = GameSession.Server.State.ByAccount(id);
        var run = new GameServerStandIn.DungeonRun { Idx = GameSession.Server.State.NewIdx(), DungeonID = 400103, Step = 2, MaxStep = 6, State = 2, InBattle = true };
        account.Dungeons.Add(run);
        account.CurrentDungeon = run.Idx;
        return GameSession.LogIn(id);
    }

    [Fact]
    public void TheBattleListResumesAPendingFightAtItsEncounter()
    {
        GameServerStandIn.Account account;
        using (var game = WithAPendingFight(out account))
        {
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_BattleList");
            game.WaitFor("BattleListItem 0/btnItem/input_DungeonStatus label \"" + Localization.Get("PE0814") + "\"");
            game.Do("click BattleListItem 0/btnItem");      // the run in a fight: resume it?
            game.WaitFor(Localization.Get("layoutBattleList0"));
            game.Do("click OK");                             // RM_InDungeon resumes the run, RM_GetBattle, the encounter
            game.WaitFor("prefLayoutBattleEncounter");
            game.WaitFor("Bandit");
            Assert.DoesNotContain("[Error]", game.Log.ToString());
            var run = account.Dungeons.Single();
            Assert.Equal(400103, run.DungeonID);
            Assert.Equal(2, run.State);
            Assert.Equal(2, run.Step);
        }
    }
    [Fact]
    public void ALandingOnAnotherPlayersHouseInTheWeekdayDungeonMeetsItsOwner()
    {
        using (GameSession.InLobby()) { }                  // a player whose house (the deck his first session saved) can be met
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            WorldMap(game);
            game.WaitFor("btnDailyDungeon");
            game.Do("click btnDailyDungeon");
            game.WaitFor("dailyDungeon-0");
            game.Do("click dailyDungeon-0");
            game.WaitFor("dice/btnDice");
            game.Do("wait 5");
            game.Do("click btnDice");                        // every landing of Shrine Trial 1 is another player's house
            game.WaitFor("prefLayoutDailyDungeonEncounter");
            var run = account.Dungeons.Single();
            var owner = GameSession.Server.State.ByMID(run.EnemyMID);
            Assert.NotNull(owner);
            Assert.NotSame(account, owner);
            game.WaitFor("otherInput_Name label \"" + owner.Name + "\"");    // RM_GetBattle PVP: the owner and his deck
            Assert.Equal(2, run.State);
            account.Find("character", "ki").Count = 5;         // less than the starter deck's cost
            bool got = false;
            Dorvaria.Japan.RM.GetCharacter().RequestSuccess(c => got = true);
            for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
            long ki = account.Value("character", "ki");
            game.Do("click btnBattle");                      // the deck costs more Ki than the player has: refused
            game.Do("wait 3");
            Assert.DoesNotContain("prefLayoutNewBattle", game.Screen());
            Assert.Equal(ki, account.Value("character", "ki"));
        }
    }
}
