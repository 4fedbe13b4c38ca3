/*
 * Loads the signed-in user's media list from the server and shows it in the CVMedia view,
 * reloading it after a delete popup reports that it has finished. The constructor builds one
 * HttpClient with JSON and bearer-token headers, and every request goes through it. OnAppearing
 * and DeleteEnd fetch User/GetMedias the same way, deserialize the JSON into UserMediaResponse and
 * bind its Medias to the view. DeleteStart and DeleteEnd are driven by MessagingCenter messages
 * from DeletePopupPage and bracket IsBusy around the delete. Tapping an item opens a detail page
 * with that media's URL and id.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using ObmeVo.Mobile.Pages.Templates;
using ObmeVo.Shared.Models;
using ObmeVo.Shared.Models.ResponseModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObmeVo.Shared.Entities;
using ObmeVo.Mobile.Resources;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordsPage : ContentPage
    {
        /// <summary>
        /// Created once per page, so the headers set in the constructor apply to every GetMedias
        /// request made from this page.
        /// </summary>
        private HttpClient _client;
		/// <summary>
		/// Replaced by each successful reload, so it always reflects the last list bound to
		/// CVMedia.
		/// </summary>
		private UserMediaResponseModel UserMediaResponse;

        public RecordsPage()
        {
            InitializeComponent();
            // Binding to the page itself lets XAML expressions resolve against page properties
            // such as IsBusy.
            BindingContext = this;
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The token is read only here, when the page is constructed; the client does not pick
            // up later changes to Constants.UserInfo.Token.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set before the request and cleared at the end of the method on both the success and
            // the catch path, because the catch does not rethrow.
            IsBusy = true;

            // Subscriptions are added on every OnAppearing, so the ones from an earlier appearance
            // are removed first and each delete reloads once.
            MessagingCenter.Unsubscribe<DeletePopupPage, string>(this, "DeleteStart");
            MessagingCenter.Unsubscribe<DeletePopupPage, string>(this, "DeleteEnd");
            MessagingCenter.Subscribe<DeletePopupPage, string>(this, "DeleteStart", (deletePage, strParam) => { DeleteStart(strParam); });
            MessagingCenter.Subscribe<DeletePopupPage, string>(this, "DeleteEnd", (deletePage, strParam) => { DeleteEnd(strParam); });

            try
            {
                var uriGetMedias = new Uri(String.Format(Constants.BASEURI + "User/GetMedias", string.Empty));

                var responseGetMedias = await _client.GetAsync(uriGetMedias);

                if(responseGetMedias.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Replaces the whole navigation stack with the login page. A 401 status is not
                    // a success code, so the list below is left unchanged.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }

                if (responseGetMedias.IsSuccessStatusCode)
                {
                    UserMediaResponse = JsonConvert.DeserializeObject<UserMediaResponseModel>(await responseGetMedias.Content.ReadAsStringAsync());
                    CVMedia.ItemsSource = UserMediaResponse.Medias;

                    if(UserMediaResponse.Medias.Count == 25)
                    {
                        await DisplayAlert(AppResources.SuccessTitle, AppResources.LimitText, AppResources.OkText);
                    }
                }
            }
            catch
            {
                // Any exception from sending the request, reading the body or deserializing it
                // ends up here and shows one generic error alert.
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Handles the DeleteEnd message by repeating the fetch that OnAppearing does, then clears
        /// the IsBusy flag that DeleteStart set. strParam is not read.
        /// </summary>
        private async void DeleteEnd(string strParam)
        {
            try
            {
                var uriGetMedias = new Uri(String.Format(Constants.BASEURI + "User/GetMedias", string.Empty));

                var responseGetMedias = await _client.GetAsync(uriGetMedias);

                if(responseGetMedias.StatusCode == HttpStatusCode.Unauthorized)
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                }

                if (responseGetMedias.IsSuccessStatusCode)
                {
                    UserMediaResponse = JsonConvert.DeserializeObject<UserMediaResponseModel>(await responseGetMedias.Content.ReadAsStringAsync());
                    CVMedia.ItemsSource = UserMediaResponse.Medias;

                    if(UserMediaResponse.Medias.Count == 25)
                    {
                        await DisplayAlert(AppResources.SuccessTitle, AppResources.LimitText, AppResources.OkText);
                    }
                }
            }
            catch
            {
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Shows the busy state while the popup's delete runs; it stays on until DeleteEnd finishes
        /// reloading.
        /// </summary>
        private void DeleteStart(string strParam)
        {
            IsBusy = true;
        }

        private async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void BuItemSelect_Tapped(object sender, EventArgs e)
        {
            // The Media comes from the CommandParameter of the first gesture recognizer on the
            // tapped Grid. The item template therefore has to attach that TapGestureRecognizer
            // first, or the cast fails.
            Media selectedMedia = (Media)((TapGestureRecognizer)((Grid)sender).GestureRecognizers.First()).CommandParameter;
            await Navigation.PushAsync(new RecordDetailPage(selectedMedia.MediaUrl, selectedMedia.Id));
        }
    }
}
