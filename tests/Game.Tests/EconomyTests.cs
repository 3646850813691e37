/*
 * Tests of the game's gacha, shop, coupons, inventory items and charm slots, driven through the
 * lobby UI. Each test gets a logged-in session from GameSession.InLobby, or from InLobbyWith,
 * which first edits the new account's server rows. It then drives the client with Do clicks and
 * WaitFor screen checks. Results are checked on the server-side account found by Me, and on screen
 * or log text. All tests share the static GameSession.Server, whose seeded Random, data files and
 * the client's static DB_Raid.IsPlayRaid some tests set.
 */
using System.Linq;
using Dorvaria.Japan;
using GameServerStandIn;
using Xunit;

/// <summary> Gacha, shop and economy, driven from the lobby's menu. </summary>
public class EconomyTests
{
    /// <summary>
    /// Finds the server account whose MID equals the MID the client holds in DB_Account.I, so it
    /// only works once a login has filled that in; First throws when no account matches.
    /// </summary>
    static Account Me() { return GameSession.Server.State.Accounts.First(a => a.MID == DB_Account.I.MID); }

    /// <summary> A registered player whose server state setup changed, logged in, in the lobby. </summary>
    static GameSession InLobbyWith(System.Action<Account> setup)
    {
        // Substring(1, 6) takes six characters from index 1, so the new id must be at least seven
        // characters long or the call throws.
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        // The setup runs on the server rows after Register and before LogIn, so the session starts
        // from the changed values.
        setup(GameSession.Server.State.ByAccount(id));
        return GameSession.LogIn(id);
    }

    /// <summary>
    /// Leaves the caller at the answer to the confirm, which is either a result screen or a
    /// refusal; each WaitFor makes sure the next control is shown before it is clicked.
    /// </summary>
    static void OpenSingleSummon(GameSession game)
    {
        game.Do("click btnGacha");
        game.Do("click btnGacha_Gacha");
        game.WaitFor("banner2");
        game.Do("click banner2");
        game.WaitFor("Special summon");
        game.Do("click codeButton0");          // the single summon, for 30 dina
        game.WaitFor("Summon 1 card(s) for 30 dina?");
        game.Do("click OK");
    }

    [Fact]
    public void AGachaDrawPaysDinaAndPutsTheDrawnCardInTheBox()
    {
        using (var game = GameSession.InLobby())
        {
            // The card count is taken before the draw so that Skip(cards) below leaves only the
            // rows the draw added.
            int cards = Me().OfType("card").Count();
            OpenSingleSummon(game);
            // This wait is given a limit of 30, because the draw's result screen is slower to
            // appear than the menus.
            var screen = game.WaitFor("prefCtrlGacha_ResultItem(Clone)/lblName", 30);
            // The default lobby account starts with 100 dina: 100 - 30 for the single summon = 70.
            Assert.Equal(70, Me().Value("character", "cash"));
            // Single requires exactly one new card row, so a draw that added none or two fails
            // here.
            var drawn = Me().OfType("card").Skip(cards).Single();
            // The drawn card must be one of the banner's two cards, and the result screen and the
            // cash label must match the server.
            Assert.Contains(drawn.Name, new[] { "1006", "1007" });
            Assert.Contains("label \"Card " + drawn.Name + "\"", screen);
            Assert.Contains("lblCash label \"70\"", screen);
        }
    }

    [Fact]
    public void AGachaDrawIsRefusedWhenTheDinaIsShort()
    {
        // Cash is set to 10, below the summon's price of 30.
        using (var game = InLobbyWith(a => a.Find("character", "cash").Count = 10))
        {
            int cards = Me().OfType("card").Count();
            OpenSingleSummon(game);
            game.WaitFor("Not enough dina.");
            // The refusal takes no dina and adds no card.
            Assert.Equal(10, Me().Value("character", "cash"));
            Assert.Equal(cards, Me().OfType("card").Count());
        }
    }

    [Fact]
    public void TheShopSellsARaidKeyForMedals()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Shop");
            // The fifth line's name is checked before its buy button is clicked, so a change in
            // the shop's order fails here rather than buying another item.
            game.WaitFor("prefCtrlShop_Item(Clone)#5/input_Name label \"Social Raid Key\"");
            game.Do("click prefCtrlShop_Item(Clone)#5/btnBuy");    // the fifth line (after the Ki potions, the box expansion and the lucky box): Social Raid Key, 10 medals
            game.WaitFor("Buy for 10 Medal?");
            game.Do("click btnConfirm");
            var screen = game.WaitFor("Thank you for your purchase.");
            // The default account has 1000 medals (karma): 1000 - 10 = 990.
            Assert.Equal(990, Me().Value("character", "karma"));
            Assert.Equal(1, Me().Value("item", "1100001"));
            // The first line's item stays at 0, which shows that only the fifth line was bought.
            Assert.Equal(0, Me().Value("item", "5001"));
            Assert.Contains("lblKarma label \"990\"", screen);
        }
    }

    [Fact]
    public void TheShopRefusesABuyWhenTheMedalsAreShort()
    {
        // Karma is set to 5, under the 10 medals that the first line costs.
        using (var game = InLobbyWith(a => a.Find("character", "karma").Count = 5))
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Shop");
            game.WaitFor("label \"Ki Potion\"");
            // With no index, this clicks the first buy button, which is the Ki Potion line waited
            // for above.
            game.Do("click btnBuy");
            game.WaitFor("btnConfirm");
            game.Do("click btnConfirm");
            game.WaitFor("Not enough to do this.");
            Assert.Equal(5, Me().Value("character", "karma"));
            Assert.Equal(0, Me().Value("item", "5001"));
        }
    }

    /// <summary> A payment the DMM view reports failed: the game tells the server of no purchase (DmmSdkManager). </summary>
    [Fact]
    public void ARefusedDmmPaymentBooksNoDina()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Shop");
            game.WaitFor("btnCharge");
            game.Do("click btnCharge");
            game.WaitFor("100 dina");
            game.Do("click prefCtrlShopPopup_Item(Clone)");
            game.WaitFor("btnConfirm");
            game.Do("click btnConfirm");
            // There is no screen text to wait for after the payment, so a fixed wait is used and
            // the client log is read.
            game.Do("wait 3");
            Assert.Contains("item.unitPrice : 120", game.Log.ToString());   // the payment asked for: the pack at its price
            Assert.Contains("resultPayment.kind : Failed", game.Log.ToString());
            Assert.DoesNotContain("RM.BuyCashItem", game.Log.ToString());   // a failed payment is not reported as bought
        }
    }

    [Fact]
    public void AKiPotionRechargesKi()
    {
        using (var game = InLobbyWith(a =>
        {
            // Ki is set to 30 so that the potion's 10 Ki overflows the level-1 total of 35.
            a.Find("character", "ki").Count = 30;
            // NewIdx gives the added row an Idx that no other row of the server state has.
            a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "5001", Count = 1 });
        }))
        {
            game.Do("click btnKiBall");
            game.WaitFor("label \"Restores 10 Ki\"");
            game.Do("click btnConfirm");
            game.Do("wait 2");
            Assert.Equal(35, Me().Value("character", "ki"));   // 30 + 10, kept at the level's total (35 at level 1)
            Assert.DoesNotContain("[Charger.Update]", game.Log.ToString());   // by the server: the client's Ki charger had no excess to pull down
            // The one potion is used up and its charge popup is closed.
            Assert.Equal(0, Me().Value("item", "5001"));
            Assert.DoesNotContain("prefCtrlChargeKiItem", game.Screen());
        }
    }

    /// <summary> Each recharge table gives its own rule for the player's house (the server's: Ki every 180 s, soul stones every 10800 s). </summary>
    [Fact]
    public void EachRechargeTableGivesItsRuleForThePlayersHouse()
    {
        // Only the login matters here: it fills the client's charge tables that are read below.
        using (GameSession.InLobby())
        {
            // These read the client's copy of each table, not the server's state.
            Assert.Equal(180, DB_ChargeKi.I.GetChargingInfo().Time.Value);
            Assert.Equal(10800, DB_ChargeSoul.I.GetChargingInfo().Time.Value);
        }
    }

    [Fact]
    public void TheInventoryUsesACardBoxExpansion()
    {
        using (var game = InLobbyWith(a => a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = "5002", Count = 1 })))
        {
            // The slot count is read before use, so the check does not depend on the default box
            // size.
            long slots = Me().Value("character", "cardbox");
            game.Do("click btnAdventure");
            game.Do("click btnAdventure_Inventory");
            game.WaitFor("prefCtrlInventoryItem(Clone)");
            game.Do("click prefCtrlInventoryItem(Clone)");
            game.WaitFor("label \"Adds 5 card slots\"");
            game.Do("click btnUse");
            game.WaitFor("Use Card Box Expansion?");
            game.Do("click OK");
            game.Do("wait 2");
            Assert.Equal(slots + 5, Me().Value("character", "cardbox"));
            Assert.Equal(0, Me().Value("item", "5002"));
            // The client's own MaxCard has followed the server's new card box size.
            Assert.Equal(slots + 5, (long)DB_Character.O.MaxCard.Value);
        }
    }

    // The coupon and history tests open the total menu (prefDialogTotalMenu) and the options (prefDialogOptionPopup).
    static void OpenCoupon(GameSession game)
    {
        // Opens the total menu, then the options, then the coupon entry, and returns once the code
        // field is shown.
        game.Do("click btnTotalMenu");
        game.WaitFor("btnMenuOptions");
        game.Do("click btnMenuOptions");
        game.WaitFor("btn_Coupon");
        game.Do("click btn_Coupon");
        game.WaitFor("inputCoupon");
    }

    [Fact]
    public void ACouponCodeGivesItsRewardOnce()
    {
        // The coupon file is written before the session starts, so the server can find HELLO17;
        // its one reward is 500 karma.
        System.IO.File.WriteAllText(System.IO.Path.Combine(GameSession.Server.DataDir, "coupons.json"), "{\"HELLO17\": [{\"Type\": \"character\", \"Name\": \"karma\", \"Count\": 500}]}");
        using (var game = GameSession.InLobby())
        {
            OpenCoupon(game);
            game.Do("type inputCoupon HELLO17");
            game.Do("click btnOK");
            game.WaitFor("The coupon's reward was sent to your gift box.");
            // Karma stays at 1000, because the reward goes to a coupon mail in the gift box and is
            // not paid yet.
            Assert.Equal(1000, Me().Value("character", "karma"));
            Assert.Contains(Me().Mails, m => m.Type == "coupon" && m.Items.Single().Kind == "karma" && m.Items.Single().Count == 500);
            // The code is recorded as used on the account, and the refusal of a second use below
            // rests on this.
            Assert.Contains("HELLO17", Me().UsedCoupons);
            game.Do("click OK");                      // the coupon popup closes; the options stay
            game.Do("click btn_Coupon");
            game.Do("type inputCoupon HELLO17");      // a second use is refused (10215)
            game.Do("click btnOK");
            game.WaitFor("This is already done.");
            // The refused second use added no second coupon mail.
            Assert.Single(Me().Mails, m => m.Type == "coupon");
            game.Do("click OK");
            game.Do("click btnOptionClose");
            game.Do("click btnMessenger");
            game.WaitFor("list/0/lblSender label \"Coupon reward\"");   // the gift box names the coupon's gift
        }
    }

    [Fact]
    public void AnUnknownCouponCodeIsRefused()
    {
        // The code NOPE17 is in no coupon file, so the server answers with its not-found message.
        using (var game = GameSession.InLobby())
        {
            OpenCoupon(game);
            game.Do("type inputCoupon NOPE17");
            game.Do("click btnOK");
            game.WaitFor("The data was not found.");
            // Nothing is paid and no code is recorded.
            Assert.Equal(1000, Me().Value("character", "karma"));
            Assert.Empty(Me().UsedCoupons);
        }
    }

    [Fact]
    public void ThePurchaseHistoryListsAShopBuy()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Shop");
            game.WaitFor("label \"Ki Potion\"");
            game.Do("click btnBuy");
            game.WaitFor("btnConfirm");
            game.Do("click btnConfirm");
            game.WaitFor("Thank you for your purchase.");
            // Clears the purchase message before the total menu is opened.
            game.Do("click Attention");
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuOptions");
            game.Do("click btnMenuOptions");
            game.WaitFor("btn_Purchase");
            game.Do("click btn_Purchase");
            // The history line shows the bought item, a count of x1 and its price of 10 karma.
            var screen = game.WaitFor("Purchase/Name label \"Ki Potion\"");
            Assert.Contains("Purchase/Count label \"x1\"", screen);
            Assert.Contains("Purchase/Price label \"Karma10\"", screen);
        }
    }

    /// <summary>
    /// Adds a new item row with a fresh Idx; it never raises the Count of a row that is already
    /// there.
    /// </summary>
    static void GiveItem(Account a, string id, long count)
    {
        a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "item", Name = id, Count = count });
    }

    /// <summary> A text of the language table, filled in. </summary>
    static string Said(string key, params object[] args) { return string.Format(Localization.Get(key), args); }

    /// <summary>
    /// The charm tab is waited for as the sign that the inventory is open.
    /// </summary>
    static void OpenInventory(GameSession game)
    {
        game.Do("click btnAdventure");
        game.Do("click btnAdventure_Inventory");
        game.WaitFor("tabCharms");
    }

    [Fact]
    public void LuckyBoxesAreOpenedSeveralAtOnce()
    {
        // Three lucky boxes are given, so that the count picker can be lowered below the maximum.
        using (var game = InLobbyWith(a => GiveItem(a, "5003", 3)))
        {
            int cards = Me().OfType("card").Count();
            OpenInventory(game);
            game.WaitFor("label \"Opens lucky box 1\"");
            game.Do("click btnUse");
            // The picker starts at the full count of 3.
            game.WaitFor("lblItemCount label \"3\"");
            game.Do("click btnLeft");                 // 3 -> 2
            game.WaitFor("lblItemCount label \"2\"");
            game.Do("click btnConfirm");
            var screen = game.WaitFor("prefCtrlThumbnailItem(Clone)/itemCount", 10);
            // 3 boxes - 2 opened = 1 left.
            Assert.Equal(1, Me().Value("item", "5003"));
            var drawn = Me().OfType("card").Skip(cards).ToList();
            // Each opened box adds one card: 2 boxes give 2 new cards.
            Assert.Equal(2, drawn.Count);
            // Each drawn card's thumbnail appears on the result screen.
            foreach (var c in drawn) Assert.Contains("cardThumbnail texture card_" + c.Name, screen);
            game.Do("wait 5");
            game.Do("click touchArea");             // a tap closes the chest once its text has run
            game.Do("wait 2");
            Assert.DoesNotContain("sprTreasureChest", game.Screen());
        }
    }

    [Fact]
    public void TheInventorySellsSomeOfItsRunesForMedals()
    {
        // Three runes are given; each sells for 10 medals.
        using (var game = InLobbyWith(a => GiveItem(a, "5004", 3)))
        {
            OpenInventory(game);
            game.WaitFor("label \"A crafting rune\"");
            game.Do("click btnSell");
            // The sell dialog is titled Shop and starts at all three runes: 3 × 10 = 30.
            Assert.Contains("lblTitle label \"Shop\"", game.WaitFor("lblItemPrice label \"30\""));   // all three at first, 10 medals each
            game.Do("click btnLeft");
            game.WaitFor("lblItemPrice label \"20\"");
            game.Do("click btnOK");
            game.WaitFor("Rune sold.");
            // 3 - 2 sold = 1 rune left, and 1000 + 2 × 10 = 1020 karma.
            Assert.Equal(1, Me().Value("item", "5004"));
            Assert.Equal(1020, Me().Value("character", "karma"));
        }
    }

    [Fact]
    public void AnItemThatIsNotForSaleIsNotSold()
    {
        // The Ki potion is used as an item that has no sale price.
        using (var game = InLobbyWith(a => GiveItem(a, "5001", 1)))
        {
            OpenInventory(game);
            game.WaitFor("label \"Restores 10 Ki\"");
            game.Do("click btnSell");
            game.WaitFor("This item cannot be sold.");
            // No price panel opens, and the potion is kept.
            Assert.DoesNotContain("lblItemPrice", game.Screen());
            Assert.Equal(1, Me().Value("item", "5001"));
        }
    }

    [Fact]
    public void ACharmIsWornAndTakenOffFromTheInventory()
    {
        using (var game = InLobbyWith(a => GiveItem(a, "5005", 1)))
        {
            OpenInventory(game);
            game.Do("click tabCharms");
            game.WaitFor("lblEquip label \"Wear\"");
            game.Do("click btnEquip");
            // Said fills the language table's text with the charm's name, so the check follows the
            // table's wording.
            game.WaitFor(Said("unitDInventoryPopup40", "Amulet of Dawn"));
            game.Do("click OK");
            game.WaitFor(Said("unitDInventoryPopup41", "Amulet of Dawn"));
            // The slot row's name is the slot number, and its Count holds the Idx of the item row
            // that is worn there.
            var slot = Me().Find("slot", "1");
            Assert.Equal(Me().Find("item", "5005").Idx, slot.Count);
            game.Do("click OK");
            game.WaitFor("lblEquip label \"Take off\"");
            game.Do("click btnEquip");                // and taken off again
            game.WaitFor(Said("unitDInventoryPopup43", "Amulet of Dawn"));
            game.Do("click OK");
            game.WaitFor(Said("unitDInventoryPopup44", "Amulet of Dawn"));
            // Taking the charm off removes the slot row, so Find returns null.
            Assert.Null(Me().Find("slot", "1"));
            game.Do("click OK");
            game.WaitFor("lblEquip label \"Wear\"", 10);
            // No exception was logged over the wear and take-off round.
            Assert.DoesNotContain("Exception", game.Log.ToString());
        }
    }

    [Fact]
    public void AThirdCharmIsRefusedWhenBothSlotsAreTaken()
    {
        // Fills both slots before login: 5005 goes in slot 1 and 5006 in slot 2. Each slot's Count
        // is the Idx of the item row that GiveItem has just added.
        using (var game = InLobbyWith(a =>
        {
            foreach (var id in new[] { "5005", "5006" })
            {
                GiveItem(a, id, 1);
                a.Rows.Add(new DataRow { Idx = GameSession.Server.State.NewIdx(), Type = "slot", Name = id == "5005" ? "1" : "2", Count = a.Find("item", id).Idx });
            }
            GiveItem(a, "5007", 1);                 // the third of the charm tab
        }))
        {
            OpenInventory(game);
            game.Do("click tabCharms");
            // The third charm on the tab is the one that is not worn.
            game.WaitFor("prefCtrlInventoryItem(Clone)#3");
            game.Do("click prefCtrlInventoryItem(Clone)#3");
            game.WaitFor("lblItemName label \"Amulet of Stars\"");
            game.Do("click btnEquip");
            game.WaitFor("Both charm slots are taken.");
            // After the refusal, both slots still hold their first charms.
            Assert.Equal(Me().Find("item", "5005").Idx, Me().Find("slot", "1").Count);
            Assert.Equal(Me().Find("item", "5006").Idx, Me().Find("slot", "2").Count);
        }
    }

    [Fact]
    public void ARaidKeyFromTheInventoryCallsASocialRaid()
    {
        // The level is raised to 5, the raid key's minimum level.
        using (var game = InLobbyWith(a => { a.Find("character", "level").Count = 5; GiveItem(a, "1100001", 1); }))
        {
            OpenInventory(game);
            Assert.Contains("lblItemType label \"Raid item\"", game.WaitFor("label \"Opens a social raid\""));
            game.Do("click btnUse");
            Assert.Contains("lblTitle label \"Item\"", game.WaitFor("Use Social Raid Key?"));
            game.Do("click OK");
            // The raid is made by the server, so the check waits and then reads the server's raid
            // list.
            game.Do("wait 3");
            // the raid is made on the server; its encounter screen (the raid job's) is where the game goes next
            Assert.Contains(GameSession.Server.State.Raids, r => r.HostMID == Me().MID && r.RaidType == "social");
        }
        // This runs after the session is disposed; the flag is static and would otherwise stay set
        // for later tests in the same process.
        Dorvaria.Japan.DB_Raid.IsPlayRaid = false;   // the game's static "in a raid", which a new start of the app clears
    }

    [Fact]
    public void ARaidKeyIsRefusedBelowItsLevel()
    {
        // The fresh account's level is left under the key's minimum of 5.
        using (var game = InLobbyWith(a => GiveItem(a, "1100001", 1)))
        {
            OpenInventory(game);
            game.WaitFor("label \"Opens a social raid\"");
            game.Do("click btnUse");
            game.WaitFor("This item can be used from level 5.");
            // The refusal makes no raid and keeps the key.
            Assert.DoesNotContain(GameSession.Server.State.Raids, r => r.HostMID == Me().MID);
            Assert.Equal(1, Me().Value("item", "1100001"));
        }
    }

    /// <summary>
    /// Unlike OpenSingleSummon, this expects the gacha's banner screen to be open already; it
    /// clicks the banner, its first summon button and the confirm's OK.
    /// </summary>
    static void Summon(GameSession game, string banner, string confirm)
    {
        game.Do("click " + banner);
        game.WaitFor("codeButton0");
        game.Do("click codeButton0");
        game.WaitFor(confirm);
        game.Do("click OK");
    }

    [Fact]
    public void ADrawOfTheFeverGachaStartsAFeverThatHalvesItsPrice()
    {
        // The session is registered and logged in by hand so that the same id can log in again
        // after this session is disposed.
        var id = GameSession.NewId();
        GameSession.Register(id, "P" + id.Substring(1, 6));
        using (var game = GameSession.LogIn(id))
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Gacha");
            game.WaitFor("banner3");
            GameSession.Server.Random = new System.Random(0);   // a draw that starts no fever (its chance is 0.3)
            Summon(game, "banner3", "Summon 1 card(s) for 30 dina?");
            // The first draw starts no fever, so the result screen offers another draw at the full
            // price of 30.
            Assert.Contains("ReGachaPrice label \"30\"", game.WaitFor("prefCtrlGacha_ResultItem(Clone)/lblName", 30));
            Assert.DoesNotContain("label \"FEVER\"", game.Screen());
            GameSession.Server.Random = new System.Random(1);   // one that starts it
            // The clock starts before the second draw so that it bounds how much of the fever's
            // time has run.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            game.Do("click btnReGacha");
            game.WaitFor("Summon 1 card(s) for 30 dina?");
            game.Do("click OK");
            var screen = game.WaitFor("label \"FEVER\"", 30);
            var left = System.Text.RegularExpressions.Regex.Match(screen, "limitTime label \"(\\d\\d):(\\d\\d)\"");
            Assert.True(left.Success);       // the fever's ten minutes (server time), less the seconds gone by since the draw
            // Minutes × 60 + seconds must lie between 599 less the whole seconds elapsed and 600;
            // with 4 s gone, 09:56 (596) passes because the lower bound is 595.
            Assert.InRange(int.Parse(left.Groups[1].Value) * 60 + int.Parse(left.Groups[2].Value), 599 - (int)clock.Elapsed.TotalSeconds, 600);
            Assert.Contains("ReGachaPrice label \"15\"", screen);     // a summon again costs the fever box's half price
            // 100 - 30 - 30 = 40 dina after two full-price draws.
            Assert.Equal(40, Me().Value("character", "cash"));
            game.Do("wait 2");
            game.Do("click btnClose");
            game.Do("click btnReGacha");
            game.WaitFor("Summon 1 card(s) for 15 dina?");
            game.Do("click OK");
            game.WaitFor("prefCtrlGacha_ResultItem(Clone)/lblName", 30);
            // The fever draw costs half: 40 - 15 = 25.
            Assert.Equal(25, Me().Value("character", "cash"));
        }
        // A new login after the fever has started checks the lobby that the next session gets.
        using (var game = GameSession.LogIn(id))
            Assert.Contains("/btnGacha [click]", game.Screen());    // in the fever the lobby's menu bar keeps its summon button
    }

    [Fact]
    public void TheLimitedBoxSellsTheFirstDrawCheaperOnlyOnce()
    {
        // The limited box's first draw is offered at 10 dina instead of 30.
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnGacha");
            game.Do("click btnGacha_Gacha");
            game.WaitFor("banner4");
            game.Do("click banner4");
            var select = game.WaitFor("codeButton0");
            Assert.Contains("Left/Price label \"10\"", select);         // the limited price, the usual one struck through
            Assert.Contains("Left/Sale/Price label \"30\"", select);
            game.Do("click codeButton0");
            game.WaitFor("Summon 1 card(s) for 10 dina?");
            game.Do("click OK");
            var screen = game.WaitFor("prefCtrlGacha_ResultItem(Clone)/lblName", 30);
            // 100 - 10 = 90 dina.
            Assert.Equal(90, Me().Value("character", "cash"));
            Assert.Contains("ReGachaPrice label \"30\"", screen);      // used up: the next draw is at the usual price
            game.Do("click btnReGacha");
            game.WaitFor("Summon 1 card(s) for 30 dina?");
            game.Do("click OK");
            game.Do("wait 3");
            // The second draw is at the usual price: 90 - 30 = 60.
            Assert.Equal(60, Me().Value("character", "cash"));
        }
    }

    [Fact]
    public void LuckyBoxesAreNotOpenedWhenTheCardBoxIsFull()
    {
        // The card box size is set equal to the current card count, so any drawn card would not
        // fit.
        using (var game = InLobbyWith(a => { GiveItem(a, "5003", 2); a.Find("character", "cardbox").Count = a.OfType("card").Count(); }))
        {
            int cards = Me().OfType("card").Count();
            OpenInventory(game);
            game.WaitFor("label \"Opens lucky box 1\"");
            game.Do("click btnUse");
            game.WaitFor("lblItemCount label \"2\"");
            game.Do("click btnConfirm");
            game.WaitFor("Your card box is full.");       // offers to expand the box or sell cards instead
            // Both boxes stay unopened and no card is added.
            Assert.Equal(2, Me().Value("item", "5003"));
            Assert.Equal(cards, Me().OfType("card").Count());
        }
    }

    /// <summary> Craft's only way in is the full menu's craft entry, and the menu hides it when it opens. </summary>
    [Fact]
    public void TheFullMenuHidesItsCraftEntry()
    {
        using (var game = GameSession.InLobby())
        {
            game.Do("click btnTotalMenu");
            var menu = game.WaitFor("btnMenuOptions");
            // The menu that opens shows no craft entry.
            Assert.DoesNotContain("btnMenuCraft", menu);
        }
    }
}
