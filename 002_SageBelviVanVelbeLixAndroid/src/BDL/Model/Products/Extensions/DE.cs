/*
 * Germany product extension that builds the post body for a product.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
    public class DE : Extension
    {
        public DE()
        {
        }

        public override string GetPostString()
        {
            var dataBuilder = new PostStringBuilder<Product>(WebAPIConstants.ProductSingular, Model);

            // Sends description, ledger account, product code, sales price and the includes-tax
            // flag; extra info, cost price and tax id are left out.
            var dataString =
                  dataBuilder.Add(x => x.Description)
                      .AddValue(x => x.LedgerAccountId, null)
                      .Add(x => x.ProductCode)
                      .AddValue(x => x.SalesPrice, null)
                      .AddNullable(x => x.SalesPriceIncludesTax, null, defaultIsEmpty: false)
                      .ToString();

            return dataString;
        }
    }
}
