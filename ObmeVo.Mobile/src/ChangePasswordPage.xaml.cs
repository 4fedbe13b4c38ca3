/*
 * Lets the user change their password. On construction it prepares an HTTP client that sends the
 * stored bearer token. On save it posts the old password and both new-password entries as JSON to
 * the auth endpoint, reports the result with an alert, and sets the busy flag for the duration.
 * The back button just pops the page.
 */
using ObmeVo.Shared.Models.RequestModels;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {

        /// <summary>
        /// The token is copied into the headers once per page instance, so a token changed later is
        /// not seen by this client.
        /// </summary>
        HttpClient _client;
        public ChangePasswordPage()
        {
            InitializeComponent();
            BindingContext = this;

            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);

        }
        async void BuBack_Tapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }
        async void BuSave_Tapped(System.Object sender, System.EventArgs e)
        {
            IsBusy = true;

            try
            {
                Uri uri = new Uri(string.Format(Constants.BASEURI + "Auth/ChangePassword", string.Empty));

                // All three entries must be non-empty. Whether the two new entries match is not
                // checked here; both are sent in the request.
                if (!string.IsNullOrEmpty(ENOldPassword.Text) && !string.IsNullOrEmpty(EntNewPassword.Text) && !string.IsNullOrEmpty(EntAgainNewPassword.Text))
                {
                    StringContent content = new StringContent(JsonConvert.SerializeObject(new ChangePasswordRequestModel()
                    {
                        Password=ENOldPassword.Text,
                        NewPassword=EntNewPassword.Text,
                        AgainNewPassword=EntAgainNewPassword.Text
                    }), Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await _client.PostAsync(uri, content);
                    if (response.IsSuccessStatusCode)
                    {
                        await DisplayAlert(Mobile.Resources.AppResources.SuccessTitle, Mobile.Resources.AppResources.SuccessMessage, Mobile.Resources.AppResources.OkText);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // A rejected request also closes the page, so retrying means reopening it.
                        await DisplayAlert(Mobile.Resources.AppResources.ErrorTitle, Mobile.Resources.AppResources.ErrorMessage, Mobile.Resources.AppResources.OkText);
                        await Navigation.PopAsync();
                    }

                }
                else
                {
                    // With an empty field no request is sent and the page stays open for
                    // correction.
                    await DisplayAlert(Mobile.Resources.AppResources.ErrorTitle, Mobile.Resources.AppResources.TextLenghtX, Mobile.Resources.AppResources.OkText);

                }
            }
            catch
            {
                // Any exception from the request or serialization shows the generic error but
                // keeps the page open.
                await DisplayAlert(Mobile.Resources.AppResources.ErrorTitle, Mobile.Resources.AppResources.ErrorMessage, Mobile.Resources.AppResources.OkText);
            }
            // The busy flag is cleared after both normal completion and a caught exception.
            IsBusy = false;
        }
    }
}
