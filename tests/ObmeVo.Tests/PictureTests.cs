/*
 * Drives a logged-in app session with scripted commands through AppSession.Do and asserts on the
 * text each call returns. The tests cover the main page, the crop flow with its credit count, the
 * records grid and detail page, and saving on a picked background colour. Each test opens its own
 * session, seeded with the generated photo where a picture is needed, and buys a package when
 * credits are spent. Failures are forced by pointing the static Constants.BASEURI at a bad path,
 * by changing server data through a side HttpClient, or with GoOffline.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using ObmeVo.Mobile.Pages;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using SkiaSharp;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The "App" collection hands every class in it the same ServerFixture, and xunit runs the
    /// tests of one collection one at a time, which matters because the tests write static
    /// Constants.
    /// </summary>
    [Collection("App")]
    public class PictureTests
    {
        readonly ServerFixture _server;

        public PictureTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// A 40x20 photo whose left half is transparent and right half green.
        /// </summary>
        static string Photo()
        {
            // CreateTempSubdirectory makes a new directory on each call, so every test gets its
            // own file even though all of them are named photo.png.
            var path = Path.Combine(Directory.CreateTempSubdirectory("photo-").FullName, "photo.png");
            // Unpremul keeps the transparent left half at zero alpha with its colour unscaled, so
            // the background test can tell it apart from the green half.
            using var bitmap = new SKBitmap(new SKImageInfo(40, 20, SKColorType.Rgba8888, SKAlphaType.Unpremul));
            for (var x = 0; x < 40; x++)
                for (var y = 0; y < 20; y++)
                    bitmap.SetPixel(x, y, x < 20 ? SKColors.Transparent : SKColors.Green);
            // PNG keeps the alpha channel, which the background-change test needs to fill the left
            // half with the picked colour.
            using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(path, data.ToArray());
            return path;
        }

        static string[] Media(string screen) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("image http")).Select(l => l.Substring(6)).ToArray();

        [Fact]
        public void MainPage_ShowsTheUserAsksForTheCameraAndOpensEachTile()
        {
            using var app = AppSession.LoggedIn(_server);
            var main = app.Do("tap TbFullName", "type TbTitle2 Engineer", "tap Save", "show");
            Assert.Contains("label TbFullName \"Ada Lovelace\"", main);
            Assert.Contains("label TbTitle \"Engineer\"", main);
            Assert.Contains("image ImgProfileImg yesil", main);
            // The permission is read synchronously from the plugin's static Current once the main
            // page has loaded.
            Assert.Equal(PermissionStatus.Granted, CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera).Result);

            // No package has been bought in this test, so Take a photo opens CropEnterPopupPage
            // instead of the categories page that ProfileTests sees after a purchase.
            Assert.StartsWith("== popup CropEnterPopupPage", app.Do("tap Take a photo", "show"));
            Assert.StartsWith("== MainPage", app.Do("tap OK", "show"));
            Assert.StartsWith("== RecordsPage", app.Do("tap My records", "show"));
            // Each "back" returns to MainPage before the next link is tapped.
            Assert.StartsWith("== ProfilePage", app.Do("back", "tap TbFullName", "show"));
            Assert.StartsWith("== SettingsPage", app.Do("back", "tap Settings", "show"));
        }

        [Fact]
        public void Crop_TakesAndPicksPhotosCountsCreditsAndSavesTheResult()
        {
            using var app = AppSession.LoggedIn(_server, Photo());
            app.BuyPackage("Starter");
            // Opens the category and leaves it twice; the next check still reads 5/5, so only
            // opening a category spends no credit.
            app.Do("tap Take a photo", "tap Electronics", "back", "back");
            Assert.Contains("label TbPackageDetail \"Crop - 5/5\"", app.Do("tap Take a photo", "tap Electronics", "show"));

            Assert.StartsWith("== popup PositiveAndNegativePage", app.Do("tap Camera", "back", "show"));
            // Save stores one PNG in the session's album, and the count is still 5/5 until
            // positive is tapped.
            Assert.Contains("alert: Success | The picture was saved. | [OK]", app.Do("tap Save"));
            Assert.Single(Directory.GetFiles(app.Album, "*.png"));
            // The label shows package size over credits left: Starter starts at 5/5, positive
            // takes it to 5/4, and negative on the next line takes it to 5/3.
            Assert.Contains("label TbPackageDetail \"Crop - 5/4\"", app.Do("tap positive", "show"));

            Assert.StartsWith("== popup PositiveAndNegativePage", app.Do("tap Gallery", "show"));
            Assert.Contains("label TbPackageDetail \"Crop - 5/3\"", app.Do("tap negative", "show"));
            // Because Media counts only http images, Single here counts the records listed on the
            // server.
            Assert.Single(Media(app.Do("back", "back", "tap My records", "show")));
        }

        [Fact]
        public void Crop_WithoutAPackageOrAPhotoGoesBackWithItsAlert()
        {
            using var app = AppSession.LoggedIn(_server);
            app.BuyPackage("Starter");
            // The session was started without Photo(), so the Camera tap alerts and the flow falls
            // back to MainPage.
            var noPhoto = app.Do("tap Take a photo", "tap Electronics", "tap Camera", "show");
            Assert.Contains("alert: No Camera | :( No camera available. | [OK]", noPhoto);
            Assert.Contains("== MainPage", noPhoto);

            app.Do("tap Take a photo");
            // Clearing the static package after Take a photo and before Electronics sends the
            // category tap down its no-package branch.
            Constants.UserInfo.Package = null;
            var noPackage = app.Do("tap Electronics", "show");
            Assert.Contains("alert: Warning | Please buy a package first. | [OK]", noPackage);
            Assert.Contains("== MainPage", noPackage);
        }

        [Fact]
        public void Crop_KeepsTheUserAndAlertsWhenTheServerFails()
        {
            using var app = AppSession.LoggedIn(_server, Photo());
            app.BuyPackage("Starter");
            app.Do("tap Take a photo", "tap Electronics", "tap Camera");
            // A base URI under a missing path makes the server calls fail. The local save still
            // reports success, the credit stays at 5/5, and nothing crashes.
            Constants.BASEURI = _server.Api + "missing/";
            var refused = app.Do("tap Save", "tap positive", "show");
            Assert.Contains("alert: Success | The picture was saved. | [OK]", refused);
            Assert.Contains("label TbPackageDetail \"Crop - 5/5\"", refused);
            Assert.DoesNotContain("crash:", refused);

            // Restores the real base URI before the next crop is started.
            Constants.BASEURI = _server.Api;
            app.Do("tap Gallery");
            using var client = app.Client();
            // The request goes through a separate client from app.Client() and must return a
            // success status. After it, Save on the open crop shows the generic error alert.
            client.GetAsync(_server.Api + "User/DeleteMe/0").Result.EnsureSuccessStatusCode();
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", app.Do("tap Save"));

            app.GoOffline();
            // With the session offline, tapping positive and then Gallery alerts and ends on
            // MainPage.
            var offline = app.Do("tap positive", "tap Gallery", "show");
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", offline);
            Assert.Contains("== MainPage", offline);
            Assert.DoesNotContain("crash:", offline);
        }

        [Fact]
        public void Records_ShowTheCropsAndTheDetailSavesShowsAndDeletesOne()
        {
            using var app = AppSession.LoggedIn(_server, Photo());
            app.BuyPackage("Starter");
            // Makes two crops, one from Camera and one from Gallery, each confirmed with positive,
            // then goes back twice to MainPage.
            app.Do("tap Take a photo", "tap Electronics", "tap Camera", "tap positive", "tap Gallery", "tap positive", "back", "back");
            var grid = Media(app.Do("tap My records", "show"));
            Assert.Equal(2, grid.Length);

            // Tapping a grid URL opens its detail page, where the Viewer image shows that same
            // URL.
            var detail = app.Do($"tap {grid[1]}", "show");
            Assert.StartsWith("== RecordDetailPage", detail);
            Assert.Contains($"image Viewer {grid[1]}", detail);
            Assert.Contains($"label \"{grid[1]}\"", app.Do("tap Viewer", "show"));
            Assert.Contains("alert: Success | The picture was saved to your album. | [OK]", app.Do("tap Action", "tap Save"));
            Assert.Single(Directory.GetFiles(app.Album, "*.png"));

            Assert.StartsWith("== popup DeletePopupPage", app.Do("tap Delete", "show"));
            // No keeps the record, so the grid still lists both after going back.
            Assert.Equal(2, Media(app.Do("tap No", "back", "show")).Length);
            app.Do($"tap {grid[1]}", "tap Delete", "tap Yes");
            // The detail page stays open after the deletion, so Save now fails with the error
            // alert.
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", app.Do("tap Save"));
            Assert.Equal(new[] { grid[0] }, Media(app.Do("back", "show")));

            // Returns to MainPage before going offline, so My records is opened while offline.
            app.Do("back");
            app.GoOffline();
            var offline = app.Do("tap My records", "show");
            Assert.Contains("alert: Error | Something went wrong. Please try again. | [OK]", offline);
            Assert.DoesNotContain("crash:", offline);
        }

        [Fact]
        public void Records_AlertAtTheLimitOf25()
        {
            using var app = AppSession.LoggedIn(_server, Photo());
            app.BuyPackage("Plus");
            using var client = app.Client();
            // Posts 24 uploads straight to User/AddMedia in the image_file field. With the crop
            // the app makes below, the total is 25: the grid shows no alert at 24 and the limit
            // alert at 25.
            for (var i = 0; i < 24; i++)
            {
                using var content = new MultipartFormDataContent { { new ByteArrayContent(File.ReadAllBytes(app.Photo)), "image_file", "file.png" } };
                client.PostAsync(_server.Api + "User/AddMedia", content).Result.EnsureSuccessStatusCode();
            }
            Assert.DoesNotContain("alert:", app.Do("tap My records"));
            var full = app.Do("back", "tap Take a photo", "tap Electronics", "tap Camera", "tap positive", "back", "back", "tap My records");
            Assert.Contains("alert: Success | You have reached the limit of 25 pictures. Delete some to make room. | [OK]", full);
        }

        [Fact]
        public void BackgroundChange_PutsThePictureOnThePickedColour()
        {
            using var app = AppSession.LoggedIn(_server, Photo());
            app.BuyPackage("Starter");
            app.Do("tap Take a photo", "tap Electronics", "tap Camera", "tap positive", "back", "back");
            var media = Media(app.Do("tap My records", "show"))[0];
            // Opens the single record, chooses the background option and types #FF0000 into
            // coloPic before saving.
            var saved = app.Do($"tap {media}", "tap Save with a background", "type coloPic #FF0000", "tap Save");
            Assert.Contains("alert: Success | The picture was saved to your album. | [OK]", saved);

            using var png = SKBitmap.Decode(Directory.GetFiles(app.Album, "*.png").Single());
            // The saved file keeps the 40x20 size. Pixel (5,5) lies in the transparent half and
            // becomes red, and (30,5) stays green.
            Assert.Equal((40, 20), (png.Width, png.Height));
            Assert.Equal(SKColors.Red, png.GetPixel(5, 5));
            Assert.Equal(SKColors.Green, png.GetPixel(30, 5));

            using var client = app.Client();
            // The record id is the last path segment of the URL, so ".../m/7" gives "7". Removing
            // it leaves the background page open, and the next Save gets the processing error.
            client.GetAsync(_server.Api + "User/RemoveMediaById/" + media.Split('/').Last()).Result.EnsureSuccessStatusCode();
            Assert.Contains("alert: Error | The picture could not be processed. | [OK]", app.Do("tap Save"));
        }
    }
}
