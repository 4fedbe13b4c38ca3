/*
 * Settings screen that lets the user go back, switch the app language between English and Turkish,
 * or log out. Changing language and logging out both replace the application's main page with a
 * new navigation stack, which drops the current pages. The HTTP client gets a JSON Accept header
 * and a bearer token at construction.
 */
using System;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using ObmeVo.Shared.Models;
using ObmeVo.Mobile;
using Newtonsoft.Json;
using Plugin.Multilingual;
using ObmeVo.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        HttpClient _client;

        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = this;

            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The token is read once here, so a token changed later is not used by this client.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);

        }

        private async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void PicLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (PicLanguage.SelectedItem == null)
                    return;

                var val = PicLanguage.SelectedItem.ToString();
                // Selecting the "->" item changes nothing.
                if (val == "->")
                    return;

                // Any selection other than "English" switches to Turkish.
                if (val == "English")
                {
                    if (CrossMultilingual.Current.CurrentCultureInfo.Name != "en")
                    {
                        CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");
                        AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                    }
                }
                else
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("tr");
                    AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                }

                // Runs even when English was already current, so the UI is rebuilt and strings
                // reload from AppResources in the selected culture.
                Application.Current.MainPage = new NavigationPage(new MainPage());
            }
            catch (Exception ex)
            {
                // After reporting the error, the app still returns to the main page.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);

                Application.Current.MainPage = new NavigationPage(new MainPage());
            }
        }

        private void BuLogout_Clicked(object sender, EventArgs e)
        {
            // The login flag is stored as the string "false", not a bool.
            Settings.IsLogin = "false";

            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
