/*
 * Spain product-service extension that reads the tax rate from the model's TaxRate instead of
 * TaxCode.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class ES : Extension
    {
        public ES()
        {
        }

        public override TaxRate TaxRateProperty()
        {
            return Model.TaxRate;
        }
    }
}
