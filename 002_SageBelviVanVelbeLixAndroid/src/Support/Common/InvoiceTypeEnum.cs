/*
 * Values step by ten: All is 50, SalesInvoice 60 and CorrectiveInvoice 70.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum InvoiceTypeEnum
    {
        // FORMAT:      RangeStart[50-99]
        All = 50,
        SalesInvoice = 60,
        CorrectiveInvoice = 70,
    }
}
