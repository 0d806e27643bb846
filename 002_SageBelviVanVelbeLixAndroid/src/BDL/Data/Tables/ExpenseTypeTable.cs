/*
 * Names the ExpenseTypes table, its index and its columns, each as the exact text used in SQL.
 */
namespace Sage.BelviVan.VelbeLix.BDL.Data.Tables
{
    /// <summary>
    /// Names of the ExpenseTypes table and its columns.
    /// </summary>
    public static class ExpenseTypeTable
    {
        public const string Table = "ExpenseTypes";
        /// <summary>
        /// This is an index name, not a column.
        /// </summary>
        public const string IndexId = "ExpenseTypesIndex";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string Nominal = "Nominal";
        /// <summary>
        /// TaxRatesId and TaxRatesName carry the same text as the matching constants in Strings.
        /// </summary>
        public const string TaxRatesId = "TaxRatesId";
        public const string DisplayName = "DisplayName";
        public const string IsVatChangeable = "IsVatChangeable";
        public const string LedgerAccountTypeId = "LedgerAccountTypeId";
        public const string LedgerAccountTypeName = "LedgerAccountTypeName";
        public const string TaxRatesName = "TaxRatesName";
        public const string Percentage = "Percentage";
        public const string Current = "Current";
    }
}
