// Stands in for the game server: starts it on 127.0.0.1 (port from GAME_SERVER_PORT) until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 8360;
            using var server = Server.Start(port, Environment.GetEnvironmentVariable("GAME_SERVER_STATE"));
            server.ClockShift = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_CLOCK_SHIFT"), out int shift) ? shift : 0;
            Console.WriteLine("game server listening on " + server.Url);
            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
            done.Wait();
            Console.WriteLine("game server stopped");
        }
    }
}
