/*
 * Checks two helpers used by the app's layouts: the card-number converters, which pick a value
 * from the number's leading digits, and the translate extension, which looks up a key in the
 * current resource culture.
 */
using System.Globalization;
using ObmeVo.Mobile.Converters;
using ObmeVo.Mobile.Helpers;
using ObmeVo.Mobile.Resources;
using Xamarin.Forms;
using Xunit;

namespace ObmeVo.Tests
{
    [Collection("App")]
    public class AppRulesTests
    {
        [Fact]
        public void CardConverters_TellTheNetworkByLeadingDigits()
        {
            var images = new CardNumberToImageConverter
            {
                Amex = "amex", Dinners = "diners", Discover = "discover", JCB = "jcb",
                MasterCard = "mastercard", NotRecognized = "none", Visa = "visa"
            };
            // Converts a number to an image source and reads back its file name, so each expected
            // string is one of the names set above.
            string Image(string number) => ((FileImageSource)images.Convert(number, typeof(ImageSource), null, CultureInfo.InvariantCulture)).File;

            Assert.Equal("visa", Image("4111 1111 1111 1111"));
            Assert.Equal("mastercard", Image("5401341234567890"));
            Assert.Equal("mastercard", Image("2221000000000009"));
            Assert.Equal("amex", Image("378282246310005"));
            Assert.Equal("diners", Image("30569309025904"));
            Assert.Equal("discover", Image("6011111111111117"));
            Assert.Equal("jcb", Image("3530111333300000"));
            // Unknown digits, null and non-digit text all fall through to NotRecognized.
            Assert.Equal("none", Image("9999"));
            Assert.Equal("none", Image(null));
            Assert.Equal("none", Image("abcd"));

            var colors = new CardNumberToColorConverter { Visa = Color.Blue, NotRecognized = Color.Gray };
            // Only Visa and NotRecognized are set here; four digits are enough to pick Visa, and
            // an empty string gives NotRecognized.
            Assert.Equal(Color.Blue, colors.Convert("4111", typeof(Color), null, CultureInfo.InvariantCulture));
            Assert.Equal(Color.Gray, colors.Convert("", typeof(Color), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void TranslateExtension_GivesTheKeysTextInTheCulture()
        {
            // AppResources.Culture is static and shared across the collection, so it is restored
            // in finally even when an assertion fails.
            var previous = AppResources.Culture;
            try
            {
                AppResources.Culture = new CultureInfo("en");
                Assert.Equal("Save", new TranslateExtension { Text = "Save" }.ProvideValue(null));
                AppResources.Culture = new CultureInfo("tr");
                Assert.Equal("Kaydet", new TranslateExtension { Text = "Save" }.ProvideValue(null));
                Assert.Equal("Kaydet", AppResources.Save);
            }
            finally
            {
                AppResources.Culture = previous;
            }
        }
    }
}
