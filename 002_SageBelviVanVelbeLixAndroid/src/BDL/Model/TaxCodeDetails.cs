/*
 * Describes one tax inside a profile tax code: its name, its percentage, and whether it is federal
 * or provincial. TaxProfiles filters on those two flags when it looks up a tax name.
 */
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxCodeDetails
    {
        [JsonProperty(PropertyName = "tax_name")]
        public string TaxName { get; set; }

        [JsonProperty(PropertyName = "is_federal")]
        public bool IsFederal { get; set; }

        [JsonProperty(PropertyName = "is_provincial")]
        public bool IsProvincial { get; set; }
        
        [JsonProperty(PropertyName = "percentage")]
		public decimal Percentage { get; set; }
    }
}
