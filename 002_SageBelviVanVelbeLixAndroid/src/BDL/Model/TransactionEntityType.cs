namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Entities of bank transactions, which keep no last-sync time.
    /// </summary>
    public enum TransactionEntityType
    {
        /// <summary>
        /// First member, so its value is 0; inserting one above it renumbers it.
        /// </summary>
        BankRule,
    }
}
