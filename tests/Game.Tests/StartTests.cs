/*
 * Boots the client with a fresh or a registered id, following the version screen through account
 * creation to the lobby, plus one asset bundle loader check. Sessions are built directly with new
 * GameSession(id), so each test clicks through the version screen itself. Server state is read
 * through GameSession.Server.State and compared with what the screens show.
 */
using System;
using Dorvaria.Japan;
using Xunit;

/// <summary> The start and a new player reaching the lobby. </summary>
public class StartTests
{
    [Fact]
    public void BootShowsTheVersionScreenAndChecksTheAppVersion()
    {
        using (var game = new GameSession(GameSession.NewId()))
        {
            var screen = game.WaitFor("btnNext");
            Assert.Contains("prefLayoutVersion", screen);
            // The client's app version must equal the one in the DB_App table loaded at boot.
            Assert.Equal(ProjectManager.I.AppVer, (int)DB_App.I.AppVer);
        }
    }

    [Fact]
    public void ANewIdAcceptsTheTermsAndRegistersANickname()
    {
        var id = GameSession.NewId();
        using (var game = new GameSession(id))
        {
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            game.WaitFor("btnConfirm");          // login answered 10212: the welcome dialog
            game.Do("click btnConfirm");
            game.WaitFor("btnAccept");           // the terms
            game.Do("click btnAccept");
            game.WaitFor("InputAvataName");
            // With no nickname typed the refusal shows and ByAccount is still null, so no account
            // exists until a nickname is accepted.
            game.Do("click prefLayoutCreateAvata(Clone)/btnNext");   // an empty nickname is refused
            Assert.Contains(Localization.Get("layoutCreateAvata1"), game.Screen());
            Assert.Null(GameSession.Server.State.ByAccount(id));

            game.Do("click OK");
            // The nickname uses id characters 1 to 4; the same expression checks the server name
            // at the end.
            game.Do("type InputAvataName Hero" + id.Substring(1, 4));
            game.Do("click prefLayoutCreateAvata(Clone)/btnNext");
            game.WaitFor("\"OK\"");
            game.Do("click OK");
            game.WaitFor("prefLayoutCreateHoly");     // the tutorial goes on to the guardian
            game.WaitFor("btnTirsha");
            Assert.DoesNotContain("[Error]", game.Log.ToString());
            Assert.Equal("Hero" + id.Substring(1, 4), GameSession.Server.State.ByAccount(id).Name);
        }
    }

    [Fact]
    public void TheLobbyShowsNameLevelAndCurrenciesFromTheServer()
    {
        var id = GameSession.NewId();
        // Registering first lets btnNext lead straight to the lobby, skipping the terms and
        // nickname steps.
        GameSession.Register(id, "Lob" + id.Substring(1, 4));
        using (var game = new GameSession(id))
        {
            game.WaitFor("btnNext");
            game.Do("click btnNext");
            var screen = game.WaitFor("Lob" + id.Substring(1, 4));
            Assert.Contains("prefLayoutMain", screen);
            var account = GameSession.Server.State.ByAccount(id);
            Assert.Equal(account.MID, (long)DB_Account.I.MID);
            // Karma is formatted with N0 group separators as the label shows it; under a
            // comma-grouping culture 12345 reads "12,345".
            Assert.Contains("lblKarma label \"" + string.Format("{0:N0}", account.Value("character", "karma")) + "\"", screen);
            Assert.Contains("numberLevel/parentUI/Digits(1) sprite num_" + account.Value("character", "level"), screen);
            game.WaitFor("bannerLeft/Grid/1/banner [click]");          // the guerrilla dungeon's banner
            Assert.DoesNotContain("[Error]", game.Log.ToString());
        }
    }

    [Fact]
    public void ABundleLoaderHangsEachEntrysAssetUnderItsTarget()
    {
        using (var game = new GameSession(GameSession.NewId()))
        {
            game.WaitFor("btnNext");
            var target = new UnityEngine.GameObject("target");
            // An entry added to the loader's list after boot shows up one second later as a child
            // named after its asset under the target.
            var loaders = new UnityEngine.GameObject("loaders").AddComponent<Mosframe.AssetBundle.xAssetBundleLoaders>();
            loaders.list.Add(new Mosframe.AssetBundle.xAssetBundleLoaders.DownloadInfo { assetName = "prefElementalArius", target = target });
            game.Do("wait 1");
            Assert.NotNull(target.transform.Find("prefElementalArius"));
        }
    }
}
