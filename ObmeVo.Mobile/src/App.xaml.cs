/*
 * Sets up the app's language and media plugin at construction, then on start decides between the
 * main, tutorial and login screens from saved settings. A saved login restores the user and
 * refreshes it through an authenticated request, and any failure sends the user to the login page.
 */
using ObmeVo.Mobile.Pages;
using ObmeVo.Mobile.Resources;
using ObmeVo.Shared.Models.ResponseModels;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Pages;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;

namespace ObmeVo.Mobile
{
    public partial class App : Application
    {
        public App()
        {
            try
            {
                InitializeComponent();
            }
            catch (TypeInitializationException ex)
            {
                throw;
            }


            // Only the exact name "tr-TR" keeps the device culture; a bare "tr" or any other
            // culture falls back to English.
            if (CrossMultilingual.Current.DeviceCultureInfo.Name == "tr-TR")
            {
                AppResources.Culture = CrossMultilingual.Current.DeviceCultureInfo;
            }
            else
            {
                // Both the plugin and the resources culture are set, so they stay on the same
                // culture.
                CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");
                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
            }

            CrossMedia.Current.Initialize();
        }

        /// <summary>
        /// The screen is chosen before the first await, so a page is shown quickly and may later be
        /// replaced by LoginPage if the request fails.
        /// </summary>
        protected override async void OnStart()
        {
            AppCenter.Start("android={android-app-secret};" +
                         "ios={ios-app-secret};",
                         typeof(Analytics), typeof(Crashes));
            Analytics.TrackEvent("App Start");
            try
            {
                // Any value other than the string "true", null included, leads to the tutorial.
                if (Settings.IsLogin == "true")
                {
                    Constants.UserInfo = JsonConvert.DeserializeObject<LoginResponseModel>(Settings.UserInfo);
                    // The token is kept separately in Settings and put back onto the restored
                    // user.
                    Constants.UserInfo.Token = Settings.Token;
                    MainPage = new NavigationPage(new MainPage());
                }
                else
                {
                    MainPage = new NavigationPage(new TutorialView());
                }
                if (Constants.UserInfo != null)
                {

                    using (HttpClient client = new HttpClient())
                    {
                        try
                        {
                            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);

                            HttpResponseMessage cevap0 = await client.GetAsync($"{Constants.BASEURI}Auth/AddLoginLog");
                            string sonuc0 = await cevap0.Content.ReadAsStringAsync();
                            Constants.UserInfo = JsonConvert.DeserializeObject<LoginResponseModel>(sonuc0);
                            // The server response replaces the user, and the saved token is put
                            // back on it; if the response deserializes to null, this line throws
                            // and the catch shows the login page.
                            Constants.UserInfo.Token = Settings.Token;
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                            MainPage = new NavigationPage(new LoginPage());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                MainPage = new NavigationPage(new LoginPage());
            }

        }

        /// <summary>
        /// Sleep and resume do nothing; the session is checked only in OnStart.
        /// </summary>
        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
