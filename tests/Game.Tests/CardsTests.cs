/*
 * Drives the lobby's card screens end to end through a GameSession. Each test registers a fresh
 * account, gives it extra cards or items through the server's setdata call, and logs in. It then
 * clicks through a screen by object path and checks both the screen text and the server's Account
 * rows. Open must run before any picking, and Cell only finds thumbnails that are active when it
 * is called. The Account rows are read after the game acts, so the asserts see what the server
 * stored.
 */
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary> Cards and decks: deck edit, enchant, sell, evolve, card details, card box. </summary>
public class CardsTests
{
    /// <summary> A registered player given these extra cards (CardIDs) through the server, in the lobby. </summary>
    public static GameSession Player(out Account account, params long[] cards) { return Player(out account, new long[0], cards); }

    /// <summary> The same, also given one of each of these items (ItemIDs). </summary>
    public static GameSession Player(out Account account, long[] items, params long[] cards)
    {
        // Substring(1, 6) needs an id of at least seven characters, and the display name becomes
        // "C" plus those six.
        var id = GameSession.NewId();
        GameSession.Register(id, "C" + id.Substring(1, 6));
        // setdata below needs the AuthKey that login returns for this account id.
        var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
        // Builds one JSON row list with the items first. Each item id becomes a row with Count 1.
        // Each card id becomes a row with Count 1 and an attribute of Rank 0, Lock 0 and Exp 0.
        // Repeated ids give repeated rows, which is how a test owns two 3011 cards or nineteen
        // 1301 cards.
        var rows = string.Join(",", items.Select(i => "{\"Operration\":12,\"Type\":\"item\",\"Name\":\"" + i + "\",\"Count\":1}").Concat(cards.Select(c => "{\"Operration\":2,\"Type\":\"card\",\"Name\":\"" + c + "\",\"Count\":1,\"Attribute\":\"{\\\"Rank\\\":0,\\\"Lock\\\":0,\\\"Exp\\\":0}\"}")));
        // When there are no items and no cards, rows is empty and setdata is skipped. Otherwise a
        // nonzero Error fails the test before the client logs in.
        if (rows.Length > 0) Assert.Equal(0, (int)GameSession.Server.Handle("setdata", "{\"AuthKey\":\"" + key + "\",\"Items\":[" + rows + "]}")["Error"]);
        // The account is taken from the server's state, so the tests assert on the rows the server
        // itself changes.
        account = GameSession.Server.State.ByAccount(id);
        // Logging in after the seeding lets the client load the extra cards, and the wait lets the
        // lobby come up before the caller clicks.
        var game = GameSession.LogIn(id);
        game.Do("wait 5");
        return game;
    }

    /// <summary> The name of the card picker's cell that shows a card of this CardID (the art a player sees). </summary>
    public static string Cell(long cardId)
    {
        // First throws when no active thumbnail shows the CardID, so this works only while a
        // picker is open. With several copies it returns the first active match.
        var cell = Object.FindObjectsOfType<ctrlCardThumbnail>().First(c => c.gameObject.activeInHierarchy && c._data != null && c._data.CardID == cardId);
        // The name is then clicked by the callers as "click " + name.
        return cell.name;
    }

    /// <summary>
    /// This is the row Idx of the first card with this CardID, which the deck attribute stores as
    /// "Main4":Idx. It throws if the account has no such card.
    /// </summary>
    static long IdxOf(Account a, long cardId) { return a.OfType("card").First(c => c.Name == cardId.ToString()).Idx; }

    /// <summary>
    /// This is the attribute of deck row "0", a JSON string that the tests search with Contains
    /// instead of parsing.
    /// </summary>
    static string Deck(Account a) { return a.OfType("deck").First(d => d.Name == "0").Attribute; }

    /// <summary>
    /// Clicking this path opens the picker for the slot that the deck attribute keys as Main4.
    /// </summary>
    const string DeckSlot = "prefLayoutDeck(Clone)/slotMain4/prefCtrlCard(Clone)/card";

    [Fact]
    public void DeckEditPutsAPickedCardInASlotAndSavesIt()
    {
        Account a;
        using (var game = Player(out a, 1002, 1007))   // five main cards: the deck built at login leaves 1101 out
        {
            Open(game, "Deck");
            PutInDeckSlot(game, 1101);
            // Picking changes only the client. The server's deck lacks the card until the save is
            // confirmed.
            Assert.DoesNotContain("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            game.Do("click btnSave");
            game.WaitFor("Save the deck?");
            game.Do("click OK");
            // The wait lets the server store the deck before Deck reads it.
            game.Do("wait 3");
            Assert.Contains("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            // The slot now shows the picked card's name.
            Assert.Contains("slotMain4/prefCtrlCard(Clone)/card/visibleLoaded/textCardName label \"Card 1101\"", game.Screen());
        }
    }

    [Fact]
    public void LeavingTheDeckWithUnsavedEditsAsksToSave()
    {
        Account a;
        using (var game = Player(out a, 1002, 1007))   // five main cards: the deck built at login leaves 1101 out
        {
            Open(game, "Deck");
            PutInDeckSlot(game, 1101);
            // Leaving with unsaved edits brings up the same save prompt, and OK saves before the
            // screen closes.
            game.Do("click btnReturn");
            game.WaitFor("Save the deck?");
            game.Do("click OK");
            game.Do("wait 5");
            Assert.Contains("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            // The deck layout is gone, so the screen was left after saving.
            Assert.DoesNotContain("prefLayoutDeck", game.Screen());
        }
    }

    /// <summary>
    /// Returns null when the account has no row for the CardID, which is how the tests check a card
    /// was used up or sold. Count holds the card's level, as the enchant asserts read it.
    /// </summary>
    static DataRow Card(Account a, long cardId) { return a.OfType("card").FirstOrDefault(c => c.Name == cardId.ToString()); }

    /// <summary> Opens a screen of the lobby menu's card group (Deck, Enchant, Evolution, Sale). </summary>
    static void Open(GameSession game, string screen)
    {
        // The card group's sub buttons need the wait before one of them can be clicked.
        game.Do("click btnCard");
        game.Do("wait 1");
        game.Do("click btnCard_" + screen);
        // The screen name must fit both names. For example, "Deck" clicks btnCard_Deck and waits
        // for prefLayoutDeck.
        game.WaitFor("prefLayout" + screen);
        game.Do("wait 2");
    }

    /// <summary> On the deck screen: the main slot DeckSlot, then the picker's cell of the card. </summary>
    static void PutInDeckSlot(GameSession game, long cardId)
    {
        // The slot click opens the picker, and the wait lets its thumbnails become active before
        // Cell looks for them.
        game.Do("click " + DeckSlot);
        game.Do("wait 2");
        game.Do("click " + Cell(cardId));
        game.Do("wait 1");
    }

    [Fact]
    public void EnchantRaisesTheCardWithMaterialsThatAreUsedUp()
    {
        Account a;
        using (var game = Player(out a, 1002, 1003, 1004, 1005, 1007))   // 1101, 1005, 1007 stay out of the deck
        {
            // The karma before enchanting, to check later that some was spent.
            long karma = a.Value("character", "karma");
            Open(game, "Enchant");
            // btnLeftBox picks the card to raise, and btnRightBox below picks the materials.
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1101));
            game.Do("wait 2");
            game.Do("click btnRightBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1005));
            game.Do("click " + Cell(1007));
            game.Do("click btnOK");
            game.Do("wait 2");
            // The two chosen materials show as 2 in input_Card.
            Assert.Contains("input_Card label \"2/30\"", game.Screen());
            game.Do("click btnDecision");
            var screen = game.WaitFor("input_LvGrowth label");          // the result dialog after the enchant popup
            Assert.Contains("input_CardLv label \"Lv 2/20\"", screen);
            Assert.Equal(2, Card(a, 1101).Count);                        // level 2, exp from the two materials
            // The experience the server stored for the two materials.
            Assert.Contains("\"Exp\":15", Card(a, 1101).Attribute);
            // Both materials are gone from the account.
            Assert.Null(Card(a, 1005));
            Assert.Null(Card(a, 1007));
            // Only a decrease is checked, not the amount.
            Assert.True(a.Value("character", "karma") < karma);
        }
    }

    [Fact]
    public void TheEnchantResultShowsALevelReachedExactlyButNotOneJustMissed()
    {
        Account a;
        // The two enchants below use 6 and 13 of the nineteen 1301 copies.
        using (var game = Player(out a, new long[] { 1002, 1003, 1004, 1201, 1202 }.Concat(Enumerable.Repeat(1301L, 19)).ToArray()))
        {
            Open(game, "Enchant");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1202));                                   // grade 4: level 3 from 120 exp, level 5 from 400
            game.Do("wait 2");
            // Clicks the given materials, confirms the rare-material prompt and returns the
            // trimmed level line of the result dialog, then closes it. The base card stays chosen
            // between calls.
            System.Func<long[], string> enchant = materials =>               // the result dialog's level line
            {
                game.Do("click btnRightBox");
                game.Do("wait 2");
                var cells = Object.FindObjectsOfType<ctrlCardThumbnail>().Where(c => c.gameObject.activeInHierarchy && c._data != null).ToList();
                // The ids are grouped so that each copy clicks a different thumbnail. Calling Cell
                // would return the same cell every time, while Take(m.Count()) clicks as many
                // distinct cells as the id appears.
                foreach (var m in materials.GroupBy(id => id))
                    foreach (var c in cells.Where(c => c._data.CardID == m.Key).Take(m.Count())) game.Do("click " + c.name);
                game.Do("click btnOK");
                game.Do("wait 2");
                game.Do("click btnDecision");
                game.WaitFor(Localization.Get("layoutEnchant4"));                // rare materials are asked about
                game.Do("click OK");
                // Picks the one line of the screen text that holds layerEnchant/input_Lv label.
                var level = game.WaitFor("input_LvGrowth label").Split('\n').First(l => l.Contains("layerEnchant/input_Lv label")).Trim();
                game.Do("click btnClose");
                return level;
            };
            // 120 exp reaches level 3 exactly, so the exact boundary counts as reached.
            Assert.EndsWith("input_Lv label \"3\"", enchant(Enumerable.Repeat(1301L, 6).ToArray()));                         // 6 x 20 = 120
            // The total of 395 is 5 short of the 400 needed for level 5, so the dialog must show
            // 4.
            Assert.EndsWith("input_Lv label \"4\"", enchant(Enumerable.Repeat(1301L, 13).Concat(new[] { 1201L }).ToArray()));   // + 13 x 20 + 15 = 395
            // The server stored level 4 too.
            Assert.Equal(4, Card(a, 1202).Count);
        }
    }

    [Fact]
    public void EnchantWithoutMaterialsIsRefused()
    {
        Account a;
        using (var game = Player(out a, 1002, 1003, 1004, 1005, 1007))
        {
            Open(game, "Enchant");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1101));
            game.Do("wait 2");
            // Deciding with no materials brings up layoutEnchant5 and leaves the level at 1.
            game.Do("click btnDecision");
            game.WaitFor(Localization.Get("layoutEnchant5"));
            Assert.Equal(1, Card(a, 1101).Count);
        }
    }

    [Fact]
    public void SellingCardsRemovesThemForTheirTablePrice()
    {
        Account a;
        using (var game = Player(out a, 1002, 1003, 1004, 1005, 1007, 1202))
        {
            long karma = a.Value("character", "karma");
            Open(game, "Sale");
            game.Do("click btnSelect");
            game.Do("wait 2");
            game.Do("click " + Cell(1005));                               // grade 1, level 1: 50
            game.Do("click " + Cell(1007));                               // grade 2, level 1: 100
            game.Do("click " + Cell(1202));                               // grade 4, level 1: 200
            game.Do("click btnOK");
            game.Do("wait 2");
            // 50 + 100 + 200 = 350 is shown before anything is sold.
            Assert.Contains("input_Karma label \"350\"", game.Screen());
            game.Do("click btnDecision");
            // 1202 is grade 4, so this prompt appears before the sale goes through.
            game.WaitFor(Localization.Get("layoutSale2"));                // a grade 3 or higher card is asked about
            game.Do("click OK");
            game.WaitFor(Localization.Get("layoutSale1"));
            Assert.Null(Card(a, 1005));
            Assert.Null(Card(a, 1007));
            Assert.Null(Card(a, 1202));
            // The server added exactly the sum of the three prices.
            Assert.Equal(karma + 350, a.Value("character", "karma"));
            // The lobby label uses N0 grouping, so a total of 12350 reads "12,350".
            Assert.Contains("lblKarma label \"" + string.Format("{0:N0}", karma + 350) + "\"", game.Screen());
        }
    }

    [Fact]
    public void TheSellPickerOpensAgainAfterAChoice()
    {
        Account a;
        using (var game = Player(out a, 1002, 1003, 1004, 1005))
        {
            Open(game, "Sale");
            game.Do("click btnSelect");
            game.Do("wait 2");
            game.Do("click " + Cell(1005));
            game.Do("click btnOK");
            game.Do("wait 2");
            // The picker must open again after a choice has been confirmed.
            game.Do("click btnSelect");
            game.WaitFor("lblCount label \"1/30\"", 5);                       // the picker, the card still chosen
        }
    }

    [Fact]
    public void SellingWithNoCardChosenIsRefused()
    {
        Account a;
        using (var game = Player(out a))
        {
            long karma = a.Value("character", "karma");
            Open(game, "Sale");
            // Deciding with an empty selection brings up layoutSale0 and pays nothing.
            game.Do("click btnDecision");
            game.WaitFor(Localization.Get("layoutSale0"));
            Assert.Equal(karma, a.Value("character", "karma"));
        }
    }

    [Fact]
    public void EvolvingACardByMaterialTurnsItIntoItsTarget()
    {
        Account a;
        using (var game = Player(out a, new long[] { 1600001 }, 1201))   // 1201 evolves into 1202 with an evolution stone and 100 karma
        {
            long karma = a.Value("character", "karma");
            Open(game, "Evolution");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1201));
            // This test and the hero seal tests show that the first number of layoutEvolution8
            // follows the seals owned, here none, and the second number is the seals needed.
            Assert.Contains("input_HeroSeal label \"" + string.Format(Localization.Get("layoutEvolution8"), 0, 1) + "\"", game.WaitFor("input_Name label \"Evolution Stone\""));
            game.Do("click btnDecision");
            game.WaitFor("aniCard/prefCtrlCard(Clone)/card");                // the presentation; a tap ends it
            game.Do("wait 2");
            // The tap ends the presentation so that the result dialog follows.
            game.Do("click aniCard/prefCtrlCard(Clone)/card");
            var screen = game.WaitFor("input_CardName label \"Card 1202\"");
            Assert.Contains("layerEvolution", screen);                       // the result dialog
            Assert.Null(Card(a, 1201));
            Assert.NotNull(Card(a, 1202));
            // The evolution stone was used up and exactly 100 karma was spent.
            Assert.Equal(0, a.Value("item", "1600001"));
            Assert.Equal(karma - 100, a.Value("character", "karma"));
            // The client log must hold no exception from the whole flow.
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }

    [Fact]
    public void EvolvingWithNoCardChosenIsRefused()
    {
        Account a;
        using (var game = Player(out a, new long[] { 1600001 }, 1201))
        {
            long karma = a.Value("character", "karma");
            Open(game, "Evolution");
            // With no card chosen, layoutEvolution2 appears and nothing changes.
            game.Do("click btnDecision");
            game.WaitFor(Localization.Get("layoutEvolution2"));
            Assert.NotNull(Card(a, 1201));
            Assert.Equal(karma, a.Value("character", "karma"));
        }
    }

    [Fact]
    public void ACardBoxExtensionItemExpandsTheCardBox()
    {
        Account a;
        using (var game = Player(out a, new long[] { 5002 }, 1005))       // one card box expansion (+5)
        {
            // The box size before the item is used.
            long box = a.Value("character", "cardbox");
            Open(game, "Deck");
            game.Do("click btnCardAdd");
            game.WaitFor("lblItemName label \"Card Box Expansion\"");
            game.Do("click btnOK");
            game.Do("wait 3");
            // The item added 5 to the box and was used up.
            Assert.Equal(box + 5, a.Value("character", "cardbox"));
            Assert.Equal(0, a.Value("item", "5002"));
            // The screen shows the new size.
            Assert.Contains("info/maxCardCount label \"" + (box + 5) + "\"", game.Screen());
            game.Do("click btnCardAdd");   // no item left: the expand-or-sell offer says how full the box is
            // The message is filled with the number of cards owned and the new box size.
            game.WaitFor(string.Format(Localization.Get("CardSlotExtendManager3"), a.OfType("card").Count(), box + 5));
        }
    }

    [Fact]
    public void BuyingTheLastDeckSlotOpensItForItsPrice()
    {
        Account a;
        using (var game = Player(out a))
        {
            long cash = a.Value("character", "cash");
            Open(game, "Deck");
            // Before buying, the slot shows the layoutDeck03 lock text.
            Assert.Contains("btnDeck5/lock/lblLock label \"" + Localization.Get("layoutDeck03") + "\"", game.Screen());
            game.Do("click btnDeck5");
            // The price of 20 is formatted into the purchase prompt.
            game.WaitFor(string.Format(Localization.Get("layoutDeck09"), 20, Localization.Get("layoutDeck04")));   // the DeckShop price
            game.Do("click OK");
            game.WaitFor("lblTitle label \"" + Localization.Get("PE0239") + "\"");
            // The deck value goes from 0 to 1, and exactly 20 cash is spent.
            Assert.Equal(1, a.Value("character", "deck"));                   // DB_Character.DeckEx
            Assert.Equal(cash - 20, a.Value("character", "cash"));
            var screen = game.Screen();
            Assert.Contains("deckTab/btnDeck5/open", screen);
            Assert.DoesNotContain("btnDeck5/lock", screen);
            game.Do("click btnDeck5");                                       // the new deck: its empty slots show no card
            game.Do("wait 2");
            // No card name appears, because a bought deck starts empty.
            Assert.DoesNotContain("textCardName label", game.Screen());
        }
    }

    [Fact]
    public void BuyingADeckSlotWithoutEnoughDinaIsRefused()
    {
        Account a;
        using (var game = Player(out a))
        {
            // The server row is lowered before the screen opens, so the purchase must fail.
            a.Find("character", "cash").Count = 10;                           // the slot costs 20
            Open(game, "Deck");
            game.Do("click btnDeck5");
            game.Do("click OK");
            game.WaitFor("Not enough to do this.");                          // the server's 10216
            // Nothing was bought, no cash was spent and the slot stays locked.
            Assert.Equal(0, a.Value("character", "deck"));
            Assert.Equal(10, a.Value("character", "cash"));
            Assert.Contains("btnDeck5/lock", game.Screen());
        }
    }

    /// <summary> The evolution of a 3011 with a second 3011 (200 karma), chosen and confirmed; meanwhile runs before the decision. </summary>
    static void EvolveBySecondCard(GameSession game, System.Action meanwhile)
    {
        Open(game, "Evolution");
        game.Do("click btnLeftBox");
        game.Do("wait 2");
        game.Do("click " + Cell(3011));
        game.Do("wait 2");
        game.Do("click btnRightBox");
        game.Do("wait 2");
        // The same CardID finds the second copy only because the base card is left out.
        game.Do("click " + Cell(3011));                                   // the picker leaves the base card out
        // A karma cost of 200 shows that both cards are chosen.
        game.WaitFor("input_Karma label \"200\"");
        // Runs after the choices and before the decision, so a test can change server rows the
        // client already showed.
        meanwhile();
        game.Do("click btnDecision");
        // The second-card route asks for layoutEvolution7 before it goes ahead.
        game.WaitFor(Localization.Get("layoutEvolution7"));
        game.Do("click OK");
    }

    [Fact]
    public void EvolvingAnElementalByASecondCardUsesThatCard()
    {
        Account a;
        using (var game = Player(out a, 3011, 3011))                         // 3011 evolves into 3012 with a second 3011 and 200 karma
        {
            long karma = a.Value("character", "karma");
            EvolveBySecondCard(game, () => { });
            game.WaitFor("aniCard/prefCtrlCard(Clone)/card/visibleLoaded/textCardName label \"Card 3012\"");
            game.Do("wait 2");
            game.Do("click aniCard/prefCtrlCard(Clone)/card");
            Assert.Contains("input_ResultDes label \"The elemental has evolved.\"", game.WaitFor("input_CardName label \"Card 3012\""));
            Assert.DoesNotContain("Exception", game.Log.ToString());
            // Both 3011 cards are gone and one 3012 took their place.
            Assert.Equal(new[] { "3012" }, a.OfType("card").Where(c => c.Name.StartsWith("301")).Select(c => c.Name).ToArray());
            Assert.Equal(karma - 200, a.Value("character", "karma"));
        }
    }

    /// <summary> An evolution the server refuses (the medals spent elsewhere meanwhile) takes nothing: the second card stays. </summary>
    [Fact]
    public void AnEvolutionRefusedForItsMedalsKeepsTheSecondCard()
    {
        Account a;
        using (var game = Player(out a, 3011, 3011))
        {
            // Karma drops to 100, below the 200 the screen showed, so the server refuses the
            // decision.
            EvolveBySecondCard(game, () => a.Find("character", "karma").Count = 100);
            game.WaitFor("Not enough to do this.");
            // Both copies and all the karma remain.
            Assert.Equal(2, a.OfType("card").Count(c => c.Name == "3011"));
            Assert.Equal(100, a.Value("character", "karma"));
        }
    }

    [Fact]
    public void EvolvingByHeroSealSpendsTheSeal()
    {
        Account a;
        using (var game = Player(out a, new long[] { 1600002 }, 1201))     // 1201 needs one seal (EvolutionFlag 1)
        {
            Open(game, "Evolution");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1201));
            // One seal owned and one needed.
            game.WaitFor("input_HeroSeal label \"" + string.Format(Localization.Get("layoutEvolution8"), 1, 1) + "\"");
            // btnHeroSeal evolves by seal instead of by materials, after the layoutEvolution4
            // prompt for one seal.
            game.Do("click btnHeroSeal");
            game.WaitFor(string.Format(Localization.Get("layoutEvolution4"), 1));
            game.Do("click OK");
            game.WaitFor("aniCard/prefCtrlCard(Clone)/card/visibleLoaded/textCardName label \"Card 1202\"");
            Assert.Null(Card(a, 1201));
            Assert.NotNull(Card(a, 1202));
            // The seal item was used up.
            Assert.Equal(0, a.Value("item", "1600002"));
        }
    }

    [Fact]
    public void EvolvingByHeroSealWithoutSealsIsRefused()
    {
        Account a;
        using (var game = Player(out a, 1201))
        {
            Open(game, "Evolution");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1201));
            game.Do("wait 2");
            // With no seal owned, layoutEvolution1 appears and the card stays.
            game.Do("click btnHeroSeal");
            game.WaitFor(Localization.Get("layoutEvolution1"));
            Assert.NotNull(Card(a, 1201));
        }
    }

    /// <summary>
    /// Tests tap this path to open the big artwork or to check the details.
    /// </summary>
    const string DetailsCard = "rootCard/prefCtrlCard(Clone)/card";     // the card in the details popup

    [Fact]
    public void HoldingACardOpensItsDetailsWhereItLocks()
    {
        Account a;
        using (var game = Player(out a))
        {
            Open(game, "Deck");
            game.Do("press slotElemental/prefCtrlCard(Clone)/card 1");        // UIButtonHold: 0.8 s opens the details
            // Card 3001 sits in slotElemental of the deck built at login, even with no extra
            // cards.
            var screen = game.WaitFor(DetailsCard + "/visibleLoaded/textCardName label \"Card 3001\"");
            Assert.Contains("normalSkills/skillMain_Contents label \"Elemental blessing\"", screen);
            Assert.Contains("btnLock/sprUnlocked", screen);
            // Locking switches the sprite and stores Lock 1 on the server row.
            game.Do("click btnLock");
            game.WaitFor("btnLock/sprLocked");
            Assert.Contains("\"Lock\":1", Card(a, 3001).Attribute);
        }
    }

    [Fact]
    public void TappingTheDetailsCardShowsItsBigArtwork()
    {
        Account a;
        using (var game = Player(out a))
        {
            Open(game, "Enchant");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            game.Do("click " + Cell(1101));
            game.Do("wait 2");
            // The held card is the one chosen in the enchant layout.
            game.Do("press layerCard/prefCtrlCard(Clone)/card 1");
            game.WaitFor("normalSkills/skillMain_Contents label \"Attack:A plain attack\"");
            // Tapping the details card opens its big artwork, and tapping that closes it again.
            game.Do("click " + DetailsCard);
            game.WaitFor("prefCtrlCardBig(Clone)/card/textCardName label \"Card 1101\"");
            game.Do("click prefCtrlCardBig(Clone)/card");
            Assert.DoesNotContain("prefCtrlCardBig(Clone)/card/textCardName", game.Screen());
        }
    }

    [Fact]
    public void AnElementalHasNoBigArtwork()
    {
        Account a;
        using (var game = Player(out a))
        {
            Open(game, "Deck");
            game.Do("press slotElemental/prefCtrlCard(Clone)/card 1");
            game.WaitFor(DetailsCard + "/visibleLoaded/textCardName label \"Card 3001\"");
            game.Do("click " + DetailsCard);
            // For an elemental, unitDBigCardPopup3 appears instead of any big artwork.
            game.WaitFor(Localization.Get("unitDBigCardPopup3"));
            Assert.DoesNotContain("prefCtrlCardBig(Clone)/card/textCardName", game.Screen());
        }
    }

    [Fact]
    public void LockingTheCardChosenInThePickerIsRefused()
    {
        Account a;
        using (var game = Player(out a, 1301))
        {
            Open(game, "Enchant");
            game.Do("click btnLeftBox");
            game.Do("wait 2");
            // Once picked, the card sits in layerCard, where holding it opens its details.
            game.Do("click " + Cell(1301));                                   // now the picker's choice
            game.Do("wait 2");
            game.Do("press layerCard/prefCtrlCard(Clone)/card 1");
            game.WaitFor(DetailsCard + "/visibleLoaded/textCardName label \"Card 1301\"");
            // Locking the picker's choice brings up PE0848, and the stored Lock stays 0.
            game.Do("click btnLock");
            game.WaitFor(Localization.Get("PE0848"));
            Assert.Contains("\"Lock\":0", Card(a, 1301).Attribute);
        }
    }
}
