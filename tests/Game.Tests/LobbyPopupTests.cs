using System;
using System.Linq;
using System.Text.Json.Nodes;
using Dorvaria.Japan;
using Xunit;

/// <summary>
/// The lobby's automatic popups (sslSuddenDialogManager), notices and web pages, and the Ki bar.
/// The events they need are scheduled on the server for the test only (the built-in list has none).
/// </summary>
public class LobbyPopupTests
{
    static JsonObject Event(string type, string name, string attribute, string content = "", string use = "0")
    {
        return new JsonObject
        {
            ["Type"] = type, ["Name"] = name, ["Content"] = content, ["ContentType"] = "text", ["Use"] = use, ["State"] = "0",
            ["Attribute"] = attribute, ["Date_Start"] = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(),
            ["Date_End"] = new DateTimeOffset(2099, 12, 31, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds(),
            ["RepeatType"] = 0, ["Reward"] = 0, ["IsResult"] = false, ["ResultType"] = 0, ["RewardID"] = 0,
        };
    }

    /// <summary>
    /// A login bonus of 28 days: the first day's gift, then 100 medals a day, the card 1006 on the last. Days 27 to 1
    /// are written backwards (a gift goes by its day number), the card's day last (the popup reads the last entry as its card).
    /// </summary>
    static JsonObject LoginBonus(string firstDay = "character,karma,100")
    {
        var days = new JsonObject();
        for (int d = 27; d >= 1; d--) days[d.ToString()] = d == 1 ? firstDay : "character,karma,100";
        days["28"] = "card,1006,1";
        return Event("login", "loginreward", days.ToJsonString());
    }

    /// <summary> The web notice of the day (noti "web"): the lobby opens its page. </summary>
    static JsonObject WebNotice()
    {
        return Event("noti", "web", "{\"Rank\":1,\"LoopTime\":0}", "http://127.0.0.1:" + GameSession.Server.Port + "/notice/1");
    }

    /// <summary> A login image popup (noti "popup": Content its image) and a top ticker notice (noti "top"). </summary>
    static JsonObject PopupNotice() { return Event("noti", "popup", "{\"Rank\":1,\"LoopTime\":0}", "http://127.0.0.1:" + GameSession.Server.Port + "/notice/popup1.png"); }
    static JsonObject TopNotice() { return Event("noti", "top", "{\"Rank\":1,\"LoopTime\":60}", "Maintenance tonight at 2:00"); }

    /// <summary> The newcomer reward: 7 days, 50 medals a day and the card 1006 on the last (written last day first). </summary>
    static JsonObject NewcomerReward()
    {
        var days = new JsonObject();
        for (int d = 7; d >= 1; d--) days[d.ToString()] = d < 7 ? "character,karma,50" : "card,1006,1";
        var attr = new JsonObject { ["Attr"] = new JsonObject { ["Main"] = "Welcome to the game!", ["Date"] = "7 days from joining" }, ["Rewards"] = days };
        var ev = Event("newmember", "newmember", attr.ToJsonString(), "", "7");
        ev["ContentType"] = "0";
        return ev;
    }

    /// <summary> Runs a lobby session (a registered player) while the server runs the events. </summary>
    static void WithEvents(Action<GameSession, string> test, params JsonObject[] events)
    {
        var ids = events.Select(e => GameSession.Server.AddEvent(e)).ToList();
        try
        {
            GameSession.WithinOneDay();
            sslSuddenDialogManager.TodayNoticBanner = false;   // a new start of the app
            sslSuddenDialogManager.TodayPopup = false;
            var id = GameSession.NewId();
            GameSession.Register(id, "P" + id.Substring(1, 6));
            using (var game = GameSession.LogIn(id))
            {
                test(game, id);
            }
        }
        finally { foreach (var idx in ids) GameSession.Server.RemoveEvent(idx); }
    }

    [Fact]
    public void TheDaysFirstLobbyShowsTheLoginBonusAndTheServerGivesTheDaysGift()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("webview=\"http://127.0.0.1:" + GameSession.Server.Port + "/notice/1\"");
            game.Do("click btn_Close");
            game.WaitFor("lbl_AttendingDay label \"1\"");
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(1000 + 100, account.Value("character", "karma"));
            game.Do("click btnLoginRewardClose");
            game.Do("wait 3");
            Assert.DoesNotContain("btnLoginRewardClose", game.Screen());
            game.Do("click btnTotalMenu");
            game.Do("click btnMenuLoginReward");
            game.WaitFor("lbl_AttendingDay label \"1\"");
            game.Do("wait 3");
            Assert.Equal(1100, account.Value("character", "karma"));   // once a day
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }, WebNotice(), LoginBonus());
    }

    /// <summary> The login bonus ends on the server after the client read the events: its day is refused, the other popups still show. </summary>
    [Fact]
    public void ALoginBonusEndedWhileLoggingInLeavesTheOtherPopupsShowing()
    {
        var login = GameSession.Server.AddEvent(LoginBonus());
        var ids = new[] { GameSession.Server.AddEvent(WebNotice()), GameSession.Server.AddEvent(NewcomerReward()) };
        try
        {
            sslSuddenDialogManager.TodayNoticBanner = false;
            var id = GameSession.NewId();
            GameSession.Register(id, "P" + id.Substring(1, 6));
            using (var game = new GameSession(id))
            {
                game.WaitFor("btnNext");
                UnityEngine.UnityPlayer.ClickHandler(UnityEngine.UnityPlayer.FindTarget("btnNext"));
                for (int i = 0; i < 3000 && DB_LoginReward.I.Count == 0; i++) UnityEngine.UnityPlayer.Step();
                GameSession.Server.RemoveEvent(login);
                game.WaitFor("The game data was not found.");
                game.Do("click OK");
                game.WaitFor("webview=");
                game.Do("click btn_Close");
                game.WaitFor("round label \"Day 1\"");
            }
        }
        finally { GameSession.Server.RemoveEvent(login); foreach (var idx in ids) GameSession.Server.RemoveEvent(idx); }
    }

    /// <summary>
    /// A new player who skips the tutorial comes to the lobby before the day's login bonus is taken (the lobby opens while
    /// the tutorial value is still below 10): the menu's login bonus shows no day attended, and its close button closes it.
    /// </summary>
    [Fact]
    public void TheLoginBonusWithNoDayAttendedYetCloses()
    {
        var idx = GameSession.Server.AddEvent(LoginBonus());
        var id = GameSession.NewId();
        Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", "UseTutorialSkip");
        try
        {
            using (var game = new GameSession(id))
            {
                foreach (var (shown, command) in new[] {
                    ("btnNext", "click btnNext"), ("btnConfirm", "click btnConfirm"), ("btnAccept", "click btnAccept"),
                    ("InputAvataName", "type InputAvataName New" + id.Substring(1, 4)), ("InputAvataName", "click prefLayoutCreateAvata(Clone)/btnNext"),
                    ("\"OK\"", "click OK"), ("btnTirsha", "click btnTirsha"), ("prefLayoutCreateHoly(Clone)/btnOK", "click prefLayoutCreateHoly(Clone)/btnOK"),
                    ("dlg_Root/OK", "click dlg_Root/OK"), ("flagChester", "wait 1"), ("flagChester", "click flagChester"),
                    ("familyinfo/btnOK", "click familyinfo/btnOK"), ("btnSkipAll", "click btnSkipAll"),
                    (Localization.Get("unitDTutorialPopup0"), "click \"" + Localization.Get("PE0451") + "\"") })
                {
                    game.WaitFor(shown);
                    game.Do(command);
                }
                game.WaitFor("prefLayoutMain(Clone)");
                game.Do("wait 5");
                game.Do("click btnTotalMenu");
                game.Do("click btnMenuLoginReward");
                game.WaitFor("lbl_AttendingDay label \"0\"");
                game.Do("wait 3");
                game.Do("click btnLoginRewardClose");
                game.Do("wait 3");
                Assert.DoesNotContain("btnLoginRewardClose", game.Screen());
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", null);
            GameSession.Server.RemoveEvent(idx);
        }
    }

    [Fact]
    public void ALevelGainedInTheLobbyShowsTheLevelUpBannerAfterTheLoginBonus()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("webview=");
            game.Do("click btn_Close");
            game.WaitFor("lbl_AttendingDay label \"1\"");
            Assert.Equal(2, GameSession.Server.State.ByAccount(id).Value("character", "level"));   // 20 exp: level 2
            game.Do("click btnLoginRewardClose");
            var screen = game.WaitFor("lblKi label \"36(▲1)\"");   // the new total Ki (and its rise)
            Assert.Contains("numLevel/parentUI/Digits(1) sprite num_2", screen);
            game.Do("wait 6");
            Assert.DoesNotContain("btnLevelUpClose", game.Screen());   // it closes itself
        }, WebNotice(), LoginBonus("character,exp,20"));
    }

    [Fact]
    public void WithoutAWebNoticeTheLoginBonusAndTheLevelUpBannerShow()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("lbl_AttendingDay label \"1\"", 10);
            game.Do("click btnLoginRewardClose");
            game.WaitFor("btnLevelUpClose", 10);
        }, LoginBonus("character,exp,20"));
    }

    [Fact]
    public void ANewcomerGetsTheDaysNewcomerRewardAfterTheWebNotice()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("webview=");
            game.Do("click btn_Close");
            var screen = game.WaitFor("round label \"Day 1\"");
            Assert.Contains("eventDes label \"Welcome to the game!\"", screen);
            Assert.Contains("title sprite newmember_reward", screen);
            Assert.Equal(1050, GameSession.Server.State.ByAccount(id).Value("character", "karma"));
            game.Do("click btnUserRewardClose");
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuUserReward/Label label \"Newcomer bonus\"");
            game.Do("click btnMenuUserReward");
            game.WaitFor("btnUserRewardClose");
            Assert.Equal(1050, GameSession.Server.State.ByAccount(id).Value("character", "karma"));   // once a day
        }, WebNotice(), NewcomerReward());
    }

    [Fact]
    public void TheLoginImagePopupIsHiddenForTodayAndTheTopNoticeRolls()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("Popup/btnPopupToday");
            game.Do("click btnPopupToday");
            Assert.DoesNotContain("Popup/btnPopupToday", game.Screen());
            Assert.Contains(DB_PopupNotification.I.GetValueByIndex(0) is DB_PopupNotification.Row row ? row.Idx.ToString() : "-",
                LocalDataManager.I.IsPopupNoticeToday().Split(','));
            Assert.False(unitDNoticeDispaly.CheckPopupOpen());   // not again today
            game.WaitFor("lblTop label \"Maintenance tonight at 2:00\"");
        }, PopupNotice(), TopNotice());
    }

    [Fact]
    public void TheMenuOpensTheNoticeFaqAndContactPagesInTheWebView()
    {
        WithEvents((game, id) =>
        {
            var notice = "http://127.0.0.1:" + GameSession.Server.Port + "/notice/1";
            game.WaitFor("webview=\"" + notice + "\" post");
            game.Do("click btn_Close");
            Assert.DoesNotContain("webview=", game.Screen());
            game.Do("click btnTotalMenu");
            game.Do("click btnMenuNotification");
            game.WaitFor("webview=\"" + notice + "\" post");
            game.Do("click btn_Close");
            game.Do("click btnMenuFAQ");                  // the menu stays open under the page
            game.WaitFor("webview=\"" + DB_App.I.FAQURL + "\" post");
            game.Do("click btn_Close");
            game.Do("click btnMenuOptions");
            game.Do("click btn_Inpuire");
            game.WaitFor("webview=\"" + DB_App.I.CSURL + "\" post");
        }, WebNotice());
    }

    [Fact]
    public void AfterTheDungeonRewardTheQueuedChangeLeadsBackToTheWorldMap()
    {
        using (var game = GameSession.InLobby())
        {
            var account = GameSession.Server.State.Accounts.Last();
            var run = new GameServerStandIn.DungeonRun { Idx = GameSession.Server.State.NewIdx(), DungeonID = 400101, Step = 6, MaxStep = 6, State = 3 };
            account.Dungeons.Add(run);               // its boss beaten: the reward waits (sudden DungeonReward, then ChangeLayoutInst)
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Adventure");
            game.WaitFor("posLandMarkList/4001");
            game.Do("click 4001");
            game.WaitFor("input_DungeonName label \"Forest Path\"");
            game.Do("click btnOK");
            game.WaitFor("btnRewardRoll");
            game.Do("click btnRewardRoll");
            game.WaitFor("btnRewardClose");
            game.Do("click btnRewardClose");
            game.WaitFor("prefLayoutAdventure");
            game.Do("wait 3");                       // the dungeon screen is released as the change ends
            Assert.DoesNotContain("prefLayoutDungeon", game.Screen());
            Assert.Equal(4, run.State);
        }
    }

    [Fact]
    public void TheKiBeadShowsTheKiLeftAndLeavingTheLobbyReleasesIt()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("wait 2");
            var bead = UnityEngine.Object.FindObjectOfType<matineePlayerStatus>();
            Assert.NotNull(bead);                         // the Ki bar's bead matinee (matPlayerStatusKi)
            Assert.Equal((float)DB_Character.O.Ki.Value / DB_Character.O.GetTotalKi(), bead.inputValue);
            game.Do("click btnFriend");
            game.WaitFor("prefLayoutFriends");
            game.Do("click btnReturn");
            game.WaitFor("prefLayoutMain");
            Assert.DoesNotContain("NullReferenceException", game.Log.ToString());
        }
    }

    [Fact]
    public void TheKiBarRefusesTheRaidKeyBelowItsLevelAndTheMenuHasNoLoginBonusWithoutTheEvent()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnSRItem");
            game.WaitFor(string.Format(Localization.Get("ctrlPlayerStatusKi1"), 5));
            game.Do("click OK");
            game.Do("click btnAchievement");                     // the day's achievements
            game.WaitFor("_lblTitle label \"Daily shopper\"");
            Assert.Contains(Localization.Get("PE0868"), game.WaitFor("lblAllComplete label"));   // none just done: the line that asks for all of them
            Assert.DoesNotContain("Exception", game.Log.ToString());
            game.Do("click btnAchieveClose");
            game.Do("click btnTotalMenu");
            game.Do("click btnMenuLoginReward");
            game.WaitFor(Localization.Get("PE0922"));
            Assert.DoesNotContain("btnLoginRewardClose", game.Screen());
        }
    }

    /// <summary> Two friends; the first opens a social raid (its friends get a notice). Returns both accounts. </summary>
    static (GameServerStandIn.Account host, GameServerStandIn.Account me, string id) Friends()
    {
        string host = GameSession.NewId(), me = GameSession.NewId();
        GameSession.Register(host, "H" + host.Substring(1, 6));
        GameSession.Register(me, "P" + me.Substring(1, 6));
        var server = GameSession.Server;
        GameServerStandIn.Account h = server.State.ByAccount(host), m = server.State.ByAccount(me);
        h.Friends.Add(m.MID);
        m.Friends.Add(h.MID);
        return (h, m, me);
    }

    static void OpenSocialRaid(GameServerStandIn.Account host)
    {
        var server = GameSession.Server;
        var key = (string)server.Handle("login", "{\"Params\":{\"AccountID\":\"" + host.AccountID + "\"}}")["AuthKey"];
        host.Rows.Add(new GameServerStandIn.DataRow { Idx = server.State.NewIdx(), Type = "item", Name = "1100001", Count = 1 });   // the raid key that calls it
        var raid = server.Handle("getevent", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"Category\":2},\"Items\":[{\"Type\":\"raid\"}]}")["Rows"][0]["Idx"];
        Assert.Equal(0, (int)server.Handle("createraid", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"EventIdx\":" + raid + "}}")["Error"]);
    }

    [Fact]
    public void AFriendsSocialRaidNoticeRollsInTheBottomTickerAndNoticeUpdaterTakesItOff()
    {
        var (host, me, id) = Friends();
        using (var game = GameSession.LogIn(id))
        {
            game.Do("wait 2");
            OpenSocialRaid(host);
            Assert.Single(me.Mails, x => x.Category == "notice");   // the host's friend is told
            game.Do("click btnFriend");                              // the next reply counts it: the mail list is fetched
            var text = "lblBottom label \"" + host.Name + " opened a social raid!\"";
            bool seen = false;
            for (int i = 0; i < 200 && !seen; i++) { seen = game.Screen().Contains(text); game.Do("wait 0.1"); }
            Assert.True(seen);                                       // the raid is open: the ticker rolls the notice
            game.Do("wait 1");
            Assert.Contains(text, game.Screen());                    // for long enough that a screen after a tap shows it
            // NoticeUpdater checks every 5 s for notices older than 5 s by the server's clock (the wall clock)
            for (int i = 0; i < 60 && me.Mails.Any(x => x.Category == "notice"); i++) { System.Threading.Thread.Sleep(250); game.Do("wait 1"); }
            Assert.DoesNotContain(me.Mails, x => x.Category == "notice");   // are deleted (RM_SetMessage DEL)
        }
    }

    [Fact]
    public void NoticesWaitingAtLoginAreReadAndDeletedAtOnce()
    {
        var (host, me, id) = Friends();
        OpenSocialRaid(host);
        var other = GameSession.Server.State.ByAccount(id).Mails.Where(x => x.Category != "notice").Select(x => x.Idx).ToList();
        using (var game = GameSession.LogIn(id))
        {
            game.Do("wait 2");
            Assert.DoesNotContain(me.Mails, x => x.Category == "notice");
            Assert.Equal(other, me.Mails.Where(x => x.Category != "notice").Select(x => x.Idx).ToList());   // no other mail is touched
        }
    }

    [Fact]
    public void TheLoginBonusTestSwitchDeletesTheDaysAttendanceLogsSoTheBonusIsDueAgain()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("webview=");
            game.Do("click btn_Close");
            game.WaitFor("lbl_AttendingDay label \"1\"");
            var account = GameSession.Server.State.ByAccount(id);
            var idx = DB_LoginReward.GetLoginReward().Idx.ToString();
            Assert.Equal(2, account.Logs.Count(l => l.Name == idx && (l.Type == "eventresult" || l.Type == "eventreward")));
            ProjectManager.I.Test_LoginReward = true;
            try
            {
                game.Do("click btnLoginRewardClose");    // the next check finds it taken: RM_GetLog eventresult/eventreward, RM_DelLog
                game.Do("wait 3");
            }
            finally { ProjectManager.I.Test_LoginReward = false; }
            Assert.DoesNotContain(account.Logs, l => l.Name == idx && (l.Type == "eventresult" || l.Type == "eventreward"));
            var login = (System.Text.Json.Nodes.JsonObject)GameSession.Server.Handle("getevent", "{\"AuthKey\":\"" + UnityHttpConnection.I.AuthKey + "\",\"Params\":{\"Category\":2},\"Items\":[{\"Type\":\"login\"}]}")["Rows"][0];
            Assert.True((bool)login["IsResult"]);        // today's day is due again
        }, WebNotice(), LoginBonus());
    }

    [Fact]
    public void NotTodayOnTheNoticeBannerClosesItForTheDayOnThisDevice()
    {
        WithEvents((game, id) =>
        {
            game.WaitFor("webview=");
            Assert.False(LocalDataManager.I.IsOpenedTodayNoticeBanner());
            game.Do("click btn_Today");
            game.WaitFor("btnLoginRewardClose");                 // closed: the next popup follows
            Assert.DoesNotContain("webview=", game.Screen());
            Assert.True(LocalDataManager.I.IsOpenedTodayNoticeBanner());
        }, WebNotice(), LoginBonus());
    }
}
