/*
 * Supplies the ProductServices country extension for six countries, one getter each, and is handed
 * to CountryExtensionFactory by the ProductService constructor. Each getter builds a new instance
 * on every read, so two callers never share one extension object.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Products;
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public class ExtensionCountryHelper : ICountryExtensionHelper<ProductService>
    {
        public ExtensionCountryHelper()
        {
        }

        public CountryExtension<ProductService> USExtension
        {
            get { return new US(); }
        }

        public CountryExtension<ProductService> CAExtension
        {
            get { return new CA(); }
        }

        public CountryExtension<ProductService> FRExtension
        {
            get { return new FR(); }
        }

        public CountryExtension<ProductService> DEExtension
        {
            get { return new DE(); }
        }

        public CountryExtension<ProductService> ESExtension
        {
            get { return new ES(); }
        }
        public CountryExtension<ProductService> GBExtension
        {
            get { return new GB(); }
        }
    }
}
