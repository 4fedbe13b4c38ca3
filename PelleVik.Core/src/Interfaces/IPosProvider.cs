using PelleVik.Core.Enums;
using PelleVik.Core.Models;
using PelleVik.Core.RequestModels;
using PelleVik.Core.ResponseModels;
using System;
using System.Threading.Tasks;

namespace PelleVik.Core.Interfaces
{
    /// <summary>
    /// What each bank provider supplies: endpoints, credentials and request and response handling.
    /// </summary>
    public interface IPosProvider
    {
        bool Is3dSecure { get; set; }
        bool IsInTestEnvironment { get; set; }
        string TestRequestUrl { get; set; }
        string TestRequestUrl3d { get; set; }
        PosBank Bank { get; }
        /// <summary>
        /// Decides the format PaymentDictionaryConverter uses for this provider.
        /// </summary>
        PosType Type { get; set; }

        string RequestUrl { get; set; }
        string RequestUrl3d { get; set; }

        string ApiVersion { get; set; }

        ///The UserID of the account
        string TerminalProvUserId { get; set; }
        ///The UserID of the account
        string TerminalUserId { get; set; }

        ///The MerchantID of the account
        string TerminalMerchantId { get; set; }

        ///The specific TerminalID to use.
        string TerminalId { get; set; }

        ///The Provision password to register per transaction
        string TerminalSecret { get; set; }

        string SuccessUrl { get; set; }
        string ErrorUrl { get; set; }
        /// <summary>
        /// XML is the default format of the built request.
        /// </summary>
        PaymentRequestPayload BuildTransactionData(PaymentRequest request, bool isXml = true);
        PaymentResponse HandleResponse(string data);
        /// <summary>
        /// The 3D Secure callback is handled asynchronously.
        /// </summary>
        Task<PaymentResponse> Handle3dResponse(string data);
    }
}
