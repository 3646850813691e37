using System.Linq;
using Xunit;

/// <summary> Exploration: the world map, entering a dungeon, the dice. </summary>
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

            GameSession.Server.Random = new System.Random(13);   // a roll of 4, short of the boss
            game.Do("click btnDice");                   // RM_ExploreDungeon: spends 2 Ki, rolls 1-6
            game.Do("click btnReturn");                 // refused while the player walks (ManagedEvent, KEY_EVENT closed)
            game.Do("wait 10");
            Assert.Equal(4, run.Step);
            Assert.Contains("prefLayoutDungeon", game.Screen());
        }
    }

    /// <summary> A registered player with the given Ki and Ki potions (item 5001), started and in the lobby. </summary>
    static GameSession PlayerWith(string id, long ki, long potions)
    {
        GameSession.Register(id, "Ex" + id.Substring(1, 4));
        var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
        GameSession.Server.Handle("setdata", "{\"AuthKey\":\"" + key + "\",\"Items\":[{\"Operration\":11,\"Type\":\"character\",\"Name\":\"ki\",\"Count\":" + ki + "}"
            + (potions > 0 ? ",{\"Operration\":11,\"Type\":\"item\",\"Name\":\"5001\",\"Count\":" + potions + "}" : "") + "]}");
        return GameSession.LogIn(id);
    }

    [Fact]
    public void WithoutEnoughKiTheDieIsNotRolled()
    {
        var id = GameSession.NewId();
        using (var game = PlayerWith(id, 1, 0))
        {
            EnterForestPath(game);
            game.Do("click btnDice");                   // 1 Ki < the dungeon's 2: refused before any request
            game.Do("wait 5");
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(0, account.Dungeons.Single().Step);
            Assert.Equal(1, account.Value("character", "ki"));
        }
    }

    [Fact]
    public void AClearedDungeonRollsForItsRewardAndTheNextPickCostsKarma()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            var run = new GameServerStandIn.DungeonRun { Idx = GameSession.Server.State.NewIdx(), DungeonID = 400101, Step = 6, MaxStep = 6, State = 3 };
            account.Dungeons.Add(run);               // its boss beaten: the run waits for its reward
            long karma = account.Value("character", "karma"), items = account.Rows.Where(r => r.Type == "item").Sum(r => r.Count);
            EnterForestPath(game);
            game.WaitFor("btnRewardRoll");
            game.Do("click btnRewardRoll");              // RM_OutDungeon SelectDungeonReward: the die picks one of the four boxes
            game.WaitFor("btnRewardMore");
            Assert.Equal(4, run.State);
            Assert.Equal(1, account.Value("dungeonrecord", "400101"));
            Assert.True(account.Rows.Where(r => r.Type == "item").Sum(r => r.Count) > items || account.Value("character", "karma") > karma);

            account.Rows.First(r => r.Type == "character" && r.Name == "karma").Count = 100;
            items = account.Rows.Where(r => r.Type == "item").Sum(r => r.Count);
            game.Do("click btnRewardMore");              // the second pick costs 500 karma (CT_LuckyRewardInfos): a confirm first
            game.WaitFor(Localization.Get("unitDRandReward3"));
            game.Do("click Attention");                  // RM_OutDungeon SelectDungeonReward
            game.WaitFor("Not enough to do this.");      // the server refuses it: 100 karma is not enough
            Assert.Equal(100, account.Value("character", "karma"));
            Assert.Equal(items, account.Rows.Where(r => r.Type == "item").Sum(r => r.Count));
        }
    }

    [Fact]
    public void ALandingOnAMonsterStartsTheEncounter()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4003");
            game.Do("click 4003");                      // Bandit Camp: every landing on Bandit Road is a fight
            game.WaitFor("input_DungeonName label \"Bandit Road\"");
            game.Do("click btnOK");
            game.WaitFor("dice/btnDice");
            game.Do("wait 5");
            game.Do("click btnDice");
            game.WaitFor("encounterText label \"Encounter!\"");   // RM_GetBattle: the bandit; next, the battle screens
            Assert.Equal(2, account.Dungeons.Single().State);
        }
    }

    [Fact]
    public void AutoExplorationRollsByItselfAndDrinksAKiPotionWhenKiRunsOut()
    {
        var id = GameSession.NewId();
        using (var game = PlayerWith(id, 2, 1))
        {
            var account = GameSession.Server.State.ByAccount(id);
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4004");
            game.Do("click 4004");                      // Old Road: a long road of karma squares and empty landings
            game.WaitFor("input_DungeonName label \"Long Road\"");
            game.Do("click btnOK");
            game.WaitFor("dice/btnDice");
            game.Do("wait 5");
            game.Do("click btnAuto");                   // rolls by itself; with 0 Ki left it uses the potion (RM_UseItem)
            for (int t = 0; t < 180 && (account.Value("character", "ki") > 0 || account.Value("item", "5001") > 0); t++) game.Do("wait 1");
            Assert.Equal(0, account.Value("item", "5001"));
            Assert.Equal(0, account.Value("character", "ki"));   // 2 + the potion's 10 Ki: six rolls
            Assert.InRange(account.Dungeons.Single().Step, 6, 36);
            game.Do("wait 10");
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }

    [Fact]
    public void TheEventDungeonIsEnteredFromItsListAndALockedStageIsRefused()
    {
        GameServerStandIn.Account account;
        using (var game = GameSession.InLobby())
        {
            account = GameSession.Server.State.Accounts.Last();
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4201");
            game.Do("click 4201");                      // the event's landmark opens the event dungeon list
            game.WaitFor("listView/0/inputName label \"Festival stage 1\"");
            game.Do("click listView/1");                // stage 2 waits for stage 1's clear
            game.WaitFor(Localization.Get("ctrlEventDungeonListItem0"));
            Assert.Empty(account.Dungeons);
            game.Do("click OK");
            game.Do("click listView/0");                // RM_InDungeon (InEventDungeon)
            game.WaitFor("dice/btnDice");
            var run = account.Dungeons.Single();
            Assert.Equal(420101, run.DungeonID);
            Assert.Equal("Event", run.Type);
            game.Do("wait 5");
            GameSession.Server.Random = new System.Random(1);   // a roll of 2, short of the boss
            game.Do("click btnDice");
            game.Do("wait 10");
            Assert.InRange(account.Ranks["COIN/FIRST"], 5, 10);   // the square's collection coins (CT_DiceEndEventInfos 43)
        }
        using (var again = GameSession.LogIn(account.AccountID))   // the login's RM_GetDungeon keeps the run: its Name is the event's Idx
        {
            again.Do("wait 5");
            Assert.Equal(2, account.Dungeons.Single().Step);
        }
    }

    [Fact]
    public void ALandmarkAboveThePlayersLevelStaysClosed()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4002");
            game.Do("click 4002");                      // Dragon Peak opens at level 30
            game.WaitFor(string.Format(Localization.Get("ctrlAdventure_LandmarkItem0"), 30));
            Assert.DoesNotContain("layerDungeon/btnOK", game.Screen());
        }
    }

    /// <summary> The world map's rift (4301): RM_GetEvent GuerillaDungeon, then its lobby; meanwhile runs before the rift is tapped. </summary>
    static void OpenRiftLobby(GameSession game, System.Action meanwhile)
    {
        game.Do("click btnAdventure");
        game.Do("click btnAdventure_Adventure");
        game.WaitFor("posLandMarkList/4301");
        meanwhile();
        game.Do("click 4301");
        game.WaitFor("listView/0/inputName label \"Rift hall\"");
    }

    [Fact]
    public void TheGuerrillaDungeonIsEnteredFromItsLobby()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            OpenRiftLobby(game, () => { });
            game.Do("click listView/0");                // RM_InDungeon (Guerrilla)
            game.WaitFor("dice/btnDice");
            Assert.Equal(430101, account.Dungeons.Single().DungeonID);
        }
    }

    /// <summary> With the guerrilla event's clears (its Use) used up, its lobby refuses the dungeon: the server counts the player's clears in the event's State. </summary>
    [Fact]
    public void TheGuerrillaDungeonIsRefusedWhenItsClearsAreUsedUp()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            var rift = GameSession.Server.Handle("getevent", "{\"AuthKey\":\"" + account.AuthKey + "\",\"Params\":{\"Category\":1}}")["Rows"].AsArray().First(e => (string)e["Type"] == "GuerillaDungeon");
            OpenRiftLobby(game, () => account.EventCounts[(long)rift["Idx"]] = long.Parse((string)rift["Use"]));   // cleared as often as it allows (the world map hides it from then on)
            game.Do("click listView/0");
            game.WaitFor(Localization.Get("T13C00I0501"));
            Assert.Empty(account.Dungeons);
        }
    }
}
