/*
 * Drives a full GameSession against a fresh Server through the game's popups: the step popup,
 * bombs, red packets, the online award, stage clear and auto play. Each test starts a server and
 * opens a session with Open. It then sends click, down, move, up and wait commands through Run and
 * asserts on the returned screen dump, on server.Log and on server.State. Static helpers play the
 * board by reading fruit kinds and positions out of the dump and dragging across touching fruits.
 * Tests that need a restart or a later day reuse the session's DataDir and move server.ClockShift
 * between sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class PopupTests
    {
        /// <summary>
        /// Command prefixes for clicks under the main canvas and the four popups. Video is the
        /// device line that shows a rewarded video was played, so tests tell free rewards from paid
        /// ones by its presence.
        /// </summary>
        const string Main = "click UIRoot/Canvas_Default/UIMain/", P1 = "click UIRoot/Canvas_Popup/UIPopup1/ui/",
            P2 = "click UIRoot/Canvas_Popup/UIPopup2/ui/", P3 = "click UIRoot/Canvas_Popup/UIPopup3/ui/",
            P4 = "click UIRoot/Canvas_Popup/UIPopup4/ui/", Video = "device: ads showRewardedVideo";

        /// <summary>
        /// Passing an earlier session's DataDir starts from its saved data. The waits give the
        /// privacy click, login and the first board time to settle before the test reads the
        /// screen.
        /// </summary>
        static GameSession Open(Server server, string dir = null)
        {
            var game = new GameSession(server, dir);
            game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 6");
            return game;
        }

        /// <summary>
        /// Finds the first "text &lt;path&gt;/name: value" line, with or without a path ending in
        /// '/', and returns the rest of the line. It returns an empty string when the line is
        /// absent, so Steps and Percent then throw in Parse.
        /// </summary>
        static string Text(string screen, string name) => Regex.Match(screen, @"text (\S*/)?" + name + ": ([^\n]*)").Groups[2].Value;
        static int Steps(string screen) => int.Parse(Text(screen, "TxtCanUsedStep"));
        /// <summary>
        /// Strips the trailing percent sign before parsing, so "12.34%" gives 12.34.
        /// </summary>
        static float Percent(string screen) => float.Parse(Text(screen, "TxtRedOacketProgress").TrimEnd('%'));
        /// <summary>
        /// A press and a release at the fruit's screen position, as two commands in one string.
        /// </summary>
        static string Tap((string kind, float x, float y) f) => $"down {f.x} {f.y}\nup";

        // The longest chain (at most 8) of touching fruits of one kind that a task still needs, as the screen shows them.
        static List<(string kind, float x, float y)> Chain(string screen, bool needed = true)
        {
            // A task card counts as needed when its ImgFruiot image line is followed by a
            // NotFinishGo text under the same path; the backreference \1 ties both lines to one
            // card. An empty list means no filter.
            var need = needed ? Regex.Matches(screen, @"image (\S+)/ImgFruiot: (\w+)\s+text \1/NotFinishGo/").Select(m => m.Groups[2].Value).ToList() : new List<string>();
            // sg_hb and sg_zd never join a chain; other tests tap them singly.
            var fruits = GameSession.Fruits(screen).Where(f => f.kind != "sg_hb" && f.kind != "sg_zd" && (need.Count == 0 || need.Contains(f.kind))).ToList();
            var best = new List<(string kind, float x, float y)>();
            // This is a greedy walk from each start: each step takes the first unused fruit of the
            // start's kind within 100 units of the last one. The result is the longest of these
            // walks, not the longest possible chain. For example, fruits A(0,0), B(90,0) and
            // C(180,0) of one kind give A-B-C from A, but from B the walk goes B-A and stops,
            // since C is 180 from A.
            foreach (var f in fruits)
            {
                var path = new List<(string kind, float x, float y)> { f };
                // Next is added only after the body found one; a default tuple from FirstOrDefault
                // has a null kind and ends the walk.
                for (var next = f; path.Count < 8; path.Add(next))
                {
                    var last = path[^1];
                    next = fruits.FirstOrDefault(o => o.kind == f.kind && !path.Contains(o) && MathF.Sqrt(MathF.Pow(o.x - last.x, 2) + MathF.Pow(o.y - last.y, 2)) < 100);
                    if (next.kind == null) break;
                }
                if (path.Count > best.Count) best = path;
            }
            // Under three fruits the needed kinds cannot make a group, so it retries over all
            // kinds. That second call returns whatever it finds, even fewer than three.
            return best.Count < 3 && needed ? Chain(screen, false) : best;
        }

        // Drags across the longest chain; returns the screen after `wait` (refills have come to rest).
        static string Drag(GameSession game, float wait = 2.5f) =>
            game.Run(Chain(game.Run()).Select((p, i) => $"{(i == 0 ? "down" : "move")} {p.x} {p.y}").Append("up").Append("wait " + wait).ToArray());

        // Clears groups until a fruit of the kind is on the board.
        static void ClearUntil(GameSession game, string kind)
        {
            // Forty drags is the limit before the test fails. A level passed on the way opens
            // UIPopup4 over the board, so it is closed before the check.
            for (int i = 0; i < 40; i++)
            {
                var screen = Drag(game);
                if (screen.Contains("UIPopup4")) screen = game.Run("wait 2", P4 + "buttonClose", "wait 2"); // a level passed on the way
                if (screen.Contains("fruit " + kind)) return;
            }
            throw new Xunit.Sdk.XunitException("no " + kind + " appeared");
        }

        // Taps the fruit of the kind (again while it rolls) until the screen after `wait` is as wanted.
        static string TapUntil(GameSession game, string kind, Func<string, bool> wanted, float wait = 1)
        {
            // Each try first waits 0.5 s and re-reads the positions, since the fruit may have
            // rolled. First throws if no fruit of the kind is left.
            for (int i = 0; i < 10; i++)
            {
                var screen = game.Run(Tap(GameSession.Fruits(game.Run("wait 0.5")).First(f => f.kind == kind)), "wait " + wait);
                if (wanted(screen)) return screen;
            }
            throw new Xunit.Sdk.XunitException("tapping " + kind + " did nothing");
        }

        [Fact]
        public void GetStepButtonSuppliesStepsThenFreeStepsOnceTheFreeTimeHasCome()
        {
            using var server = Server.Start();
            // Zero starting steps make the first fruit tap open the step popup instead of playing
            // a move.
            server.Config.initial_step_count = 0;
            int draw = server.Config.draw_step_count;
            string dir;
            using (var game = Open(server))
            {
                dir = game.DataDir;
                var screen = game.Run();
                Assert.Equal(0, Steps(screen));
                // With no steps, a tap on any fruit opens UIPopup1 with title hpd_z1, offering
                // draw steps.
                screen = game.Run(Tap(GameSession.Fruits(screen)[0]), "wait 1");
                Assert.Contains("image UIPopup1/ui/titleBG/titleImage: hpd_z1", screen);
                Assert.Contains("rewardText: 领取" + draw + "步", screen);
                // The first claim is free and starts a countdown of about 30 minutes to the next
                // free time; 29 or 30 allows for seconds already gone.
                screen = game.Run(P1 + "buttonAD", "wait 1");
                Assert.DoesNotContain(Video, screen);
                Assert.Equal(draw, Steps(screen));
                Assert.Matches("TxtGetStepTime: 0小时(29|30)分", screen);
                // The second claim through BtnGetStep plays a video and adds draw again.
                screen = game.Run(Main + "top/step/BtnGetStep", "wait 1", P1 + "buttonAD", "wait 2");
                Assert.Contains(Video, screen);
                Assert.Equal(2 * draw, Steps(screen));
            }
            // Thirty minutes later the countdown is over, and the new session reads the saved data
            // in dir.
            server.ClockShift = 1800;
            using (var game = Open(server, dir))
            {
                // At the free time the popup shows hpd_z2 without a countdown and hides its close
                // button until close_button_show_duration has passed. Closing it then grants 30
                // steps with no video.
                var screen = game.Run(Main + "top/step/BtnGetStep", "wait 1");
                Assert.DoesNotContain("TxtGetStepTime", screen);
                Assert.Contains("image UIPopup1/ui/titleBG/titleImage: hpd_z2", screen);
                Assert.DoesNotContain("UIPopup1/ui/buttonClose", screen);
                screen = game.Run("wait " + server.Config.close_button_show_duration, P1 + "buttonClose", "wait 1");
                Assert.DoesNotContain(Video, screen);
                Assert.Equal(2 * draw + 30, Steps(screen));
                Assert.Contains("TxtGetStepTime: ", screen); // the next free time is tomorrow
                Assert.Contains("hpd_z1", game.Run(Main + "top/step/BtnGetStep", "wait 1"));
            }
            server.ClockShift = 1800 + 86400; // the next day: two free times again
            using (var game = Open(server, dir))
            {
                server.ClockShift += 120; // two minutes on both clocks before the free time is taken
                var screen = game.Run("wait 120", Main + "top/step/BtnGetStep", "wait 1");
                Assert.Contains("hpd_z2", screen);
                // Taking the free-time popup by video adds 60 rather than 30: the total goes from
                // 2 * draw + 30 to 2 * draw + 90, and the countdown restarts.
                screen = game.Run(P1 + "buttonAD", "wait 2");
                Assert.Contains(Video, screen);
                Assert.Equal(2 * draw + 90, Steps(screen));
                Assert.Matches("TxtGetStepTime: 0小时(29|30)分", screen);
            }
        }

        [Fact]
        public void BombButtonSuppliesBombsByVideoAndClearsTheAreaAndBombFruitsClearTheirs()
        {
            using var server = Server.Start();
            using var game = Open(server);
            // With no bombs, BtnUseBmob opens UIPopup1 as a bomb offer (hpd_z3) whose video grants
            // rv_reward_bomb_count bombs.
            var screen = game.Run(Main + "bottom/BtnUseBmob", "wait 1");
            Assert.Contains("image UIPopup1/ui/titleBG/titleImage: hpd_z3", screen);
            Assert.Contains("rewardText: 领取" + server.Config.rv_reward_bomb_count + "个炸弹", screen);
            screen = game.Run(P1 + "buttonAD", "wait 2");
            Assert.Contains(Video, screen);
            Assert.Equal(server.Config.rv_reward_bomb_count.ToString(), Text(screen, "TxtBmobCount"));

            static bool Near((string kind, float x, float y) f) => Math.Abs(f.x - 360) < 120 && Math.Abs(f.y - 457) < 120; // world (0,-2)
            // Fruits must be in the 120-unit square around the blast point before the bomb and
            // gone just after it, and one bomb is spent.
            Assert.Contains(GameSession.Fruits(screen), Near);
            screen = game.Run(Main + "bottom/BtnUseBmob", "wait 1.1");
            Assert.DoesNotContain(GameSession.Fruits(screen), Near);
            Assert.Equal((server.Config.rv_reward_bomb_count - 1).ToString(), Text(screen, "TxtBmobCount"));

            // A tapped sg_zd fruit clears its own area. The count is sampled every 0.1 s for 1.5
            // s, and its lowest value must be at least 4 below the count before, since refills
            // raise it again.
            ClearUntil(game, "sg_zd");
            int before = GameSession.Fruits(game.Run("wait 1")).Count;
            // The short 0.2 s wait lets TapUntil stop as soon as the sg_zd line is gone.
            TapUntil(game, "sg_zd", sc => !sc.Contains("fruit sg_zd"), 0.2f);
            int least = Enumerable.Range(0, 15).Min(_ => GameSession.Fruits(game.Run("wait 0.1")).Count); // its area cleared, then refilled
            Assert.True(least <= before - 4, $"{before} -> {least}");
        }

        [Fact]
        public void BombsFromAVideoAreCappedAt99()
        {
            using var server = Server.Start();
            // 120 bombs from one video exceed the cap, so a notice shows and the count stops at
            // 99.
            server.Config.rv_reward_bomb_count = 120;
            using var game = Open(server);
            var screen = game.Run(Main + "bottom/BtnUseBmob", "wait 1", P1 + "buttonAD", "wait 0.5");
            Assert.Contains("当前炸弹数值已超过上限", screen);
            Assert.Equal("99", Text(game.Run("wait 1"), "TxtBmobCount"));
        }

        // Clears a red-packet fruit and takes its red packet; returns the screen with the red-packet popup.
        static string RedPacket(GameSession game, bool byVideo)
        {
            ClearUntil(game, "sg_hb");
            // Tapping the sg_hb fruit, again if it rolled, opens UIPopup2 with title hb_z2.
            var screen = TapUntil(game, "sg_hb", sc => sc.Contains("UIPopup2"));
            Assert.Contains("image UIPopup2/ui/titleBG/titleImage: hb_z2", screen);
            screen = game.Run(P2 + "buttonAD", P2 + "buttonAD", "wait 1.5"); // a double tap takes one red packet
            // byVideo states whether this claim must play a video. Assert.Single then checks that
            // the double tap opened UIPopup3 only once.
            Assert.Equal(byVideo, screen.Contains(Video));
            Assert.Single(Regex.Matches(screen, "page Canvas_Popup/UIPopup3"));
            // The reward shows as a plus sign and a percentage with two decimals, such as +1.23%.
            Assert.Matches(@"^\+[0-9]+\.[0-9]{2}%$", Text(screen, "UIPopup3/ui/rewardText"));
            return screen;
        }

        [Fact]
        public void RedPacketFruitOpensCongratulationThenRedPacketAddingProgressFreeTwiceADay()
        {
            using var server = Server.Start();
            string dir;
            using (var game = Open(server))
            {
                dir = game.DataDir;
                // The first two red packets of a day are free and the third needs a video, so
                // byVideo is true only for i == 3.
                for (int i = 1; i <= 3; i++)
                {
                    var screen = RedPacket(game, i == 3);
                    float shown = float.Parse(Text(screen, "UIPopup3/ui/rewardText").Trim('+', '%')), percent = Percent(screen);
                    screen = game.Run(P3 + "buttonReward", "wait 2");
                    Assert.DoesNotContain("UIPopup", screen);
                    // Progress on the main screen rises by the shown reward, within 0.025 points
                    // to allow for both numbers being rounded to two decimals.
                    Assert.InRange(Percent(screen) - percent, shown - 0.025f, shown + 0.025f);
                    var added = server.Log.Last(l => l.StartsWith("/api/red_packet/add_progress"));
                    Assert.Contains("\"source\":2", added);
                    // The server receives the reward as a fraction with source 2. For example,
                    // add_progress 0.0123 times 100 is 1.23, which must match a shown +1.23%
                    // within 0.006.
                    Assert.InRange(double.Parse(Regex.Match(added, "add_progress\":([0-9.E-]+)").Groups[1].Value) * 100, shown - 0.006, shown + 0.006);
                }
                // After all three packets, the stored fraction times 100 must equal the displayed
                // percent within 0.015 points.
                Assert.InRange(server.State.Users.Single().Progress * 100 - Percent(game.Run()), -0.015, 0.015);
            }
            server.ClockShift = 86400; // the next day: free again
            using (var game = Open(server, dir))
                RedPacket(game, false);
        }

        [Fact]
        public void OnlineAwardGivesARedPacketAfterAVideo()
        {
            using var server = Server.Start();
            using var game = Open(server);
            // The online award opens UIPopup2 with title hb_z3 and pays only after a video.
            var screen = game.Run(Main + "left/BtnOnlineAward", "wait 1");
            Assert.Contains("image UIPopup2/ui/titleBG/titleImage: hb_z3", screen);
            screen = game.Run(P2 + "buttonAD", "wait 1.5");
            Assert.Contains(Video, screen);
            float shown = float.Parse(Text(screen, "UIPopup3/ui/rewardText").Trim('+', '%'));
            // Closing UIPopup3 instead of taking the reward still adds the progress, logged with
            // source 3.
            screen = game.Run(P3 + "buttonClose", "wait 2");
            Assert.DoesNotContain("UIPopup", screen);
            Assert.True(screen.LastIndexOf("showBanner ad_banner") > screen.LastIndexOf("removeBanner"), "the banner is back once the last popup closed");
            Assert.InRange(Percent(screen), shown - 0.01f, shown + 0.01f);
            Assert.Contains(server.Log, l => l.StartsWith("/api/red_packet/add_progress") && l.Contains("\"source\":3"));
        }

        // Clears groups until the stage-clear popup shows.
        static string PassLevel(GameSession game)
        {
            // Returns the first dump that shows UIPopup4; forty drags without one fail the test.
            for (int i = 0; i < 40; i++)
            {
                var screen = Drag(game);
                if (screen.Contains("UIPopup4")) return screen;
            }
            throw new Xunit.Sdk.XunitException("the level was not passed");
        }

        [Fact]
        public void StageClearGivesTheFreeLevelRedPacketOrFiveStepsAndStartsTheNextLevel()
        {
            using var server = Server.Start();
            using var game = Open(server);
            var screen = PassLevel(game);
            // Passing level 1 raises TxtCurLevel to 2 at once.
            Assert.Equal("2", Text(screen, "TxtCurLevel"));
            // On early levels buttonAD takes a fixed +5.00% red packet without a video. Taking it
            // also adds 5 steps and is logged as add_progress 0.05 with source 1.
            screen = game.Run(P4 + "buttonAD", "wait 1");
            Assert.DoesNotContain(Video, screen);
            Assert.Equal("+5.00%", Text(screen, "UIPopup3/ui/rewardText"));
            int steps = Steps(screen);
            screen = game.Run(P3 + "buttonReward", "wait 2");
            Assert.DoesNotContain("UIPopup", screen);
            Assert.Equal(steps + 5, Steps(screen));
            Assert.Contains(server.Log, l => l.Contains("{\"add_progress\":0.05,\"source\":1}"));
            Assert.Equal(2, server.State.Users.Single().Level);

            screen = game.Run("wait 6");
            Assert.Equal(50, GameSession.Fruits(screen).Count); // a new board
            screen = PassLevel(game);
            steps = Steps(screen);
            // Closing the stage-clear popup without the red packet, once its close button can
            // show, still gives the 5 steps and the next level.
            screen = game.Run("wait " + server.Config.close_button_show_duration, P4 + "buttonClose", "wait 1");
            Assert.DoesNotContain("UIPopup", screen);
            Assert.Equal(steps + 5, Steps(screen));
            Assert.Equal("3", Text(screen, "TxtCurLevel"));
            Assert.Equal(3, server.State.Users.Single().Level);
        }

        [Fact]
        public void StageClearRedPacketNeedsAVideoAfterTheFreeLevels()
        {
            using var server = Server.Start();
            string dir;
            // The first session only creates the user, so that its level can be set on the server.
            using (var first = Open(server)) dir = first.DataDir;
            server.State.Users.Single().Level = 4; // level 4 passed is past the 3 free levels
            using var game = Open(server, dir);
            PassLevel(game);
            var screen = game.Run(P4 + "buttonAD", "wait 2");
            Assert.Contains(Video, screen);
            Assert.Matches(@"^\+[0-9]+\.[0-9]{2}%$", Text(screen, "UIPopup3/ui/rewardText"));
        }

        [Fact]
        public void AutoPlayClearsTappedGroupsForItsTimeFirstFreeThenByVideo()
        {
            using var server = Server.Start();
            // Auto play opens from level 1 and lasts 8 s, so after the 1 s wait 7 s remain.
            server.Config.auto_eliminate_open_level = 1;
            server.Config.auto_eliminate_duration = 8;
            using var game = Open(server);
            var screen = game.Run("wait 2", Main + "bottom/BtnAutoPlay", "wait 1"); // the board is full and at rest
            Assert.DoesNotContain(Video, screen);
            Assert.Equal("7秒", Text(screen, "TxtRemainTime"));

            var fruits = GameSession.Fruits(screen);
            int steps = Steps(screen);
            // While it runs, one tap on a chain's fruit clears its connected group for a single
            // step, and the fruit count dips by at least 3 before refills.
            screen = game.Run(Tap(Chain(screen)[0]), "wait 0.2");
            Assert.Equal(steps - 1, Steps(screen));
            Assert.Contains("TxtConnectedCount", screen);
            int least = Enumerable.Range(0, 20).Min(_ => GameSession.Fruits(game.Run("wait 0.1")).Count); // cleared, then refilled
            Assert.True(least <= fruits.Count - 3, $"{fruits.Count} -> {least}");

            // Pressing the button while auto play is active only shows a notice, and the timer
            // keeps counting down.
            Assert.Contains("功能已开启", game.Run(Main + "bottom/BtnAutoPlay", "wait 0.3"));
            Assert.Matches("TxtRemainTime: [1-5]秒", game.Run());
            // The time-up notice must come within 8 s. After it, a new run needs a video and
            // restarts from 8 s, so 6 or 7 s show after the 2 s wait.
            game.WaitFor("一键消除功能时间已用完", 8);
            screen = game.Run(Main + "bottom/BtnAutoPlay", "wait 2");
            Assert.Contains(Video, screen);
            Assert.Matches("TxtRemainTime: [67]秒", screen);
        }
    }
}
