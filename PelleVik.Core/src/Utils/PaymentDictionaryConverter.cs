/*
 * Converts flat string dictionaries to and from form data, JSON or XML text. Two public extension
 * methods dispatch on PosType to private per-format writers and readers. Reading back need not
 * restore the same dictionary: the XML reader keeps only leaf elements and renames repeated names,
 * and the form reader keeps the last duplicate.
 */
using PelleVik.Core.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelleVik.Core.Utils
{
    public static class PaymentDictionaryConverter
    {
        /// <summary>
        /// Each PosType member has a branch, so the exception is reached only for undefined values.
        /// </summary>
        public static string ConvertFromDictionary(this Dictionary<string, string> payDict, PosType type)
        {
            switch (type)
            {
                case PosType.FormData:
                    return ConvertToFormData(payDict);
                case PosType.Json:
                    return ConvertToJson(payDict);
                case PosType.Xml:
                    return ConvertToXml(payDict);
                default:
                    throw new ArgumentException("Not a valid pos protocol type...");
            }
        }

        public static Dictionary<string, string> ConvertToDictionary(this string strValue, PosType type)
        {
            switch (type)
            {
                case PosType.FormData:
                    return ConvertFromFormData(strValue);
                case PosType.Json:
                    return ConvertFromJson(strValue);
                case PosType.Xml:
                    return ConvertFromXml(strValue);
                default:
                    throw new ArgumentException("Not a valid pos protocol type...");
            }
        }

        private static string ConvertToJson(this Dictionary<string, string> payDict)
        {
            return JsonConvert.SerializeObject(payDict);
        }

        /// <summary>
        /// Each key becomes a child element name under "root", so keys must be valid XML element
        /// names. Children follow the dictionary's enumeration order.
        /// </summary>
        private static string ConvertToXml(this Dictionary<string, string> payDict, string rootElementName = "root")
        {
            return
                new XElement(rootElementName,
                    payDict.Select(kv => new XElement(kv.Key, kv.Value))).ToString();
        }

        private static string ConvertToFormData(this Dictionary<string, string> payDict)
        {
            // Keys and values are percent-escaped, and nothing replaces null values here. By
            // contrast, WebClient.ToQueryString turns a null value into an empty string.
            return string.Join("&", payDict
                .Select(kvp => string.Format("{0}={1}",
                Uri.EscapeDataString(kvp.Key),
                Uri.EscapeDataString(kvp.Value))));
        }

        private static Dictionary<string, string> ConvertFromFormData(this string strValue)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            strValue.Split('&')
                .ToList()
                .ForEach(kvp =>
                {
                    // Only the first two pieces are used, so "a=b=c" gives key "a" and value "b".
                    // An escaped %3D survives, because unescaping happens after the split. Pieces
                    // with no '=' are skipped.
                    var splitted = kvp.Split('=');
                    if (splitted.Length > 1)
                    {
                        var key = Uri.UnescapeDataString(splitted[0]);
                        var value = Uri.UnescapeDataString(splitted[1]);
                        // Later duplicates overwrite earlier ones, so "x=1&x=2" gives x = "2".
                        if (!dict.ContainsKey(key))
                        {
                            dict.Add(key, value);
                        }
                        else
                        {
                            dict[key] = value;
                        }
                    }
                });
            return dict;
        }

        private static Dictionary<string, string> ConvertFromJson(this string strValue)
        {
            // Expects one JSON object whose members map to string values.
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(strValue);
        }

        private static Dictionary<string, string> ConvertFromXml(this string strValue)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            var doc = XDocument.Parse(strValue);
            // Only elements without child elements are kept, so the root itself counts when it has
            // no children. Parents and namespaces are dropped, because only local names are used.
            foreach (var element in doc.Descendants().Where(p => !p.HasElements))
            {
                var count = 0;
                var key = element.Name.LocalName;
                // The counter restarts for each element. Three Code leaves become "Code", "Code_0"
                // and "Code_1": the third tries "Code", then "Code_0", then settles on "Code_1".
                while (dict.ContainsKey(key))
                {
                    key = element.Name.LocalName + "_" + count++;
                }
                dict.Add(key, element.Value);
            }
            return dict;
        }
    }
}
