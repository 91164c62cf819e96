// Stand-in for the game's web service and the CloudAtlas ad server, run on its own:
// dotnet run --project stubs/Server -- <port, 0 = a free one> <dataDir> [privateKeyFile]
// Prints the base URL on the first line of stdout and serves until stopped.
using System;
using System.IO;
using System.Threading;

namespace SudokuServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 0;
            var dataDir = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "ServerData");
            var keyFile = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "private_key");
            var key = File.Exists(keyFile) ? File.ReadAllText(keyFile) : null;
            if (key == null) Console.Error.WriteLine("No private key at " + keyFile + ": encrypted uploads are refused.");
            using var server = new WebServer(port, dataDir, key);
            Console.WriteLine(server.url);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            stop.Wait();
        }
    }
}
