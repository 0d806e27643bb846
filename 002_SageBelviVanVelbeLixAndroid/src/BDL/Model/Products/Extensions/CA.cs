/*
 * Canada product extension that builds the post body for a product.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
    public class CA : Extension
    {
        public CA()
        {
        }

        public override string GetPostString()
        {
            var dataBuilder = new PostStringBuilder<Product>(WebAPIConstants.ProductSingular, Model);

            // Sends cost price, description, ledger account, extra info under the "notes" key,
            // product code and sales price, in that order; no tax fields are included.
            var dataString =
                dataBuilder.AddValue(x => x.CostPrice, null, defaultIsEmpty: false)
                    .Add(x => x.Description)
                    .AddValue(x => x.LedgerAccountId, null)
                    .Add(x => x.ExtraInfo, "notes")
                    .Add(x => x.ProductCode)
                    .AddValue(x => x.SalesPrice, null)
                    .ToString();

            return dataString;
        }
    }
}
