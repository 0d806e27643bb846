/*
 * Base for product country extensions, all of which report the plural products endpoint as their
 * entity URL.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.Products.Extensions
{
    public abstract class Extension : CountryExtension<Product>
    {
        protected Extension()
        {
        }

        public override string EntityAPIURL
        {
            get { return WebAPIConstants.ProductPlural; }
        }
    }
}
