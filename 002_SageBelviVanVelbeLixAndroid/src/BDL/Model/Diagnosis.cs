/*
 * JSON shape of one diagnostic entry: Newtonsoft maps the dollar-prefixed keys onto a severity, a
 * data code, a message and an untyped source object.
 */
using Newtonsoft.Json;

namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class Diagnosis
    {
        public Diagnosis()
        {
        }

        [JsonProperty("$severity")]
        public string Severity { get; set; }

        [JsonProperty("$dataCode")]
        public string DataCode { get; set; }

        [JsonProperty("$message")]
        public string Message { get; set; }

        [JsonProperty("$source")]
        public object Source { get; set; }
    }
}
