// Stand-in for the XamarinFastEntrySample code that ProfilePage's layout uses (not served by any
// registry): keeps an Entry's text to a mask and a maximum length.
using System.Text;
using Xamarin.Forms;

namespace XamarinFastEntrySample.FastEntry
{
    public class XamarinFastEntryBehaviour : Behavior<Entry>
    {
        /// <summary>
        /// '#' takes a digit; any other character is put in as the user types.
        /// </summary>
        public string Mask { get; set; }
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;
            var text = Apply(e.NewTextValue ?? "");
            if (text != entry.Text)
                entry.Text = text;
        }

        string Apply(string input)
        {
            var result = new StringBuilder();
            if (string.IsNullOrEmpty(Mask))
            {
                result.Append(input);
            }
            else
            {
                foreach (var c in input)
                {
                    if (!char.IsDigit(c))
                        continue;
                    while (result.Length < Mask.Length && Mask[result.Length] != '#')
                        result.Append(Mask[result.Length]);
                    if (result.Length >= Mask.Length)
                        break;
                    result.Append(c);
                }
            }
            return MaxLength > 0 && result.Length > MaxLength ? result.ToString(0, MaxLength) : result.ToString();
        }
    }
}
