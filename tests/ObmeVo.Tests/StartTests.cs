/*
 * Checks what a fresh app session shows on start: the tutorial on a first run, MainPage for a
 * saved login, and LoginPage once the saved token no longer refreshes. It reads and edits the
 * session's settings.json in its data directory.
 */
using System.IO;
using Xunit;

namespace ObmeVo.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly ServerFixture _server;

        public StartTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void Start_ShowsTheTutorialThenTheMainPageForASavedLoginAndTheLoginPageWhenItsRefreshFails()
        {
            // A new session without login starts on the tutorial.
            using var app = new AppSession(_server);
            Assert.StartsWith("== TutorialView", app.Do("show"));

            Assert.Contains("label TbFullName \"Ada Lovelace\"", app.RegisterAndLogIn(AppSession.NewEmail()));
            var restarted = app.Restart();
            Assert.Contains("== MainPage", restarted);

            var settings = Path.Combine(app.Data, "settings.json");
            // Prefixes the saved token string with "unknown", so "Token": "abc" becomes "Token":
            // "unknownabc". Restart then falls back to LoginPage.
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("\"Token\": \"", "\"Token\": \"unknown"));
            var refused = app.Restart();
            Assert.Contains("== LoginPage", refused);
        }

        [Fact]
        public void Tutorial_ShowsFivePagesThenTheLoginPage()
        {
            using var app = new AppSession(_server);
            // The label shown on each of the five pages, in order; tapping it moves to the next
            // page, whose image is tutorial_01 to tutorial_05.
            var seen = new[] { "TEAMWORKS", "STRAGEY", "TEAMWORKS", "STRAGEY", "START UP" };
            for (var i = 0; i < seen.Length; i++)
            {
                var screen = app.Do("show");
                Assert.Contains($"image tutorial_0{i + 1}", screen);
                Assert.Contains($"label \"{seen[i]}\"", screen);
                app.Do($"tap {seen[i]}");
            }
            Assert.StartsWith("== LoginPage", app.Do("show"));
            var settings = File.ReadAllText(Path.Combine(app.Data, "settings.json"));
            // Finishing the tutorial stores IsFirst as "true" and the default avatar yesil.
            Assert.Contains("\"IsFirst\": \"true\"", settings);
            Assert.Contains("\"PhotoAvatar\": \"yesil\"", settings);
        }
    }
}
