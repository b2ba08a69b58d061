/*
 * Plays the board through the player process. Fruit positions come from the "fruit kind x y"
 * screen lines, and the tests press, move and release at those coordinates. Open logs in and waits
 * in Settled until all 50 fruits stop moving. Tasks reads the open task elements, Group picks
 * touching fruits of their kinds, and Drag turns a group into pointer commands. The checks read UI
 * texts with Text and look at the fruit count, sounds and the server's log and state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

namespace Game.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// A path prefix with no command in front, so the tip checks can put active before it.
        /// </summary>
        const string Main = "UIRoot/Canvas_Default/UIMain/";

        // Logs in and runs until the board is full and at rest; returns that screen.
        static string Open(GameSession game)
        {
            game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 4");
            return Settled(game);
        }

        /// <summary>
        /// Polls every 0.5 game seconds, up to 40 times. A screen counts as settled when it has 50
        /// fruits with the same kinds and positions, in the same order, as the screen before; if
        /// that never happens, the last screen goes into the failure message.
        /// </summary>
        static string Settled(GameSession game)
        {
            string last = null;
            for (int i = 0; i < 40; i++)
            {
                var screen = game.Run("wait 0.5");
                var fruits = GameSession.Fruits(screen);
                if (fruits.Count == 50 && last != null && fruits.SequenceEqual(GameSession.Fruits(last))) return screen;
                last = screen;
            }
            throw new Xunit.Sdk.XunitException("the board did not settle:\n" + last);
        }

        /// <summary>
        /// Takes the value after "name: " up to the end of the line; a missing text gives an empty
        /// string, not an error.
        /// </summary>
        static string Text(string screen, string name) => Regex.Match(screen, @"text \S*/" + name + ": ([^\n]*)").Groups[1].Value;

        // Task elements still open, in screen order: (text path, fruit kind, count left).
        static List<(string path, string kind, int count)> Tasks(string screen) =>
            Regex.Matches(screen, @"image (\S+)/ImgFruiot: (\w+)\s+text (\1/NotFinishGo/TxtNotMeetNumber): X(\d+)")
                .Select(m => (m.Groups[3].Value, m.Groups[2].Value, int.Parse(m.Groups[4].Value))).ToList();

        // Up to `max` touching fruits of one of the kinds, each next to one before it; the largest group found.
        static List<(string kind, float x, float y)> Group(string screen, IEnumerable<string> kinds, int max)
        {
            var fruits = GameSession.Fruits(screen).Where(f => kinds.Contains(f.kind)).ToList();
            var best = new List<(string kind, float x, float y)>();
            foreach (var f in fruits)
            {
                var group = new List<(string kind, float x, float y)> { f };
                // Grows the group breadth-first: each member in turn adds fruits of the seed's
                // kind that lie within 100 units of it and are not yet in the group, taking only
                // as many as fit under max. For max 3 and a seed with neighbours at 80 and 90
                // units, the first pass fills the group and the loop stops. Fruits are compared as
                // tuples, so two entries with the same kind and position count once.
                for (int i = 0; i < group.Count && group.Count < max; i++)
                    group.AddRange(fruits.Where(o => o.kind == f.kind && !group.Contains(o) && Math.Sqrt(Math.Pow(o.x - group[i].x, 2) + Math.Pow(o.y - group[i].y, 2)) < 100).Take(max - group.Count).ToList());
                // Only a strictly larger group replaces the best one, so among equal sizes the
                // first seed wins; each group holds one kind only.
                if (group.Count > best.Count) best = group;
            }
            return best;
        }

        /// <summary>
        /// The first point is a down and the rest are moves, formatted with the invariant culture
        /// so coordinates use a dot. No up is added, so callers decide when to release.
        /// </summary>
        static string[] Drag(List<(string kind, float x, float y)> group) =>
            group.Select((f, i) => FormattableString.Invariant($"{(i == 0 ? "down" : "move")} {f.x} {f.y}")).ToArray();

        [Fact]
        public void DraggingThreeTouchingFruitsClearsThemForAStepTheRedPacketAndTheTask()
        {
            using var server = Server.Start();
            using var game = new GameSession(server);
            var screen = Open(game);
            Assert.Equal("1", Text(screen, "TxtCurLevel"));
            Assert.Equal(server.Config.initial_step_count.ToString(), Text(screen, "TxtCanUsedStep"));
            Assert.Equal("0%", Text(screen, "TxtRedOacketProgress"));
            Assert.All(GameSession.Fruits(screen), f => Assert.True(f.x > 0 && f.x < 720 && f.y > 0 && f.y < 1280, $"{f}"));
            // the first card element of a kind with more than 3 left, and 3 touching fruits of that kind
            var task = Tasks(screen).GroupBy(t => t.kind).Select(g => g.First())
                .First(t => t.count > 3 && Group(screen, new[] { t.kind }, 3).Count == 3);
            // Group gives the same result for the same screen, so this is the group the selection
            // above found.
            var group = Group(screen, new[] { task.kind }, 3);

            screen = game.Run(Drag(group));
            Assert.Equal("3", Text(screen, "TxtConnectedCount"));
            screen = game.Run("up");
            Assert.Equal(47, GameSession.Fruits(screen).Count(f => f.kind != "sg_hb")); // a refill may bring a red packet at once
            screen = game.Run("wait 1.5");
            Assert.Equal(server.Config.initial_step_count - 1 + "", Text(screen, "TxtCanUsedStep"));
            Assert.Equal("0.2%", Text(screen, "TxtRedOacketProgress")); // level 1 clears add 0.002
            Assert.Contains($"text {task.path}: X{task.count - 3}", screen);
            Assert.Equal(50, GameSession.Fruits(screen).Count);
            Assert.Contains("device: sound Remove", screen);
            // Exactly one progress request carrying 0.002 reaches the server.
            Assert.Single(server.Log, l => l.StartsWith("/api/red_packet/add_progress") && l.Contains("0.002"));
        }

        [Fact]
        public void DraggingTwoFruitsClearsNothingAndWarns()
        {
            using var server = Server.Start();
            using var game = new GameSession(server);
            var screen = Open(game);
            var tasks = Tasks(screen);
            // a press on the widest gap among the fruits, with fruits above it and up to its right, touches none
            var fruits = GameSession.Fruits(screen);
            // The candidates form a grid with a step of 4: x from 60 to 656 and y from 140 to 776.
            // The query keeps the points that meet the conditions with a margin of 46 units, sorts
            // them by the distance to the nearest fruit in descending order, and takes the point
            // farthest from every fruit.
            var gap = (from x in Enumerable.Range(15, 150).Select(i => 4 * i) from y in Enumerable.Range(35, 160).Select(i => 4 * i)
                       where fruits.Count(f => f.y > y + 46) > 3 && fruits.Any(f => f.x > x && Math.Abs(f.x - x - (f.y - y)) < 46)
                       orderby fruits.Min(f => Math.Sqrt(Math.Pow(f.x - x, 2) + Math.Pow(f.y - y, 2))) descending
                       select (x, y)).First();
            Assert.DoesNotContain("TxtConnectedCount", game.Run($"down {gap.x} {gap.y}"));
            game.Run("up");
            var pair = Group(screen, new[] { "sg_cm", "sg_lm", "sg_nm" }, 2);
            Assert.Equal("2", Text(game.Run(Drag(pair)), "TxtConnectedCount"));
            var after = game.Run("up", "wait 1");
            Assert.Contains("device: sound Warning", after);
            Assert.DoesNotContain("sound Remove", after);
            Assert.DoesNotContain("TxtConnectedCount", after);
            // Steps and open tasks are unchanged; the task lists are compared element by element.
            Assert.Equal(Text(screen, "TxtCanUsedStep"), Text(after, "TxtCanUsedStep"));
            Assert.Equal(tasks, Tasks(after));
            Assert.Equal(50, GameSession.Fruits(after).Count);
            Assert.DoesNotContain(server.Log, l => l.StartsWith("/api/red_packet/add_progress"));
        }

        [Fact]
        public void FinishingEveryTaskPassesTheLevelOnTheServerAndOpensStageClear()
        {
            using var server = Server.Start();
            using var game = new GameSession(server);
            var screen = Open(game);
            // At most 40 moves; until the stage clear popup shows, pass_level must not have been
            // sent.
            for (int i = 0; i < 40 && !screen.Contains("UIPopup4"); i++)
            {
                Assert.DoesNotContain(server.Log, l => l.StartsWith("/api/game/pass_level"));
                var tasks = Tasks(screen);
                Assert.NotEmpty(tasks);
                // Up to 8 touching fruits of any open task's kind; with fewer than 3, it waits a
                // second instead of dragging.
                var group = Group(screen, tasks.Select(t => t.kind), 8);
                screen = group.Count < 3 ? game.Run("wait 1") : game.Run(Drag(group).Append("up").Append("wait 1.5").ToArray());
            }
            Assert.Contains("page Canvas_Popup/UIPopup4", screen);
            Assert.Empty(Tasks(screen));
            Assert.Equal("2", Text(screen, "TxtCurLevel"));
            // Polls up to 25 times at 0.2 s each, since the server's state may change only after
            // the screen already shows level 2.
            for (int i = 0; i < 25 && server.State.Users.Single().Level != 2; i++) game.Run("wait 0.2");
            Assert.Equal(2, server.State.Users.Single().Level);
            Assert.Single(server.Log, l => l.StartsWith("/api/game/pass_level") && l.Contains("{\"level\":2}"));
        }

        [Fact]
        public void IdleShowsTheHintHandOverAGroupOfTheFirstOpenTasksKindUntilTheNextTouch()
        {
            // With no server given, the session starts its own and stops it on Dispose.
            using var game = new GameSession();
            var kind = Tasks(Open(game))[0].kind;
            // a press held over one idle tick (1 s) starts the idle count anew; the hand comes after 10 ticks
            Assert.DoesNotContain("\nhint ", game.Run("down 360 1100", "wait 1.1", "up", "wait 8"));
            var screen = game.WaitFor("\nhint ", 3);
            var hint = Regex.Match(screen, @"\nhint (\d+) (\d+)");
            float x = float.Parse(hint.Groups[1].Value) - 46, y = float.Parse(hint.Groups[2].Value) + 46; // the hand sits 0.5 right and below
            // A fruit of the first open task's kind must lie within 20 units of the spot under the
            // hand.
            Assert.Contains(GameSession.Fruits(screen), f => f.kind == kind && Math.Abs(f.x - x) < 20 && Math.Abs(f.y - y) < 20);
            Assert.DoesNotContain("\nhint ", game.Run("down 360 1100", "up"));
        }

        [Fact]
        public void MainPageInfoTipsShowWhatIsOpenAndTheWheelTipOncePerDay()
        {
            using var server = Server.Start();
            // Queries each path with active; the player answers each as "path: yes" or "path: no".
            string Tips(GameSession g) => g.Run(new[] { "top/withdraw/InfoTipGo", "top/step/BtnGetStep/InfoTipGo", "left/BtnSevenDayAward/InfoTipGo",
                "left/BtnWheel/InfoTipGo", "bottom/BtnAutoPlay/RootGo", "bottom/BtnUseBmob/RootGo/TipsGo", "bottom/BtnUseBmob/RootGo/BmobCountGo" }
                .Select(p => "active " + Main + p).ToArray());
            string dir;
            using (var game = new GameSession(server))
            {
                dir = game.DataDir;
                game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 4");
                var tips = Tips(game);
                foreach (var shown in new[] { "left/BtnSevenDayAward/InfoTipGo", "left/BtnWheel/InfoTipGo", "BtnUseBmob/RootGo/TipsGo" })
                    Assert.Contains(shown + ": yes", tips);
                foreach (var hidden in new[] { "withdraw/InfoTipGo", "BtnGetStep/InfoTipGo", "BtnAutoPlay/RootGo", "BmobCountGo" })
                    Assert.Contains(hidden + ": no", tips); // progress < 1, free steps later, auto-play from a later level, no bombs
            }
            // Same server and data folder: the wheel tip stays hidden once it has been shown that
            // day, while the seven-day tip still shows.
            using (var again = new GameSession(server, dir))
            {
                again.Run("wait 2", LoginTests.Start, "wait 4");
                var tips = Tips(again);
                Assert.Contains("BtnWheel/InfoTipGo: no", tips);
                Assert.Contains("BtnSevenDayAward/InfoTipGo: yes", tips);
            }
        }
    }
}
