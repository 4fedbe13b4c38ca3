/*
 * Code-behind for a StackLayout whose content is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObmeVo.Mobile.Pages.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditCardDisplayView : StackLayout
    {
        public CreditCardDisplayView()
        {
            // Builds the child views from the paired XAML; without this call the layout stays
            // empty.
            InitializeComponent();
        }
    }
}
