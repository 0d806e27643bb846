/*
 * CreateNewPage returns a fresh ContactsList built with 0 on every call; Title looks up the
 * ContactsTitle key in the Vernacular catalog.
 */
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.Contacts;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class ContactsOptionItem : OptionItem
    {

        public override BasePage CreateNewPage()
        {
            return new ContactsList(0);
        }

        public override string Title
        {
            get { return Catalog.GetString("ContactsTitle"); }
        }
    }
}
