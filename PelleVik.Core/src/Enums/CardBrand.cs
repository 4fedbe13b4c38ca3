/*
 * Card brands, where None (-1) marks a brand text that BinRecord did not recognize.
 */
namespace PelleVik.Core.Enums
{
    public enum CardBrand
    {
        None = -1,
        Bonus,
        World,
        Axess,
        Maximum,
        CardFinans,
        Advantage,
        Paraf,
    }
}
