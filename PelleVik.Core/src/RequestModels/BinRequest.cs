/*
 * Input for BIN lookup. Digits past the sixth are dropped.
 */
namespace PelleVik.Core.RequestModels
{
    public class BinRequest
    {
        public string FirstSixDigit { get; set; }
    }
}
