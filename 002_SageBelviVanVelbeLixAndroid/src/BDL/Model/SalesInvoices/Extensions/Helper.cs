using Sage.BelviVan.VelbeLix.BDL.Helpers;
using System;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    /// <summary>
    /// Static helper class to share common calculations that are used with GB and US
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// Recalculates the TotalNet, TotalTax and TotalCarriageTax values on the Sales Invoice instance
        /// taking into account the Carriage amount entered and the TaxRate as well as the LineItems
        /// This overload excludes discounts and is for GB
        /// </summary>
        /// <param name="model"></param>
        public static void RecalculateHelperWithoutDiscount(SalesInvoice model)
        {
            bool shouldShowVatFields = AccountSettingsHelper.ShouldShowVatFields();
            // Zero when VAT fields are hidden or no rate is set.
            decimal taxPercentage = shouldShowVatFields ? model.TaxRate != null ? model.TaxRate.Percentage : 0 : 0;
            if (taxPercentage > 0)
            {
                // Assigns rather than adds, so it must run before the loop. At a zero percentage
                // TotalTax keeps its prior value. Example: carriage 12.34 at 17.5% gives 2.1595,
                // rounded to 2.16.
                model.TotalTax = Math.Round(
                    (model.Carriage * taxPercentage) / 100,
                    2,
                    MidpointRounding.AwayFromZero);
            }

            // TotalNet only accumulates here and carriage is not added to it, so callers must zero
            // it first.
            foreach (var lineItem in model.LineItems.Where(x => !x.IsDeleted))
            {
                model.TotalNet += lineItem.Total();
                model.TotalTax += shouldShowVatFields ? lineItem.TaxAmount : 0;                
            }
        }

        /// <summary>
        /// Recalculates the TotalNet, TotalTax and the TotalDiscount values on the Sales Invoice instance
        /// taking into account the line item discounts
        /// This overload includes discounts and is for US
        /// </summary>
        /// <param name="model"></param>
        public static void RecalculateHelperWithDiscount(SalesInvoice model)
        {
            // All three totals only accumulate, so they must start at zero.
            foreach (var lineItem in model.LineItems.Where(x => !x.IsDeleted))
            {
                // Net is taken after discount, and the discount is summed separately.
                decimal totalForLineItem = lineItem.Total() - lineItem.Discount;
                model.TotalNet += totalForLineItem;
                model.TotalTax += lineItem.TaxAmount;
                model.TotalDiscount += lineItem.Discount;
            }
        }
    }
}
