/*
 * Canada product-service extension; it keeps every default of the shared Extension base.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class CA : Extension
    {
        public CA()
        {
        }
    }
}
