// Stand-in for the game's server and its resource (CDN) server, run as a console program until it
// is killed (Ctrl+C or a signal):
//   GameServer [--tcp <port>] [--http <port>] [--bundles <dir>] [--stat <0|1>] [--maintain <unix ts>]
// The game reaches it with GAME_SERVER=127.0.0.1:<tcp> and GAME_HTTP=127.0.0.1:<http>.
using System;
using System.Runtime.InteropServices;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        GameServer server = new GameServer();
        for (int i = 0; i < args.Length; ++i)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            if (value == null && args[i].StartsWith("--") && args[i] != "--help")
            {
                Console.Error.WriteLine("option " + args[i] + " needs a value");
                return 2;
            }
            switch (args[i])
            {
                case "--tcp": server.TcpPort = int.Parse(value); ++i; break;
                case "--http": server.HttpPort = int.Parse(value); ++i; break;
                case "--bundles": server.BundleDir = System.IO.Path.GetFullPath(value); ++i; break;
                case "--stat": server.Stat = int.Parse(value); ++i; break;
                case "--maintain": server.MaintainTimestamp = int.Parse(value); ++i; break;
                case "-h":
                case "--help":
                    Console.WriteLine("GameServer [--tcp <port>] [--http <port>] [--bundles <dir>] [--stat <0|1>] [--maintain <unix ts>]");
                    return 0;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        // Ctrl+C, SIGINT or SIGTERM: the close notice to the connected games, then the listeners and
        // connections close, and the program ends.
        ManualResetEvent stop = new ManualResetEvent(false);
        Action<PosixSignalContext> onSignal = context => { context.Cancel = true; stop.Set(); };
        using PosixSignalRegistration sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal);
        using PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal);

        server.Start();
        stop.WaitOne();
        server.Stop();
        return 0;
    }
}
