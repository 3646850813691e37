using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary> Cards and decks (issue 16): deck edit, enchant, sell, evolve, card details, card box. </summary>
public class CardsTests
{
    /// <summary> A registered player given these extra cards (CardIDs) through the server, in the lobby. </summary>
    public static GameSession Player(out Account account, params long[] cards)
    {
        var id = GameSession.NewId();
        GameSession.Register(id, "C" + id.Substring(1, 6));
        var key = (string)GameSession.Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + id + "\"}}")["AuthKey"];
        var items = string.Join(",", cards.Select(c => "{\"Operration\":2,\"Type\":\"card\",\"Name\":\"" + c + "\",\"Count\":1,\"Attribute\":\"{\\\"Rank\\\":0,\\\"Lock\\\":0,\\\"Exp\\\":0}\"}"));
        Assert.Equal(0, (int)GameSession.Server.Handle("setdata", "{\"AuthKey\":\"" + key + "\",\"Items\":[" + items + "]}")["Error"]);
        account = GameSession.Server.State.ByAccount(id);
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        game.Do("wait 5");
        return game;
    }

    /// <summary> The name of the card picker's cell that shows a card of this CardID (the art a player sees). </summary>
    public static string Cell(long cardId)
    {
        var cell = Object.FindObjectsOfType<ctrlCardThumbnail>().First(c => c.gameObject.activeInHierarchy && c._data != null && c._data.CardID == cardId);
        return cell.name;
    }

    static long IdxOf(Account a, long cardId) { return a.OfType("card").First(c => c.Name == cardId.ToString()).Idx; }

    static string Deck(Account a) { return a.OfType("deck").First(d => d.Name == "0").Attribute; }

    const string DeckSlot = "prefLayoutDeck(Clone)/slotMain4/prefCtrlCard(Clone)/card";

    [Fact]
    public void DeckEditPutsAPickedCardInASlotAndSavesIt()
    {
        Account a;
        using (var game = Player(out a, 1002, 1007))   // five main cards: the deck built at login leaves 1101 out
        {
            game.Do("click btnCard");
            game.Do("click btnCard_Deck");
            game.WaitFor("prefLayoutDeck");
            game.Do("wait 2");
            game.Do("click " + DeckSlot);
            game.Do("wait 2");
            game.Do("click " + Cell(1101));
            game.Do("wait 1");
            Assert.DoesNotContain("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            game.Do("click btnSave");
            game.WaitFor("Save the deck?");
            game.Do("click OK");
            game.Do("wait 3");
            Assert.Contains("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            Assert.Contains("slotMain4/prefCtrlCard(Clone)/card/textCardName label \"Card 1101\"", game.Screen());
        }
    }

    [Fact]
    public void LeavingTheDeckWithUnsavedEditsAsksToSave()
    {
        Account a;
        using (var game = Player(out a, 1002, 1007))   // five main cards: the deck built at login leaves 1101 out
        {
            game.Do("click btnCard");
            game.Do("click btnCard_Deck");
            game.WaitFor("prefLayoutDeck");
            game.Do("wait 2");
            game.Do("click " + DeckSlot);
            game.Do("wait 2");
            game.Do("click " + Cell(1101));
            game.Do("wait 1");
            game.Do("click btnReturn");
            game.WaitFor("Save the deck?");
            game.Do("click OK");
            game.Do("wait 5");
            Assert.Contains("\"Main4\":" + IdxOf(a, 1101), Deck(a));
            Assert.DoesNotContain("prefLayoutDeck", game.Screen());
        }
    }
}
