/*
 * Collects card, transaction and customer details into one PaymentRequest through chained calls,
 * then hands that request to an IPosProvider. Make3dPayment asks the provider to build transaction
 * data from the request as it stands. HandleResultAsync sends the data that comes back to the
 * provider's 3D or plain response handler. Each Add method replaces its whole section with a new
 * object, so calling one twice keeps only the last values. The Add calls must come before
 * Make3dPayment, because the request lives only in this builder.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using PelleVik.Core.Enums;
using PelleVik.Core.Interfaces;
using PelleVik.Core.Models;
using PelleVik.Core.RequestModels;
using PelleVik.Core.ResponseModels;

namespace PelleVik.Core
{
    public class PaymentBuilder
    {
        public PaymentBuilder(IPosProvider provider)
        {
            Provider = provider;
            PaymentRequest = new PaymentRequest();
            // Registers the code page encodings so that non-Unicode encodings can be fetched with
            // Encoding.GetEncoding. This runs again on every construction.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public PaymentBuilder AddCreditCard(string cardholderName, string cardNumber, string expirationMonth,
            string expirationYear, string cvv2, CardType type)
        {
            PaymentRequest.CreditCard = new CreditCard
            {
                CardHolder = cardholderName,
                Cvv2 = cvv2,
                ExpireMonth = expirationMonth,
                ExpireYear = expirationYear,
                Number = cardNumber,
                CardType = type
            };
            
            // Returns the same builder so the calls can be chained.
            return this;
        }

        public PaymentBuilder AddTransactionInfo(decimal amount, Currency currency, decimal discountRate, int installmentCount, string orderId, DateTime transactionTimeStamp, TransactionType type, string customerEmailAddress, string customerIpAddress)
        {
            PaymentRequest.TransactionInfo = new TransactionInfo
            {
                Amount = amount,
                Currency = currency,
                CustomerEmailAddress = customerEmailAddress,
                CustomerIpAddress = customerIpAddress,
                DiscountRate = discountRate,
                InstallmentCount = installmentCount,
                OrderId = orderId,
                TransactionTimeStamp = transactionTimeStamp,
                Type = type
            };
            
            return this;
        }

        public PaymentBuilder AddCustomerInfo(string id, string firstName, string lastName, string emailAddress,
            string gsmNumber, string phoneNumber, string faxNumber, string addressCountry, string addressCity, string addressDistrict, string addressStreet, string addressPostalCode)
        {
            PaymentRequest.CustomerInfo = new CustomerInfo
            {
                Id = id,
                AddressCity = addressCity,
                AddressCountry = addressCountry,
                AddressDistrict = addressDistrict,
                AddressPostalCode = addressPostalCode,
                AddressStreet = addressStreet,
                EmailAdress = emailAddress,
                FaxNumber = faxNumber,
                FirstName = firstName,
                GsmNumber = gsmNumber,
                LastName = lastName,
                PhoneNumber = phoneNumber
            };
            
            return this;
        }
        
        public IPosProvider Provider { get; set; }
        public PaymentRequest PaymentRequest { get; set; }
        
        public PaymentRequestPayload Make3dPayment()
        {
            // Always passes true as the second argument. Any section not yet added is still null
            // in the request the provider receives.
            return Provider.BuildTransactionData(PaymentRequest, true);
        }

        public async Task<PaymentResponse> HandleResultAsync(string data)
        {
            PaymentResponse returnData;
            // The branch follows the provider's Is3dSecure setting, not whether Make3dPayment was
            // called. The 3D handler is awaited, while the plain handler runs synchronously.
            if (Provider.Is3dSecure)
            {
                returnData = await Provider.Handle3dResponse(data);
            }
            else
            {
                returnData = Provider.HandleResponse(data);
            }

            return returnData;
        }
    }
}
