// Runs the game as the host does: stubs/Player in its own process, with a data folder and a game server stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GameServer;

namespace Game.Tests
{
    public sealed class GameSession : IDisposable
    {
        public readonly Server Server;
        public readonly string DataDir;
        readonly Process _player;
        readonly StringBuilder _out = new StringBuilder();
        readonly bool _ownServer;
        int _read;

        // server: null starts a new one; serverDown: the game is pointed at a closed port.
        public GameSession(Server server = null, string dataDir = null, bool serverDown = false, params (string, string)[] env)
        {
            _ownServer = server == null;
            Server = serverDown ? null : server ?? Server.Start();
            DataDir = dataDir ?? Directory.CreateTempSubdirectory("fruit").FullName;
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8, WorkingDirectory = AppContext.BaseDirectory,
            };
            info.Environment["GAME_DATA_DIR"] = DataDir;
            info.Environment["GAME_SERVER_URL"] = Server?.Url ?? "http://127.0.0.1:9";
            info.Environment["GAME_RANDOM_SEED"] = "1"; // the same board each run
            foreach (var (k, v) in env) info.Environment[k] = v;
            _player = Process.Start(info);
            _player.OutputDataReceived += (_, e) => { lock (_out) _out.AppendLine(e.Data); };
            _player.ErrorDataReceived += (_, e) => { };
            _player.BeginOutputReadLine();
            _player.BeginErrorReadLine();
        }

        // Sends the commands, then `screen`; returns all that was printed meanwhile, the screen last.
        public string Run(params string[] commands)
        {
            foreach (var c in commands.Append("screen")) _player.StandardInput.WriteLine(c);
            _player.StandardInput.Flush();
            var until = DateTime.UtcNow.AddSeconds(120);
            while (DateTime.UtcNow < until)
            {
                lock (_out)
                {
                    var end = _out.ToString().IndexOf("end of screen", _read, StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        var text = _out.ToString(_read, end - _read);
                        _read = end + "end of screen".Length;
                        return text;
                    }
                }
                Thread.Sleep(20);
            }
            throw new TimeoutException("no screen from the player:\n" + _out);
        }

        // Everything the player printed so far.
        public string Output { get { lock (_out) return _out.ToString(); } }

        // Runs frames until the screen shows the text (within the game seconds given); returns that screen.
        public string WaitFor(string text, float seconds = 5)
        {
            for (var t = 0f; t < seconds; t += 0.2f)
            {
                var screen = Run("wait 0.2");
                if (screen.Contains(text)) return screen;
            }
            throw new Xunit.Sdk.XunitException("not shown: " + text);
        }

        // The fruits of the last screen: kind and screen position.
        public static List<(string kind, float x, float y)> Fruits(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("fruit ")).Select(l => l.Trim().Split(' '))
                .Select(p => (p[1], float.Parse(p[2]), float.Parse(p[3]))).ToList();

        public void Dispose()
        {
            try
            {
                _player.StandardInput.WriteLine("quit");
                if (!_player.WaitForExit(5000)) _player.Kill();
            }
            catch (Exception) { }
            if (_ownServer) Server?.Stop();
        }
    }
}
