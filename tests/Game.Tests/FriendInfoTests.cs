using System.Linq;
using Xunit;

/// <summary> Issue 19, friends: a friend's profile and deck, denying a request, the recommended players. </summary>
public class FriendInfoTests
{
    /// <summary> A registered account that has played once (its first deck made at login). </summary>
    static GameServerStandIn.Account Played(string name)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, name + id.Substring(1, 4));
        using (var game = new GameSession(id)) { game.WaitFor("btnNext"); game.Do("click btnNext"); game.WaitFor("prefLayoutMain"); }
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
            ann.Friends.Add(bob.MID); bob.Friends.Add(ann.MID);
            game.Do("click btnFriend");
            game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_info");           // RM_GetData of the friend: character, titles, decks, cards
            game.WaitFor("input_NickName label \"" + bob.Name + "\"");
            Assert.Contains("input_Introduce label \"Hello from Bob\"", game.Screen());
            game.Do("click btnDeckInfo");                              // the leader deck's cards
            var deck = System.Text.Json.Nodes.JsonNode.Parse(bob.OfType("deck").First().Attribute);
            var main1 = bob.Find((long)deck["Main1"]);
            game.WaitFor("posCard0/prefCtrlCard(Clone)/card/textCardName label \"Card " + main1.Name + "\"");
        }
    }
}
