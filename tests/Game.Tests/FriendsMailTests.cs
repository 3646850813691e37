using System;
using Xunit;

/// <summary> Friends, helpers and mail between two accounts of the server stand-in. </summary>
public class FriendsMailTests
{
    /// <summary> A registered account that has played once (its first deck made at login). </summary>
    static string Played(string name)
    {
        var id = GameSession.NewId();
        // The suffix is four characters of the new id, so each test's Bob gets a different name on
        // the one server that all tests share.
        GameSession.Register(id, name + id.Substring(1, 4));
        using (GameSession.LogIn(id)) { }
        return id;
    }

    /// <summary>
    /// Looks up the server-side record by DMM id; tests read it and change it directly, as
    /// MakeFriends and Gift do.
    /// </summary>
    static GameServerStandIn.Account Account(string id) { return GameSession.Server.State.ByAccount(id); }

    [Fact]
    public void AFriendRequestSentBySearchIsAcceptedByTheOtherAccount()
    {
        var bob = Played("Bob");
        GameServerStandIn.Account ann;
        using (var game = GameSession.InLobby())
        {
            // DB_Account.I.MID is the client's MID for the account that InLobby just logged in.
            ann = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            game.Do("click btnFriend");
            game.WaitFor("category_search");
            game.Do("click category_search");
            game.Do("wait 3");
            game.Do("type inputSearchNicName " + Account(bob).Name);
            game.Do("click btnSearch");
            // Waiting for Bob's name label makes sure the search result is on screen before row
            // 0's confirm button is tapped.
            game.WaitFor("input_Name label \"" + Account(bob).Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_confirm");
            // ctrlFriends_Item4 is a format string filled with Bob's name; the test waits for its
            // text after sending the request.
            game.WaitFor(string.Format(Localization.Get("ctrlFriends_Item4"), Account(bob).Name));
            game.Do("click OK");
            game.Do("wait 3");
        }
        // The first session was disposed at the end of its block, so Bob's login starts a fresh
        // game on the same server.
        using (var game = GameSession.LogIn(bob))
        {
            game.Do("click btnFriend");
            game.WaitFor("category_add");
            game.Do("click category_add");
            game.WaitFor("input_Name label \"" + ann.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_confirm");
            game.WaitFor(string.Format(Localization.Get("ctrlFriends_Item3"), ann.Name));
            game.Do("click OK");
            game.Do("wait 3");
            Assert.DoesNotContain("gridItem/FriendItem 0/input_Name label \"" + ann.Name + "\"", game.Screen());   // the accepted request leaves its tab
            game.Do("click category_list");
            // The count label starting with "1/" means the list now holds exactly one friend.
            var screen = game.WaitFor("layerCount/lblFriendList label \"1/");
            Assert.Contains("gridItem/FriendItem 0/input_Name label \"" + ann.Name + "\"", screen);
        }
        // Acceptance must be written on both server records, not only shown on Bob's screen.
        Assert.Contains(ann.MID, Account(bob).Friends);
        Assert.Contains(Account(bob).MID, ann.Friends);
    }

    /// <summary>
    /// Adds each MID to the other's Friends with no screen involved, giving the state that an
    /// accepted request produces.
    /// </summary>
    static void MakeFriends(GameServerStandIn.Account a, GameServerStandIn.Account b) { a.Friends.Add(b.MID); b.Friends.Add(a.MID); }

    static void Gift(GameServerStandIn.Account to, long karma)
    {
        // The mail is a reward from MID 1000 with the content "Gift", which tests wait for in the
        // list's summary label. It carries one karma entry of the given count, and its Idx comes
        // from the server's NewIdx.
        to.Mails.Add(new GameServerStandIn.Mail
        {
            Idx = GameSession.Server.State.NewIdx(), Category = "reward", Type = "system", FromMID = 1000, Content = "Gift", Reward = 1,
            Created = DateTime.Now, Items = { new GameServerStandIn.RewardEntry { Kind = "karma", Count = karma } },
        });
    }

    [Fact]
    public void AMailSentToAFriendIsReadAndDeletedByThem()
    {
        var bob = Account(Played("Bob"));
        using (var game = GameSession.InLobby())
        {
            var ann = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            // The link is made inside the session because ann's record is found only from the
            // logged-in client's MID.
            MakeFriends(ann, bob);
            game.Do("click btnMessenger");
            game.WaitFor("btnSend");
            game.Do("click btnSend");
            game.WaitFor("inputDesc");
            game.Do("type inputName " + bob.Name);
            game.Do("type inputDesc Hello_Bob!");
            game.Do("click btnSendMail");
            // layoutMessenger5 is the text shown once the mail is sent.
            game.WaitFor(Localization.Get("layoutMessenger5"));
        }
        // Bob's server record must hold exactly one mail, and its content must be the typed text.
        Assert.Equal("Hello_Bob!", Assert.Single(bob.Mails).Content);
        using (var game = GameSession.LogIn(bob.AccountID))
        {
            game.Do("click btnMessenger");
            game.WaitFor("btnSend");
            game.Do("click friend");
            game.WaitFor("list/0/Summary/lblSummary label \"Hello_Bob!\"");
            game.Do("click list/0/Summary/btnOpen");
            game.WaitFor("Extend/lblExtend label \"Hello_Bob!\"");
            // Opening the mail shows its text, yet at this point the server record's Read is still
            // 0.
            Assert.Equal(0, bob.Mails[0].Read);
            game.Do("click panelMessengerEach/prefCtrlMessengerList_Item(Clone)/btn_delete");
            game.WaitFor(Localization.Get("ctrlMessengerList_Item10"));
            game.Do("click OK");
            game.WaitFor(Localization.Get("ctrlMessengerList_Item11"));
        }
        // The delete confirmed with OK removes the mail from Bob's server record, not only from
        // the list.
        Assert.Empty(bob.Mails);
    }

    [Fact]
    public void AGiftMailIsReceivedIntoTheAccount()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Gif" + id.Substring(1, 4));
        var me = Account(id);
        // The gift is written before the first login, so it is already waiting when the messenger
        // first fetches the list.
        Gift(me, 300);
        // Karma is read before login and serves as the baseline for the 300 the gift adds.
        long before = me.Value("character", "karma");
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMessenger");
            game.WaitFor("list/0/Summary/lblSummary label \"Gift\"");
            game.Do("click list/0/btnReward");
            game.WaitFor(Localization.Get("ctrlMessengerList_Item9"));
            // The label uses N0 in the current culture; if before is 1000, it must read 1,300 with
            // that culture's group separator.
            Assert.Contains("lblKarma label \"" + string.Format("{0:N0}", before + 300) + "\"", game.Screen());
            game.Do("click OK");
            game.Do("wait 3");
            Assert.DoesNotContain("lblSummary label \"Gift\"", game.Screen());   // the taken gift leaves the list
        }
        Assert.Equal(before + 300, me.Value("character", "karma"));
        Assert.Empty(me.Mails);
    }

    /// <summary> A gift of two karma entries (as a social raid's mail gives the first place's and the opener's) opens as one entry of their sum, and pays it. </summary>
    [Fact]
    public void AGiftOfTwoEntriesOfOneCurrencyOpensAsTheirSum()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Two" + id.Substring(1, 4));
        var me = Account(id);
        Gift(me, 300);
        // A second karma entry of 100 is added to the same mail, so the opened reward should read
        // 300 + 100 = 400.
        me.Mails[0].Items.Add(new GameServerStandIn.RewardEntry { Kind = "karma", Count = 100 });
        long before = me.Value("character", "karma");
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMessenger");
            game.WaitFor("list/0/Summary/lblSummary label \"Gift\"");
            game.Do("click list/0/Summary/btnOpen");
            var open = game.WaitFor("rootItem/prefCtrlRewardItem(Clone)/valueLayer/valueNumber label \"400\"");
            // No second reward item clone may appear, because both entries merge into the one slot
            // showing 400.
            Assert.DoesNotContain("prefCtrlRewardItem(Clone)#2", open);
            game.Do("click panelMessengerEach/prefCtrlMessengerList_Item(Clone)/btnReward");
            game.WaitFor(Localization.Get("ctrlMessengerList_Item9"));
        }
        Assert.Equal(before + 400, me.Value("character", "karma"));
        Assert.Empty(me.Mails);
    }

    /// <summary> A dina gift opens with the dina (cash) icon beside its amount. </summary>
    [Fact]
    public void ADinaGiftOpensWithTheDinaIcon()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Din" + id.Substring(1, 4));
        var me = Account(id);
        Gift(me, 50);
        // The single entry of 50 becomes dina instead of karma.
        me.Mails[0].Items[0].Kind = "dina";
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMessenger");
            game.WaitFor("list/0/Summary/lblSummary label \"Gift\"");
            game.Do("click list/0/Summary/btnOpen");
            game.WaitFor("prefCtrlRewardItem(Clone)/valueLayer/valueNumber label \"50\"");
            Assert.Contains("prefCtrlRewardItem(Clone)/valueLayer/valueIcon sprite Icon_Cash", game.Screen());
        }
    }

    /// <summary> A gift of a card and an item of one id, and of karma beside an item whose id is karma's kind number, opens as four entries. </summary>
    [Fact]
    public void RewardsOfTwoKindsWithOneIdOpenApart()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Same" + id.Substring(1, 4));
        var me = Account(id);
        // Entries are karma 50, card 1002 x1, item 1002 x2 and item 3 x1.
        Gift(me, 50);
        me.Mails[0].Items.Add(new GameServerStandIn.RewardEntry { Kind = "card", ID = 1002, Count = 1 });
        me.Mails[0].Items.Add(new GameServerStandIn.RewardEntry { Kind = "item", ID = 1002, Count = 2 });
        me.Mails[0].Items.Add(new GameServerStandIn.RewardEntry { Kind = "item", ID = 3, Count = 1 });
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMessenger");
            game.WaitFor("list/0/Summary/lblSummary label \"Gift\"");
            game.Do("click list/0/Summary/btnOpen");
            // The slot under 1002 counting x1 is the card's, because the item of that id has count
            // 2.
            var open = game.WaitFor("rootItem/1002/slotLayer/slotCount label \"x1\"");
            Assert.Contains("valueLayer/valueNumber label \"50\"", open);
            // A reward item clone numbered 3 must be present in the opened list.
            Assert.Contains("rootItem/prefCtrlRewardItem(Clone)#3", open);
        }
    }

    [Fact]
    public void ReceiveAllTakesEveryGift()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "All" + id.Substring(1, 4));
        var me = Account(id);
        Gift(me, 100);
        // Gifts of 100 and 200 are expected to add 300 together through one receive-all.
        Gift(me, 200);
        long before = me.Value("character", "karma");
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnMessenger");
            // The row list/1 appears only when both gifts are listed, so both are on screen before
            // receive-all is tapped.
            game.WaitFor("list/1/Summary/lblSummary");
            game.Do("click btnRecvAll");
            game.WaitFor(Localization.Get("layoutMessenger0"));
        }
        Assert.Equal(before + 300, me.Value("character", "karma"));
        Assert.Empty(me.Mails);
    }

    [Fact]
    public void AMailWithoutTextIsNotSent()
    {
        var bob = Account(Played("Bob"));
        using (var game = GameSession.InLobby())
        {
            MakeFriends(GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID), bob);
            game.Do("click btnMessenger");
            game.WaitFor("btnSend");
            game.Do("click btnSend");
            game.WaitFor("inputDesc");
            game.Do("type inputName " + bob.Name);
            // Nothing is typed into inputDesc, so the mail has a name but no text.
            game.Do("click btnSendMail");
            // layoutMessenger3 is the refusal text; the server must then hold no mail for Bob.
            game.WaitFor(Localization.Get("layoutMessenger3"));
        }
        Assert.Empty(bob.Mails);
    }

    [Fact]
    public void AFriendIsUsedAsHelper()
    {
        var bob = Account(Played("Bob"));
        using (var game = GameSession.InLobby())
        {
            var ann = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            MakeFriends(ann, bob);
            game.Do("click btnFriend");
            game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
            // The employ button sits inside row 0's btn_employ; that row is Bob, ann's only
            // friend.
            game.Do("click gridItem/FriendItem 0/btn_employ/btnEmploy");
            game.WaitFor(Localization.Get("ctrlFriends_Item2"));
            game.Do("click OK");
            // The row's employTime appears once the hire has gone through.
            game.WaitFor("gridItem/FriendItem 0/employTime");
            // The hire is stored on ann's record as a friend/helper data row whose Count holds
            // Bob's MID.
            Assert.Equal(bob.MID, ann.Find("friend", "helper").Count);
            // Bob is told by a mail of type friendhelper, the first in his list.
            Assert.Equal("friendhelper", bob.Mails[0].Type);
        }
    }

    [Fact]
    public void AFriendIsDeletedOnBothSides()
    {
        var bob = Account(Played("Bob"));
        using (var game = GameSession.InLobby())
        {
            var ann = GameSession.Server.State.ByMID(Dorvaria.Japan.DB_Account.I.MID);
            MakeFriends(ann, bob);
            game.Do("click btnFriend");
            game.WaitFor("gridItem/FriendItem 0/input_Name label \"" + bob.Name + "\"");
            game.Do("click gridItem/FriendItem 0/btn_delete");
            game.WaitFor(string.Format(Localization.Get("ctrlFriends_Item5"), bob.Name));
            // The confirm button is found by its localized caption, ctrlFriends_Item11.
            game.Do("click " + Localization.Get("ctrlFriends_Item11"));
            // The count label starting with "0/" shows the list is empty before both records are
            // checked.
            game.WaitFor("layerCount/lblFriendList label \"0/");
            Assert.Empty(ann.Friends);
            Assert.Empty(bob.Friends);
        }
    }

    [Fact]
    public void SearchingOnesOwnNicknameIsRefused()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnFriend");
            game.WaitFor("category_search");
            game.Do("click category_search");
            game.Do("wait 3");
            // DB_User.O.NickName is the nickname of the player logged in to this session.
            game.Do("type inputSearchNicName " + Dorvaria.Japan.DB_User.O.NickName);
            game.Do("click btnSearch");
            // PE0852 is the refusal text the search must show for one's own nickname.
            game.WaitFor(Localization.Get("PE0852"));
        }
    }
}
