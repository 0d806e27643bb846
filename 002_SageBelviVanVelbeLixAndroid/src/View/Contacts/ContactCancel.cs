/*
 * Callback delegates for contact edit outcomes. ContactSaved is internal and passes the saved
 * Contact.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.Contacts;

namespace Sage.BelviVan.VelbeLix.View.Contacts
{
    public delegate void ContactCancel();
    public delegate void ContactDeleted();
    internal delegate void ContactSaved(Contact contact);
}
