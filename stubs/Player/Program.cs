// The console player: the host's part, standing in for the Unity player (the engine is not on this
// machine). It starts the game in the engine stand-in and reads typed commands, one a line, from
// standard input; it also builds the asset bundles and serves them.
//   mono Player.exe [SceneName] [--settings FILE] [--data DIR] [--language L] [--network N]
//                   [--platform P] [--asset-host HOST:PORT] [--with-server] [--quiet]
//   mono Player.exe --build-bundles <assetsDir> <outDir>
//   mono Player.exe --serve [port] [root]
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace StandIn.Player
{
    public static class Program
    {
        /// <summary>The folder the build writes the bundles to and the server serves by default.</summary>
        public static string StreamingAndroidPath
        {
            get { return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets"), "Android"); }
        }

        public static int Main(string[] args)
        {
            var utf8 = new UTF8Encoding(false);
            Console.SetOut(TextWriter.Synchronized(new StreamWriter(Console.OpenStandardOutput(), utf8) { AutoFlush = true }));
            if (args.Length > 0 && args[0] == "--build-bundles")
            {
                if (args.Length < 3)
                {
                    Console.Error.WriteLine("usage: Player.exe --build-bundles <assetsDir> <outDir>");
                    return 2;
                }
                var names = BundleBuilder.Build(args[1], args[2]);
                Console.WriteLine("built " + names.Length + " bundles into " + Path.GetFullPath(args[2]));
                return 0;
            }
            if (args.Length > 0 && args[0] == "--serve")
            {
                int port = args.Length > 1 ? int.Parse(args[1]) : 8765;
                var root = args.Length > 2 ? args[2] : StreamingAndroidPath;
                var server = new AssetServer { log = Console.WriteLine };
                server.Start(port, root);
                Console.WriteLine("asset server: serving " + Path.GetFullPath(root) + " on http://127.0.0.1:" + port + "/<version>/android/ (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
                return 0;
            }

            var player = new ConsolePlayer();
            for (int i = 0; i < args.Length; i++)
            {
                var a = args[i];
                switch (a)
                {
                    case "--settings": player.settings.file = args[++i]; break;
                    case "--data": player.settings.overrides["data"] = args[++i]; break;
                    case "--language": player.settings.overrides["language"] = args[++i]; break;
                    case "--network": player.settings.overrides["network"] = args[++i]; break;
                    case "--platform": player.settings.overrides["platform"] = args[++i]; break;
                    case "--asset-host": player.settings.overrides["asset_host"] = args[++i]; break;
                    case "--with-server": player.withServer = true; break;
                    case "--quiet": player.quiet = true; break;
                    default:
                        if (a.StartsWith("--"))
                        {
                            Console.Error.WriteLine("unknown option " + a);
                            return 2;
                        }
                        player.firstScene = a;
                        break;
                }
            }
            return player.Run(new StreamReader(Console.OpenStandardInput(), utf8));
        }
    }
}
