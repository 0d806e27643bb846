/*
 * Overdue (8) and Paid (3) equal the PaymentStatusEnum values, and All (10) and DateRange (100)
 * equal ExpenseFilterEnum's.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum BelviVanEnum
    {
        All = 10,
        Overdue = 8,
        Outstanding = 9,
        Paid = 3,
        DateRange = 100,
    }
}
