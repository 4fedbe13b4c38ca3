/*
 * Shows one image, given by URL, for a record identified by an integer id. The constructor stores
 * both values and loads the image into the viewer. The stored URL is then reused by three
 * handlers: the full-screen browser, the background-change page and the save-to-album action. Only
 * the delete popup receives the id. Saving downloads the image bytes and hands them to a platform
 * service, then reports success or failure in an alert.
 */
using ObmeVo.Mobile.Helpers;
using ObmeVo.Mobile.Pages.Templates;
using ObmeVo.Mobile.Resources;
using ObmeVo.Mobile.SettingService;
using Stormlion.PhotoBrowser;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordDetailPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor and read by every handler that needs the image.
        /// </summary>
        string imgUrl = "";
        int id;
        public RecordDetailPage(string url,int id)
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML bind to the page's own properties.
            BindingContext = this;
            imgUrl = url;
            this.id = id;
            Viewer.Source = imgUrl;
        }

        void BuImageView_Tapped(object sender, EventArgs e)
        {
            List<Photo> photos = new List<Photo>() { new Photo() { URL = imgUrl } };
            // Opens a one-photo browser; the action button closes it through the static Close
            // call.
            var photoBrowser = new PhotoBrowser()
            {
                Photos = photos,
                ActionButtonPressed = (int index)=> { PhotoBrowser.Close(); },
                EnableGrid = true
            };
            photoBrowser.Show();
        }

        private async void BuChangeBack_Clicked(object sender, EventArgs e)
        {

            await Navigation.PushAsync(new BackgroundChangePage(imgUrl));
        }

        private async void BuDelete_Clicked(object sender, EventArgs e)
        {
            // The popup closes itself once it is answered.
            await PopupNavigation.Instance.PushAsync(new DeletePopupPage(id));
        }

        async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void BuSave_Clicked(object sender, EventArgs e)
        {
            // Setting IsBusy shows the loading overlay; it is cleared only after the alert is
            // dismissed.
            IsBusy = true;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // Downloaded without blocking the UI thread while the image arrives.
                    byte[] img = await webClient.DownloadDataTaskAsync(imgUrl);
                    // DependencyService.Get returns null if no platform implementation is
                    // registered, so this call would throw and land in the catch.
                    DependencyService.Get<ISavePhotosToAlbum>().SavePhotosWithStream(img);
                }
                await DisplayAlert(AppResources.SuccessTitle, AppResources.ImageSaveSuccessMessage, AppResources.OkText);
            }
            catch
            {
                // Any download or save exception reaches this one generic error alert.
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }
            // Runs on both paths because the catch swallows the exception.
            IsBusy = false;
        }
    }
}
