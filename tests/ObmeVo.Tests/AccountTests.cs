/*
 * Drives the app through its account screens with typed commands and checks the printed screens,
 * alerts and saved settings against the shared test server. AppSession.Do runs its commands in
 * order and returns only the output printed since the previous call. Every test registers a fresh
 * address from NewEmail, so accounts made by other tests on the same server never clash.
 */
using System;
using System.IO;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The collection's fixture starts one server for all of its classes, and xUnit runs the
    /// classes of one collection one after another rather than in parallel.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        readonly ServerFixture _server;

        public AccountTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Taps through the tutorial and START UP without logging in, the same opening
        /// RegisterAndLogIn uses.
        /// </summary>
        AppSession AtLoginPage()
        {
            var app = new AppSession(_server);
            app.Do("tap TEAMWORKS", "tap STRAGEY", "tap TEAMWORKS", "tap STRAGEY", "tap START UP");
            return app;
        }

        [Fact]
        public void Register_CreatesTheUserAfterItsConsentText()
        {
            using var app = AtLoginPage();
            var email = AppSession.NewEmail();
            // Tapping the consent text opens a page of its own, and back must return to
            // RegisterPage before the fields are typed.
            app.Do("tap or sign up", "tap I have read and accept the privacy policy.");
            Assert.StartsWith("== SecretTextView", app.Do("show"));
            Assert.StartsWith("== RegisterPage", app.Do("back", "show"));

            // Alerts print as title | message | [buttons]; after OK the app should be on
            // LoginPage, and the new account must then reach MainPage.
            var done = app.Do("type TbFirstName Ada", "type TbLastName Lovelace", $"type TbEmail {email}", "type TbPassword pw1", "tap CBContact", "tap Sign up", "show");
            Assert.Contains("alert: Success | Done. | [OK]", done);
            Assert.Contains("== LoginPage", done);
            Assert.Contains("== MainPage", app.LogIn(email, "pw1"));
        }

        [Fact]
        public void Register_GivesAnAlertForAnEmptyFieldMissingConsentAndATakenEmail()
        {
            using var app = new AppSession(_server);
            var email = AppSession.NewEmail();
            // The address is registered first and the user signed out, so the later sign-up with
            // the same address hits the taken-email case.
            app.RegisterAndLogIn(email);
            app.Do("tap Settings", "tap Sign out", "tap or sign up");

            // Fields are filled in three steps so that each check fails for a different reason:
            // only the first name, then everything except the consent box, then all of it.
            Assert.Contains("| Please fill in every field. |", app.Do("type TbFirstName Ada", "tap Sign up"));
            app.Do("type TbLastName Lovelace", $"type TbEmail {email}", "type TbPassword pw1");
            Assert.Contains("| Please accept the privacy policy to sign up. |", app.Do("tap Sign up"));
            var taken = app.Do("tap CBContact", "tap Sign up", "show");
            Assert.Contains("alert: Error | This email is already registered. | [OK]", taken);
            Assert.Contains("== RegisterPage", taken);
        }

        [Fact]
        public void Login_SavesTheSessionAndGivesAlertsForAnEmptyFieldAndAWrongPassword()
        {
            using var app = new AppSession(_server);
            var email = AppSession.NewEmail();
            app.RegisterAndLogIn(email);
            app.Do("tap Settings", "tap Sign out");

            // Only the email is typed here, so the password is empty; Setting reads settings.json
            // directly from the session's data folder.
            Assert.Contains("| Please fill in every field. |", app.Do($"type TbEmail {email}", "tap Log in"));
            var wrong = app.LogIn(email, "wrong");
            Assert.Contains("| Something went wrong. Please try again. |", wrong);
            Assert.Contains("== LoginPage", wrong);
            Assert.Equal("false", app.Setting("IsLogin"));

            Assert.Contains("label TbFullName \"Ada Lovelace\"", app.LogIn(email, "pw1"));
            Assert.Equal("true", app.Setting("IsLogin"));
            // The saved user info should contain the same token string that was saved on its own.
            Assert.Contains(app.Setting("Token"), app.Setting("UserInfo"));
        }

        [Fact]
        public void ForgotPassword_SendsTheMailAndAlertsOnAnEmptyField()
        {
            using var app = new AppSession(_server);
            var email = AppSession.NewEmail();
            app.RegisterAndLogIn(email);
            app.Do("tap Settings", "tap Sign out", "tap Forgot password");

            Assert.Contains("| Please fill in every field. |", app.Do("tap Reset password"));
            // The server runs in this process and prints its mail line to Console; the writer is
            // swapped only around the reset call and restored in finally, so a failing step can't
            // leave later output captured.
            var console = Console.Out;
            var serverConsole = new StringWriter();
            Console.SetOut(serverConsole);
            string sent;
            try
            {
                sent = app.Do($"type TbEmail {email}", "tap Reset password", "show");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("alert: Success | We have sent you an email to reset your password. | [OK]", sent);
            Assert.Contains("== LoginPage", sent);
            Assert.Contains($"Mail to {email}", serverConsole.ToString());

            app.Do("tap Forgot password", $"type TbEmail {email}");
            // The form is filled before going offline, so only the reset request meets the
            // unreachable address; the output must show an error alert and no crash line.
            app.GoOffline();
            var offline = app.Do("tap Reset password", "show");
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", offline);
            Assert.DoesNotContain("crash:", offline);
        }

        [Fact]
        public void ChangePassword_ChangesItSoTheNewOneLogsIn()
        {
            using var app = new AppSession(_server);
            var email = AppSession.NewEmail();
            app.RegisterAndLogIn(email);
            var changed = app.Do("tap TbFullName", "tap Change password", "type ENOldPassword pw1", "type EntNewPassword pw2",
                "type EntAgainNewPassword pw2", "tap Save", "show");
            Assert.Contains("alert: Success | Done. | [OK]", changed);
            Assert.Contains("== ProfilePage", changed);

            app.Do("back", "tap Settings", "tap Sign out");
            Assert.Contains("== LoginPage", app.LogIn(email, "pw1"));
            Assert.Contains("== MainPage", app.LogIn(email, "pw2"));
        }

        [Fact]
        public void ChangePassword_AlertsOnAWrongOldPasswordAndAnEmptyField()
        {
            using var app = new AppSession(_server);
            var email = AppSession.NewEmail();
            app.RegisterAndLogIn(email);
            app.Do("tap TbFullName", "tap Change password");

            // Only the old password is typed, so both new ones are empty; the alert must appear
            // and the page must stay open.
            var empty = app.Do("type ENOldPassword pw1", "tap Save", "show");
            Assert.Contains("| Please fill in every field. |", empty);
            Assert.Contains("== ChangePasswordPage", empty);
            var wrong = app.Do("type ENOldPassword nope", "type EntNewPassword pw2", "type EntAgainNewPassword pw2", "tap Save");
            Assert.Contains("| Something went wrong. Please try again. |", wrong);
            app.Do("back", "tap Settings", "tap Sign out");
            // Logging in with pw1 after the failed change shows that the password was left as it
            // was.
            Assert.Contains("== MainPage", app.LogIn(email, "pw1"));

            app.Do("tap TbFullName", "tap Change password", "type ENOldPassword pw1", "type EntNewPassword pw2", "type EntAgainNewPassword pw2");
            app.GoOffline();
            var offline = app.Do("tap Save", "show");
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", offline);
            Assert.DoesNotContain("crash:", offline);
        }
    }
}
