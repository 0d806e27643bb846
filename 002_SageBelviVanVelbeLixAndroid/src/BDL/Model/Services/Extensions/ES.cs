/*
 * Builds the service post string for this extension and resolves the display symbol for a
 * service's period type.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using System.Linq;
    using Sage.BelviVan.VelbeLix.BDL.Helpers;

    public class ES : Extension
    {
        public ES()
        {
        }

        public override string GetPostString()
        {
            // Extra info is named notes, the tax-inclusive flag is named
            // period_rate_price_includes_tax and the tax id is named tax_rate_id.
            var strbldr = new PostStringBuilder<Service>("service", this.Model);
            { strbldr.Add(x => x.Description, withComma: true)
                     .AddValue(x => x.LedgerAccountId, withComma: true)
                     .Add(x => x.ExtraInfo, "notes", true)
                     .AddValue(x => x.PeriodRatePrice, withComma: true)
                     .AddNullable(x => x.SalesPriceIncludesTax, "period_rate_price_includes_tax")
                     .AddValue(x => x.PeriodTypeId, withComma: true)
                     .AddNullable(x => x.TaxId,"tax_rate_id"); }

            return strbldr.ToString();
        }

        /// <summary>
        /// Looks up the model's period id in the shared APIObject.PeriodTypes list.
        /// </summary>
        public override string PeriodTypeName()
        {
            if (this.Model.PeriodType == null)
            {
                // A service with no period type gets an empty name.
                return string.Empty;
            }

            // The loop returns on the first match, so duplicate ids resolve to the earliest entry.
            foreach (var pt in from pt in APIObject.PeriodTypes where pt.PeriodId == this.Model.PeriodType.PeriodId select pt)
            {
                return pt.Symbol.ToLower();
            }

            // Reached when no period type has a matching id.
            return string.Empty;
        }
    }
}
