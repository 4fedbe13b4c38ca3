/*
 * Page built from compiled XAML that binds to its own members and pops the navigation stack when
 * BuBack_Tapped fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DistanceSalesContactText : ContentPage
    {
        public DistanceSalesContactText()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this page's own
            // properties.
            BindingContext = this;
        }

        private async void BuBack_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
