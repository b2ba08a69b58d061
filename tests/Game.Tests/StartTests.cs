/*
 * Checks the privacy popup: it appears over the loading page on first start, refusing does not
 * dismiss it, its buttons open the agreement and privacy pages, and agreeing closes it. It is not
 * shown again when a second session reuses the same data directory and server.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        const string Popup = "UIRoot/Canvas_Popup/UIPrivacyPopup/ui/";

        [Fact]
        public void PrivacyPopupAskedUntilAgreed()
        {
            using var server = GameServer.Server.Start();
            string dir;
            using (var game = new GameSession(server))
            {
                dir = game.DataDir;
                var screen = game.Run("wait 1");
                Assert.Contains("page Canvas_Default/UILoading", screen);
                Assert.Contains("page Canvas_Popup/UIPrivacyPopup", screen);
                screen = game.Run("click " + Popup + "disagreeButton", "wait 0.5");
                // Refusing only shows the notice that agreement is needed; the popup's buttons are
                // still clicked next.
                Assert.Contains("您需要同意授权，才能继续使用本APP", screen);
                screen = game.Run("click " + Popup + "termButton", "click " + Popup + "privacyButton", "click " + Popup + "agreeButton", "wait 0.5");
                Assert.Contains("device: OpenURL https://app-legal.example/prod/static/user-agreement.html", screen);
                Assert.Contains("device: OpenURL https://app-legal.example/prod/static/privacy-policy.html", screen);
                Assert.DoesNotContain("UIPrivacyPopup", screen);
            }
            // Same data directory: the earlier agreement is kept, so loading proceeds without the
            // popup.
            using (var again = new GameSession(server, dir))
            {
                var screen = again.Run("wait 1");
                Assert.Contains("page Canvas_Default/UILoading", screen);
                Assert.DoesNotContain("UIPrivacyPopup", screen);
            }
        }
    }
}
