// Tests of the online ground: the engine's networking pointed at the stand-in server on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using SudokuServer;
using UnityEngine;
using UnityEngine.Networking;

public abstract class NetTest : EngineTest
{
    protected const string Game = "https://gameservice.example/dailysudoku";
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "sudoku-server-" + Guid.NewGuid().ToString("N"));
    /// <summary>The private half of the shipped Resources/key, as the server holds it.</summary>
    protected readonly RSA key = RSA.Create();
    protected WebServer server;

    protected NetTest()
    {
        key.FromXmlString(File.ReadAllText(Path.Combine(Application.dataPath, "stubs/Server/private_key")));
        StartServer();
    }

    /// <summary>(Re)starts the server on the stored data; another private key makes it refuse the game's encrypted values.</summary>
    protected void StartServer(RSA privateKey = null)
    {
        var clock = server?.clock;
        server?.Dispose();
        server = new WebServer(0, dataDir, (privateKey ?? key).ToXmlString(true));
        if (clock != null) server.clock = clock;
        NetworkSettings.Redirect("gameservice.example", server.url);
        NetworkSettings.Redirect("adserver.example", server.url);
    }

    public override void Dispose()
    {
        server.Dispose();
        base.Dispose();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    /// <summary>Steps frames in real time until the condition holds (network answers take real time).</summary>
    protected static bool Wait(Func<bool> condition, double seconds = 10)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds) { Thread.Sleep(1); EngineLoop.Step(1f / 30f); }
        return condition();
    }

    /// <summary>Runs a GameNet call and waits for its answer.</summary>
    protected static T Net<T>(Action<Action<T>> call) where T : class
    {
        T result = null;
        call(r => result = r);
        Wait(() => result != null);
        return result;
    }
}
