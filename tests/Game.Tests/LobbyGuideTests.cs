/*
 * Each test drives a new registered account from the lobby through typed click and wait commands
 * and checks the printed screen text. Asserts on absence come after a short wait, so that a late
 * popup or close can first take effect.
 */
using System;
using Dorvaria.Japan;
using Xunit;

/// <summary> Lobby menus, status bars, automatic popups and guide pages. </summary>
public class LobbyGuideTests
{
    [Fact]
    public void TheFirstVisitOfAScreenShowsItsGuidePagesOnce()
    {
        using (var game = GameSession.InLobby())
        {
            // Set before the first friends visit, so that this visit offers the guide that the
            // rest of the test expects.
            LocalDataManager.I.SetGuide();   // what making the avatar on this device does (layoutCreateAvata)
            game.Do("click btnFriend");
            game.WaitFor("btnGuideOpen");
            game.Do("click btnGuideOpen");
            game.WaitFor("texImage texture guide_friends_1");
            game.Do("click btnImageNext");
            game.WaitFor("texImage texture guide_friends_2");
            game.Do("click btnImageClose");
            game.Do("wait 2");
            Assert.DoesNotContain("btnImageClose", game.Screen());
            game.Do("click btnReturn");
            game.WaitFor("prefLayoutMain");
            game.Do("click btnFriend");
            game.WaitFor("category_search");
            // Gives a guide popup that would still come the time to appear before its absence is
            // asserted.
            game.Do("wait 2");
            Assert.DoesNotContain("btnGuideOpen", game.Screen());
            // After the first visit, the screen's own guide button still opens page one.
            game.Do("click prefLayoutFriends(Clone)/btnGuide");
            game.WaitFor("texImage texture guide_friends_1");
        }
    }

    [Fact]
    public void TheFullMenuReachesTheFriendsAndMailScreensAndTheBarReturns()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuFriends");
            game.Do("click btnMenuFriends");
            game.WaitFor("prefLayoutFriends");
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuMessenger");
            game.Do("click btnMenuMessenger");
            var screen = game.WaitFor("prefLayoutMessenger");
            // The messenger replaces the friends screen rather than stacking on it, so one return
            // reaches the lobby.
            Assert.DoesNotContain("prefLayoutFriends", screen);
            game.Do("click btnReturn");
            game.WaitFor("prefLayoutMain");
        }
    }
}
