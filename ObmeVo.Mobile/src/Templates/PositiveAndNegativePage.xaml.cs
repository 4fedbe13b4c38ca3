/*
 * Modal popup offering two images; a tap broadcasts a message chosen by the tapped image's
 * parameter and then closes the popup.
 */
using ObmeVo.Mobile.Resources;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PositiveAndNegativePage : PopupPage
    {
        private string selectedImg = string.Empty;
        public  PositiveAndNegativePage()
        {
            InitializeComponent();
            // With the back-button override below, tapping an image is the only way to close the
            // popup.
            CloseWhenBackgroundIsClicked = false;
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private async void Image_Tapped(object sender, EventArgs e)
        {
            // Parameter "1" sends "SaveMood" and any other value sends "InfoWait"; both use "Oke"
            // as the sender.
            if ((((Xamarin.Forms.TappedEventArgs)e).Parameter).ToString() == "1") {
                MessagingCenter.Send<string>("Oke", "SaveMood");
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                MessagingCenter.Send<string>("Oke", "InfoWait");
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
