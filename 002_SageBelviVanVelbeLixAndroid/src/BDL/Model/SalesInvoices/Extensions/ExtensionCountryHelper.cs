/*
 * Maps each country property of ICountryExtensionHelper<SalesInvoice> to that country's sales
 * invoice extension. Every get creates a new instance, so two reads of the same property return
 * separate objects.
 */
using Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices;

namespace Sage.BelviVan.VelbeLix.BDL.Model.SalesInvoices.Extensions
{
    /// <summary>
    /// A class to hold extension helper methods to determine the country to use
    /// </summary>
    public class ExtensionCountryHelper : ICountryExtensionHelper<SalesInvoice>
    {
        #region ICountryExtensionHelper implementation

        public CountryExtension<SalesInvoice> USExtension
        {
            get { return new US(); }
        }

        public CountryExtension<SalesInvoice> CAExtension
        {
            get { return new CA(); }
        }

        public CountryExtension<SalesInvoice> FRExtension
        {
            get { return new FR(); }
        }

        public CountryExtension<SalesInvoice> DEExtension
        {
            get { return new DE(); }
        }

        public CountryExtension<SalesInvoice> ESExtension
        {
            get { return new ES(); }
        }

        public CountryExtension<SalesInvoice> GBExtension
        {
            get { return new GB(); }
        }

        #endregion
    }
}
