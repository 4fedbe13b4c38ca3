// Stand-in for the Plugin.InputKit package (not served by any registry): a check box with the
// properties the app's XAML sets; a tap toggles IsChecked.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : ContentView
    {
        public enum CheckType
        {
            Box,
            Check,
            Cross,
            Star
        }

        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false);

        public CheckBox()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsChecked = !IsChecked;
            GestureRecognizers.Add(tap);
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double TextFontSize { get; set; }
        public Color BorderColor { get; set; }
        public Color Color { get; set; }
        public double BoxSizeRequest { get; set; }
        public CheckType Type { get; set; }
    }
}
