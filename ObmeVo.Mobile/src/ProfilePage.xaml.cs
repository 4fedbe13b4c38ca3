/*
 * Shows the signed-in user's profile from the shared session data and lets them save changes to
 * it. OnAppearing fills the labels and avatar from Constants.UserInfo and Settings. BuSave_Clicked
 * posts the edited title and phone to the server and replaces the session on success. The other
 * handlers navigate to related pages, open the avatar popup or log the user out. Both the save and
 * logout paths replace the application's root page rather than pushing onto the current stack.
 */
using ObmeVo.Mobile.Pages.Templates;
using ObmeVo.Shared.Models.RequestModels;
using ObmeVo.Shared.Models.ResponseModels;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using System;
using System.CodeDom.Compiler;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppResource = ObmeVo.Mobile.Resources.AppResources;
namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// One client per page instance; its default headers apply to every request it sends.
        /// </summary>
        private HttpClient _client;
        public ProfilePage()
        {
            InitializeComponent();
            BindingContext = this;
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The bearer token is read once here, so a token changed after construction is not
            // picked up by this page's client.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var photoAvatar = Settings.PhotoAvatar;
            // A stored avatar string longer than two characters is shown; anything shorter, for
            // example a two-character value, falls back to the profile image URL from the session.
            if (photoAvatar.Length > 2)
            {
                ImgProfileImg.Source = photoAvatar;
            }
            else
            {
                ImgProfileImg.Source = Constants.UserInfo.ProfileImgUrl;
            }
            TbFullName.Text = Constants.UserInfo.FirstName + " " + Constants.UserInfo.LastName;
            TbTitle.Text = Constants.UserInfo.Title;
            TbTitle2.Text = Constants.UserInfo.Title;
            TbPhone.Text = Constants.UserInfo.Phone;
            if (Constants.UserInfo.Package != null)
            {
                // The label reads package credit value over the user's credit, so CreditValue 10
                // with Credit 4 shows "10/4".
                TbPackageName.Text = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
            }
            else
            {


                // Only the language part of the culture name is compared, so "tr-TR" gives "tr"
                // and selects the Turkish text, while every other culture gets the English text.
                if (CrossMultilingual.Current.DeviceCultureInfo.Name.Substring(0, 2) == "tr")
                {
                    TbPackageName.Text = "Paket satın almak için buraya dokunabilirsiniz.";
                }
                else
                {
                    TbPackageName.Text = "You can tap here to buy a package.";
                }
            }
        }


        private async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void BuPackages_Tapped(object sender, EventArgs e)
        {
            // Pushed onto the current stack, so back navigation returns here.
            await Navigation.PushAsync(new PackagesPage());
        }

        private async void BuSave_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;
            try
            {
                // Only the title (taken from TbTitle2) and the phone come from the page; the
                // profile image URL is resent from the session, and the remaining fields get fixed
                // values.
                ChangeProfileRequestModel changeProfileRequestModel = new ChangeProfileRequestModel();
                changeProfileRequestModel.Title = TbTitle2.Text;
                changeProfileRequestModel.ProfileImgUrl = Constants.UserInfo.ProfileImgUrl;
                changeProfileRequestModel.Phone = TbPhone.Text;
                changeProfileRequestModel.Address = "NOT";
                changeProfileRequestModel.Age = 0;
                changeProfileRequestModel.City = "NOT";
                changeProfileRequestModel.Country = "NOT";
                changeProfileRequestModel.IdentityNumber = "NOT";

                // The request URL is the base address followed by the User/ChangeProfileInfo path.
                Uri requestUri = new Uri(string.Format(Constants.BASEURI + "User/ChangeProfileInfo", string.Empty));
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(changeProfileRequestModel), Encoding.UTF8, "application/json");
                HttpResponseMessage responseMessage = await _client.PostAsync(requestUri, stringContent);
                // On 401 the app root is replaced with the login page, and nothing more is shown here.
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    return;
                }
                if (responseMessage.IsSuccessStatusCode)
                {
                    // The response is read as a full login model and becomes the new session user.
                    LoginResponseModel loginResponseModel = JsonConvert.DeserializeObject<LoginResponseModel>(await responseMessage.Content.ReadAsStringAsync());

                    // The IP and token are carried over from the current session before the model
                    // is saved, so the stored record keeps them.
                    loginResponseModel.Ip = Constants.UserInfo.Ip;
                    loginResponseModel.Token = Settings.Token;
                    // The login flag and the serialized user are persisted so the refreshed
                    // profile is kept in settings.
                    Settings.UserInfo = JsonConvert.SerializeObject(loginResponseModel);
                    Settings.IsLogin = "true";
                    Constants.UserInfo = loginResponseModel;
                    // The root is rebuilt with a fresh main page, and the success alert is shown
                    // only after that swap.
                    Application.Current.MainPage = new NavigationPage(new MainPage());

                    await DisplayAlert(AppResource.SuccessTitle, AppResource.SuccessMessage, AppResource.OkText);
                }
                else
                {
                    await DisplayAlert(AppResource.ErrorTitle, AppResource.ErrorMessage, AppResource.OkText);
                }
            }
            catch
            {
                // Any exception from building, sending or parsing the request ends here with the
                // same generic error alert as a failed status.
                await DisplayAlert(AppResource.ErrorTitle, AppResource.ErrorMessage, AppResource.OkText);
            }
            // The busy flag is cleared after the success, error-status and exception paths.
            IsBusy = false;
        }

        private void BuExit_Tapped(object sender, EventArgs e)
        {
            // The stored login flag is cleared and, as the settings page's logout does, the root is
            // replaced with the login page.
            Settings.IsLogin = "false";
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        private async void BuAvatar_Tapped(object sender, EventArgs e)
        {
            // The avatar editor opens as an animated popup through the popup plugin instead of the
            // page navigation stack.
            await PopupNavigation.Instance.PushAsync(new AvatarChange(), true);
        }

        private async void BuSecretText_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SecretTextView());
        }

        private async void BuDistanceSalesContactText_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DistanceSalesContactText());
        }

        private async void BuChangePassword_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePasswordPage());
        }
    }
}
