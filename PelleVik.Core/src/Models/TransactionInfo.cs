using PelleVik.Core.Enums;
using System;
using System.Globalization;

namespace PelleVik.Core.Models
{
    /// <summary>
    /// Amount, currency, installment and type data for one transaction.
    /// </summary>
    public class TransactionInfo
    {
        /// <summary>
        /// Ödeme bu parametreden aldýðý tarih bilgisi paraleline göre baþlar.
        /// </summary>
        public DateTime TransactionTimeStamp { get; set; }

        /// <summary>
        /// Ödeme Tipi 
        /// TRY = 949 ,USD = 950, EUR = 951, GBP = 952
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// 10.00 þeklinde 00 kuruþ cinsinden tutar deðeri geçersiz kýlýr. Örneðin 10.00 TL yazmalýsýnýz...
        /// 0.00'dan büyük olmalýdýr.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 10.00 þeklinde 00 kuruþ cinsinden tutar deðeri geçersiz kýlýr. 
        /// Örneðin 10.00 TL yazmalýsýnýz... Discount oraný kadar ödenecek tutardan düþer...
        /// 0.00'dan büyük olmalýdýr.
        /// </summary>
        public decimal DiscountRate { get; set; }

        /// <summary>
        /// Giriþ bilgilerinde taksit bilgisi -1 veyahut 1 dýþýnda bir deðer iletilir ise taksitli ödeme yapýlmýþ sayýlýr.
        /// ÖRN :
        ///     Ödenecek toplam tutar : 100TL
        ///     Başlangıçtaki toplam tutardan taksit orani kadar kesinti yaparak yeni ödenmesi gereken tutari hesaplar.
        /// </summary>
        public int InstallmentCount { get; set; }

        /// <summary>
        /// Ödeme Tipinin belirtildiði alan
        /// PreAuth = Ön Provizyon 
        /// PostAuth = Provizyon Kapama
        /// Sales = Satış
        /// </summary>
        public TransactionType Type { get; set; }

        /// <summary>
        /// Kullanýcenýn hangi eposta adresine bilgilendirme gideceði
        /// </summary>
        public string CustomerEmailAddress { get; set; }

        /// <summary>
        /// Cihazýn ip adresi bilgisi
        /// </summary>
        public string CustomerIpAddress { get; set; }

        public string OrderId { get; set; }

        /// <summary>
        /// 10.00 tl 
        /// Kuruþlar için virgül yapýlmýþ ise 10,00 tl olarak catýyor...
        /// </summary>
        /// <param name="culture"></param>
        /// <returns></returns>
        public string AmountStr(CultureInfo culture = null)
        {
            // Defaults to the invariant culture, so 10 becomes "10.00"; a comma culture would give
            // "10,00".
            if (culture == null)
            {
                culture = CultureInfo.InvariantCulture;
            }
            return Amount.ToString("0.00", culture);
        }
    }
}
