/*
 * Builds the service post string for this extension with PostStringBuilder.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using Sage.BelviVan.VelbeLix.BDL.Helpers;

    public class GB : Extension
    {
        public GB()
        {
        }

        public override string GetPostString()
        {
            // Extra info and tax id go out under their default names, while the tax-inclusive flag
            // is named rate_includes_tax.
            var strbldr = new PostStringBuilder<Service>("service", this.Model);
            { strbldr.Add(x => x.Description, withComma: true)
                     .Add(x => x.ExtraInfo, withComma: true)
                     .AddValue(x => x.LedgerAccountId, withComma: true)
                     .AddValue(x => x.PeriodRatePrice, withComma: true)
                     .AddValue(x => x.PeriodTypeId, withComma: true)
                     .AddNullable(x => x.SalesPriceIncludesTax, "rate_includes_tax")
                     .AddNullable(x => x.TaxId); }

            return strbldr.ToString();
        }
    }
}
