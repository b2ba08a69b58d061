/*
 * Checks that a restarted GameSession on the same DataDir brings back the saved state. The first
 * session claims steps and spins the wheel once. The second must skip the privacy popup and show
 * the same lines for steps, task cards, wheel spins and bombs.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class SavedStateTests
    {
        const string Main = "click UIRoot/Canvas_Default/UIMain/";

        // The lines that saved data drives: steps, task cards, wheel spins, bombs.
        static string[] Kept(string screen) => screen.Split('\n').Where(l =>
            l.Contains("TxtCanUsedStep") || l.Contains("UITask/") || l.Contains("freeCountText") || l.Contains("TxtBmobCount")).ToArray();

        [Fact]
        public void StepsTasksAndWheelSpinsAreKeptAcrossARestart()
        {
            using var server = GameServer.Server.Start();
            string dir, before;
            using (var game = new GameSession(server))
            {
                dir = game.DataDir;
                game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", "wait 2", LoginTests.Start, "wait 5");
                before = game.Run(Main + "top/step/BtnGetStep", "wait 1", "click UIRoot/Canvas_Popup/UIPopup1/ui/buttonAD", "wait 1",
                    Main + "left/BtnWheel", "wait 1", "click UIRoot/Canvas_Popup/UIWheel/ui/playBtn", "wait 8");
            }
            // These asserts make sure the first session really changed the steps, used one wheel
            // spin and showed a task card, so the comparison means something.
            Assert.DoesNotContain("TxtCanUsedStep: 30", before);
            Assert.Contains("剩余9次", before);
            Assert.Contains(before.Split('\n'), l => l.Contains("TxtNotMeetNumber"));
            using var again = new GameSession(server, dir);
            var after = again.Run("wait 1", LoginTests.Start, "wait 5", Main + "left/BtnWheel", "wait 1");
            Assert.DoesNotContain("UIPrivacyPopup", after);
            Assert.Equal(Kept(before), Kept(after));
        }
    }
}
