/*
 * Values are explicit and listed out of numeric order, so the numbers, not the positions, carry
 * meaning.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum PaymentStatusEnum
    {
        //MUST BE SAME AS SERVER
        Paid = 3,
        Unpaid = 1,
        Overdue = 8,
        Void = 4,
        Part_Paid = 2,
        Disputed = 6,
        Declined = 7,
        Draft = 5,
    }
}
