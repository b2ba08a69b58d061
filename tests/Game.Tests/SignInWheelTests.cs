/*
 * Drives the game through scripted click and wait commands against a test server, and checks the
 * seven-day sign-in popup and the prize wheel. Results are read from the screen dump each
 * GameSession.Run returns, from the server's user state and from its request log. The day-rollover
 * tests keep one server for two sessions, shift its clock by a day between them, and start the
 * second session on the first session's data directory so local progress carries over. The engine
 * tests run the game in-process instead, checking the turntable config's pick weights and how the
 * newer wheel page lays out its items and where it stops.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FennoLix;
using Fruit;
using Fruit.UI;
using Game.Cfg;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SignInWheelTests
    {
        /// <summary>
        /// Login accepts the privacy popup. Tip reports whether the sign-in button's hint is
        /// active. Take closes the reward popup, after which the main screen shows the new
        /// progress. SignInProgress is the request-body fragment expected once per sign-in: an
        /// add_progress of 0.01, which the popup shows as +1.00%.
        /// </summary>
        const string Login = "click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", SignIn = "UIRoot/Canvas_Popup/UISignIn/ui/",
            Tip = "active UIRoot/Canvas_Default/UIMain/left/BtnSevenDayAward/InfoTipGo", Wheel = "UIRoot/Canvas_Popup/UIWheel/ui/",
            Take = "click UIRoot/Canvas_Popup/UIPopup3/ui/buttonClose", SignInProgress = "{\"add_progress\":0.01,\"source\":5}";

        /// <summary>
        /// Reads one day's status text from a screen dump, e.g. a line ending in 'Day2/TxtState:
        /// 未获取' gives '未获取' for day 2. With no such line the result is an empty string, so a
        /// missing day fails the equality checks instead of throwing.
        /// </summary>
        static string State(string screen, int day) => Regex.Match(screen, $"Day{day}/TxtState: (\\S+)").Groups[1].Value;

        [Fact]
        public void SignsInDay1WithAVideoAndDay2TheNextServerDay()
        {
            // One server serves both sessions, so the user's SignInDays and the request log
            // survive the restart.
            using var server = Server.Start();
            string dir;
            using (var game = new GameSession(server))
            {
                // Kept so the second session reopens the same local data.
                dir = game.DataDir;
                Assert.Contains("InfoTipGo: yes", game.Run(Login, "wait 2", LoginTests.Start, "wait 6", Tip));
                var screen = game.Run("click UIRoot/Canvas_Default/UIMain/left/BtnSevenDayAward", "wait 1");
                Assert.Equal(("获取进度", "未获取"), (State(screen, 1), State(screen, 2)));
                Assert.Contains("TxtRedOacketProgress: 0%", screen);
                Assert.DoesNotContain("BtnClose", screen);
                // The close button is absent one second after opening and present 1.5 seconds
                // later, so it appears only after a delay.
                Assert.Contains("button UISignIn/ui/BtnClose", game.Run("wait 1.5"));
                screen = game.Run("click " + SignIn + "BtnSignIn", "wait 1", Tip);
                // Signing in plays a rewarded video first, and only then is day 1 marked and the
                // user's SignInDays set to 1.
                Assert.Contains("device: ads showRewardedVideo ad_common", screen);
                Assert.Equal(1, server.State.Users.Single().SignInDays);
                Assert.Equal(("已获取", "未获取"), (State(screen, 1), State(screen, 2)));
                Assert.Contains("button UISignIn/ui/BtnSignIn (off)", screen);
                // The +1.00% in the reward popup matches the 0.01 add_progress, and closing the
                // popup moves the main screen from 0% to 1%.
                Assert.Contains("UIPopup3/ui/rewardText: +1.00%", screen);
                Assert.Contains("InfoTipGo: no", screen);
                Assert.Contains("TxtRedOacketProgress: 1%", game.Run(Take, "wait 2"));
                // Exactly one progress request per sign-in; a second one would mean the day was
                // credited twice.
                Assert.Single(server.Log, l => l.Contains(SignInProgress));
            }
            // Advances the server clock by 86400 seconds, one day, so the next session falls on a
            // new server day.
            server.ClockShift = 86400;
            using (var next = new GameSession(server, dir))
            {
                Assert.Contains("InfoTipGo: yes", next.Run("wait 2", LoginTests.Start, "wait 6", Tip));
                var screen = next.Run("click UIRoot/Canvas_Default/UIMain/left/BtnSevenDayAward", "wait 1");
                // Day 1 stays taken and day 2 becomes the signable one.
                Assert.Equal(("已获取", "获取进度"), (State(screen, 1), State(screen, 2)));
                Assert.Contains("TxtRedOacketProgress: 2%", next.Run("click " + SignIn + "BtnSignIn", "wait 1", Take, "wait 2"));
                // Two progress requests in total, one for each day.
                Assert.Equal(2, server.Log.Count(l => l.Contains(SignInProgress)));
            }
        }

        [Fact]
        public void FailedVideoLeavesTheDaySignableAndGivesNoWheelSpin()
        {
            // DEVICE_RV_FAIL makes the simulated device's rewarded video end in an error. This
            // session creates its own server.
            using var game = new GameSession(env: ("DEVICE_RV_FAIL", "1"));
            game.Run(Login, "wait 2", LoginTests.Start, "wait 6", "click UIRoot/Canvas_Default/UIMain/left/BtnSevenDayAward", "wait 1");
            var screen = game.Run("click " + SignIn + "BtnSignIn", "wait 2");
            Assert.Contains("device: ads -> error", screen);
            // After the failed video, day 1 is still signable and the server counts no sign-in
            // days.
            Assert.Equal(("获取进度", 0), (State(screen, 1), game.Server.State.Users.Single().SignInDays));
            Assert.DoesNotContain("UIPopup3", screen);

            game.Run("click " + SignIn + "BtnClose", "wait 1", "click UIRoot/Canvas_Default/UIMain/left/BtnWheel", "wait 2.5");
            // The first three spins are free, so the failing video does not affect them. Both
            // popups each spin opens are closed before the next spin.
            for (int spin = 1; spin <= 3; spin++)
                game.Run("click " + Wheel + "playBtn", "wait 5", Take, "click UIRoot/Canvas_Popup/UIPopup1/ui/buttonClose", "wait 0.5");
            // The fourth spin needs a video, which errors. The counter stays at 7 (10 minus the
            // three free spins), so a failed video uses up no spin.
            screen = game.Run("click " + Wheel + "playBtn", "wait 5");
            Assert.Contains("device: ads -> error", screen);
            Assert.Contains("freeCountText: 剩余7次", screen);
        }

        [Fact]
        public void WheelGivesThreeFreeSpinsThenVideoSpinsUntilNoTicketsAndRefillsNextDay()
        {
            using var server = Server.Start();
            string dir, open = "click UIRoot/Canvas_Default/UIMain/left/BtnWheel";
            using (var game = new GameSession(server))
            {
                dir = game.DataDir;
                game.Run(Login, "wait 2", LoginTests.Start, "wait 6");
                var screen = game.Run(open, "wait 2.5");
                Assert.Contains("freeCountText: 剩余10次", screen);
                for (int spin = 1; spin <= 10; spin++)
                {
                    screen = game.Run("click " + Wheel + "playBtn", "wait 5");
                    // Spins 1 to 3 play no video and spins 4 to 10 each play one. The counter
                    // drops by one per spin, e.g. after spin 4 it reads 剩余6次.
                    Assert.Equal(spin > 3, screen.Contains("device: ads showRewardedVideo ad_common"));
                    Assert.Contains($"freeCountText: 剩余{10 - spin}次", screen);
                    // Each prize must be one of the step, bomb or progress texts. Carriage returns
                    // are stripped first so the trailing \n matches with either line ending.
                    Assert.Matches(@"rewardText: (领取(10|20|30)步|领取[35]个炸弹|\+[123]\.00%)\n", screen.Replace("\r", ""));
                    game.Run("click UIRoot/Canvas_Popup/UIPopup3/ui/buttonClose", "click UIRoot/Canvas_Popup/UIPopup1/ui/buttonClose", "wait 0.5");
                }
                // With all ten spins used, the play button is disabled.
                Assert.Contains("button UIWheel/ui/playBtn (off)", screen);
            }
            server.ClockShift = 86400;
            using (var next = new GameSession(server, dir))
            {
                // Same data directory, with the clock one day later: the counter is back to 10 and
                // the first spin is free again.
                var screen = next.Run("wait 2", LoginTests.Start, "wait 6", open, "wait 2.5");
                Assert.Contains("freeCountText: 剩余10次", screen);
                Assert.DoesNotContain("showRewardedVideo", next.Run("click " + Wheel + "playBtn", "wait 5"));
            }
        }
    }

    /// <summary>
    /// In the 'engine' collection, xUnit runs these tests one at a time with any other tests in
    /// that collection. They reset and drive process-wide engine state and environment variables.
    /// </summary>
    [Collection("engine")]
    public class WheelEngineTests
    {
        // The popup text each prize opens with its amount.
        static string PrizeText(TurntableEntry e) => e.Task.EndsWith("步数") ? $"领取{e.Reward}步"
            : e.Task.EndsWith("炸弹") ? $"领取{e.Reward}个炸弹" : $"+{e.Reward * 100:0.00}%";

        [Fact]
        public void TurntablePicksByFreeOrAdWeights()
        {
            // Loads the turntable config directly from the asset store, without starting the game.
            var cfg = (Turntable)AssetStore.Load("Cfg/Turntable", typeof(Turntable));
            foreach (var rv in new[] { false, true })
            {
                // Reseeding with the same value before each mode makes both 4000-draw runs
                // repeatable.
                UnityEngine.Random.InitState(7);
                var picks = Enumerable.Range(0, 4000).Select(_ => cfg.GetRandomEntry(rv).Id).ToList();
                for (int i = 0; i < 8; i++)
                {
                    var e = cfg.GetEntryByIndex(i);
                    // Each of the eight entries' observed share must be within 0.025 of its
                    // configured free or ad probability. For example, a probability of 0.2 expects
                    // 800 picks and accepts 700 to 900.
                    Assert.InRange(picks.Count(id => id == e.Id) / 4000f - (rv ? e.RVprobability : e.FreeProbability), -0.025f, 0.025f);
                }
            }
        }

        // UIWheelNew is opened by its PATH in-process (nothing in the game opens it), after the game's own start.
        [Fact]
        public void NewWheelBuildsItemsFromConfigAndStopsOnThePrize()
        {
            using var server = Server.Start();
            // The in-process game is pointed at a fresh data directory and at this test server
            // through these two variables. Their previous values are saved first so the finally
            // block can restore them even when an assertion fails.
            var env = new[] { "GAME_DATA_DIR", "GAME_SERVER_URL" }.Select(Environment.GetEnvironmentVariable).ToArray();
            // A new temporary directory each run, so no earlier local state is picked up.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("fruit").FullName);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            try
            {
                NewWheel();
            }
            finally
            {
                // Restoring a variable that was unset before passes null, which removes it again.
                Environment.SetEnvironmentVariable("GAME_DATA_DIR", env[0]);
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", env[1]);
            }
        }

        static void NewWheel()
        {
            // The engine loop and simulated phone are reset first, then a GameManager object is
            // added, and only then are the usual startup commands run through Program.Run.
            EngineLoop.Reset();
            Device.Phone.Reset();
            new GameObject("GameManager").AddComponent<Fruit.Server.GameManager>();
            foreach (var c in new[] { "wait 0.1", "click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 6" })
                Program.Run(c);
            // Opens UIWheelNew directly. The following wait lets the asynchronous open finish
            // before the items are inspected.
            Peach.OpenPageAsyncForget(UIWheelNew.PATH);
            Program.Run("wait 2.5");
            var cfg = Peach.GetCfg<Turntable>();
            // The new page's wheel is found under the UIWheel path.
            var wheel = GameObject.Find("UIRoot/Canvas_Popup/UIWheel/ui/Wheel").transform;
            Assert.Equal(8, wheel.childCount);
            for (int i = 0; i < 8; i++)
            {
                // Children are numbered from 0 but config keys start at 1, so child i shows entry
                // i + 1.
                var (item, e) = (wheel.GetChild(i).GetComponent<WheelItem>(), cfg.GetEntryByKey(i + 1));
                Assert.Equal(e.Reward.ToString(), item.txt.text);
                // The icon sprite follows the task's suffix: tasks ending in 红包 use hongbao, those
                // ending in 炸弹 use zhadan, and all others use bushu.
                Assert.Equal(e.Task.EndsWith("红包") ? "hongbao" : e.Task.EndsWith("炸弹") ? "zhadan" : "bushu", item.imgIcon.sprite.name);
                // Item i sits in the middle of the i-th 45° sector, measured clockwise from
                // straight up, at radius 200 (x = sin, y = cos). For example, i = 0 is at 22.5°,
                // about (76.5, 184.8).
                var a = (i + 0.5f) * 45 * Mathf.Deg2Rad;
                Assert.True(Vector3.Distance(new Vector3(Mathf.Sin(a), Mathf.Cos(a), 0) * 200, item.transform.localPosition) < 0.01f);
            }
            Assert.Contains("freeCountText: 剩余10次", Program.Screen());
            Program.Run("click UIRoot/Canvas_Popup/UIWheel/ui/playBtn");
            Program.Run("wait 5");
            var angle = wheel.localEulerAngles.z;
            // The resting angle picks a sector in whole 45° steps, and must lie 10° to 35° into
            // it, clear of both borders. For example, 100° is sector 2 and 10° in, so the prize is
            // config key 3.
            int sector = (int)(angle / 45);
            Assert.InRange(angle - 45 * sector, 10, 35);
            var screen = Program.Screen();
            Assert.Contains("freeCountText: 剩余9次", screen);
            // PrizeText builds the expected popup text, e.g. a Reward of 0.02 on a task that is
            // neither steps nor bombs gives '+2.00%'.
            Assert.Contains(PrizeText(cfg.GetEntryByKey(sector + 1)), screen);
        }
    }
}
