using System.Linq;
using Dorvaria.Japan;
using GameServerStandIn;
using Xunit;

/// <summary> Helpers: the reward for a friend used as helper, taken on the friends screen. </summary>
public class HelperRewardTests
{
    /// <summary>
    /// The player uses friend Bob as helper on the friends screen (as FriendsMailTests does); the
    /// game reads the helper list again after the hire, and Bob's row offers the helper reward.
    /// </summary>
    static (GameSession, Account, Account) HelpedBy()
    {
        GameSession.WithinOneDay();
        var nick = "H" + GameSession.NewId().Substring(1, 6);
        var game = GameSession.InLobby(nick);
        var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
        var bob = BattleJobTests.Friend(game, a);
        game.Do("click btnFriend");
        game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
        game.Do("click gridItem/FriendItem 0/btn_employ/btnEmploy");
        game.WaitFor(Localization.Get("ctrlFriends_Item2"));
        game.Do("click OK");
        game.WaitFor("gridItem/FriendItem 0/btnReward1 [click]");
        return (game, a, bob);
    }

    [Fact]
    public void TheHelperRewardIsTaken()
    {
        var (game, a, bob) = HelpedBy();
        using (game)
        {
            long karma = a.Value("character", "karma");
            game.Do("click gridItem/FriendItem 0/btnReward1");
            game.Do("wait 2");
            Assert.Equal(karma + 50, a.Value("character", "karma"));
            Assert.Equal(karma + 50, (long)DB_Character.O.Karma.Value);
            Assert.Contains(a.Logs, l => l.Type == "rewardhelper" && l.LParam == bob.MID);
        }
    }

    /// <summary> The reward of one friend is taken once a day: a second tap is refused (10215), the karma stays, and the friends screen no longer offers it. </summary>
    [Fact]
    public void TheHelperRewardIsTakenOnceADay()
    {
        var (game, a, bob) = HelpedBy();
        using (game)
        {
            game.Do("click gridItem/FriendItem 0/btnReward1");
            game.Do("wait 2");
            long karma = a.Value("character", "karma");
            game.Do("click gridItem/FriendItem 0/btnReward1");
            game.WaitFor("This is already done.");
            Assert.Equal(karma, a.Value("character", "karma"));
            game.Do("click btnReturn");   // the friends screen again: the taken reward is no longer offered
            game.Do("click btnFriend");
            Assert.DoesNotContain("gridItem/FriendItem 0/btnReward1 [click]", game.WaitFor("gridItem/FriendItem 0/input_Name"));
        }
    }
}
