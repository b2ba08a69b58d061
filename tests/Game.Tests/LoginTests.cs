/*
 * Tests login through the player process. The first session logs in, loads the main page and keeps
 * its token in the data folder, and a second session on that folder starts without a new login.
 * With no server, the game shows its error toasts and stays on the loading page.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        public const string Start = "click UIRoot/Canvas_Default/UILoading/BtnStartGame";

        [Fact]
        public void LogsInAndLoadsTheMainSceneThenReusesTheToken()
        {
            using var server = GameServer.Server.Start();
            string dir;
            using (var game = new GameSession(server))
            {
                dir = game.DataDir;
                game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton", Start); // while the login begun on awake runs
                Assert.Matches("正在加载...[1-9][0-9]?%", game.WaitFor("正在加载..."));
                var screen = game.Run("wait 3");
                Assert.Contains("page Canvas_Default/UIMain", screen);
                Assert.DoesNotContain("UILoading", screen);
            }
            // /api/current_time is filtered out, so only the order of the other requests is
            // compared.
            Assert.Equal(new[] { "/api/user/login", "/api/info", "/api/config" },
                server.Log.Select(l => l.Split(' ')[0]).Where(p => p != "/api/current_time"));
            using (var again = new GameSession(server, dir))
                Assert.Contains("page Canvas_Default/UIMain", again.Run("wait 2", Start, "wait 3"));
            // A single login across both sessions shows that the second session reused the saved
            // token.
            Assert.Single(server.Log, l => l.Contains("/api/user/login"));
        }

        [Fact]
        public void ServerDownToastsAndStaysOnLoading()
        {
            using var game = new GameSession(serverDown: true);
            game.Run("click UIRoot/Canvas_Popup/UIPrivacyPopup/ui/agreeButton");
            game.WaitFor("连接服务器失败，请检查网络连接");
            game.Run("wait 3", Start);
            var screen = game.WaitFor("获取玩家信息失败，请点击重试!");
            Assert.Contains("page Canvas_Default/UILoading", screen);
            Assert.DoesNotContain("UIMain", screen);
        }
    }
}
