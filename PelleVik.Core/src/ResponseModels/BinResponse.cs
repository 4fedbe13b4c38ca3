/*
 * Result of a BIN lookup. NotFound marks a result guessed only from the first digit, with no bank
 * or brand.
 */
using PelleVik.Core.Enums;
using PelleVik.Core.Models.Bin;
using System;

namespace PelleVik.Core.ResponseModels
{
    public class BinResponse
    {
        public PosBank Bank { get; set; }
        public CardBrand Brand { get; set; }
        public CardType Type { get; set; }
        public bool IsCreditCard { get; set; }
        public bool NotFound { get; set; }
    }
}
