// Stands in for the game server: the signed, AES-encrypted JSON API that Fruit.Server.ServerManager posts to, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        // Shared with the client (ServerManager.AES_PASSWORD and the sign password).
        const string AesKey = "YOUR_32_BYTE_AES_KEY_PLACEHOLDER", SignSecret = "YOUR_SIGN_SECRET_PLACEHOLDER";
        public const int DailyWithdrawLimit = 2, TokenInvalid = 1002, BadParams = 1003;
        // Red-packet rows: unlock level and amount in yuan (as assets/Cfg/Money.json); sku id = row + 1.
        static readonly int[][] Skus = { new[] { 2, 1 }, new[] { 4, 1 }, new[] { 6, 2 }, new[] { 8, 2 }, new[] { 10, 3 },
            new[] { 12, 3 }, new[] { 14, 5 }, new[] { 16, 5 }, new[] { 18, 8 }, new[] { 20, 8 }, new[] { 22, 10 },
            new[] { 24, 10 }, new[] { 26, 15 }, new[] { 28, 15 }, new[] { 30, 20 }, new[] { 35, 30 }, new[] { 40, 50 } };

        readonly HttpListener listener = new HttpListener();
        readonly string statePath;
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port;
        public State State { get; }
        public BaseConfig Config { get; } = new BaseConfig();
        public int RvDailyLimit = 50;
        public int ClockShift; // seconds this server's clock runs ahead of the machine's (tests move time on)
        public List<string> Log { get; } = new List<string>(); // one line per request, as printed

        Server(int port, string statePath)
        {
            Port = port;
            this.statePath = statePath;
            State = statePath != null && File.Exists(statePath)
                ? JsonConvert.DeserializeObject<State>(File.ReadAllText(statePath)) : new State();
        }

        // Port 0 picks a free one.
        public static Server Start(int port = 0, string statePath = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var server = new Server(port, string.IsNullOrEmpty(statePath) ? null : statePath);
            server.listener.Prefixes.Add(server.Url + "/");
            server.listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        public User FindUser(string deviceIdOrToken)
        {
            lock (State) return State.Users.FirstOrDefault(u => u.DeviceId == deviceIdOrToken || u.Token == deviceIdOrToken);
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        public void Dispose() => Stop();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e) { Console.WriteLine("game server error: " + e.Message); ctx.Response.Abort(); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath, body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var res = ctx.Response;
            string line, text = "";
            lock (State)
            {
                if (ctx.Request.HttpMethod != "POST" || !path.StartsWith("/api/"))
                {
                    res.StatusCode = 404;
                    line = ctx.Request.HttpMethod + " " + path + " -> 404";
                }
                else
                {
                    var (code, message, data, uid, args) = Answer(path, body);
                    if (code == 404) res.StatusCode = 404;
                    var reply = new JObject { ["code"] = code, ["message"] = message };
                    if (data != null) reply["data"] = Encrypt(JsonConvert.SerializeObject(data));
                    text = reply.ToString(Formatting.None);
                    line = $"{path}{(uid != 0 ? " uid=" + uid : "")} {args} -> {code} {message}";
                    if (statePath != null) Save();
                }
                Log.Add(line);
            }
            Console.WriteLine("server: " + line);
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            res.ContentType = "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            res.Close();
        }

        void Save()
        {
            File.WriteAllText(statePath + ".tmp", JsonConvert.SerializeObject(State, Formatting.Indented));
            File.Move(statePath + ".tmp", statePath, true);
        }

        (int, string, object, int, string) Answer(string path, string body)
        {
            JObject p;
            try
            {
                var envelope = JObject.Parse(body);
                string plain = Decrypt((string)envelope["params"]);
                if (Md5(plain + SignSecret + envelope["t"]) != (string)envelope["sign"]) return (400, "sign error", null, 0, "");
                p = JObject.Parse(plain);
            }
            catch (Exception) { return (400, "bad request", null, 0, ""); }

            string token = (string)p["token"];
            p.Remove("token");
            p.Remove("version");
            string args = p.ToString(Formatting.None);
            User u = null;
            if (path != "/api/current_time" && path != "/api/user/login")
            {
                u = string.IsNullOrEmpty(token) ? null : State.Users.FirstOrDefault(x => x.Token == token);
                if (u == null) return (TokenInvalid, "token invalid", null, 0, args);
            }
            var (code, message, data) = Run(path, p, u);
            return (code, message, data, u?.Uid ?? 0, args);
        }

        static (int, string, object) Ok(object data) => (0, "ok", data);

        (int, string, object) Run(string path, JObject p, User u)
        {
            string today = DateTime.Now.AddSeconds(ClockShift).ToString("yyyy-MM-dd");
            switch (path)
            {
                case "/api/current_time":
                    return Ok(new { current_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockShift });

                case "/api/user/login":
                {
                    string deviceId = (string)p["device_id"];
                    if (string.IsNullOrEmpty(deviceId)) return (1001, "login failed: no device id", null);
                    var user = State.Users.FirstOrDefault(x => x.DeviceId == deviceId);
                    if (user == null)
                        State.Users.Add(user = new User { Uid = State.NextUid++, DeviceId = deviceId, Token = Guid.NewGuid().ToString("N") });
                    return Ok(new { token = user.Token });
                }

                case "/api/info":
                {
                    int first = u.InfoSent ? 0 : 1;
                    u.InfoSent = true;
                    return Ok(new
                    {
                        user_info = new { uid = u.Uid, account_type = u.OpenId != null ? 1 : 10, nick_name = u.NickName ?? "游客" + u.Uid,
                            avatar = u.Avatar ?? "", level = u.Level, first_login = first },
                        red_packet_info = new { current_progress = Bar(u) },
                        sign_in_info = SignIn(u, today)
                    });
                }

                case "/api/config":
                    return Ok(new { base_config = Config });

                case "/api/sign_in":
                    if (u.SignInDays >= 7 || u.SignInDate == today) return (1004, "cannot sign in today", null);
                    u.SignInDays++;
                    u.SignInDate = today;
                    return Ok(SignIn(u, today));

                case "/api/red_packet/add_progress":
                {
                    double add = p.Value<double?>("add_progress") ?? 0;
                    int source = p.Value<int?>("source") ?? 0;
                    if (add <= 0 || add > 1 || source < 1 || source > 5) return (BadParams, "invalid progress", null);
                    u.Progress = Math.Round(u.Progress + add, 4);
                    return Ok(new { current_progress = Bar(u) });
                }

                case "/api/red_packet/list":
                    return Ok(List(u, today));

                case "/api/red_packet/withdraw":
                {
                    int sku = p.Value<int?>("sku_id") ?? 0;
                    if (sku < 1 || sku > Skus.Length) return (BadParams, "unknown sku", null);
                    if (u.OpenId == null) return (20201, "wechat not bound", null);
                    if (u.Withdrawals.Count(w => w.Date == today) >= DailyWithdrawLimit) return (20202, "daily limit reached", null);
                    if (Status(u, sku - 1) != 2) return (20203, "red packet not withdrawable", null);
                    u.Withdrawals.Add(new Withdrawal { SkuId = sku, Amount = Skus[sku - 1][1].ToString(), Date = today });
                    return Ok(List(u, today));
                }

                case "/api/game/pass_level":
                {
                    int level = p.Value<int?>("level") ?? 0;
                    if (level < 1 || level > u.Level + 1) return (BadParams, "invalid level", null);
                    u.Level = level;
                    return Ok(new { });
                }

                case "/api/rv/stat":
                    if (u.RvDate != today) (u.RvDate, u.RvCount) = (today, 0);
                    u.RvCount++;
                    return Ok(new { can_rv = u.RvCount < RvDailyLimit ? 1 : 0 });

                case "/api/user/wechat/sign":
                    u.WxSign = Guid.NewGuid().ToString("N");
                    return Ok(new { sign = u.WxSign });

                case "/api/user/wechat/bind":
                {
                    // WeChat's code exchange: the open id is the part after the code's last '_' (the whole code if none).
                    string code = (string)p["auth_code"];
                    if (string.IsNullOrEmpty(code) || u.WxSign == null) return (1011, "invalid auth code", null);
                    string openId = code.Substring(code.LastIndexOf('_') + 1);
                    if (State.Users.Any(x => x != u && x.OpenId == openId)) return (1010, "wechat account bound to another user", null);
                    if (u.OpenId != null && u.OpenId != openId) return (1012, "user bound to another wechat account", null);
                    u.WxSign = null;
                    u.OpenId = openId;
                    u.NickName = "微信用户" + openId.Substring(Math.Max(0, openId.Length - 4));
                    u.Avatar = "avatar/" + openId;
                    return Ok(new { nick_name = u.NickName, avatar = u.Avatar });
                }
            }
            return (404, "unknown api", null);
        }

        static double Bar(User u) => Math.Round(u.Progress - Math.Floor(u.Progress), 4);

        static object SignIn(User u, string today) =>
            new { already_sign_in_day = u.SignInDays, can_sign_in = u.SignInDays < 7 && u.SignInDate != today ? 1 : 0 };

        // 0 locked (level below unlock), 1 filling, 2 withdrawable, 3 withdrawn. Row i fills with the (i+1)-th whole progress.
        static int Status(User u, int row) =>
            u.Withdrawals.Any(w => w.SkuId == row + 1) ? 3 : u.Level < Skus[row][0] ? 0 : u.Progress - row >= 1 ? 2 : 1;

        static object List(User u, string today)
        {
            // Once the day's withdrawals are used, withdrawable rows count down to midnight.
            int countDown = u.Withdrawals.Count(w => w.Date == today) >= DailyWithdrawLimit
                ? (int)Math.Ceiling((DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds) : 0;
            return new
            {
                items = Skus.Select((s, i) =>
                {
                    int status = Status(u, i);
                    return new
                    {
                        sku_id = i + 1, title = $"第{s[0]}关红包", amount_text = s[1].ToString(), unlock_level = s[0],
                        current_progress = Math.Round(Math.Clamp(u.Progress - i, 0, 1), 4),
                        withdraw_count_down = status == 2 ? countDown : 0, status
                    };
                }).ToArray()
            };
        }

        static string Md5(string s) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(s)));

        static Aes NewAes()
        {
            var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(AesKey);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        // Random 16-byte IV, then the cipher text; URL-safe base64 without padding.
        static string Encrypt(string plain)
        {
            using var aes = NewAes();
            byte[] iv = RandomNumberGenerator.GetBytes(16);
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv);
            return Convert.ToBase64String(iv.Concat(cipher).ToArray()).Replace("+", "-").Replace("/", "_").Replace("=", "");
        }

        static string Decrypt(string text)
        {
            text = text.Replace("-", "+").Replace("_", "/");
            byte[] all = Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
            using var aes = NewAes();
            return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
        }
    }
}
