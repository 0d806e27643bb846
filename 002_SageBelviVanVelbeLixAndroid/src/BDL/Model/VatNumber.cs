using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// A tax identification number with the type of identifier it is.
    /// </summary>
    public class VatNumber
    {
        /// <summary>
        /// Holds a whole IdentifierType object read from the identifier_type field, not just an id.
        /// </summary>
        [JsonProperty(PropertyName = "identifier_type")]
        public IdentifierType IdentifierType { get; set; }

        [JsonProperty(PropertyName = "identifier")]
        public string Identifier { get; set; }
    }
}
