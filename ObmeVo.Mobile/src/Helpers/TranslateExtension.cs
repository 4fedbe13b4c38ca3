/*
 * A XAML markup extension that returns the AppResources string for the key in Text, under
 * AppResources.Culture. A missing entry gives back the key itself, and a null key gives an empty
 * string.
 */
using System;
using ObmeVo.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Helpers
{
    /// <summary>
    /// {multi:Translate Key}: the key's text in AppResources.Culture.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }
    }
}
