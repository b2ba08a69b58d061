/*
 * Checks the game's ad flows end to end: each test starts a Server, runs the game in a player
 * process through GameSession, and sends it click and wait commands. It then checks the "device:"
 * lines the player prints and the requests in server.Log. Open logs in and uses up the free step
 * supply, so each later BtnGetStep then buttonAD press in SupplyByVideo goes through a rewarded
 * video. Steps reads the step counter and Stats counts reported videos, so a test can compare the
 * counts before and after a request.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        /// <summary>
        /// Main and P1 are click prefixes for the main page and the first popup. Video is the line
        /// printed when a rewarded video is requested, and TooFast is the toast the interval test
        /// expects when a request comes too soon.
        /// </summary>
        const string Main = "click UIRoot/Canvas_Default/UIMain/", P1 = "click UIRoot/Canvas_Popup/UIPopup1/ui/",
            Video = "device: ads showRewardedVideo ad_common", TooFast = "操作太频繁，请稍后再试";

        // Logged in on the main page; the first (free) supply of steps taken, so the next one needs a video.
        static GameSession Open(Server server, params (string, string)[] env)
        {
            // The server is passed in, so disposing the session leaves it running for the test's
            // own using. Each env pair becomes an environment variable of the player process; this
            // is how the failure test sets DEVICE_RV_FAIL.
            var game = new GameSession(server, null, false, env);
            game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 6");
            Assert.DoesNotContain(Video, game.Run(Main + "top/step/BtnGetStep", "wait 1", P1 + "buttonAD", "wait 1"));
            return game;
        }

        /// <summary>
        /// The default wait of 2 game seconds gives the video time to finish and its reward to
        /// land. Tests pass 0.3 where they expect a refusal and no video.
        /// </summary>
        static string SupplyByVideo(GameSession game, float wait = 2) =>
            game.Run(Main + "top/step/BtnGetStep", "wait 1", P1 + "buttonAD", "wait " + wait);

        /// <summary>
        /// If the counter is missing, the failed match gives an empty group and int.Parse throws,
        /// so the test fails instead of reading zero.
        /// </summary>
        static int Steps(string screen) => int.Parse(Regex.Match(screen, "TxtCanUsedStep: (\\d+)").Groups[1].Value);

        static int Stats(Server server) => server.Log.Count(l => l.StartsWith("/api/rv/stat"));

        [Fact]
        public void RewardedVideoGivesTheRewardAndASecondWithinTheIntervalIsRefused()
        {
            using var server = Server.Start();
            using var game = Open(server);
            int steps = Steps(game.Run());
            var screen = SupplyByVideo(game);
            Assert.Contains(Video, screen);
            Assert.Contains("device: ads -> rewared 2 ad_common", screen);
            Assert.Contains("device: event ad_steps {\"af_adrev_ad_type\":\"ad_common\"}", screen);
            // steps is advanced by the same expression it is compared with, so the later checks
            // start from the new count; with 10 steps and draw_step_count 5 this expects 15.
            Assert.Equal(steps += server.Config.draw_step_count, Steps(screen));
            Assert.Equal(1, Stats(server));

            // Only 0.3 s after the rewarded video, well inside Consts.rv_interval, so the request
            // is refused and the count stays put.
            screen = SupplyByVideo(game, 0.3f);
            Assert.Contains(TooFast, screen);
            Assert.DoesNotContain(Video, screen);
            Assert.Equal(steps, Steps(screen));

            game.Run("wait " + Consts.rv_interval);
            screen = SupplyByVideo(game);
            Assert.Contains(Video, screen);
            Assert.Equal(steps + server.Config.draw_step_count, Steps(screen));
        }

        [Fact]
        public void FailedVideoGivesNoRewardAndDoesNotCountForTheInterval()
        {
            using var server = Server.Start();
            using var game = Open(server, ("DEVICE_RV_FAIL", "1"));
            int steps = Steps(game.Run());
            var screen = SupplyByVideo(game);
            Assert.Contains(Video, screen);
            Assert.Contains("device: ads -> error 2 ad_common", screen);
            Assert.DoesNotContain("rewared", screen);
            Assert.Equal(steps, Steps(screen));
            // An immediate second request is still allowed, so the failed video did not start the
            // interval; Stats at 0 shows nothing was reported.
            screen = SupplyByVideo(game);
            Assert.Contains(Video, screen);
            Assert.DoesNotContain(TooFast, screen);
            Assert.Equal(steps, Steps(screen));
            Assert.Equal(0, Stats(server));
        }

        [Fact]
        public void ServerStatAnswerStopsVideosForTheDay()
        {
            using var server = Server.Start();
            // With a limit of one, it is the server's answer to the first stat request that blocks
            // later videos.
            server.RvDailyLimit = 1;
            using var game = Open(server);
            Assert.Contains("device: ads -> rewared", SupplyByVideo(game));
            // Waiting out the interval first means the refusal below can only come from the daily
            // limit, not from TooFast.
            game.Run("wait " + Consts.rv_interval);
            var screen = SupplyByVideo(game, 0.3f);
            Assert.Contains("今日视频次数已用完，明天再来吧", screen);
            Assert.DoesNotContain(Video, screen);
            Assert.Equal(1, Stats(server));
        }

        [Fact]
        public void PopupsShowTheNativeAdAndClosingShowsAnInterstitialAndTheBannerAgain()
        {
            using var server = Server.Start();
            using var game = new GameSession(server);
            var screen = game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 6");
            Assert.Contains("device: ads showBanner ad_banner", screen);
            for (int i = 0; i < 2; i++)
            {
                // Waiting one second past close_button_show_duration lets the popup's close button
                // appear before it is clicked.
                screen = game.Run(Main + "top/step/BtnGetStep", "wait " + (server.Config.close_button_show_duration + 1));
                Assert.Contains("device: ads removeBanner ad_banner", screen);
                Assert.Contains("device: ads showNative ad_nativebottom", screen);
                // Looks only after the first loadNative; if none was printed, IndexOf gives -1 and
                // Substring throws.
                Assert.DoesNotContain("removeNative", screen.Substring(screen.IndexOf("loadNative", StringComparison.Ordinal)));
                screen = game.Run(P1 + "buttonClose", "wait 1");
                Assert.Contains("device: ads showInterstitial ad_close", screen);
                Assert.Contains("device: ads -> closed 1 ad_close", screen);
                Assert.Contains("device: ads removeNative ad_nativebottom", screen);
                // The last banner line must be showBanner, so the banner is back after
                // removeBanner. The loop repeats the whole cycle to show that it also works a
                // second time.
                Assert.EndsWith("showBanner ad_banner", screen.Split('\n').Last(l => l.Contains("Banner ad_banner")).Trim());
            }
        }

        [Fact]
        public void MainPageButtonLogsItsEventWithUidAndTime()
        {
            using var server = Server.Start();
            using var game = new GameSession(server);
            var screen = game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 6");
            var uid = Regex.Match(screen, "device: tool setUserId (\\d+)").Groups[1].Value;
            screen = game.Run(Main + "left/BtnWheel", "wait 0.5");
            var stamp = Regex.Match(screen, "device: event cus_turntablereward \\{\"Uid\":\"" + uid + "_(\\d+)\"\\}");
            Assert.True(stamp.Success, screen);
            // Allows the stamp to be up to 60 s before or 120 s after the wall clock at the time
            // of the check.
            Assert.InRange(long.Parse(stamp.Groups[1].Value) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -60, 120);
        }
    }
}
