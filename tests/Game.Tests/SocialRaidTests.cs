using Xunit;

public class SocialRaidTests
{
    static GameSession InLobbyAtLevel30(System.Action<GameServerStandIn.Account> set, out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        account.Find("character", "level").Count = 30;
        account.Find("character", "ki").Count = 40;
        set(account);
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    [Fact]
    public void ArenaApCharge()
    {
        using (var game = InLobbyAtLevel30(a => a.Find("character", "ap").Count = 0, out var me))
        {
            game.Do("click btnAdventure"); game.Do("wait 1");
            game.Do("click btnAdventure_Arena");
            System.Console.WriteLine(game.WaitFor("lblRanking label"));
            game.Do("click btnSeasonReward");
            game.Do("wait 2");
            System.Console.WriteLine(game.Screen());
            game.Do("click btnClose");
            game.Do("wait 2");
            game.Do("click btnCharge");
            game.Do("wait 2");
            game.Do("click dlg_Root/Attention");
            game.Do("wait 2");
            System.Console.WriteLine(game.Screen());
            System.Console.WriteLine("ap " + me.Value("character","ap"));
        }
    }
}
