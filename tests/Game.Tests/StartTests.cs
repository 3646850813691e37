using Dorvaria.Japan;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootShowsTheVersionScreenAndChecksTheAppVersion()
    {
        using (var game = new GameSession("boot-1"))
        {
            var screen = game.WaitFor("btnNext");
            Assert.Contains("prefLayoutVersion", screen);
            Assert.Equal(ProjectManager.I.AppVer, (int)DB_App.I.AppVer);
        }
    }
}
