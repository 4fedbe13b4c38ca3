/*
 * A command-line demo of the PelleVik helpers. It classifies the card by its number, reads the POS
 * bank from the URL, and converts a sample field set to and from the text format of every PosType.
 * It then builds a 3D payment with PaymentBuilder and the example provider. With a third argument
 * it stamps a watermark onto that PNG. ExamplePosProvider shows what a provider supplies: the
 * request payload and the parsing of the reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObmeVo.Shared.Helpers;
using PelleVik.Core;
using PelleVik.Core.Enums;
using PelleVik.Core.Interfaces;
using PelleVik.Core.Models;
using PelleVik.Core.RequestModels;
using PelleVik.Core.ResponseModels;
using PelleVik.Core.Utils;

namespace ObmeVo.Examples
{
    /// <summary>
    /// Shows the two libraries: usage: CARD_NUMBER POS_URL [PNG_PATH]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The program exits with 2 when it gets too few arguments and with 0 otherwise.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CARD_NUMBER POS_URL [PNG_PATH]");
                return 2;
            }
            // The whole card number goes in as FirstSixDigit, and the card.Type found here is
            // passed to AddCreditCard below.
            var card = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = args[0] });
            Console.WriteLine($"card: bank {card.Bank}, brand {card.Brand}, network {card.Type}, {(card.IsCreditCard ? "credit" : "debit")}{(card.NotFound ? " (not in the bin table)" : "")}");
            Console.WriteLine($"POS bank of {args[1]}: {BankUtils.GetPosBankFromUrl(args[1])}");

            // Note holds an ampersand, a separator in form data, so the "back" line shows whether
            // each format keeps such a value intact through the round trip.
            var fields = new Dictionary<string, string> { { "OrderId", "42" }, { "Amount", "10.00" }, { "Note", "a & b" } };
            foreach (PosType type in Enum.GetValues(typeof(PosType)))
            {
                var text = fields.ConvertFromDictionary(type);
                // Line breaks are removed so that each format's text prints on a single line.
                Console.WriteLine($"{type} ({type.ToValueString()}): {text.Replace(Environment.NewLine, "")}");
                Console.WriteLine($"  back: {string.Join(", ", text.ConvertToDictionary(type))}");
            }

            // The provider's Type selects the payload format, and RequestUrl3d also sets its Bank;
            // the other customer and amount values are fixed samples.
            var payload = new PaymentBuilder(new ExamplePosProvider { Type = PosType.FormData, RequestUrl3d = args[1] })
                .AddCreditCard("Ada Lovelace", args[0], "07", "2030", "123", card.Type)
                .AddTransactionInfo(10m, Currency.TRY, 0m, 1, "42", DateTime.Now, TransactionType.Sales, "ada@example.com", "127.0.0.1")
                .AddCustomerInfo("1", "Ada", "Lovelace", "ada@example.com", "5550000000", "", "", "TR", "Istanbul", "Kadikoy", "Moda", "34710")
                .Make3dPayment();
            Console.WriteLine($"3D payment: POST {payload.RequestUrl} ({payload.RequestContentType}) {payload.RequestData}");

            if (args.Length > 2)
            {
                // Watermark reads watermark.png from the working directory: the build puts it
                // beside this program.
                var png = Path.GetFullPath(args[2]);
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                Watermark.Watermarkfunction(png, "_copy");
                Console.WriteLine($"watermark stamped on {png}, original kept as {png.Replace(".png", "_copy_Dormenex.png")}");
            }
            return 0;
        }
    }

    /// <summary>
    /// The provider a caller of PaymentBuilder hands in: it sends the card and amount fields in
    /// its own format to its 3D URL.
    /// </summary>
    public class ExamplePosProvider : IPosProvider
    {
        public bool Is3dSecure { get; set; } = true;
        public bool IsInTestEnvironment { get; set; }
        public string TestRequestUrl { get; set; }
        public string TestRequestUrl3d { get; set; }
        /// <summary>
        /// Bank is computed from RequestUrl3d on every read, so it follows any later change to that
        /// URL.
        /// </summary>
        public PosBank Bank => BankUtils.GetPosBankFromUrl(RequestUrl3d);
        public PosType Type { get; set; }
        public string RequestUrl { get; set; }
        public string RequestUrl3d { get; set; }
        public string ApiVersion { get; set; }
        public string TerminalProvUserId { get; set; }
        public string TerminalUserId { get; set; }
        public string TerminalMerchantId { get; set; }
        public string TerminalId { get; set; }
        public string TerminalSecret { get; set; }
        public string SuccessUrl { get; set; }
        public string ErrorUrl { get; set; }

        /// <summary>
        /// Puts the card, amount and order fields under this provider's own keys and serialises
        /// them in the format that Type names. Expiry is the month followed by the year, so "07"
        /// and "2030" give "072030".
        /// </summary>
        public PaymentRequestPayload BuildTransactionData(PaymentRequest request, bool isXml = true)
        {
            var fields = new Dictionary<string, string>
            {
                { "pan", request.CreditCard.Number },
                { "expiry", request.CreditCard.ExpireMonth + request.CreditCard.ExpireYear },
                { "amount", request.TransactionInfo.AmountStr() },
                { "currency", request.TransactionInfo.Currency.ToValueString() },
                { "oid", request.TransactionInfo.OrderId },
                { "email", request.CustomerInfo.EmailAdress }
            };
            return new PaymentRequestPayload
            {
                Is3dSecure = Is3dSecure,
                RequestUrl = this.GetRequestUrl(),
                RequestContentType = Type.ToValueString(),
                RequestData = fields.ConvertFromDictionary(Type)
            };
        }

        /// <summary>
        /// Parses the reply in the same format as the request. Success only means that no ErrMsg
        /// field came back, so a reply without oid gives a null OrderId but still counts as
        /// successful.
        /// </summary>
        public PaymentResponse HandleResponse(string data)
        {
            var fields = data.ConvertToDictionary(Type);
            fields.TryGetValue("oid", out var orderId);
            fields.TryGetValue("ErrMsg", out var error);
            return new PaymentResponse { OrderId = orderId, TransactionSuccessful = error == null, ErrorMessage = error };
        }

        /// <summary>
        /// The 3D reply is parsed the same way, synchronously, and returned as an already completed
        /// task.
        /// </summary>
        public Task<PaymentResponse> Handle3dResponse(string data) => Task.FromResult(HandleResponse(data));
    }
}
