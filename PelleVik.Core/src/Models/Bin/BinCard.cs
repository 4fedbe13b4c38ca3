/*
 * Holds BIN prefix strings for one card category, split into a Mastercard list and a Visa list.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PelleVik.Core.Models.Bin
{
    public class BinCard
    {
        [JsonProperty("master_card")]
        public List<string> MasterCard { get; set; }

        [JsonProperty("visa")]
        public List<string> Visa { get; set; }
    }
}
