/*
 * Holds one tax code attached to a tax profile, as read from JSON, with flags for whether it
 * contains GST and PST and a list of the individual tax details that make it up.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class ProfileTaxCode
    {
        [JsonProperty(PropertyName = "tax_code_id")]
        public int TaxCodeId { get; set; }

        [JsonProperty(PropertyName = "tax_code_name")]
        public string TaxCodeName { get; set; }

        [JsonProperty(PropertyName = "contain_gst")]
        public bool ContainGST { get; set; }

        [JsonProperty(PropertyName = "contain_pst")]
        public bool ContainPST { get; set; }

        [JsonProperty(PropertyName = "tax_code_details")]
        public List<TaxCodeDetails> TaxCodeDetails { get; set; }
    }
}
