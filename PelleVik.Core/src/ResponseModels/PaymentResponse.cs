namespace PelleVik.Core.ResponseModels
{
    /// <summary>
    /// Outcome of a payment, filled by a provider when it handles a bank response.
    /// </summary>
    public class PaymentResponse
    {
        /// <summary>
        /// Merchant tarafýndan gönderilen "sipariþ id" bilgisi.Bu alan zorunludur.
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// Ýþlemin EstPOS tarafýndan size elektronik ortamda gönderilmesi için üretilen referans numarasýdýr.
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// Ýhtiyari... 
        /// </summary>
        /*
            Payment Gateway tarafýndan gönderilen to, oid, fbank, fname, lname, Email, cbank, hashParams ve bu parametrelere
            sýra ile HASHPARAMS paremetresinde belirtilen digerleri alanlarýnýn deðerlerinin clientStoreKey ile birlikte
            HASH'lanmýþ deðeridir.        */
        public bool IsHashValid { get; set; }

        /// <summary>
        /// Ýþlemin sonucu. Onaylanmýþ iþlem ise “Approved” döner, Reddedilmiþ iþlem ise “Declined” döner. 
        /// </summary>
        public bool TransactionSuccessful { get; set; }

        /// <summary>
        /// Iþlem reddedilmiþ ise bu parametre içerisinde hata kodu döner.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Iþlem reddedilmiþ ise bu parametre içerisinde hata açiklamaini döner.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
