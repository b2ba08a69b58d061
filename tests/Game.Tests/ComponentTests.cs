/*
 * Runs single game components inside the test process against the Unity stubs, with no player
 * process or server. Tests that use the engine call Fresh first to reset EngineLoop and
 * Device.Phone, then move time forward with EngineLoop.Run or Step. The Bezier and Arguments tests
 * use no engine state.
 */
using System;
using System.Collections.Generic;
using FennoLix;
using Fruit;
using Game.Cfg;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one test at a time, which keeps tests that share
    /// the static engine state from running together.
    /// </summary>
    [Collection("engine")]
    public class ComponentTests
    {
        static void Fresh()
        {
            EngineLoop.Reset();
            Device.Phone.Reset();
        }

        [Fact]
        public void CharacterPlaysIdleOnTrackZero()
        {
            Fresh();
            var character = Object.Instantiate(Peach.LoadSync<GameObject>("Characters/Prefabs/3"));
            var state = character.GetComponent<SkeletonGraphic>().AnimationState;
            var before = state.GetCurrent(0);
            character.GetComponent<SpineCharacterController>().PlayAnimation("idle");
            var track = state.GetCurrent(0);
            // NotSame shows that PlayAnimation put a new entry on track 0 rather than keeping the
            // one the prefab started with.
            Assert.NotSame(before, track);
            Assert.Equal(("idle", true), (track.Animation.Name, track.Loop));
        }

        [Fact]
        public void PressedButtonScalesOnlyWhileInteractable()
        {
            Fresh();
            var go = new GameObject("button");
            var button = go.AddComponent<Button>();
            go.AddComponent<ButtonTweenScale>().ScaleFactor = 0.8f;
            var data = new PointerEventData(null);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            // 0.2 s of engine time is enough for the tween to reach ScaleFactor; the check is to
            // three decimals.
            EngineLoop.Run(0.2f);
            Assert.Equal(0.8f, go.transform.localScale.x, 3);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            EngineLoop.Run(0.2f);
            Assert.Equal(Vector3.one, go.transform.localScale);
            // Once the button is not interactable, a press leaves the scale at one.
            button.interactable = false;
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            EngineLoop.Run(0.2f);
            Assert.Equal(Vector3.one, go.transform.localScale);
        }

        [Fact]
        public void ConsoleServerAndTestLogOnWakeAndStart()
        {
            Fresh();
            var logs = new List<string>();
            Application.LogCallback record = (text, _, type) => logs.Add(type + " " + text);
            Application.logMessageReceived += record;
            try
            {
                var go = new GameObject("debug");
                go.AddComponent<FlyingWormConsole3.ConsoleProRemoteServer>();
                go.AddComponent<Test>();
                // ConsoleProRemoteServer logs as soon as it is added, before any frame; the Test
                // component's messages appear only after EngineLoop.Step has run a frame.
                Assert.Equal(new[] { "Log Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it" }, logs);
                EngineLoop.Step();
                // GetRange skips the first entry, which was checked above, leaving the three
                // messages of that frame.
                Assert.Equal(new[] { "Log 123", "Warning 123", "Error 123" }, logs.GetRange(1, logs.Count - 1));
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
        }

        [Fact]
        public void BezierPathEndsAtTheEndPoint()
        {
            var path = Movie.MyUtils.BezierUtils.GetBeizerList(Vector3.zero, new Vector3(2, 4, 0), new Vector3(4, 0, 0), 4);
            Assert.Equal(4, path.Length);
            Assert.Equal(new Vector3(2, 2, 0), path[1]); // t = 0.5: P0/4 + P1/2 + P2/4
            Assert.Equal(new Vector3(4, 0, 0), path[3]);
        }

        [Fact]
        public void ArgumentsConvertValuesCastReferencesAndFallBackToDefaults()
        {
            // A long 5 converts to int, 1 converts to the enum value Monday, and text that is not
            // a number falls back to 0. A string asked for as a list gives null, an index past the
            // end gives the default, and an empty Arguments does the same.
            var args = new Arguments(new object[] { 5L, 1, "text", "not a number" });
            Assert.Equal(5, args.Get<int>(0));
            Assert.Equal(DayOfWeek.Monday, args.Get<DayOfWeek>(1));
            Assert.Equal("text", args.Get<string>(2));
            Assert.Equal(0, args.Get<int>(3));
            Assert.Null(args.Get<List<int>>(2));
            Assert.Equal(0f, args.Get<float>(9));
            Assert.Equal(0, new Arguments().Get<int>(0));
        }

        [Fact]
        public void ConfigTablesAnswerByKeyAndIndex()
        {
            Fresh();
            // Peach.Init loads the config tables that GetCfg reads.
            Peach.Init();
            Assert.Equal("JinTai", Peach.GetCfg<Task>().GetEntryByKey((int)TaskType.JinTai).Task);
            // A key with no entry gives null rather than throwing.
            Assert.Null(Peach.GetCfg<Task>().GetEntryByKey(99));
            Assert.Equal(3f, Peach.GetCfg<Task>().GetEntryByIndex(0).Reward);
            Assert.Equal(40, Peach.GetCfg<Money>().GetEntryByKey(17).Level);
            Assert.Equal(17, Peach.GetCfg<Money>().GetentryList().Count);
            var level = Peach.GetCfg<Level>().GetEntryByIndex(2);
            Assert.Equal((3, 30, 3), (level.Lever, level.Number, level.People));
            Assert.Equal(7, Peach.GetCfg<SignIn>().GetEntryCount());
            Assert.Equal(0.05f, Peach.GetCfg<SignIn>().GetEntryByIndex(6).Reward);
            Assert.Equal("海量红包", Peach.GetCfg<Turntable>().GetEntryByKey(8).Task);
            // Repeated GetCfg calls return the same table instance.
            Assert.Same(Peach.GetCfg<Turntable>(), Peach.GetCfg<Turntable>());
        }
    }
}
