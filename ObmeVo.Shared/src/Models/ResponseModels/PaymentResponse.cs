using PelleVik.Core.Models;

namespace ObmeVo.Shared.Models.ResponseModels
{
    /// <summary>
    /// Wraps the payload type from the PelleVik library for the payment step.
    /// </summary>
    public class PaymentResponse
    {
        public PaymentRequestPayload PaymentData { get; set; }
    }
}
