/*
 * Builds the service post string for this extension with PostStringBuilder.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using Sage.BelviVan.VelbeLix.BDL.Helpers;

    public class US : Extension
    {
        public US()
        {
        }

        public override string GetPostString()
        {
            // Copies the flag into PeriodRateIncludesTax first because that property is the one
            // posted below. This changes the model as a side effect of building the string.
            this.Model.PeriodRateIncludesTax = this.Model.SalesPriceIncludesTax;

            var strbldr = new PostStringBuilder<Service>("service", this.Model);
            { strbldr.Add(x => x.Description, withComma: true)
                     .AddValue(x => x.LedgerAccountId, withComma: true)
                     .Add(x => x.ExtraInfo, "notes", true)
                     .AddValue(x => x.PeriodRatePrice, withComma: true)
                     .AddNullable(x => x.PeriodRateIncludesTax)
                     .AddValue(x => x.PeriodTypeId, withComma: true)
                     .AddNullable(x => x.TaxId,"tax_rate_id"); }

            return strbldr.ToString();
        }
    }
}
