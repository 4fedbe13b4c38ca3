/*
 * Sends GET and POST calls through one HttpClient shared by every call. Both methods optionally
 * append a query string built by ToQueryString. They return the body only on status 200 and throw
 * HttpRequestException naming the status otherwise.
 */
using PelleVik.Core.Enums;
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PelleVik.Core.Utils
{
    public static class WebClient
    {
        /// <summary>
        /// A single static instance is reused, so any default headers or timeout set on it affect
        /// every request.
        /// </summary>
        private static HttpClient _client = new HttpClient();

        public static async Task<string> Get(string url, Dictionary<string, string> queryDict = null)
        {
            string fullUrl = url;
            if (queryDict != null)
            {
                // "?" is added without checking the URL, so the URL should carry no query already.
                // An empty dictionary leaves a trailing "?".
                fullUrl = url + "?" + queryDict.ToQueryString();
            }
            HttpResponseMessage response = await _client.GetAsync(fullUrl);
            // Only 200 counts as success, so other 2xx codes such as 201 or 204 also throw.
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await response.Content.ReadAsStringAsync();
            }
            else
            {
                throw new HttpRequestException($"HTTP STATUS CODE WAS {response.StatusCode.ToString()}");
            }
        }

        public static async Task<string> Post(string url, string data, bool isXml = false, Dictionary<string, string> queryDict = null)
        {
            string fullUrl = url;
            if (queryDict != null)
            {
                fullUrl = url + "?" + queryDict.ToQueryString();
            }
            // The body is sent as UTF-8, typed as XML when isXml is set and as JSON otherwise.
            // There is no form-data option on this path.
            var content = new StringContent(data, Encoding.UTF8, isXml ? PosType.Xml.ToValueString() : PosType.Json.ToValueString());
            HttpResponseMessage response = await _client.PostAsync(fullUrl, content);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                return await response.Content.ReadAsStringAsync();
            }
            else
            {
                throw new HttpRequestException($"HTTP STATUS CODE WAS {response.StatusCode.ToString()}");
            }
        }

        /// <summary>
        /// Null values become empty, so {"a": null} gives "a=". Pairs follow the dictionary's
        /// enumeration order.
        /// </summary>
        public static string ToQueryString(this Dictionary<string, string> queryDict)
        {
            return string.Join("&", queryDict
                .Select(kvp => string.Format("{0}={1}",
                Uri.EscapeDataString(kvp.Key),
                Uri.EscapeDataString(kvp.Value ?? string.Empty))));
        }
    }
}
