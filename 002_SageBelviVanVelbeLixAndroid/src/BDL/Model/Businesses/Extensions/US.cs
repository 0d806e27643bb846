/*
 * Business extension for US, which posts a smaller field set than the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Model.Businesses.Extensions
{
    public class US : Extension
    {
        public US()
        {
        }

        /// <summary>
        /// Sends eight fields, without contact_mail and website; pairs are sorted by key before
        /// being joined with "&amp;", and a null value is sent as empty, so a Name of "A&amp;B"
        /// becomes business[name]=A%26B.
        /// </summary>
        public override string GetPostString()
        {
            var joinedKeyValues = new List<KeyValuePair<string, string>>();

            joinedKeyValues.Add(new KeyValuePair<string, string>("city", Model.City));
            joinedKeyValues.Add(new KeyValuePair<string, string>("county", Model.County));
            joinedKeyValues.Add(new KeyValuePair<string, string>("mobile", Model.Mobile));
            joinedKeyValues.Add(new KeyValuePair<string, string>("name", Model.Name));
            joinedKeyValues.Add(new KeyValuePair<string, string>("postcode", Model.PostCode));
            joinedKeyValues.Add(new KeyValuePair<string, string>("street_1", Model.Street1));
            joinedKeyValues.Add(new KeyValuePair<string, string>("street_2", Model.Street2));
            joinedKeyValues.Add(new KeyValuePair<string, string>("telephone", Model.Telephone));


            // Only the value is escaped; keys are inserted unescaped into the business[...]
            // wrapper.
            var postString = string.Join("&",
                joinedKeyValues.OrderBy(x => x.Key).Select(x => string.Format("business[{0}]={1}", x.Key, Uri.EscapeDataString(x.Value ?? string.Empty))));

            return postString;            
        }
    }
}
