using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Dorvaria.Japan;
using GameServerStandIn;
using SSL;
using Xunit;
using static Table.Enumerations;

/// <summary> A dungeon fight from its encounter through the card battle to the result screen. </summary>
public class BattleJobTests
{
    /// <summary>
    /// The player enters dungeon 300101 and the server's dice run until it reports a fight; the
    /// encounter opens as the dungeon screen opens it (getbattle, then BattleEncounter).
    /// </summary>
    static Account ToEncounter(GameSession game, string nick, bool general = false, long dungeon = 300101)
    {
        var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
        System.Func<string, string, int> call = (m, p) => (int)GameSession.Server.Handle(m, "{\"AuthKey\":\"" + a.AuthKey + "\",\"Params\":{" + p + "}}")["Error"];
        for (int i = 0; i < 100 && !(a.Dungeons.Count == 1 && a.Dungeons[0].State == 2 && (!general || a.Dungeons[0].Step < a.Dungeons[0].MaxStep)); i++)
        {
            if (a.Dungeons.Count == 1 && a.Dungeons[0].State == 2) Assert.Equal(0, call("outdungeon", "\"Category\":2,\"Idx\":" + a.CurrentDungeon));   // a boss: leave, come again
            if (a.Dungeons.Count == 0) Assert.Equal(0, call("indungeon", "\"Type\":\"Dungeon\",\"DungeonID\":" + dungeon));
            call("exploredungeon", "\"Idx\":" + a.CurrentDungeon);
            a.Find("character", "ki").Count = 11;   // the dice spend Ki; the level-1 player rests between throws
        }
        Assert.Equal(2, a.Dungeons.Single().State);
        // the game enters the run (indungeon resumes it) and opens the encounter as the dungeon screen does
        bool inside = false;
        sslProcess.I.dataLocal.current_Dungeon = CT_DungeonInfos.I[dungeon];   // as the world map sets it when entering
        RM.InDungeon(DungeonType.Dungeon, (int)dungeon).RequestSuccess(rm => inside = true);
        for (int i = 0; i < 20 && !inside; i++) game.Do("wait 0.5");
        Assert.True(inside);
        RM.GetCharacter().RequestSuccess(c => RM.GetBattle().RequestSuccess(rm => sslProcess.I.Layer.Change(eLayOutInst.BattleEncounter, true)));
        game.WaitFor("prefLayoutBattleEncounter");
        return a;
    }

    /// <summary>
    /// The encounter shows the enemy that getbattle drew from the dungeon's enemy group; a fight
    /// the player's Ki cannot pay for (11 Ki left after the dice, the starter deck's cost 26) is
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
            Assert.Contains("inputName label \"Lv." + a.Dungeons.Single().Enemies[0][2] + " Wild Creature\"", s);   // the level getbattle drew; the monster's card names it
            Assert.Contains("inputHp label \"300\"", s);          // the pool as the fight sizes the monster
            long ki = DB_Character.O.Ki.Value;
            Assert.True(ki < RO_Deck.GetLeader(0).Attribute.Cost);
            game.Do("click btnBattle");
            game.Do("wait 3");
            Assert.DoesNotContain("prefLayoutNewBattle", game.Screen());
            Assert.Equal(0, a.Dungeons.Single().EnemyHP);   // startbattle never came
            Assert.Equal(ki, a.Value("character", "ki"));
        }
    }

    /// <summary>
    /// A player of level 20, 10 exp short of 21, fights an encounter on the way (dungeon 400103) with the starter deck (cost 26):
    /// startbattle takes the Ki, the card battle (the player's name and level on his panel; the momentum gauge fills and
    /// he picks a skill) plays out to a win, endbattle books the monster's
    /// exp and karma (CT_EnemyStatInfos), the result screen shows them; the level reached refills
    /// the Ki to its total, so back in the dungeon the next roll goes through.
    /// </summary>
    [Fact]
    public void EncounterFightWinsAndTheResultShowsTheBookedExp()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick, general: true, dungeon: 400103);
            a.Find("character", "level").Count = 20; a.Find("character", "exp").Count = 4190; a.Find("character", "ki").Count = 27;
            bool got = false;
            RM.GetCharacter().RequestSuccess(c => got = true);
            for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");

            game.Do("click btnBattle");
            var b = game.WaitFor("scriptEnemyStatus/inputName label", 120);
            Assert.Contains("scriptEnemyStatus/inputName label \"Bandit\"", b);
            Assert.Contains("scriptPlayerStatus/inputName label \"" + nick + "\"", b);
            Assert.Contains("scriptPlayerStatus/inputLv label \"20\"", b);
            var m = game.WaitFor("scriptMomentum/inputTime label", 300);   // the gauge fills (CT_MomentumInfos): the prompt counts down
            Assert.Contains("scriptPlayerStatus/inputMomentum label \"100 %\"", m);
            Assert.Contains("scriptMomentum/btnSkill1/lblName label \"Attack\"", m);
            game.Do("click scriptMomentum/btnSkill1");
            var s = game.WaitFor("lblRewardExp label", 600);

            Assert.Contains("prefLayoutBattleResult", s);
            Assert.Contains("lblEnemyName label \"Lv.1 Bandit\"", s);
            Assert.Contains("lblRewardExp label \"10\"", s);      // DExp and DKarma of enemy 4001 at level 1,
            Assert.Contains("lblRewardKarma label \"110\"", s);   // and level 21's reward
            Assert.Contains("lblRewardComment label \"No reward this time.\"", s);   // no item or card dropped
            Assert.True(sslProcess.I.dataLocal.IsWinLose);
            Assert.Equal(4200, a.Value("character", "exp"));
            Assert.Equal(21, a.Value("character", "level"));
            Assert.InRange(a.Value("character", "ki"), 54, 55);     // 27 - the deck's cost, then level 21's total (55; the client's Ki charger may trim it to the total it last showed)
            var run = a.Dungeons.Single();
            Assert.Equal(1, run.State);                             // walking on
            Assert.False(run.InBattle);

            // the result screen leads back into the dungeon (indungeon resumes the run), where the die rolls
            game.Do("click btnConfirm");
            var back = game.WaitFor("prefLayoutDungeon");
            Assert.DoesNotContain("prefLayoutBattleResult", back);
            Assert.DoesNotContain("Exception", game.Log.ToString());
            game.WaitFor("dice/btnDice [click]");
            int step = run.Step;
            game.Do("click btnDice");
            game.Do("wait 5");
            Assert.True(run.Step > step);
        }
    }

    /// <summary>
    /// The player avoids a (non-boss) fight for its price (CT_AvoidCountInfos of dungeon 400103, whose
    /// squares are all fights: the first avoid costs 100 karma): the screen asks, endbattle 3 takes the karma and counts the
    /// avoid, and the run walks on.
    /// </summary>
    [Fact]
    public void EncounterAvoidedForItsKarma()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick, general: true, dungeon: 400103);
            var run = a.Dungeons.Single();
            Assert.True(run.Step < run.MaxStep);
            a.Find("character", "karma").Count = 500;
            bool got = false;
            RM.GetCharacter().RequestSuccess(c => got = true);
            for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");

            game.Do("click btnBattlePass");
            Assert.Contains("Avoid this fight for 100 Medals?", game.WaitFor("Avoid this fight"));
            game.Do("click OK");
            game.Do("wait 3");

            Assert.Equal(400, a.Value("character", "karma"));
            Assert.Equal(1, run.Avoid);
            Assert.Equal(1, run.State);
            Assert.False(run.InBattle);
        }
    }

    /// <summary>
    /// The weekday shrine's first trial (410101) has no avoid prices (no AvoidCountID); a player alone on the server lands on
    /// a monster there (no other player's house). The avoid is refused with a notice, whose OK gives the buttons back.
    /// </summary>
    [Fact]
    public void AnAvoidWhereTheDungeonHasNoPricesIsRefused()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var state = GameSession.Server.State;
            var all = state.Accounts.ToList();
            var a = all.First(x => x.Name == nick);
            state.Accounts.RemoveAll(x => x != a);   // the tests share one server: its other players leave it for this test
            try
            {
                game.Do("click btnAdventure");
                game.Do("click btnAdventure_Adventure");
                game.WaitFor("btnDailyDungeon");
                game.Do("click btnDailyDungeon");
                game.WaitFor("dailyDungeon-0");
                game.Do("click dailyDungeon-0");
                game.WaitFor("dice/btnDice");
                game.Do("wait 5");
                game.Do("click btnDice");
                game.WaitFor("prefLayoutBattleEncounter(Clone)/btnBattlePass");
                game.Do("click btnBattlePass");
                game.WaitFor("This dungeon allows no more avoiding.");
                game.Do("click OK");
                Assert.DoesNotContain("This dungeon allows no more avoiding.", game.Screen());
                game.Do("click btnBattlePass");                    // the buttons work again: the same notice
                game.WaitFor("This dungeon allows no more avoiding.");
                Assert.Equal(0, a.Dungeons.Single().Avoid);
            }
            finally { state.Accounts.Clear(); state.Accounts.AddRange(all); }
        }
    }

    /// <summary> Reloads the player's character and decks from the server, as login does. </summary>
    static void Reload(GameSession game)
    {
        bool got = false;
        RM.GetCharacter().RequestSuccess(c => RM.GetDeckList(DB_Account.I.MID).RequestSuccess(d => got = true));
        for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
        Assert.True(got);
    }

    /// <summary>
    /// A player at the level cap (four deck slots) holds a second deck of elemental,
    /// artifact and leader only (cost 3 + 3 + 5). At the encounter the 11 Ki don't pay the first deck
    /// (26); the player picks deck 2 in the quick deck dialog, which makes it the leader on the server;
    /// the quick deck button steps past the empty decks 3 and 4 back to deck 1 and on to deck 2, and
    /// the fight starts with it for its 11 Ki.
    /// </summary>
    [Fact]
    public void ADeckPickedAtTheEncounterFightsForItsCost()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
            a.Find("character", "level").Count = 20; a.Find("character", "exp").Count = 3800;
            var first = a.OfType("deck").Single();
            var attr = System.Text.Json.Nodes.JsonNode.Parse(first.Attribute).AsObject();
            foreach (var k in new[] { "Main2", "Main3", "Main4", "Sub1", "Sub2", "Sub3", "Sub4" }) attr[k] = 0;
            attr["Cost"] = 11;
            a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "deck", Name = "1", Count = 0, Attribute = attr.ToJsonString(), Created = System.DateTime.Now, Modified = System.DateTime.Now });
            Reload(game);
            ToEncounter(game, nick);
            Assert.Contains("lblQuickDeckCost label \"26\"", game.Screen());

            game.Do("click btnDeck");
            game.WaitFor("Card_QuickDeckSelect");
            game.Do("click btnDeck2");
            game.WaitFor("lblCost label \"11\"");
            game.Do("click btnSave");
            var s = game.WaitFor("lblQuickDeckCost label \"11\"");
            Assert.Contains("lblQuickDeckNum label \"2\"", s);
            Assert.Equal(1, a.Find("deck", "1").Count & 1);      // deck 2 leads now
            Assert.Equal(0, first.Count & 1);
            game.Do("click prefLayoutBattleEncounter(Clone)/btnQuickDeck");
            Assert.Contains("lblQuickDeckNum label \"1\"", game.Screen());
            game.Do("click prefLayoutBattleEncounter(Clone)/btnQuickDeck");
            Assert.Contains("lblQuickDeckNum label \"2\"", game.Screen());

            game.Do("click btnBattle");
            game.WaitFor("prefLayoutNewBattle");
            Assert.Equal(0, a.Value("character", "ki"));          // 11 - deck 2's cost
        }
    }

    /// <summary> A deck slot above the player's level stays shut: the dialog names the level it opens at, the leader stays. </summary>
    [Fact]
    public void ALockedDeckSlotIsNotPicked()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            game.Do("click btnDeck");
            game.WaitFor("Card_QuickDeckSelect");
            game.Do("click btnDeck2");
            game.WaitFor("This deck opens at level 5.");
            game.Do("click OK");
            game.Do("click btnSave");
            game.Do("wait 1");
            Assert.DoesNotContain("deckTab/btnDeck2", game.Screen());
            Assert.Equal(1, a.OfType("deck").Single().Count & 1);
        }
    }

    /// <summary> A friend of the player: another account that has played once (its first deck made at login). </summary>
    internal static Account Friend(GameSession game, Account me)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "F" + id.Substring(1, 6));
        var bob = GameSession.Server.State.ByAccount(id);
        System.Func<string, long> card = c => bob.OfType("card").First(x => x.Name == c).Idx;   // the starter cards setholy gave
        var deck = "{\"Elemental\":" + card("3001") + ",\"Artifact\":" + card("4001") + ",\"Leader\":" + card("1001") + ",\"Main1\":" + card("1001") + ",\"Cost\":11}";
        bob.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "deck", Name = "0", Count = 1, Attribute = deck, Created = System.DateTime.Now, Modified = System.DateTime.Now });
        me.Friends.Add(bob.MID); bob.Friends.Add(me.MID);
        bool got = false;
        RM.GetFriendList().RequestSuccess(f => got = true);
        for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
        return bob;
    }

    /// <summary>
    /// At the encounter the player calls a friend as helper: the popup lists the mercenaries and
    /// friends not hired today; the pick is hired for the day (setmercenary, the friend gets a
    /// mail) and the fight starts with the friend's leader card beside the deck.
    /// </summary>
    [Fact]
    public void AFriendCalledAsHelperJoinsTheFight()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
            var bob = Friend(game, a);
            ToEncounter(game, nick);
            a.Find("character", "ki").Count = DB_Character.O.GetTotalKi();   // rested: level 1 holds 35 Ki
            Reload(game);

            game.Do("click btnAssistant");
            var list = game.WaitFor("Assistant Item 1/input_Name label \"" + bob.Name + "\"");
            Assert.Contains("Assistant Item 0/input_Name label \"Card 1006\"", list);   // the mercenaries (CT_AssistInfos) come first
            game.Do("click \"Assistant Item 1/btnUse\"");
            game.WaitFor("prefLayoutNewBattle");
            Assert.Equal(bob.MID, (long)RO_Mercenary.currMercenary.MID);
            Assert.True(a.Mercenaries.ContainsKey(bob.MID));
            Assert.Equal("mercenary", bob.Mails.Single().Type);
            Assert.Equal(9, a.Value("character", "ki"));           // 35 - the starter deck's cost 26
        }
    }

    /// <summary> A mercenary and a friend hired today (getmercenary reports both) are not offered again. </summary>
    [Fact]
    public void HelpersHiredTodayAreNotOfferedAgain()
    {
        GameSession.WithinOneDay();
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = GameSession.Server.State.Accounts.First(x => x.Name == nick);
            var bob = Friend(game, a);
            foreach (var mid in new[] { 1, bob.MID })
                Assert.Equal(0, (int)GameSession.Server.Handle("setmercenary", "{\"AuthKey\":\"" + a.AuthKey + "\",\"Params\":{\"MID\":" + mid + "}}")["Error"]);
            ToEncounter(game, nick);

            game.Do("click btnAssistant");
            var s = game.WaitFor("emptyText label \"No helper is free today.\"");
            Assert.DoesNotContain("gridItem/Assistant Item 0/", s);
        }
    }

    /// <summary>
    /// Sets the player up to lose the encounter: the leader deck keeps only its elemental,
    /// artifact and leader (cost 3 + 3 + 5), the monster is at level 20, the player has Ki; the
    /// game reloads character, decks and battle.
    /// </summary>
    static void ToLose(GameSession game, Account a, long ki)
    {
        foreach (var e in a.Dungeons.Single().Enemies) e[2] = 20;
        var deck = a.OfType("deck").Single(d => d.Name == "0");
        var attr = System.Text.Json.Nodes.JsonNode.Parse(deck.Attribute).AsObject();
        foreach (var k in new[] { "Main2", "Main3", "Main4", "Sub1", "Sub2", "Sub3", "Sub4" }) attr[k] = 0;
        attr["Cost"] = 11;
        deck.Attribute = attr.ToJsonString();
        a.Find("character", "ki").Count = ki;
        Reload(game);
        bool got = false;
        RM.GetBattle().RequestSuccess(b => got = true);
        for (int i = 0; i < 20 && !got; i++) game.Do("wait 0.5");
    }

    /// <summary>
    /// A fight lost (endbattle 2): no exp, the Ki spent; the result screen shows the monster's HP
    /// left and offers a retry; the monster stays in the dungeon with that HP, so back in the
    /// dungeon the dice fetch the same fight again.
    /// </summary>
    [Fact]
    public void ALostFightLeavesTheMonsterWaiting()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            ToLose(game, a, 35);
            long exp = a.Value("character", "exp");
            game.Do("click btnBattle");
            var max = Regex.Match(game.WaitFor("scriptEnemyStatus/inputHP label \"", 60), "scriptEnemyStatus/inputHP label \"[\\d,]+ / ([\\d,]+)\"").Groups[1].Value;
            var s = game.WaitFor("inputMonsterHP label", 600);

            Assert.False(sslProcess.I.dataLocal.IsWinLose);
            Assert.Contains("buttonRetryBattle [click]", s);
            Assert.DoesNotContain("lblRewardExp", s);
            var run = a.Dungeons.Single();
            Assert.Equal(2, run.State);                                // the fight waits
            Assert.Contains("inputMonsterHP label \"" + run.EnemyHP.ToString("N0") + "\"", s);
            Assert.True(run.EnemyHP > 0);
            Assert.Contains("inputHPPercentage label \"" + (int)((float)run.EnemyHP / long.Parse(max, NumberStyles.AllowThousands) * 100f) + "%\"", s);   // of the fight's max HP
            Assert.Equal(exp, a.Value("character", "exp"));
            Assert.Equal(24, a.Value("character", "ki"));              // 35 - the deck's 11

            game.Do("click btnConfirm");
            game.WaitFor("dice/btnDice");
            game.Do("click btnDice");
            game.WaitFor("prefLayoutBattleEncounter");
            Assert.Equal(2, run.State);
            Assert.Contains("inputHp label \"" + run.EnemyHP.ToString("N0") + "\"", game.WaitFor("inputHp label"));   // the HP it has left
        }
    }

    /// <summary>
    /// After a loss the player picks another deck from the result screen (buttonDeck, the quick
    /// deck dialog) and retries: the new leader deck fights, startbattle takes its cost.
    /// </summary>
    [Fact]
    public void AfterALossAnotherDeckRetriesTheFight()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            var full = a.OfType("deck").Single();
            a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "deck", Name = "1", Count = 0, Attribute = full.Attribute, Created = System.DateTime.Now, Modified = System.DateTime.Now });
            a.Find("character", "level").Count = 5; a.Find("character", "exp").Count = 200;   // two deck slots, 39 Ki
            ToLose(game, a, 39);
            game.Do("click btnBattle");
            game.WaitFor("buttonRetryBattle [click]", 600);
            Assert.Equal(28, a.Value("character", "ki"));

            game.Do("click buttonDeck");
            game.WaitFor("Card_QuickDeckSelect");
            game.Do("click btnDeck2");
            game.WaitFor("lblCost label \"26\"");
            game.Do("click btnSave");
            var s = game.WaitFor("lblQuickDeckCost label \"26\"");
            Assert.Contains("lblQuickDeckNum label \"2\"", s);
            Assert.Equal(1, a.Find("deck", "1").Count & 1);

            game.Do("click buttonRetryBattle");
            game.WaitFor("prefLayoutNewBattle");
            Assert.Equal(2, a.Value("character", "ki"));               // 28 - deck 2's 26
            Assert.True(a.Dungeons.Single().InBattle);
        }
    }

    /// <summary> A retry the Ki can't pay for is refused by the result screen: the shop offers Ki potions, no startbattle. </summary>
    [Fact]
    public void ARetryWithoutKiIsRefused()
    {
        var nick = "B" + GameSession.NewId().Substring(1, 6);
        using (var game = GameSession.InLobby(nick))
        {
            var a = ToEncounter(game, nick);
            ToLose(game, a, 11);
            game.Do("click btnBattle");
            game.WaitFor("buttonRetryBattle [click]", 600);
            Assert.Equal(0, a.Value("character", "ki"));

            game.Do("click buttonRetryBattle");
            game.WaitFor("dlg_root/_lblCash");                          // the shop popup: Ki potions
            Assert.Contains("prefLayoutBattleResult", game.Screen());
            Assert.False(a.Dungeons.Single().InBattle);
            Assert.Equal(0, a.Value("character", "ki"));
        }
    }
}
