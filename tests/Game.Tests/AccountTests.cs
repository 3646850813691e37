using System;
using Dorvaria.Japan;
using Xunit;

/// <summary> Issue 11: guardian and family, the tutorial, data succession, back-key quit, return to the title. </summary>
public class AccountTests
{
    /// <summary> A new id through welcome, terms and nickname to the guardian screen (tutorial scenario 2). </summary>
    static GameSession NewPlayer(string id)
    {
        var game = new GameSession(id);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("btnConfirm");
        game.Do("click btnConfirm");
        game.WaitFor("btnAccept");
        game.Do("click btnAccept");
        game.WaitFor("InputAvataName");
        game.Do("type InputAvataName New" + id.Substring(1, 4));
        game.Do("click prefLayoutCreateAvata(Clone)/btnNext");
        game.WaitFor("\"OK\"");
        game.Do("click OK");
        game.WaitFor("btnTirsha");
        return game;
    }

    [Fact]
    public void ANewPlayerChoosesGuardianAndFamilyThroughTheTutorialToTheLobby()
    {
        var id = GameSession.NewId();
        using (var game = NewPlayer(id))
        {
            game.Do("click btnTirsha");
            game.Do("click prefLayoutCreateHoly(Clone)/btnOK");
            game.WaitFor("dlg_Root/OK");
            game.Do("click dlg_Root/OK");
            game.WaitFor("flagChester");
            Assert.Equal(2, GameSession.Server.State.ByAccount(id).Value("character", "holy"));
            game.Do("wait 1");
            game.Do("click flagChester");
            game.WaitFor("familyinfo/btnOK");
            game.Do("click familyinfo/btnOK");
            var screen = game.WaitFor("prefLayoutMain");
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(2, account.Value("character", "houseid"));
            Assert.Equal(4, account.Value("tutorial", "save"));
            Assert.Equal(2, (int)DB_Character.O.GetHouseID());
        }
    }

    [Fact]
    public void TheGuardianScreenAsksNothingUntilAGuardianIsTouched()
    {
        using (var game = NewPlayer(GameSession.NewId()))
        {
            game.Do("wait 3");
            game.Do("click prefLayoutCreateHoly(Clone)/btnOK");
            game.Do("wait 1");
            Assert.DoesNotContain("dlg_Root/OK", game.Screen());
        }
    }
}
