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
        if (server == null) server = GameServer.Start(0, Path.Combine(Root, "server"));
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + server.Port);
        Environment.SetEnvironmentVariable("GAME_DMM_USER_ID", dmmId);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Root, "player-" + dmmId));
        UnityPlayer.LogWriter = Log;
        UnityPlayer.Reset();
        UnityPlayer.SceneStart = GameBoot.LoadScene;
        UnityPlayer.LoadFirstScene();
    }

    public static GameServer Server { get { return server; } }

    /// <summary> One typed command (click, type, key, wait, screen); returns what it printed. </summary>
    public string Do(string command) { return UnityPlayer.Execute(command); }

    public string Screen() { return Do("screen"); }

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
