/*
 * CreateNewPage returns a fresh LoginWeb typed as a plain Xamarin.Forms Page, not BasePage; Title
 * reads the catalog's SignOutTitle key.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Login;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class SignOutOptionItem : OptionItem
    {

        public override Xamarin.Forms.Page CreateNewPage()
        {
            return new LoginWeb();
        }

        public override string Title
        {
            get { return Catalog.GetString("SignOutTitle"); }
        }
    }
}
