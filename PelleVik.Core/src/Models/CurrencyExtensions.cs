/*
 * Converts the Currency enum into the numeric currency code string returned for each member.
 */
using System;

namespace PelleVik.Core.Models
{
    public static class CurrencyExtensions
    {
        public static string ToValueString(this Currency currency)
        {
            switch (currency)
            {
                case Currency.TRY:
                    // Each currency maps to its own ISO 4217 numeric code.
                    return "949";
                case Currency.EUR:
                    return "978";
                case Currency.USD:
                    return "840";
                case Currency.GBP:
                    return "826";
                default:
                    throw new ArgumentException("Not valid currency");
            }
        }
    }

    public enum Currency
    {
        TRY = 949,
        USD = 950,
        EUR = 951,
        GBP = 952
    }
}
