/*
 * Bank targets for POS providers, where NONE (-1) is used when no brand maps to a bank.
 */
namespace PelleVik.Core.Enums
{
    public enum PosBank
    {
        NONE = -1,
        GARANTI,
        YKB,
        ISBANK,
        AKBANK,
        DENIZBANK,
        FINANSBANK
    }
}
