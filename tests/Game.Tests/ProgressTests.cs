/*
 * Drives a logged-in player through the lobby's achievement, profile, quest, trophy and collection
 * screens, then checks the server-side account to confirm each change landed. Most tests build a
 * fresh account with AtLevel: register, write the level row, then log in, so the client starts
 * from the prepared state. After each UI step the tests wait for a screen label before reading the
 * account's values, logs or greeting. Karma is read before a claim and compared after it. The
 * collection test instead starts from GameSession.InLobby and takes the newest account from server
 * state.
 */
using System.Linq;
using Xunit;

/// <summary> Quests, achievements, collection and profile, driven from the lobby. </summary>
public class ProgressTests
{
    /// <summary> A registered player at level 2 (which "Newcomer" and Tina's first quest ask for), logged in, in the lobby. </summary>
    static GameSession AtLevel2(out GameServerStandIn.Account account) { return AtLevel(2, out account); }

    /// <summary>
    /// Returns the logged-in session and hands back the account through the out parameter, so the
    /// test can read and change server rows during the session.
    /// </summary>
    static GameSession AtLevel(int level, out GameServerStandIn.Account account)
    {
        var id = GameSession.NewId();
        // The nickname takes characters 1 to 6 of the id, so the id must be at least seven
        // characters long.
        GameSession.Register(id, "Q" + id.Substring(1, 6));
        account = GameSession.Server.State.ByAccount(id);
        // The level is written before LogIn, so the login already reads the new level rather than
        // the registered one.
        account.Find("character", "level").Count = level;
        return GameSession.LogIn(id);
    }

    [Fact]
    public void ARowClaimsTheAchievementThatIsDue()
    {
        GameServerStandIn.Account account;
        using (var game = AtLevel2(out account))
        {
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuAchievement");
            game.Do("click btnMenuAchievement");
            game.WaitFor("tabOrdinary");
            game.Do("click tabOrdinary");
            game.WaitFor("Veteran");
            // Karma is sampled before the claim and the log is checked for no 1001 entry, so the
            // later asserts prove this click, and not an earlier one, added the 100.
            long karma = account.Value("character", "karma");
            Assert.DoesNotContain(account.Logs, l => l.Type == "clearachievement" && l.Name == "1001");

            game.Do("click Draggalbe_Panel/0");      // "Newcomer" (claimed at login, level 2) opened "Veteran": its reward is due
            game.WaitFor("Grid/prefCtrlAchieveItemExp(Clone)/lblTitle label \"Veteran\"");
            game.Do("click btnGetReward");           // the row's own claim
            // The count label reaching "2" marks the server's answer; the log and karma asserts
            // below would race without this wait.
            game.WaitFor("lblAchieveCount label \"2\"");
            Assert.Contains(account.Logs, l => l.Type == "clearachievement" && l.Name == "1001");
            Assert.Equal(karma + 100, account.Value("character", "karma"));

            game.Do("click btnReceiveAll");          // nothing left: the code's own notice
            game.WaitFor(Localization.Get("layoutAchievement_NoReward"));
        }
    }

    [Fact]
    public void TheProfileSavesTheGreetingAndWearsAnEarnedTitle()
    {
        GameServerStandIn.Account account;
        using (var game = AtLevel2(out account))
        {
            game.Do("click btnMyInfo");
            game.WaitFor("btnIntroduce");
            game.Do("click btnIntroduce");
            game.WaitFor("InputIntroduce");
            // Thirty-three characters are more than the dialog accepts; the refusal text must
            // appear and be dismissed before the shorter greeting is typed.
            game.Do("type InputIntroduce " + new string('x', 33));   // too long: refused
            game.Do("click btnIntroduceOK");
            game.WaitFor(Localization.Get("unitDIntroducePopup0"));
            game.Do("click OK");
            game.Do("type InputIntroduce Hello from the stand-in");
            game.Do("click btnIntroduceOK");
            game.WaitFor("input_Introduce label \"Hello from the stand-in\"");
            // The greeting is checked on the server account as well, not only on the profile
            // label.
            Assert.Equal("Hello from the stand-in", account.Greeting);

            game.Do("click btnTitle");                  // "Newcomer", claimed at login, gave the title "Rookie"
            game.WaitFor("Rookie");
            Assert.Contains(UnityEngine.Object.FindObjectOfType<ctrlTitle_Item>().fixedAssets, a => a.name == sslResourceManager.ATLAS_ICONS);   // the row's base Awake ran
            game.Do("click prefCtrlTitle_Item(Clone)");
            game.Do("click btnEquip");
            // The ▶ (U+25B6) in front of the name is what the list shows once btnEquip has taken
            // effect.
            game.WaitFor("\u25b6Rookie");
            game.Do("click btnTitleClose");
            game.WaitFor("input_Title label \"Rookie\"");
            // The server keeps the equipped title as a number in the character row; this test
            // expects 1 after equipping.
            Assert.Equal(1, account.Value("character", "title"));
        }
    }

    [Fact]
    public void AQuestWhoseConditionIsMetCompletesAndRewards()
    {
        GameServerStandIn.Account account;
        using (var game = AtLevel2(out account))
        {
            // At login the achievement popup is shown first, and it has to be closed before the
            // quest's story opens.
            game.WaitFor("lbl_Title label \"Newcomer\"");    // reached at login
            game.Do("click btnAchieveClose");
            game.WaitFor("A new adventurer arrives in town.");   // the quest starts with its story
            long karma = account.Value("character", "karma");
            game.Do("click btnStoryNext");
            game.WaitFor("I will do my best!");
            // A one-second pause separates the two Next clicks.
            game.Do("wait 1");
            game.Do("click btnStoryNext");                       // the story's end: "Newcomer" achieved, the quest is done
            // The quest 101 description on Tina's panel matches the clearquest 101 entry asserted
            // next.
            game.WaitFor("lbl_Desc_Tina label \"" + Localization.Get("quest_desc_101") + "\"");
            Assert.Contains(account.Logs, l => l.Type == "clearquest" && l.Name == "101");
            Assert.Equal(karma + 100, account.Value("character", "karma"));
            game.Do("click btnConfirm_Tina");
        }
    }

    [Fact]
    public void TrophyTrainingStartsAtTheHighestLevelOnly()
    {
        GameServerStandIn.Account account;
        // Two sessions in one test: the out variable is reassigned, so the trophy assert at the
        // end reads the level-20 account.
        using (var game = AtLevel(2, out account))
        {
            game.Do("click btnMyInfo");
            game.WaitFor("prefCtrlTrophy_Item(Clone)");
            game.Do("click btnTrainingStart");                   // level 2 of 20: refused
            game.WaitFor(Localization.Get("layoutInformation2"));
        }
        using (var game = AtLevel(20, out account))
        {
            game.Do("click btnMyInfo");
            // WaitFor returns the screen it matched, so the MAX label is checked in that same
            // snapshot.
            Assert.Contains("input_NextExp label \"MAX\"", game.WaitFor("prefCtrlTrophy_Item(Clone)"));
            game.Do("click LayoutManager/Show/prefLayoutInformation(Clone)/PosItem/pos1/prefCtrlTrophy_Item(Clone)");     // the sword (101)
            game.Do("click btnTrainingStart");
            // The quotes make the wait match the button's label text exactly.
            game.WaitFor("\"" + Localization.Get("PE0451") + "\"");    // the notice's button
            game.Do("click " + Localization.Get("PE0451"));
            // The wait gives the training request time to reach the server before its trophy value
            // is read.
            game.Do("wait 2");
            Assert.Equal(101, account.Value("character", "trophy"));
        }
    }

    [Fact]
    public void ACompletedCollectionGivesItsReward()
    {
        using (var game = GameSession.InLobby())             // holy 1 gave the guardian 1001: "The first companion" is complete
        {
            // InLobby hands back no account, so the newest account in server state is taken as the
            // one it created.
            var account = GameSession.Server.State.Accounts.Last();
            game.Do("click btnTotalMenu");
            game.WaitFor("btnMenuCollection");
            game.Do("click btnMenuCollection");
            game.WaitFor("The first companion");
            game.Do("click CollectionItem 0");
            game.WaitFor("Item Extend/Extend/layerReward/RewardBtn");
            long karma = account.Value("character", "karma");
            game.Do("click RewardBtn");
            game.WaitFor("Collection complete!");
            Assert.DoesNotContain("Exception", game.Log.ToString());
            game.Do("click OK");
            // The second click must not reach the server: the karma check below would show 200
            // instead of 100 if it did.
            game.Do("click RewardBtn");   // claimed: the button is off, no second claim reaches the server
            game.Do("wait 2");
            Assert.DoesNotContain("This is already done.", game.Screen());
            Assert.Contains(account.Logs, l => l.Type == "clearcollectiont" && l.Name == "1");
            Assert.Equal(karma + 100, account.Value("character", "karma"));
        }
    }
}
