/*
 * France product extension that builds the post body for a product.
 */
using Sage.BelviVan.VelbeLix.BDL.Helpers;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
    public class FR : Extension
    {
        public FR()
        {
        }

        public override string GetPostString()
        {
            var dataBuilder = new PostStringBuilder<Product>(WebAPIConstants.ProductSingular, Model);

            // Unlike Canada, cost price is added with defaultIsEmpty true; no ledger account is
            // sent, while product code, the includes-tax flag and the tax id as "tax_rate_id" are.
            var dataString =
                dataBuilder.AddValue(x => x.CostPrice, null, defaultIsEmpty: true)
                    .Add(x => x.Description)
                    .Add(x => x.ExtraInfo, "notes")
                    .Add(x => x.ProductCode)
                    .AddValue(x => x.SalesPrice, null)
                    .AddNullable(x => x.SalesPriceIncludesTax, null, defaultIsEmpty: false)
                    .AddNullable(x => x.TaxId, "tax_rate_id", defaultIsEmpty: false)
                    .ToString();

            return dataString;
        }
    }
}
