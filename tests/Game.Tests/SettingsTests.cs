using Xunit;

/// <summary> Options, story replay and the developer tools, driven from the lobby. </summary>
public class SettingsTests
{
    static void OpenOptions(GameSession game)
    {
        // Each click waits for its target to appear first, so no click lands before the menu or
        // the panel exists.
        game.Do("click btnTotalMenu");
        game.WaitFor("btnMenuOptions");
        game.Do("click btnMenuOptions");
        // The BGM icon marks the panel as shown; callers then read its sprites from the screen.
        game.WaitFor("bg_BGSound sprite");
    }

    [Fact]
    public void SoundAndSleepSettingsOutliveARestartAndPushGoesToTheServer()
    {
        // A freshly registered account is used instead of InLobby so that the second LogIn reuses
        // this id and sees only what this test saved.
        var id = GameSession.NewId();
        GameSession.Register(id, "Opt" + id.Substring(1, 5));
        using (var game = GameSession.LogIn(id))
        {
            OpenOptions(game);
            Assert.Contains("bg_BGSound sprite Icon_BGM_ON", game.Screen());
            Assert.DoesNotContain("LanguageButton", game.Screen());   // the language switch is an admin's
            game.Do("click btn_BGSound");
            game.Do("click btn_DPLock");
            game.Do("click btn_MsgAlarm");
            game.Do("wait 1");
            var screen = game.Screen();
            Assert.Contains("bg_BGSound sprite Icon_BGM_OFF", screen);
            Assert.Contains("bg_DPLock sprite Icon_Screen_Sleep", screen);
            // Push is checked on the server's device attribute right away, while sound and sleep
            // are checked only after the re-login below.
            Assert.Contains("\"pushadmin\":\"0\"", GameSession.Server.State.ByAccount(id).DeviceAttribute);
        }
        // This is a new session on the same id: all three icons must come back from saved state,
        // not from the previous session.
        using (var game = GameSession.LogIn(id))
        {
            OpenOptions(game);
            var screen = game.Screen();
            Assert.Contains("bg_BGSound sprite Icon_BGM_OFF", screen);
            Assert.Contains("bg_DPLock sprite Icon_Screen_Sleep", screen);
            Assert.Contains("bg_MsgAlarm sprite Icon_Alarm_Message_Off", screen);
        }
    }

    [Fact]
    public void TheOptionsReplayTheOpeningAndTheStoryMovies()
    {
        using (var game = GameSession.InLobby())
        {
            OpenOptions(game);
            // The two outputs are joined so the movie line matches whether it is printed during
            // the click or during the wait.
            var output = game.Do("click btn_Opening") + game.Do("wait 2");     // the movie stand-in names what it plays
            Assert.Matches("movie \\S*movie_start", output);
            output = game.Do("click btn_Story") + game.Do("wait 2");
            Assert.Matches("movie \\S*movie_story", output);
            Assert.Contains("bg_BGSound sprite", game.Screen());    // back on the options once the movies end
        }
    }

    [Fact]
    public void AnAdminAccountGetsTheAdminToolFlagAndTheLanguageSwitch()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Adm" + id.Substring(1, 5));
        // Set before LogIn so the login already sees the admin type.
        GameSession.Server.State.ByAccount(id).AdminType = 1;
        using (var game = GameSession.LogIn(id))
        {
            Assert.Equal(1, Dorvaria.Japan.LocalDataManager.I.GetOpenAdminTool());   // RM_GetAdmin after login
            OpenOptions(game);
            Assert.Contains("LanguageLabel label \"" + Dorvaria.Japan.ProjectManager.I.Language + "\"", game.Screen());
        }
        // Built directly instead of through LogIn; the admin tool popup is awaited on this start.
        using (var game = new GameSession(id))
        {
            // the flag opens the admin tool on the next start: the language is switched there
            game.WaitFor("uiLanguage popup");
            game.Do("click btnConsole");   // the log console opens from the tool
            game.WaitFor("uiPageNum label \"1/");
            game.Do("type uiLanguage English");
            game.Do("click btnChange");
            game.WaitFor("Restart now.");
            Assert.Equal(Dorvaria.Japan.Def.LANGUAGE.English, Dorvaria.Japan.LocalDataManager.I.GetLanguage());
        }
        using (var game = GameSession.LogIn(id))
        {
            OpenOptions(game);   // the restart takes the saved language
            Assert.Contains("LanguageLabel label \"English\"", game.Screen());
        }
    }

    [Fact]
    public void TheCheatKeysPauseAndJumpBackToTheLobbyAndTheFpsLabelCounts()
    {
        using (var game = GameSession.InLobby())
        {
            Assert.Contains("FpsText text=\"30.00\"", game.Screen());   // 30 simulated frames a second
            game.Do("click btnFriend");
            game.WaitFor("prefLayoutFriends");
            game.Do("click \"Cheat key\"");
            game.Do("click Pause");
            // Pause sets the time scale to zero, so the next speed step starts from 0.
            Assert.Equal(0f, UnityEngine.Time.timeScale);
            game.Do("click 0X");   // the speed button steps by 0.1 below 1x
            // From 0, one step of 0.1 gives 0.1; the float is compared to three decimal places.
            Assert.Equal(0.1f, UnityEngine.Time.timeScale, 3);
            game.Do("click 1X");
            game.Do("click Main");
            game.Do("wait 5");
            var screen = game.Screen();
            Assert.Contains("prefLayoutMain(Clone)", screen);
            Assert.DoesNotContain("prefLayoutFriends", screen);
        }
    }

    [Fact]
    public void TheRequestRunnerRunsItsListAgainstTheServer()
    {
        // The variable names the runner's prefab for the session built below.
        System.Environment.SetEnvironmentVariable("GAME_TEST_PROCESS", "Prefab/Developer/TestProcess");
        try
        {
            using (var game = new GameSession(GameSession.NewId()))
            {
                game.Do("wait 5");
                var runner = UnityEngine.Object.FindObjectOfType<Dorvaria.Japan.TestProcess>();
                Assert.Equal(5, runner.다음순번);   // every entry answered
                Assert.Equal("DevTest", GameSession.Server.State.ByAccount("devtest").Name);
            }
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_TEST_PROCESS", null); }
    }

    [Fact]
    public void TheOptionsOpenTheTermsOfUse()
    {
        using (var game = GameSession.InLobby())
        {
            OpenOptions(game);
            // Do returns the click's output, where the URL opening is logged.
            Assert.Contains("OpenURL http", game.Do("click btn_TermsOfUse"));
        }
    }
}
