/*
 * Base for country product-service extensions: it has no endpoint of its own, an empty post
 * string, a localized "NoVat" default tax name and TaxCode as the tax rate source, and countries
 * override the last two.
 */
using Vernacular;


namespace Sage.BelviVan.VelbeLix.BDL.Model.ProductServices.Extensions
{
    public abstract class Extension : CountryExtension<ProductService>
    {
        protected Extension()
        {
        }

        public override string EntityAPIURL
        {
            get { throw new System.NotSupportedException(); }
        }

        public override string GetPostString()
        {
            return string.Empty;
        }

        public virtual string DefaultTaxRateName()
        {
            return Catalog.GetString("NoVat");
        }

        public virtual TaxRate TaxRateProperty()
        {
            return Model.TaxCode;
        }
    }
}
