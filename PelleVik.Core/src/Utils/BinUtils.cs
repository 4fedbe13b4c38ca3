/*
 * Finds a card's bank, brand, network and credit or debit kind from the first six digits of its
 * number, using BinData.BinRecords. Four exact-match searches run in a fixed order, and the first
 * hit wins. When none hit, a guess is built from the first digit alone.
 */
using PelleVik.Core.Enums;
using PelleVik.Core.Models.Bin;
using PelleVik.Core.RequestModels;
using PelleVik.Core.ResponseModels;
using System;
using System.Linq;

namespace PelleVik.Core.Utils
{
    public static class BinUtils
    {
        public static BinResponse GetCardDetails(BinRequest req)
        {
            var reqData = req.FirstSixDigit;
            // For example, "4543601234567890" becomes "454360". Shorter input is kept as it is, so
            // it matches only if that exact shorter string is stored.
            if (reqData.Length > 6) //Kart numaraları 16 hane
            {
                reqData = reqData.Substring(0, 6);
            }
            var records = BinData.BinRecords;

            // List.Contains compares whole strings exactly. Each lambda dereferences CCs or BCs
            // and then its lists, so every record needs non-null lists. The order is credit
            // Mastercard, credit Visa, debit Mastercard, then debit Visa.
            BinRecord rec = records.FirstOrDefault(r => r.CCs.MasterCard.Contains(reqData));
            if (rec != null)
            {
                return GetResponse(rec, CardType.Mastercard, true);
            }

            rec = records.FirstOrDefault(r => r.CCs.Visa.Contains(reqData));
            if (rec != null)
            {
                return GetResponse(rec, CardType.Visa, true);
            }

            rec = records.FirstOrDefault(r => r.BCs.MasterCard.Contains(reqData));
            if (rec != null)
            {
                return GetResponse(rec, CardType.Mastercard, false);
            }

            rec = records.FirstOrDefault(r => r.BCs.Visa.Contains(reqData));
            if (rec != null)
            {
                return GetResponse(rec, CardType.Visa, false);
            }

            //Not a registered bin data
            var cardType = reqData.FirstOrDefault(); //Mastercard start with 5, Visa start with 4...

            // Any first character other than '4' is treated as Mastercard. The result always
            // reports a credit card and NotFound true.
            return new BinResponse()
            {
                Bank = PosBank.NONE,
                Brand = CardBrand.None,
                IsCreditCard = true,
                Type = cardType == '4' ? CardType.Visa : CardType.Mastercard,
                NotFound = true
            };
        }

        /// <summary>
        /// NotFound is left false. Reading rec.Bank and rec.Brand triggers and caches their
        /// derivation inside the record.
        /// </summary>
        private static BinResponse GetResponse(BinRecord rec, CardType type, bool isCreditCard)
        {
            return new BinResponse
            {
                Type = type,
                Bank = rec.Bank,
                Brand = rec.Brand,
                IsCreditCard = isCreditCard
            };
        }
    }
}
