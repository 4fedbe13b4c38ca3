/*
 * Exercises the payment library on its own, with no app or server: card lookup by leading digits,
 * bank detection from a POS URL, the form, JSON and XML converters, the request builder and a
 * small HTTP client. RecordingProvider takes the place of a bank provider; it stores what the
 * builder hands it and stamps its replies so that each test can see which path ran.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PelleVik.Core;
using PelleVik.Core.Enums;
using PelleVik.Core.Interfaces;
using PelleVik.Core.Models;
using PelleVik.Core.Models.Bin;
using PelleVik.Core.RequestModels;
using PelleVik.Core.ResponseModels;
using PelleVik.Core.Utils;
using Xunit;
using WebClient = PelleVik.Core.Utils.WebClient;

namespace ObmeVo.Tests
{
    public class PaymentLibraryTests
    {
        [Fact]
        public void GetCardDetails_FindsBankBrandNetworkAndKind()
        {
            // NotFound is false when the six digits appear in the BIN records, and IsCreditCard
            // tells whether the credit or the debit lists matched.
            var credit = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "540134" });
            Assert.Equal((PosBank.ISBANK, CardBrand.Maximum, CardType.Mastercard, true, false),
                (credit.Bank, credit.Brand, credit.Type, credit.IsCreditCard, credit.NotFound));

            var debit = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "447504" });
            Assert.Equal((CardType.Visa, false), (debit.Type, debit.IsCreditCard));
        }

        [Fact]
        public void GetCardDetails_TriesCreditBeforeDebitAndMastercardBeforeVisa()
        {
            // Adds a record with 999901 in both credit lists, and 999902 in credit Visa and debit
            // MasterCard, so each lookup has two matches to choose between.
            BinData.BinRecords.Add(new BinRecord
            {
                BankName = "TEST", BrandName = "Bonus",
                CCs = new BinCard { MasterCard = new List<string> { "999901" }, Visa = new List<string> { "999901", "999902" } },
                BCs = new BinCard { MasterCard = new List<string> { "999902" }, Visa = new List<string>() }
            });

            var both = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "999901" });
            Assert.Equal((CardType.Mastercard, true, PosBank.GARANTI), (both.Type, both.IsCreditCard, both.Bank));
            // 999902 comes back as a credit Visa, so the credit-before-debit order outranks the
            // Mastercard-before-Visa order.
            var creditVisaOverDebit = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "999902" });
            Assert.Equal((CardType.Visa, true), (creditVisaOverDebit.Type, creditVisaOverDebit.IsCreditCard));
        }

        [Fact]
        public void GetCardDetails_CutsToSixAndFallsBackForUnknownPrefixes()
        {
            // A full card number gives the same bank as its first six digits, so the input is cut
            // to six digits before the lookup.
            Assert.Equal(PosBank.ISBANK, BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "5401341234567890" }).Bank);

            // 400000 is in no record: bank and brand fall back to none and NotFound is set, yet
            // the network is still given and the card counts as credit.
            var visa = BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "400000" });
            Assert.Equal((PosBank.NONE, CardBrand.None, CardType.Visa, true, true),
                (visa.Bank, visa.Brand, visa.Type, visa.IsCreditCard, visa.NotFound));
            // Five digits can't match a six-digit entry, so 54013 is not found but still gets
            // Mastercard.
            Assert.Equal(CardType.Mastercard, BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "54013" }).Type);
            Assert.True(BinUtils.GetCardDetails(new BinRequest { FirstSixDigit = "54013" }).NotFound);
        }

        [Fact]
        public void GetPosBankFromUrl_TakesTheFirstHitAndDefaultsToIsbank()
        {
            // The uppercase host still matches, and a URL that names two banks gets DENIZBANK, the
            // first hit; a URL with no match falls back to ISBANK.
            Assert.Equal(PosBank.GARANTI, BankUtils.GetPosBankFromUrl("https://SANALPOSPROV.GARANTI.com.tr/VPServlet"));
            Assert.Equal(PosBank.AKBANK, BankUtils.GetPosBankFromUrl("https://www.sanalakpos.com/fim/est3Dgate"));
            Assert.Equal(PosBank.YKB, BankUtils.GetPosBankFromUrl("https://posnet.ykb.com/PosnetWebService/XML"));
            Assert.Equal(PosBank.DENIZBANK, BankUtils.GetPosBankFromUrl("https://denizbank.example/garanti"));
            Assert.Equal(PosBank.ISBANK, BankUtils.GetPosBankFromUrl("https://pos.unknown.example"));
        }

        [Fact]
        public void Converter_RoundTripsEachFormat()
        {
            // The note holds a space, an ampersand and an equals sign, which each format must
            // escape and restore so that converting out and back gives an equal dictionary.
            var fields = new Dictionary<string, string> { { "oid", "42" }, { "note", "a & b=c" } };
            foreach (var type in new[] { PosType.FormData, PosType.Json, PosType.Xml })
            {
                Assert.Equal(fields, fields.ConvertFromDictionary(type).ConvertToDictionary(type));
            }
            // Form data escapes these characters as %20, %26 and %3D, JSON keeps them unchanged,
            // and XML writes the ampersand as &amp;.
            Assert.Equal("oid=42&note=a%20%26%20b%3Dc", fields.ConvertFromDictionary(PosType.FormData));
            Assert.Equal("{\"oid\":\"42\",\"note\":\"a & b=c\"}", fields.ConvertFromDictionary(PosType.Json));
            Assert.Contains("<note>a &amp; b=c</note>", fields.ConvertFromDictionary(PosType.Xml));
        }

        [Fact]
        public void Converter_FormDataDropsBarePairsAndKeepsTheLastRepeat()
        {
            // The bare pair has no '=' and is dropped, the second a replaces the first, and b=x=y
            // keeps only x, the text between the first and second '='.
            var dict = "a=1&bare&a=2&b=x=y".ConvertToDictionary(PosType.FormData);
            Assert.Equal(new Dictionary<string, string> { { "a", "2" }, { "b", "x" } }, dict);
        }

        [Fact]
        public void Converter_XmlFlattensLeavesAndCountsDuplicates()
        {
            // Nested elements are flattened to their leaf names; the first code keeps its name,
            // and later ones get _0 and _1 in document order, whatever their depth.
            var dict = "<r><code>1</code><g><code>2</code><msg>ok</msg></g><code>3</code></r>".ConvertToDictionary(PosType.Xml);
            Assert.Equal(new Dictionary<string, string> { { "code", "1" }, { "code_0", "2" }, { "msg", "ok" }, { "code_1", "3" } }, dict);
        }

        [Fact]
        public void Converter_RejectsAnUnknownType()
        {
            // (PosType)7 is treated as unknown, so both directions throw ArgumentException.
            Assert.Throws<ArgumentException>(() => new Dictionary<string, string>().ConvertFromDictionary((PosType)7));
            Assert.Throws<ArgumentException>(() => "".ConvertToDictionary((PosType)7));
        }

        [Fact]
        public void PaymentBuilder_HandsTheFilledRequestToTheProvider()
        {
            var provider = new RecordingProvider();
            // Make3dPayment hands the filled request to the provider with isXml set to true; the
            // URL is the live 3D one because Is3dSecure defaults to true and the test-environment
            // flag is off.
            var payload = new PaymentBuilder(provider)
                .AddCreditCard("Ada", "4000000000000000", "07", "2030", "123", CardType.Visa)
                .AddTransactionInfo(10m, Currency.TRY, 0m, 1, "42", DateTime.Now, TransactionType.Sales, "ada@example.com", "127.0.0.1")
                .AddCustomerInfo("1", "Ada", "Lovelace", "ada@example.com", "", "", "", "TR", "", "", "", "")
                .Make3dPayment();

            Assert.True(provider.IsXml);
            Assert.Equal("4000000000000000", provider.Request.CreditCard.Number);
            Assert.Equal("ada@example.com", provider.Request.CustomerInfo.EmailAdress);
            Assert.Equal("https://live/3d", payload.RequestUrl);
            // RequestData is the provider's own amount|currency string: 10m formats as 10.00, and
            // TRY as 949.
            Assert.Equal("10.00|949", payload.RequestData);
        }

        [Fact]
        public async Task HandleResultAsync_FollowsIs3dSecure()
        {
            var provider = new RecordingProvider { Is3dSecure = true };
            var builder = new PaymentBuilder(provider);
            // The provider prefixes the order id with 3d: or plain:, which shows which handler
            // HandleResultAsync called after each change of Is3dSecure.
            Assert.Equal("3d:x", (await builder.HandleResultAsync("x")).OrderId);
            provider.Is3dSecure = false;
            Assert.Equal("plain:x", (await builder.HandleResultAsync("x")).OrderId);
        }

        [Fact]
        public void GetRequestUrl_PicksOneOfFourUrls()
        {
            var provider = new RecordingProvider();
            // The environment flag chooses test or live, then Is3dSecure chooses the /3d URL or
            // the plain one, covering the four cases in turn.
            Assert.Equal("https://live/3d", provider.GetRequestUrl());
            provider.IsInTestEnvironment = true;
            Assert.Equal("https://test/3d", provider.GetRequestUrl());
            provider.Is3dSecure = false;
            Assert.Equal("https://test", provider.GetRequestUrl());
            provider.IsInTestEnvironment = false;
            Assert.Equal("https://live", provider.GetRequestUrl());
        }

        [Fact]
        public void AmountCurrencyAndContentTypeStrings()
        {
            var info = new TransactionInfo { Amount = 10m };
            // Amounts get two decimals in the given culture, invariant by default, so tr-TR uses a
            // comma; Currency 1 has no code string and throws.
            Assert.Equal("10.00", info.AmountStr());
            Assert.Equal("10,00", info.AmountStr(new CultureInfo("tr-TR")));
            Assert.Equal(("949", "840", "978", "826"),
                (Currency.TRY.ToValueString(), Currency.USD.ToValueString(), Currency.EUR.ToValueString(), Currency.GBP.ToValueString()));
            Assert.Throws<ArgumentException>(() => ((Currency)1).ToValueString());
            Assert.Equal(("application/xml", "application/json", "application/x-www-form-urlencoded"),
                (PosType.Xml.ToValueString(), PosType.Json.ToValueString(), PosType.FormData.ToValueString()));
            Assert.Throws<ArgumentException>(() => ((PosType)7).ToValueString());
        }

        [Fact]
        public async Task WebClient_GetsAndPostsAndThrowsOnOtherStatuses()
        {
            // HttpListener takes a full prefix, so a port is drawn from 20000 to 40000 instead of
            // letting the system choose one.
            var port = new Random().Next(20000, 40000);
            var prefix = $"http://127.0.0.1:{port}/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var server = Task.Run(async () =>
            {
                // The loop answers exactly three requests, one for each call below; with a
                // different count the await at the end would never finish.
                for (var i = 0; i < 3; i++)
                {
                    var ctx = await listener.GetContextAsync();
                    var body = new System.IO.StreamReader(ctx.Request.InputStream).ReadToEnd();
                    // Each reply echoes the method, path and query, content type and body, and
                    // /missing gets a 404, so the client's side of every call can be read from the
                    // response text.
                    var reply = $"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} {ctx.Request.ContentType} {body}";
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/missing" ? 404 : 200;
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });

            // A GET sends no content type and no body, which leaves two trailing spaces; the query
            // is built from the dictionary, with x y escaped as x%20y.
            Assert.Equal("GET /q?a=1&b=x%20y  ", await WebClient.Get(prefix + "q", new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } }));
            Assert.Equal("POST /p application/xml; charset=utf-8 <r/>", await WebClient.Post(prefix + "p", "<r/>", true));
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => WebClient.Post(prefix + "missing", "{}"));
            Assert.Equal("HTTP STATUS CODE WAS NotFound", error.Message);
            await server;
        }

        /// <summary>
        /// Implements IPosProvider only as far as the builder tests need: it keeps the last request
        /// and the isXml flag, and its URLs are short fixed strings so GetRequestUrl's choice is
        /// easy to check.
        /// </summary>
        private class RecordingProvider : IPosProvider
        {
            public PaymentRequest Request;
            public bool IsXml;
            public bool Is3dSecure { get; set; } = true;
            public bool IsInTestEnvironment { get; set; }
            public string TestRequestUrl { get; set; } = "https://test";
            public string TestRequestUrl3d { get; set; } = "https://test/3d";
            public PosBank Bank => PosBank.NONE;
            public PosType Type { get; set; }
            public string RequestUrl { get; set; } = "https://live";
            public string RequestUrl3d { get; set; } = "https://live/3d";
            public string ApiVersion { get; set; }
            public string TerminalProvUserId { get; set; }
            public string TerminalUserId { get; set; }
            public string TerminalMerchantId { get; set; }
            public string TerminalId { get; set; }
            public string TerminalSecret { get; set; }
            public string SuccessUrl { get; set; }
            public string ErrorUrl { get; set; }

            public PaymentRequestPayload BuildTransactionData(PaymentRequest request, bool isXml = true)
            {
                Request = request;
                IsXml = isXml;
                return new PaymentRequestPayload
                {
                    RequestUrl = this.GetRequestUrl(),
                    RequestData = request.TransactionInfo.AmountStr() + "|" + request.TransactionInfo.Currency.ToValueString()
                };
            }

            public PaymentResponse HandleResponse(string data) => new PaymentResponse { OrderId = "plain:" + data };

            public Task<PaymentResponse> Handle3dResponse(string data) => Task.FromResult(new PaymentResponse { OrderId = "3d:" + data });
        }
    }
}
