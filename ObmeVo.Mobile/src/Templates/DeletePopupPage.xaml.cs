/*
 * Confirms removal of one media item: the save handler sends an authorized GET to the removal
 * endpoint, wrapped in DeleteStart and DeleteEnd messages for subscribers, and closes the popup on
 * success. A 401 reply swaps the main page for a login page. The other button only closes the
 * popup.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeletePopupPage : PopupPage
    {
        HttpClient _client;
        int id;
        public DeletePopupPage(int id)
        {
            InitializeComponent();
            this.id = id;
            _client = new HttpClient();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The token is read once here, so this client keeps the token that was current when
            // the popup was built.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Constants.UserInfo.Token);
        }

        async void BuSave_Clicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(this, "DeleteStart", "Oke");

            // The id becomes the last path segment, so id 42 ends the path with
            // RemoveMediaById/42.
            var uri = new Uri(string.Format(Constants.BASEURI + "User/RemoveMediaById/" + id.ToString(), string.Empty));

            var response = await _client.GetAsync(uri);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
            if (response.IsSuccessStatusCode)
            {
                await response.Content.ReadAsStringAsync();
                await PopupNavigation.Instance.PopAsync();
            }

            // This is sent whether the request succeeded or failed, but not if GetAsync throws.
            MessagingCenter.Send(this, "DeleteEnd", "Oke");
        }

        async void BuDelete_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
