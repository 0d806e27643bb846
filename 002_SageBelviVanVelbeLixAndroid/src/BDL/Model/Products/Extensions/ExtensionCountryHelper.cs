/*
 * Supplies the Products country extension for six countries, creating a new instance on each read.
 * The ProductServices namespace is imported, yet the unqualified country names here bind to this
 * namespace's classes, because C# prefers the enclosing namespace over using directives.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions;


namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
    public class ExtensionCountryHelper : ICountryExtensionHelper<Product>
    {
        public ExtensionCountryHelper()
        {
        }

        public CountryExtension<Product> USExtension
        {
            get { return new US(); }
        }

        public CountryExtension<Product> CAExtension
        {
            get { return new CA(); }
        }

        public CountryExtension<Product> FRExtension
        {
            get { return new FR(); }
        }

        public CountryExtension<Product> DEExtension
        {
            get { return new DE(); }
        }

        public CountryExtension<Product> ESExtension
        {
            get { return new ES(); }
        }
        public CountryExtension<Product> GBExtension
        {
            get { return new GB(); }
        }
    }
}
