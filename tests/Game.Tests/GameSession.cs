using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as the start joins it, in process on the Unity stand-in's frame loop, against the
/// server stand-in on a free loopback port; player and server data in temporary folders.
/// </summary>
public sealed class GameSession : IDisposable
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    static GameServer server;
    public readonly StringWriter Log = new StringWriter();

    /// <summary> Starts the game for the DMM user dmmId (a new id is a new account). </summary>
    public GameSession(string dmmId)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + Server.Port);
        Environment.SetEnvironmentVariable("GAME_DMM_USER_ID", dmmId);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Root, "player-" + dmmId));
        UnityPlayer.LogWriter = Log;
        UnityPlayer.Reset();
        Dorvaria.Japan.DB_Raid.IsPlayRaid = false; SSL.Battle.RaidStaticData.CurRaidData = null;   // static: a new start is in no raid
        UnityPlayer.SceneStart = GameBoot.LoadScene;
        UnityPlayer.LoadFirstScene();
    }

    /// <summary> The server stand-in, one for all tests. </summary>
    public static GameServer Server { get { return server ?? (server = GameServer.Start(0, Path.Combine(Root, "server"))); } }

    /// <summary> A new DMM user id (a new account). </summary>
    public static string NewId() { return "t" + Guid.NewGuid().ToString("N").Substring(0, 10); }

    /// <summary>
    /// An account that an earlier session made: registered, its guardian (the starter cards)
    /// and family chosen, its tutorial done.
    /// </summary>
    public static void Register(string dmmId, string nickname)
    {
        Assert.Equal(0, (int)Server.Handle("register", "{\"Params\":{\"AccountID\":\"" + dmmId + "\",\"Name\":\"" + nickname + "\"}}")["Error"]);
        var key = (string)Server.Handle("login", "{\"Params\":{\"AccountID\":\"" + dmmId + "\"}}")["AuthKey"];
        Assert.Equal(0, (int)Server.Handle("setholy", "{\"AuthKey\":\"" + key + "\",\"Params\":{\"HolyID\":1}}")["Error"]);
        Assert.Equal(0, (int)Server.Handle("setdata", "{\"AuthKey\":\"" + key + "\",\"Items\":[{\"Operration\":11,\"Type\":\"tutorial\",\"Name\":\"save\",\"Count\":10},{\"Operration\":11,\"Type\":\"character\",\"Name\":\"houseid\",\"Count\":1}]}")["Error"]);
    }

    /// <summary>
    /// For a test of a once-a-day rule (the server's and the game's "today" is the wall clock's date):
    /// waits out the day's last two minutes, so that the test runs within one day.
    /// </summary>
    public static void WithinOneDay()
    {
        var left = DateTime.Today.AddDays(1) - DateTime.Now;
        if (left < TimeSpan.FromMinutes(2)) System.Threading.Thread.Sleep(left + TimeSpan.FromSeconds(1));
    }

    /// <summary> A registered player (Register) started and logged in, in the lobby. </summary>
    public static GameSession InLobby(string nickname = null)
    {
        var id = NewId();
        Register(id, nickname ?? "P" + id.Substring(1, 6));
        return LogIn(id);
    }

    /// <summary> The game started for an account that exists, logged in from the title to the lobby. </summary>
    public static GameSession LogIn(string dmmId)
    {
        var game = new GameSession(dmmId);
        game.WaitFor("btnNext");
        game.Do("click btnNext");
        game.WaitFor("prefLayoutMain");
        return game;
    }

    /// <summary> One typed command (click, type, press, key, wait, screen); returns what it printed. A command the game answers with `error:` fails the test. </summary>
    public string Do(string command)
    {
        var printed = UnityPlayer.Execute(command);
        if (printed.StartsWith("error:") || printed.Contains("\nerror:")) throw new Xunit.Sdk.XunitException("'" + command + "': " + printed + "\n--- screen ---\n" + Screen());
        return printed;
    }

    public string Screen() { return UnityPlayer.Execute("screen"); }

    /// <summary> Waits (simulated time, in steps) until the screen shows text, or fails. </summary>
    public string WaitFor(string text, float seconds = 60)
    {
        for (float t = 0; t < seconds; t += 1)
        {
            var s = Screen();
            if (s.Contains(text)) return s;
            Do("wait 1");
        }
        throw new Xunit.Sdk.XunitException("screen never showed '" + text + "':\n" + Screen() + "\n--- log ---\n" + Log);
    }

    public void Dispose() { UnityPlayer.Reset(); UnityPlayer.LogWriter = null; }
}
