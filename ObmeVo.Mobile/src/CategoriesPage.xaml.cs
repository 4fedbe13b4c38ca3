/*
 * Code-behind for a page that pops itself when its back control is tapped. Another tap opens the
 * photo view page, but only if the user's package and credit values can be read. If they can't, it
 * shows a warning and pops back.
 */
using System;
using ObmeVo.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesPage : ContentPage
    {
        public CategoriesPage()
        {
            InitializeComponent();
            BindingContext = this;
        }

        async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception here, including one from reading the package or credit values,
                // skips the push and falls into the warning path below.
                var count = Constants.UserInfo.Package.CreditValue.ToString() + "/" + Constants.UserInfo.Credit.ToString();
                await Navigation.PushAsync(new PhotoViewPage());
            }
            catch
            {
                await DisplayAlert(AppResources.Warning, AppResources.PleasePackageBuy, AppResources.OkText);
                // After the alert is dismissed, this page leaves the navigation stack.
                await Navigation.PopAsync();
            }
        }
    }
}
