/*
 * Signs a user in by posting the entered email and password as JSON to the Auth/Login endpoint
 * under Constants.BASEURI. On success it stores the returned token and user info in Settings and
 * Constants, then replaces the app's main page with MainPage. Exceptions are reported to Crashes
 * and shown as an alert. The register and forgot-password handlers push their pages onto the
 * navigation stack.
 */
using ObmeVo.Mobile.Resources;
using ObmeVo.Shared.Models.ResponseModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObmeVo.Shared.Models.RequestModels;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        HttpClient _client;
        public LoginPage()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this page's own properties.
            BindingContext = this;
            _client = new HttpClient();
        }

        private async void BuLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                this.IsBusy = true;
                var requestUrl = new Uri(string.Format(Constants.BASEURI + "Auth/Login", string.Empty));
                // Both fields must be non-empty; text made only of whitespace still passes.
                if (!string.IsNullOrEmpty(TbEmail.Text) && !string.IsNullOrEmpty(TbPassword.Text))
                {
                    var jsonContent = new StringContent(JsonConvert.SerializeObject(new LoginRequestModel { Email = TbEmail.Text, Password = TbPassword.Text }), Encoding.UTF8, "application/json");
                    var postResult = await _client.PostAsync(requestUrl, jsonContent);
                    // A 401 swaps in a fresh LoginPage, and because 401 is not a success code, the
                    // error alert below still shows.
                    if (postResult.StatusCode == HttpStatusCode.Unauthorized)
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    if (postResult.IsSuccessStatusCode)
                    {
                        var res = JsonConvert.DeserializeObject<LoginResponseModel>(await postResult.Content.ReadAsStringAsync());
                        Settings.Token = res.Token;
                        // The whole response is kept as JSON in Settings, while Constants.UserInfo
                        // holds the live object for this run.
                        Settings.UserInfo = JsonConvert.SerializeObject(res);
                        Settings.IsLogin = "true";
                        Constants.UserInfo = res;
                        Application.Current.MainPage = new NavigationPage(new MainPage());
                    }
                    else
                    {
                        await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
                    }
                }
                else
                {
                    await DisplayAlert(AppResources.ErrorTitle, AppResources.TextLenghtX, AppResources.OkText);
                }
                // IsBusy is cleared here and in the catch, so it resets whether the request
                // finishes or throws.
                this.IsBusy = false;
            }
            catch (Exception ex)
            {
                this.IsBusy = false;
                Crashes.TrackError(ex);
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }
        }

        async void BuRegister_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new RegisterPage());
        }

        async void BuForgot_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ForgotPassword());
        }
    }
}
