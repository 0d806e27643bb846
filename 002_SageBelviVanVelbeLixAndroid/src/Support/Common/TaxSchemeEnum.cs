/*
 * Both enums have a NOT_REGISTERED member, and it implicitly equals 2 in each.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum TaxSchemeEnum
    {
        STANDARD,
        AUTO_ENTREPRENEUR,
        NOT_REGISTERED
    }

    public enum TypeOfSalesTax
    {
        CASH_BASED,
        INVOICE_BASED,
        NOT_REGISTERED,
    }
}
