/*
 * Lets the user pick an avatar key, saves it in Settings.PhotoAvatar, closes this popup and
 * rebuilds the app root as a NavigationPage around a new MainPage. A tap saves right away; the
 * save button writes only a key that a tap has set and otherwise keeps the stored avatar.
 */
using System;
using ObmeVo.Mobile.Resources;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvatarChange : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Empty means no tap has chosen a key yet, which the save handler checks.
        /// </summary>
        string selectedImg = string.Empty;
        public AvatarChange()
        {
            InitializeComponent();
        }

        async void BuSaveAvatar_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(selectedImg))
            {
                Settings.PhotoAvatar = selectedImg;
            }
            await PopupNavigation.Instance.PopAsync(true);
            // Assigning MainPage drops the old navigation stack, so MainPage is built fresh after
            // the avatar is stored.
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }

        async void BuAvatar1_Tapped(object sender, EventArgs e)
        {
            TappedEventArgs values = (TappedEventArgs)e;
            // The tap's Parameter picks the key: "1", "2" and "3" give "pembe", "mavi" and
            // "turuncu", and any other value, such as "4", gives "yesil".
            if (values.Parameter.ToString() == "1")
                selectedImg = "pembe";
            else if (values.Parameter.ToString() == "2")
                selectedImg = "mavi";
            else if (values.Parameter.ToString() == "3")
                selectedImg = "turuncu";
            else
                selectedImg = "yesil";

            Settings.PhotoAvatar = selectedImg;

            await PopupNavigation.Instance.PopAsync(true);
            Application.Current.MainPage = new NavigationPage(new MainPage());
        }
    }
}
