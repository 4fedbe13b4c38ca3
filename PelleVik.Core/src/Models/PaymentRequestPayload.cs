/*
 * Carries a built request: its target URL, its content type, the serialized body, and the 3D
 * Secure flag.
 */
using PelleVik.Core.Enums;

namespace PelleVik.Core.Models
{
    public class PaymentRequestPayload
    {
        public bool Is3dSecure { get; set; }
        public string RequestUrl { get; set; }
        public string RequestContentType { get; set; }
        public string RequestData { get; set; }
    }
}
