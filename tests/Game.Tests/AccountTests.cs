using System;
using Dorvaria.Japan;
using Xunit;

/// <summary> Guardian and family, the tutorial, data succession, back-key quit, return to the title. </summary>
public class AccountTests
{
    /// <summary> A new id through welcome, terms and nickname to the guardian screen (tutorial scenario 2). </summary>
    static GameSession NewPlayer(string id)
    {
        var game = new GameSession(id);
        // Waiting before each click keeps the click from landing on a screen that has not yet
        // built the control.
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("btnConfirm");
        game.Do("click btnConfirm");
        game.WaitFor("btnAccept");
        game.Do("click btnAccept");
        game.WaitFor("InputAvataName");
        // The nickname is "New" plus the id's characters 1 to 4, so an id "x1234…" gives
        // "New1234". The id must be at least five characters long or Substring throws.
        game.Do("type InputAvataName New" + id.Substring(1, 4));
        game.Do("click prefLayoutCreateAvata(Clone)/btnNext");
        // The escaped quotes make the wait look for OK as quoted text in the screen dump.
        game.WaitFor("\"OK\"");
        game.Do("click OK");
        game.WaitFor("btnTirsha");
        return game;
    }

    /// <summary> Guardian Tirsha and family Chester, then tutorial scenario 4 enters the first dungeon. </summary>
    static void ChooseGuardianAndFamily(GameSession game, string id)
    {
        game.Do("click btnTirsha");
        game.Do("click prefLayoutCreateHoly(Clone)/btnOK");
        game.WaitFor("dlg_Root/OK");
        game.Do("click dlg_Root/OK");
        game.WaitFor("flagChester");
        // The guardian choice must already be saved on the server (holy is 2 for Tirsha) before
        // the family is picked.
        Assert.Equal(2, GameSession.Server.State.ByAccount(id).Value("character", "holy"));
        game.Do("wait 1");
        game.Do("click flagChester");
        game.WaitFor("familyinfo/btnOK");
        game.Do("click familyinfo/btnOK");
    }

    [Fact]
    public void ANewPlayerChoosesGuardianAndFamilyThroughTheTutorialIntoTheFirstDungeon()
    {
        // A fresh id means the server lookups by id below see only this test's account.
        var id = GameSession.NewId();
        using (var game = NewPlayer(id))
        {
            ChooseGuardianAndFamily(game, id);
            game.WaitFor("prefLayoutDungeon");                 // scenario 4: into the first dungeon
            game.Do("wait 5");
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(2, account.Value("character", "houseid"));
            Assert.Equal(5, account.Value("tutorial", "save"));
            // The client's cached house and dungeon must agree with what the server saved.
            Assert.Equal(2, (int)DB_Character.O.GetHouseID());
            Assert.Equal(300101, (int)sslProcess.I.dataLocal.current_Dungeon.DungeonID);
            Assert.DoesNotContain("btnSkipAll", game.Screen());   // skip only for admins or with the test switch
        }
        using (var again = GameSession.LogIn(id))   // the next login finishes the tutorial (step 10)
        {
            Assert.Equal(10, GameSession.Server.State.ByAccount(id).Value("tutorial", "save"));
        }
    }

    [Fact]
    public void WithTheSkipSwitchTheTutorialIsSkippedToTheLobby()
    {
        var id = GameSession.NewId();
        // The switch is set before the session starts, and the finally clears it even when an
        // assertion fails.
        Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", "UseTutorialSkip");
        try
        {
            using (var game = NewPlayer(id))
            {
                ChooseGuardianAndFamily(game, id);
                game.WaitFor("btnSkipAll");                     // shown from scenario 4 on
                game.Do("click btnSkipAll");
                game.WaitFor(Localization.Get("unitDTutorialPopup0"));
                game.Do("click \"" + Localization.Get("PE0451") + "\"");   // the confirm's OK button
                game.Do("wait 5");
                Assert.Contains("prefLayoutMain(Clone)", game.Screen());
                Assert.Equal(10, GameSession.Server.State.ByAccount(id).Value("tutorial", "save"));
                Assert.False(sslProcess.I.Tutorial.IsPlaying);
            }
        }
        finally { Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", null); }
    }

    [Fact]
    public void ASkipTheServerRefusesLetsTheTutorialGoOn()
    {
        var id = GameSession.NewId();
        Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", "UseTutorialSkip");
        try
        {
            using (var game = NewPlayer(id))
            {
                ChooseGuardianAndFamily(game, id);
                game.WaitFor("btnSkipAll");
                game.Do("click btnSkipAll");
                game.WaitFor(Localization.Get("unitDTutorialPopup0"));
                // A second login for the same account stands for another device, so the client's
                // next request, the skip confirm, is refused.
                GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}");   // signed in on another device
                game.Do("click \"" + Localization.Get("PE0451") + "\"");
                game.WaitFor("Your session key is not valid");
                // After the refusal the time scale and pause flag must be back to normal, and the
                // tutorial save must not have reached step 10.
                Assert.Equal(1f, UnityEngine.Time.timeScale);      // not left frozen
                Assert.False(sslProcess.I.Tutorial.TutorialPause);
                Assert.NotEqual(10, GameSession.Server.State.ByAccount(id).Value("tutorial", "save"));
            }
        }
        finally { Environment.SetEnvironmentVariable("GAME_TEST_FLAGS", null); }
    }

    [Fact]
    public void TheGuardianScreenAsksNothingUntilAGuardianIsTouched()
    {
        // The session stops on the guardian screen with no guardian chosen.
        using (var game = NewPlayer(GameSession.NewId()))
        {
            game.Do("wait 3");
            // Pressing OK without touching a guardian must open no confirm dialog.
            game.Do("click prefLayoutCreateHoly(Clone)/btnOK");
            game.Do("wait 1");
            Assert.DoesNotContain("dlg_Root/OK", game.Screen());
        }
    }
    /// <summary> Full menu, options, the code screen, then its succession code page. </summary>
    static void OpenSuccessionCode(GameSession game)
    {
        game.Do("click btnTotalMenu");
        game.WaitFor("btnMenuOptions");
        game.Do("click btnMenuOptions");
        game.WaitFor("btnCodeIssued");
        game.Do("click btnCodeIssued");
        game.WaitFor("btnSuccessionCode");
        game.Do("click btnSuccessionCode");
    }

    [Fact]
    public void APlayerSetsASuccessionPasswordFromTheOptions()
    {
        using (var game = GameSession.InLobby())
        {
            OpenSuccessionCode(game);
            var screen = game.WaitFor("btnCodeOK");
            // The page must show the client's own nickname.
            Assert.Contains("lbl_Nickname label \"" + DB_User.O.NickName + "\"", screen);
            game.Do("type Passward/Input abc1");             // too short: refused
            game.Do("type ReEnter/Input abc1");
            game.Do("click btnCodeOK");
            // The refusal dialog's OK has to be dismissed before the second attempt can type
            // again.
            game.WaitFor(Localization.Get("PE0843"));
            game.Do("click OK");
            game.Do("type Passward/Input secret7");
            game.Do("type ReEnter/Input secret7");
            game.Do("click btnCodeOK");
            game.WaitFor(Localization.Get("PE0844"));
            // The server must hold the accepted password exactly as typed. The 4-character abc1
            // was refused and the 7-character secret7 was stored.
            Assert.Equal("secret7", GameSession.Server.State.ByName(DB_User.O.NickName).Password);
        }
    }
    [Fact]
    public void ResettingTheDataGoesBackToTheTitleAndTheNextLoginStartsANewAccount()
    {
        using (var game = GameSession.InLobby())
        {
            // The MID is read before the reset, because afterwards the client's account data no
            // longer identifies the deleted account.
            var mid = (long)DB_Account.I.MID;
            OpenSuccessionCode(game);
            game.WaitFor("btnCodeReset");
            game.Do("click btnCodeReset");
            game.WaitFor(Localization.Get("PE0851"));
            game.Do("click dlg_Root/OK");
            var screen = game.WaitFor("prefLayoutVersion");
            Assert.DoesNotContain("prefLayoutMain", screen);
            // No server account may keep the old MID.
            Assert.Null(GameSession.Server.State.Accounts.Find(a => a.MID == mid));
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            game.WaitFor("btnConfirm");                       // the welcome of a new account
        }
    }
    [Fact]
    public void OnAndroidTheBackKeyAsksAndQuits()
    {
        using (var game = GameSession.InLobby())
        {
            // The platform is set only after the lobby is reached, and the finally clears it for
            // the other tests.
            Environment.SetEnvironmentVariable("GAME_PLATFORM", "Android");
            try
            {
                game.Do("key escape");
                game.WaitFor("lblDescription label \"Quit the game?\"");
                game.Do("click dlg_Root/Cancel");               // cancel: the game goes on
                // Cancel must leave the application running. Only the second escape's OK starts
                // quitting.
                Assert.False(UnityEngine.Application.isQuitting);
                game.Do("key escape");
                game.WaitFor("dlg_Root/OK");
                game.Do("click dlg_Root/OK");
                Assert.True(UnityEngine.Application.isQuitting);
            }
            finally { Environment.SetEnvironmentVariable("GAME_PLATFORM", null); }
        }
    }
    [Fact]
    public void RefusingTheTermsAndNotQuittingReloadsToTheTitle()
    {
        using (var game = new GameSession(GameSession.NewId()))
        {
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            game.WaitFor("btnConfirm");
            game.Do("click btnConfirm");
            game.WaitFor("btnRefuse");
            game.Do("click btnRefuse");
            game.WaitFor("dlg_Root/Cancel");
            // The build index of every scene loaded after the cancel is recorded.
            var loaded = new System.Collections.Generic.List<int>();
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> seen = (s, m) => loaded.Add(s.buildIndex);
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += seen;
            try
            {
                game.Do("click dlg_Root/Cancel");              // NetworkManager.GotoLogin: "ReloadScene", then scene 0
                game.Do("wait 3");
            }
            finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= seen; }
            // The last scene loaded must be build index 0.
            Assert.Equal(0, loaded[loaded.Count - 1]);
            // Exactly two loads are expected: the reload, then scene 0.
            Assert.Equal(2, loaded.Count);
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            // Refusing the terms created no account, so logging in again shows the new-player
            // welcome.
            game.WaitFor("btnConfirm");                       // logged in again: still a new account
        }
    }
}
