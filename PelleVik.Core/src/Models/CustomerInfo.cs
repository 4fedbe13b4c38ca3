namespace PelleVik.Core.Models
{
    /// <summary>
    /// Customer and address data of the paying party.
    /// </summary>
    public class CustomerInfo
    {
        /// <summary>
        /// Ödeyen Kuruma Ait ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Ýsim
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Soyisim
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait E-mail Adresi
        /// </summary>
        public string EmailAdress { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Telefon Numarasý 
        /// </summary>
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Gsm Numarasý
        /// </summary>
        public string GsmNumber { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Fax Numarasý
        /// </summary>
        public string FaxNumber { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Adres Ülkesi
        /// </summary>
        public string AddressCountry { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Adres Þehri
        /// </summary>
        public string AddressCity { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Adres Ýlçesi
        /// </summary>
        public string AddressDistrict { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Adres Caddesi
        /// </summary>
        public string AddressStreet { get; set; }

        /// <summary>
        /// Ödeyen Kuruma Ait Adres Posta Kodu
        /// </summary>
        public string AddressPostalCode { get; set; }
    }
}
