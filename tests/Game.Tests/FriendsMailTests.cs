using System;
using Xunit;

/// <summary> Friends, helpers and mail between two accounts of the server stand-in (issue 19). </summary>
public class FriendsMailTests
{
    /// <summary> A registered account that has played once (its first deck made at login). </summary>
    static string Played(string name)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, name + id.Substring(1, 4));
        using (var game = new GameSession(id)) { game.WaitFor("btnNext"); game.Do("click btnNext"); game.WaitFor("prefLayoutMain"); }
        return id;
    }

    static GameServerStandIn.Account Account(string id) { return GameSession.Server.State.ByAccount(id); }

    [Fact]
    public void AFriendRequestSentBySearchIsAcceptedByTheOtherAccount()
    {
        var bob = Played("Bob");
        GameServerStandIn.Account ann;
        using (var game = GameSession.InLobby())
        {
            ann = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            game.Do("click btnFriend");
            game.WaitFor("category_search");
            game.Do("click category_search");
            game.Do("wait 3");
            game.Do("type inputSearchNicName " + Account(bob).Name);
            game.Do("click btnSearch");
            game.WaitFor("input_Name label \"" + Account(bob).Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_confirm");
            game.WaitFor("ctrlFriends_Item4");
            game.Do("click OK");
            game.Do("wait 3");
        }
        using (var game = new GameSession(bob))
        {
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            game.WaitFor("prefLayoutMain");
            game.Do("click btnFriend");
            game.WaitFor("category_add");
            game.Do("click category_add");
            game.WaitFor("input_Name label \"" + ann.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_confirm");
            game.WaitFor("ctrlFriends_Item3");
            game.Do("click OK");
            game.Do("wait 3");
            game.Do("click category_list");
            var screen = game.WaitFor("layerCount/lblFriendList label \"1/");
            Assert.Contains("gridItem/FriendItem 0/input_Name label \"" + ann.Name + "\"", screen);
        }
        Assert.Contains(ann.MID, Account(bob).Friends);
        Assert.Contains(Account(bob).MID, ann.Friends);
    }
}
