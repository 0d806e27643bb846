/*
 * Holds a postal address deserialized from JSON, carrying several field sets side by side: street,
 * town, county and postcode; four generic lines; and a via-based form with number, floor,
 * staircase, door, city and province. Json.NET fills only the keys a payload contains and leaves
 * the other properties null, so code reading an Address has to cope with whichever set is
 * populated. The APIObject overrides turn off diff sync and make the database step report failure
 * without storing anything, so an Address is not persisted through its own sync path.
 */
using Newtonsoft.Json;

using ModernHttpClient;

using Sage.BelviVan.VelbeLix.BDL.Managers;
using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;

namespace Sage.BelviVan.VelbeLix.BDL.Model {
    public class Address : APIObject {
        ///
        /// Address's data access id (CUST_DELIVER_ADDRESS_ID).
        /// 
        [JsonProperty("$key")]
        public int? Id { get; set; }

        [JsonProperty("street_one")]
        public string Street1 { get; set; }

        [JsonProperty("street_two")]
        public string Street2 { get; set; }

        [JsonProperty("town")]
        public string Town { get; set; }

        [JsonProperty("county")]
        public string County { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }

        /// <summary>
        /// A nested Country object rather than a plain string; it is null when the country key is
        /// absent or null.
        /// </summary>
        [JsonProperty("country")]
	    public Country Country { get; set; }

        [JsonProperty("line_1")]
	    public string Line1 { get; set; }

        [JsonProperty("line_2")]
	    public string Line2 { get; set; }

        [JsonProperty("line_3")]
	    public string Line3 { get; set; }

        [JsonProperty("line_4")]
	    public string Line4 { get; set; }

        [JsonProperty(PropertyName="via_type")]
        public ViaType ViaType { get; set; }

        [JsonProperty(PropertyName="via_name")]
        public string ViaName { get; set; }

        [JsonProperty(PropertyName="via_number")]
        public string ViaNumber { get; set; }

        [JsonProperty(PropertyName="floor")]
        public string Floor { get; set; }

        [JsonProperty(PropertyName="staircase")]
        public string Staircase { get; set; }

        [JsonProperty(PropertyName="door")]
        public string Door { get; set; }

        [JsonProperty(PropertyName="city")]
        public string City { get; set; }

        [JsonProperty(PropertyName="province")]
        public string Province { get; set; }

        protected override bool SupportsDiffSync() {
            return false;
        }

        protected override string EntityAPIURL() {
            return string.Empty;
        }

        /// <summary>
        /// Returns false for every list without reading it, so a caller that checks this result
        /// sees the database step as not done.
        /// </summary>
        protected override bool SyncDataToDatabase(System.Collections.Generic.IReadOnlyList<APIObject> syncList, System.DateTime lastSyncTime) {
            return false;
        }

        public override int GetEntityId() {
            return 2;
        }

        protected override ISyncStrategy SyncStrategy {
            get { return MutexSyncStrategyFactory.InstanceFor(this); }
        }
    }
}
