using System.Linq;
using GameServerStandIn;
using Xunit;

public class SocialRaidTests
{
    /// <summary> A level 30 player holding raid keys (item 1100001), soul stones and Ki, in the lobby. </summary>
    static GameSession InLobbyWithKeys(long keys, out Account me)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        me = GameSession.Server.State.ByAccount(id);
        me.Find("character", "level").Count = 30;
        me.Find("character", "ki").Count = 40;
        if (keys > 0) me.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "1100001", Count = keys });
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    [Fact]
    public void SocialRaidExplore()
    {
        using (var game = InLobbyWithKeys(1, out var me))
        {
            game.Do("wait 5");
            game.Do("click btnSRItem");
            game.Do("wait 2");
            System.Console.WriteLine("S1" + game.Screen());
            game.Do("click dlg_Root/btnOK");
            game.Do("wait 10");
            System.Console.WriteLine("S2" + game.Screen());
            game.Do("wait 30");
            System.Console.WriteLine("S3" + game.Screen());
            System.Console.WriteLine("INRAID " + Dorvaria.Japan.DB_Raid.InRaidIdx + " created " + Dorvaria.Japan.DB_CreatedSocialRaid.I.Count + " keys " + string.Join(",", System.Linq.Enumerable.Select(Dorvaria.Japan.DB_CreatedSocialRaid.I, kv => kv.Key + "=" + (kv.Value == null ? "null" : kv.Value.GetType().Name))));
            System.Console.WriteLine("keys " + me.Value("item", "1100001") + " raids " + GameSession.Server.State.Raids.Count(r => r.HostMID == me.MID));
            System.Console.WriteLine(game.Log.ToString());
        }
    }
}
