/*
 * JSON body of an error response: Newtonsoft fills the list of diagnoses from the "$diagnoses"
 * key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    public class ResponseError
    {
        public ResponseError()
        {
        }

        [JsonProperty("$diagnoses")]
        public List<Diagnosis> Diagnoses { get; set; }
    }
}
