using PelleVik.Core.Enums;

namespace PelleVik.Core.Models
{
    /// <summary>
    /// Card data as sent with a payment.
    /// </summary>
    public class CreditCard
    {
        /// <summary>
        /// Ödemeyi Yapan Kiþinin Ýsim ve Soyismini Giriniz. (Ada Soyadýnýz)
        /// </summary>
        public string CardHolder { get; set; }

        /// <summary>
        /// Kart Numarasýný Giriniz. (Numarasýz Ödemeler ile ilgili detaylý bilgi için tüm Ödeme Metotlarýmýz - Ödeme Modellerine bakýnýz)
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Kredi Kartýnýn Güvenlik kodunu (CVV, CVC, CVN..) Belirtiniz. Kredi Kartýnýnýzýn arka yüzeyindeki, üstü üc hane rakamdan oluþan kodu giriniz.
        /// </summary>
        public string Cvv2 { get; set; }

        /// <summary>
        /// Kart son kullanma ay (MM) bilgisini içerir. Ödemeyi yapan kiþinin Kartý üzerindeki son kullaným ayýný giriniz. (07 gibi)
        /// </summary>
        public string ExpireMonth { get; set; }

        /// <summary>
        /// Kart son kullanma yýlý (YYYY) bilgisini içerir. Ödemeyi yapan kiþinin Kartý üzerindeki son kullaným yýlýný giriniz. (2013 gibi)
        /// </summary>
        public string ExpireYear { get; set; }

        /// <summary>
        /// 0 - Visa, 1 - Mastercard
        /// </summary>
        public CardType CardType { get; set; }
    }
}
