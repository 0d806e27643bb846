/*
 * Builds the service post string for this extension with PostStringBuilder.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Services.Extensions
{
    using Sage.BelviVan.VelbeLix.BDL.Helpers;

    public class CA : Extension
    {
        public CA()
        {
        }

        public override string GetPostString()
        {
            // Fields go out in this order: description, ledger account, extra info (named notes),
            // period rate price and service code.
            var strbldr = new PostStringBuilder<Service>("service", this.Model);
            { strbldr.Add(x => x.Description, withComma: true)
                     .AddValue(x => x.LedgerAccountId, withComma: true)
                     .Add(x => x.ExtraInfo, "notes", true)
                     .AddValue(x => x.PeriodRatePrice, withComma: true)
                     .Add(x => x.ServiceCode, withComma: true); }

            return strbldr.ToString();
        } 
    }
}
