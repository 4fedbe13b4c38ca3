/*
 * Checks the profile, package and settings pages of a logged-in session by scripting taps and
 * typing through AppSession.Do and reading the text it returns. Values that must persist are
 * checked after Restart or through the session's stored settings, and purchase results are read
 * from the static Constants.UserInfo. The store price shown in the package list is set through
 * CrossInAppBilling.Store.Prices before the list is opened.
 */
using ObmeVo.Mobile.Pages;
using Plugin.InAppBilling;
using Xunit;

namespace ObmeVo.Tests
{
    [Collection("App")]
    public class ProfileTests
    {
        readonly ServerFixture _server;

        public ProfileTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void Profile_SavesTitleAndPhoneAndAvatarAndOpensItsLinks()
        {
            using var app = AppSession.LoggedIn(_server);
            var profile = app.Do("tap TbFullName", "show");
            Assert.Contains("label TbFullName \"Ada Lovelace\"", profile);
            Assert.Contains("label TbPackageName \"You can tap here to buy a package.\"", profile);

            // Types a phone number and a profession on the profile and saves them; Restart then
            // checks that both survive a new start.
            Assert.Contains("alert: Success | Done. | [OK]", app.Do("tap TbFullName", "type TbPhone 5551234567", "type TbTitle2 Engineer", "tap Save"));
            app.Restart();
            var saved = app.Do("tap TbFullName", "show");
            // The phone entry shows the stored digits split by the 5XX-XXX-XX-XX mask, so
            // 5551234567 reads 555-123-45-67.
            Assert.Contains("entry TbPhone (5XX-XXX-XX-XX): 555-123-45-67", saved);
            Assert.Contains("entry TbTitle2 (Profession): Engineer", saved);

            Assert.StartsWith("== popup AvatarChange", app.Do("tap ImgProfileImg", "show"));
            // Picking mavi in the avatar popup returns to MainPage with that avatar.
            var main = app.Do("tap mavi", "show");
            Assert.StartsWith("== MainPage", main);
            Assert.Contains("image ImgProfileImg mavi", main);

            Assert.StartsWith("== PackagesPage", app.Do("tap TbFullName", "tap TbPackageName", "show"));
            Assert.StartsWith("== ChangePasswordPage", app.Do("back", "tap Change password", "show"));
            Assert.StartsWith("== SecretTextView", app.Do("back", "tap Privacy policy", "show"));
            Assert.StartsWith("== DistanceSalesContactText", app.Do("back", "tap Distance sales contract", "show"));
            // BuExit leads to LoginPage and stores "false" under the IsLogin setting.
            Assert.StartsWith("== LoginPage", app.Do("back", "tap BuExit", "show"));
            Assert.Equal("false", app.Setting("IsLogin"));
        }

        [Fact]
        public void Packages_ShowsPersonalPackagesAndAPaidPurchaseAddsCredit()
        {
            using var app = AppSession.LoggedIn(_server);
            var list = app.Do("tap TbFullName", "tap TbPackageName", "show");
            // The regex requires the labels in this exact order, with only whitespace between
            // them.
            Assert.Matches("label \"Starter\"\\s+label \"Standard\"\\s+label \"Plus\"\\s+label \"My package\"", list);
            Assert.DoesNotContain("Business", list);
            Assert.Contains("label TbPackageStatus \"Package not found.\"", list);

            // Buying Standard raises the credit to 15, makes Take a photo open CategoriesPage, and
            // turns the package status to 15/15.
            var bought = app.BuyPackage("Standard");
            Assert.DoesNotContain("alert:", bought);
            Assert.Equal(15, Constants.UserInfo.Credit);
            Assert.StartsWith("== CategoriesPage", app.Do("tap Take a photo", "show"));
            Assert.Contains("label TbPackageStatus \"15/15\"", app.Do("back", "tap TbFullName", "tap TbPackageName", "show"));
        }

        [Fact]
        public void Packages_ShowStorePricesAndAnUnpaidPurchaseGivesNoCredit()
        {
            using var app = AppSession.LoggedIn(_server);
            // The price set under key "2" appears right after the Standard label, so it has to be
            // set before the list is opened.
            CrossInAppBilling.Store.Prices["2"] = "₺29,99";
            Assert.Matches("label \"Standard\"\\s+label \"₺29,99\"", app.Do("tap TbFullName", "tap TbPackageName", "show"));

            // This purchase of Standard leaves credit at 0 and Package null, so Take a photo still
            // opens the popup.
            var unpaid = app.Do("tap Standard", "show");
            Assert.Contains("alert: Error | The payment did not go through. | [OK]", unpaid);
            Assert.Equal(0, Constants.UserInfo.Credit);
            Assert.Null(Constants.UserInfo.Package);
            Assert.StartsWith("== popup CropEnterPopupPage", app.Do("tap Take a photo", "show"));
        }

        [Fact]
        public void Settings_SwitchesTheLanguageAndLogsOut()
        {
            using var app = AppSession.LoggedIn(_server);
            // Picking Turkish returns to MainPage, with its labels and later pages in Turkish.
            var turkish = app.Do("tap Settings", "pick PicLanguage Turkish", "show");
            Assert.StartsWith("== MainPage", turkish);
            Assert.Contains("label \"Fotoğraf çek\"", turkish);
            Assert.Contains("button BuSave \"Kaydet\"", app.Do("tap TbFullName", "show"));

            // The Settings link now carries its Turkish label, so it is tapped by that text.
            var english = app.Do("back", "tap Ayarlar", "pick PicLanguage English", "show");
            Assert.Contains("label \"Take a photo\"", english);

            Assert.StartsWith("== LoginPage", app.Do("tap Settings", "tap Sign out", "show"));
            // After Sign out, a restart does not reach MainPage.
            Assert.DoesNotContain("== MainPage", app.Restart());
        }
    }
}
