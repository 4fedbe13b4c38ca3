/*
 * Page that asks the server to start a password reset for an entered email address. The reset
 * handler shows a busy animation, posts the email as JSON to the forgot-password endpoint, and on
 * success shows an alert and returns to the previous page. Empty input, a failed status or any
 * exception shows an error alert instead.
 */
using ObmeVo.Mobile.Resources;
using System;
using System.Net.Http;
using System.Text;
using ObmeVo.Shared.Models.RequestModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPassword : ContentPage
    {
        HttpClient client;
        public ForgotPassword()
        {
            InitializeComponent();
            // Instanțierea clientului HTTP
            BindingContext = this;
            client = new HttpClient();
        }

        async void BuReset_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            AnimationView.Play();
            try
            {
                // Only null or empty text is rejected, so whitespace-only input is still sent.
                if (!String.IsNullOrEmpty(TbEmail.Text))
                {

                    // Resolves to the shared base URI followed by Auth/ForgotPassword.
                    var uri = new Uri(string.Format(Constants.BASEURI + "Auth/ForgotPassword", string.Empty));
                    var content = new StringContent(JsonConvert.SerializeObject(new ForgotPasswordRequestModel() { Email = TbEmail.Text }), Encoding.UTF8, "application/json");

                    // Only the status code is checked; the response body is never read. A thrown
                    // network error shows the error alert below.
                    if ((await client.PostAsync(uri, content)).IsSuccessStatusCode)
                    {
                        await DisplayAlert(AppResources.SuccessTitle, AppResources.WarningMail, AppResources.OkText);
                        await Navigation.PopAsync();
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
            }
            catch
            {
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }
            // Runs on every path, because the catch swallows exceptions; after a success it runs
            // once the page has already been popped.
            AnimationView.Pause();
            IsBusy = false;
        }

        async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
