/*
 * Picks a PosBank for a URL by checking substrings in a fixed order, so the first match wins.
 */
using PelleVik.Core.Enums;

namespace PelleVik.Core.Utils
{
    public static class BankUtils
    {
        public static PosBank GetPosBankFromUrl(string url)
        {
            // Lowercasing makes every check case-insensitive. A null url throws at this call.
            var str = url.ToLowerInvariant();
            if (str.Contains("denizbank"))
                return PosBank.DENIZBANK;
            if (str.Contains("garanti"))
                return PosBank.GARANTI;
            if (str.Contains("fbwebpos"))
                return PosBank.FINANSBANK;
            if (str.Contains("sanalakpos"))
                return PosBank.AKBANK;
            if (str.Contains("isbank"))
                return PosBank.ISBANK;
            return str.Contains("ykb.com") ? PosBank.YKB : PosBank.ISBANK;
        }
    }
}
