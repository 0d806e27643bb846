/*
 * Plain JSON-bound record for a tax submission frequency, holding only its "$key" id and a name.
 */
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class TaxSubmissionFrequencyType    
    {
        public TaxSubmissionFrequencyType(){}

        #region Public Properties
        [JsonProperty(PropertyName = "$key")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        #endregion
    }
}
