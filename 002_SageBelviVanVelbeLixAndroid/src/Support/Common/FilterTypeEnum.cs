/*
 * Numbering starts at 1, so ProductAndService is 2 and Expenditure is 3.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum FilterTypeEnum
    {
        SalesInvoice = 1,
        ProductAndService,
        Expenditure,
    }
}
