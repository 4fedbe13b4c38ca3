/*
 * Maps one JSON BIN entry: a bank name, a brand name, and prefix lists for credit and debit cards.
 * It derives a CardBrand from the brand text and a PosBank from that brand. Both results are
 * cached lazily in nullable fields, so the string matching runs at most once per record.
 */
using PelleVik.Core.Enums;
using Newtonsoft.Json;
using System;

namespace PelleVik.Core.Models.Bin
{
    public class BinRecord
    {
        [JsonProperty("banka_adi")]
        public string BankName { get; set; }

        [JsonProperty("marka")]
        public string BrandName { get; set; }

        /// <summary>
        /// Null means the value has not been computed yet. Once set, the value is never recomputed,
        /// even if BrandName changes later.
        /// </summary>
        private CardBrand? _brand;
        private PosBank? _bank;

        public PosBank Bank => GetBank();
        public CardBrand Brand => GetBrand();

        [JsonProperty("kredi_karti")]
        public BinCard CCs { get; set; }

        [JsonProperty("banka_karti")]
        public BinCard BCs { get; set; }

        /// <summary>
        /// Switches on the cached brand, so it fills _brand through GetBrand first. Without that
        /// call, the switch would see null and return NONE.
        /// </summary>
        private PosBank GetBank()
        {
            if(_bank != null)
            {
                return _bank.Value;
            }
            if(_brand == null)
            {
                GetBrand();
            }
            switch (_brand)
            {
                case CardBrand.Bonus:
                    _bank = PosBank.GARANTI;
                    break;
                case CardBrand.Axess:
                    _bank = PosBank.AKBANK;
                    break;
                case CardBrand.CardFinans:
                    _bank = PosBank.FINANSBANK;
                    break;
                case CardBrand.Maximum:
                    _bank = PosBank.ISBANK;
                    break;
                case CardBrand.World:
                    _bank = PosBank.YKB;
                    break;
                // Advantage, Paraf and None have no bank here, so each yields PosBank.NONE.
                default:
                    _bank = PosBank.NONE;
                    break;
            }
            return _bank.Value;
        }

        /// <summary>
        /// Matching ignores case, so "Bonus" becomes "bonus" and then CardBrand.Bonus. BrandName
        /// must be non-null here, because ToLowerInvariant is called on it.
        /// </summary>
        private CardBrand GetBrand()
        {
            if (_brand != null)
            {
                return _brand.Value;
            }
            switch (BrandName.ToLowerInvariant())
            {
                case "maximum":
                    _brand = CardBrand.Maximum;
                    break;
                case "bonus":
                    _brand = CardBrand.Bonus;
                    break;
                case "world":
                    _brand = CardBrand.World;
                    break;
                case "axess":
                    _brand = CardBrand.Axess;
                    break;
                case "cardfinans":
                    _brand = CardBrand.CardFinans;
                    break;
                case "advantage":
                    _brand = CardBrand.Advantage;
                    break;
                case "paraf":
                    _brand = CardBrand.Paraf;
                    break;
                // Any unlisted brand text is cached as None rather than left null, so it is not
                // matched again.
                default:
                    _brand = CardBrand.None;
                    break;
            }
            return _brand.Value;
        }
    }
}
