/*
 * Card network, used both for BIN lookup results and for credit card data.
 */
namespace PelleVik.Core.Enums
{
    public enum CardType
    {
        Visa,
        Mastercard
    }
}
