/*
 * Builds the service post string for this extension with PostStringBuilder.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using Sage.BelviVan.VelbeLix.BDL.Helpers;

    public class FR : Extension
    {
        public FR()
        {
        }

        public override string GetPostString()
        {
            // Same fields and names as the Spanish extension but without the ledger account:
            // description, notes, rate price, tax-inclusive flag, period type and tax_rate_id.
            var strbldr = new PostStringBuilder<Service>("service", this.Model);
            { strbldr.Add(x => x.Description, withComma: true)
                     .Add(x => x.ExtraInfo, "notes", true)
                     .AddValue(x => x.PeriodRatePrice, withComma: true)
                     .AddNullable(x => x.SalesPriceIncludesTax, "period_rate_price_includes_tax")
                     .AddValue(x => x.PeriodTypeId, withComma: true)
                     .AddNullable(x => x.TaxId,"tax_rate_id"); }

            return strbldr.ToString();
        }
    }
}
