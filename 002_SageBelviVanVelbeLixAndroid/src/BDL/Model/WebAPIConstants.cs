/*
 * Some of these constants are plain literals and others reuse JSONNames constants, so a request
 * key and its JSON name cannot drift apart.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    using Sage.BelviVan.VelbeLix.BDL.Data;

    /// <summary>
    /// Resource names and request keys of the accounting API.
    /// </summary>
    public static class WebAPIConstants
    {
        public const string ProductSingular = JSONNames.Product;
        public const string ProductPlural = "products";
        public const string RegisteredCountriesPlural = "registered_countries";
        public const string SalesInvoicePayment = JSONNames.SalesInvoicePayment;
        public const string BankAccountId = JSONNames.BankAccountId;
        public const string PaymentMethodId = JSONNames.PaymentMethodId;
    }
}
