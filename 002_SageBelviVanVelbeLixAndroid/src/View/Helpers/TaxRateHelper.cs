/*
 * Builds the tax label shown on an invoice line item. It uses the line's tax code symbol and its
 * tax percentage, or the bare name when the symbol and name are the same.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.LineItems;
using Sage.BelviVan.VelbeLix.BDL.Model;
using Sage.BelviVan.VelbeLix.View.Helpers;

namespace Sage.BelviVan.VelbeLix.View.Helpers
{
    public static class TaxRateHelper
    {
        public static string GetTaxRateDisplayNameForLineItem(LineItem item)
        {
            var taxRate = item.TaxCode;
            if (taxRate == null)
            {
                return string.Empty;
            }
            var name = taxRate.Symbol;
            var descriptionName = taxRate.Name;
            if (descriptionName == name)
            {
                return descriptionName;
            }
            // The stored value is a whole percentage, so it is divided by 100 here because "P2"
            // multiplies by 100 again. For example, 20 becomes 0.20 and formats as 20.00 % (the
            // spacing depends on culture).
            decimal? percentage = item.TaxRatePercentage != null ? (decimal?)(item.TaxRatePercentage.Value / 100) : null;
            if (percentage == null)
            {
                return string.Empty;
            }
            var formattedPercentage = percentage.Value.ToString("P2");
            return string.Format("{0} - {1}", name, formattedPercentage);
        }
    }
}
