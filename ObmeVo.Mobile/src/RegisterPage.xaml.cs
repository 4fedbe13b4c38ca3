/*
 * Registers a new user: it checks that four text entries are filled and the consent checkbox is
 * ticked, then posts a JSON registration request to the Auth/Register endpoint and reports the
 * outcome in an alert. On success the page pops back off the navigation stack. On failure the
 * server's response body is shown. Any exception is sent to App Center Crashes and replaced by a
 * generic error alert.
 */
using ObmeVo.Mobile.Resources;
using ObmeVo.Shared.Models.RequestModels;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Multilingual;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        /// <summary>
        /// Created once per page instance and reused for every register tap.
        /// </summary>
        HttpClient _client;

        public RegisterPage()
        {
            InitializeComponent();
            // Binding to the page itself exposes its own properties, such as IsBusy, to XAML
            // bindings.
            BindingContext = this;
            _client = new HttpClient();
        }

        async void BuLogin_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void BuRegister_Tapped(object sender, EventArgs e)
        {
            try
            {
                IsBusy = true;
                //check if any of the entires is empty or null
                if (!string.IsNullOrEmpty(TbEmail.Text) && !string.IsNullOrEmpty(TbFirstName.Text) && !string.IsNullOrEmpty(TbLastName.Text) && !string.IsNullOrEmpty(TbPassword.Text))
                {
                    //check if end user touched checkbox for consent 
                    if (CBContact.IsChecked)
                    {
                        // The format call only substitutes if the combined string contains a {0}
                        // placeholder; otherwise the URI is BASEURI followed by Auth/Register.
                        var uri = new Uri(string.Format(Constants.BASEURI + "Auth/Register", string.Empty));
                        // LanguageCode takes the first two characters of the culture name, so
                        // "de-DE" gives "de"; a name shorter than two characters would throw and
                        // end in the catch block.
                        var json = JsonConvert.SerializeObject(new RegisterRequestModel
                        {
                            Email = TbEmail.Text,
                            FirstName = TbFirstName.Text,
                            LastName = TbLastName.Text,
                            Password = TbPassword.Text,
                            CheckContract = CBContact.IsChecked,
                            LanguageCode = CrossMultilingual.Current.CurrentCultureInfo.Name.Substring(0, 2)
                        });
                        var content = new StringContent(json, Encoding.UTF8, "application/json");

                        HttpResponseMessage response = await _client.PostAsync(uri, content);
                        if (response.IsSuccessStatusCode)
                        {
                            await DisplayAlert(AppResources.SuccessTitle, AppResources.SuccessMessage, AppResources.OkText);
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            // The raw response body becomes the alert text unchanged.
                            var template = await response.Content.ReadAsStringAsync();
                            await DisplayAlert(AppResources.ErrorTitle, template, AppResources.OkText);
                        }
                    }
                    else
                    {
                        await DisplayAlert(AppResources.ErrorTitle, AppResources.ContactText, AppResources.OkText);
                    }


                }
                else
                {
                    await DisplayAlert(AppResources.ErrorTitle, AppResources.TextLenghtX, AppResources.OkText);
                }
                // Reached by every path that does not throw, including both validation failures;
                // the catch clears IsBusy on its own.
                IsBusy = false;

            }
            catch (Exception ex)
            {
                IsBusy = false;
                Crashes.TrackError(ex);
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);

            }
        }
        private async void BuSecretText_Tapped(object sender, EventArgs e)
        {
            // The true argument animates the push.
            await Navigation.PushAsync(new SecretTextView(), true);
        }
    }
}
