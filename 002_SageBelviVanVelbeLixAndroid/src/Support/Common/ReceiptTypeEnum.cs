/*
 * Values are implicit from 0: BankReceipt is 0 and All is 3.
 */
namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public enum ReceiptTypeEnum
    {
        BankReceipt,
        CashReceipt,
        CashInHand,
        All,
    }
}
