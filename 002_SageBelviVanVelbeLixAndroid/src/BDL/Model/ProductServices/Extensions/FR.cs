/*
 * France product-service extension that reads the tax rate from the model's TaxRate instead of
 * TaxCode.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class FR : Extension
    {
        public FR()
        {
        }

        public override TaxRate TaxRateProperty()
        {
            return Model.TaxRate;
        }
    }
}
