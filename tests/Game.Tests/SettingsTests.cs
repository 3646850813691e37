using Xunit;

/// <summary> Issue 20: options, story replay and the developer tools, driven from the lobby. </summary>
public class SettingsTests
{
    static GameSession Start(string id)
    {
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    static void OpenOptions(GameSession game)
    {
        game.Do("click btnTotalMenu");
        game.WaitFor("btnMenuOptions");
        game.Do("click btnMenuOptions");
        game.WaitFor("bg_BGSound sprite");
    }

    [Fact]
    public void SoundAndSleepSettingsOutliveARestartAndPushGoesToTheServer()
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "Opt" + id.Substring(1, 5));
        using (var game = Start(id))
        {
            OpenOptions(game);
            Assert.Contains("bg_BGSound sprite Icon_BGM_ON", game.Screen());
            game.Do("click btn_BGSound");
            game.Do("click btn_DPLock");
            game.Do("click btn_MsgAlarm");
            game.Do("wait 1");
            var screen = game.Screen();
            Assert.Contains("bg_BGSound sprite Icon_BGM_OFF", screen);
            Assert.Contains("bg_DPLock sprite Icon_Screen_Sleep", screen);
            Assert.Contains("\"pushadmin\":\"0\"", GameSession.Server.State.ByAccount(id).DeviceAttribute);
        }
        using (var game = Start(id))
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
        GameSession.Server.State.ByAccount(id).AdminType = 1;
        using (var game = Start(id))
        {
            Assert.Equal(1, Dorvaria.Japan.LocalDataManager.I.GetOpenAdminTool());   // RM_GetAdmin after login
            OpenOptions(game);
            Assert.Contains("LanguageLabel label \"" + Dorvaria.Japan.ProjectManager.I.Language + "\"", game.Screen());
        }
    }

    [Fact]
    public void TheOptionsOpenTheTermsThePurchaseHistoryAndTheCodeScreen()
    {
        using (var game = GameSession.InLobby())
        {
            OpenOptions(game);
            Assert.Contains("OpenURL http", game.Do("click btn_TermsOfUse"));
            game.Do("click btn_Purchase");
            game.WaitFor("HistoryLsit");
            game.Do("click btnCodeIssued");
            game.WaitFor("btnSuccessionCode");
        }
    }
}
