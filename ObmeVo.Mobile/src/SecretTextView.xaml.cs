/*
 * Xamarin.Forms page that binds its XAML to itself and leaves when the back control is tapped.
 */
using ObmeVo.Mobile.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SecretTextView : ContentPage
    {
        public SecretTextView()
        {
            InitializeComponent();
            // XAML bindings resolve against this page's own properties.
            this.BindingContext = this;
        }
        private async void BuBack_Tapped(object sender, EventArgs e)
        {
            // Removes this page from the navigation stack.
            await this.Navigation.PopAsync();
        }
    }

}
