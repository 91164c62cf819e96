// Stand-in for the Unity player (not available here): does the player's part before any scene content.
// It runs every [RuntimeInitializeOnLoadMethod] of the game (BeforeSceneLoad first, then the rest), opens the
// first scene by creating its Boot, and steps the frame loop in real time until Boot asks for "Main". Scene
// content is editor data and is not built here.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        EngineLoop.Reset(args.Length > 0 ? args[0] : null);
        Application.isEditor = false;
        var game = typeof(Boot).Assembly;
        var methods = game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Select(m => (method: m, attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
            .Where(x => x.attr != null)
            .OrderBy(x => x.attr.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1)
            .ToList();
        foreach (var (method, attr) in methods)
        {
            Console.WriteLine("player: " + attr.loadType + " " + method.DeclaringType.Name + "." + method.Name);
            method.Invoke(null, null);
            EngineLoop.RunPosted();
        }

        Console.WriteLine("player: scene Boot");
        new GameObject("Boot").AddComponent<Boot>();
        var clock = Stopwatch.StartNew();
        var last = clock.Elapsed;
        while (!SceneManager.loadRequests.Contains("Main"))
        {
            if (clock.Elapsed > TimeSpan.FromSeconds(30))
            {
                Console.WriteLine("player: Boot did not ask for Main within 30 s");
                return 1;
            }
            Thread.Sleep(16);
            var now = clock.Elapsed;
            EngineLoop.Step((float)(now - last).TotalSeconds);
            last = now;
        }
        Console.WriteLine("player: Boot asked for scene Main after " + Time.frameCount + " frames; scene content is editor data, so the player ends here");
        return 0;
    }
}
