/*
 * Per-culture settings: a currency negative-pattern number, feature flags for layout, contacts,
 * payment, toolbar and invoice choices, and country, language, tax and ledger identifiers. Most
 * setters are private, so outside code can fill them only through reflection, for example
 * JsonConfigLoader's resolver, which treats a property with a private setter as writable.
 */
namespace Sage.BelviVan.VelbeLix.Support.Config
{
    public class CultureSettings
    {
        public CultureSettings()
        {
        }

        public int CurrencyNegativePattern { get; private set; }
        public bool CheckForCurencySymbol { get; private set; }

        public bool UseUSLayout { get; private set; }
        public bool UseSupplierContact { get; private set; }
        public bool UseUKPaymentMethod { get; private set; }
        public bool GetAllContacts { get; private set; }
        public bool UseCAToolBarSettings { get; private set; }        
        public bool UseFirstNameField { get; set; }
        public bool UseNegativeDecimalKeyboard { get; set; }
        public bool AddressRequiredForInvoice { get; set; }

        public string SalesInvoiceNovat { get; private set; }
        public string CountryCode { get; private set; }
        public string LanguageCode { get; private set; }
        public string CountryName { get; private set; }

        public int NovatId { get; private set; }

        public string SalesInvoiceDefaultLedgerAccount { get; private set; }
    }
}
