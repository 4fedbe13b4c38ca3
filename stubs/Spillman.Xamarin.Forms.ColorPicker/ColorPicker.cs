// Stand-in for the Spillman.Xamarin.Forms.ColorPicker package (not served by any registry): the
// picked colour as a view model, and a view whose one Entry takes a colour as #RRGGBB.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SkiaSharp;
using Xamarin.Forms;

namespace Spillman.Xamarin.Forms.ColorPicker
{
    public class ColorPickerViewModel : INotifyPropertyChanged
    {
        Color _color = Color.White;

        public event PropertyChangedEventHandler PropertyChanged;

        public Color Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(SKColor));
            }
        }

        /// <summary>
        /// The same colour for SkiaSharp.
        /// </summary>
        public SKColor SKColor => new SKColor((byte)(_color.R * 255), (byte)(_color.G * 255), (byte)(_color.B * 255), (byte)(_color.A * 255));

        void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class ColorPickerView : ContentView
    {
        public ColorPickerView()
        {
            var entry = new Entry { Placeholder = "#RRGGBB" };
            entry.TextChanged += (s, e) =>
            {
                var text = e.NewTextValue ?? "";
                if (BindingContext is ColorPickerViewModel model && text.Length == 7 && text[0] == '#'
                    && int.TryParse(text.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out _))
                {
                    model.Color = Color.FromHex(text);
                }
            };
            Content = entry;
        }
    }
}
