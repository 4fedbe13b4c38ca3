/*
 * Picks a per-network value, such as a logo or a colour, for a card number bound in XAML.
 * CardNetworks.Of strips spaces and dashes and classifies the number by its leading digits. The
 * generic converter then returns the one of its seven settable properties that matches that
 * network. The two empty subclasses only fix T so XAML can declare them, and converting back
 * throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ObmeVo.Mobile.Converters
{
    public enum CardNetwork
    {
        NotRecognized,
        Amex,
        Dinners,
        Discover,
        JCB,
        MasterCard,
        Visa
    }

    /// <summary>
    /// Tells a card's network by its leading digits, for the converters below.
    /// </summary>
    public static class CardNetworks
    {
        public static CardNetwork Of(object value)
        {
            // Anything that is not a string counts as empty, so it ends up NotRecognized.
            var digits = (value as string ?? string.Empty).Replace(" ", string.Empty).Replace("-", string.Empty);
            // Fewer than two digits, any non-digit, or a number too large for a long (20 or more
            // digits) gives NotRecognized before any prefix is read.
            if (digits.Length < 2 || !long.TryParse(digits, out _))
                return CardNetwork.NotRecognized;
            var two = int.Parse(digits.Substring(0, 2));
            // -1 marks fewer than four digits, so every four-digit range test fails; for example
            // "52" still gives MasterCard by its two digits, while "22" gives NotRecognized.
            var four = digits.Length >= 4 ? int.Parse(digits.Substring(0, 4)) : -1;
            if (digits[0] == '4')
                return CardNetwork.Visa;
            if (two == 34 || two == 37)
                return CardNetwork.Amex;
            if ((two >= 51 && two <= 55) || (four >= 2221 && four <= 2720))
                return CardNetwork.MasterCard;
            // Prefix 30 counts only when the first four digits fall in 3000–3059, so 3012 is
            // Dinners but 3099 falls through to NotRecognized.
            if (two == 36 || two == 38 || two == 39 || (two == 30 && four >= 3000 && four <= 3059))
                return CardNetwork.Dinners;
            if (four == 6011 || two == 65 || (four >= 6440 && four <= 6499))
                return CardNetwork.Discover;
            if (four >= 3528 && four <= 3589)
                return CardNetwork.JCB;
            return CardNetwork.NotRecognized;
        }
    }

    /// <summary>
    /// Gives the value set for the card number's network.
    /// </summary>
    public abstract class CardNumberConverter<T> : IValueConverter
    {
        public T Amex { get; set; }
        public T Dinners { get; set; }
        public T Discover { get; set; }
        public T JCB { get; set; }
        public T MasterCard { get; set; }
        public T NotRecognized { get; set; }
        public T Visa { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // NotRecognized and any unmatched network return the NotRecognized property, and a
            // property left unset returns default(T).
            switch (CardNetworks.Of(value))
            {
                case CardNetwork.Amex: return Amex;
                case CardNetwork.Dinners: return Dinners;
                case CardNetwork.Discover: return Discover;
                case CardNetwork.JCB: return JCB;
                case CardNetwork.MasterCard: return MasterCard;
                case CardNetwork.Visa: return Visa;
                default: return NotRecognized;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class CardNumberToImageConverter : CardNumberConverter<ImageSource>
    {
    }

    public class CardNumberToColorConverter : CardNumberConverter<Color>
    {
    }
}
