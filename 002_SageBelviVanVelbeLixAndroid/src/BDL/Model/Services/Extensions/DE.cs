/*
 * Builds the service post string for this extension. It sends description, ledger account and
 * period rate price, then the tax-inclusive flag named period_rate_price_includes_tax.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using Sage.BelviVan.VelbeLix.BDL.Helpers;
  
    public class DE : Extension
    {
        public DE()
        {
        }

        public override string GetPostString()
        {
            // Unlike the other extensions, this one adds neither extra info nor a tax id.
            var strbldr = new PostStringBuilder<Service>("service", this.Model);

            { strbldr.Add(x => x.Description, withComma: true)
                .AddValue(x => x.LedgerAccountId, withComma: true)
                .AddValue(x => x.PeriodRatePrice, withComma: true)
                .AddNullable(x => x.SalesPriceIncludesTax, "period_rate_price_includes_tax"); }

            return strbldr.ToString();
        }
    }
}
