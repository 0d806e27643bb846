/*
 * Supplies the sales invoice payment country extension for six countries, one getter each, with
 * every read creating a new instance so no extension state is shared between payments.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoicePayments.Extensions
{
    public class ExtensionCountryHelper : ICountryExtensionHelper<SalesInvoicePayment>
    {
        public ExtensionCountryHelper()
        {
        }

        public CountryExtension<SalesInvoicePayment> USExtension
        {
            get { return new US(); }
        }

        public CountryExtension<SalesInvoicePayment> CAExtension
        {
            get { return new CA(); }
        }

        public CountryExtension<SalesInvoicePayment> FRExtension
        {
            get { return new FR(); }
        }

        public CountryExtension<SalesInvoicePayment> DEExtension
        {
            get { return new DE(); }
        }

        public CountryExtension<SalesInvoicePayment> ESExtension
        {
            get { return new ES(); }
        }

        public CountryExtension<SalesInvoicePayment> GBExtension
        {
            get { return new GB(); }
        }
    }
}
