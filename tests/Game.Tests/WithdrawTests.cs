/*
 * Drives the withdrawal flow against a test server: the red-packet list, binding the account
 * through a simulated WeChat login, the server refusing a bind or a withdrawal, and the settings
 * page's links. Tests log in, then use Prepare to set the server-side user's level and progress
 * directly, open the list, and pick a row before withdrawing. Results are read from the screen
 * text and from the server's request log, whose lines end in the response code and message.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class WithdrawTests
    {
        const string Main = "click UIRoot/Canvas_Default/UIMain/top/";
        const string List = "UIRoot/Canvas_Popup/UIStageRedPack/ui/";
        const string Withdraw = "click UIRoot/Canvas_Popup/UIMoney/ui/WithdrawalBtn";
        /// <summary>
        /// Local date in yyyy-MM-dd form, so the withdrawals prepared below are dated today.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// agree is false for a session reopening a data directory where the popup was already
        /// accepted; it waits instead of clicking.
        /// </summary>
        static void Login(GameSession game, bool agree = true) =>
            game.Run(agree ? "click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton" : "wait 1", "wait 2", LoginTests.Start, "wait 5");

        static void Prepare(Server server, Action<User> change)
        {
            // Changes the first user while holding the lock on server.State. A user must already
            // exist, so call this after login has registered the device.
            lock (server.State) change(server.State.Users[0]);
        }

        static string OpenList(GameSession game)
        {
            game.Run(Main + "withdraw");
            // Waits until the row labelled 第40关红包 appears, taken as a sign the list has loaded,
            // and returns that screen.
            return game.WaitFor("第40关红包");
        }

        /// <summary>
        /// n picks a row by the '#n' suffix that the screen dump gives to repeated clones.
        /// </summary>
        static string Row(int n) => "click " + List + "list/RedPackItem(Clone)#" + n + "/buttonGet";

        // The texts after `key` on the screen's lines, in row order.
        static string[] Texts(string screen, string key) =>
            screen.Split('\n').Where(l => l.Contains(key)).Select(l => l[(l.IndexOf(key) + key.Length)..].Trim()).ToArray();

        [Fact]
        public void ListShowsTheServersRedPacketsAndTheCashRule()
        {
            using var game = new GameSession();
            Login(game);
            // Level 5 with progress 1.5 puts the first three rows at done, half-way and locked.
            Prepare(game.Server, u => (u.Level, u.Progress) = (5, 1.5));
            var screen = OpenList(game);
            // Texts takes what follows the key on each matching line, e.g. '.../lockState: 第2关红包'
            // gives '第2关红包', so 17 such lines means 17 rows.
            Assert.Equal(17, Texts(screen, "/lockState: ").Length);
            Assert.Equal(new[] { "第2关红包", "第4关红包", "第6关红包" }, Texts(screen, "/lockState: ").Take(3));
            Assert.Equal(new[] { "可提现", "未完成", "未解锁" }, Texts(screen, "/buttonState: ").Take(3));
            Assert.Equal(new[] { "100%", "50%", "0%" }, Texts(screen, "/textProgress: ").Take(3));
            Assert.Equal("50元", Texts(screen, "/price: ").Last());
            Assert.Contains("page Canvas_Popup/UICashRule", game.Run("click " + List + "buttonHelp", "wait 1"));
            screen = game.Run("click UIRoot/Canvas_Popup/UICashRule/ui/buttonClose", "wait 1");
            Assert.DoesNotContain("UICashRule", screen);
            Assert.Contains("page Canvas_Popup/UIStageRedPack", screen);
        }

        [Fact]
        public void UnboundWithdrawBindsThroughWeChatThenWithdraws()
        {
            using var game = new GameSession();
            Login(game);
            // Level 3 with progress 1 makes the first row withdrawable, and its price shows as 1.
            Prepare(game.Server, u => (u.Level, u.Progress) = (3, 1));
            OpenList(game);
            Assert.Contains("text UIMoney/ui/textprice: 1", game.Run(Row(1), "wait 1"));
            // Withdrawing while unbound starts binding: the device auth runs, then the server's
            // sign and bind calls, with bind answering 0 ok.
            Assert.Contains("未绑定微信", game.Run(Withdraw, "wait 0.5"));
            game.WaitFor("绑定成功");
            Assert.Contains("device: auth wechat", game.Output);
            Assert.Contains(game.Server.Log, l => l.StartsWith("/api/user/wechat/sign"));
            Assert.Contains(game.Server.Log, l => l.StartsWith("/api/user/wechat/bind") && l.EndsWith("-> 0 ok"));
            // Once bound, the same button completes the withdrawal. The money popup closes and the
            // list is fetched again, so that request is the last one logged.
            game.Run(Withdraw);
            game.WaitFor("提现成功");
            var screen = game.Run("wait 1");
            Assert.DoesNotContain("UIMoney", screen);
            Assert.Equal("该红包已经领取，请领取其他红包", Texts(screen, "/tip: ")[0]);
            Assert.StartsWith("/api/red_packet/list", game.Server.Log.Last());
        }

        [Fact]
        public void BindRefusedWhenTheWeChatAccountBelongsToAnotherUser()
        {
            using var game = new GameSession();
            Login(game);
            // Reads the open id the simulated device reports from its device.json, then gives it
            // to another user so that the bind collides.
            var openId = (string)JObject.Parse(File.ReadAllText(Path.Combine(game.DataDir, "device.json")))["wechat_open_id"];
            Prepare(game.Server, u => (u.Level, u.Progress) = (3, 1));
            lock (game.Server.State) game.Server.State.Users.Add(new User { Uid = 1, DeviceId = "other", OpenId = openId });
            OpenList(game);
            game.Run(Row(1), "wait 1", Withdraw);
            Assert.Contains("page Canvas_Popup/UIMoney", game.WaitFor("该账号已被绑定"));
            // Bind fails with 1010, the money popup stays open, and no withdrawal request is sent.
            Assert.Contains(game.Server.Log, l => l.StartsWith("/api/user/wechat/bind") && l.EndsWith("-> 1010 wechat account bound to another user"));
            Assert.DoesNotContain(game.Server.Log, l => l.StartsWith("/api/red_packet/withdraw"));
        }

        [Fact]
        public void CancelledWeChatLoginLetsTheNextWithdrawBindAgain()
        {
            using var game = new GameSession(env: ("DEVICE_AUTH_FAIL", "1"));
            Login(game);
            Prepare(game.Server, u => (u.Level, u.Progress) = (3, 1));
            OpenList(game);
            game.Run(Row(1), "wait 1", Withdraw, "wait 1", Withdraw, "wait 1");
            // With DEVICE_AUTH_FAIL set, each withdraw click still asks the server for a new
            // signature (two in total), and no bind is attempted.
            Assert.Equal(2, game.Server.Log.Count(l => l.StartsWith("/api/user/wechat/sign")));
            Assert.DoesNotContain(game.Server.Log, l => l.StartsWith("/api/user/wechat/bind"));
        }

        [Fact]
        public void PastTheDailyLimitTheServerRefusesAndTheRowsCountDown()
        {
            using var server = Server.Start();
            string dir;
            // The first session only registers the user and accepts the popup in dir.
            using (var first = new GameSession(server)) { dir = first.DataDir; Login(first); }
            // Bound at login, with the day's first withdrawal done.
            Prepare(server, u =>
            {
                (u.Level, u.Progress, u.OpenId, u.Avatar) = (7, 3, "o1", "avatar/o1");
                u.Withdrawals.Add(new Withdrawal { SkuId = 1, Amount = "1", Date = Today });
            });
            using var game = new GameSession(server, dir);
            Login(game, agree: false);
            OpenList(game);
            game.Run(Row(2), "wait 1");
            // Meanwhile the same account withdraws elsewhere: the day's second.
            Prepare(server, u => u.Withdrawals.Add(new Withdrawal { SkuId = 3, Amount = "2", Date = Today }));
            game.Run(Withdraw);
            game.WaitFor("今日提现到达限额");
            // The server rejects the withdrawal with 20202, because the second withdrawal was
            // added after the row was chosen.
            Assert.Contains(server.Log, l => l.StartsWith("/api/red_packet/withdraw") && l.EndsWith("-> 20202 daily limit reached"));
            var screen = game.Run("wait 1");
            // The account was already bound at login, so no binding prompt appears.
            Assert.DoesNotContain("未绑定微信", game.Output);
            // The row then switches to its come-back-tomorrow state, with an h:m:s countdown and a
            // disabled button.
            Assert.Equal("明日再来", Texts(screen, "/buttonState: ")[0]);
            Assert.Matches(@"countDownText: \d+:\d+:\d+", screen);
            Assert.Contains("RedPackItem(Clone)/buttonGet (off)", screen);
        }

        [Fact]
        public void SettingsOpensTheAgreementAndPrivacyThenCloses()
        {
            // The settings page's child is 'UI', not 'ui' as on the other popups.
            const string setup = "click UIRoot/Canvas_Popup/UISetup/UI/";
            using var game = new GameSession();
            Login(game);
            Assert.Contains("page Canvas_Popup/UISetup", game.Run(Main + "BtnSetting", "wait 1"));
            var screen = game.Run(setup + "ButtonAgreement", setup + "ButtonPrivacy", setup + "ButtonClose", "wait 1");
            Assert.Contains("device: OpenURL https://legal.example/prod/static/user-agreement.html", screen);
            Assert.Contains("device: OpenURL https://legal.example/prod/static/privacy-policy.html", screen);
            Assert.DoesNotContain("UISetup", screen);
        }
    }
}
