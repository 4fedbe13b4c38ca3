/*
 * Popup page that acts on one media item, given to the constructor and used by all three button
 * handlers. Saving downloads the item's bytes and passes them to a platform-specific photo
 * service. The other two buttons leave this popup for either a background-change page or a delete
 * confirmation popup.
 */
using ObmeVo.Mobile.Resources;
using ObmeVo.Mobile.SettingService;
using ObmeVo.Shared.Entities;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewPage : PopupPage
    {
        /// <summary>
        /// Set once in the constructor; each handler reads its MediaUrl or Id.
        /// </summary>
        Media _media;
        public ImageViewPage(Media media)
        {
            InitializeComponent();
            _media = media;
        }

        /// <summary>
        /// Loads the whole image into memory; the success alert shows only if download and save both
        /// return without throwing, else the error alert.
        /// </summary>
        private async void BuSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    byte[] bytes = await webClient.DownloadDataTaskAsync(_media.MediaUrl);

                    DependencyService.Get<ISavePhotosToAlbum>().SavePhotosWithStream(bytes);
                }
                await DisplayAlert(AppResources.SuccessTitle, AppResources.ImageSaveSuccessMessage, AppResources.OkText);
            }
            catch
            {
                await DisplayAlert(AppResources.ErrorTitle, AppResources.ErrorMessage, AppResources.OkText);
            }
        }

        private async void BuChangeBack_Clicked(object sender, EventArgs e)
        {
            // The page push completes before this popup is taken off the popup stack.
            await Navigation.PushAsync(new BackgroundChangePage(_media.MediaUrl));
            await PopupNavigation.Instance.PopAsync();
        }

        private async void BuDelete_Clicked(object sender, EventArgs e)
        {
            // Closing this popup first means the delete popup replaces it rather than stacking
            // above it.
            await PopupNavigation.Instance.PopAsync();
            await PopupNavigation.Instance.PushAsync(new DeletePopupPage(_media.Id));
        }
    }
}
