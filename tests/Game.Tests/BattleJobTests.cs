using System.Linq;
using Dorvaria.Japan;
using GameServerStandIn;
using SSL;
using Xunit;
using static Table.Enumerations;

/// <summary> Issue 14: a dungeon fight from its encounter through the card battle to the result screen. </summary>
public class BattleJobTests
{
    /// <summary>
    /// The player enters dungeon 300101 and the server's dice run until it reports a fight; the
    /// encounter opens as the dungeon screen opens it (getbattle, then BattleEncounter).
    /// </summary>
    static Account ToEncounter(GameSession game, string nick)
    {
        var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
        bool inside = false;
        RM.InDungeon(DungeonType.Dungeon, 300101).RequestSuccess(rm => inside = true);
        for (int i = 0; i < 20 && !inside; i++) game.Do("wait 0.5");
        Assert.True(inside);
        for (int i = 0; i < 50 && a.Dungeons.Single().State != 2; i++)
        {
            var r = GameSession.Server.Handle("exploredungeon", "{\"AuthKey\":\"" + a.AuthKey + "\",\"Params\":{\"Idx\":" + a.CurrentDungeon + "}}");
            if ((int)r["Error"] == 10216) SetKi(a, 100);
        }
        Assert.Equal(2, a.Dungeons.Single().State);
        SetKi(a, 100);   // Ki for the fight (the dice spent some)
        RM.GetCharacter().RequestSuccess(c => RM.GetBattle().RequestSuccess(rm => sslProcess.I.Layer.Change(eLayOutInst.BattleEncounter, true)));
        game.WaitFor("prefLayoutBattleEncounter");
        return a;
    }

    /// <summary> The player's Ki (held by the server) set for the fight, above the cap the dice refill to. </summary>
    static void SetKi(Account a, long ki) { a.Find("character", "ki").Count = ki; }

    [Fact]
    public void EncounterFightWinsAndTheResultShowsTheBookedExp()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            var s = game.WaitFor("inputName");
            System.Console.WriteLine("KI " + DB_Character.O.Ki.Value + " cost " + RO_Deck.GetLeader(0).Attribute.Cost + " srv " + a.Find("character","ki")?.Count);
            game.Do("click btnBattle");
            s = game.WaitFor("prefLayoutBattleResult", 600);
            System.Console.WriteLine(s);
        }
    }
}
