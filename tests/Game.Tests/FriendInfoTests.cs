/*
 * Checks the friend screens of the client against the test server. Other accounts are first
 * registered and played once through the server, then their friendships, greetings or requests are
 * set in the server's state or sent through its handlers. The client is then driven by clicks, and
 * both its screen text and the server's state are asserted. Me resolves whichever account the
 * running client is logged in as, so it is only called inside the InLobby session.
 */
using System.Linq;
using Xunit;

/// <summary> Friends: a friend's profile and deck, denying a request, the recommended players. </summary>
public class FriendInfoTests
{
    /// <summary> A registered account that has played once (its first deck made at login). </summary>
    static GameServerStandIn.Account Played(string name)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, name + id.Substring(1, 4));
        // The empty using closes the session at once, so only the login's effects on the server
        // remain.
        using (GameSession.LogIn(id)) { }
        return GameSession.Server.State.ByAccount(id);
    }

    static GameServerStandIn.Account Me() { return GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID); }

    [Fact]
    public void AFriendsProfileAndDeckAreShown()
    {
        var bob = Played("Bob");
        bob.Greeting = "Hello from Bob";
        using (var game = GameSession.InLobby())
        {
            var ann = Me();
            // The friendship is written on both accounts before the friend screen opens, so the
            // list the client fetches already shows Bob.
            ann.Friends.Add(bob.MID); bob.Friends.Add(ann.MID);
            game.Do("click btnFriend");
            game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_info");           // RM_GetData of the friend: character, titles, decks, cards
            game.WaitFor("input_NickName label \"" + bob.Name + "\"");
            Assert.Contains("input_Introduce label \"Hello from Bob\"", game.Screen());
            game.Do("click btnDeckInfo");                              // the leader deck's cards
            // The deck row's Attribute is JSON whose Main1 value is the key of a card row, looked
            // up to learn the card name the screen must show.
            var deck = System.Text.Json.Nodes.JsonNode.Parse(bob.OfType("deck").First().Attribute);
            var main1 = bob.Find((long)deck["Main1"]);
            game.WaitFor("posCard0/prefCtrlCard(Clone)/card/visibleLoaded/textCardName label \"Card " + main1.Name + "\"");
        }
    }

    [Fact]
    public void ADeniedFriendRequestIsDroppedWithoutAFriendship()
    {
        var bob = Played("Bob");
        using (var game = GameSession.InLobby())
        {
            var ann = Me();
            // The request is sent as Bob through the server handler, so it reaches Ann's add tab
            // as a pending request.
            GameSession.Server.Handle("askfriend", "{\"AuthKey\":\"" + bob.AuthKey + "\",\"Items\":[{\"MID\":" + ann.MID + "}]}");
            game.Do("click btnFriend");
            game.WaitFor("category_add");
            game.Do("click category_add");
            game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_delete");
            game.WaitFor(string.Format(Localization.Get("ctrlFriends_Item6"), bob.Name));
            game.Do("click " + Localization.Get("ctrlFriends_Item12"));   // RM_SetMessage delete of the request
            game.Do("wait 3");
            Assert.DoesNotContain(ann.Mails, m => m.Category == "friend");
            Assert.Empty(ann.Friends);
            Assert.Empty(bob.Friends);
            Assert.DoesNotContain("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"", game.Screen());
        }
    }

    [Fact]
    public void TheRecommendedPlayersAreOthersNotYetFriends()
    {
        var bob = Played("Bob");
        Played("Cid");
        using (var game = GameSession.InLobby())
        {
            var ann = Me();
            ann.Friends.Add(bob.MID); bob.Friends.Add(ann.MID);
            game.Do("click btnFriend");
            game.WaitFor("category_search");
            game.Do("click category_search");                          // the search tab lists recommended players
            var screen = game.WaitFor("gridItem/FriendItem 0/input_Name label");
            // Keeps only the grid items' name-label lines and takes the text after the 7
            // characters of `label "`, dropping the closing quote: `...FriendItem 1/input_Name
            // label "Cid"` gives Cid.
            var names = screen.Split('\n').Where(l => l.Contains("scrollView/gridItem/FriendItem ") && l.Contains("/input_Name label"))
                .Select(l => l.Substring(l.IndexOf("label \"") + 7).TrimEnd('"')).ToList();
            Assert.NotEmpty(names);
            Assert.DoesNotContain(bob.Name, names);                    // a friend already
            Assert.DoesNotContain(ann.Name, names);                    // oneself
            // Every listed name must belong to an account the server knows.
            Assert.All(names, n => Assert.NotNull(GameSession.Server.State.ByName(n)));
        }
    }
}
