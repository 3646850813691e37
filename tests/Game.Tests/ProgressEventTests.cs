using System.Linq;
using Xunit;

/// <summary> Issue 18, continued: the collection-coin event, daily and season achievements, quest shortcuts, buffs. </summary>
public class ProgressEventTests
{
    static GameSession LogIn(string id)
    {
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    [Fact]
    public void TheCoinCounterOpensTheCoinEventWithItsRankingAndRewards()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "C" + id.Substring(1, 6));
        var account = GameSession.Server.State.ByAccount(id);
        account.Ranks["COIN/FIRST"] = 15;                      // coins of the first round, collected in the event dungeon
        account.Ranks["COIN/ALL"] = 15;
        long karma = account.Value("character", "karma");
        using (var game = LogIn(id))
        {
            game.Do("wait 2");
            // 15 coins reach the first threshold (10): its reward is taken at login
            Assert.Contains(account.Logs, l => l.Type == "collectioncoin" && l.SParam == "1" && l.LParam == 0);
            Assert.Equal(karma + 100, account.Value("character", "karma"));
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4201");
            game.Do("click 4201");
            game.WaitFor("inputItemCount label \"15\"");
            game.Do("click btnIcon");                                  // the coin counter opens the event
            game.WaitFor("lbl_CoinCount label \"15\"");
            Assert.Contains("CoinReward/1/lblItemCounts label \"20\"", game.Screen());   // the next threshold
            game.Do("click btnCoinRanking");
            var screen = game.WaitFor("lbl_Name label \"" + account.Name + "\"");   // the player's row among the rankers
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
        account.Ranks["COIN/FIRST"] = 9;
        account.Ranks["COIN/ALL"] = 9;
        long karma = account.Value("character", "karma");
        using (var game = LogIn(id))
        {
            game.Do("wait 2");
            Assert.DoesNotContain(account.Logs, l => l.Type == "collectioncoin");
            Assert.Equal(karma, account.Value("character", "karma"));
        }
    }
}
