/*
 * Shows a popup page built from compiled XAML; its click handler closes it by popping the top
 * popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CropEnterPopupPage : PopupPage
    {
        public CropEnterPopupPage()
        {
            InitializeComponent();
        }

        async void BuOkText_Clicked(System.Object sender, System.EventArgs e)
        {
            // The true argument animates the close; PopAsync removes whichever popup is currently
            // topmost.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

    }
}
