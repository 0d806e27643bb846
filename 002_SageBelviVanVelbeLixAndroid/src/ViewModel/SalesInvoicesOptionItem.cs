/*
 * CreateNewPage returns a new SalesInvoiceList with BelviVanEnum.All and InvoiceTypeEnum.All as
 * its two arguments; Title comes from the Vernacular catalog's SalesInvoicesTitle key.
 */
using Sage.BelviVan.VelbeLix.Support.Common;
using Sage.BelviVan.VelbeLix.View;
using Sage.BelviVan.VelbeLix.View.SalesInvoices;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.ViewModel
{
    public class SalesInvoicesOptionItem : OptionItem
    {

        public override BasePage CreateNewPage()
        {
            return new SalesInvoiceList(BelviVanEnum.All, InvoiceTypeEnum.All);
        }

        public override string Title
        {
            get { return Catalog.GetString("SalesInvoicesTitle"); }
        }
    }
}
