/*
 * Builds the query parameter and fetches tax rates for an invoice creation date. The date becomes
 * a date-only "start_date=" parameter, or an empty string when there is no usable date, and that
 * string is passed to TryGet on a fresh TaxRate.
 */
using System;
using System.Collections.Generic;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.BDL.Data;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    public static class TaxRateApiUtilies
    {
        /// <summary>
        /// The sortable "s" pattern gives yyyy-MM-ddTHH:mm:ss, so the first 10 characters keep only
        /// yyyy-MM-dd and drop the time part.
        /// </summary>
        private static string GetFormattedInvoiceCreationDate(DateTime? creationDate)
        {
            // A default DateTime is treated the same as null: no date, so an empty result.
            if (creationDate == null || creationDate.Value == new DateTime())
            {
                return string.Empty;
            }

            //Format the date according to the api specs
            return creationDate.Value.ToString("s").Substring(0, 10);
        }

        private static string FormattedInvoiceCreationDateParameter(DateTime? creationDate)
        {
            string date = GetFormattedInvoiceCreationDate(creationDate);
            // An empty date gives an empty parameter instead of a dangling "start_date=".
            return date == string.Empty ? string.Empty : string.Format ("start_date={0}", date);
        }

        public static IReadOnlyList<TaxRate> GetTaxRates(DateTime? creationDate)
        {
            return new TaxRate().TryGet<TaxRate> (FormattedInvoiceCreationDateParameter (creationDate));
        }
    }
}
