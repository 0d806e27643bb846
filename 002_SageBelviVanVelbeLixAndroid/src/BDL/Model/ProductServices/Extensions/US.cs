/*
 * US product-service extension: the default tax name is the "default_from_customer" catalog entry
 * and the tax rate comes from TaxRate rather than TaxCode.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Vernacular;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class US : Extension
    {
        public US()
        {
        }

        public override string DefaultTaxRateName()
        {
            return Catalog.GetString("default_from_customer");
        }

        public override TaxRate TaxRateProperty()
        {
            return Model.TaxRate;
        }
    }
}
