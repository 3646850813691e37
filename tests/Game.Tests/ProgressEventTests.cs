using System.Linq;
using Xunit;

/// <summary> The collection-coin event, daily and season achievements, quest shortcuts, the profile's charm. </summary>
public class ProgressEventTests
{
    [Fact]
    public void TheCoinCounterOpensTheCoinEventWithItsRankingAndRewards()
    {
        // A new id per test keeps the accounts apart; the name is a letter plus characters 1 to 6
        // of the id, so Substring needs an id of at least seven characters.
        var id = GameSession.NewId();
        GameSession.Register(id, "C" + id.Substring(1, 6));
        var account = GameSession.Server.State.ByAccount(id);
        account.Ranks["COIN/FIRST"] = 15;                      // coins of the first round, collected in the event dungeon
        account.Ranks["COIN/ALL"] = 15;
        // Karma is read before login so the check below is a difference (+100) rather than an
        // absolute value.
        long karma = account.Value("character", "karma");
        using (var game = GameSession.LogIn(id))
        {
            // The wait gives the login-time reward request time to reach the server before its log
            // is read.
            game.Do("wait 2");
            // 15 coins reach the first threshold (10): its reward is taken at login
            Assert.Contains(account.Logs, l => l.Type == "collectioncoin" && l.SParam == "1" && l.LParam == 0);
            // Traced: 15 coins pass the threshold of 10 and add 100 karma; an exact equality also
            // fails if the reward were taken twice.
            Assert.Equal(karma + 100, account.Value("character", "karma"));
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4201");
            game.Do("click 4201");
            game.WaitFor("inputItemCount label \"15\"");
            game.Do("click btnIcon");                                  // the coin counter opens the event
            game.WaitFor("lbl_CoinCount label \"15\"");
            // With 15 coins past the first threshold of 10, the next one shown is 20.
            Assert.Contains("CoinReward/1/lblItemCounts label \"20\"", game.Screen());   // the next threshold
            game.Do("click btnCoinRanking");
            var screen = game.WaitFor("lbl_Name label \"" + account.Name + "\"");   // the player's row among the rankers
            // The title is read from the localization table, so the check holds whichever language
            // is loaded.
            Assert.Contains("lbl_RankingTitle label \"" + Localization.Get("CL056") + "\"", screen);
            game.Do("click btnRankingReward");                        // the round's reward bands (getrankinfo)
            game.WaitFor("lbl_Title label \"1st\"");
        }
    }

    [Fact]
    public void CoinsBelowTheFirstThresholdTakeNoReward()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "C" + id.Substring(1, 6));
        var account = GameSession.Server.State.ByAccount(id);
        // 9 is one below the first threshold of 10, the edge case of the test above.
        account.Ranks["COIN/FIRST"] = 9;
        account.Ranks["COIN/ALL"] = 9;
        long karma = account.Value("character", "karma");
        using (var game = GameSession.LogIn(id))
        {
            game.Do("wait 2");
            // With no log and karma equal to its value before login, no reward was taken.
            Assert.DoesNotContain(account.Logs, l => l.Type == "collectioncoin");
            Assert.Equal(karma, account.Value("character", "karma"));
        }
    }

    [Fact]
    public void ADailyAchievementIsReachedByAShopBuyAndRewards()
    {
        GameSession.WithinOneDay();
        using (var game = GameSession.InLobby())
        {
            // InLobby gives no account handle, so the server's account is found by the client's
            // MID.
            var account = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            long karma = account.Value("character", "karma");
            game.Do("click btnGacha");
            game.Do("click btnGacha_Shop");
            game.WaitFor("label \"Ki Potion\"");
            game.Do("click btnBuy");                                   // 10 medals
            game.WaitFor("btnConfirm");
            game.Do("click btnConfirm");
            game.WaitFor("Thank you for your purchase.");
            game.Do("wait 2");
            // the buy counts for "Daily shopper" (1 of 1): its reward (the card 2001) comes with the count
            Assert.Contains(account.OfType("card"), c => c.Name == "2001");
            // Only the purchase's 10 is taken: the achievement pays a card, not karma, so karma
            // ends exactly 10 lower.
            Assert.Equal(karma - 10, account.Value("character", "karma"));
            game.Do("click Attention");
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuAchievement");
            game.Do("click btnMenuAchievement");                       // the daily tab comes first
            // The first row (index 0) of the daily tab is the shop achievement, reached at 1 of 1
            // by the single buy.
            var screen = game.WaitFor("Draggalbe_Panel/0/lblProgressCount label \"1/1\"");
            Assert.Contains("Draggalbe_Panel/0/lblTitle label \"Daily shopper\"", screen);
            Assert.Contains(Localization.Get("PE0869"), game.WaitFor("lblAllComplete label"));   // the dialog of the day's achievements
            game.Do("click tabSeason");
            game.WaitFor("lblTitle label \"Season customer\"");
            // The same buy counts 1 toward the season goal of 5, which is not yet due, so
            // receive-all has nothing to give.
            Assert.Contains("lblProgressCount label \"1/5\"", game.Screen());
            game.Do("click btnReceiveAll");                            // nothing due: the code's own notice
            game.WaitFor(Localization.Get("layoutAchievement_NoReward"));
        }
    }

    [Fact]
    public void ADailyAchievementReachedWithoutItsRewardIsReceivedFromTheList()
    {
        GameSession.WithinOneDay();
        var id = GameSession.NewId();
        GameSession.Register(id, "D" + id.Substring(1, 6));
        var account = GameSession.Server.State.ByAccount(id);
        // The server is asked for the event list (category 1) directly, to learn the daily shop
        // event's Idx, which keys EventCounts and EventDays.
        var events = GameSession.Server.Handle("getevent", "{\"AuthKey\":\"" + account.AuthKey + "\",\"Params\":{\"Category\":1}}")["Rows"].AsArray();
        // First throws if the list holds no such event, so the test fails here rather than later.
        long idx = (long)events.First(e => (string)e["Type"] == "dairydata" && (string)e["Name"] == "ShopCount")["Idx"];
        account.EventCounts[idx] = 1;                                  // reached, its reward not taken
        // Stamped with the current time so the count belongs to today.
        account.EventDays[idx] = System.DateTime.Now;
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuAchievement");
            game.Do("click btnMenuAchievement");
            game.WaitFor("Draggalbe_Panel/0/lblProgressCount label \"1/1\"");
            game.Do("click btnReceiveAll");                            // RM_SetEvent with no count: the reward
            game.WaitFor("lblAchieveCount label \"1\"");
        }
        // Checked after the session ends: the server records the event as rewarded, and the card
        // 2001 arrives.
        Assert.Contains(idx, account.RewardedEvents);
        Assert.Contains(account.OfType("card"), c => c.Name == "2001");
    }

    /// <summary> A registered player at a level, the quests given done, logged in, in the lobby. </summary>
    static GameSession AtLevel(int level, out GameServerStandIn.Account account, params string[] questsDone)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Q" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        // The level is written before login; the shortcut tests set it below or above a dungeon's
        // level bar.
        account.Find("character", "level").Count = level;
        // Each finished quest becomes a clearquest log row with a fresh Idx, so the next quest in
        // the chain is the current one at login.
        foreach (var quest in questsDone)
            account.Logs.Add(new GameServerStandIn.LogRow { Idx = GameSession.Server.State.NewIdx(), Type = "clearquest", Name = quest, Created = System.DateTime.Now });
        return GameSession.LogIn(id);
    }

    /// <summary> Closes the achievement reached at login, reads the quest's story and waits for the quest popup. </summary>
    static void ReadQuestStory(GameSession game, string storyLine)
    {
        // The Newcomer achievement appears at login ahead of the story, so it is waited for and
        // closed first.
        game.WaitFor("lbl_Title label \"Newcomer\"");
        game.Do("wait 1");
        game.Do("click btnAchieveClose");
        game.WaitFor(storyLine);                                       // the quest starts with its story
        game.Do("click btnStoryNext");
        game.WaitFor("btnShortCut_Tina");
    }

    [Fact]
    public void AQuestsShortcutEntersItsDungeon()
    {
        GameServerStandIn.Account account;
        // Level 3 with quest 101 done makes quest 102 the current one.
        using (var game = AtLevel(3, out account, "101"))
        {
            ReadQuestStory(game, "The Forest Path waits beyond the gate.");
            Assert.Contains("lbl_Title_Tina label \"Into the forest\"", game.Screen());
            game.Do("click btnShortCut_Tina");                         // quest 102 goes to the Forest Path (RM_InDungeon)
            game.WaitFor("dice/btnDice");
            // Single also proves that exactly one dungeon was entered.
            Assert.Equal(400101, account.Dungeons.Single().DungeonID);
        }
    }

    [Fact]
    public void AQuestsShortcutToADungeonAboveThePlayersLevelIsRefused()
    {
        GameServerStandIn.Account account;
        // Level 4 with quests 101 and 102 done makes quest 103 current, and 4 is below the lair's
        // level of 30.
        using (var game = AtLevel(4, out account, "101", "102"))
        {
            ReadQuestStory(game, "A dragon sleeps on the peak.");
            game.Do("click btnShortCut_Tina");                         // quest 103: the Dragon Lair opens at level 30
            // The expected text is the localized format filled with 30, the level the dungeon
            // needs.
            game.WaitFor(string.Format(Localization.Get("unitDQuestPopup2"), 30));
            // The refusal comes before entry, so the server holds no dungeon for the account.
            Assert.Empty(account.Dungeons);
        }
    }

    /// <summary> The profile shows the charm worn (wearing one: EconomyTests) and opens the inventory on its charms tab. </summary>
    [Fact]
    public void TheProfileShowsTheWornCharmAndOpensTheCharmsTab()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "H" + id.Substring(1, 6));
        var account = GameSession.Server.State.ByAccount(id);
        // The charm is added through setdata as a client would add it, so the server holds the
        // item row whose Idx the slot row needs.
        GameSession.Server.Handle("setdata", "{\"AuthKey\":\"" + account.AuthKey + "\",\"Items\":[{\"Operration\":12,\"Type\":\"item\",\"Name\":\"1200001\",\"Count\":1}]}");
        // Slot 1 points at the charm by putting the item's Idx in Count; the profile finds
        // charmSlot1's sprite through it.
        account.Rows.Add(new GameServerStandIn.DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "slot", Name = "1", Count = account.Find("item", "1200001").Idx });
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMyInfo");
            game.WaitFor("charmSlot1 [click] sprite item_1200001");
            game.Do("click charmSlot1");
            game.WaitFor("inputCharmDesc label \"Lucky Charm");
            game.Do("click btnCharm");                                 // the inventory, on its charms tab
            game.WaitFor("lblItemName label \"Lucky Charm\"");
            Assert.Contains("lblEquip label \"Take off\"", game.Screen());
        }
    }

    [Fact]
    public void ARankersProfileOpensFromTheCoinRanking()
    {
        var topID = GameSession.NewId();
        GameSession.Register(topID, "T" + topID.Substring(1, 6));
        using (var game = GameSession.LogIn(topID)) { }                            // played once: its first deck
        var top = GameSession.Server.State.ByAccount(topID);
        // 100000 coins put this account first in the ranking, ahead of the lobby account and any
        // account made by other tests.
        top.Ranks["COIN/FIRST"] = 100000;
        top.Ranks["COIN/ALL"] = 100000;
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4201");
            game.Do("click 4201");
            game.WaitFor("btnIcon");
            game.Do("click btnIcon");
            game.WaitFor("btnCoinRanking");
            game.Do("click btnCoinRanking");
            game.WaitFor("goTopRank/prefCtrlCollectionCoinRanking(Clone)/lbl_Name label \"" + top.Name + "\"");
            // The click goes to the top rank's own row, so the profile that opens must be this
            // account's.
            game.Do("click goTopRank/prefCtrlCollectionCoinRanking(Clone)/gdUserInfo");   // the first place's details
            game.WaitFor("input_NickName label \"" + top.Name + "\"");
        }
    }
}
