/*
 * Card payment request for the package with TargetPackageId; CardBinNumber is an int, but the card
 * number, expiry parts and CVV are strings.
 */
namespace ObmeVo.Shared.Models.RequestModels
{
    public class OrderRequestModel
    {
        public int CardBinNumber { get; set; }
        public int TargetPackageId { get; set; }
        public string CreditCardNumber { get; set; }
        public string ExpDateMonth { get; set; }
        public string ExpDateYear { get; set; }
        public string CVV { get; set; }
    }
}
