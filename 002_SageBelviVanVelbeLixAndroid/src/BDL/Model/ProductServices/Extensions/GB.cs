/*
 * Britain product-service extension; it keeps every base default, including TaxCode as tax source.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class GB : Extension
    {
        public GB()
        {
        }
    }
}
