/*
 * Plain JSON-bound record for a tax scheme, keyed by the "$key" field, with a name and a symbol.
 * It has no sync or persistence behaviour.
 */
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxScheme
    {
        public TaxScheme()
        {
        }

        #region Public Properties
        [JsonProperty(PropertyName = "$key")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "$symbol")]
        public string Symbol { get; set; }
        #endregion

    }
}
