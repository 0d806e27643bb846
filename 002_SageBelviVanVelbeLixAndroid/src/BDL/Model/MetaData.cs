/*
 * Moves the $totalResults count of a JSON list response into a PageData object through a
 * write-only private property.
 */
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// The paging information of a list response.
    /// </summary>
    public class MetaData
    {
        public MetaData()
        {
            // Created up front so the setter below never meets a null PageData.
            PageData = new PageData();
        }

        [JsonIgnore]
        public PageData PageData { get; private set; }

        [JsonProperty("$totalResults")]
        private int TotalResults
        {
            set { PageData.EntityCount = value; }
        }
    }

    public class PageData
    {
        public int EntityCount { get; set; }
    }
}
