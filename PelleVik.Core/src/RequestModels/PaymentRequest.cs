/*
 * Groups the card, transaction and customer details passed to IPosProvider.BuildTransactionData.
 */
using PelleVik.Core.Models;

namespace PelleVik.Core.RequestModels
{
    public class PaymentRequest
    {
        public CreditCard CreditCard { get; set; }
        public TransactionInfo TransactionInfo { get; set; }
        public CustomerInfo CustomerInfo { get; set; }
    }
}
