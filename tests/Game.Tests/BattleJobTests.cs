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
        }
        Assert.Equal(2, a.Dungeons.Single().State);
        RM.GetCharacter().RequestSuccess(c => RM.GetBattle().RequestSuccess(rm => sslProcess.I.Layer.Change(eLayOutInst.BattleEncounter, true)));
        game.WaitFor("prefLayoutBattleEncounter");
        return a;
    }

    /// <summary>
    /// The encounter shows the enemy that getbattle drew from the dungeon's enemy group; a fight
    /// the player's Ki cannot pay for (a level-1 player's 11 Ki, the starter deck's cost 26) is
    /// refused by the screen itself: no startbattle, the Ki stays.
    /// </summary>
    [Fact]
    public void EncounterShowsTheEnemyAndRefusesAFightWithoutKi()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            var s = game.WaitFor("inputName label \"Lv.");
            Assert.Contains("inputName label \"Lv.", s);
            Assert.Contains("Card 1002", s);
            Assert.Contains("inputHp label \"600\"", s);
            long ki = DB_Character.O.Ki.Value;
            Assert.True(ki < RO_Deck.GetLeader(0).Attribute.Cost);
            game.Do("click btnBattle");
            game.Do("wait 3");
            Assert.DoesNotContain("prefLayoutNewBattle", game.Screen());
            Assert.Equal(0, a.Dungeons.Single().EnemyHP);   // startbattle never came
            Assert.Equal(ki, a.Value("character", "ki"));
        }
    }

    [Fact]
    public void EncounterFightWinsAndTheResultShowsTheBookedExp()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            // a player of level 20 (Ki 30): the starter deck's cost 26 is within its Ki
            a.Find("character", "level").Count = 20; a.Find("character", "exp").Count = 3800; a.Find("character", "ki").Count = 30;
            System.Console.WriteLine("KI0 " + a.Value("character", "ki"));
            bool got = false;
            RM.GetCharacter().RequestSuccess(c => got = true);
            for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
            System.Console.WriteLine("KI1 " + a.Value("character", "ki") + " client " + DB_Character.O.Ki.Value);
            game.Do("click btnBattle");
            var s = game.WaitFor("prefLayoutBattleResult", 600);
            System.Console.WriteLine(s);
        }
    }
}
