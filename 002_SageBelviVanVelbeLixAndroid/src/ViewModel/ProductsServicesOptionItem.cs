/*
 * CreateNewPage returns a fresh ProductsAndServicesList on every call; Title is localized through
 * the Vernacular catalog using the ProductsAndServicesTitle key.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.ProductsAndServices;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ProductsServicesOptionItem : OptionItem
    {

        public override BasePage CreateNewPage()
        {
            return new ProductsAndServicesList();
        }

        public override string Title
        {
            get { return Catalog.GetString("ProductsAndServicesTitle"); }
        }
    }
}
